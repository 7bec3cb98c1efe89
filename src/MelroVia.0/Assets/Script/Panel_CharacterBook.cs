/*
 * Shows the character collection book as three tabs. Two tabs list collection table entries
 * filtered by body type in a shared reusable grid, and the third lists troop categories whose
 * cells can claim a collection reward. Start loads the data, fills a delegate array indexed by
 * TABTYPE, builds the first tab and subscribes to events. A claim sends a request; RewardItemInfo
 * events gather items into _itemList until the response handler passes them to a reward popup.
 * Notice objects, indexed by the same TABTYPE values, follow red-dot state and are refreshed on
 * NotiReddot events.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Panel_CharacterBook : Panel_Base, EventSystem.Listener
{
    private delegate void ChangeTab();
    /// <summary>
    /// These values are also indices into _changeTabs and _goNotice and positions in _Tabs; TAB_MAX
    /// is the count, 3.
    /// </summary>
    public enum TABTYPE : byte
    {
        TAB_BIOROID = 0,
        TAB_AGSROBOT = 1,
        TAB_SQUADVIEW = 2,
        TAB_MAX,
    }

    /// <summary>
    /// There is one notice object per tab, indexed by TABTYPE; RefreshNotice writes indices 0 to 2,
    /// so the array needs at least three entries.
    /// </summary>
    [SerializeField]
    GameObject[] _goNotice;

    ChangeTab[] _changeTabs;
    /// <summary>
    /// Keys of the collected heroes; whether a key is in this list sets each cell's IsHave.
    /// </summary>
    List<string> _listCollectionHero = new List<string>();
    /// <summary>
    /// Cells are added in this dictionary's enumeration order, so its order is the order shown in
    /// both character tabs.
    /// </summary>
    Dictionary<string, Table_CharCollection> _dcCharCollection = new Dictionary<string, Table_CharCollection>();
    [SerializeField]
    UIReuseGrid _grid;
    [SerializeField]
    UIReuseScrollView _scrollView;
    [SerializeField]
    UILabel _lblChrCount;
    [SerializeField]
    UILabel _lblChrPersent;

    [SerializeField]
    UIToggle[] _toggelTab;
    [SerializeField]
    GameObject[] _Tabs;
    /// <summary>
    /// A separate grid used only by the squad view tab.
    /// </summary>
    [SerializeField]
    UIReuseGrid _reUseGrid;

    TABTYPE _eTabType = TABTYPE.TAB_BIOROID;

    /// <summary>
    /// Reward items gathered from RewardItemInfo events between a claim request and its response;
    /// it is emptied once the items are handed to the popup.
    /// </summary>
    List<ItemViewInfo> _itemList = new List<ItemViewInfo>();

    void Start()
    {
        base.Show(true, false, true);

        _listCollectionHero = SingleTon<DataManager>.Instance.GetCollectionHero();
        _dcCharCollection = SingleTon<DataManager>.Instance.GetTableCharCollectionSortNumber();

        // The cell factory must be set before any tab builder adds cells to _grid.
        _grid.InitData(() =>
                {
                    GameObject itemCell = GameObject.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterBook"));

                    return itemCell;
                });

        _changeTabs = new ChangeTab[(int)TABTYPE.TAB_MAX];
        _changeTabs[(byte)TABTYPE.TAB_BIOROID] = ChangeTabBioroid;
        _changeTabs[(byte)TABTYPE.TAB_AGSROBOT] = ChangeTabAgsRobot;
        _changeTabs[(byte)TABTYPE.TAB_SQUADVIEW] = ChangeTabSquadView;

        // Builds the default tab here because OnBtnClickTab only rebuilds when the tab changes, so
        // clicking the default tab would never build it.
        _changeTabs[(byte)_eTabType]();

        // The handler receives the response to the claim request sent from squad view cells.
        EventManager.StartListening(this, 75u, HandlePakcetCollectionReward);

        // Hides every notice first; RefreshNotice then sets the first three from DataManager.
        for (int i = 0; i < _goNotice.Length; ++i)
        {
            _goNotice[i].SetActive(false);
        }

        RefreshNotice();

        EventSystem.Handler.RegListner(this, EventSystem.eType.RewardItemInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.NotiReddot);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Unregisters both event sources so no callback reaches a destroyed panel.
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    void RefreshNotice()
    {
        if (SingleTon<DataManager>.Instance.IsNewReddotCollectionHeroType(ACTOR_BODY_TYPE.ANDROID))
        {
            _goNotice[(byte)TABTYPE.TAB_BIOROID].SetActive(true);
        }
        else _goNotice[(byte)TABTYPE.TAB_BIOROID].SetActive(false);

        if (SingleTon<DataManager>.Instance.IsNewReddotCollectionHeroType(ACTOR_BODY_TYPE.ROBOT))
        {
            _goNotice[(byte)TABTYPE.TAB_AGSROBOT].SetActive(true);
        }
        else _goNotice[(byte)TABTYPE.TAB_AGSROBOT].SetActive(false);

        if (SingleTon<DataManager>.Instance.IsNewReddotCollectionReward())
        {
            _goNotice[(byte)TABTYPE.TAB_SQUADVIEW].SetActive(true);
        }
        else _goNotice[(byte)TABTYPE.TAB_SQUADVIEW].SetActive(false);
    }

    /// <summary>
    /// Finds the clicked tab by matching its name against _Tabs and casts the index to TABTYPE, so
    /// _Tabs must follow the enum order. If no name matches, the tab stays the same and nothing is
    /// rebuilt.
    /// </summary>
    public void OnBtnClickTab(GameObject go)
    {
        TABTYPE oldTab = _eTabType;
        for (int i = 0; i < _Tabs.Length; ++i)
        {
            var tp = _Tabs[i];
            if (tp.name == go.name)
            {
                _eTabType = (TABTYPE)i;
                break;
            }
        }

        // Clicking the current tab again does nothing, which keeps its grid and scroll position.
        if (_eTabType != oldTab)
        {
            _changeTabs[(byte)_eTabType]();
        }
    }

    /// <summary>
    /// Sets the cell factory and rebuilds every squad view cell each time this tab is selected.
    /// </summary>
    void ChangeTabSquadView()
    {
        _reUseGrid.InitData(() =>
                {
                    GameObject itemCell = GameObject.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterBookTroops"));

                    return itemCell;
                });

        _reUseGrid.ClearItem(true);
        Dictionary<string, Table_CharCollection> dicTableCharColl = SingleTon<DataManager>.Instance.GetTableCharCollection();
        Dictionary<string, Table_TroopCategory> dicTableTC = SingleTon<DataManager>.Instance.GetTableTroopCategory();
        foreach (var troops in dicTableTC)
        {
            // Collects every collection entry whose Troop_Category equals this category's Key.
            // This scans the whole collection table once per category.
            List<Table_CharCollection> ltTable = dicTableCharColl.Where(w => w.Value.Troop_Category == troops.Value.Key).Select(s => s.Value).ToList();

            ItemCellCharacterBookTroops itemCell = new ItemCellCharacterBookTroops();
            itemCell.TablePC = ltTable;
            itemCell.TroopCategory = troops.Value;
            // If any inventory check returns true, the claim stops before anything is sent.
            // Otherwise it shows the wait message, which HandlePakcetCollectionReward hides.
            itemCell.callbackComplete = () =>
            {
                if (Common.IsCheckPcInven(this) ||
                    Common.IsCheckItemInven(this) ||
                    Common.IsCheckEtcItemInven(this))
                    return;
                ShowWaitMessage(true);
                // The request names the troop category by the Key of the item captured for this
                // cell.
                LO_ClientNetwork.C2WPacket.Send_C2W_COLLECTION_REWARD(SingleTon<DataManager>.Instance.AccessToken,
                    SingleTon<DataManager>.Instance.WID, troops.Value.Key);
            };
            _reUseGrid.AddItem(itemCell);
        }
        _reUseGrid.UpdateAllCellData();
    }

    /// <summary>
    /// Builds the AGS robot tab from entries with Char_BodyType 1. It mirrors ChangeTabBioroid, so
    /// both must be changed together.
    /// </summary>
    void ChangeTabAgsRobot()
    {
        bool IS_CLEAR = true;

        _grid.ClearItem(true);
        Dictionary<string, Table_CharCollection>.Enumerator dicIT = _dcCharCollection.GetEnumerator();

        // Counts all entries and all collected heroes, not only this tab's body type. The percent
        // is truncated by the int cast: 7 of 40 gives 17.5, shown as "(17%)".
        _lblChrCount.text = _listCollectionHero.Count + " / " + _dcCharCollection.Count;
        _lblChrPersent.text = "(" + (int)(((float)_listCollectionHero.Count / (float)_dcCharCollection.Count) * 100) + "%)";
        while (dicIT.MoveNext())
        {
            KeyValuePair<string, Table_CharCollection> obj = dicIT.Current;
            Table_CharCollection tablePC = dicIT.Current.Value;
            if (tablePC.Char_BodyType == 1) //ROBOT
            {
                var itemCell = new ItemCellCharacterBook();
                itemCell.TablePC = tablePC;
                itemCell.No = tablePC.Char_Number;
                itemCell.Number = string.Format("no. {0:000}", tablePC.Char_Number);
                itemCell.ClientPc = SingleTon<DataManager>.Instance.GetMyPCClient(tablePC.Char_Key);
                // True when the entry's key is in the collected list.
                itemCell.IsHave = _listCollectionHero.Contains(tablePC.Char_Key) == IS_CLEAR ? true : false;
                // tablePC and itemCell are declared inside the loop, so each callback opens the
                // detail panel, added as a child of this panel, for its own entry.
                itemCell.callbackfunc = () =>
                {
                    var detail = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBookDetail"))
                    .GetComponent<Panel_CharacterBookDetail>();
                    detail.SetBookDetailInfo(tablePC, itemCell.ClientPc, itemCell.Number, itemCell.No, itemCell.IsHave, true);
                };

                _grid.AddItem(itemCell);
            }
        }

        _grid.UpdateAllCellData();

        // Returns the scroll view to its start after the grid is refilled.
        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Builds the bioroid tab from entries with Char_BodyType 0; otherwise it is the same as
    /// ChangeTabAgsRobot.
    /// </summary>
    void ChangeTabBioroid()
    {
        bool IS_CLEAR = true;

        _grid.ClearItem(true);
        Dictionary<string, Table_CharCollection>.Enumerator dicIT = _dcCharCollection.GetEnumerator();

        _lblChrCount.text = _listCollectionHero.Count + " / " + _dcCharCollection.Count;
        _lblChrPersent.text = "(" + (int)(((float)_listCollectionHero.Count / (float)_dcCharCollection.Count) * 100) + "%)";
        while (dicIT.MoveNext())
        {
            KeyValuePair<string, Table_CharCollection> obj = dicIT.Current;
            Table_CharCollection tablePC = dicIT.Current.Value;
            if (tablePC.Char_BodyType == 0) //ANDROID
            {
                var itemCell = new ItemCellCharacterBook();
                itemCell.TablePC = tablePC;
                itemCell.No = tablePC.Char_Number;
                itemCell.Number = string.Format("no. {0:000}", tablePC.Char_Number);
                itemCell.ClientPc = SingleTon<DataManager>.Instance.GetMyPCClient(tablePC.Char_Key);
                itemCell.IsHave = _listCollectionHero.Contains(tablePC.Char_Key) == IS_CLEAR ? true : false;
                itemCell.callbackfunc = () =>
                {
                    var detail = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBookDetail"))
                    .GetComponent<Panel_CharacterBookDetail>();
                    detail.SetBookDetailInfo(tablePC, itemCell.ClientPc, itemCell.Number, itemCell.No, itemCell.IsHave, true);
                };

                _grid.AddItem(itemCell);
            }
        }

        _grid.UpdateAllCellData();

        _scrollView.ResetPosition();
    }

    /// <summary>
    /// Hides the wait message whatever the result. On ErrorCode 0 it fills a root-level reward
    /// popup with the items gathered in _itemList, then the packet's RewardInfo. On any other code
    /// _itemList is kept, so its items also appear in the next successful popup.
    /// </summary>
    private void HandlePakcetCollectionReward(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_COLLECTION_REWARD packet = obj as LO_ClientNetwork.W2C_COLLECTION_REWARD;

        ShowWaitMessage(false);

        if (packet.result.ErrorCode == 0)
        {
            var go = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_QuestCompleteReward"));
            var cmp = go.GetComponent<Panel_QuestCompleteReward>();

            foreach (ItemViewInfo viewInfo in _itemList)
            {
                cmp.AddItem(viewInfo);
            }
            _itemList.Clear();

            cmp.SetReward(packet.result.RewardInfo);

            // Redraws the squad view cells after a successful claim.
            _reUseGrid.UpdateAllCellData();
        }
    }

    /// <summary>
    /// RewardItemInfo messages add one entry to _itemList for the next reward popup; NotiReddot
    /// messages refresh the tab notices.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.RewardItemInfo:
                {
                    EventSystem.Msg.RewardItemInfo tMsg = msg as EventSystem.Msg.RewardItemInfo;

                    if (tMsg.item != null)
                    {
                        LO_ClientNetwork.ItemInfo data = tMsg.item;

                        // Stays empty when the item type is not one listed below or the table
                        // lookup returns null; the entry is still added with its amount.
                        string imgName = string.Empty;
                        // Chip, SP chip and sub-equipment items all take their image from the
                        // equipment table.
                        if (data.ItemType == (byte)ITEM_TYPE.CHIP ||
                            data.ItemType == (byte)ITEM_TYPE.SPCHIP ||
                            data.ItemType == (byte)ITEM_TYPE.SUBEQ)
                        {
                            Table_ItemEquip tableData = SingleTon<DataManager>.Instance.GetTableItemEquip(data.ItemKeyString);
                            if (tableData != null)
                            {
                                imgName = tableData.ImgName;
                            }
                        }
                        else if (data.ItemType == (byte)ITEM_TYPE.CONSUMABLE)
                        {
                            Table_ItemConsumable tableData = SingleTon<DataManager>.Instance.GetTableItemConsumable(data.ItemKeyString);
                            if (tableData != null)
                            {
                                imgName = tableData.ImgName;
                            }
                        }
                        else if (data.ItemType == (byte)ITEM_TYPE.MATERIAL)
                        {
                            Table_ItemMaterial tableData = SingleTon<DataManager>.Instance.GetTableItemMatrial(data.ItemKeyString);
                            if (tableData != null)
                            {
                                imgName = tableData.ImgName;
                            }
                        }
                        _itemList.Add(new ItemViewInfo(imgName, tMsg.Amount, false));
                    }
                    break;
                }
            case EventSystem.eType.NotiReddot:
                {
                    RefreshNotice();
                    break;
                }
        }
    }
}
