/*
 * A pickable line slot that passes its line-spot index to FormationSet's ShowSplashClick when
 * picked.
 */
using UnityEngine;

public class UIFormationMonsterLineData : PickableObject
{
	[SerializeField]
	private int _lineSpot;

	public int LineSpot
	{
		get { return _lineSpot; }
	}

	protected override void OnPick ()
	{
		MonoSingleton<FormationSet>.Instance.ShowSplashClick(_lineSpot);
	}
}
