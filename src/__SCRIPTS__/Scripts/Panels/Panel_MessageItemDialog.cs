/*
 * Dialog with title, message, optional sub message and an item icon, with yes/no click handlers.
 * SetMessage stores texts and callbacks and adds the icon to the table at once; Start applies the
 * texts and registers the popup with KeyListener. A click runs one callback and clears both;
 * destroying the dialog without a click runs the cancel callback.
 */
using UnityEngine;
using System;

public class Panel_MessageItemDialog : Panel_Base
{
	public UILabel labelMessage;
	public UILabel lableTitle;
	public UILabel lableSubMessage;

	public GameObject btnYes;
	public GameObject btnNo;
	public UITable table;

	private string msg;
	private string subMsg;
	private string title;

	MessageDialogCallBack eventOKYesCallback;
	MessageDialogCallBack eventNoCancelCallback;

	private bool fixedTableUpdate;
	#region MonoBehaviour Methods
	void Start()
	{
		Show(true, false, true);

		try
		{
		}
		catch (Exception e)
		{
			
		}

		labelMessage.text = msg;
		lableTitle.text = title;

		// A null or empty sub message hides its label.
		if (string.IsNullOrEmpty(subMsg))
		{
			lableSubMessage.gameObject.SetActive(false);
		}
		else
		{
			lableSubMessage.gameObject.SetActive(true);
			lableSubMessage.text = subMsg;
		}


		KeyListener.GetClass().AddPopupObj(this.gameObject);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		// Here the fallback is always the cancel callback, whatever was clicked earlier; a click
		// clears it first.
		if (eventNoCancelCallback != null)
			eventNoCancelCallback();

		eventOKYesCallback = null;
		eventNoCancelCallback = null;
	}
	#endregion

	#region Call Functions
	public void SetMessage(string msg,string title, Table_ItemConsumable item, string subMsg = "",MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
	{
		this.msg = msg;
		this.title = title;
		this.subMsg = subMsg;
		this.eventOKYesCallback = eventOKYesCallback;
		this.eventNoCancelCallback = eventNoCancelCallback;

        if (item != null)
        {
            UIDialogIcon diaIcon = NGUITools.AddChild(table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>() as UIDialogIcon;
            // The icon label is always the item name followed by " x1".
            diaIcon.SetDialogItem(item.ImgName, item.ItemName + " x" + 1);
        }
	}

	protected override void ShowUpdate(float time)
	{
		base.ShowUpdate(time);
		// Repositions the table on every show step so an icon added in SetMessage is laid out
		// during the show animation.
		table.repositionNow = true;
	}
	public void Click_OK()
	{
		KeyListener.GetClass().DeletePopupObj();
		if (eventOKYesCallback != null)
			eventOKYesCallback();

		eventOKYesCallback = null;
		eventNoCancelCallback = null;
	}

	public void Click_Cancel()
	{
		KeyListener.GetClass().DeletePopupObj();
		if (eventNoCancelCallback != null)
			eventNoCancelCallback();

		eventNoCancelCallback = null;
		eventOKYesCallback = null;
	}
	#endregion
}
