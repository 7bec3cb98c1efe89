/*
 * Builds a popup that lists announcements and lets the player turn off opening it automatically.
 * Start shows the panel, registers it with KeyListener as a popup, enables closing by background
 * tap, adds one notice box per announcement under the table and sets the toggle from GameOption.
 * OnChangeAuto saves the toggle back as the inverse option plus the current day, and a back
 * callback set through SetOnback runs once on back or escape, then is cleared.
 */
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_Notice : Panel_Base
{
    [SerializeField] private UITable _table;
    [SerializeField] private UIToggle _toogel;

    private System.Action callbackOnBack;
    public override void Start()
    {
        Show(true, false, true);
        KeyListener.GetClass().AddPopupObj(gameObject);

        BackGroundClose();

        SetNotice();
        // The toggle is checked when auto-open is off, so it is given the inverse of the saved
        // option.
        _toogel.Set(!GameOption.NoticeAutoOpen, false);
    }

    public void SetNotice()
    {
        List<Table_Announce> noticeTables = SingleTon<DataManager>.Instance.GetTableAnnounceShow();
        for (int i = 0; i < noticeTables.Count; i++)
        {
            string[] noticeType = { Localization.Get("793"), Localization.Get("794"), Localization.Get("795") };
            UINoticeBox box = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UINoticeBox")).GetComponent<UINoticeBox>();
            // Announce_Type indexes the three localized labels above, so it must be 0, 1 or 2; the
            // click callback does nothing.
            box.SetNoticeBox(noticeType[noticeTables[i].Announce_Type], noticeTables[i].Announce_Title, noticeTables[i].Announce_Desc, () => {  });
        }
    }

    void LateUpdate()
    {
        _table.Reposition();
    }

    public void OnChangeAuto()
    {
        if (UIToggle.current != null)
        {
            GameOption.NoticeAutoOpen = !UIToggle.current.value;
            GameOption.WeekDay = Common.GetDay();
            GameOption.SaveSetting();
        }
    }

    public void SetOnback(System.Action callbackOnBack)
    {
        this.callbackOnBack = callbackOnBack;
    }

    public override void OnBack()
    {
        base.OnBack();

        if (callbackOnBack != null)
        {
            callbackOnBack();
            callbackOnBack = null;
        }
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);

        if (callbackOnBack != null)
        {
            callbackOnBack();
            callbackOnBack = null;
        }
    }
}
