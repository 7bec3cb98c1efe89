/*
 * Lays out one reusable cell per data item in a grid under this object. AddItem, RemoveItem and
 * ClearItem change _listData and, unless told otherwise, call UpdateAllCellData. That call sorts
 * with onCustomSort, creates missing cells from _createCell or the prefab, then places, fills or
 * hides every cell. Setting repositionNow defers this pass to the next Update, and SetPostion
 * scrolls the parent UIScrollView to an index's line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIReuseGrid : MonoBehaviour
{
	public GameObject m_ScrollViewPrefab;
	public bool repositionNow = false;
	public Comparison<IReuseCellData> onCustomSort;

	[SerializeField] private float _cellWidth = 200f;
	[SerializeField] private float _cellHeight = 200f;
	/// <summary>
	/// 0 or less is treated as one cell per line.
	/// </summary>
	[SerializeField] private int _maxPerLine = 0;

	/// <summary>
	/// When set, this factory is used in place of m_ScrollViewPrefab.
	/// </summary>
	private Func<GameObject> _createCell;
	private List<IReuseCellData> _listData = new List<IReuseCellData>();
	private List<UIReuseScrollViewCell> _listCell = new List<UIReuseScrollViewCell>();

	public int MaxCellData
	{
		get { return _listData.Count; }
	}

	public void InitData(Func<GameObject> createCell)
	{
		_createCell = createCell;
	}

	public void ActiveInit()
	{
		foreach (UIReuseScrollViewCell cell in _listCell)
			cell.gameObject.SetActive(false);
	}

	public void AddItem(IReuseCellData data, bool relocation = true)
	{
		// Set before Add, so it equals the item's position in the list.
		data.Index = _listData.Count;
		_listData.Add(data);
		if (relocation)
			UpdateAllCellData();
	}

	public void RemoveItem(IReuseCellData data, bool relocation = true)
	{
		// Data not in the list causes no change and no relayout.
		if (!_listData.Remove(data))
			return;
		// Later items shift down by one, so their indexes are renumbered.
		ResetIndex();
		if (relocation)
			UpdateAllCellData();
	}

	public void ClearItem(bool relocation = true)
	{
		_listData.Clear();
		if (relocation)
			UpdateAllCellData();
	}

	public List<IReuseCellData> GetCellData()
	{
		// This is the live list, so edits made through it skip index renumbering and relayout.
		return _listData;
	}

	public IReuseCellData GetCellData(int index)
	{
		if (index < 0 || index >= _listData.Count)
			return null;
		return _listData[index];
	}

	public void UpdateCellData(int index)
	{
		if (index >= 0 && index < _listData.Count && index < _listCell.Count)
			_listCell[index].UpdateData(_listData[index]);
	}

	// one cell a data item in the order of onCustomSort (spare cells hidden), filled and laid out in lines
	public void UpdateAllCellData()
	{
		if (onCustomSort != null)
		{
			// stable: items the sort finds equal keep their places
			List<IReuseCellData> sorted = _listData.OrderBy(d => d, Comparer<IReuseCellData>.Create(onCustomSort)).ToList();
			_listData.Clear();
			_listData.AddRange(sorted);
			ResetIndex();
		}
		_listCell.RemoveAll(c => c == null);
		// A negative value creates nothing; the extra cells are hidden below.
		int need = _listData.Count - _listCell.Count;
		for (int i = 0; i < need && (_createCell != null || m_ScrollViewPrefab != null); i++)
		{
			GameObject go = _createCell != null ? _createCell() : Instantiate(m_ScrollViewPrefab);
			go.transform.parent = transform;
			go.transform.localScale = Vector3.one;
			UIReuseScrollViewCell cell = go.GetComponent<UIReuseScrollViewCell>();
			if (cell != null)
				_listCell.Add(cell);
			else
				Destroy(go);
		}
		for (int i = 0; i < _listCell.Count; i++)
		{
			UIReuseScrollViewCell cell = _listCell[i];
			bool used = i < _listData.Count;
			cell.gameObject.SetActive(used);
			if (!used)
				continue;
			cell.transform.localPosition = GetCellPosition(i);
			cell.UpdateData(_listData[i]);
		}
	}

	public void SetPostion(int index)
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null || _listData.Count == 0)
			return;
		int perLine = Mathf.Max(1, _maxPerLine);
		int lastLine = (_listData.Count - 1) / perLine;
		// A single line cannot scroll, so nothing is set.
		if (lastLine > 0)
			scrollView.SetDragAmount(0f, Mathf.Clamp01((float)(index / perLine) / lastLine), false);
	}

	private Vector3 GetCellPosition(int index)
	{
		int perLine = Mathf.Max(1, _maxPerLine);
		// With 3 per line, index 4 sits at (1 × width, −1 × height), in the second column of the
		// second row.
		return new Vector3((index % perLine) * _cellWidth, -(index / perLine) * _cellHeight, 0f);
	}

	private void ResetIndex()
	{
		for (int i = 0; i < _listData.Count; i++)
			_listData[i].Index = i;
	}

	private void Update()
	{
		if (!repositionNow)
			return;
		repositionNow = false;
		UpdateAllCellData();
	}
}
