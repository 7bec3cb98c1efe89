/*
 * Drives one squad tile in a squad-picking UI that sits in one of two placements, SQUADIN or
 * SQUADOUT, read from _eSquadPos in Start. SetSquadInfo, SetSquadInfoSlot or SetFriendSquadInfo
 * fill the tile from network squad data. They switch the empty, exploration, recovery and lock
 * overlays and show the leader's icon, the squad number and the comma-formatted power. Two
 * EventManager subscriptions made in Start re-read recovery state from DataManager when a matching
 * response reports ErrorCode 0. Taps reach OnSelectPC, which stops exploring or unrecovered squads
 * with a message and otherwise defers to the select callback. OnDestroy drops that callback and
 * unsubscribes this component from EventManager.
 */
using System;
using UnityEngine;

public class UISquadSelect : MonoBehaviour
{
    [SerializeField]
    private UITexture _texPCIcon;

    [SerializeField]
    private UILabel _lblSelectSquadNumber;

    [SerializeField]
    private UILabel _lblAttack;

    [SerializeField]
    private UILabel _lblSquadNumber;

    [SerializeField]
    private GameObject _goEmpty;

    [SerializeField]
    private GameObject _goSelect;

    [SerializeField]
    private GameObject _goLock;

    [SerializeField]
    private GameObject _goExplo;

    [SerializeField]
    private GameObject _goNeedRecovery;

    [SerializeField]
    private GameObject _goRecoveryIng;

    [SerializeField]
    private GameObject _goWrapper;

    /// <summary>
    /// Invoked by OnSelectPC; its bool result decides whether a SQUADOUT tile toggles its own
    /// selection marker.
    /// </summary>
    private UISquadSelect.SquadDelegate _calbackSelect;

    private Action _callbackRemove;

    /// <summary>
    /// Squad currently shown; null means the tile is empty, and the restore handlers and the
    /// recovery checks in OnSelectPC are then skipped.
    /// </summary>
    private LO_ClientNetwork.SquadInfo _squadInfo;

    private int _squadNumber;

    /// <summary>
    /// Taken from the first non-zero selectSquadNumber passed to SetSquadInfo or SetSquadInfoSlot;
    /// while it stays 0, every such call rewrites the order label.
    /// </summary>
    private int _squadOrder;

    /// <summary>
    /// Cached result of DataManager.IsRecoveryIng; OnSelectPC checks this flag, not an overlay, for
    /// the recovering case.
    /// </summary>
    private bool _IsRecoveryIng;

    /// <summary>
    /// Defaults to SQUADIN, the first enum value, until SetSquadUIPos changes it, so SetSquadUIPos
    /// has to run before Start to affect the label and lock setup.
    /// </summary>
    private UISquadSelect.SQUADPOS _eSquadPos;

    /// <summary>
    /// Previously linked selector and slot; in SQUADIN, relinking through SetSquadInfo or
    /// SetSquadInfoSlot adjusts the old link's selection marker.
    /// </summary>
    private UISquadSelect _SquadSelect;

    private UISquadSelectSlot _SquadSelectSlot;

    private LO_ClientNetwork.FriendInfo _friendInfo;

    /// <summary>
    /// Overlays start hidden so that they appear only when SetSquadInfo, SetSquadInfoSlot or
    /// RefreshRecoveryState turns them on.
    /// </summary>
    private void Awake()
    {
        this._goExplo.SetActive(false);
        this._goNeedRecovery.SetActive(false);
        this._goRecoveryIng.SetActive(false);
    }

    private void Start()
    {
        // SQUADOUT tiles hide the order label here; SQUADIN tiles hide the lock instead.
        if (this._eSquadPos == UISquadSelect.SQUADPOS.SQUADOUT)
        {
            this._lblSelectSquadNumber.gameObject.SetActive(false);
        }
        else
        {
            this._goLock.SetActive(false);
        }
        // Subscribes by event id; both handlers call RefreshRecoveryState on success.
        EventManager.StartListening(this, 41U, new Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetUnitRestoreCheckSuccess));
        EventManager.StartListening(this, 39U, new Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetUnitRestoreUseItem));
    }

    public void SetSquadUIPos(UISquadSelect.SQUADPOS pos)
    {
        this._eSquadPos = pos;
    }

    private void HandlePakcetUnitRestoreCheckSuccess(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_PCRESTORE_CHECKSUCCESS w2C_PCRESTORE_CHECKSUCCESS = obj as LO_ClientNetwork.W2C_PCRESTORE_CHECKSUCCESS;
        // Only a successful response that arrives while a squad is shown refreshes the overlays;
        // an empty tile ignores it.
        if (w2C_PCRESTORE_CHECKSUCCESS.result.ErrorCode == 0 && this._squadInfo != null)
        {
            this.RefreshRecoveryState();
        }
    }

    private void HandlePakcetUnitRestoreUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_PCRESTORE_USEITEM w2C_PCRESTORE_USEITEM = obj as LO_ClientNetwork.W2C_PCRESTORE_USEITEM;
        if (w2C_PCRESTORE_USEITEM.result.ErrorCode == 0 && this._squadInfo != null)
        {
            this.RefreshRecoveryState();
        }
    }

    /// <summary>
    /// Recovery in progress takes precedence: when IsRecoveryIng is true, the need-recovery overlay
    /// is left as it was; otherwise it follows IsInabilitytoAct.
    /// </summary>
    private void RefreshRecoveryState()
    {
        this._IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(this._squadInfo);
        if (this._IsRecoveryIng)
        {
            this._goRecoveryIng.SetActive(true);
            return;
        }
        this._goRecoveryIng.SetActive(false);
        this._goNeedRecovery.SetActive(SingleTon<DataManager>.Instance.IsInabilitytoAct(this._squadInfo));
    }

    private void OnDestroy()
    {
        if (this._calbackSelect != null)
        {
            this._calbackSelect = null;
        }
        EventManager.StopListening(this);
    }

    public void OnHave()
    {
    }

    public void SetSquadIndex(int squadIndex)
    {
        this._lblSquadNumber.text = squadIndex.ToString();
    }

    /// <summary>
    /// A null friend hides selection, wrapper and icon, then returns. Otherwise the icon comes from
    /// the friend's master PC table entry, with no skin data, and the tile is marked selected.
    /// </summary>
    public void SetFriendSquadInfo(LO_ClientNetwork.FriendInfo friend)
    {
        this._friendInfo = friend;
        if (this._friendInfo == null)
        {
            this._goSelect.SetActive(false);
            this._goWrapper.SetActive(false);
            this._texPCIcon.gameObject.SetActive(false);
            return;
        }
        this._texPCIcon.gameObject.SetActive(true);
        Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(this._friendInfo.MasterPCKeyString);
        this._goWrapper.SetActive(true);
        this._lblSquadNumber.text = this._friendInfo.SquadIndex.ToString();
        this._texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(tablePC.PCInvenIconID);
        this._goSelect.SetActive(true);
    }

    public LO_ClientNetwork.FriendInfo GetFriendInfo()
    {
        return this._friendInfo;
    }

    /// <summary>
    /// Fills the tile for squadInfo and records squadSelect as its link. In SQUADIN, the old linked
    /// UISquadSelect has its selection marker flipped, and any linked slot is deselected and
    /// unlinked. Null squadInfo shows the empty overlay (plus the order label in SQUADIN) and
    /// returns without touching the leader, power or overlays left from an earlier squad.
    /// </summary>
    public void SetSquadInfo(UISquadSelect squadSelect, LO_ClientNetwork.SquadInfo squadInfo, int selectSquadNumber = 0)
    {
        if (this._eSquadPos == UISquadSelect.SQUADPOS.SQUADIN)
        {
            if (this._SquadSelect != null)
            {
                this._SquadSelect._goSelect.SetActive(!this._SquadSelect._goSelect.activeSelf);
            }
            if (this._SquadSelectSlot != null)
            {
                this._SquadSelectSlot._goSelect.SetActive(false);
                this._SquadSelectSlot = null;
            }
        }
        this._SquadSelect = squadSelect;
        this._squadInfo = squadInfo;
        // Example: a first call with selectSquadNumber 3 sets the label and the order to 3; later
        // calls keep 3 whatever number they pass.
        if (this._squadOrder == 0)
        {
            this._lblSelectSquadNumber.text = selectSquadNumber.ToString();
            this._squadOrder = selectSquadNumber;
        }
        if (this._squadInfo == null)
        {
            this._goEmpty.SetActive(true);
            this._texPCIcon.gameObject.SetActive(false);

            if (this._eSquadPos == SQUADPOS.SQUADIN)
            {
                this._lblSelectSquadNumber.gameObject.SetActive(true);
            }
            return;
        }
        if (this._eSquadPos == SQUADPOS.SQUADIN)
        {
            this._lblSelectSquadNumber.gameObject.SetActive(false);
        }
        this._goLock.SetActive(false);
        this._goEmpty.SetActive(false);
        this._texPCIcon.gameObject.SetActive(true);
        // These overlays are reset before being evaluated again, so a reused tile carries none of
        // them over from a previous squad.
        this._goExplo.SetActive(false);
        if (SingleTon<DataManager>.Instance.IsExplorationSquad(this._squadInfo.SquadIndex))
        {
            this._goExplo.SetActive(true);
        }
        this._goNeedRecovery.SetActive(false);
        this._goRecoveryIng.SetActive(false);
        this._IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(this._squadInfo);
        // Recovery in progress outranks need-recovery, the same rule RefreshRecoveryState follows.
        if (this._IsRecoveryIng)
        {
            this._goRecoveryIng.SetActive(true);
        }
        else if (SingleTon<DataManager>.Instance.IsInabilitytoAct(squadInfo) && squadInfo != null)
        {
            this._goNeedRecovery.SetActive(true);
        }
        // The leader is the slot whose PCId equals LeaderPCID. A LeaderPCID of 0, or no match,
        // leaves the icon as it was and shows "-" for power.
        LO_ClientNetwork.SquadSlotInfo squadSlotInfo = this._squadInfo.SquadSlotList.Find((LO_ClientNetwork.SquadSlotInfo s) => s.PCId == this._squadInfo.LeaderPCID);
        if (squadSlotInfo != null && this._squadInfo.LeaderPCID > 0UL)
        {
            ulong pCId = squadSlotInfo.PCId;
            ClientPcInfo myPCClient = SingleTon<DataManager>.Instance.GetMyPCClient(pCId);
            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(myPCClient.Index);
            this._texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(myPCClient.CurrentSkin.PCInvenIconID);
            // A GetSquadNumber result of -1 keeps whatever squad number label was already there.
            int squadNumber = SingleTon<DataManager>.Instance.GetSquadNumber(myPCClient.PCId);
            if (squadNumber != -1)
            {
                this._lblSquadNumber.text = squadNumber.ToString();
            }
            // Power comes from Common.GetSquadPower over the whole squad, cast to long and
            // comma-formatted.
            this._lblAttack.text = Common.ConvertCommaNumber((long)Common.GetSquadPower(this._squadInfo));
            return;
        }
        this._lblAttack.text = "-";
    }

    /// <summary>
    /// Same flow as SetSquadInfo, but linked to a UISquadSelectSlot. In SQUADIN only the old slot's
    /// marker is cleared, and the UISquadSelect link is kept rather than replaced.
    /// </summary>
    public void SetSquadInfoSlot(UISquadSelectSlot squadSelect, LO_ClientNetwork.SquadInfo squadInfo, int selectSquadNumber = 0)
    {
        if (this._eSquadPos == UISquadSelect.SQUADPOS.SQUADIN && this._SquadSelectSlot != null)
        {
            this._SquadSelectSlot._goSelect.SetActive(false);
        }
        this._SquadSelectSlot = squadSelect;
        this._squadInfo = squadInfo;
        if (this._squadOrder == 0)
        {
            this._lblSelectSquadNumber.text = selectSquadNumber.ToString();
            this._squadOrder = selectSquadNumber;
        }
        if (this._squadInfo == null)
        {
            this._goEmpty.SetActive(true);
            this._texPCIcon.gameObject.SetActive(false);

            if (this._eSquadPos == SQUADPOS.SQUADIN)
            {
                this._lblSelectSquadNumber.gameObject.SetActive(true);
            }
            return;
        }
        if (this._eSquadPos == SQUADPOS.SQUADIN)
        {
            this._lblSelectSquadNumber.gameObject.SetActive(false);
        }
        this._goLock.SetActive(false);
        this._goEmpty.SetActive(false);
        this._texPCIcon.gameObject.SetActive(true);
        this._goExplo.SetActive(false);
        if (SingleTon<DataManager>.Instance.IsExplorationSquad(this._squadInfo.SquadIndex))
        {
            this._goExplo.SetActive(true);
        }
        this._goNeedRecovery.SetActive(false);
        this._goRecoveryIng.SetActive(false);
        this._IsRecoveryIng = SingleTon<DataManager>.Instance.IsRecoveryIng(this._squadInfo);
        if (this._IsRecoveryIng)
        {
            this._goRecoveryIng.SetActive(true);
        }
        else if (SingleTon<DataManager>.Instance.IsInabilitytoAct(squadInfo) && squadInfo != null)
        {
            this._goNeedRecovery.SetActive(true);
        }
        LO_ClientNetwork.SquadSlotInfo leaderSlot = this._squadInfo.SquadSlotList.Find((LO_ClientNetwork.SquadSlotInfo s) => s.PCId == this._squadInfo.LeaderPCID);
        if (leaderSlot != null && this._squadInfo.LeaderPCID > 0UL)
        {
            ClientPcInfo leaderPC = SingleTon<DataManager>.Instance.GetMyPCClient(leaderSlot.PCId);
            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(leaderPC.Index);
            this._texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(leaderPC.CurrentSkin.PCInvenIconID);
            int order = SingleTon<DataManager>.Instance.GetSquadNumber(leaderPC.PCId);
            if (order != -1)
            {
                this._lblSquadNumber.text = order.ToString();
            }
            this._lblAttack.text = Common.ConvertCommaNumber((long)Common.GetSquadPower(this._squadInfo));
            return;
        }
        this._lblAttack.text = "-";
    }

    public void CallBackSelect(UISquadSelect.SquadDelegate callbackSelect)
    {
        this._calbackSelect = callbackSelect;
    }

    public void CallBackRemove(Action callbackRemove)
    {
        this._callbackRemove = callbackRemove;
    }

    public int GetUse()
    {
        return this._squadNumber;
    }

    /// <summary>
    /// Requires a non-null squad; an empty tile has no index to return.
    /// </summary>
    public byte GetSquadIndex()
    {
        return this._squadInfo.SquadIndex;
    }

    /// <summary>
    /// Selection state lives only in the active flag of _goSelect.
    /// </summary>
    public bool IsSelect()
    {
        return this._goSelect.activeSelf;
    }

    public void SetUnLock()
    {
        this._goLock.SetActive(false);
        this._goWrapper.SetActive(false);
    }

    /// <summary>
    /// Opens a YESNO message box under the first UIRoot with the text of localization key 225,
    /// passing null for both trailing arguments.
    /// </summary>
    public void OnBtnLock()
    {
        GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        obj.GetComponent<Panel_MessageBox>().SetMessage(Localization.Get("225"), GlobalDefines.MessageType.YESNO, null, null);
    }

    public LO_ClientNetwork.SquadInfo GetSquadInfo()
    {
        return this._squadInfo;
    }

    /// <summary>
    /// Checks run in order: exploration overlay, need-recovery overlay, then the _IsRecoveryIng
    /// flag. The first hit shows a message and stops; only the two recovery cases pass a handler
    /// that opens Panel_Workbench on its unit-recovery tab and registers it with KeyListener. If
    /// none hits, the select callback runs, and only a SQUADOUT tile toggles its marker on true.
    /// With no squad, the callback still runs and its result is ignored.
    /// </summary>
    public void OnSelectPC()
    {
        if (this._calbackSelect != null && this._squadInfo != null)
        {
            if (this._goExplo.activeSelf)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("279"), string.Empty, GlobalDefines.MessageType.YESNO, null, null);
                return;
            }
            if (this._goNeedRecovery.activeSelf)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("281"), Localization.Get("303"), GlobalDefines.MessageType.YESNO, delegate
                {
                    Panel_Workbench component = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
                    KeyListener.GetClass().AddPopupObj(component.gameObject);
                    component.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
                }, null);
                return;
            }
            if (this._IsRecoveryIng)
            {
                MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("280"), string.Empty, GlobalDefines.MessageType.YESNO, delegate
                {
                    Panel_Workbench component = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
                    KeyListener.GetClass().AddPopupObj(component.gameObject);
                    component.SetTabType(Panel_Workbench.TABTYPE.TAB_UNITRECOVERY);
                }, null);
                return;
            }
            bool flag = this._calbackSelect();
            if (this._eSquadPos == UISquadSelect.SQUADPOS.SQUADOUT && flag)
            {
                this._goSelect.SetActive(!this._goSelect.activeSelf);
                return;
            }
        }
        else if (this._calbackSelect != null)
        {
            this._calbackSelect();
        }
    }

    /// <summary>
    /// Forwards to the remove callback if one is set; unlike the slot version, this does not clear
    /// the selection marker.
    /// </summary>
    public void OnRemoveSelectPC()
    {
        if (this._callbackRemove != null)
        {
            this._callbackRemove();
        }
    }

    /// <summary>
    /// SQUADIN tiles show an order label and relink to other selectors; SQUADOUT tiles toggle their
    /// own selection.
    /// </summary>
    public enum SQUADPOS
    {
        SQUADIN,
        SQUADOUT
    }

    public delegate bool SquadDelegate();
}
