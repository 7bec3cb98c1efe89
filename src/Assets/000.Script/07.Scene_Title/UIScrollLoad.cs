/*
 * A clickable label: SetText sets its text and stores a callback, which each click then runs if
 * one is set.
 */
using System;
using UnityEngine;

public class UIScrollLoad : MonoBehaviour
{
	[SerializeField] private UILabel _lblText;

	private Action _callbackLoad;

	public void SetText(string text, Action callbackLoad)
	{
		_lblText.text = text;
		_callbackLoad = callbackLoad;
	}

	void OnClick()
	{
		if (_callbackLoad != null)
			_callbackLoad();
	}
}
