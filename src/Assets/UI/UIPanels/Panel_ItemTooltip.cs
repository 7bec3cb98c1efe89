/*
 * Fills an item tooltip from one of five kinds of table or item data, each overload writing the
 * same icon, name, short description, grade and enchant widgets. Every call also creates a fresh
 * detail label from the UIItemTooltip prefab inside the grid, so calling twice on one panel leaves
 * two labels. Grade frames are picked by grade minus two, so the grade must be at least 2 and
 * within the frame array; the shop overload shows no frame. Start opens the panel, lets a
 * background tap close it and registers it with the key listener.
 */
using UnityEngine;

public class Panel_ItemTooltip : Panel_Base
{
    [SerializeField]
    private GameObject      _goWrapper;
    [SerializeField]
    private UIGrid          _grid;
    [SerializeField]
    private GameObject[]    _goGradeFrame;
    [SerializeField]
    private UISprite        _sprIcon;
    [SerializeField]
    private UILabel         _lblName;
    [SerializeField]
    private UILabel         _lblSimpleDesc;
    [SerializeField]
    private UISprite        _sprGrade;
    [SerializeField]
    private UILabel         _lblEnchantLevel;

    public override void Start()
    {
        Show(true, false, true);
        BackGroundClose();
        KeyListener.GetClass().AddPopupObj(gameObject);
    }

    public void SetItemTooltip(LO_ClientNetwork.ItemInfo item, Table_ItemEquip tableItem)
    {
        // The new detail label is cleared before filling, so no prefab text remains.
        UILabel lbl = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemTooltip")).GetComponent<UILabel>();
        lbl.text = string.Empty;
        lbl.text = Common.GetEquipDetailDesc(item, 0);

        if (_goGradeFrame != null && _goGradeFrame.Length > 0)
        {
            for (int i = 0; i < _goGradeFrame.Length; i++)
            {
                _goGradeFrame[i].SetActive(false);
            }
            // Every frame is turned off, then grade 2 lights the first frame, grade 3 the second,
            // and so on.
            _goGradeFrame[tableItem.ItemGrade - 2].SetActive(true);
        }
        _sprIcon.spriteName = tableItem.ImgName;
        _lblName.text = tableItem.ItemName;
        _lblSimpleDesc.text = Common.GetItemDesc(item);
		_sprGrade.spriteName = Common.GetItemGradeSpriteNameCommon((ITEM_TYPE)tableItem.ItemType, tableItem.ItemGrade);
        _lblEnchantLevel.text = item.EnchantLevel > 0 ? "+" + item.EnchantLevel : string.Empty;    // 강화된 장비일 때 현재 강화 레벨 표시
    }

	/// <summary>
	/// Same as the owned-item overload but from table data only, so there is no enchant level. The
	/// grade sprite is re-enabled in case an earlier consumable or shop call turned it off.
	/// </summary>
	public void SetItemTooltip(Table_ItemEquip tableItem)
	{
		UILabel lbl = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemTooltip")).GetComponent<UILabel>();
		lbl.text = string.Empty;
		lbl.text = Common.GetEquipDetailDesc(tableItem, 0);

		if (_goGradeFrame != null && _goGradeFrame.Length > 0)
		{
			for (int i = 0; i < _goGradeFrame.Length; ++i)
			{
				_goGradeFrame[i].SetActive(false);
			}
			_goGradeFrame[tableItem.ItemGrade - 2].SetActive(true);
		}
		_sprIcon.spriteName = tableItem.ImgName;
		_lblName.text = tableItem.ItemName;
		_lblSimpleDesc.text = Common.GetItemDesc(tableItem);
		_sprGrade.spriteName = Common.GetItemGradeSpriteNameCommon((ITEM_TYPE)tableItem.ItemType, tableItem.ItemGrade);
		_sprGrade.enabled = true;
		_lblEnchantLevel.text = string.Empty;
	}

    public void SetItemTooltip(Table_ItemConsumable tableItem)
    {
        UILabel lbl = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemTooltip")).GetComponent<UILabel>();
        lbl.text = string.Empty;
        // A table description of "0" means none, so the label stays empty.
        if (!string.Equals(tableItem.DropDesc, "0"))
        {
            lbl.text = tableItem.DropDesc;
        }

        if (_goGradeFrame != null && _goGradeFrame.Length > 0)
        {
            for (int i = 0; i < _goGradeFrame.Length; i++)
            {
                _goGradeFrame[i].SetActive(false);
            }
            _goGradeFrame[tableItem.ItemGrade - 2].SetActive(true);
        }
        _sprIcon.spriteName = tableItem.ImgName;
        _lblName.text = tableItem.ItemName;
        _lblSimpleDesc.text = string.Empty;
        if (!string.Equals(tableItem.ItemDesc, "0"))
        {
            _lblSimpleDesc.text = tableItem.ItemDesc;
        }
        // Consumables have no grade badge.
        _sprGrade.enabled = false;
        _lblEnchantLevel.text = string.Empty;
    }

    public void SetItemTooltip(Table_PC tableItem)
    {
        UILabel lbl = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemTooltip")).GetComponent<UILabel>();
        lbl.text = string.Empty;

        if (_goGradeFrame != null && _goGradeFrame.Length > 0)
        {
            for (int i = 0; i < _goGradeFrame.Length; i++)
            {
                _goGradeFrame[i].SetActive(false);
            }
            // Characters use their starting grade for the frame, with the same minus-two offset.
            _goGradeFrame[tableItem.StartGrade - 2].SetActive(true);
        }
        // Character icons live in a different atlas, which must be set before the sprite name so
        // the name is looked up in that atlas.
        _sprIcon.atlas = SingleTon<ResourceManager>.Instance.LoadAtlas("AndroidPCAtlas");
        _sprIcon.spriteName = tableItem.PCInvenIconID;
        _lblName.text = tableItem.Name;
        _lblSimpleDesc.text = Common.GetClassRoleType((ACTOR_CLASS)tableItem.ActorClassType, (ROLE_TYPE)tableItem.RoleType).ToString();
        _sprGrade.enabled = true;
        _sprGrade.spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)tableItem.RoleType, tableItem.StartGrade);
        _lblEnchantLevel.text = string.Empty;
    }

    /// <summary>
    /// Shop products have no grade, so all frames stay off and the grade badge is hidden.
    /// </summary>
    public void SetItemTooltip(Table_ShopDesc tableItem)
    {
        UILabel lbl = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIItemTooltip")).GetComponent<UILabel>();
        lbl.text = string.Empty;
        if (!string.Equals(tableItem.NPCDescription, "0"))
        {
            lbl.text = tableItem.NPCDescription;
        }

        if (_goGradeFrame != null && _goGradeFrame.Length > 0)
        {
            for (int i = 0; i < _goGradeFrame.Length; i++)
            {
                _goGradeFrame[i].SetActive(false);
            }
        }
        _sprIcon.spriteName = tableItem.SellItemIcon;
        _lblName.text = tableItem.ProductName;
        _lblSimpleDesc.text = string.Empty;
        _sprGrade.enabled = false;
        _lblEnchantLevel.text = string.Empty;
    }
}
