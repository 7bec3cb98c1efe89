/*
 * Shows a panel for sending one of eight squad slots to explore a stage for resources. It lists
 * the stage's requirements, its research-boosted yields and the ticket rewards it can give.
 * SetStageIndex must run before Start, because Start looks up the stage by _stageIndex. Each
 * slot's select callback checks its squad and stores the chosen slot in _curSelect, which
 * OnBtnExpeditionEnter reads to send the enter request. The reply comes back through
 * HandlePakcetExplorationEnter, which Start subscribes and OnDestroy unsubscribes.
 */
using LO_ClientNetwork;
using UnityEngine;

public class Panel_ResourceResearch : Panel_Base
{
    [SerializeField]
    private UISprite _sprStage;

    [SerializeField]
    private UILabel _lblStageNumber;

    [SerializeField]
    private UILabel _lblStageName;

    [SerializeField]
    private UILabel _lbResearchTime;

    [SerializeField]
    private UILabel _lblConditionLevel;

    [SerializeField]
    private UILabel _lblConditionPersonnel;

    [SerializeField]
    private UILabel _lblSquadAverageLevel;

    [SerializeField]
    private UILabel _lblSquadPersonnel;

    [SerializeField]
    private UILabel _lblItemAddPercentage;

    [SerializeField]
    private GameObject _squadWrapper;

    [SerializeField]
    private UITable _squadListTable;

    [SerializeField]
    private UILabel _lblAddResource;

    [SerializeField]
    private UILabel _lblGetMetal;

    [SerializeField]
    private UILabel _lblGetNutrient;

    [SerializeField]
    private UILabel _lblGetPower;

    [SerializeField]
    private GameObject _goAddResource;

    [SerializeField]
    private GameObject _goAddItem;

    [SerializeField]
    private UIButton _btnAddResource;

    [SerializeField]
    private UIButton _btnAddItem;

    [SerializeField]
    private UIGrid _grid;

    [SerializeField]
    private UISprite _sprSelectSquadLeader;

    [SerializeField]
    private UILabel _lblSelectSquadIndex;

    [SerializeField]
    private UILabel _lblSelectSquadPower;

    [SerializeField]
    private GameObject _goSelectWrapper;

    [SerializeField]
    private UISprite[] _sprGetTicket;

    [SerializeField]
    private GameObject[] _goGetTicket;

    [SerializeField]
    private ColorChangeSupport _colorSquadPerson;

    /// <summary>
    /// Stage key used by Start for the table lookup and by OnBtnExpeditionEnter in the request; set
    /// through SetStageIndex.
    /// </summary>
    private string _stageIndex;

    /// <summary>
    /// Slot that passed every select check most recently; it stays null until one does, and
    /// OnBtnExpeditionEnter refuses to send while it is null.
    /// </summary>
    private UISquadSelectSlot _curSelect;

    private void Start()
    {
        base.Start();
        // The selected-squad summary stays hidden until a squad passes the select checks.
        _goSelectWrapper.SetActive(false);
        Show(true, false, true);
        KeyListener.GetClass().AddPopupObj(base.gameObject);
        Table_MapStage table_MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(_stageIndex);
        Table_MapChapter table_MapChapter = SingleTon<GameManager>.Instance.MapChapter;

        var squadInfos = SingleTon<DataManager>.Instance.GetAllSquadInfo();
        // There are always eight slots; with three squads, slots 4 to 8 get null info, and their
        // select callback returns false without a message.
        for (int i = 0; i < 8; i++)
        {
            // Declared inside the loop so each slot's callbacks capture their own squad rather
            // than the last one assigned.
            SquadInfo squadInfo = null;
            if (squadInfos != null && squadInfos.Count > i)
            {
                squadInfo = squadInfos[i];
            }
            UISquadSelectSlot botSquad = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISquadSelectSlot")).GetComponent<UISquadSelectSlot>();
            botSquad.SetSquadInfo(squadInfo);
            // Display index is 1-based, so the squad at list position 0 shows as 1.
            botSquad.SetSquadIndex(i + 1);
            // Returns true only when every check passes. The first failing check shows its message
            // and returns false, leaving the previous selection and labels untouched.
            botSquad.CallBackSelect(() =>
            {
                if (squadInfo == null)
                {
                    return false;
                }
                // Find returns null when every slot has PCId 0, meaning the squad has no members.
                if(squadInfo.SquadSlotList.Find(p => p.PCId != 0) == null)
                {
                    ShowMessage(Localization.Get("34"));
                    return false;
                }
                // Rejects when the stage's required level exceeds the squad average, e.g. required
                // 10 against average 8.
                if(table_MapStage.RequireSearchLv > Common.GetLevelAverageLevel(squadInfo))
                {
                    ShowMessage(Localization.Get("760"));
                    return false;
                }
                if(table_MapStage.RequireSearchNo > Common.GetSquadPersonCount(squadInfo))
                {
                    ShowMessage(Localization.Get("761"));
                    return false;
                }
                if(SingleTon<DataManager>.Instance.IsRecoveryIng(squadInfo))
                {
                    ShowMessage(Localization.Get("762"));
                    return false;
                }
                if(SingleTon<DataManager>.Instance.IsInabilitytoAct(squadInfo))
                {
                    ShowMessage(Localization.Get("763"));
                    return false;
                }
                if (Common.IsCheckSquadDoubleMember(squadInfo))
                {
                    ShowMessage(Localization.Get("102"));
                    return false;
                }
                
                // Clears the old highlight first so only one slot shows as selected.
                if (_curSelect != null)
                {
                    _curSelect._goSelect.SetActive(false);
                }
                _curSelect = botSquad;
                _curSelect._goSelect.SetActive(true);
                _lblSquadAverageLevel.text = Common.GetLevelAverageLevel(squadInfo).ToString();
                _lblSquadPersonnel.text = Common.GetSquadPersonCount(squadInfo).ToString();
                _lblSquadPersonnel.color = _colorSquadPerson._enableColor;
                _goSelectWrapper.SetActive(true);
                _lblSelectSquadIndex.text = squadInfo.SquadIndex.ToString();
                _sprSelectSquadLeader.spriteName = Common.GetLeaderPcInfo(squadInfo).PCTable.PCInvenIconID;
                _lblSelectSquadPower.text = Common.GetSquadPower(squadInfo).ToString();
                return true;
            });
            // Stores the slot's squad index in GameManager before switching scenes, so the
            // formation scene can read which squad to edit.
            botSquad.SetcallbackEdit(new System.Action(() =>
            {
                SingleTon<GameManager>.Instance.CurrentSquadIndex = botSquad.GetSquadInfo().SquadIndex;
                ShowScene("Scene_Formation2");
            }));
        }
        
        _lblStageNumber.text = $"Stage {table_MapStage.StageIdxString}";
        _lblStageName.text = table_MapStage.StageName;
        _lblConditionLevel.text = table_MapStage.RequireSearchLv.ToString();
        _lblConditionPersonnel.text = table_MapStage.RequireSearchNo.ToString();
        // Placeholders until a squad is selected; the two percentage labels are overwritten a few
        // lines below.
        _lblItemAddPercentage.text = "0%";
        _lblSquadPersonnel.text = "-";
        _lblSquadPersonnel.color = _colorSquadPerson._disableColor;
        _lblAddResource.text = "0%";
        _lbResearchTime.text = Common.ConvertSecToTimeString(table_MapStage.GetTimeNeeds);
        // num is a fractional research bonus. Each yield is scaled by 1 + num and truncated by the
        // int cast, e.g. metal 200 with num 0.25 gives 250, and the label shows 25%.
        float num = float.Parse(SingleTon<DataManager>.Instance.GetResourceSearchValue(RESEARCH_RESULT.RESOURCE_SEARCH_UP), System.Globalization.CultureInfo.InvariantCulture);
        Common.SetStringBuilder(_lblGetMetal, (int)((float)table_MapStage.GetMetal * (1f + num)));
        Common.SetStringBuilder(_lblGetNutrient, (int)((float)table_MapStage.GetNutrient * (1f + num)));
        Common.SetStringBuilder(_lblGetPower, (int)((float)table_MapStage.GetPower * (1f + num)));
        Common.SetStringBuilder(_lblAddResource, num * 100f, "%");
        Common.SetStringBuilder(_lblItemAddPercentage, float.Parse(SingleTon<DataManager>.Instance.GetResourceSearchValue(RESEARCH_RESULT.TICKET_SEARCH_UP), System.Globalization.CultureInfo.InvariantCulture) * 100f, "%");
        // Only an exact zero bonus hides the resource-bonus row; the item row below follows the
        // same rule for the ticket bonus.
        if (num == 0f)
        {
            _goAddResource.SetActive(false);
        }
        if (float.Parse(SingleTon<DataManager>.Instance.GetResourceSearchValue(RESEARCH_RESULT.TICKET_SEARCH_UP), System.Globalization.CultureInfo.InvariantCulture) == 0f)
        {
            _goAddItem.SetActive(false);
        }
        // Adds the handler only when the button has none yet, so no second handler is registered.
        // The four parameters map in order onto OnBtnResearchTooltip's arguments.
        if (_btnAddItem.onClick.Count == 0)
        {
            Common.AddonClickEvents(this, _btnAddItem, "OnBtnResearchTooltip", new Common.sParameter(_btnAddItem.gameObject, typeof(GameObject)), new Common.sParameter(Localization.Get("115"), typeof(string)), new Common.sParameter(RESEARCH_RESULT.RESOURCE_SEARCH_UP, typeof(RESEARCH_RESULT)), new Common.sParameter(RESEARCH_RESULT.TICKET_SEARCH_UP, typeof(RESEARCH_RESULT)));
        }
        GameObject[] goGetTicket = _goGetTicket;
        for (int i = 0; i < goGetTicket.Length; i++)
        {
            goGetTicket[i].SetActive(true);
        }
        // Registered under this panel so the StopListening call in OnDestroy removes it.
        EventManager.StartListening(this, EVENT_LIST.EV_PACKET_EXPLORATION_ENTER, HandlePakcetExplorationEnter);
        Table_Reward reward = SingleTon<DataManager>.Instance.GetTableReward(table_MapStage.TicketReward1);
        _goGetTicket[0].SetActive(false);
        _goGetTicket[1].SetActive(false);
        _goGetTicket[2].SetActive(false);
        // Rewards are used only when the item and count lists have the same non-zero length.
        // Ticket slot j shows reward entry j, and entries with no matching consumable stay hidden.
        if (reward != null && reward.ItemIndexString.Count > 0 && reward.ItemIndexString.Count == reward.ItemCount.Count)
        {
            for (int j = 0; j < reward.ItemIndexString.Count; j++)
            {
                Table_ItemConsumable table_ItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(reward.ItemIndexString[j]);
                if (table_ItemConsumable != null)
                {
                    _goGetTicket[j].SetActive(true);
                    _sprGetTicket[j].spriteName = table_ItemConsumable.ImgName;
                }
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Drops every listener registered under this panel so the packet handler cannot run after
        // the panel is gone.
        EventManager.StopListening(this);
    }

    public void SetStageIndex(string stageIndex)
    {
        _stageIndex = stageIndex;
    }

    public void OnBtnExpeditionEnter()
    {
        // The checks run in order: no selected squad, then the exploration count already equal to
        // the maximum, and only then the request is sent.
        if (_curSelect == null)
        {
            ShowMessage(Localization.Get("119"));
        }
        else if (SingleTon<DataManager>.Instance.GetExplorationInfo().Count == GlobalDefines.Const.MAX_EXPLORATION_COUNT)
        {
            ShowMessage(Localization.Get("816"));
        }
        else
        {
            // The wait message stays up until HandlePakcetExplorationEnter hides it when the reply
            // arrives.
            ShowWaitMessage(show: true);
            C2WPacket.Send_C2W_EXPLORATION_ENTER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _stageIndex, _curSelect.GetSquadInfo().SquadIndex);
        }
    }

    private void HandlePakcetExplorationEnter(WebResponseState obj)
    {
        W2C_EXPLORATION_ENTER w2C_EXPLORATION_ENTER = obj as W2C_EXPLORATION_ENTER;
        ShowWaitMessage(show: false);
        // The wait message is hidden on any reply, but the popup is removed only when ErrorCode is
        // 0; on an error the panel stays open.
        if (w2C_EXPLORATION_ENTER.result.ErrorCode == 0)
        {
            KeyListener.GetClass().DeletePopupObj();
        }
    }

    /// <summary>
    /// Builds tooltip text from up to two research effects, skipping an argument equal to __MAX__
    /// or one with no research info. Each line is formatted from text key 504 with the research
    /// name and the effect times 100, followed by "%", so an effect of "0.1" reads 10%.
    /// </summary>
    public override void OnBtnResearchTooltip(GameObject go, string title, RESEARCH_RESULT rResult, RESEARCH_RESULT rResult2)
    {
        Panel_ResearchTooltip component = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchTooltip")).GetComponent<Panel_ResearchTooltip>();
        string empty = string.Empty;
        if (rResult != RESEARCH_RESULT.__MAX__)
        {
            ResearchInfo resourceSearchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(rResult);
            if (resourceSearchInfo != null)
            {
                Table_Research tableResearch = SingleTon<DataManager>.Instance.GetTableResearch(resourceSearchInfo.ResearchKeyString);
                empty += Localization.Format("504", tableResearch.Research_Name, float.Parse(resourceSearchInfo.EffectValue, System.Globalization.CultureInfo.InvariantCulture) * 100f) + "%";
            }
        }
        if (rResult2 != RESEARCH_RESULT.__MAX__)
        {
            ResearchInfo resourceSearchInfo2 = SingleTon<DataManager>.Instance.GetResourceSearchInfo(rResult2);
            if (resourceSearchInfo2 != null)
            {
                Table_Research tableResearch2 = SingleTon<DataManager>.Instance.GetTableResearch(resourceSearchInfo2.ResearchKeyString);
                // The newline is added whenever the second effect exists, even if the first
                // produced no text.
                empty += "\n";
                empty += Localization.Format("504", tableResearch2.Research_Name, float.Parse(resourceSearchInfo2.EffectValue, System.Globalization.CultureInfo.InvariantCulture) * 100f) + "%";
            }
        }
        component.SetTooltip(title, empty, null);
    }
}
