// Replaces NGUI's UISprite (NGUI is not here): a widget that shows a sprite of an atlas by name.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get => mAtlas;
		set => mAtlas = value;
	}

	public string spriteName
	{
		get => mSpriteName;
		set => mSpriteName = value;
	}
}
