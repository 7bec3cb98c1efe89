/*
 * Fills a popup that describes one attendance reward. It shows a daily message with the reward day
 * count, then an icon and amount for the first reward kind found. Kinds are checked in a fixed
 * order, and a positive account exp, coin or cash value stops the method before the icon or amount
 * is changed.
 */
using GlobalDefines;
using UnityEngine;

public class Panel_AttendanceResult : Panel_Base
{
    [SerializeField]
    private UISprite _sprReward;

    [SerializeField]
    private UILabel _lblAmount;

    [SerializeField]
    private UILabel _lblDailyMsg;

    [SerializeField]
    private GameObject _goItemInfo;

    [SerializeField]
    private UILabel _lblItemName;

    [SerializeField]
    private UILabel _lblItemDesc;

    public override void Start()
    {
        Show(true, false, true);
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    public void SetAttendanceResult(Table_Reward tReward, LO_ClientNetwork.AttendanceInfo result)
    {
        // Item name, description and info block are reset so that only item rewards show them.
        _lblItemName.text = string.Empty;
        _lblItemDesc.text = string.Empty;
        _goItemInfo.SetActive(false);
        _lblDailyMsg.text = Localization.Format("579", result.RewardDayCount);
        // These three checks return early and leave the sprite and amount label as they were
        // before the call.
        if (tReward.AccountExpMax > 0)
        {
            return;
        }

        if (tReward.CoinMax > 0)
        {
            return;
        }

        if (tReward.CashMax > 0)
        {
            return;
        }

        // Metal, nutrient and power exclude each other: the first with a positive max sets the
        // icon and the amount text, so MetalMax 300 shows X 300.
        if (tReward.MetalMax > 0)
        {
            _sprReward.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
            _lblAmount.text = "X " + tReward.MetalMax;
        }
        else if (tReward.NutrientMax > 0)
        {
            _sprReward.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
            _lblAmount.text = "X " + tReward.NutrientMax;
        }
        else if (tReward.PowerMax > 0)
        {
            _sprReward.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
            _lblAmount.text = "X " + tReward.PowerMax;
        }
        else if (tReward.ItemIndexString != null && tReward.ItemIndexString.Count > 0)
        {
            // GetTableItem reports the item's category through type, which starts as CHIP.
            // Consumable and material are matched, and any other category is read as equipment.
            ITEM_TYPE type = ITEM_TYPE.CHIP;
            object tableItem = SingleTon<DataManager>.Instance.GetTableItem(tReward.ItemIndexString[0], ref type);
            if (type == ITEM_TYPE.CONSUMABLE)
            {
                Table_ItemConsumable table_ItemConsumable = tableItem as Table_ItemConsumable;
                if (table_ItemConsumable != null)
                {
                    _sprReward.spriteName = table_ItemConsumable.ImgName;
                    _lblItemName.text = table_ItemConsumable.ItemName;
                    _lblItemDesc.text = table_ItemConsumable.ItemDesc;
                }
            }
            else if (type == ITEM_TYPE.MATERIAL)
            {
                Table_ItemMaterial table_ItemMaterial = tableItem as Table_ItemMaterial;
                if (table_ItemMaterial != null)
                {
                    _sprReward.spriteName = table_ItemMaterial.ImgName;
                    _lblItemName.text = table_ItemMaterial.ItemName;
                    _lblItemDesc.text = table_ItemMaterial.ItemDesc;
                }
            }
            else
            {
                Table_ItemEquip table_ItemEquip = tableItem as Table_ItemEquip;
                if (table_ItemEquip != null)
                {
                    _sprReward.spriteName = table_ItemEquip.ImgName;
                    _lblItemName.text = table_ItemEquip.ItemName;
                    _lblItemDesc.text = table_ItemEquip.ItemDesc;
                }
            }

            // The info block shows for every item reward; the amount comes from the first
            // ItemCount entry when there is one.
            _goItemInfo.SetActive(true);
            if (tReward.ItemCount != null && tReward.ItemCount.Count > 0)
            {
                _lblAmount.text = "X " + tReward.ItemCount[0];
            }
        }
        else if (tReward.CharIndexString != null && tReward.CharIndexString.Count > 0)
        {
            // Character rewards load the character atlas and use the first character index, always
            // with amount X 1.
            _sprReward.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(tReward.CharIndexString[0]);
            _sprReward.spriteName = tablePC.PCInvenIconID;
            _lblAmount.text = "X " + 1;
        }
    }
}
