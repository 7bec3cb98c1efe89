/*
 * One squad slot in a picker that can hold either a friend's squad or one of the player's own
 * squads. SetFriendSquadInfo shows a friend's master PC icon and battle power. SetSquadInfo shows
 * the leader icon and summed ATK of the player's own squad, along with exploration and recovery
 * overlays read from DataManager. Two server events are handled between Start and OnDestroy, and
 * each successful response checks the current squad's recovery state again. OnSelectPC lets the
 * select callback run only when the squad is not exploring, does not need recovery and is not
 * recovering.
 */
using UnityEngine;

public class UISquadFriendSelect : MonoBehaviour
{
    public delegate bool SquadDelegate();

    [SerializeField] private UITexture _texPCIcon;
    [SerializeField] private UILabel _lblSelectSquadNumber;
    [SerializeField] private UILabel _lblAttack;
    [SerializeField] private UILabel _lblSquadNumber;
    [SerializeField] private GameObject _goEmpty;
    [SerializeField] private GameObject _goSelect;
    [SerializeField] private GameObject _goLock;
    [SerializeField] private GameObject _goExplo;
    [SerializeField] private GameObject _goNeedRecovery;
    [SerializeField] private GameObject _goRecoveryIng;
    /// <summary>
    /// Hidden in Start and by SetUnLock; only SetFriendSquadInfo with a friend shows it.
    /// </summary>
    [SerializeField] private GameObject _goWrapper;

    private SquadDelegate _calbackSelect;
    private System.Action _callbackRemove;
    private LO_ClientNetwork.SquadInfo _squadInfo;

    private int _squadNumber;
    private int _squadOrder;

    /// <summary>
    /// Cached result of IsRecoveryIng, which OnSelectPC reads in place of the overlay state.
    /// </summary>
    private bool _IsRecoveryIng;
    private UISquadSelect _SquadSelect;

    private LO_ClientNetwork.FriendInfo _friendInfo;

    /// <summary>
    /// The three status overlays start hidden; SetSquadInfo resets them on every call as well.
    /// </summary>
    private void Awake()
    {
        _goExplo.SetActive(false);
        _goNeedRecovery.SetActive(false);
        _goRecoveryIng.SetActive(false);
    }

    private void Start()
    {
        _goWrapper.SetActive(false);
        EventManager.StartListening(this
         , 41u
                , new System.Action<LO_ClientNetwork.WebResponseState>(HandlePakcetUnitRestoreCheckSuccess));

        EventManager.StartListening(this
          , 39u
                 , new System.Action<LO_ClientNetwork.WebResponseState>(HandlePakcetUnitRestoreUseItem));
    }

    /// <summary>
    /// The recovering overlay takes priority: need-recovery is only checked when the squad is not
    /// recovering, so the two are never shown together.
    /// </summary>
    void HandlePakcetUnitRestoreCheckSuccess(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_PCRESTORE_CHECKSUCCESS;

        if (pack.result.ErrorCode == 0)
        {
            if (_squadInfo != null)
            {
                _IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(_squadInfo);

                if (_IsRecoveryIng == true)
                {
                    _goRecoveryIng.SetActive(true);
                }
                else
                {
                    _goRecoveryIng.SetActive(false);
                    if (SingleTon<DataManager>.Instance.IsInabilitytoAct(_squadInfo) == true)
                    {
                        _goNeedRecovery.SetActive(true);
                    }
                    else
                    {
                        _goNeedRecovery.SetActive(false);
                    }
                }
            }
        }

    }

    /// <summary>
    /// Same recovery refresh as the check-success handler, run after an item-use response.
    /// </summary>
    void HandlePakcetUnitRestoreUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        var pack = obj as LO_ClientNetwork.W2C_PCRESTORE_USEITEM;

        if (pack.result.ErrorCode == 0)
        {
            if (_squadInfo != null)
            {
                _IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(_squadInfo);

                if (_IsRecoveryIng == true)
                {
                    _goRecoveryIng.SetActive(true);
                }
                else
                {
                    _goRecoveryIng.SetActive(false);
                    if (SingleTon<DataManager>.Instance.IsInabilitytoAct(_squadInfo) == true)
                    {
                        _goNeedRecovery.SetActive(true);
                    }
                    else
                    {
                        _goNeedRecovery.SetActive(false);
                    }

                }
            }
        }
    }

    void OnDestroy()
    {
        if (_calbackSelect != null)
        {
            _calbackSelect = null;
        }

        EventManager.StopListening(this);
    }

    public void OnHave()
    {
    }

    public void SetSquadIndex(int squadIndex)
    {
        _lblSquadNumber.text = squadIndex.ToString();
    }

    /// <summary>
    /// Leaves _squadInfo as it is, so while _squadInfo is null OnSelectPC calls the select callback
    /// without the status checks.
    /// </summary>
    public void SetFriendSquadInfo(LO_ClientNetwork.FriendInfo friend)
    {
        _friendInfo = friend;

        if (_friendInfo == null)
        {
            _goSelect.SetActive(false);
            _goWrapper.SetActive(false);
            _texPCIcon.gameObject.SetActive(false);
        }
        else
        {
            _texPCIcon.gameObject.SetActive(true);
            Table_PC masterPC = SingleTon<DataManager>.Instance.GetTablePC(friend.MasterPCKeyString);

            _goWrapper.SetActive(true);
            _lblSquadNumber.text = friend.SquadIndex.ToString();
            _texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(masterPC.PCInvenIconID);
            _lblAttack.text = friend.BattlePower.ToString();
            _goSelect.SetActive(true);
        }
    }

    /// <summary>
    /// Clears the overlays and the recovery flag first, so a slot that is reused for another squad
    /// keeps none of the previous squad's state.
    /// </summary>
    public void SetSquadInfo(UISquadSelect squadSelect, LO_ClientNetwork.SquadInfo squadInfo, int selectSquadNumber = 0)
    {
        _SquadSelect = squadSelect;
        _squadInfo = squadInfo;

        _goExplo.SetActive(false);
        _goNeedRecovery.SetActive(false);
        _goRecoveryIng.SetActive(false);
        _IsRecoveryIng = false;

        if (_squadOrder == 0)
        {
            _lblSelectSquadNumber.text = selectSquadNumber.ToString();
            _squadOrder = selectSquadNumber;
        }

        if (_squadInfo == null)
        {
            _goEmpty.SetActive(true);
            _texPCIcon.gameObject.SetActive(false);
        }
        else
        {
            _goLock.SetActive(false);
            _goEmpty.SetActive(false);
            _texPCIcon.gameObject.SetActive(true);


            // This overlay makes OnSelectPC refuse the squad.
            if (SingleTon<DataManager>.Instance.IsExplorationSquad(_squadInfo.SquadIndex))
            {
                _goExplo.SetActive(true);
            }

            _IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(_squadInfo);

            // A recovering squad shows only the recovering overlay; need-recovery is checked only
            // when it is not recovering.
            if (_IsRecoveryIng == true)
            {
                _goRecoveryIng.SetActive(true);
            }
            else if (SingleTon<DataManager>.Instance.IsInabilitytoAct(squadInfo) == true && squadInfo != null)
            {
                _goNeedRecovery.SetActive(true);
            }


            LO_ClientNetwork.SquadSlotInfo leader = _squadInfo.SquadSlotList.Find(s => s.PCId == _squadInfo.LeaderPCID);

            // Needs a matching slot and a positive LeaderPCID; otherwise the value shows "-" and
            // the icon keeps whatever texture it had.
            if (leader != null && _squadInfo.LeaderPCID > 0)
            {
                var pcID = leader.PCId;
                var PCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcID);
                Table_PC tablePc = SingleTon<DataManager>.Instance.GetTablePC(PCInfo.Index);
                _texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(PCInfo.CurrentSkin.PCInvenIconID);

                // A result of -1 keeps the number already on the label.
                int squadNumber = SingleTon<DataManager>.Instance.GetSquadNumber(PCInfo.PCId);
                if (squadNumber != -1)
                {
                    _lblSquadNumber.text = squadNumber.ToString();
                }


                // Sums the ATK of occupied slots without averaging; members with 120, 95 and 80
                // show "295".
                int average = 0;
                foreach (LO_ClientNetwork.SquadSlotInfo squadSlotinfo in _squadInfo.SquadSlotList)
                {
                    if (squadSlotinfo.PCId > 0)
                    {
                        LO_ClientNetwork.PCInfo pc
                            = SingleTon<DataManager>.Instance.GetMyPCClient(squadSlotinfo.PCId);
                        average += pc.ATK;
                    }
                }
                _lblAttack.text = average.ToString();


            }
            else
            {
                _lblAttack.text = "-";
            }
        }
    }

    public void CallBackSelect(SquadDelegate callbackSelect)
    {
        _calbackSelect = callbackSelect;
    }

    public void CallBackRemove(System.Action callbackRemove)
    {
        _callbackRemove = callbackRemove;
    }

    public int GetUse()
    {
        return _squadNumber;
    }

    public byte GetSquadIndex()
    {
        return _squadInfo.SquadIndex;
    }

    public bool IsSelect()
    {
        return _goSelect.activeSelf;
    }

    /// <summary>
    /// Hides both the lock and the friend wrapper.
    /// </summary>
    public void SetUnLock()
    {
        _goLock.SetActive(false);
        _goWrapper.SetActive(false);
    }

    public void OnBtnLock()
    {
        GameObject gameObject = NGUITools.AddChild(UIRoot.list[ 0 ].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        gameObject.GetComponent<Panel_MessageBox>()
            .SetMessage(Localization.Get("436"),
                         GlobalDefines.MessageType.OK,
                         null,
                         null);
    }

    public LO_ClientNetwork.SquadInfo GetSquadInfo()
    {
        return _squadInfo;
    }

    public LO_ClientNetwork.FriendInfo GetFriendInfo()
    {
        return _friendInfo;
    }

    /// <summary>
    /// Checks run in order: exploring, needs recovery, then recovering. The first one that applies
    /// shows its message and returns without calling the callback.
    /// </summary>
    public void OnSelectPC()
    {
        if (_calbackSelect != null && _squadInfo != null)
        {
            if (_goExplo.activeSelf)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("279"), string.Empty, GlobalDefines.MessageType.OK, null, null);
                return;
            }
            else if (_goNeedRecovery.activeSelf)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("281"), Localization.Get("303"),
                                                                           GlobalDefines.MessageType.YESNO, () =>
                                                                           {
                                                                               GameObject go_Panel_Workbench = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench"));
                                                                               Panel_Workbench uiPanel_Workbench = go_Panel_Workbench.GetComponent<Panel_Workbench>();

                                                                               KeyListener.GetClass().AddPopupObj(uiPanel_Workbench.gameObject);
                                                                               uiPanel_Workbench.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
                                                                           }, null);
                return;
            }
            else if (_IsRecoveryIng)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("280"), string.Empty, GlobalDefines.MessageType.OK, null, null);
                return;
            }

            bool isCallback = _calbackSelect();
        }
        else if (_calbackSelect != null)
        {
            _calbackSelect();            
        }
    }

    /// <summary>
    /// Unlike OnSelectPC, this does not need a squad to be set.
    /// </summary>
    public void OnRemoveSelectPC()
    {
        if (_callbackRemove != null)
        {
            _callbackRemove();
        }
    }
}
