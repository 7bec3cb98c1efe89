// Replaces NGUI's UITexture (NGUI is not here): a widget that shows a texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	[SerializeField] bool mFixedAspect;

	public override Texture mainTexture
	{
		get => mTexture;
		set
		{
			mTexture = value;
			KeepAspect();
		}
	}

	public bool fixedAspect
	{
		get => mFixedAspect;
		set
		{
			mFixedAspect = value;
			KeepAspect();
		}
	}

	void KeepAspect()
	{
		if (mFixedAspect && mTexture != null && mTexture.width > 0)
			height = Mathf.RoundToInt(width * (float)mTexture.height / mTexture.width);
	}
}
