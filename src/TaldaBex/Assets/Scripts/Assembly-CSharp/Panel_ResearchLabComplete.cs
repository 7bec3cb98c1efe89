/*
 * Shows a popup reporting a finished research. SetResearchComplete must run before Start for its
 * message to appear: it stores the message and optional description and adds an article icon to
 * the child table. Start then copies the stored text into the labels and registers the popup with
 * KeyListener. The show-animation overrides reposition the table on every update and rebuild the
 * panel's draw calls once the animation completes.
 */
using System;
using UnityEngine;

public class Panel_ResearchLabComplete : Panel_Base
{
	[SerializeField]
	private UILabel labelMessage;
	[SerializeField]
	private UILabel labelSubMessage;
	[SerializeField]
	private UILabel lableTitle;
	[SerializeField]
	private UITable topTable;
	[SerializeField]
	private UITable childTable;
	[SerializeField]
	private UILocalize _localizeOK;
	[SerializeField]
	private UIPanel _panel;

	private string msg;
	private string title;
	private string yes;

	public string subMsg { get; set; }
	public int subMsgFontSize { get; set; }
	public bool subMsgOutline { get; set; }

	private void Start()
	{
		Show(true, false, false);
		topTable._childTable = childTable;

		labelMessage.text = msg;

		labelSubMessage.gameObject.SetActive(false);

		// The sub label stays hidden unless subMsg has text. A font size of 0 keeps the prefab's
		// own size.
		if ( false == string.IsNullOrEmpty( subMsg ) )
		{
			labelSubMessage.text = subMsg;
			labelSubMessage.gameObject.SetActive( true );

			if (subMsgFontSize != 0)
				labelSubMessage.fontSize = subMsgFontSize;
		
			if (subMsgOutline)
				labelSubMessage.effectStyle = UILabel.Effect.Outline;
		}

		if (!string.IsNullOrEmpty(title))
		{
			lableTitle.text = title;
		}

		KeyListener.GetClass().AddPopupObj(gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	protected override void ShowUpdate(float time)
	{
		base.ShowUpdate(time);
		topTable.repositionNow = true;
		topTable.Reposition2();
	}

	protected override void ShowComplete()
	{
		base.ShowComplete();
		topTable.Reposition2();

		_panel.RebuildAllDrawCallsWithwidget();
	}

	public void SetResearchComplete(string msg, Table_Research tResearch)
	{
		this.msg = msg;
		// A description of "0" means there is nothing to show, so subMsg stays unset and Start
		// leaves the sub label hidden.
		if (false == string.Equals(tResearch.Research_ResultDesc, "0"))
			subMsg = tResearch.Research_ResultDesc;
		
		AddResearchIcon(tResearch);
	}

	public Transform GetChildTable()
	{
		return childTable.transform;
	}

	public void AddResearchIcon(Table_Research tResearch)
	{
		//Icon
		var icon = NGUITools.AddChild(childTable.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIResearchLabComplete"));
		var article = icon.GetComponent<UIResearchLabArticle>();
		article.SetCallBack(tResearch, null);
		// Each new icon is moved to first place, so the icon added last comes first in the table's
		// order.
		article.transform.SetAsFirstSibling();
	}

	public void Click_OK()
	{
		KeyListener.GetClass().DeletePopupObj();
	}
}
