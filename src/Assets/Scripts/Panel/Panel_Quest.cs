/*
 * Shows the quest list for one period tab (day, week, month, achievement or research), lets the
 * player claim one or all completed rewards, and opens a reward panel when the server confirms.
 * Each tab function loads that type's quests from DataManager and hands them to ReplaceQuest,
 * which sorts, filters and rebuilds the reusable grid, then updates the progress label and bar.
 * Claim buttons send a request and show a wait message; the response handlers hide it. On success
 * they pass the items gathered from RewardItemInfo events to a new Panel_QuestCompleteReward,
 * clear that list and rerun the current tab so the list reflects the new statuses.
 */
using System;
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_Quest : Panel_Base, EventSystem.Listener
{
    
    /// <summary>
    /// Red-dot markers indexed by tab: 0 day, 1 week, 2 month, 3 achievement; research has no
    /// entry.
    /// </summary>
    [SerializeField] GameObject[] _goNotice;
    /// <summary>
    /// The numeric values double as indexes into _changeTabs and _Tabs, so those arrays must keep
    /// this order.
    /// </summary>
    public enum TABTYPE : byte
    {
        TAB_TODAY = 0, TAB_WEEKLY = 1, TAB_MONTHLY = 2, TAB_ACHIEVEMENT = 3, TAB_RESEARCH = 4, TAB_MAX = 5,
    }

    delegate void ChangeTab();

    /// <summary>
    /// Filled in Start in TABTYPE order, so _changeTabs[(byte)_eTabType] runs the loader for the
    /// active tab.
    /// </summary>
    ChangeTab[] _changeTabs;

    List<ClientQuestInfo> _listCurQuestInfo = new List<ClientQuestInfo>();
    /// <summary>
    /// Reward items reported through RewardItemInfo events, held until a reward response arrives
    /// and then moved into the reward panel.
    /// </summary>
    List<ItemViewInfo> _itemList = new List<ItemViewInfo>();

    [SerializeField] UIReuseGrid _grid;
    [SerializeField] UIReuseScrollView _scrollView;
    [SerializeField] UIToggle[] _toggelTab;
    [SerializeField] GameObject[] _Tabs;
    
    [SerializeField] UILabel _lblQuestState;
		
    [SerializeField] UIToggle toggleQuestView;
    /// <summary>
    /// When false, quests with status 2, which the progress label counts as complete, are left out
    /// of the grid.
    /// </summary>
    bool _allQuestView = false;

    [SerializeField] GameObject _goRewardGetAll;

    [SerializeField] GameObject _goEmpty;

    [SerializeField] UIProgressBar _bar;

    /// <summary>
    /// Category filter chosen from the popup list: 0 shows every category, any other value n keeps
    /// only quests whose QuestCategory is n - 1.
    /// </summary>
    int _Menu;
    /// <summary>
    /// Set by a successful reward response so the next ReplaceQuest keeps the scroll position
    /// instead of jumping back to the top; ReplaceQuest clears it again.
    /// </summary>
    bool _isReward;

    private void Start()
    {
        AddResources(false);
        Show(true);

        // The grid must have its cell factory before the first tab function below adds items; each
        // cell is a fresh copy of the UIQuest prefab.
        _grid.InitData(() =>
            {
                GameObject obj = (GameObject) UnityEngine.Object.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIQuest"));
                return obj;
            });

        _changeTabs = new ChangeTab[] 
        {
            ChangeTabToday,
            ChangeTabWeekly,
            ChangeTabMonthly,
            ChageTabAchievement,
            ChageTabResearch
        };

			

        // Loads the default tab, which is TAB_TODAY unless _eTabType was changed before Start ran.
        _changeTabs[((byte)_eTabType)]();


        EventManager.StartListening(this, (uint)C2W.C2W_QUEST_REWARD, HandlePakcetQuestReward);
        EventManager.StartListening(this, (uint)C2W.C2W_QUEST_REWARD_ALL, HandlePakcetQuestRewardAll);
			
			
        // Hides every marker first, then turns on only those whose quest type reports a red dot.
        foreach (var s in _goNotice)
            s.SetActive(false);
        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.DAY))
            _goNotice[0].SetActive(true);
			
        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.WEEK))
            _goNotice[1].SetActive(true);
			
        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.MONTH))
            _goNotice[2].SetActive(true);
			
        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.ACHIEVEMENT))
            _goNotice[3].SetActive(true);

        EventSystem.Handler.RegListner(this, EventSystem.eType.RewardItemInfo);
    }

    /// <summary>
    /// Unregisters from both the packet events and the EventSystem, so no handler runs on a
    /// destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    /// <summary>
    /// Handles the claim-all response; the wait message is hidden even on an error code, while
    /// nonzero codes change nothing else.
    /// </summary>
    private void HandlePakcetQuestRewardAll(WebResponseState obj)
    {
        ShowWaitMessage(false);

        W2C_QUEST_REWARD_ALL res = obj as W2C_QUEST_REWARD_ALL;
        if (res.result.ErrorCode == 0)
        {
            _isReward = true;

            GameObject rewardObj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_QuestCompleteReward"));
            Panel_QuestCompleteReward rewardPanel = rewardObj.GetComponent<Panel_QuestCompleteReward>();

            foreach(ItemViewInfo info in _itemList)
            {
                rewardPanel.AddItem(info);
            }
            _itemList.Clear();

            rewardPanel.SetReward(res.result.RewardInfo);
            
            // Reloads the current tab so the claimed quests show their new status; _isReward keeps
            // the scroll position.
            _changeTabs[((byte)_eTabType)]();

            EventSystem.Handler.Broadcast(new EventSystem.Msg.NotiReddot());
        }
    }

    /// <summary>
    /// Same flow as the claim-all handler, but for a single quest claim.
    /// </summary>
    private void HandlePakcetQuestReward(WebResponseState obj)
    {
        ShowWaitMessage(false);

        W2C_QUEST_REWARD res = obj as W2C_QUEST_REWARD;
        if (res.result.ErrorCode == 0)
        {
            _isReward = true;
            
            GameObject rewardObj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_QuestCompleteReward"));
            Panel_QuestCompleteReward rewardPanel = rewardObj.GetComponent<Panel_QuestCompleteReward>();

            foreach (ItemViewInfo info in _itemList)
            {
                rewardPanel.AddItem(info);
            }
            _itemList.Clear();

            rewardPanel.SetReward(res.result.RewardInfo);

            _changeTabs[((byte)_eTabType)]();
            
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NotiReddot());
        }
    }

    /// <summary>
    /// Finds the clicked tab by comparing GameObject names with _Tabs; the index i becomes the
    /// TABTYPE, so _Tabs must follow the enum order. If no name matches or the tab is already
    /// active, nothing is reloaded.
    /// </summary>
    public void OnBtnClickTab(GameObject go)
    {
        TABTYPE before = _eTabType;
        for(int i = 0; i < _Tabs.Length; i++)
        {
            GameObject t = _Tabs[i];
            if (t.name == go.name)
            {
                _eTabType = (TABTYPE) ((byte) i);
                break;
            }
        }

        if (_eTabType != before)
        {
            _changeTabs[((byte)_eTabType)]();
        }
    }
		

    void ChageTabResearch()
    {
        _eCurQuestType = QUEST_TYPE.RESEARCH;
        //초기화
        _listCurQuestInfo = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.RESEARCH);
        ReplaceQuest(_listCurQuestInfo);
    }
			

    /// <summary>
    /// Each tab loader records the QUEST_TYPE used later by claim-all and the red-dot check,
    /// reloads the list and refreshes that tab's marker.
    /// </summary>
    void ChageTabAchievement()
    {
        _eCurQuestType = QUEST_TYPE.ACHIEVEMENT;
        //초기화
        _listCurQuestInfo = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.ACHIEVEMENT);
        ReplaceQuest(_listCurQuestInfo);

        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.ACHIEVEMENT))
            _goNotice[3].SetActive(true);
        else
            _goNotice[3].SetActive(false);
    }

    void ChangeTabMonthly()
    {
        _eCurQuestType = QUEST_TYPE.MONTH;
        //초기화
        _listCurQuestInfo = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.MONTH);
        ReplaceQuest(_listCurQuestInfo);
        _goNotice[2].SetActive(false);
        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.MONTH))
            _goNotice[2].SetActive(true);
        else
            _goNotice[2].SetActive(false);
    }

    void ChangeTabWeekly()
    {
        _eCurQuestType = QUEST_TYPE.WEEK;
        //초기화
        _listCurQuestInfo = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.WEEK);
        ReplaceQuest(_listCurQuestInfo);

        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.WEEK))
            _goNotice[1].SetActive(true);
        else
            _goNotice[1].SetActive(false);
    }

    void ChangeTabToday()
    {
        _eCurQuestType = QUEST_TYPE.DAY;        
        _listCurQuestInfo = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.DAY);
        ReplaceQuest(_listCurQuestInfo);

        if (SingleTon<DataManager>.Instance.IsReddotQuestCompelte(QUEST_TYPE.DAY))
            _goNotice[0].SetActive(true);
        else
            _goNotice[0].SetActive(false);
    }

    /// <summary>
    /// Rebuilds the grid from questInfo. Note that it sorts the caller's list in place.
    /// </summary>
    void ReplaceQuest(List<ClientQuestInfo> questInfo)
    {
        _grid.ClearItem(true);
        // The claim-all button appears only while the current quest type has a red dot.
        _goRewardGetAll.SetActive(SingleTon<DataManager>.Instance.IsReddotQuestCompelte(_eCurQuestType));
        // Stays visible unless at least one quest passes the filters below.
        _goEmpty.SetActive(true);
			
        // Orders by Status descending, then by QuestSortIndex parsed as an integer ascending. A
        // sort index that does not parse counts as 0, so "5" comes after an unparsable one at the
        // same status.
        questInfo.Sort((a, b) =>
            {
                if (a.Status > b.Status)
                    return -1;
                else if (a.Status < b.Status)
                    return 1;
                else
                {
                    int aNumber = 0;
                    int bNumber = 0;

                    int.TryParse(a.TableQuest.QuestSortIndex, out aNumber);
                    int.TryParse(b.TableQuest.QuestSortIndex, out bNumber);

                    return aNumber.CompareTo(bNumber);
                }
            });
			
        for (int i = 0; i < questInfo.Count; i++)
        {
            ClientQuestInfo quest = questInfo[i];
				
            if (_allQuestView == false && quest.Status == 2)
                continue;
				
            if (_Menu != 0 && _Menu - 1 != (int) quest.QuestCategory)
                continue;
				
            _goEmpty.SetActive(false);
            ItemCellQuest cell = new ItemCellQuest();
            cell.QuestInfo = quest;
            cell.tQuest = SingleTon<DataManager>.Instance.GetTableQuest(quest.QuestKeyString);
            // The closure captures this quest, so each cell claims its own UID. The request is not
            // sent if any of the three inventory checks returns true.
            cell.callbackfunc = () =>
                {
                    if(Common.IsCheckPcInven(this) == true
                        || Common.IsCheckItemInven(this) == true
                        || Common.IsCheckEtcItemInven(this) == true)
                    {
                        return;
                    }
                        		         
                    ShowWaitMessage(true);
                    C2WPacket.Send_C2W_QUEST_REWARD(
                        SingleTon<DataManager>.Instance.AccessToken,
                        SingleTon<DataManager>.Instance.WID,
                        quest.UID
                    );
                };
            _grid.AddItem(cell, false);
        }
			
        _grid.UpdateAllCellData();
        // A normal reload scrolls back to the top, while a reload right after a reward keeps the
        // view where it was.
        if(_isReward == false)
		_scrollView.ResetPosition();
        else
            _scrollView.Restriction(null);
        _isReward = false;

        // Counts over the whole questInfo list, not only the quests shown. For example, 3 complete
        // out of 8 gives "3 / 8" and a bar at 0.375; an empty list gives "0 / 0" and 0.
        int completeQuest = questInfo.FindAll(q => q.Status == 2).Count;
        _lblQuestState.text = $"{completeQuest} / {questInfo.Count}";
        _bar.Set(questInfo.Count > 0 ? (float)completeQuest / (float)questInfo.Count : 0f, true);
    }		

    /// <summary>
    /// Flips whether completed quests are shown and rebuilds with the current category filter.
    /// </summary>
    public void OnBtnQuestAllView()
    {
        _allQuestView = !_allQuestView;
        SwitchMenu(_Menu);
    }

    /// <summary>
    /// Claims every reward for the current quest type, subject to the same inventory checks as a
    /// single claim; the result arrives in HandlePakcetQuestRewardAll.
    /// </summary>
    public void OnBtnAllRewardGet()
    {
        if(Common.IsCheckPcInven(this) == true
            || Common.IsCheckItemInven(this) == true
            || Common.IsCheckEtcItemInven(this) == true)
        {
            return;
        }
        
        ShowWaitMessage(true);
        C2WPacket.Send_C2W_QUEST_REWARD_ALL(
            SingleTon<DataManager>.Instance.AccessToken,
            SingleTon<DataManager>.Instance.WID,
            (byte) _eCurQuestType
        );
    }

    /// <summary>
    /// Only reacts when a popup list raised the event and a valid index (0 or more) was selected.
    /// </summary>
    public void OnBtnMenu()
    {
        if(UIPopupList.current != null)
        {
            int idx = UIPopupList.current.Index;
            if(idx >= 0)
            {
                SwitchMenu(idx);
            }
        }
    }

    /// <summary>
    /// Stores the menu index, which ReplaceQuest also applies as a category filter, then rebuilds
    /// from the current tab's list.
    /// </summary>
    private void SwitchMenu(int idx)
    {
        _Menu = idx;
        switch (idx)
        {
        case 0:
            ReplaceQuest(_listCurQuestInfo);
            break;
        default:
            ReplaceQuest(_listCurQuestInfo.FindAll(q => q.QuestCategory == (byte)idx - 1));
            break;
        }
    }

    public override void OnBack()
    {
        base.OnBack();
    }

    private TABTYPE _eTabType = TABTYPE.TAB_TODAY;
    private QUEST_TYPE _eCurQuestType = QUEST_TYPE.DAY;

    /// <summary>
    /// Turns each reward item event into an image name and amount. The equipment, consumable and
    /// material tables are checked by item type; other types, or a missing row, leave the name
    /// empty but still add the entry.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.RewardItemInfo:
                {
                    var rewards = msg as EventSystem.Msg.RewardItemInfo;
                    if(rewards.item != null)
                    {
                        ItemInfo item = rewards.item;
                        string imgName = string.Empty;
                        //장비
                        if (item.ItemType == (int)ITEM_TYPE.CHIP || item.ItemType == (int)ITEM_TYPE.SPCHIP || item.ItemType == (int)ITEM_TYPE.SUBEQ)
                        {
                            var tbItem = SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString);
                            if (tbItem != null)
                                imgName = tbItem.ImgName;
                        }
                        //소비
                        else if (item.ItemType == (int)ITEM_TYPE.CONSUMABLE)
                        {
                            var tbItem = SingleTon<DataManager>.Instance.GetTableItemConsumable(item.ItemKeyString);
                            if (tbItem != null)
                                imgName = tbItem.ImgName;
                        }
                        //재료
                        else if (item.ItemType == (int)ITEM_TYPE.MATERIAL)
                        {
                            var tbItem = SingleTon<DataManager>.Instance.GetTableItemMatrial(item.ItemKeyString);
                            if (tbItem != null)
                                imgName = tbItem.ImgName;
                        }
                        _itemList.Add(new ItemViewInfo(imgName, rewards.Amount));
                    }
                    break;
                }
        }
    }
}

/// <summary>
/// Holds one reward entry: image name, amount and whether it is a PC.
/// </summary>
public class ItemViewInfo
{
    public ItemViewInfo(string itemName, int itemCount, bool isPC = false)
    {
        this.itemName = itemName;
        this.itemCount = itemCount;
        this.isPC = isPC;
    }

    public string itemName { get; set; }
    public int itemCount { get; set; }
    public bool isPC { get; set; }
}
