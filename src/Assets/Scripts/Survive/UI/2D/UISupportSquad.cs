/*
 * Shows one support squad slot, filled either from one of the player's own squads or from a
 * friend's shared squad. The owner calls SetSupportSquadInfo or SetSupprotSquadInfoFriend, and
 * optionally SetLock, before Start runs, because Start reads those fields once to build the icons,
 * levels and labels. Own squads are used whenever _squadInfo is non-null; otherwise _friendInfo
 * must be set. For a friend used within the last 86400 seconds, a coroutine counts down the
 * remaining time each second. Selection is blocked while that countdown shows.
 */
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISupportSquad : MonoBehaviour
{
    [SerializeField]
    private UILabel _lblPower;

    [SerializeField]
    private UILabel _lblSquadOrder;

    [SerializeField]
    private List<UITexture> _listTexIcon;

    [SerializeField]
    private List<UILabel> _listLblLevel;

    [SerializeField]
    private List<UISprite> _listRankIcon;

    [SerializeField]
    private GameObject _goLblSelected;

    [SerializeField]
    private GameObject _goSelect;

    [SerializeField]
    private UILabel _lblUseTime;

    /// <summary>
    /// Exactly one of _squadInfo and _friendInfo is expected to be set; Start chooses the own-squad
    /// path whenever _squadInfo is non-null.
    /// </summary>
    SquadInfo _squadInfo;
    bool _lock;
    /// <summary>
    /// Shown as the squad number in the own-squad label; -1 until a setter runs.
    /// </summary>
    int _squadIndex = -1;

    FriendInfo _friendInfo;

    Action callbackSelect;

    void Awake()
    {
        _goSelect.SetActive(false);
    }

    /// <summary>
    /// Rank icons are hidden first and are shown again only for occupied own-squad slots; when
    /// _lock is true, nothing else is filled.
    /// </summary>
    void Start()
    {
        UserInfo userInfo = SingleTon<DataManager>.Instance.GetUserInfo();
        _goLblSelected.SetActive(true);

        _listRankIcon.ForEach(p =>
        {
            p.gameObject.SetActive(false);
        });

        if (_lock == false)
        {
            if (_squadInfo != null)
            {
                _listTexIcon.ForEach(p =>
                {
                    p.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture("InvenIcon_Empty_N");
                });
                _listLblLevel.ForEach(b =>
                {
                    b.text = string.Empty;
                });

                // count only advances on occupied slots, so the icons are packed to the front:
                // slots with PC ids [0, 12, 0, 15] fill icons 0 and 1, and the rest stay empty.
                int count = 0;
                for (int i = 0; i < _squadInfo.SquadSlotList.Count; i++)
                {
                    SquadSlotInfo slotInfo = _squadInfo.SquadSlotList[i];
                    if (slotInfo.PCId > 0)
                    {
                        ClientPcInfo clientPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(slotInfo.PCId);
                        _listTexIcon[count].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(clientPCInfo.CurrentSkin.PCInvenIconID);
                        _listLblLevel[count].text = "Lv." + clientPCInfo.Level;
                        _listRankIcon[count].spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)clientPCInfo.PCTable.RoleType, clientPCInfo.Grade);
                        _listRankIcon[count].gameObject.SetActive(true);
                        count++;
                    }
                }

                _lblSquadOrder.text = _squadIndex + "." + Localization.Get("360");
                _lblPower.text = Localization.Get("101") + (_squadInfo == null ? " -" : Common.GetSquadPower(_squadInfo).ToString());
                _lblUseTime.gameObject.SetActive(false);
            }
            else
            {
                _listTexIcon.ForEach(p =>
                {
                    p.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture("InvenIcon_Empty_N");
                });
                _listLblLevel.ForEach(b =>
                {
                    b.text = string.Empty;
                });
                int count = 0;
                // A friend's list of PCs can be null, which leaves every icon empty; friend
                // entries show level but no rank icon.
                if (_friendInfo.SquadInPCList != null)
                    for (int i = 0; i < _friendInfo.SquadInPCList.Count; i++)
                    {
                        PCSimpleInfo slotInfo = _friendInfo.SquadInPCList[i];
                        if (slotInfo.PCId > 0)
                        {
                            Table_PC tPC = SingleTon<DataManager>.Instance.GetTablePC(slotInfo.Index);
                            _listTexIcon[count].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(tPC.PCInvenIconID);
                            _listLblLevel[count].text = "Lv." + slotInfo.Level;
                            count++;
                        }
                    }

                _lblSquadOrder.alignment = NGUIText.Alignment.Left;
                _lblSquadOrder.text = "Lv." + _friendInfo.AccountLevel + "\n" + _friendInfo.NickName;
                _lblPower.text = Localization.Get("101") + " " + _friendInfo.BattlePower;
                _lblUseTime.gameObject.SetActive(false);

                // The countdown starts only if the last use is not in the future and is at most
                // 86400 seconds in the past.
                if(_friendInfo.LastUseTime <= SingleTon<DataManager>.Instance.GetDBTimestamp() && SingleTon<DataManager>.Instance.GetDBTimestamp() - _friendInfo.LastUseTime <= 86400)
                {
                    _lblUseTime.gameObject.SetActive(true);
                    StartCoroutine(coUseTime());
                }
            }
        }
    }

    /// <summary>
    /// Redraws once a second. A last-use time at or after now shows zero; otherwise it shows 86400
    /// minus the elapsed seconds, so 86000 seconds elapsed shows 400. The label hides and the
    /// coroutine ends once 86400 seconds have passed.
    /// </summary>
    private IEnumerator coUseTime()
    {
        if (_friendInfo == null)
            yield break;

        while (true)
        {
            if (_friendInfo.LastUseTime >= SingleTon<DataManager>.Instance.GetDBTimestamp())
            {
                _lblUseTime.text = Localization.Format("406", Common.ConvertSecToTimeString(0));
            }
            else
            {
                if (SingleTon<DataManager>.Instance.GetDBTimestamp() - _friendInfo.LastUseTime >= 86400)
                {
                    _lblUseTime.gameObject.SetActive(false);
                    yield break;
                }
                _lblUseTime.text = Localization.Format("406", Common.ConvertSecToTimeString(86400 - (SingleTon<DataManager>.Instance.GetDBTimestamp() - _friendInfo.LastUseTime)));
            }

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Must be called before Start to take effect; a locked slot skips all filling in Start.
    /// </summary>
    public void SetLock(bool block)
    {
        _lock = block;
    }

    public void SetSupportSquadInfo(SquadInfo squadInfo, int squadIndex, Action callbackSelect)
    {
        _squadInfo = squadInfo;
        _squadIndex = squadIndex;
        this.callbackSelect = callbackSelect;
    }

    public void SetSupprotSquadInfoFriend(FriendInfo friendInfo, int squadIndex, Action callbackSelect)
    {
        _friendInfo = friendInfo;
        _squadIndex = squadIndex;
        this.callbackSelect = callbackSelect;
    }

    public SquadInfo GetSquadInfo()
    {
        return _squadInfo;
    }

    public FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }

    /// <summary>
    /// While the use-time label is visible, the friend's squad is still in its waiting period and
    /// presses are ignored.
    /// </summary>
    public void OnBtnSelect()
    {
        if (callbackSelect != null)
        {
            if (_lblUseTime.gameObject.activeSelf == true)
                return;
            callbackSelect();
        }
    }

    public void SetSupportSelect(bool select)
    {
        _goSelect.SetActive(select);
    }
}
