// Replaces NGUI's UIToggle (NGUI is not here): an on/off control; OnClick flips it, a group keeps one on, onChange hears the change.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	static readonly List<UIToggle> list = new List<UIToggle>();

	public static UIToggle current;

	public int group;
	public UIWidget activeSprite;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted;

	public bool value
	{
		get => mStarted ? mIsActive : startsActive;
		set => Set(value);
	}

	public void Set(bool state, bool recursive = true)
	{
		if (!mStarted)
		{
			mIsActive = startsActive = state;
			Show();
			return;
		}
		if (mIsActive == state) return;
		if (state && group != 0)
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group) other.Set(false, recursive);
		mIsActive = state;
		Show();
		if (!recursive) return;
		UIToggle prev = current;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = prev; }
	}

	void Show()
	{
		if (activeSprite != null) activeSprite.alpha = mIsActive ? 1f : 0f;
	}

	void OnEnable() => list.Add(this);

	void OnDisable() => list.Remove(this);

	void Start()
	{
		if (mStarted) return;
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (!enabled || (group != 0 && value)) return;
		Set(!value);
	}
}
