// Replaces NGUI's UITable (NGUI is not here): lays its active children out in rows and columns sized by their widgets on Reposition (not those marked ignoreTabel).
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	public enum Direction { Down, Up }

	public delegate void OnReposition();

	// The prefabs set their count (UICharacterBookTroops divides by it); a blank table is one column.
	public int columns = 1;
	public Direction direction = Direction.Down;
	public bool hideInactive = true;
	public bool keepWithinPanel;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public UITable _childTable;

	bool mReposition;
	bool mKeepWithinPanel;

	public bool repositionNow
	{
		set
		{
			if (!value) return;
			mReposition = true;
			mKeepWithinPanel = keepWithinPanel;
			enabled = true;
		}
	}

	public bool repositionNowNotScrollView
	{
		set
		{
			if (!value) return;
			if (!mReposition) mKeepWithinPanel = false;
			mReposition = true;
			enabled = true;
		}
	}

	public void Reposition()
	{
		mReposition = false;
		// Children keep their sibling order, because this stub has no sorting field; NGUI's table
		// can also sort them alphabetically, by position or with a custom comparison.
		List<Transform> list = UIGrid.Children(transform, hideInactive);
		list.RemoveAll(t => System.Array.Exists(t.GetComponents<Component>(), c => c.GetType().Name == "ignoreTabel"));
		Layout(list);
		if (mKeepWithinPanel)
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			if (panel != null) panel.ConstrainTargetToBounds(transform, true);
		}
		mKeepWithinPanel = keepWithinPanel;
		onReposition?.Invoke();
	}

	// The inner table first, then this one.
	public void Reposition2()
	{
		if (_childTable != null) _childTable.Reposition();
		Reposition();
	}

	void Layout(List<Transform> list)
	{
		int cols = columns > 0 ? columns : Mathf.Max(list.Count, 1);
		int rows = (list.Count + cols - 1) / cols;
		var bounds = new Bounds[list.Count];
		var colWidth = new float[cols];
		var rowHeight = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
			Vector3 s = list[i].localScale;
			Vector3 min = Vector3.Scale(b.min, s), max = Vector3.Scale(b.max, s);
			bounds[i] = b = new Bounds((min + max) * 0.5f, max - min);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], b.size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], b.size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Transform t = list[i];
				float py = direction == Direction.Down ? -(y + padding.y) - bounds[i].max.y : y + padding.y - bounds[i].min.y;
				t.localPosition = new Vector3(x + padding.x - bounds[i].min.x, py, t.localPosition.z);
				x += colWidth[c] + padding.x * 2f;
			}
			y += rowHeight[r] + padding.y * 2f;
		}
	}

	void Start() => Reposition();

	void LateUpdate()
	{
		if (mReposition) Reposition();
	}
}
