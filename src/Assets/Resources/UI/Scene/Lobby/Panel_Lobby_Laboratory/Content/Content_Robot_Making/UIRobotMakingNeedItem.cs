/*
 * Shows one ingredient needed for robot making (name, icon, required count and owned count) and
 * returns whether enough is owned. A tap opens a message box with the item's description and drop
 * icons, using the table row kept from the last setup.
 */
using UnityEngine;

public class UIRobotMakingNeedItem : MonoBehaviour
{
	[SerializeField]	private UISprite	_sprNeedIcon;
	[SerializeField]	private UILabel		_lblNamer;
	[SerializeField]	private UILabel		_lblNeedAmount;
	[SerializeField]	private UILabel		_lblHaveItemAmount;
	[SerializeField]	private GameObject	_goNeedItem;

	private Table_ItemConsumable	_needItemInfo;
	private Table_RobotMaking		_tRobotMaking;

	public void OnBtnNeedItem()
	{
		if(_needItemInfo != null)
		{
			GameObject messageBox = MonoSingleton<SceneBase>.Instance.ShowMessageBoxSubMsg(_needItemInfo.ItemDesc, _needItemInfo.ItemName, _needItemInfo.DropDesc , GlobalDefines.MessageType.OK, null, null);
			Panel_MessageBox panelMessageBox = messageBox.GetComponent<Panel_MessageBox>();

			// The message box's child table moves one step earlier among its siblings before the
			// drop icons are added.
			panelMessageBox.GetChildTable().SetSiblingIndex(panelMessageBox.GetChildTable().GetSiblingIndex() - 1);

			for (int i = 0; i < _needItemInfo.DropImg.Count; i++)
			{
				panelMessageBox.AddNeedItemIcon(_needItemInfo.DropImg[i]);
			}
		}
	}

	public bool SetRobotMakingNeedItem(string NeedItemKeyString, int NeedItemCount)
	{
		Table_ItemConsumable _itemTable = SingleTon<DataManager>.Instance.GetTableItemConsumable(NeedItemKeyString);
		int _haveItemAmount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(NeedItemKeyString);

		_lblNamer.text					= _itemTable.ItemName;
		_lblNeedAmount.text				= Common.ConvertCommaNumber((long)NeedItemCount);
		_lblHaveItemAmount.text			= _haveItemAmount.ToString();
		_sprNeedIcon.spriteName			= _itemTable.ImgName;
		_needItemInfo					= _itemTable;
		// When the owned amount is below the requirement, such as 2 of 5, the required count gets
		// the red color prefix and the method returns false. Equal counts pass and return true.
		if(_haveItemAmount < NeedItemCount)
		{
			_lblNeedAmount.text			= _lblNeedAmount.text.Insert(0, Common.COLOR_RED);
			_needItemInfo = SingleTon<DataManager>.Instance.GetTableItemConsumable(NeedItemKeyString);
			return false;
		}

		return true;
	}
}
