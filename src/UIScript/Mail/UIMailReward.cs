/*
 * Displays one mail reward in one of three groups: a character, an equipment item or a generic
 * item. Each setter looks up the display row, fills the matching sprite and labels, and activates
 * that group's GameObject. None of the setters deactivates a group. The equipment and item setters
 * activate their group only when the lookup succeeds, while SetPc activates its group even without
 * a table row. Cash reuses the item group with a constant icon and name.
 */
using UnityEngine;

public class UIMailReward : MonoBehaviour
{
    [SerializeField]
    private GameObject _goPc;
    [SerializeField]
    private GameObject _goEquip;
    [SerializeField]
    private GameObject _goItem;
    [SerializeField]
    private UISprite _sprPc;
    [SerializeField]
    private UILabel _lblPcName;
    [SerializeField]
    private UISprite _sprEquip;
    [SerializeField]
    private UILabel _lblEquipName;
    [SerializeField]
    private UISprite _sprItem;
    [SerializeField]
    private UILabel _lblItemName;
    [SerializeField]
    private UILabel _lblItemAmount;
    [SerializeField]
    private UILabel _lblEquipAmount;

    public void SetEquip(LO_ClientNetwork.ItemInfo item,int amount)
    {
        Table_ItemEquip table = DataManager.Instance.GetTableItemEquip(item.ItemKeyString);
        if (table != null)
        {
            _goEquip.SetActive(true);
            _sprEquip.spriteName = table.ImgName;
            _lblEquipName.text = table.ItemName;
            _lblEquipAmount.text = "X " + amount.ToString();
        }
    }

    public void SetPc(LO_ClientNetwork.PCInfo pc)
    {
        Table_PC table = DataManager.Instance.GetTablePC(pc.Index);
        if (table != null)
        {
            _sprPc.spriteName = table.PCInvenIconID;
            _lblPcName.text = table.Name;
        }
        // This is outside the null check, so an unknown character still shows the group with
        // whatever sprite and name it already had.
        _goPc.SetActive(true);
    }

    public void SetItem(LO_ClientNetwork.ItemInfo item, int amount)
    {
        // Consumables and materials come from different tables but fill the same item group. Any
        // other item type shows nothing.
        if (item.ItemType == (int)ITEM_TYPE.CONSUMABLE)
        {
            Table_ItemConsumable table = DataManager.Instance.GetTableItemConsumable(item.ItemKeyString);
            if (table != null)
            {
                _goItem.SetActive(true);
                _sprItem.spriteName = table.ImgName;
                _lblItemName.text = table.ItemName;
                _lblItemAmount.text = "X " + amount.ToString();
            }
        }
        else if (item.ItemType == (int)ITEM_TYPE.MATERIAL)
        {
            Table_ItemMaterial table = DataManager.Instance.GetTableItemMatrial(item.ItemKeyString);
            if (table != null)
            {
                _goItem.SetActive(true);
                _sprItem.spriteName = table.ImgName;
                _lblItemName.text = table.ItemName;
                _lblItemAmount.text = "X " + amount.ToString();
            }
        }
    }

    public void SetCash(uint amount)
    {
        _goItem.SetActive(true);
        // Cash has no table row, so its icon and name come from constants.
        _sprItem.spriteName = GlobalDefines.Const.CASH_REWARD_ICON_NAME;
        _lblItemName.text = GlobalDefines.Const.CASH_REWARD_NAME;
        _lblItemAmount.text = "X " + amount.ToString();
    }
}
