/*
 * A character list panel with four modes: browsing the warehouse (lock, unlock and detail view),
 * picking a character to restore, picking a character to link as a core into another character's
 * slot, and multi-selecting characters to disassemble. A caller sets the mode through
 * SetRecoveryTargetSlotNumber, SetEquipPc or SetDisassemble before Start runs. Otherwise the panel
 * stays in warehouse mode. Start and ToogleChange fill the reuse grid from DataManager lists and
 * give each cell a selection callback. Depending on the mode, that callback sends a server
 * request, opens a recovery box, or gathers characters that OnBtnDecision passes back. The packet
 * handlers hide the wait message and, on success, redraw or close the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_PcWarehouse : Panel_Base
{
    /// <summary>
    /// The numeric values (CORE 0, RECOVERY 1, WAREHOUSE 2, DIASSEMBLE 3) double as indexes into
    /// _goTypeWrapper, so reordering the members changes which wrapper each mode shows.
    /// </summary>
    public enum WAREHOUSETYPE : byte
    {
        INVENTYPE_CORE,
        INVENTYPE_RECOVERY,
        INVENTYPE_WAREHOUSE,
        INVENTYPE_DIASSEMBLE
    }

    /// <summary>
    /// Read by Start, ToogleChange, the selection callbacks and Sorting. Only the three setter
    /// methods change it after construction.
    /// </summary>
    private WAREHOUSETYPE _invenType = WAREHOUSETYPE.INVENTYPE_WAREHOUSE;

    /// <summary>
    /// Holds the most recently clicked character. The lock buttons, RefreshPcLock and OnBtnDetailGo
    /// act on it, and it stays null until a cell is clicked.
    /// </summary>
    private ClientPcInfo _SelectPCInfo;

    /// <summary>
    /// In every mode except disassemble, this tracks the single highlighted cell so that the next
    /// click can clear its highlight.
    /// </summary>
    private ItemCellInvenCharacter _oldSelect;

    private byte _targetSlot;

    [SerializeField]
    private GameObject[] _goTypeWrapper;

    [SerializeField]
    private UILabel _lblNeedRecoveryCount;

    [SerializeField]
    private UIToggle _toggleCheck;

    [SerializeField]
    private UIReuseGrid _reUseGrid;

    [SerializeField]
    private GameObject _goLock;

    [SerializeField]
    private GameObject _goUnLock;

    [SerializeField]
    private GameObject _goLockWrapper;

    [SerializeField]
    private GameObject _goPcAmountWrapper;

    [SerializeField]
    private GameObject _goDisWrapper;

    [SerializeField]
    private GameObject _goDisAllSelect;

    [SerializeField]
    private GameObject _goDetailView;

    [SerializeField]
    private UIToggle _costToggle;

    [SerializeField]
    private UIToggle _coreLinkToggle; // 핵코어 방출창에서사용

    [SerializeField]
    private GameObject _goSortBtn;

    [SerializeField]
    private GameObject _goSortPanel;

    [SerializeField]
    private UILabel _lblSort;

    [SerializeField]
    private GameObject _goOrderChange;

    // PC코어연결창 정보
    private ulong TargetPCID;

    /// <summary>
    /// The core slot and the two character ids are set by SetEquipPc and used when sending the
    /// core-slot request.
    /// </summary>
    private byte TargetSlotNo;

    /// <summary>
    /// A nonzero value suppresses the link prompt in the core-mode selection callbacks, so clicking
    /// a candidate then does nothing further.
    /// </summary>
    private ulong CorePCID;

    /// <summary>
    /// Resolved once in SetEquipPc and handed to each cell built by ToogleChange.
    /// </summary>
    private ClientPcInfo _coreTargetPc;

    // 분해창 - 분해 버튼 원격 선택
    private List<ClientPcInfo> _listDisSelectedPc = new List<ClientPcInfo>();
    /// <summary>
    /// Rebuilt by every ToogleChange and holds only the cells that passed the filters, so
    /// OnBtnAllSelect affects only what is visible.
    /// </summary>
    List<ItemCellInvenCharacter> _listCurFilter = new List<ItemCellInvenCharacter>();
    /// <summary>
    /// Invoked at most once by OnBtnDecision and then cleared.
    /// </summary>
    Action<List<ClientPcInfo>> callbackDisassemble;

    public override void Start()
    {
        base.Start();

        _goDetailView.SetActive(false);

        // type 별 비활성
        foreach (GameObject go in _goTypeWrapper)
            go.SetActive(false);
        // The length check means a mode whose index has no wrapper shows none. For example, with
        // three wrappers the disassemble mode (index 3) shows nothing.
        if (_goTypeWrapper.Length > (int)_invenType)
            _goTypeWrapper[(int)_invenType].SetActive(true);

        // 기본 비활성
        _goLock.SetActive(false);
        _goUnLock.SetActive(false);
        _goDisWrapper.SetActive(false);


        _coreLinkToggle.gameObject.SetActive(false);

        Show(true, false);
        OnFilterSetChange(); // 필터 상태로 여백 조정

        AddResources(false);

        KeyListener.GetClass().AddPopupObj(this.gameObject);

        // init reuse grid
        _reUseGrid.InitData(() => { GameObject go = (GameObject)Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIPcWarehouse")); return go; });

        // All three subscriptions are removed together by StopListening(this) in OnDestroy.
        EventManager.StartListening(this, (int)Protocol.Type.PCWH_SETCORESLOT, HandlePakcetSetCoreSlot);
        EventManager.StartListening(this, (int)Protocol.Type.PC_LOCK_CHANGE_STATE, HandlePakcetPcLockChangeState);
        EventManager.StartListening(this, (int)Protocol.Type.PC_RESTORE_ADD, HandlePakcetUnitRestoreAdd);

        // Core and recovery modes also use the full list here but hide the lock and amount
        // wrappers. Disassemble mode uses the narrowed DataManager list and swaps in its own
        // wrapper.
        List<ClientPcInfo> list = null;
        if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
        {
            list = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCoreNot21SquadNotHaveCore();
            _goDisWrapper.SetActive(true);
            _goPcAmountWrapper.SetActive(false);
            _goLockWrapper.SetActive(false);
            _goDisAllSelect.SetActive(false);
        }
        else
        {
            if (_invenType != WAREHOUSETYPE.INVENTYPE_WAREHOUSE)
            {
                list = SingleTon<DataManager>.Instance.GetAllPc();
                _goLockWrapper.SetActive(false);
                _goPcAmountWrapper.SetActive(false);
            }
            else
                list = SingleTon<DataManager>.Instance.GetAllPc();
        }

        // Each iteration gets its own pc and cell variables, so every callback closure refers to
        // its own character.
        foreach (ClientPcInfo pc in list)
        {
            // 코어에 핵코어가 포함된 경우, 코어 차트에서 제외
            if ((_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE) && SingleTon<DataManager>.Instance.GetCorePcHave(pc.PCId) != null)
                continue;

            ItemCellInvenCharacter cell = new ItemCellInvenCharacter();
            cell.pcInfo = pc;
            // Re-marks characters passed to SetDisassemble so that earlier choices appear
            // selected.
            if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE && _listDisSelectedPc.Contains(pc))
                cell.IsSelect = true; // 이전 선택상태 표시

            // These callbacks do not redraw the old cell, apply no disassemble count limit, and
            // show the detail view for any warehouse pick. The cells built later by ToogleChange
            // behave differently on all three points.
            cell.callbackSelect = () =>
            {
                if (_invenType != WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
                {
                    // 한개만 선택
                    if (_oldSelect != null)
                        _oldSelect.IsSelect = false;
                    _oldSelect = cell;
                    cell.IsSelect = true;
                }
                else
                {
                    cell.IsSelect = !cell.IsSelect;
                }

                _SelectPCInfo = cell.pcInfo;

                if (_invenType == WAREHOUSETYPE.INVENTYPE_WAREHOUSE)
                    _goDetailView.SetActive(true);

                if (_invenType != WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
                    RefreshPcLock();

                if (_invenType == WAREHOUSETYPE.INVENTYPE_RECOVERY)
                {
                    IsResourceRecovery(pc);
                }
                else if (_invenType == WAREHOUSETYPE.INVENTYPE_CORE)
                {
                    // The link prompt appears only when the candidate is not itself linked as a
                    // core and the panel was opened without a CorePCID.
                    if (SingleTon<DataManager>.Instance.GetCorePc(pc.PCId) == null && CorePCID == 0)
                    {
                        ClientPcInfo targetPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(TargetPCID);    // 장착창이 열려있는 PC
                        // The link value is shown multiplied by 100, so a value of 0.35 appears as
                        // 35.
                        float corelink = Common.UpdateEquippedCorePC(targetPCInfo.PCTable, pc.Grade, pc.PCTable);
                        ShowMessageBox(Localization.Get("195"), Localization.Format("335", corelink * 100), Localization.Get("200"), GlobalDefines.MessageType.YESNO,
                        () =>
                        {
                            ShowWaitMessage();

                            // On success, HandlePakcetSetCoreSlot closes the panel. On an error
                            // code the panel stays open.
                            C2WPacket.Send_C2W_SET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetPCID, TargetSlotNo, pc.PCId);
                        });
                    }
                }
                else if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
                {
                    if (_listDisSelectedPc.Contains(cell.pcInfo) == false)
                        _listDisSelectedPc.Add(cell.pcInfo);
                    else
                        _listDisSelectedPc.Remove(cell.pcInfo);
                }
            };

            _reUseGrid.AddItem(cell);

            // Shows the number of characters in the list against the PC inventory maximum, for
            // example 37/100. In disassemble mode the count includes characters skipped above, and
            // an empty list leaves the label unchanged.
            _lblNeedRecoveryCount.text = list.Count.ToString() + "/" + SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_PC);
        }

        // Resets the shared order flag to 1 and shows _goOrderChange, the same state that
        // OnBtnSortOrder shows for 1.
        SingleTon<GameManager>.Instance.InvertSort = 1;
        _goOrderChange.SetActive(true);
        _goSortPanel.SetActive(false);
        // Grade order is the default. In core mode Sorting sets no comparison and hides the sort
        // button instead.
        Sorting(Common.SortGrade);
        _reUseGrid.UpdateAllCellData();
    }

    void RefreshPcLock()
    {
        // Shows the lock state only when a character is selected and its IsLock equals 1. With no
        // selection, the unlock object is shown.
        if (_SelectPCInfo != null && _SelectPCInfo.IsLock == 1)
        {
            _goLock.SetActive(true);
            _goUnLock.SetActive(false);
        }
        else
        {
            _goLock.SetActive(false);
            _goUnLock.SetActive(true);
        }
    }
    /// <summary>
    /// Must be called before Start so that Start shows the recovery wrapper.
    /// </summary>
    public void SetRecoveryTargetSlotNumber(byte slotNumber)
    {
        _targetSlot = slotNumber;
        _invenType = WAREHOUSETYPE.INVENTYPE_RECOVERY;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    /// <summary>
    /// Does nothing until a cell has been selected. The reply is handled by
    /// HandlePakcetPcLockChangeState.
    /// </summary>
    public void OnBtnLock()
    {
        if (_SelectPCInfo != null)
        {
            ShowWaitMessage();
            LO_ClientNetwork.C2WPacket.Send_C2W_PCLOCK_CHANGE_STATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, (byte)1);
        }
    }

    public void OnBtnUnLock()
    {
        if (_SelectPCInfo != null)
        {
            ShowWaitMessage();
            LO_ClientNetwork.C2WPacket.Send_C2W_PCLOCK_CHANGE_STATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, (byte)0);
        }
    }

    /// <summary>
    /// Sorts core candidates by their link value with the target character, highest first. Ties are
    /// broken by higher grade, then higher level, then name in ascending Korean string order. For
    /// example, link values 0.5 and 0.3 return -1, so the 0.5 candidate comes first. Requires
    /// SetEquipPc to have set TargetPCID.
    /// </summary>
    public int SortCoreValue(ClientPcInfo a, ClientPcInfo b)
    {
        // 장착창이 열려있는 PC
        ClientPcInfo targetPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(TargetPCID);
        float corelink1 = Common.UpdateEquippedCorePC(targetPCInfo.PCTable, a.Grade, a.PCTable);
        float corelink2 = Common.UpdateEquippedCorePC(targetPCInfo.PCTable, b.Grade, b.PCTable);
        if (corelink1 > corelink2) return -1;
        if (corelink1 < corelink2) return +1;

        if (a.Grade > b.Grade) return -1;
        if (a.Grade < b.Grade) return +1;

        if (a.Level > b.Level) return -1;
        if (a.Level < b.Level) return +1;

        if (string.Compare(Common.GetPCName(a), Common.GetPCName(b), new System.Globalization.CultureInfo("ko-KR"), System.Globalization.CompareOptions.StringSort) > 0) return +1;
        if (string.Compare(Common.GetPCName(a), Common.GetPCName(b), new System.Globalization.CultureInfo("ko-KR"), System.Globalization.CompareOptions.StringSort) < 0) return -1;

        return 0;
    }

    void HandlePakcetPcLockChangeState(WebResponseState obj)
    {
        W2C_PCLOCK_CHANGE_STATE packet = obj as W2C_PCLOCK_CHANGE_STATE;

        ShowWaitMessage(false);

        // On an error code the display is left as it was, and only the wait message is cleared.
        if (packet.result.ErrorCode != 0)
            return;

        // Redraws the lock buttons and every cell from the selected character's current IsLock
        // value.
        RefreshPcLock();

        _reUseGrid.UpdateAllCellData();
    }

    // PC 복구 타입 추가 패킷
    void HandlePakcetUnitRestoreAdd(WebResponseState obj)
    {
        W2C_PCRESTORE_ADD packet = obj as W2C_PCRESTORE_ADD;

        ShowWaitMessage(false);

        // On failure the panel stays open so the player can retry.
        if (packet.result.ErrorCode != 0)
            return;

        // 창 닫기
        OnBack();
    }

    void HandlePakcetSetCoreSlot(WebResponseState obj)
    {
        W2C_SET_CORESLOT recv = obj as W2C_SET_CORESLOT;

        ShowWaitMessage(false);
        if (recv.result.ErrorCode != 0)
            return;

        OnBack();
    }

    /// <summary>
    /// Appends the given characters to any already held and switches to disassemble mode. Must be
    /// called before Start.
    /// </summary>
    public void SetDisassemble(List<ClientPcInfo> listSelectedPc, Action<List<ClientPcInfo>> callback)
    {
        callbackDisassemble = callback;
        _listDisSelectedPc.AddRange(listSelectedPc);
        _invenType = WAREHOUSETYPE.INVENTYPE_DIASSEMBLE;
    }

    public void OnBtnAllSelect()
    {
        // Duplicates are skipped, so pressing the button twice adds nothing new.
        foreach (var item in _listCurFilter)
        {
            item.IsSelect = true;

            if (_listDisSelectedPc.Contains(item.pcInfo) == false)
                _listDisSelectedPc.Add(item.pcInfo);
        }

        _reUseGrid.UpdateAllCellData();
    }

    public void OnBtnDecision()
    {
        bool bHasGrade1PC = false;

        // Asks for confirmation if any selected character is above level 1 or has at least A rank.
        // For example, a selection made only of level 1 characters below A rank closes without a
        // prompt.
        var grade1PC = _listDisSelectedPc.Find(p => { return p.Level >= 2 || p.Grade >= GlobalDefines.Const.CHARACTER_A_RANK; });

        if (grade1PC != null)
            bHasGrade1PC = true;

        if (bHasGrade1PC)
        {
            ShowMessageBox(Localization.Get("300"), Localization.Get("293"), GlobalDefines.MessageType.YESNO, () =>
            {
                // Clearing the callback after use stops a second press from passing the list back
                // again.
                if (callbackDisassemble != null)
                {
                    callbackDisassemble(_listDisSelectedPc);
                    callbackDisassemble = null;
                }

                // If the player answers NO, the panel stays open and nothing is passed back.
                OnBack();
            });
        }
        else
        {
            if (callbackDisassemble != null)
            {
                callbackDisassemble(_listDisSelectedPc);
                callbackDisassemble = null;
            }

            OnBack();
        }
    }

    public void IsResourceRecovery(ClientPcInfo pc)
    {
        // Opens the recovery message box as a new root UI object for this character. This panel
        // closes when a PC_RESTORE_ADD reply succeeds.
        GameObject go = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MessageBox_Recovery"));

        Panel_MessageBox_Recovery script = go.GetComponent<Panel_MessageBox_Recovery>();

        script.SetRecoveryData(pc);
    }

    public void OnBtnDetailGo()
    {
        // Expects a selection. The detail view button is shown only after a cell has been clicked.
        SingleTon<GameManager>.Instance.SelectPCID = _SelectPCInfo.PCId;

        SingleTon<GameManager>.Instance.CharacterDetailOpeType = 1;
        ShowScene("Scene_CharacterDetails");
    }

    // 핵 코어 연결 호출 부분
    // secen_characters 에서 부름
    public void SetEquipPc(ulong TargetPCID, byte TargetSlotNo, ulong CorePCID)
    {
        // Called before Start. It switches to core mode and resolves the target character now, so
        // that cells can show link values.
        this._invenType = WAREHOUSETYPE.INVENTYPE_CORE;

        this.TargetSlotNo = TargetSlotNo;
        this.TargetPCID = TargetPCID;
        this.CorePCID = CorePCID;
        _coreTargetPc = SingleTon<DataManager>.Instance.GetMyPCClient(TargetPCID);
    }

    public override void ToogleChange()
    {
        base.ToogleChange();

        // The whole grid is rebuilt on each call, and earlier cells and their callbacks are
        // dropped.
        _reUseGrid.ClearItem();

        List<ClientPcInfo> list = null;
        if (_invenType == WAREHOUSETYPE.INVENTYPE_WAREHOUSE)
        {
            // In warehouse mode the core-link toggle is restored from the saved option. When on,
            // the list includes characters that serve as cores; when off, they are excluded.
            _coreLinkToggle.gameObject.SetActive(true);
            _coreLinkToggle.Set(GameOption.CoreLinkView);

            if (_coreLinkToggle.value)
                list = SingleTon<DataManager>.Instance.GetAllPc();
            else
                list = SingleTon<DataManager>.Instance.GetAllPcNotCore();
        }
        else if (_invenType == WAREHOUSETYPE.INVENTYPE_RECOVERY)
        {
            _goLockWrapper.SetActive(false);
            list = SingleTon<DataManager>.Instance.GetPCNeedRecovery();
        }
        else if (_invenType == WAREHOUSETYPE.INVENTYPE_CORE)
        {
            // Core mode lists only eligible candidates, removes the target character itself, and
            // sorts by SortCoreValue. Sorting sets no grid comparison in this mode, so this order
            // is what the player sees.
            list = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadNotCoreNot21SquadNotHaveCore();

            //장착중인 자기 자신은 제외
            ClientPcInfo cli = list.Find(p => { return p.PCId == this.TargetPCID; });
            if (cli != null)
                list.Remove(cli);

            list.Sort(SortCoreValue);
        }
        else if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
        {
            list = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCoreNot21SquadNotHaveCore();
        }

        _listCurFilter.Clear();

        foreach (ClientPcInfo pc in list)
        {
            // Characters failing the grade, class or role filters are left out of both the grid
            // and _listCurFilter.
            if (IsFilerGrade(pc) == false)
                continue;

            if (IsFilterActorClass(pc) == false)
                continue;

            if (IsFilterRoleType(pc) == false)
                continue;

            // 코어에 핵코어가 포함된 경우, 코어 차트에서 제외
            if ((_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE) && SingleTon<DataManager>.Instance.GetCorePcHave(pc.PCId) != null)
                continue;

            // In core mode, characters that are already linked as a core and are marked
            // Enchant_Exclusive are hidden.
            if ((_invenType == WAREHOUSETYPE.INVENTYPE_CORE) && (SingleTon<DataManager>.Instance.GetCorePc(pc.PCId) != null)
                && pc.PCTable.Enchant_Exclusive == 1)
                continue;


            ItemCellInvenCharacter cell = new ItemCellInvenCharacter();
            cell.pcInfo = pc;
            cell.coreTargetPcInfo = _coreTargetPc;
            cell.IsCostView = _costToggle.value;
            // The enchant view is turned on only for disassembly. The cost view follows the toggle
            // state at rebuild time.
            cell.IsEnchantView = _invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE;
            cell.callbackSelect = () =>
            {
                if (_invenType != WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
                {
                    // 한개만 선택
                    if (_oldSelect != null)
                    {
                        _oldSelect.IsSelect = false;
                        // Redraws the previous cell so that its highlight clears before the new
                        // cell is marked.
                        _reUseGrid.UpdateCellData(_oldSelect.Index);
                    }

                    _oldSelect = cell;
                    cell.IsSelect = true;
                }
                else
                {
                    cell.IsSelect = !cell.IsSelect;
                }

                _SelectPCInfo = cell.pcInfo;
                RefreshPcLock();

                _reUseGrid.UpdateCellData(cell.Index);

                if (_invenType == WAREHOUSETYPE.INVENTYPE_WAREHOUSE)
                {
                    // The detail button stays hidden for Enchant_Exclusive characters and for
                    // characters that are linked as a core.
                    if (cell.pcInfo.PCTable.Enchant_Exclusive == 1)
                        _goDetailView.SetActive(false);
                    else
                    {
                        if (SingleTon<DataManager>.Instance.GetCorePc(cell.pcInfo.PCId) == null)
                            _goDetailView.SetActive(true);
                        else
                            _goDetailView.SetActive(false);
                    }
                }

                if (_invenType == WAREHOUSETYPE.INVENTYPE_RECOVERY)
                {
                    IsResourceRecovery(pc);
                }
                else if (_invenType == WAREHOUSETYPE.INVENTYPE_CORE)
                {
                    if (SingleTon<DataManager>.Instance.GetCorePc(pc.PCId) == null && CorePCID == 0)
                    {
                        ClientPcInfo targetPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(TargetPCID);    // 장착창이 열려있는 PC
                        float corelink = Common.UpdateEquippedCorePC(targetPCInfo.PCTable, pc.Grade, pc.PCTable);

                        // t is the link value as a percentage of SAME_CHARACTER_CORE_VALUE. From
                        // 41 to 80 it is yellow, 81 or above green, otherwise red. For example, a
                        // link value of half the constant gives t = 50, which is yellow.
                        float t = (corelink / GlobalDefines.Const.SAME_CHARACTER_CORE_VALUE) * 100.0f;
                        string c = Common.COLOR_RED;
                        if (t >= 41f && t <= 80f)
                            c = Common.COLOR_YELLOW;
                        else if (t >= 81f)
                            c = Common.COLOR_GREEN;

                        // The colour code is prefixed to the number, so the formatted message
                        // receives a string such as the yellow code followed by 50.
                        ShowMessageBox(Localization.Get("195"),
                            Localization.Format("335", c + t),
                            Localization.Get("200"), GlobalDefines.MessageType.YESNO,
                        () =>
                        {
                            ShowWaitMessage();
                            C2WPacket.Send_C2W_SET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetPCID, TargetSlotNo, pc.PCId);
                        });
                    }
                }
                else if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE)
                {
                    if (_listDisSelectedPc.Contains(cell.pcInfo) == false)
                    {
                        // Once MAX_DISASSEMBLE characters are held, further additions show a
                        // message instead. Removing a character is always allowed.
                        if (_listDisSelectedPc.Count >= GlobalDefines.Const.MAX_DISASSEMBLE)
                        {
                            ShowMessage(Localization.Get("818"));
                        }
                        else
                        {
                            _listDisSelectedPc.Add(cell.pcInfo);
                        }
                    }
                    else
                        _listDisSelectedPc.Remove(cell.pcInfo);
                }
            };

            // 이전 선택상태 표시
            if (_invenType == WAREHOUSETYPE.INVENTYPE_DIASSEMBLE && _listDisSelectedPc.Contains(cell.pcInfo))
                cell.IsSelect = true;

            // Only cells that passed every filter are recorded for OnBtnAllSelect.
            _listCurFilter.Add(cell);
            _reUseGrid.AddItem(cell);
        }

        _reUseGrid.UpdateAllCellData();
    }

    public void OnBtnCost()
    {
        // Returns early when the grid holds no data.
        if (_reUseGrid.GetCellData() == null)
            return;

        if (_costToggle.value)
        {
            foreach (IReuseCellData data in _reUseGrid.GetCellData())
            {
                ItemCellInvenCharacter pcCell = data as ItemCellInvenCharacter;
                if (pcCell != null)
                    pcCell.IsCostView = true;
            }
        }
        else
        {
            foreach (IReuseCellData data in _reUseGrid.GetCellData())
            {
                ItemCellInvenCharacter pcCell = data as ItemCellInvenCharacter;
                if (pcCell != null)
                    pcCell.IsCostView = false;
            }
        }

        _reUseGrid.UpdateAllCellData();
    }

    public void OnBtnCoreLink()
    {
        // Saves the option before rebuilding so that ToogleChange restores the same toggle state.
        GameOption.CoreLinkView = _coreLinkToggle.value;
        GameOption.SaveSetting();
        ToogleChange();
    }

    public void OnBtnSortOrder()
    {
        // Flips the shared flag between 1 and -1. _goOrderChange is visible only while it is 1.
        SingleTon<GameManager>.Instance.InvertSort = -1 * SingleTon<GameManager>.Instance.InvertSort;
        _reUseGrid.repositionNow = true;

        if (SingleTon<GameManager>.Instance.InvertSort == -1)
            _goOrderChange.SetActive(false);
        else
            _goOrderChange.SetActive(true);
    }

    void Sorting(System.Comparison<IReuseCellData> sortFunc)
    {
        // Core mode keeps the order set by SortCoreValue and hides the sort button.
        if (_invenType == WAREHOUSETYPE.INVENTYPE_CORE)
        {
            _goSortBtn.SetActive(false);
            return;
        }

        _reUseGrid.onCustomSort = sortFunc;
        _reUseGrid.repositionNow = true;
    }

    public void OnBtnSortOpen()
    {
        _goSortPanel.SetActive(true);
    }

    public void OnBtnSortClose()
    {
        _goSortPanel.SetActive(false);
    }

    /// <summary>
    /// Each sort handler sets one Common comparison and copies the pressed button's label text into
    /// the sort label.
    /// </summary>
    public void OnSortLevel(GameObject lbl)
    {
        Sorting(Common.SortLevel);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortGrade(GameObject lbl)
    {
        Sorting(Common.SortGrade);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortFavor(GameObject lbl)
    {
        Sorting(Common.SortFavor);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortHp(GameObject lbl)
    {
        Sorting(Common.SortHp);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortAtt(GameObject lbl)
    {
        Sorting(Common.SortAtt);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortDef(GameObject lbl)
    {
        Sorting(Common.SortDef);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortApply(GameObject lbl)
    {
        Sorting(Common.SortApply);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortEvade(GameObject lbl)
    {
        Sorting(Common.SortEvade);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortCri(GameObject lbl)
    {
        Sorting(Common.SortCri);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    public void OnSortActivePoint(GameObject lbl)
    {
        Sorting(Common.SortActivePoint);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// The grid repositions on its next update using the newly set comparison.
    /// </summary>
    public void OnSortGetTime(GameObject lbl)
    {
        Sorting(Common.SortGetTime);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
}
