/*
 * Shows login reward rows in a table, built from either the monthly list or an event list, with
 * each row filled from one of two result shapes. Callers store data through a SetAttendace
 * overload before Start builds the rows; AttendanceInfo data in _result wins over list data in
 * _resultList whenever it is set. Event tabs request another attendance type from the server, and
 * response event 90 switches to list data and rebuilds the table with event rows. OnBtnAtt goes
 * back to the monthly rows. Back and escape both run an optional callback after the base handling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_Attendance : Panel_Base
{
    [SerializeField]
    private UITable _tb;

    [SerializeField]
    private UILabel _lblTitle;

    [SerializeField]
    private UILabel _lblLimitDay;

    [SerializeField]
    private UILabel _lblGetDay;

    [SerializeField]
    private GameObject[] _goEventTab;

    [SerializeField]
    private UIButton[] _btnEvent;

    [SerializeField]
    private UIWidget _bg;

    [SerializeField]
    private UIPanel _panel;

    private System.Action callbackOnBack;

    private List<Table_LoginReward> _listLoginReward;

    private List<Table_EventLoginReward> _listEventLoginReward;

    private AttendanceListResult _AttendanceList;

    /// <summary>
    /// Set by the AttendanceInfo overloads and cleared on each successful list response. While it
    /// is non-null, rows use SetAttendanceDataDay.
    /// </summary>
    private AttendanceInfo _result;

    /// <summary>
    /// Used for rows only while _result is null.
    /// </summary>
    private AttendanceListResult _resultList;

    public override void Start()
    {
        Show();
        KeyListener.GetClass().AddPopupObj(gameObject);
        // Monthly rewards take priority; event rows are built only when there are no monthly rows.
        if (_listLoginReward != null && _listLoginReward.Count > 0)
        {
            for (int i = 0; i < _listLoginReward.Count; i++)
            {
                Table_LoginReward tReward = _listLoginReward[i];
                UIAttendance component = NGUITools.AddChild(_tb.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIAttendance")).GetComponent<UIAttendance>();
                Table_Reward rData = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
                if (_result != null)
                {
                    component.SetAttendanceDataDay(tReward, _result);
                    // The label is overwritten for each reached day, so it ends on the last row,
                    // in list order, whose Login_Reward_Day is within RewardDayCount. With rows
                    // for days 1 to 28 in order and a count of 5, it reads Day 5.
                    if (tReward.Login_Reward_Day <= _result.RewardDayCount)
                    {
                        Common.SetStringBuilder(_lblGetDay, "Day ", tReward.Login_Reward_Day);
                    }
                }
                else
                {
                    component.SetAttendanceData(tReward, _resultList);
                    if (tReward.Login_Reward_Day <= _resultList.RewardDayCount)
                    {
                        Common.SetStringBuilder(_lblGetDay, "Day ", tReward.Login_Reward_Day);
                    }
                }
            }

            if (_listLoginReward.Count > 0)
            {
                _lblTitle.text = Localization.Format("577", _listLoginReward[0].Login_Reward_Month);
                // Range label built as Year.Month.FirstDay - Month.LastDay, followed by localized
                // text 740, using the first and last rows of the list.
                _lblLimitDay.text = new StringBuilder().Append(_listLoginReward[0].Login_Reward_Year).Append(".").Append(_listLoginReward[0].Login_Reward_Month).Append(".")
                    .Append(_listLoginReward[0].Login_Reward_Day)
                    .Append(" - ")
                    .Append(_listLoginReward[0].Login_Reward_Month)
                    .Append(".")
                    .Append(_listLoginReward[_listLoginReward.Count - 1].Login_Reward_Day)
                    .Append(Localization.Get("740"))
                    .ToString();
            }
        }
        else if (_listEventLoginReward != null && _listEventLoginReward.Count > 0)
        {
            for (int j = 0; j < _listEventLoginReward.Count; j++)
            {
                Table_EventLoginReward tReward2 = _listEventLoginReward[j];
                UIAttendance component2 = NGUITools.AddChild(_tb.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIAttendance")).GetComponent<UIAttendance>();
                Table_Reward rData2 = SingleTon<DataManager>.Instance.GetTableReward(tReward2.Login_Reward);
                if (_result != null)
                {
                    component2.SetAttendanceDataDay(tReward2, _result);
                }
                else
                {
                    component2.SetAttendanceData(tReward2, _resultList);
                }
            }
        }

        _tb.repositionNow = true;
        _tb.Reposition2();
        for (int k = 0; k < _goEventTab.Length; k++)
        {
            _goEventTab[k].SetActive(false);
        }

        // Attendance type 0 gets no tab; type l is wired to tab l - 1. With 3 types, tabs 0 and 1
        // appear and call OnBtnEvent with 1 and 2, so both tab arrays need at least Count - 1
        // entries.
        for (int l = 1; l < SingleTon<DataManager>.Instance.AttendanceType.Count; l++)
        {
            Common.AddonClickEvent(this, _btnEvent[l - 1], "OnBtnEvent", l, typeof(int));
            _goEventTab[l - 1].SetActive(true);
        }

        // Response event 90 delivers the attendance list requested by an event tab.
        EventManager.StartListening(this, 90u, PacketHandlerAttendanceList);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public void OnBtnAtt()
    {
        // Clears all rows and rebuilds only the monthly ones; event rows built by the list
        // response are dropped.
        NGUITools.DestroyChildren(_tb.transform);
        if (_listLoginReward != null && _listLoginReward.Count > 0)
        {
            for (int i = 0; i < _listLoginReward.Count; i++)
            {
                Table_LoginReward tReward = _listLoginReward[i];
                UIAttendance component = NGUITools.AddChild(_tb.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIAttendance")).GetComponent<UIAttendance>();
                Table_Reward rData = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
                if (_result != null)
                {
                    component.SetAttendanceDataDay(tReward, _result);
                    if (tReward.Login_Reward_Day <= _result.RewardDayCount)
                    {
                        Common.SetStringBuilder(_lblGetDay, "Day ", tReward.Login_Reward_Day);
                    }
                }
                else
                {
                    component.SetAttendanceData(tReward, _resultList);
                    if (tReward.Login_Reward_Day <= _resultList.RewardDayCount)
                    {
                        Common.SetStringBuilder(_lblGetDay, "Day ", tReward.Login_Reward_Day);
                    }
                }
            }

            if (_listLoginReward.Count > 0)
            {
                _lblTitle.text = Localization.Format("577", _listLoginReward[0].Login_Reward_Month);
                _lblLimitDay.text = new StringBuilder().Append(_listLoginReward[0].Login_Reward_Year).Append(".").Append(_listLoginReward[0].Login_Reward_Month).Append(".")
                    .Append(_listLoginReward[0].Login_Reward_Day)
                    .Append(" - ")
                    .Append(_listLoginReward[0].Login_Reward_Month)
                    .Append(".")
                    .Append(_listLoginReward[_listLoginReward.Count - 1].Login_Reward_Day)
                    .Append(Localization.Get("740"))
                    .ToString();
            }
        }

        // Anchors the background bottom to the panel with offset 170, replacing the anchor to the
        // last event row.
        _bg.bottomAnchor.target = _panel.transform;
        _bg.bottomAnchor.relative = 0f;
        _bg.bottomAnchor.absolute = 170;
        _bg.ResetAndUpdateAnchors();
        _tb.repositionNow = true;
    }

    public void OnBtnEvent(int nType)
    {
        ShowWaitMessage(true);
        // nType indexes DataManager's AttendanceType list; the answer arrives as event 90.
        C2WPacket.Send_C2W_ATTENDANCE_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
            SingleTon<DataManager>.Instance.AttendanceType[nType]);
    }

    private void PacketHandlerAttendanceList(WebResponseState obj)
    {
        W2C_ATTENDANCE_LIST w2C_ATTENDANCE_LIST = obj as W2C_ATTENDANCE_LIST;
        ShowWaitMessage(false);
        if (w2C_ATTENDANCE_LIST.result.ErrorCode == 0L)
        {
            // Clearing _result makes the rows use the list result stored next.
            _result = null;
            List<Table_LoginReward> tableLoginReward = SingleTon<DataManager>.Instance.GetTableLoginReward(w2C_ATTENDANCE_LIST.result.RewardYear, w2C_ATTENDANCE_LIST.result.RewardMonth);
            SetAttendace(tableLoginReward, w2C_ATTENDANCE_LIST.result);
            List<Table_EventLoginReward> tableEventLoginReward = SingleTon<DataManager>.Instance.GetTableEventLoginReward(w2C_ATTENDANCE_LIST.result.AttendanceType);
            // The event list is replaced only when the table for this type has rows; otherwise the
            // previously stored event list is kept and rebuilt below.
            if (tableEventLoginReward.Count > 0)
            {
                SetAttendace(tableEventLoginReward, w2C_ATTENDANCE_LIST.result);
            }

            // Only event rows are built here; the monthly list just stored is shown by OnBtnAtt.
            NGUITools.DestroyChildren(_tb.transform);
            UIAttendance uIAttendance = null;
            if (_listEventLoginReward != null && _listEventLoginReward.Count > 0)
            {
                for (int i = 0; i < _listEventLoginReward.Count; i++)
                {
                    Table_EventLoginReward tReward = _listEventLoginReward[i];
                    UIAttendance component = NGUITools.AddChild(_tb.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIAttendance")).GetComponent<UIAttendance>();
                    Table_Reward rData = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
                    if (_result != null)
                    {
                        component.SetAttendanceDataDay(tReward, _result);
                    }
                    else
                    {
                        component.SetAttendanceData(tReward, _resultList);
                    }

                    // Keeps the last row so the background can be anchored under it.
                    uIAttendance = component;
                }
            }

            // The background bottom sits 17 units below the last event row; with no event rows,
            // the anchor is left as it was.
            if (uIAttendance != null)
            {
                _bg.bottomAnchor.target = uIAttendance.transform;
                _bg.bottomAnchor.relative = 0f;
                _bg.bottomAnchor.absolute = -17;
                _bg.ResetAndUpdateAnchors();
            }
        }

        _tb.repositionNow = true;
    }

    /// <summary>
    /// The AttendanceInfo overloads set _result, which takes precedence over any stored list
    /// result.
    /// </summary>
    public void SetAttendace(List<Table_LoginReward> list, AttendanceInfo result)
    {
        _listLoginReward = list;
        _result = result;
    }

    /// <summary>
    /// A non-zero month also sets the title; 0 leaves the title unchanged.
    /// </summary>
    public void SetAttendace(List<Table_EventLoginReward> list, AttendanceInfo result, int month = 0)
    {
        _listEventLoginReward = list;
        _result = result;
        if (month != 0)
        {
            _lblTitle.text = Localization.Format("577", month);
        }
    }

    /// <summary>
    /// The list-result overloads set only _resultList, which rows use only while _result is null.
    /// </summary>
    public void SetAttendace(List<Table_LoginReward> list, AttendanceListResult result)
    {
        _listLoginReward = list;
        _resultList = result;
    }

    public void SetAttendace(List<Table_EventLoginReward> list, AttendanceListResult result)
    {
        _listEventLoginReward = list;
        _resultList = result;
    }

    public void SetOnback(System.Action callbackOnBack)
    {
        this.callbackOnBack = callbackOnBack;
    }

    /// <summary>
    /// Both back paths run the stored callback, if any, after the base handling.
    /// </summary>
    public override void OnBack()
    {
        base.OnBack();
        if (callbackOnBack != null)
        {
            callbackOnBack();
        }
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);
        if (callbackOnBack != null)
        {
            callbackOnBack();
        }
    }
}
