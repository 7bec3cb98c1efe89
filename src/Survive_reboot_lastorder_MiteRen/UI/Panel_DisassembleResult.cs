/*
 * Popup that reports the six resource amounts gained from a disassembly, hiding slots that gained
 * nothing and comma-formatting the rest; both tables are repositioned while the show animation
 * runs and again when it ends.
 */
using UnityEngine;
using System.Collections.Generic;

public class Panel_DisassembleResult : Panel_Base {
    [SerializeField] UITable        _tbResource;
    [SerializeField] UITable        _tbModule;
    [SerializeField] UIPanel		_panel;

	[SerializeField] GameObject[]		_goGetItem;
	[SerializeField] UILabel[]			_lblGetItem;

    // Use this for initialization
    void Start ()
    {
        Show(true, false,true);
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    protected override void OnDestroy ()
    {
       base.OnDestroy ();
    }

    protected override void ShowUpdate (float time)
    {
       base.ShowUpdate (time);
        _tbResource.repositionNow = true;
       _tbModule.repositionNow = true;
    }

    protected override void ShowComplete ()
	    {
	        base.ShowComplete ();
	        _tbResource.repositionNow	= true;
	        _tbModule.repositionNow		= true;
	        _panel.RebuildAllDrawCallsWithwidget ();
	   	}

	/// <summary>
	/// listGet needs at least six entries, index-aligned with _goGetItem and _lblGetItem; nonzero
	/// slots are only relabelled, never reactivated.
	/// </summary>
	public void SetDisassembleResult(List<int> listGet)
	{
		for (int index = 0; index < 6; ++index)
		{
			if (listGet[index] == 0)
			{
				_goGetItem [index].SetActive (false);
			}
			else
			{
				_lblGetItem [index].text		= Common.ConvertCommaNumber (listGet [index]);
			}
		}
	}

    /// <summary>
    /// OK and Cancel both just remove the top popup from KeyListener.
    /// </summary>
    public void Click_OK()
    {
        KeyListener.GetClass ().DeletePopupObj ();
    }

    public void Click_Cancel()
    {
        KeyListener.GetClass ().DeletePopupObj ();
    }

}
