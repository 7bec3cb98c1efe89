/*
 * One reward icon with a count label, used in quest reward rows. Trans is cached in Awake so
 * callers can measure the icon's bounds. Each SetQuestRewardInfo overload picks a sprite from a
 * currency type, account experience, an item table row or a raw sprite name, then writes the
 * count. Item rows and most raw names also get a tooltip.
 */
using UnityEngine;

public class UIQuestReward : MonoBehaviour {


    [SerializeField]
    private UISprite _sprRewardIcon;
    [SerializeField]
    private UILabel _lblRewardCount;

    public Transform Trans { get; set; }

    private void Awake()
    {
        Trans = transform;
    }

    public void SetQuestRewardInfo(CURRENCY_TYPE type, int count)
    {
        // A currency type outside these four keeps the previous sprite name, but the count is
        // still written.
        if (type == CURRENCY_TYPE.METAL)
        {
            _sprRewardIcon.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
        }
        else if (type == CURRENCY_TYPE.NUTRIENT)
        {
            _sprRewardIcon.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
        }
        else if (type == CURRENCY_TYPE.POWER)
        {
            _sprRewardIcon.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
        }
        else if (type == CURRENCY_TYPE.CASH)
        {
            _sprRewardIcon.spriteName = GlobalDefines.Const.CASH_REWARD_ICON_NAME;
        }
        _lblRewardCount.text = "x " + count;
    }

    public void SetQuestRewardInfoExp(int count)
    {
        _sprRewardIcon.spriteName = GlobalDefines.Const.ACCOUNT_EXP_IMG_NAME;
        _lblRewardCount.text = "x " + count;
    }

    public void SetQuestRewardInfo(Table_ItemConsumable tConsumable, int count)
    {
        _sprRewardIcon.spriteName = tConsumable.ImgName;
        // Table-row setters format the count through Common.ConvertCommaNumber, while the currency
        // and experience setters print the raw number.
        _lblRewardCount.text = "x " + Common.ConvertCommaNumber(count);
        Common.AddTooltip(_sprRewardIcon, tConsumable);
    }

    public void SetQuestRewardInfo(Table_ItemEquip tEquip, int count)
    {
        _sprRewardIcon.spriteName = tEquip.ImgName;
        _lblRewardCount.text = "x " + Common.ConvertCommaNumber(count);
        Common.AddTooltip(_sprRewardIcon, tEquip);
    }

    public void SetQuestRewardInfo(string sprName, int count, bool isPC)
    {
        if (isPC)
        {
            // The atlas is swapped before the sprite name is set, so the name is looked up in the
            // chosen atlas.
            _sprRewardIcon.atlas = ResourceManager.Instance.LoadAtlas("AndroidPCAtlas");
        }
        else
        {
            _sprRewardIcon.atlas = ResourceManager.Instance.LoadAtlas("ItemIcon");
        }
        _sprRewardIcon.spriteName = sprName;
        _lblRewardCount.text = "x " + count;
        // The cash icon gets no tooltip.
        if (!sprName.Equals(GlobalDefines.Const.CASH_REWARD_ICON_NAME))
        {
            Common.AddTooltip(_sprRewardIcon, sprName);
        }
        // Lets drags on the icon scroll the enclosing scroll view. Each call adds another such
        // component.
        _sprRewardIcon.gameObject.AddComponent<UIDragScrollView>();
    }
}
