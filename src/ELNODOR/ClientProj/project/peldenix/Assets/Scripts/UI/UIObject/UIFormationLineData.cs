/*
 * Holds a line-spot index set in the inspector and exposes it read-only.
 */
using UnityEngine;

public class UIFormationLineData : MonoBehaviour {

	[SerializeField]
	private int lineSpot;

	public int LineSpot
	{
		get { return lineSpot; }
	}
}
