// Replaces NGUI's UIPopupList (NGUI is not here): a choice among items; setting the value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	public string value
	{
		get => mSelectedItem;
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			UIPopupList prev = current;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = prev; }
		}
	}

	public int Index => items.IndexOf(mSelectedItem);

	public void AddItem(string text) => items.Add(text);

	public void Clear() => items.Clear();
}
