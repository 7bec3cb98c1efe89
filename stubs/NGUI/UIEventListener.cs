// Replaces NGUI's UIEventListener (NGUI is not here): hands the messages a GameObject gets (OnClick, OnTooltip, OnLongPress) to delegates.
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public VoidDelegate onLongPress;
	public BoolDelegate onTooltip;

	void OnClick() => onClick?.Invoke(gameObject);

	void OnLongPress() => onLongPress?.Invoke(gameObject);

	void OnTooltip(bool show) => onTooltip?.Invoke(gameObject, show);

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}
