// Replaces NGUI's UIPlayTween (NGUI is not here): plays the tweens of a target (itself by default) when its trigger comes.
using AnimationOrTween;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public Trigger trigger = Trigger.OnEnable;
	public Direction playDirection = Direction.Forward;

	void OnEnable()
	{
		if (trigger == Trigger.OnEnable) Play(playDirection != Direction.Reverse);
	}

	void OnDisable()
	{
		if (trigger == Trigger.OnDisable) Play(playDirection != Direction.Reverse);
	}

	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		foreach (UITweener tw in go.GetComponentsInChildren<UITweener>(true))
			tw.Play(forward);
	}
}
