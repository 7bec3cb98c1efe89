// Replaces NGUI's UIButtonColor (NGUI is not here): the widget a button colours and its normal colour.
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public GameObject tweenTarget;

	[SerializeField] Color mDefaultColor = Color.white;

	public Color defaultColor
	{
		get => mDefaultColor;
		set
		{
			mDefaultColor = value;
			UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
			if (w != null) w.color = value;
		}
	}
}
