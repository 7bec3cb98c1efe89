// Replaces NGUI's UIProgressBar (NGUI is not here): a value from 0 to 1; onChange hears a change.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get => mValue;
		set => Set(value);
	}

	public void Set(float value, bool notify = true)
	{
		value = Mathf.Clamp01(value);
		if (mValue == value) return;
		mValue = value;
		if (notify) EventDelegate.Execute(onChange);
	}
}
