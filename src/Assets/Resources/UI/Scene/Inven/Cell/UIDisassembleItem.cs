/*
 * Shows one equipment item slot for disassembly. SetMatrial fills the icon and name from the
 * equipment table and records the item and its grade, SetEmpty only swaps the tap callback, and
 * OnBtnMaterialSelect relays taps to the callback set last.
 */
using UnityEngine;

public class UIDisassembleItem : MonoBehaviour {

	[SerializeField]	private UISprite	_sprIcon;
	[SerializeField]	private GameObject	_goItem;
	[SerializeField]	private GameObject	_goEmtpy;
	[SerializeField]	private UILabel		_lblName;

	public int Grade { get; set; }
	public LO_ClientNetwork.ItemInfo ItemInfo { get; set; }

	private System.Action callbackSelect;
	private void OnDestroy()
	{
		callbackSelect = null;
	}

	public void SetEmpty(System.Action callbackSelect)
	{
		this.callbackSelect = callbackSelect;
	}

	public void SetMatrial(LO_ClientNetwork.ItemInfo itemInfo, System.Action callbackSelect)
	{
		Table_ItemEquip table = SingleTon<DataManager>.Instance.GetTableItemEquip(itemInfo.ItemKeyString);
		_sprIcon.spriteName	= table.ImgName;
		// An enchant level of 3 appends "+3" to the name, and level 0 appends nothing.
		_lblName.text		= table.ItemName + (itemInfo.EnchantLevel > 0 ? "+" + itemInfo.EnchantLevel : string.Empty);
		this.Grade			= table.ItemGrade;
		this.ItemInfo       = itemInfo;

		_goItem.SetActive(true);
		_goEmtpy.SetActive(false);
		this.callbackSelect = callbackSelect;
	}

	public void OnBtnMaterialSelect()
	{
		if(callbackSelect != null) callbackSelect();
	}
}
