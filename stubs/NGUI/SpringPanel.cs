// Replaces NGUI's SpringPanel (NGUI is not here): eases a panel to a place over the frames, shifting its clip region back.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	Vector3 target;
	float strength;

	UIPanel mPanel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done) after = target;
		transform.localPosition = after;
		if (mPanel != null) mPanel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
		if (!done) return;
		enabled = false;
		UIScrollView sv = GetComponent<UIScrollView>();
		if (sv != null) sv.onStoppedMoving?.Invoke();
	}
}
