// Replaces NGUI's UILabel (NGUI is not here): a widget that shows a text.
using System.Text.RegularExpressions;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	public string text
	{
		get => mText;
		set => mText = value ?? "";
	}

	public int fontSize
	{
		get => mFontSize;
		set => mFontSize = value;
	}

	public Effect effectStyle
	{
		get => mEffectStyle;
		set => mEffectStyle = value;
	}

	public NGUIText.Alignment alignment
	{
		get => mAlignment;
		set => mAlignment = value;
	}

	/// <summary>
	/// Any point inside the label gives the text's first [url=] link; NGUI gives only the link
	/// under that character.
	/// </summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector3[] c = localCorners;
		if (p.x < c[0].x || p.x > c[2].x || p.y < c[0].y || p.y > c[2].y) return null;
		Match m = Regex.Match(mText, @"\[url=([^\]]*)\]");
		return m.Success ? m.Groups[1].Value : null;
	}
}
