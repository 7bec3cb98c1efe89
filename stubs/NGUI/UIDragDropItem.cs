// Replaces NGUI's UIDragDropItem (NGUI is not here): an item that can be dragged and dropped; the messages OnDragStart and OnDragEnd drive it (dropped on the hovered object).
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
	protected virtual void OnDragStart() { }

	protected virtual void OnDragDropRelease(GameObject surface) { }

	void OnDragEnd() => OnDragDropRelease(UICamera.hoveredObject);
}
