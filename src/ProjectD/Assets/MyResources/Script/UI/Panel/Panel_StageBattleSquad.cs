/*
 * Battle-spot panel where the player picks which squad, or a friend-support squad, enters the next
 * fight, and previews the upcoming enemies. Start builds one UIStageBattleSquad row per squad plus
 * an optional friend row. Each row's callback only swaps the squad locally through BattleManager
 * and records the pick in _selectChangeSquadIndex. OnBtnStageNext then moves on directly when the
 * pick equals the current squad; otherwise it sends a change request, and the response handler
 * commits it and moves on. Creature taps arrive as BattleSquadChange events that open a
 * fast-restore or detail menu.
 */
using UnityEngine;
using System.Collections.Generic;
using LO_ClientNetwork;
using System;

/// <summary>
/// 스테이지 배틀 스쿼드
/// </summary>
public class Panel_StageBattleSquad : Panel_Base, EventSystem.Listener
{
    #region Constants
    #endregion

    #region Enums & Structs
    #endregion

    #region Public Fields
    [SerializeField] private UILabel _lblLeftChangeSquadCount;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _goSquadInfo;
    #endregion

    #region Private Fields
    [SerializeField] private GameObject _goNextEnemyWrapper;
    [SerializeField] private UITexture[] _texNextEnemy;
    [SerializeField] private UISprite[] _sprNextRoleTYpe;
    [SerializeField] private UILabel[] _lblNextEnemyNameTag;
    [SerializeField] private GameObject _goFriendWrapper;

    /// <summary>
    /// Copy of the remaining squad change count; it is only set from successful change responses.
    /// </summary>
    private int _LeftChangeSquadCount;
    /// <summary>
    /// Squad picked in this panel. It starts as the current battle squad and differs from it only
    /// when a request must be sent; 255 marks the friend-support row.
    /// </summary>
    private int _selectChangeSquadIndex;

    private UIStageBattleSquad _selectBattleSquad;

    [SerializeField] private GameObject _goSelectMenu;
    /// <summary>
    /// Open creature menu popup, if any. It is destroyed when the squad pick changes or the menu is
    /// cancelled.
    /// </summary>
    private UICreatureSelect _creatureSelect;

    #endregion

    #region MonoBehavior Callbacks (Awake, Use this for initialization, Update, etc..)

    void Start()
    {
        // Seeding with the current squad makes re-picking the same row a no-op and lets
        // OnBtnStageNext skip the server request.
        _selectChangeSquadIndex = SingleTon<GameManager>.Instance.CurrentBattleSquadIndex;

        List<Character> characterList = MonoSingleton<BattleManager>.Instance.GetCharacter();
        // Sends every character a HideCreatureInfo message with false, and all creatures a
        // show-select message; OnDestroy broadcasts HideAllCreatureInfo(true) when the panel
        // closes.
        foreach (var character in characterList)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.HideCreatureInfo(character, false));
        }
        EventSystem.Handler.Broadcast(new EventSystem.Msg.AllCreatureShowSelect());

        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSquadChange);

        // Server responses for fast restore, squad change and friend squad change reach the
        // handlers below until OnDestroy calls StopListening.
        EventManager.BattleStartListening(this, 32u, HandlerPakcetFastPcRestore);
        EventManager.BattleStartListening(this, 30u, HandlerPakcetChangeSquad);
        EventManager.BattleStartListening(this, 33u, HandlerPakcetChangeFriendSquad);

        // 스쿼드 교체 횟수가 0이면 일단 생성하지 말자
        if (MonoSingleton<BattleManager>.Instance.SquadShiftLimit != 0)
        {
            // Rows are built only when there is a choice: more than one squad, or a friend
            // support. For example, one squad and no support hides the squad info entirely.
            if (SingleTon<GameManager>.Instance.BattleSquadIndex.Count > 1 || SingleTon<GameManager>.Instance._battleSupport != null)
            {
                foreach (int squadIndex in SingleTon<GameManager>.Instance.BattleSquadIndex)
                {
                    UIStageBattleSquad uiStageBattleSquad = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageBattleSquad")).GetComponent<UIStageBattleSquad>();
                    uiStageBattleSquad.SetSquadInfo(null, SingleTon<DataManager>.Instance.GetSquad((byte)squadIndex));
                    uiStageBattleSquad.SetSquadIndex(squadIndex);

                    // Only the row matching the current squad starts selected.
                    if (squadIndex == SingleTon<GameManager>.Instance.CurrentBattleSquadIndex)
                    {
                        uiStageBattleSquad.SetSelectAcive();
                        _selectBattleSquad = uiStageBattleSquad;
                    }

                    // Picking a different row closes any open creature menu and swaps the squad on
                    // the field at once, but sends nothing; the server is told only when the
                    // player presses next.
                    uiStageBattleSquad.CallBackSelect(delegate(byte index)
                    {
                        if (_selectChangeSquadIndex != index)
                        {
                            if (_creatureSelect != null)
                            {
                                Destroy(_creatureSelect.gameObject);
                                _creatureSelect = null;
                            }

                            MonoSingleton<BattleManager>.Instance.SquadChange(index);
                            _selectChangeSquadIndex = index;
                        }
                    });
                }

                FriendSupport();
            }
            else
            {
                _goSquadInfo.SetActive(false);
            }
        }
        else
        {
            _goSquadInfo.SetActive(false);
        }
        // The remaining change count is shown even when the rows are hidden, including when it is
        // 0.
        _lblLeftChangeSquadCount.text = MonoSingleton<BattleManager>.Instance.SquadShiftLimit.ToString();

        Show(true, false, false);
        // Rows were added this frame, so the table is told to lay them out again.
        _table.repositionNow = true;

        // 튜토리얼중이라면 처리
        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_3);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_3);
    }

    void OnEnable() // 패널에 대리인이 열렸을경우 스킬 컷신 시청시 켜야 하므로
    {
        // BattleSquadStep stays true only while this panel is enabled; OnDisable clears it.
        SingleTon<GameManager>.Instance.BattleSquadStep = true;
        MonoSingleton<BattleManager>.Instance.SelectCharacter = null; // 캐릭터 선택되있다면 스킬취소
    }

    void OnDisable()
    {
        SingleTon<GameManager>.Instance.BattleSquadStep = false;
    }

    /// <summary>
    /// 친구지원 줄 생성
    /// </summary>
    void FriendSupport()
    {
        if (SingleTon<GameManager>.Instance._battleSupport != null)
        {
            // The friend row sits in its own wrapper rather than the table and uses index 255,
            // which OnBtnStageNext turns into a friend squad request instead of a normal one.
            UIStageBattleSquad uiStageBattleSquad = NGUITools.AddChild(_goFriendWrapper, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageBattleSquad")).GetComponent<UIStageBattleSquad>();
            uiStageBattleSquad.SetSquadInfo(SingleTon<GameManager>.Instance._battleSupport);
            uiStageBattleSquad.SetSquadIndex(255);
            if (SingleTon<GameManager>.Instance.CurrentBattleSquadIndex == 255)
            {
                uiStageBattleSquad.SetSelectAcive();
                _selectBattleSquad = uiStageBattleSquad;
            }

            uiStageBattleSquad.CallBackSelect(delegate(byte index)
            {
                // Same selection rule as the squad rows built in Start.
                if (_selectChangeSquadIndex != index)
                {
                    if (_creatureSelect != null)
                    {
                        Destroy(_creatureSelect.gameObject);
                        _creatureSelect = null;
                    }

                    MonoSingleton<BattleManager>.Instance.SquadChange(index);
                    _selectChangeSquadIndex = index;
                }
            });
        }
    }
    #endregion

    void HandlerPakcetFastPcRestore(IPacketHandler obj)
    {
        S2C_FAST_PCRESTORE fastPCrestore = obj as S2C_FAST_PCRESTORE;

        // The wait message shown when the request was sent is closed whatever the result; on an
        // error nothing else changes.
        ShowWaitMessage(false);
        if (fastPCrestore.nErrCode == 0)
        {
            // The HP sent back by the server is applied to the character with the matching id.
            Character cha = MonoSingleton<BattleManager>.Instance.GetCharacter(fastPCrestore.pcInfo.PCId);
            cha.SetHp(fastPCrestore.pcInfo.HP);
        }
    }

    /// <summary>
    /// 친구 지원 스쿼드 선택
    /// </summary>
    /// <param name="obj"></param>
    void HandlerPakcetChangeFriendSquad(IPacketHandler obj)
    {
        S2C_CHANGE_FRIENDSQUAD changeSquad = obj as S2C_CHANGE_FRIENDSQUAD;

        ShowWaitMessage(false);
        // On a non-zero error code the panel stays open, so the player can choose again.
        if (changeSquad.nErrCode == 0)
        {
            // 255 is this panel's friend-support index, so the friend squad becomes the current
            // squad here.
            SingleTon<GameManager>.Instance.CurrentBattleSquadIndex = 255;
            _LeftChangeSquadCount = changeSquad.LeftChangeSquadCount;
            // The label and BattleManager both take the server's remaining count.
            MonoSingleton<BattleManager>.Instance.SquadShiftLimit = changeSquad.LeftChangeSquadCount;

            _lblLeftChangeSquadCount.text = _LeftChangeSquadCount.ToString();
            // Same exit sequence as OnBtnStageNext's no-change branch: step back a spot, clear
            // EqualsExit, enter STATEMOVE, then destroy this panel, which runs the OnDestroy
            // cleanup.
            MonoSingleton<StageMapData>.Instance.PrevSpot();
            MonoSingleton<BattleManager>.Instance.Fsm.EqualsExit = false;
            MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEMOVE);

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 스쿼드 선택
    /// </summary>
    /// <param name="obj"></param>
    void HandlerPakcetChangeSquad(IPacketHandler obj)
    {
        S2C_CHANGE_SQUAD changeSquad = obj as S2C_CHANGE_SQUAD;

        ShowWaitMessage(false);
        // Same flow as the friend handler, except that the new current squad index comes from the
        // response.
        if (changeSquad.nErrCode == 0)
        {
            SingleTon<GameManager>.Instance.CurrentBattleSquadIndex = changeSquad.SquadIndex;
            _LeftChangeSquadCount = changeSquad.LeftChangeSquadCount;
            MonoSingleton<BattleManager>.Instance.SquadShiftLimit = changeSquad.LeftChangeSquadCount;

            _lblLeftChangeSquadCount.text = _LeftChangeSquadCount.ToString();
            MonoSingleton<StageMapData>.Instance.PrevSpot();
            MonoSingleton<BattleManager>.Instance.Fsm.EqualsExit = false;
            MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEMOVE);

            Destroy(gameObject);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventSystem.Handler.RemoveListner(this);
        EventManager.StopListening(this);

        // Undoes, for all creatures, the info display that Start changed.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.HideAllCreatureInfo(true));

        // The instance is checked first, so this teardown still runs when BattleManager no longer
        // exists.
        if (MonoSingleton<BattleManager>.GetInstance() != null)
            MonoSingleton<BattleManager>.Instance.SelectChangeCharacter = null;
    }

    public void OnBtnStageNext()
    {
        // Pressing next is ignored while any creature is still in its MOVE state.
        Creature creature = MonoSingleton<BattleManager>.Instance.ListCreature.Find(c => c.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.MOVE);
        if (creature != null)
            return;

        // Example: with current squad 1 and pick 2, a change request is sent and the panel stays
        // open until the response; with pick 1 it moves on right away.
        if (SingleTon<GameManager>.Instance.CurrentBattleSquadIndex != _selectChangeSquadIndex)
        {
            ShowWaitMessage(true);
            if (_selectChangeSquadIndex == 255)
            {
                C2S_CHANGE_FRIENDSQUAD sendChangeSquad = new C2S_CHANGE_FRIENDSQUAD();
                SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_CHANGE_FRIENDSQUAD, sendChangeSquad);
            }
            else
            {
                C2S_CHANGE_SQUAD sendChangeSquad = new C2S_CHANGE_SQUAD();
                sendChangeSquad.SquardIndex = _selectChangeSquadIndex;
                SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_CHANGE_SQUAD, sendChangeSquad);
            }
        }
        else
        {
            MonoSingleton<StageMapData>.Instance.PrevSpot();
            MonoSingleton<BattleManager>.Instance.Fsm.EqualsExit = false;
            MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEMOVE);

            Destroy(gameObject);
        }

        // 놔두면 사라지는거 보이니까
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOff());

        // 튜토리얼중이라면 처리
        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_3);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_3);
    }

    /// <summary>
    /// 다음 넘아갈 전투의 적 리스트 보여주기
    /// </summary>
    /// <param name="nextMonster"></param>
    public void OnNextEnemy(List<MonsterEnterInfo> nextMonster)
    {
        // Every enemy slot texture is hidden first, so only the grid positions filled by this list
        // are shown.
        System.Array.ForEach(_texNextEnemy, go => go.gameObject.SetActive(false));
        _goNextEnemyWrapper.SetActive(true);

        string[] tagName = { "A", "B", "C", "D", "E", "F", "G", "H" };
        Dictionary<string, List<int>> repeatIndex = new Dictionary<string, List<int>>();
        for (int i = 0; i < nextMonster.Count; i++)
        {
            MonsterEnterInfo enterInfo = nextMonster[i];
            Table_Monster table = SingleTon<DataManager>.Instance.GetTableMonster(enterInfo.Index);
            // GridPosIndex selects the slot in the three parallel arrays and must fall within
            // their length.
            _texNextEnemy[enterInfo.GridPosIndex].gameObject.SetActive(true);
            _texNextEnemy[enterInfo.GridPosIndex].mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(table.MonsterTbarIconID);
            Common.GetGradeSpriteName(_sprNextRoleTYpe[enterInfo.GridPosIndex], (ROLE_TYPE)table.RoleType, enterInfo.Grade);
            _sprNextRoleTYpe[enterInfo.GridPosIndex].gameObject.SetActive(true);

            //같은 몬스터는 A,B.. 로 표기
            if (repeatIndex.ContainsKey(enterInfo.Index) == true)
            {
                // The letter is the number of earlier copies. For indices [X, Y, X, X], the copies
                // of X get A, B and C in order, and Y gets no tag.
                _lblNextEnemyNameTag[enterInfo.GridPosIndex].text = tagName[repeatIndex[enterInfo.Index].Count];
                _lblNextEnemyNameTag[enterInfo.GridPosIndex].gameObject.SetActive(true);
                repeatIndex[enterInfo.Index].Add(i);
            }
            else
            {
                // A first sighting is tagged only when the list holds another copy; the dictionary
                // entry created here is what later copies count from.
                if (nextMonster.FindAll(p => p.Index == enterInfo.Index).Count > 1)
                {
                    repeatIndex[enterInfo.Index] = new List<int>();
                    repeatIndex[enterInfo.Index].Add(i);
                    _lblNextEnemyNameTag[enterInfo.GridPosIndex].text = tagName[0];
                    _lblNextEnemyNameTag[enterInfo.GridPosIndex].gameObject.SetActive(true);
                }
            }
        }
    }


    public void OnBtnSelectCancel()
    {
        if (_creatureSelect != null)
        {
            Destroy(_creatureSelect.gameObject);
            _creatureSelect = null;
        }
    }

    #region EventSystem.Listener
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.BattleSquadChange:
                {
                    EventSystem.Msg.BattleSquadChange res = msg as EventSystem.Msg.BattleSquadChange;
                    // Creature taps are ignored while any creature is moving.
                    Creature creature = MonoSingleton<BattleManager>.Instance.ListCreature.Find(c => c.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.MOVE);
                    if (creature != null)
                        return;

                    // A new menu popup is created per tap; the reference kept here is the one
                    // closed on a squad change or cancel.
                    _creatureSelect = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICreatureSelect")).GetComponent<UICreatureSelect>();
                    _goSelectMenu.SetActive(true);
                    _creatureSelect.SetCreatureSelect(res.creature, delegate(int choice)
                    {
                        // Choice 0 runs the fast restore flow, choice 1 opens the character detail
                        // panel, and the select menu is hidden after any choice.
                        if (choice == 0)
                        {
                            ClientPcInfo pc = res.creature.PC;
                            // The repair ratio depends on grade: grades 2, 3, 4 and 5 read the B,
                            // A, S and SS ratios, and any other grade leaves it at 0, which makes
                            // every cost 0.
                            float repareFast = 0;
                            if (pc.Grade == 2)
                            {
                                Table_GlobalValue table = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_B);
                                repareFast = table.Value;
                            }
                            if (pc.Grade == 3)
                            {
                                Table_GlobalValue table = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_A);
                                repareFast = table.Value;
                            }
                            if (pc.Grade == 4)
                            {
                                Table_GlobalValue table = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_S);
                                repareFast = table.Value;
                            }
                            if (pc.Grade == 5)
                            {
                                Table_GlobalValue table = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_SS);
                                repareFast = table.Value;
                            }

                            Table_PC table_pc = res.creature.TablePC;

                            Table_ItemConsumable instItem = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);
                            Table_PCRestore restore = SingleTon<DataManager>.Instance.GetTablePCRestore((ROLE_TYPE)table_pc.RoleType, (ACTOR_CLASS)table_pc.ActorClassType);
                            Table_GlobalValue battleValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_BATTLE_COSTRATE);
                            // Each cost is missing HP times the per-HP cost times the battle cost
                            // rate times the grade ratio, truncated to int. Example: max 1000,
                            // current 600, metal cost 2, rate 0.5 and ratio 1.5 give 400*2*0.5*1.5
                            // = 600 metal.
                            int metalNeed = (int)(((res.creature.GetMaxHP() - res.creature.GetCurrentHP()) * restore.MetalCost) * battleValue.Value * repareFast);
                            int powerNeed = (int)(((res.creature.GetMaxHP() - res.creature.GetCurrentHP()) * restore.PowerCost) * battleValue.Value * repareFast);
                            int nutrientNeed = (int)(((res.creature.GetMaxHP() - res.creature.GetCurrentHP()) * restore.NutrientCost) * battleValue.Value * repareFast);

                            GameObject msgbox = ShowMessageItemBox(
                                Localization.Format("273", new object[] { res.creature.GetName() }),
                                Localization.Get("272"),
                                instItem, 1, string.Empty, delegate {
                                    // The costs were fixed when the popup opened, but the item and
                                    // the resource amounts are read again when the player
                                    // confirms.
                                    ItemInfo itemInfo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);
                                    // The request is sent only when the restore item is owned and
                                    // all three resources cover the cost; the response handler
                                    // then applies the new HP.
                                    if (itemInfo != null && metalNeed <= SingleTon<DataManager>.Instance.Metal && powerNeed <= SingleTon<DataManager>.Instance.Power && nutrientNeed <= SingleTon<DataManager>.Instance.Nutrient)
                                    {
                                        ShowWaitMessage(true);
                                        C2S_FAST_PCRESTORE sendMessage = new C2S_FAST_PCRESTORE();
                                        sendMessage.PCID = res.creature.GetPcID();
                                        sendMessage.PCKeyString = res.creature.GetTableKey();
                                        SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_FAST_PCRESTORE, sendMessage);
                                    }
                                    else if (itemInfo == null)
                                    {
                                        // A missing item takes priority over missing resources.
                                        ShowMessage(Localization.Format("813", new object[] { instItem.ItemName }), GlobalDefines.MessageType.OK, null, null);
                                    }
                                    else
                                    {
                                        Panel_MessageBox ui = ShowMessage(Localization.Format("733", new object[] { }), GlobalDefines.MessageType.OK, null, null);

                                        // Each resource that falls short is listed in red with the
                                        // amount still missing; for example, 600 metal needed with
                                        // 450 held shows 150.
                                        if (nutrientNeed > SingleTon<DataManager>.Instance.Nutrient)
                                        {
                                            ui.AddNeedItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, (nutrientNeed - SingleTon<DataManager>.Instance.Nutrient).ToString(), Common.COLOR_RED, true);
                                        }
                                        if (powerNeed > SingleTon<DataManager>.Instance.Power)
                                        {
                                            ui.AddNeedItem(GlobalDefines.Const.POWER_RESOURCE_NAME, (powerNeed - SingleTon<DataManager>.Instance.Power).ToString(), Common.COLOR_RED, true);
                                        }
                                        if (metalNeed > SingleTon<DataManager>.Instance.Metal)
                                        {
                                            ui.AddNeedItem(GlobalDefines.Const.METAL_RESOURCE_NAME, (metalNeed - SingleTon<DataManager>.Instance.Metal).ToString(), Common.COLOR_RED, true);
                                        }
                                    }
                                }, null);

                            Panel_MessageBox ScriptpopUp = msgbox.GetComponent<Panel_MessageBox>();
                            // The popup lists the full cost of each resource before the player
                            // confirms.
                            ScriptpopUp.AddNeedItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, nutrientNeed.ToString(), Common.COLOR_NORMAL, true);
                            ScriptpopUp.AddNeedItem(GlobalDefines.Const.POWER_RESOURCE_NAME, powerNeed.ToString(), Common.COLOR_NORMAL, true);
                            ScriptpopUp.AddNeedItem(GlobalDefines.Const.METAL_RESOURCE_NAME, metalNeed.ToString(), Common.COLOR_NORMAL, true);
                        }
                        else if (choice == 1)
                        {
                            Panel_BattleCharacterDetail ui = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_BattleCharacterDetail")).GetComponent<Panel_BattleCharacterDetail>();
                            ui.SetCharacterDetail(res.creature);
                        }

                        _goSelectMenu.SetActive(false);
                    });
                }
                break;
        }
    }
    #endregion
}
