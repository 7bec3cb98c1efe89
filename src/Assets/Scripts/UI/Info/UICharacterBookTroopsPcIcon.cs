/*
 * Shows an icon sprite, grayed when isHave is false, and forwards a button press to the callback
 * stored by SetCallbackSelect.
 */
using System;
using UnityEngine;

public class UICharacterBookTroopsPcIcon : MonoBehaviour
{
	[SerializeField]
	private UISprite _sprIcon;

	private Action callbackSelect;

	public void SetCallbackSelect(string name, bool isHave, Action callbackSelect)
	{
		_sprIcon.spriteName = name;
		this.callbackSelect = callbackSelect;
		if (isHave)
		{
			_sprIcon.GrayScale(aGrayScale: false);
		}
		else
		{
			_sprIcon.GrayScale(aGrayScale: true);
		}
	}

	public void OnBtnSelect()
	{
		// Without a prior SetCallbackSelect call, or with a null callback, pressing does nothing.
		if (callbackSelect != null)
		{
			callbackSelect();
		}
	}

	public int GetHeight()
	{
		return _sprIcon.height;
	}
}
