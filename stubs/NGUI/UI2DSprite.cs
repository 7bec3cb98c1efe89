// Replaces NGUI's UI2DSprite (NGUI is not here): a widget that shows a Unity sprite.
using UnityEngine;

public class UI2DSprite : UIBasicSprite
{
	[SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get => mSprite;
		set => mSprite = value;
	}

	public override Texture mainTexture
	{
		get => mSprite != null ? mSprite.texture : null;
		set { }
	}
}
