/*
 * Shows one consumable needed for a research: its name, its icon, a coloured required amount and
 * the amount owned, plus a tooltip on the icon.
 */
using UnityEngine;

public class UIResearchModuleSlot : MonoBehaviour
{
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UISprite _sprIcon;
    [SerializeField]
    private UILabel _lblRequireAmount;
    [SerializeField]
    private UILabel _lblhaveAmount;

    /// <summary>
    /// The colour markup is put before the required amount. For example, amount "5" with owned
    /// count 3 gives "5" in that colour and "/ 3".
    /// </summary>
    public void SetResearchModuleSlot(int itemCount, Table_ItemConsumable tConstumable,string amount, string color)
    {
        _lblName.text = tConstumable.ItemName;
        _sprIcon.spriteName = tConstumable.ImgName;
        _lblRequireAmount.text = color + amount;
        _lblhaveAmount.text = "/ " + itemCount.ToString();

        Common.AddTooltip(_sprIcon, tConstumable);
    }
}
