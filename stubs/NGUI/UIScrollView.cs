// Replaces NGUI's UIScrollView (NGUI is not here): moves its panel over the content (the clip region shifts the other way), by drag amounts.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public OnDragNotification onStoppedMoving;

	UIPanel mPanel;

	// NGUI's scroll view requires a UIPanel on its object; a blank one gets it here.
	public UIPanel panel => mPanel != null ? mPanel : mPanel = GetComponent<UIPanel>() ?? gameObject.AddComponent<UIPanel>();

	public Bounds bounds => NGUIMath.CalculateRelativeWidgetBounds(transform);

	public bool canMoveHorizontally => movement != Movement.Vertical;

	public bool canMoveVertically => movement != Movement.Horizontal;

	public bool shouldMoveVertically
	{
		get
		{
			float view = panel.finalClipRegion.w;
			if (panel.clipping == UIDrawCall.Clipping.SoftClip) view -= panel.clipSoftness.y * 2f;
			return canMoveVertically && bounds.size.y > view;
		}
	}

	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		Vector4 cr = panel.finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		float ox = Mathf.Lerp(b.min.x + hx, b.max.x - hx, x);
		float oy = Mathf.Lerp(b.max.y - hy, b.min.y + hy, y);
		MoveRelative(new Vector3(cr.x - ox, cr.y - oy, 0f));
	}

	public void ResetPosition() => SetDragAmount(0f, 0f, false);

	public void ResetPositionBottom() => SetDragAmount(0f, 1f, false);

	public void UpdatePosition() => restriction(null);

	// No scroll bars are kept here.
	public void UpdateScrollbars(bool recalculateBounds) { }

	// Brings the content (or the given widget) back inside the view.
	public void restriction(UIWidget target)
	{
		Bounds b = target != null ? NGUIMath.CalculateRelativeWidgetBounds(transform, target.transform) : bounds;
		MoveRelative(panel.CalculateConstrainOffset(b.min, b.max));
	}

	internal void MoveRelative(Vector3 relative)
	{
		if (!canMoveHorizontally) relative.x = 0f;
		if (!canMoveVertically) relative.y = 0f;
		relative.z = 0f;
		transform.localPosition += relative;
		panel.clipOffset -= new Vector2(relative.x, relative.y);
	}
}
