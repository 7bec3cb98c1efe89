/*
 * Turns presses on the main camera view into picks. A press records the PickableObjects under the
 * pointer. Holding for 0.5 s long-presses the first of them. Releasing either ends that long press
 * or hands the whole list to PickableObject.Pick.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectPicker : MonoBehaviour
{
	private const float LONG_PRESS_TIME = 0.5f;

	private List<PickableObject> _pressed;
	private float _pressTime;
	private bool _longPress;

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			_pressed = Hits();
			_pressTime = Time.time;
			_longPress = false;
		}
		else if (Input.GetMouseButton(0) && _pressed != null && !_longPress && Time.time - _pressTime >= LONG_PRESS_TIME)
		{
			// The flag is set even when the list is empty, so the release that follows won't call
			// Pick.
			_longPress = true;
			if (_pressed.Count > 0)
				_pressed[0].LongPress(true);
		}
		else if (Input.GetMouseButtonUp(0) && _pressed != null)
		{
			if (_longPress)
			{
				if (_pressed.Count > 0)
					_pressed[0].LongPress(false);
			}
			else
			{
				PickableObject.Pick(_pressed);
			}
			// Clearing the list blocks both later branches until the next press.
			_pressed = null;
		}
	}

	// the pickables that the ray from the camera through the touch hits
	List<PickableObject> Hits()
	{
		List<PickableObject> list = new List<PickableObject>();
		if (Camera.main == null || UICamera.isOverUI)
			return list;
		// The ray reaches 200 units; mask -1 tests every layer.
		RaycastHit[] hits = Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition), 200.0f, -1);
		foreach (RaycastHit hit in hits)
		{
			PickableObject pick = hit.collider.GetComponentInParent<PickableObject>();
			if (pick != null && !list.Contains(pick))
				list.Add(pick);
		}
		// Sorts by Depth, highest first, so index 0 is the object that gets long presses. Parents
		// are added once even when several of their colliders are hit.
		list.Sort((a, b) => b.Depth.CompareTo(a.Depth));
		return list;
	}
}
