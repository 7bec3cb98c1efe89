// Replaces NGUI's UIGrid (NGUI is not here): lays its active children out in cells of a fixed size on Reposition.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	/// <summary>
	/// Only None and Custom exist here; NGUI's grid also has Alphabetic, Horizontal and Vertical
	/// sorting, which this stub neither offers nor applies.
	/// </summary>
	public enum Sorting { None, Custom }

	public delegate void OnReposition();

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public OnReposition onReposition;
	public Comparison<Transform> onCustomSort;

	bool mReposition;

	public bool repositionNow
	{
		set
		{
			if (!value) return;
			mReposition = true;
			enabled = true;
		}
	}

	public static int SortByName(Transform a, Transform b) => string.CompareOrdinal(a.name, b.name);

	public static int SortHorizontal(Transform a, Transform b) => a.localPosition.x.CompareTo(b.localPosition.x);

	public static int SortVertical(Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y);

	internal static List<Transform> Children(Transform t, bool hideInactive)
	{
		var list = new List<Transform>();
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		return list;
	}

	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = Children(transform, hideInactive);
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		for (int i = 0; i < list.Count; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			if (arrangement == Arrangement.Vertical) (a, b) = (b, a);
			Transform t = list[i];
			t.localPosition = new Vector3(cellWidth * a, -cellHeight * b, t.localPosition.z);
		}
		onReposition?.Invoke();
	}

	void Start() => Reposition();

	void Update()
	{
		if (mReposition) Reposition();
	}
}
