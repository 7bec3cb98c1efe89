/*
 * A UITweener that moves a UISlider from its present value to a target, linearly by the tween
 * factor.
 */
using UnityEngine;

// moves a UISlider's value over the frames
public class TweenSlider : UITweener
{
	public UISlider slider;
	public float from;
	public float to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		slider.value = Mathf.Lerp(from, to, factor);
	}

	public static TweenSlider Begin(UISlider slider, float duration, float value)
	{
		TweenSlider comp = Begin<TweenSlider>(slider.gameObject, duration);
		comp.slider = slider;
		// The start value is read at Begin, so the tween goes on from wherever the slider stands.
		comp.from = slider.value;
		comp.to = value;
		comp.FinishAtOnce();
		return comp;
	}
}
