/*
 * A simple dialog. SetMessage stores the text, type and callbacks; Start then registers the dialog
 * with KeyListener as a popup, shows it, fills the label and hides the buttons that don't belong
 * to the type. Click_OK and Click_Cancel run their callback and then ask KeyListener to go back.
 */
using UnityEngine;

public class Panel_Dialog : Panel_Base
{
    public UILabel labelMessage;
    public GameObject btnOK;
    public GameObject btnYes;
    public GameObject btnNo;

    private GlobalDefines.MessageType messagetype;
    string msg;

    /// <summary>
    /// Because this delegate is nested, inside this class MessageDialogCallBack means
    /// Panel_Dialog.MessageDialogCallBack, which is the type SetMessage takes.
    /// </summary>
    public delegate void MessageDialogCallBack();

    MessageDialogCallBack eventOKYesCallback;
    MessageDialogCallBack eventNoCancelCallback;

    /// <summary>
    /// SetMessage must run before Start, which runs on the first frame after instantiation;
    /// otherwise the text and button layout are not applied. Types other than OK, YESNO and WAIT
    /// leave every button active.
    /// </summary>
    void Start()
    {

        KeyListener.GetClass().AddPopupObj(gameObject);
        Show(true);

        if (!string.IsNullOrEmpty(msg))
        {
            labelMessage.text = msg;
        }


        if (this.messagetype == GlobalDefines.MessageType.OK)
        {
            btnYes.SetActive(false);
            btnNo.SetActive(false);
        }

        else if (this.messagetype == GlobalDefines.MessageType.YESNO)
        {
            btnOK.SetActive(false);
        }

        else if (this.messagetype == GlobalDefines.MessageType.WAIT)
        {
            btnOK.SetActive(false);
            btnYes.SetActive(false);
            btnNo.SetActive(false);
        }
    }

    /// <summary>
    /// The callback runs before the back action, while the dialog is still registered.
    /// </summary>
    public void Click_OK()
    {
        if (eventOKYesCallback != null)
        {
            eventOKYesCallback();
        }
        KeyListener.GetClass().Call_BackBtnAction();
    }

    public void Click_Cancel()
    {
        if (eventNoCancelCallback != null)
        {
            eventNoCancelCallback();
        }
        KeyListener.GetClass().Call_BackBtnAction();
    }

    public GlobalDefines.MessageType GetMessageType() { return messagetype; }

    public void SetMessage(string message, GlobalDefines.MessageType mtype, MessageDialogCallBack eventYESOKCallback, MessageDialogCallBack eventNOCancelCallback)
    {
        msg = message;
        messagetype = mtype;
        eventOKYesCallback = eventYESOKCallback;
        eventNoCancelCallback = eventNOCancelCallback;
    }

}
