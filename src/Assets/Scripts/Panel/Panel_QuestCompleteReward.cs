/*
 * Shows the result of a quest claim: three resource labels plus a table of other rewards whose
 * entries are merged by image name. Panel_Quest creates the panel, calls AddItem for each
 * collected item, then calls SetReward once. SetReward adds experience, cash, PC and
 * inventory-extension entries and then builds the table through ViewList. Since ViewList creates
 * child objects for the whole list each time it runs, items added after SetReward would not
 * appear.
 */
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_QuestCompleteReward : Panel_Base {
    [SerializeField] UILabel _lblMetal;
    [SerializeField] UILabel _lblNutrient;
    [SerializeField] UILabel _lblPower;
    [SerializeField] UITable _tableEtc;
    [SerializeField] GameObject _goNoEtc;

    /// <summary>
    /// Combined rewards keyed by itemName; each distinct name becomes one row in _tableEtc.
    /// </summary>
    List<ItemViewInfo> _itemList = new List<ItemViewInfo>();

	void Start () {
        Show(true);

        // Registers the panel as a popup with KeyListener.
        KeyListener.GetClass().AddPopupObj(this.gameObject);
    }

    public override void OnBack()
    {
        base.OnBack();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);
    }

    /// <summary>
    /// Adds to the count of an entry with the same name, or stores a copy otherwise. The copy does
    /// not carry viewInfo.isPC, so it is always false.
    /// </summary>
    public void AddItem(ItemViewInfo viewInfo)
    {
        bool add = true;
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_itemList[i].itemName == viewInfo.itemName)
            {
                _itemList[i].itemCount += viewInfo.itemCount;
                add = false;
                break;
            }
        }

        if (add)
        {
            _itemList.Add(new ItemViewInfo(viewInfo.itemName, viewInfo.itemCount));
        }
    }

    /// <summary>
    /// An existing entry with this name grows by 1 whatever setCount is; a new one starts at
    /// setCount, or at 1 when setCount is 0. For example, AddList("x", 500) followed by
    /// AddList("x", 500) leaves 501.
    /// </summary>
    public void AddList(string itemName, int setCount = 0, bool isPC = false)
    {
        bool add = true;
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_itemList[i].itemName == itemName)
            {
                _itemList[i].itemCount += 1;
                add = false;
                break;
            }
        }

        int count = 1;

        if (setCount != 0)
        {
            count = setCount;
        }

        if (add)
        {
            _itemList.Add(new ItemViewInfo(itemName, count, isPC));
        }
    }

    public void SetReward(WebGiveRewardInfo giveReward)
    {
        // Each resource label shows the comma-formatted amount when it is positive and "0"
        // otherwise.
        _lblMetal.text = giveReward.AddMetal > 0 ? Common.ConvertCommaNumber(giveReward.AddMetal) : "0";
        _lblNutrient.text = giveReward.AddNutrient   > 0 ? Common.ConvertCommaNumber(giveReward.AddNutrient) : "0";
        _lblPower.text = giveReward.AddPower  > 0 ? Common.ConvertCommaNumber(giveReward.AddPower) : "0";


        if (giveReward.AddAccountExp != 0)
        {
            // Experience and cash amounts are cast to int before becoming the entry count.
            AddList(GlobalDefines.Const.ACCOUNT_EXP_IMG_NAME, (int) giveReward.AddAccountExp);
        }
        if (giveReward.AddCash != 0)
        {
            AddList(GlobalDefines.Const.CASH_REWARD_ICON_NAME, (int) giveReward.AddCash);
        }
        if(giveReward.PCRewardList != null)
        {
            for(int i = 0; i < giveReward.PCRewardList.Count; i++)
            {
                PCInfo pcInfo = giveReward.PCRewardList[i];
                // Each PC adds its inventory icon marked as a PC; repeats of the same icon add 1
                // each.
                AddList(Common.GetTablePC(pcInfo).PCInvenIconID, isPC: true);
            }
        }
        if(giveReward.InvenExtendList != null)
        {
            for(int i = 0; i < giveReward.InvenExtendList.Count; i++)
            {
                InvenExtendInfo extendRewards = giveReward.InvenExtendList[i];
                string itemKey = string.Empty;
                // Maps the extension's inventory type to a consumable item key whose image stands
                // for it. Type 3 looks its key up by sub-type, and type 1 or an unknown type sets
                // no key.
                switch (extendRewards.InvenType)
                {
                    case 0:
                        itemKey = "Consumable_PCInvenExt";
                        break;
                    case 1:
                        break;
                    case 2:
                        itemKey = "Consumable_EquipInvenExt";
                        break;
                    case 3:
                        itemKey = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_OPENSLOT).Key;
                        break;
                    case 4:
                        itemKey = "Consumable_PCMakingExt";
                        break;
                    case 5:
                        itemKey = "Consumable_EquipMakingExt";
                        break;
                    case 6:
                        itemKey = "Consumable_SquadExt";
                        break;
                    default:
                        break;
                }
                // An entry is added only when the consumable table returns a row for the key.
                var tbItem = SingleTon<DataManager>.Instance.GetTableItemConsumable(itemKey);
                if (tbItem != null)
                    AddList(tbItem.ImgName);
            }
        }

        ViewList();
    }

    void ViewList()
    {
        for(int i = 0; i < _itemList.Count; i++)
        {
            // Creates one UIQuestCompleteReward row under the table for each merged entry.
            GameObject child = NGUITools.AddChild(_tableEtc.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIQuestCompleteReward"));
            UIQuestReward questReward = child.GetComponent<UIQuestReward>();
            ItemViewInfo viewInfo = _itemList[i];
			questReward.SetQuestRewardInfo(viewInfo.itemName, viewInfo.itemCount, viewInfo.isPC);
        }
        _tableEtc.Reposition2();
        _tableEtc.repositionNow = true;
        // Shows the placeholder when no rewards other than the three resources were added.
        _goNoEtc.SetActive(_itemList.Count == 0);
    }
}
