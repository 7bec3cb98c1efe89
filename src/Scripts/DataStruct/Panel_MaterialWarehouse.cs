/*
 * Shows the player's consumable items in a reusable grid split into three tabs, with a detail area
 * for the picked item. Start builds the tab dispatch table, fills the grid for the current tab and
 * subscribes to the remove-consumable reply, and OnDestroy unsubscribes. RefreshData rebuilds the
 * cell list and gives each cell a callback that moves the selection, fills a preview created on
 * demand under _goSelect and sets the name and description labels. The reply handler finds the
 * cell by serial number, updates its stack count, and either redraws the cell or removes it when
 * the count reaches zero.
 */
using EventSystem.Msg;
using System.Collections.Generic;
using UnityEngine;

public class Panel_MaterialWarehouse : Panel_Base
{
    private delegate void ChangeTab();
    /// <summary>
    /// Values double as indexes into _changeTabs and _Tabs, and TAB_MAX sizes the dispatch array,
    /// so a new tab must go before TAB_MAX and be given a handler in Start.
    /// </summary>
    public enum TABTYPE
    {
        TAB_ENCHANT_CREATE = 0,
        TAB_ROBOT = 1,
        TAB_GIFT = 2,
        TAB_MAX = 3,
    }

    /// <summary>
    /// One handler per tab, indexed by TABTYPE, so switching tabs is a single array call rather
    /// than a switch.
    /// </summary>
    private ChangeTab[] _changeTabs;
    [SerializeField]
    GameObject[] _Tabs;
    [SerializeField]
    UIToggle[] _toggleTab;

    [SerializeField]
    UIReuseGrid _reGrid;

    [SerializeField]
    UILabel _lblCash;

    /// <summary>
    /// Mirrors the cells handed to the grid so the network reply can find a cell by item serial
    /// number.
    /// </summary>
    List<ItemCellMaterialData> _listCellData = new List<ItemCellMaterialData>();

    [SerializeField]
    UILabel _lblItemName;
    [SerializeField]
    UILabel _lblItemDesc;

    [SerializeField]
    GameObject _goSelect;

    /// <summary>
    /// Preview widget built on the first click and destroyed whenever the grid is rebuilt or its
    /// item runs out.
    /// </summary>
    UIMaterialWarehouse _uiSelect;
    /// <summary>
    /// Grid widget clicked last; it is kept so its highlight can be hidden when another cell is
    /// clicked.
    /// </summary>
    UIMaterialWarehouse _uiOldSelect;
    /// <summary>
    /// Data of the selected cell; a null value means nothing is selected, and the wastebasket
    /// button then does nothing.
    /// </summary>
    ItemCellMaterialData _oldSelect;
    /// <summary>
    /// Starts at its default value 0, so the first fill in Start uses TAB_ENCHANT_CREATE.
    /// </summary>
    TABTYPE _eTabType;

    void Start()
    {
        Show(true, false, true);
        AddResources();

        KeyListener.GetClass().AddPopupObj(base.gameObject);

        // The grid must have its cell factory before RefreshData adds items to it.
        _reGrid.InitData(() => {
            var go = GameObject.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMaterialWarehouse"));
            return go;
        });

        // The table has to be filled before the call below indexes into it with the current tab.
        _changeTabs = new ChangeTab[(int)TABTYPE.TAB_MAX];
        _changeTabs[(int)TABTYPE.TAB_ENCHANT_CREATE] = ChangeTabEnchantCreate;
        _changeTabs[(int)TABTYPE.TAB_ROBOT] = ChangeTabRobot;
        _changeTabs[(int)TABTYPE.TAB_GIFT] = ChangeTabGift;

        _changeTabs[(int)_eTabType]();

        _lblItemName.text = string.Empty;
        _lblItemDesc.text = string.Empty;

        SetItemCount();

        // Registered last, after the grid is filled, and removed in OnDestroy by
        // StopListening(this).
        EventManager.StartListening(this, (uint)LO_ClientNetwork.WebEventKeys.C2W_REMOVE_CONSUMABLE_ITEM, HandlePakcetRemoveConsumableItem);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    void ChangeTabGift()
    {
        RefreshData();
    }

    void ChangeTabRobot()
    {
        RefreshData();
    }

    void ChangeTabEnchantCreate()
    {
        RefreshData();
    }

    void SetItemCount()
    {
        var go = SingleTon<DataManager>.Instance.GetItemEtcStackCount();
        // Writes stack count over inventory capacity, for example "12 / 200".
        _lblCash.text = go.ToString() + " / " + SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_ETC);
    }

    /// <summary>
    /// The index of the first entry in _Tabs whose name matches the clicked object becomes the new
    /// tab, so the order of _Tabs must follow TABTYPE. If nothing matches, or the same tab is
    /// clicked again, the tab stays as it was and the grid is not rebuilt.
    /// </summary>
    public void OnBtnClickTab(GameObject go)
    {
        var oldTabType = _eTabType;

        for (int i = 0; i < _Tabs.Length; i++)
        {
            var tab = _Tabs[i];
            if (tab.name == go.name)
            {
                _eTabType = (TABTYPE)i;
                break;
            }
        }

        if (_eTabType != oldTabType)
        {
            _changeTabs[(int)_eTabType]();
        }
    }

    /// <summary>
    /// Rebuilds the grid from the data manager for the current tab and drops any selection. The
    /// enchant and robot tabs both show non-gift consumables, and only the gift tab shows a
    /// different list.
    /// </summary>
    public void RefreshData()
    {
        _reGrid.ClearItem(false);
        _reGrid.ActiveInit();

        List<ClientItemInfo> listItemInfo = null;
        if (_eTabType == TABTYPE.TAB_ENCHANT_CREATE)
        {
            listItemInfo = SingleTon<DataManager>.Instance.GetItemConsumableNotGift();
        }
        else if (_eTabType == TABTYPE.TAB_ROBOT)
        {
            listItemInfo = SingleTon<DataManager>.Instance.GetItemConsumableNotGift();
        }
        else
        {
            listItemInfo = SingleTon<DataManager>.Instance.GetItemConsumableGift();
        }

        // The old selection refers to cells that are about to be cleared, so it is reset and the
        // preview is destroyed.
        _uiOldSelect = null;
        _oldSelect = null;
        if (_uiSelect != null)
        {
            GameObject.Destroy(_uiSelect.gameObject);
        }
        _uiSelect = null;
        _listCellData.Clear();
        for (int i = 0; i < listItemInfo.Count; i++)
        {
            LO_ClientNetwork.ItemInfo itemInfo = listItemInfo[i];

            ItemCellMaterialData cell = new ItemCellMaterialData();
            cell.ItemInfo = itemInfo;
            cell.TabelItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(itemInfo.ItemKeyString);

            _reGrid.AddItem(cell, false);
            // The closure captures this iteration's cell and itemInfo, so each cell's click fills
            // the preview with its own item.
            cell.callback = delegate (UIMaterialWarehouse s)
            {
                if (_uiSelect == null)
                {
                    _uiSelect = NGUITools.AddChild(_goSelect, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMaterialWarehouse")).GetComponent<UIMaterialWarehouse>();
                }

                _uiSelect.SetData(cell.TabelItemConsumable, itemInfo);
                if (_oldSelect != null)
                {
                    _oldSelect.IsSelect = false;
                }
                cell.IsSelect = true;
                _oldSelect = cell;
                _lblItemName.text = cell.TabelItemConsumable.ItemName;
                _lblItemDesc.text = cell.TabelItemConsumable.ItemDesc;
                if (_uiOldSelect != null)
                {
                    _uiOldSelect.HideSelect();
                }
                // The highlight is cleared on the previous widget and the clicked widget is
                // remembered, so only one cell looks selected at a time.
                _uiOldSelect = s;
            };
            _listCellData.Add(cell);
        }
        _reGrid.UpdateAllCellData();
    }

    public void OnBtnWastebasket()
    {
        // Only shows the wait message, and only while a cell is selected. The message is hidden
        // again when the remove reply arrives.
        if(_oldSelect != null)
            ShowWaitMessage(true, false);
    }

    /// <summary>
    /// Handles the reply to a consumable removal. The wait message is always hidden, but the list
    /// changes only when ErrorCode is 0.
    /// </summary>
    void HandlePakcetRemoveConsumableItem(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_REMOVE_CONSUMABLE_ITEM res = obj as LO_ClientNetwork.W2C_REMOVE_CONSUMABLE_ITEM;

        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        if (res.result.ErrorCode == 0)
        {
            var f = _listCellData.Find(p => p.ItemInfo.ItemSN.Equals(res.result.ItemSN));
            if (f != null)
            {
                f.ItemInfo.StackCount = res.result.StackCount;
                // The preview is refreshed only when it shows the same serial number, so an
                // unrelated preview keeps its contents.
                if (_uiSelect != null && _uiSelect.GetItemInfo() != null)
                {
                    if (_uiSelect.GetItemInfo().ItemSN.Equals(res.result.ItemSN))
                    {
                        _uiSelect.SetData(f.TabelItemConsumable, f.ItemInfo);
                    }
                }
            }

            // A count of zero removes the cell from the grid and clears the preview if it showed
            // that item. Any other count only redraws the cell at its grid index.
            if (res.result.StackCount == 0)
            {
                _reGrid.RemoveItem(f, true);
                if (_uiSelect != null && _uiSelect.GetItemInfo() != null)
                {
                    if (_uiSelect.GetItemInfo().ItemSN.Equals(res.result.ItemSN))
                    {
                        GameObject.Destroy(_uiSelect.gameObject);
                        _uiSelect = null;

                        _lblItemName.text = string.Empty;
                        _lblItemDesc.text = string.Empty;
                    }
                }
            }
            else
            {
                _reGrid.UpdateCellData(f.Index);
            }

            // Recounted after every successful removal, because the capacity label depends on the
            // stack totals.
            SetItemCount();
        }
    }
}
