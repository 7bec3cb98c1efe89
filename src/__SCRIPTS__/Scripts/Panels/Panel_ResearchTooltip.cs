/*
 * Tooltip that shows a title and value for a research entry, moved to the position of the given
 * object.
 */
using UnityEngine;

public class Panel_ResearchTooltip : Panel_Base 
{
	[SerializeField]
	private UILabel _lblTitle;

	[SerializeField]
	private UILabel _lblValue;

	[SerializeField]
	private GameObject _go;

	#region MonoBehaviour

	public override void Start()
	{
		Show(true, false, false);
		
		KeyListener.GetClass().AddPopupObj(this.gameObject);
	}

	#endregion

	#region Call Functions

	public void SetTooltip(string title, string desc, GameObject go)
	{
		// A null object leaves the tooltip where it was.
		if(go != null)	_go.transform.position = go.transform.position;
		
		Common.SetStringBuilder(_lblTitle, new object[]{title});
		Common.SetStringBuilder(_lblValue, new object[]{desc});
	}

	#endregion
}
