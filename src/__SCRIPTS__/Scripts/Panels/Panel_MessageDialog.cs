/*
 * Modal dialog that shows a message with an OK button, Yes/No buttons, or no buttons at all
 * (WAIT). SetMessage or SetMessageOkChange must be called before Start, which applies the stored
 * text and hides buttons by type and registers the panel with KeyListener. A click runs one
 * callback and clears both, so the OnDestroy fallback fires only when no button was pressed: the
 * no/cancel callback for YESNO, otherwise the OK/yes callback.
 */
using UnityEngine;
using System;

public class Panel_MessageDialog : Panel_Base
{
	public UILabel labelMessage;
	public GameObject btnOK;
	public GameObject btnYes;
	public GameObject btnNo;

	public UILabel _lblOK;
	public UILabel _lblTitle;

	private MessageType messagetype;
	private string msg;
	private string strOk;
	private string title;
	public delegate void MessageDialogCallBack();

	MessageDialogCallBack eventOKYesCallback;
	MessageDialogCallBack eventNoCancelCallback;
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
		
		// An empty or null OK text or title keeps the label text from the prefab.
		if (!string.IsNullOrEmpty(strOk))
			_lblOK.text = strOk;

		if (!string.IsNullOrEmpty(title))
			_lblTitle.text = title;

		switch (messagetype)
		{
		case MessageType.OK:
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			break;
		case MessageType.YESNO:
			btnOK.SetActive(false);
			break;
		// With every button hidden, the dialog can only be closed from outside.
		case MessageType.WAIT:
			btnOK.SetActive(false);
			btnYes.SetActive(false);
			btnNo.SetActive(false);
			break;
		}

		KeyListener.GetClass().AddPopupObj(this.gameObject);
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();

		
		// Closing a YESNO dialog without an answer counts as No.
		if (messagetype == MessageType.YESNO)
		{		
			if (eventNoCancelCallback != null)
				eventNoCancelCallback();
		}
		else
		{			
			if (eventOKYesCallback != null)
				eventOKYesCallback();
		}

		eventOKYesCallback = null;
		eventNoCancelCallback = null;
	}
	#endregion

	#region Call Functions
	/// <summary>
	/// Does not reset strOk or title, so the prefab labels keep their text.
	/// </summary>
	public void SetMessage(string msg, MessageType messagetype, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
	{
		this.msg = msg;
		this.messagetype = messagetype;
		this.eventOKYesCallback = eventOKYesCallback;
		this.eventNoCancelCallback = eventNoCancelCallback;
	}

	public void SetMessageOkChange(string msg,string strOk,string title, MessageType messagetype, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
	{
		this.msg = msg;
		this.strOk = strOk;
		this.title = title;
		this.messagetype = messagetype;
		this.eventOKYesCallback = eventOKYesCallback;
		this.eventNoCancelCallback = eventNoCancelCallback;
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

	public enum MessageType
	{
		OK = 0,
		YESNO=1,
		WAIT=2,
	}

	public MessageType GetMessageType()
	{
		return this.messagetype;
	}
	#endregion
}
