// Replaces NGUI's NGUITools (NGUI is not here): adding children under a parent, activation, layers, depths and finding in parents.
using UnityEngine;

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, string name)
	{
		GameObject go = AddChild(parent);
		go.name = name;
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = Object.Instantiate(prefab);
		Attach(parent, go);
		return go;
	}

	public static GameObject AddChild(GameObject parent, GameObject prefab, string name)
	{
		GameObject go = AddChild(parent, prefab);
		go.name = name;
		return go;
	}

	// Under the first interface root.
	public static GameObject AddChildRoot(GameObject prefab) => AddChild(UIRoot.list[0].gameObject, prefab);

	// Under a parent, keeping the prefab's own local placement and layer.
	public static GameObject AddChildBasic(GameObject parent, GameObject prefab)
	{
		return Object.Instantiate(prefab, parent.transform, false);
	}

	static void Attach(GameObject parent, GameObject go)
	{
		if (parent == null) return;
		Transform t = go.transform;
		t.SetParent(parent.transform, false);
		t.localPosition = Vector3.zero;
		t.localRotation = Quaternion.identity;
		t.localScale = Vector3.one;
		go.layer = parent.layer;
	}

	public static void DestroyChildren(this Transform t)
	{
		while (t.childCount > 0)
		{
			Transform child = t.GetChild(0);
			child.SetParent(null);
			Object.Destroy(child.gameObject);
		}
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;

	public static bool GetActive(Behaviour mb) => mb != null && mb.enabled && mb.gameObject.activeInHierarchy;

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform child in go.transform) SetLayer(child.gameObject, layer);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	public static Camera FindCameraForLayer(int layer)
	{
		foreach (UICamera cam in UICamera.list)
			if (cam.gameObject.layer == layer) return cam.GetComponent<Camera>();
		return UICamera.mainCamera;
	}

	// One above the deepest panel under go, not counting panels at or above the limit.
	public static int CalculateNextPanelDepth(GameObject go, int limit)
	{
		int depth = -1;
		foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true))
			if (p.depth < limit) depth = Mathf.Max(depth, p.depth);
		return depth + 1;
	}

	// Moves the panels under go so that the lowest starts at the given depth; returns the highest.
	public static int AdjustDepth(GameObject go, int depth)
	{
		UIPanel[] panels = go.GetComponentsInChildren<UIPanel>(true);
		if (panels.Length == 0) return depth;
		int min = int.MaxValue, max = depth;
		foreach (UIPanel p in panels) min = Mathf.Min(min, p.depth);
		foreach (UIPanel p in panels)
		{
			p.depth += depth - min;
			max = Mathf.Max(max, p.depth);
		}
		return max;
	}
}
