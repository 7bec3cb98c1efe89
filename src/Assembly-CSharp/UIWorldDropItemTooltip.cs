/*
 * Forwards the OnTooltip show flag to the callback set through SetCallbackTooltip, which must be
 * set first.
 */
using System;
using UnityEngine;

public class UIWorldDropItemTooltip : MonoBehaviour
{
    private Action<bool> callbackTooltip;

    private void OnTooltip(bool show)
    {
        this.callbackTooltip(show);
    }

    public void SetCallbackTooltip(Action<bool> callback)
    {
        this.callbackTooltip = callback;
    }
}
