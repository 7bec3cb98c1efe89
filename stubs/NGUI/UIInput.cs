// Replaces NGUI's UIInput (NGUI is not here): a text field that keeps its text (shown on its label, or the default text when empty).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : UIWidgetContainer
{
	public enum Validation { None, Integer }

	public enum KeyboardType { Default, NumberPad }

	public UILabel label;
	public Validation validation = Validation.None;
	public KeyboardType keyboardType = KeyboardType.Default;
	public int characterLimit;
	public bool IsEmoji;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	[SerializeField] string mDefaultText = "";

	public string defaultText
	{
		get => mDefaultText;
		set
		{
			mDefaultText = value ?? "";
			Show();
		}
	}

	public string value
	{
		get => mValue;
		set => Set(value);
	}

	public void Set(string value, bool notify = true)
	{
		value ??= "";
		if (validation == Validation.Integer) value = new string(System.Array.FindAll(value.ToCharArray(), char.IsDigit));
		if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
		if (mValue == value) return;
		mValue = value;
		Show();
		if (notify) EventDelegate.Execute(onChange);
	}

	// A blank input field (a placeholder's) gets the label its prefab would hold.
	void Awake()
	{
		if (label == null) label = NGUITools.AddChild(gameObject, "Label").AddComponent<UILabel>();
		Show();
	}

	void Show()
	{
		if (label != null) label.text = mValue.Length > 0 ? mValue : mDefaultText;
	}
}
