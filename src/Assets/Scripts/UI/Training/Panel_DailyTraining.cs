/*
 * Shows today's daily training stages as side tabs and, for the chosen stage, four difficulty
 * levels; ChangeTabLevel1 to 4 draw each level's recommended power, ticket cost, description,
 * background and reward icons. Start builds the tabs, restores the stage and level remembered in
 * GameManager (MapDailyStage, MapDailyStageLevelTab), unlocks the levels whose research is
 * present, and draws the current level. Each level draw stores a stage key, which RefreshReward
 * and OnBtnStart read; OnBtnStart checks tickets and then opens squad selection. Research packets
 * unlock the first level and the start button, and closing the panel clears the remembered stage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_DailyTraining : Panel_Base, EventSystem.Listener
{

    private delegate void ChangeTab();
    /// <summary>
    /// Indexed by TABTYPE value: slot 0 draws level 1 and slot 3 draws level 4. The same indices
    /// select entries in _Tabs, _toogleTabLevel and _goLevelLock.
    /// </summary>
    private ChangeTab[] _changeTabs;

    public enum TABTYPE : byte
    {
        TAB_LEVEL1 = 0,
        TAB_LEVEL2 = 1,
        TAB_LEVEL3 = 2,
        TAB_LEVEL4 = 3,
        /// <summary>
        /// TAB_MAX equals the level count (4) and sets the size of _changeTabs.
        /// </summary>
        TAB_MAX,
    }

    [SerializeField] private UITable _tbDailyTab;

    [SerializeField] private UILabel _lblDailyName;

    [SerializeField] private UILabel _lblTicket;

    [SerializeField] private UITable _tbReward;

    [SerializeField] private UILabel _lblDesc;

    [SerializeField] private UITexture _bg;

    [SerializeField] private GameObject[] _Tabs;

    [SerializeField] private UIToggle[] _toogleTabLevel;

    [SerializeField] private UILabel _lblRequirePower;

    /// <summary>
    /// Lock overlays, one per level; indices 0 to 3 follow DAILY_STAGE, INTERMEDIATE_DAILY,
    /// ADVANCED_DAILY and EXPERT_DAILY research.
    /// </summary>
    [SerializeField] private GameObject[] _goLevelLock;

    [SerializeField] private UIButton _btnStart;

    [SerializeField] private UILabel _lblCurTicket;

    private List<Table_DailyStage> _listDailyStage = new List<Table_DailyStage>();

    /// <summary>
    /// Level currently drawn; OnBtnClickTab compares against it so that clicking the shown level
    /// does not redraw it.
    /// </summary>
    private TABTYPE _eLevelTab;

    /// <summary>
    /// Optional callback set by SetOnback, run after closing by both OnBack and OnEscBack.
    /// </summary>
    private Action callbackOnBack;       // 백 액션

    /// <summary>
    /// Stage of the selected side tab. Every ChangeTabLevel method reads it, so a stage must be
    /// chosen before any level is drawn.
    /// </summary>
    private Table_DailyStage _tSelectDailyStage;

    private Table_MapStage _tSelectMapStage;

    /// <summary>
    /// Stage key of the drawn level; ChangeTabLevelN sets it, and RefreshReward and OnBtnStart read
    /// it.
    /// </summary>
    private string _Daily_StageKey;

    // Use this for initialization
    void Start()
    {
        AddResources();
        Show(true, false);
        KeyListener.GetClass().AddPopupObj(gameObject);

        EventSystem.Handler.RegListner(this, EventSystem.eType.ResourceRefresh);

        // The delegate table must exist before the tab buttons below are selected, because their
        // selection callback invokes it.
        _changeTabs = new ChangeTab[(int)TABTYPE.TAB_MAX]
        {
            ChangeTabLevel1,
            ChangeTabLevel2,
            ChangeTabLevel3,
            ChangeTabLevel4,
        };

        // Stages for the current day, sorted ascending by DailyMainUiPos, e.g. positions 3, 1, 2
        // become 1, 2, 3.
        _listDailyStage = SingleTon<DataManager>.Instance.GetTableDailyStage(Common.GetDay());
        _listDailyStage.Sort((Table_DailyStage a, Table_DailyStage b) =>
        {
            if (a.DailyMainUiPos > b.DailyMainUiPos) return 1;
            else if (a.DailyMainUiPos < b.DailyMainUiPos) return -1;
            return 0;
        });
        // A remembered stage that is not in today's list is cleared, so the first tab is selected
        // instead.
        if (!_listDailyStage.Contains(SingleTon<GameManager>.Instance.MapDailyStage)) SingleTon<GameManager>.Instance.MapDailyStage = null;

        for (int i = 0; i < _listDailyStage.Count; ++i)
        {
            Table_DailyStage t = _listDailyStage[i];
            if (t != null)
            {
                UIDailyTrainingTab ui = NGUITools.AddChild(_tbDailyTab.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyTrainingTab")).GetComponent<UIDailyTrainingTab>();
                ui.SetDailyTabe(t, () =>
                {
                    _tSelectDailyStage = t;
                    SingleTon<GameManager>.Instance.MapDailyStage = _tSelectDailyStage;
                    // Redraws the remembered level for the newly chosen stage;
                    // MapDailyStageLevelTab must stay within 0 to 3 to index _changeTabs.
                    _changeTabs[(int)SingleTon<GameManager>.Instance.MapDailyStageLevelTab].Invoke();
                }
                );

                // Preselects the remembered stage when one is set, otherwise the first stage in
                // sorted order.
                if (SingleTon<GameManager>.Instance.MapDailyStage != null)
                {
                    if (SingleTon<GameManager>.Instance.MapDailyStage == t)
                    {
                        ui.SetFirst();
                        ui.OnBtnSelect();
                    }
                }
                else
                {
                    if (i == 0)
                    {
                        ui.SetFirst();
                        ui.OnBtnSelect();
                    }
                }
            }
        }

        // All levels start locked. Each research entry found below unlocks its own level, and only
        // DAILY_STAGE research enables the start button.
        Array.ForEach(_goLevelLock, (g) =>
        {
            g.SetActive(true);
        });

        // A non-null research entry counts as that research being present.
        LO_ClientNetwork.ResearchInfo resource = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DAILY_STAGE);
        if (resource != null)
        {
            _goLevelLock[0].SetActive(false);
            _btnStart.isEnabled = true;
        }
        else
        {
            _btnStart.isEnabled = false;
        }
        LO_ClientNetwork.ResearchInfo resource1 = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.INTERMEDIATE_DAILY);
        if (resource1 != null)
        {
            _goLevelLock[1].SetActive(false);
        }
        LO_ClientNetwork.ResearchInfo resource2 = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ADVANCED_DAILY);
        if (resource2 != null)
        {
            _goLevelLock[2].SetActive(false);
        }
        LO_ClientNetwork.ResearchInfo resource3 = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.EXPERT_DAILY);
        if (resource3 != null)
        {
            _goLevelLock[3].SetActive(false);
        }

        EventManager.StartListening(this, PACKET_ID.W2C_RESEARCH_UPDATE, HandlePakcetResearchUpdate);
        EventManager.StartListening(this, PACKET_ID.W2C_RESEARCH_USEITEM, HandlePakcetResearchUseItem);

        // View 셋팅
        _lblCurTicket.text = Common.ConvertCommaNumber((SingleTon<DataManager>.Instance.TrainingTicket).ToString());

        // toggle 은 첫 시작이 기본이 되버려서 다르게 표시 해준다.
        foreach (var item in _toogleTabLevel)
        {
            item.startsActive = false;
        }
        _toogleTabLevel[SingleTon<GameManager>.Instance.MapDailyStageLevelTab].startsActive = true;

        // _eLevelTab is synced with the stored index before drawing, so the first OnBtnClickTab
        // compares against the level actually shown.
        _eLevelTab = (TABTYPE)SingleTon<GameManager>.Instance.MapDailyStageLevelTab;
        _changeTabs[(int)SingleTon<GameManager>.Instance.MapDailyStageLevelTab].Invoke();
    }

    /// <summary>
    /// Unregisters both the packet listeners and the EventSystem listener added in Start.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    void OnLevelResearchCheck()
    {
    }

    public void OnBtnClickTab(GameObject go)
    {
        // Finds the clicked tab by GameObject name. The matching index becomes both the drawn
        // level and the level GameManager remembers for the next opening. If no name matches,
        // nothing changes.
        TABTYPE prevTAbType = _eLevelTab;

        for (int n = 0; n < _Tabs.Length; ++n)
        {
            GameObject g = _Tabs[n];
            if (g.name == go.name)
            {
                SingleTon<GameManager>.Instance.MapDailyStageLevelTab = n;
                _eLevelTab = (TABTYPE)(byte)n;
                break;
            }
        }

        if (_eLevelTab != prevTAbType)
        {
            _changeTabs[(int)_eLevelTab].Invoke();
        }
    }

    /// <summary>
    /// Draws level 1 of the selected stage from the fields ending in 1. The description is split on
    /// "&amp;n" and each part gets a dash, e.g. "A&amp;nB" becomes "- A", a blank line, "- B", a
    /// blank line. _Daily_StageKey must be set before RefreshReward because the reward lookup reads
    /// it.
    /// </summary>
    void ChangeTabLevel1()
    {
        _lblRequirePower.text = _tSelectDailyStage.Stage_Rec_Power1.ToString();
        _lblDailyName.text = _tSelectDailyStage.Daily_MainName;
        _lblTicket.text = _tSelectDailyStage.TokenCost_1.ToString();

        string[] separators = { "&n" };
        string[] ArrSubDesc = _tSelectDailyStage.DailySubDesc_1.Split(separators, StringSplitOptions.None);
        _lblDesc.text = string.Empty;
        foreach (string d in ArrSubDesc)
        {
            _lblDesc.text += "- " + d + "\n\n";
        }
        _bg.mainTexture = SingleTon<ResourceManager>.Instance.LoadDailyTexture(_tSelectDailyStage.DailyMainUiBG);

        _Daily_StageKey = _tSelectDailyStage.Daily_StageKey_1;
        RefreshReward();

        RefreshBtnStart(RESEARCH_RESULT.DAILY_STAGE);
    }

    /// <summary>
    /// Same steps as ChangeTabLevel1, using the level 2 fields and INTERMEDIATE_DAILY research.
    /// </summary>
    void ChangeTabLevel2()
    {
        _lblRequirePower.text = _tSelectDailyStage.Stage_Rec_Power2.ToString();
        _lblDailyName.text = _tSelectDailyStage.Daily_MainName;
        _lblTicket.text = _tSelectDailyStage.TokenCost_2.ToString();

        string[] separators = { "&n" };
        string[] ArrSubDesc = _tSelectDailyStage.DailySubDesc_2.Split(separators, StringSplitOptions.None);
        _lblDesc.text = string.Empty;
        foreach (string d in ArrSubDesc)
        {
            _lblDesc.text += "- " + d + "\n\n";
        }
        _bg.mainTexture = SingleTon<ResourceManager>.Instance.LoadDailyTexture(_tSelectDailyStage.DailyMainUiBG);

        _Daily_StageKey = _tSelectDailyStage.Daily_StageKey_2;
        RefreshReward();

        RefreshBtnStart(RESEARCH_RESULT.INTERMEDIATE_DAILY);
    }

    /// <summary>
    /// Same steps as ChangeTabLevel1, using the level 3 fields and ADVANCED_DAILY research.
    /// </summary>
    void ChangeTabLevel3()
    {
        _lblRequirePower.text = _tSelectDailyStage.Stage_Rec_Power3.ToString();
        _lblDailyName.text = _tSelectDailyStage.Daily_MainName;
        _lblTicket.text = _tSelectDailyStage.TokenCost_3.ToString();

        string[] separators = { "&n" };
        string[] ArrSubDesc = _tSelectDailyStage.DailySubDesc_3.Split(separators, StringSplitOptions.None);
        _lblDesc.text = string.Empty;
        foreach (string d in ArrSubDesc)
        {
            _lblDesc.text += "- " + d + "\n\n";
        }
        _bg.mainTexture = SingleTon<ResourceManager>.Instance.LoadDailyTexture(_tSelectDailyStage.DailyMainUiBG);

        _Daily_StageKey = _tSelectDailyStage.Daily_StageKey_3;
        RefreshReward();

        RefreshBtnStart(RESEARCH_RESULT.ADVANCED_DAILY);
    }

    /// <summary>
    /// Same steps as ChangeTabLevel1, using the level 4 fields and EXPERT_DAILY research.
    /// </summary>
    void ChangeTabLevel4()
    {
        _lblRequirePower.text = _tSelectDailyStage.Stage_Rec_Power4.ToString();
        _lblDailyName.text = _tSelectDailyStage.Daily_MainName;
        _lblTicket.text = _tSelectDailyStage.TokenCost_4.ToString();

        string[] separators = { "&n" };
        string[] ArrSubDesc = _tSelectDailyStage.DailySubDesc_4.Split(separators, StringSplitOptions.None);
        _lblDesc.text = string.Empty;
        foreach (string d in ArrSubDesc)
        {
            _lblDesc.text += "- " + d + "\n\n";
        }
        _bg.mainTexture = SingleTon<ResourceManager>.Instance.LoadDailyTexture(_tSelectDailyStage.DailyMainUiBG);

        _Daily_StageKey = _tSelectDailyStage.Daily_StageKey_4;
        RefreshReward();

        RefreshBtnStart(RESEARCH_RESULT.EXPERT_DAILY);
    }

    void RefreshBtnStart(RESEARCH_RESULT result)
    {
    }

    void RefreshReward()
    {
        // Removes the previous level's icons before new ones are added.
        NGUITools.DestroyChildren(_tbReward.transform);

        // 맵 정보!!

        _tSelectMapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_Daily_StageKey);

        List<Table_Reward> listReward = SingleTon<DataManager>.Instance.GetTableRewardList(_tSelectMapStage.RewardIndex[0]);
        // The reward view is looked up by the map stage's Key; when none exists, the reward table
        // stays empty after clearing.
        Table_StageRewardView tRewardView = SingleTon<DataManager>.Instance.GetTableStageRewardView(_tSelectMapStage.Key);
        if (tRewardView != null)
        {
            // Character rewards are added first, then item rewards, all under the same UITable.
            for (int i = 0; i < tRewardView.Reward_Char.Count; ++i)
            {
                Table_PC tPc = SingleTon<DataManager>.Instance.GetTablePC(tRewardView.Reward_Char[i]);

                UIDailyBattleReward ui = NGUITools.AddChild(_tbReward.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
                ui.SetDailyBattleRewardPc(tPc.PCInvenIconID, 0);
            }

            for (int i = 0; i < tRewardView.Reward_Item.Count; ++i)
            {
                UIDailyBattleReward ui = NGUITools.AddChild(_tbReward.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDailyBattleReward")).GetComponent<UIDailyBattleReward>();
                string str = string.Empty;
                // Item icons come from the equipment table first, then the consumable table; an id
                // found in neither gets an empty image name.
                Table_ItemEquip tWeapon = SingleTon<DataManager>.Instance.GetTableItemEquip(tRewardView.Reward_Item[i]);
                if (tWeapon != null)
                {
                    str = tWeapon.ImgName;
                }
                else
                {
                    Table_ItemConsumable tConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(tRewardView.Reward_Item[i]);
                    if (tConsumable != null)
                    {
                        str = tConsumable.ImgName;
                    }
                }

                ui.SetDailyBattleReward(str, 0);
            }

            // Asks the UITable to lay out the newly added children.
            _tbReward.repositionNow = true;
        }
    }

    public void OnBtnStart()
    {
        // Stops with a localized message when Common.IsCheckDailyTicket rejects the stage.
        // Otherwise chapter 1 of DAILY mode and the selected stage are stored in GameManager
        // before squad selection opens.
        if (!Common.IsCheckDailyTicket(SingleTon<DataManager>.Instance.GetTableChapterStage(_Daily_StageKey)))
        {
            ShowMessage(Localization.Get("820"));
            return;
        }

        Table_MapChapter tMap = SingleTon<DataManager>.Instance.GetTableMapChapter(1, GAME_MODE.DAILY);
        SingleTon<GameManager>.Instance.MapChapter = tMap;
        SingleTon<GameManager>.Instance.MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_Daily_StageKey);

        // Squad selection is parented to the first UIRoot and registered as a popup with
        // KeyListener.
        Panel_SquadSelect SquadSelect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SquadSelect")).GetComponent<Panel_SquadSelect>();
        SquadSelect.SetMapStage(SingleTon<GameManager>.Instance.MapStage);
        KeyListener.GetClass().AddPopupObj(SquadSelect.gameObject);
    }

    public void SetOnback(Action callbackOnBack)
    {
        this.callbackOnBack = callbackOnBack;
    }

    public override void OnBack()
    {
        base.OnBack();

        // Clearing the stage makes the next opening select the first tab. MapDailyStageLevelTab is
        // kept, so the chosen level persists.
        SingleTon<GameManager>.Instance.MapDailyStage = null;

        if (callbackOnBack != null)
        {
            callbackOnBack();
        }
    }

    public override void OnEscBack(Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);

        // Same cleanup as OnBack, for the escape-key path.
        SingleTon<GameManager>.Instance.MapDailyStage = null;

        if (callbackOnBack != null)
        {
            callbackOnBack();
        }
    }

    #region 일일 연구 시설

    /// <summary>
    /// Each lock button shows a localized message naming its research and, on OK, opens the
    /// research lab preset to that research. The four lock handlers differ only in their
    /// RESEARCH_RESULT.
    /// </summary>
    public void OnBtnDailyLock()
    {
        Table_Research tResearch = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.DAILY_STAGE);
        ShowMessageBox(Localization.Format("558", tResearch.Research_Name), "", Localization.Get("512"), GlobalDefines.MessageType.OK, () =>
        {
            Panel_ResearchLab researchlab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
            researchlab.SetResearchDefault(RESEARCH_RESULT.DAILY_STAGE);
        });
    }

    public void OnBtnIntermediateDailyLock()
    {
        Table_Research tResearch = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.INTERMEDIATE_DAILY);
        ShowMessageBox(Localization.Format("558", tResearch.Research_Name), "", Localization.Get("512"), GlobalDefines.MessageType.OK, () =>
        {
            Panel_ResearchLab researchlab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
            researchlab.SetResearchDefault(RESEARCH_RESULT.INTERMEDIATE_DAILY);
        });
    }

    public void OnBtnAdvancedDailyLock()
    {
        Table_Research tResearch = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.ADVANCED_DAILY);
        ShowMessageBox(Localization.Format("558", tResearch.Research_Name), "", Localization.Get("512"), GlobalDefines.MessageType.OK, () =>
        {
            Panel_ResearchLab researchlab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
            researchlab.SetResearchDefault(RESEARCH_RESULT.ADVANCED_DAILY);
        });
    }

    public void OnBtnExpertDailyLock()
    {
        Table_Research tResearch = SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.EXPERT_DAILY);
        ShowMessageBox(Localization.Format("558", tResearch.Research_Name), "", Localization.Get("512"), GlobalDefines.MessageType.OK, () =>
        {
            Panel_ResearchLab researchlab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
            researchlab.SetResearchDefault(RESEARCH_RESULT.EXPERT_DAILY);
        });
    }

    void HandlePakcetResearchUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_RESEARCH_USEITEM recv = obj as LO_ClientNetwork.W2C_RESEARCH_USEITEM;
        // Hides the wait message whatever the result. On ErrorCode 0, the DAILY_STAGE research is
        // checked again to unlock level 1 and the start button.
        ShowWaitMessage(false);

        if (recv.result.ErrorCode == 0)
        {
            LO_ClientNetwork.ResearchInfo resource = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DAILY_STAGE);
            if (resource != null)
            {
                _goLevelLock[0].SetActive(false);
                _btnStart.isEnabled = true;
            }
        }
    }

    void HandlePakcetResearchUpdate(LO_ClientNetwork.WebResponseState obj)
    {
        // Same handling as HandlePakcetResearchUseItem, for the research update reply.
        LO_ClientNetwork.W2C_RESEARCH_UPDATE recv = obj as LO_ClientNetwork.W2C_RESEARCH_UPDATE;
        ShowWaitMessage(false);

        if (recv.result.ErrorCode == 0)   //성공했다면??
        {
            LO_ClientNetwork.ResearchInfo resource = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DAILY_STAGE);
            if (resource != null)
            {
                _goLevelLock[0].SetActive(false);
                _btnStart.isEnabled = true;
            }
        }
    }

    #endregion

    /// <summary>
    /// Receives the ResourceRefresh messages registered in Start; that registration is removed in
    /// OnDestroy.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        var evtType = msg.Type;
        switch (evtType)
        {
            case EventSystem.eType.ResourceRefresh:
                break;
        }
    }
}
