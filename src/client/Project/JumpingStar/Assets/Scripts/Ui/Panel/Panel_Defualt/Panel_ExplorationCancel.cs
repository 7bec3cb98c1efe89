/*
 * A confirm/cancel popup that registers itself with KeyListener on Start and calls a
 * caller-supplied callback for the button pressed.
 */
using UnityEngine;

public class Panel_ExplorationCancel : Panel_Base
{
    public delegate void MessageDialogCallBack();
    MessageDialogCallBack eventOKYesCallback;
    MessageDialogCallBack eventNoCancelCallback;

    void Start()
    {
        Show(true, false, true);

        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // If no button was pressed, destroying the popup still runs the OK callback.
        if (eventOKYesCallback != null)
        {
            eventOKYesCallback();
        }
        eventOKYesCallback = null;
        eventNoCancelCallback = null;
    }


    /// <summary>
    /// Either callback may be null. Calling this again replaces both.
    /// </summary>
    public void SetMessage(MessageDialogCallBack eventOKYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null)
    {
        this.eventOKYesCallback = eventOKYesCallback;
        this.eventNoCancelCallback = eventNoCancelCallback;
    }

    public void Click_OK()
    {
        KeyListener.GetClass().DeletePopupObj();

        if (eventOKYesCallback != null)
        {
            eventOKYesCallback();
        }
        // Both callbacks are cleared, so OnDestroy does not run the OK callback a second time.
        eventOKYesCallback = null;
        eventNoCancelCallback = null;
    }

    public void Click_Cancel()
    {
        KeyListener.GetClass().DeletePopupObj();

        if (eventNoCancelCallback != null)
        {
            eventNoCancelCallback();
        }
        // Clearing the OK callback keeps OnDestroy from running it after a cancel.
        eventNoCancelCallback = null;
        eventOKYesCallback = null;
    }
}
