// Replaces NGUI's UICamera (NGUI is not here): the interface camera and the current touch and hover state, plain (no input device here).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always }

	public class MouseOrTouch
	{
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	public static int currentTouchID = -1;
	public static GameObject selectedObject;
	public static GameObject hoveredObject;
	public static Vector3 lastWorldPosition;
	public static RaycastHit lastHit;
	public static bool showTooltips = true;
	public static bool isOverUI;
	public static bool uiHasFocus;
	public static bool uiHasFocusWithUIPanel;
	public static GameObject uiHasFocusWithUIPanelGameObject;

	public static Camera mainCamera => list.Count > 0 ? list[0].GetComponent<Camera>() : null;

	void OnEnable() => list.Add(this);

	void OnDisable() => list.Remove(this);
}
