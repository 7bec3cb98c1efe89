// Replaces NGUI's UICenterOnChild (NGUI is not here): brings a child of a scroll view to the middle of its view.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target, bool rightNow)
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || target == null) return;
		centeredObject = target.gameObject;
		Vector4 cr = sv.panel.finalClipRegion;
		Vector3 local = sv.transform.InverseTransformPoint(target.position);
		Vector3 rel = new Vector3(cr.x - local.x, cr.y - local.y, 0f);
		if (!sv.canMoveHorizontally) rel.x = 0f;
		if (!sv.canMoveVertically) rel.y = 0f;
		if (rightNow) sv.MoveRelative(rel);
		else SpringPanel.Begin(sv.gameObject, sv.transform.localPosition + rel, springStrength);
	}
}
