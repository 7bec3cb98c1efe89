// Replaces NGUI's UIButton (NGUI is not here): the message OnClick runs its onClick delegates while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public bool isSoundPlay = true;

	[SerializeField] bool mIsEnabled = true;
	[SerializeField] string mNormalSprite;

	public string normalSprite
	{
		get => mNormalSprite;
		set
		{
			mNormalSprite = value;
			UISprite sp = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}

	public bool isEnabled
	{
		get => enabled && mIsEnabled;
		set => mIsEnabled = value;
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}
}
