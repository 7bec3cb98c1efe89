/*
 * Shows a confirm-or-cancel dialog for a missing item, optionally with one item icon. SetMessage
 * stores the text and callbacks, and Start copies the text onto the labels, so SetMessage must run
 * before Start. Each button runs its callback and clears both; OnDestroy runs the cancel callback
 * if it is still set, so closing without a click counts as cancel.
 */
using UnityEngine;

public class Panel_LackDialog : Panel_Base
{
    public delegate void MessageDialogCallBack();
    public UILabel labelMessage;
    public UILabel lableTitle;
    public GameObject btnYes;
    public GameObject btnNo;
    public UITable table;
    string msg;
    string title;
    MessageDialogCallBack eventOKYesCallback;
    MessageDialogCallBack eventNoCancelCallback;

    void Start()
    {
        Show(true, false, true);

        labelMessage.text = msg;
        lableTitle.text = title;
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (eventNoCancelCallback != null)
            eventNoCancelCallback();

        eventOKYesCallback = null;
        eventNoCancelCallback = null;
    }

    public void SetMessage(string msg, string title, Table_ItemConsumable item, MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
    {
        this.msg = msg;
        this.title = title;
        this.eventOKYesCallback = eventOKYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;

        if (item != null)
        {
            UIDialogIcon icon = NGUITools.AddChild(table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDialogIcon")).GetComponent<UIDialogIcon>();
            // The caption is the item name, a space and a fixed count of 1, whatever amount is
            // actually missing.
            icon.SetDialogItem(item.ImgName, item.ItemName + " " + 1);
        }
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
}
