// Replaces NGUI's UIBasicSprite (NGUI is not here): what sprites and textures share (flip, fill amount, grey look).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Flip { Nothing, Horizontally, Vertically }

	[SerializeField] protected Flip mFlip = Flip.Nothing;
	[SerializeField] protected float mFillAmount = 1f;
	[SerializeField] protected bool mGrayScale;

	public Flip flip
	{
		get => mFlip;
		set => mFlip = value;
	}

	public float fillAmount
	{
		get => mFillAmount;
		set => mFillAmount = Mathf.Clamp01(value);
	}

	public void GrayScale(bool aGrayScale) => mGrayScale = aGrayScale;
}
