/*
 * Recycled scroll-view cell for one material item. It shows the icon, name and comma-formatted
 * stack count, plus a selection highlight and a throw button. Select passes the cell to the
 * callback from the cell data and lights the highlight. Throw asks for a quantity and, on yes,
 * sends a packet to remove that many of the item. SetData fills the display straight from a table
 * row and item instead of cell data, and always hides the throw button.
 */
using UnityEngine;
using LO_ClientNetwork;
using System;

public class UIMaterialWarehouse : UIReuseScrollViewCell {
	[SerializeField]
	private UISprite _sprIcon;
	[SerializeField]
	private UILabel _lblName;
	[SerializeField]
	private UILabel _lblAmount;
	[SerializeField]
	private GameObject _goSelect;
	[SerializeField]
	private GameObject _goThrow;

	/// <summary>
	/// The position reported to the reuse scroll view, copied from the cell data on each rebind.
	/// </summary>
	int _Index;

	ItemInfo _item;
	Action<UIMaterialWarehouse>	callback;
	ItemCellMaterialData res;

	public void SetData(Table_ItemConsumable tConsumable, ItemInfo item){
		_goThrow.SetActive(false);
		_item = item;
		_sprIcon.spriteName = tConsumable.ImgName;
		_lblName.text = tConsumable.ItemName;
		_lblAmount.text = "X" + Common.ConvertCommaNumber(item.StackCount);
	}

	public override int Index {
		get { 
			return _Index;
		}
	}

	public ItemInfo GetItemInfo(){
		return _item;
	}
	public override void UpdateData(IReuseCellData CellData)
	{
		var res = CellData as ItemCellMaterialData;

		if(res != null){
			this.res = res;
			_item = res.ItemInfo;
			_sprIcon.spriteName = res.TabelItemConsumable.ImgName;
			_lblName.text = res.TabelItemConsumable.ItemName;
			_lblAmount.text = "X" + Common.ConvertCommaNumber(res.ItemInfo.StackCount);
			// The highlight follows the data's IsSelect flag, so a reused cell does not keep the
			// previous item's selection.
			if(res.IsSelect)
				_goSelect.SetActive(true);
			else
				_goSelect.SetActive(false);
			callback = res.callback;
			// The throw button is hidden when IsExpire is 1 and shown for any other value.
			if(res.TabelItemConsumable.IsExpire == 1)
				_goThrow.SetActive(false);
			else
				_goThrow.SetActive(true);
			_Index = res.Index;
		}

	}

	public void HideSelect(){
		// Turns off only this cell's highlight.
		_goSelect.SetActive(false);
	}

	public void OnBtnSelect(){
		if(callback != null){
			callback(this);
			// Without a callback the tap does nothing and the highlight stays as it was.
			_goSelect.SetActive(true);
		}
	}

	public void OnBtnThrow(){

		var msgBox = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
		var box = msgBox.GetComponent<Panel_MessageBox>();
		box.ShowInput();
		// The quantity input starts at 1 and is capped at the whole stack; the amount is read only
		// when yes is pressed.
		box.CurAmount = 1;
		box.TotalAmount = _item.StackCount;
		box.SetMessage(Localization.Format("784", _lblName.text) , GlobalDefines.MessageType.YESNO, () =>{
			SceneBase.Instance.ShowWaitMessage();
			C2WPacket.Send_C2W_REMOVE_CONSUMABLE_ITEM(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
			                                          _item.ItemSN, _item.ItemKeyString, box.GetAmount());
		});
	}
}
