/*
 * Choice button that shows its label and runs the stored callback when clicked; if no callback is
 * stored, the click does nothing.
 */
using UnityEngine;
using System;

public class UINovelChoice : MonoBehaviour 
{
	[SerializeField] UILabel	_lblChoice;

	private Action	callBackSelect;

	public void SetChoiceName(string name, Action callBackSelect)
	{
		_lblChoice.text = name;
		this.callBackSelect = callBackSelect;
	}

    public void OnBtnChoiceSelect()
    {
        if (callBackSelect != null)
            callBackSelect();
    }
}
