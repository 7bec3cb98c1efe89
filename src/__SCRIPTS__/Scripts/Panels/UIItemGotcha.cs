/*
 * Turns an ItemInfo into icon, name, grade and count through the item table row that DataManager
 * returns, then keeps the slot hidden until it is revealed with the Open animation.
 */
using LO_ClientNetwork;
using UnityEngine;

// one item out of a shop box: filled first, shown (opening) on SetAnimator
public class UIItemGotcha : MonoBehaviour
{
    [SerializeField] private GameObject _goItem;
    [SerializeField] private UISprite _sprIcon;
    [SerializeField] private UISprite _sprGrade;
    [SerializeField] private UILabel _lblName;
    [SerializeField] private UILabel _lblCount;
    [SerializeField] private Animator _animator;

    public void SetResultItem(ItemInfo info)
    {
        ITEM_TYPE type = (ITEM_TYPE)info.ItemType;
        // The type is passed by ref, so the grade sprite lookup below uses whatever value
        // GetTableItem leaves in it.
        object table = SingleTon<DataManager>.Instance.GetTableItem(info.ItemKeyString, ref type);
        Table_ItemEquip equip = table as Table_ItemEquip;
        Table_ItemConsumable consumable = table as Table_ItemConsumable;
        Table_ItemMaterial material = table as Table_ItemMaterial;
        // Only an equipment row sets the grade sprite. For consumables and materials, _sprGrade
        // keeps its previous sprite, and a row of none of the three types leaves the icon and name
        // unchanged.
        if (equip != null)
        {
            _sprIcon.spriteName = equip.ImgName;
            _lblName.text = equip.ItemName;
            _sprGrade.spriteName = Common.GetItemGradeSpriteNameCommon(type, equip.ItemGrade);
        }
        else if (consumable != null)
        {
            _sprIcon.spriteName = consumable.ImgName;
            _lblName.text = consumable.ItemName;
        }
        else if (material != null)
        {
            _sprIcon.spriteName = material.ImgName;
            _lblName.text = material.ItemName;
        }
        // For example, a StackCount of 5 shows "x5".
        _lblCount.text = "x" + info.StackCount;
        _goItem.SetActive(false);
    }

    public void SetAnimator()
    {
        _goItem.SetActive(true);
        _animator.Play("Open");
    }
}
