/*
 * Extends NGUI drag-and-drop with onClick and onDragStart delegate lists. Dropping onto another
 * slot sends it OnSlotDrop, which runs that slot's onClick. The static current is set only while
 * delegates run, which keeps them from re-entering.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFormationDragAndDrop : UIDragDropItem
{
    public static UIFormationDragAndDrop current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public List<EventDelegate> onDragStart = new List<EventDelegate>();

    protected override void OnDragDropRelease(GameObject uiSlot)
    {
        if (uiSlot != null && (UICamera.lastHit.transform == null || uiSlot != UICamera.lastHit.transform.gameObject))
        {
            // Slot Change to target Slot..
            uiSlot.SendMessage("OnSlotDrop");
        }
        base.OnDragDropRelease(uiSlot);
    }

    protected override void OnDragStart()
    {
        base.OnDragStart();

        // Touch IDs -2 and -3 are NGUI's right and middle mouse buttons, so only touches and the
        // left button fire these delegates.
        if (UIFormationDragAndDrop.current == null && (UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3))
        {
            UIFormationDragAndDrop.current = this;
            EventDelegate.Execute(onDragStart);
            UIFormationDragAndDrop.current = null;
        }
    }

    public void OnSlotDrop()
    {
        if (UIFormationDragAndDrop.current == null && (UICamera.currentTouchID != -2 && UICamera.currentTouchID != -3))
        {
            UIFormationDragAndDrop.current = this;
            EventDelegate.Execute(onClick);
            UIFormationDragAndDrop.current = null;
        }
    }
}
