/*
 * A UIButton that can run a second delegate list when it is clicked while disabled. SetGray tints
 * the widget on tweenTarget, or on this object, to mid-grey or back to defaultColor.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIExtendButton : UIButton
{
    public enum Trigger
    {
        OnClick,
        // a click on the disabled button runs onClickDisabled
        OnClickEnabled,
    }

    public Trigger triggerType = Trigger.OnClick;
    public List<EventDelegate> onClickDisabled = new List<EventDelegate>();

    private static readonly Color GRAY = new Color(0.5f, 0.5f, 0.5f, 1f);

    public void SetGray(bool isGray)
    {
        UIWidget widget = (tweenTarget != null ? tweenTarget : gameObject).GetComponent<UIWidget>();
        if (widget != null)
            widget.color = isGray ? GRAY : defaultColor;
    }

    void OnClick()
    {
        // Enabled clicks run onClick in either trigger mode; a disabled click in OnClick mode does
        // nothing.
        if (isEnabled)
            EventDelegate.Execute(onClick);
        else if (triggerType == Trigger.OnClickEnabled)
            EventDelegate.Execute(onClickDisabled);
    }
}
