/*
 * Recycled scroll-view cell showing one consumable gift item: its icon, name, "X count" label and
 * a tooltip on the gift button. A notice marker is shown when DataManager.IsCheckNetGiftItem
 * accepts the item. The select and info buttons pass this cell to callbacks that come with the
 * cell data.
 */
using UnityEngine;
using LO_ClientNetwork;
using System;

public class UICharacterGift : UIReuseScrollViewCell {
	[SerializeField]
	private UISprite _sprIcon;
	[SerializeField]
	private UILabel _lblName;
	[SerializeField]
	private UILabel _lblAmount;
	[SerializeField]
	private GameObject _goNotice;
	[SerializeField]
	private UIWidget _btnGift;

	public Table_ItemConsumable	TableItemConsumable { get; set; }
	public ItemInfo ItemInfo { get; set; }

	private Action<UICharacterGift>	callbackSelect;
	private Action<UICharacterGift>	callbackInfo;

	public void OnBtnSelect(){
		if (callbackSelect != null) {
			callbackSelect(this);
		}
	}

	public void OnBtnInfo(){
		if (callbackInfo != null) {
			callbackInfo(this);
		}
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		// Data of any other type leaves the cell exactly as it was.
		ItemCellCharacterGift res = CellData as ItemCellCharacterGift;

		if(res != null){
			TableItemConsumable = res.TabelItemConsumable;
			Common.AddTooltip(_btnGift, TableItemConsumable);
			ItemInfo = res.ItemInfo;
			
			// The callbacks are replaced on every rebind, so a reused cell reports to the handlers
			// of the data it currently shows.
			callbackSelect = res.callbackSelect;
			callbackInfo = res.callbackInfo;
			_lblAmount.text = "X " + ItemInfo.StackCount.ToString();
			_lblName.text = TableItemConsumable.ItemName;

			if(SingleTon<DataManager>.Instance.IsCheckNetGiftItem(ItemInfo)){
				_goNotice.SetActive(true);
			}
			else{
				_goNotice.SetActive(false);
			}
			_sprIcon.spriteName = TableItemConsumable.ImgName;
		}
		
	}
}
