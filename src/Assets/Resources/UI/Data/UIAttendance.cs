/*
 * Shows one day of a login-reward calendar: the day label, the reward icon and amount, and a
 * marker once that day's reward has been claimed. A reward row is shown by the first of its fields
 * that is positive, in a fixed order; items and characters also get a tooltip. The
 * SetAttendanceDataDay overloads, for the normal and the event login tables, also open the result
 * popup on the day the count has just reached. The AttendanceListResult overloads only draw the
 * cell.
 */
using LO_ClientNetwork;
using System;
using UnityEngine;

public class UIAttendance : MonoBehaviour
{
    [SerializeField]UISprite _sprIcon;
    [SerializeField]UITexture _texIcon;
    [SerializeField]UILabel _lblDay;
    [SerializeField]UILabel _lblAmount;
    [SerializeField]UIPlayTween _playTween;
    [SerializeField]GameObject _goReward;
    [SerializeField]UIWidget _widget;

    /// <summary>
    /// Reward row most recently shown; every SetAttendanceData overload sets it.
    /// </summary>
    Table_Reward _tReward;

    public void SetAttendanceDataDay(Table_LoginReward tReward, AttendanceInfo result)
    {
        _lblDay.text = Localization.Format("581", tReward.Login_Reward_Day);

        Table_Reward tReward2 = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
        SetAttendanceData(tReward2, result);

        // Days up to RewardDayCount count as claimed. Example: with a count of 3, days 1 to 3 show
        // the marker and day 4 does not.
        if (tReward.Login_Reward_Day <= result.RewardDayCount)
        {
            _goReward.SetActive(true);
        }
        else
        {
            _goReward.SetActive(false);
        }

        // Only the cell whose day equals the count opens Panel_AttendanceResult, so with a count
        // of 3 only day 3 opens it.
        if (result.RewardDayCount == tReward.Login_Reward_Day)
        {
            Panel_AttendanceResult panel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AttendanceResult")).GetComponent<Panel_AttendanceResult>();

            Table_Reward tReward3 = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);

            panel.SetAttendanceResult(tReward3, result);
        }
    }

    /// <summary>
    /// Same flow as the overload above, using LoginRewardDay from the event table.
    /// </summary>
    public void SetAttendanceDataDay(Table_EventLoginReward tReward, AttendanceInfo result)
    {
        _lblDay.text = Localization.Format("581", tReward.LoginRewardDay);

        Table_Reward tReward2 = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
        SetAttendanceData(tReward2, result);

        if (tReward.LoginRewardDay <= result.RewardDayCount)
        {
            _goReward.SetActive(true);
        }
        else
        {
            _goReward.SetActive(false);
        }

        if (result.RewardDayCount == tReward.LoginRewardDay)
        {
            Panel_AttendanceResult panel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AttendanceResult")).GetComponent<Panel_AttendanceResult>();

            Table_Reward tReward3 = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);

            panel.SetAttendanceResult(tReward3, result);
        }
    }

    /// <summary>
    /// First match wins, in this order: account exp, coin, cash, metal, nutrient, power, item,
    /// character. The account exp, coin and cash branches set nothing, so the icon and amount keep
    /// their prefab values.
    /// </summary>
    public void SetAttendanceData(Table_Reward tReward, AttendanceInfo result)
    {
        _tReward = tReward;

        if (_tReward.AccountExpMax > 0)
        {
        }
        else if (_tReward.CoinMax > 0)
        {
        }
        else if (_tReward.CashMax > 0)
        {
        }
        else if (_tReward.MetalMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.MetalMax;
        }
        else if (_tReward.NutrientMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.NutrientMax;
        }
        else if (_tReward.PowerMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.PowerMax;
        }
        else if (_tReward.ItemCount.Count > 0)
        {
            // CHIP is only the starting value. GetTableItem receives it by ref and may replace it.
            ITEM_TYPE type = ITEM_TYPE.CHIP;
            System.Object obj = SingleTon<DataManager>.Instance.GetTableItem(_tReward.ItemIndexString[0], ref type);

            // Any type other than consumable or material is read as an equipment row. If the cast
            // fails, the icon is left unchanged.
            if (type == ITEM_TYPE.CONSUMABLE)
            {
                Table_ItemConsumable item = obj as Table_ItemConsumable;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else if (type == ITEM_TYPE.MATERIAL)
            {
                Table_ItemMaterial item = obj as Table_ItemMaterial;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else
            {
                Table_ItemEquip item = obj as Table_ItemEquip;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }

            Common.AddTooltip(_widget, obj);
            // Only the first item is shown, so ItemIndexString must have an entry whenever
            // ItemCount does.
            _lblAmount.text = "X " + _tReward.ItemCount[0];
        }
        else if (_tReward.CharIndexString.Count > 0)
        {
            // Characters use their own atlas, and the atlas stays set on this sprite afterwards.
            _sprIcon.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");

            Table_PC tPC = SingleTon<DataManager>.Instance.GetTablePC(_tReward.CharIndexString[0]);
            if (tPC != null)
            {
                _sprIcon.spriteName = tPC.PCInvenIconID;
                Common.AddTooltip(_widget, tPC);
            }
            // A character reward always shows a count of 1, whatever the row holds.
            _lblAmount.text = "X " + 1;
        }
    }

    /// <summary>
    /// Takes the reward key from the login row and repeats the same field chain, then sets the
    /// claimed marker. It does not open the result popup.
    /// </summary>
    public void SetAttendanceData(Table_LoginReward tReward, AttendanceListResult result)
    {
        _tReward = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
        _lblDay.text = Localization.Format("581", tReward.Login_Reward_Day);
        if (_tReward.AccountExpMax > 0)
        {
        }
        else if (_tReward.CoinMax > 0)
        {
        }
        else if (_tReward.CashMax > 0)
        {
        }
        else if (_tReward.MetalMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.MetalMax;
        }
        else if (_tReward.NutrientMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.NutrientMax;
        }
        else if (_tReward.PowerMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.PowerMax;
        }
        else if (_tReward.ItemCount.Count > 0)
        {
            ITEM_TYPE type = ITEM_TYPE.CHIP;
            System.Object obj = SingleTon<DataManager>.Instance.GetTableItem(_tReward.ItemIndexString[0], ref type);

            if (type == ITEM_TYPE.CONSUMABLE)
            {
                Table_ItemConsumable item = obj as Table_ItemConsumable;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else if (type == ITEM_TYPE.MATERIAL)
            {
                Table_ItemMaterial item = obj as Table_ItemMaterial;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else
            {
                Table_ItemEquip item = obj as Table_ItemEquip;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }

            Common.AddTooltip(_widget, obj);
            _lblAmount.text = "X " + _tReward.ItemCount[0];
        }
        else if (_tReward.CharIndexString.Count > 0)
        {
            _sprIcon.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");

            Table_PC tPC = SingleTon<DataManager>.Instance.GetTablePC(_tReward.CharIndexString[0]);
            if (tPC != null)
            {
                _sprIcon.spriteName = tPC.PCInvenIconID;
                Common.AddTooltip(_widget, tPC);
            }
            _lblAmount.text = "X " + 1;
        }

        // Same claimed rule as SetAttendanceDataDay: any day up to RewardDayCount.
        if (tReward.Login_Reward_Day <= result.RewardDayCount)
        {
            _goReward.SetActive(true);
        }
        else
        {
            _goReward.SetActive(false);
        }
    }

    /// <summary>
    /// Event-table version of the list overload; it uses LoginRewardDay for both the label and the
    /// claimed check.
    /// </summary>
    public void SetAttendanceData(Table_EventLoginReward tReward, AttendanceListResult result)
    {
        _tReward = SingleTon<DataManager>.Instance.GetTableReward(tReward.Login_Reward);
        _lblDay.text = Localization.Format("581", tReward.LoginRewardDay);
        if (_tReward.AccountExpMax > 0)
        {
        }
        else if (_tReward.CoinMax > 0)
        {
        }
        else if (_tReward.CashMax > 0)
        {
        }
        else if (_tReward.MetalMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.METAL_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.MetalMax;
        }
        else if (_tReward.NutrientMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.NUTRIENT_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.NutrientMax;
        }
        else if (_tReward.PowerMax > 0)
        {
            _sprIcon.spriteName = GlobalDefines.Const.POWER_RESOURCE_NAME;
            _lblAmount.text = "X " + _tReward.PowerMax;
        }
        else if (_tReward.ItemCount.Count > 0)
        {
            ITEM_TYPE type = ITEM_TYPE.CHIP;
            System.Object obj = SingleTon<DataManager>.Instance.GetTableItem(_tReward.ItemIndexString[0], ref type);

            if (type == ITEM_TYPE.CONSUMABLE)
            {
                Table_ItemConsumable item = obj as Table_ItemConsumable;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else if (type == ITEM_TYPE.MATERIAL)
            {
                Table_ItemMaterial item = obj as Table_ItemMaterial;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }
            else
            {
                Table_ItemEquip item = obj as Table_ItemEquip;
                if (item != null)
                {
                    _sprIcon.spriteName = item.ImgName;
                }
            }

            Common.AddTooltip(_widget, obj);
            _lblAmount.text = "X " + _tReward.ItemCount[0];
        }
        else if (_tReward.CharIndexString.Count > 0)
        {
            _sprIcon.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");

            Table_PC tPC = SingleTon<DataManager>.Instance.GetTablePC(_tReward.CharIndexString[0]);
            if (tPC != null)
            {
                _sprIcon.spriteName = tPC.PCInvenIconID;
                Common.AddTooltip(_widget, tPC);
            }
            _lblAmount.text = "X " + 1;
        }

        // Unlike SetAttendanceDataDay, no popup is opened when the day equals the count.
        if (tReward.LoginRewardDay <= result.RewardDayCount)
        {
            _goReward.SetActive(true);
        }
        else
        {
            _goReward.SetActive(false);
        }
    }
}
