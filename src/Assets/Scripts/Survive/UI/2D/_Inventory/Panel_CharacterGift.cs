/*
 * Popup listing the player's consumable gift items in a reusable grid. Start builds one cell-data
 * entry per gift and wires two actions into each: select passes the item to the callback given by
 * SetSelectCallback and closes the panel, and info fills the detail overlay. Opening the panel
 * clears the new-gift red dot; destroying it during play also clears the new-gift item marks in
 * DataManager.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Panel_CharacterGift : Panel_Base
{
    [SerializeField]
    private UIReuseGrid _reGrid;

    [SerializeField]
    private UILabel _lblName;

    [SerializeField]
    private UISprite _sprIcon;

    [SerializeField]
    private UILabel _lblDesc;

    [SerializeField]
    private GameObject _goSelect;

    List<ClientItemInfo> _listGift = new List<ClientItemInfo>();

    public override void Start()
    {
        Show();
        // Registered with KeyListener as a popup so key handling can reach this panel.
        KeyListener.GetClass().AddPopupObj(this.gameObject);
        _listGift = SingleTon<DataManager>.Instance.GetItemConsumableGift();
        // The grid calls this factory to make cell objects from the UICharacterGift prefab.
        _reGrid.InitData(() =>
        {
            GameObject data = (GameObject)UnityEngine.Object.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterGift"));
            return data;
        });

        for (int i = 0; i < _listGift.Count; i++)
        {
            ItemInfo itemInfo = _listGift[i];
            ItemCellCharacterGift item = new ItemCellCharacterGift();
            item.ItemInfo = itemInfo;
            item.TabelItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(itemInfo.ItemKeyString);
            item.callbackSelect = (t) =>
                {
                    // callbackSelect is called without a null check, so SetSelectCallback must be
                    // called before any gift is selected.
                    callbackSelect(t.ItemInfo);
                    OnBack();
                };

            item.callbackInfo = (t) =>
                {
                    _goSelect.SetActive(true);
                    _sprIcon.spriteName = t.TableItemConsumable.ImgName;
                    _lblDesc.text = t.TableItemConsumable.ItemDesc;
                    _lblName.text = t.TableItemConsumable.ItemName;
                };

            // Cells are added without a refresh and then refreshed once together after the loop.
            _reGrid.AddItem(item, false);
        }

        _reGrid.UpdateAllCellData();
        SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_GIFT] = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Skipped outside play mode, so an editor-time destroy does not call into DataManager.
        if (Application.isPlaying)
        {
            SingleTon<DataManager>.Instance.RemoveNewGiftItme();
        }
    }

    /// <summary>
    /// Hides only the detail overlay; the panel stays open.
    /// </summary>
    public void OnBtnSelectClose()
    {
        _goSelect.SetActive(false);
    }

    Action<ItemInfo> callbackSelect;
    public void SetSelectCallback(Action<ItemInfo> callbackSelect)
    {
        this.callbackSelect = callbackSelect;   
    }
}
