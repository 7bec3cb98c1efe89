/*
 * Base cell for reuse scroll views: Index returns 0 and UpdateData does nothing unless a subclass
 * overrides them.
 */
using UnityEngine;

public class UIReuseScrollViewCell : MonoBehaviour
{
	public virtual int Index
	{
		get { return 0; }
	}

	public virtual void UpdateData(IReuseCellData CellData)
	{
	}
}
