/*
 * Popup that lists what a mail claim granted, in one of two views chosen by the caller.
 * SetMailRewardEtc shows resources, cash and items that are not chip, special chip or
 * sub-equipment. SetMailRewardPcAndEquip shows those chip-type items plus any PCs. Closing the etc
 * view while PCs or items of type 2 or lower are pending opens a second popup in the PC-and-equip
 * view. Closing the PC-and-equip view passes the PCs and items to GameManager.
 */
using System;
using UnityEngine;

public class Panel_MailReward : Panel_Base
{
	[SerializeField]
	private GameObject _goResourceWrapper;

	[SerializeField]
	private GameObject _goMetal;

	[SerializeField]
	private GameObject _goNutrient;

	[SerializeField]
	private GameObject _goPower;

	[SerializeField]
	private UILabel _lblMetal;

	[SerializeField]
	private UILabel _lblNutrient;

	[SerializeField]
	private UILabel _lblPower;

	[SerializeField]
	private UITable _tableEtc;

	[SerializeField]
	private UITable _table;

	[SerializeField]
	private GameObject _goEtc;

	[SerializeField]
	private GameObject _goPcAndEquip;

	/// <summary>
	/// Stored by whichever Set method was called; OnEscBack reads it, so a Set call must come
	/// before closing.
	/// </summary>
	private LO_ClientNetwork.WebGiveRewardInfo _webGiveReward;

	private void Start()
	{
		Show(true, false, true);
		KeyListener.GetClass().AddPopupObj(base.gameObject);
	}

	public override void OnBack()
	{
		base.OnBack();
	}

	public override void OnEscBack(Action callbackEscBack)
	{
		// Chains into the PC-and-equip view only from the etc view, and only when the reward holds
		// PCs or an item of type 2 or lower.
		if (_goEtc.activeSelf && ((_webGiveReward.PCRewardList != null && _webGiveReward.PCRewardList.Count > 0) || (_webGiveReward.ItemRewardList != null && _webGiveReward.ItemRewardList.Find((LO_ClientNetwork.UpdateItemInfo p) => p.Info.ItemType <= 2) != null)))
		{
			Panel_MailReward rewardPanel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MailReward")).GetComponent<Panel_MailReward>();
			rewardPanel.SetMailRewardPcAndEquip(_webGiveReward);
			// The new popup takes this popup's GoBackGround reference, and this popup clears its
			// own copy.
			rewardPanel.GoBackGround = GoBackGround;
			GoBackGround = null;
		}
		else if (_goPcAndEquip.activeSelf)
		{
			if (_webGiveReward.PCRewardList != null && _webGiveReward.PCRewardList.Count > 0)
			{
				for (int i = 0; i < _webGiveReward.PCRewardList.Count; i++)
				{
					SingleTon<GameManager>.Instance.SetMailRewardPc(_webGiveReward.PCRewardList[i]);
				}
			}
			// Once any item is of type 2 or lower, every item in the list is handed to
			// SetMailRewardEquip, not only the matching ones.
			if (_webGiveReward.ItemRewardList != null && _webGiveReward.ItemRewardList.Find((LO_ClientNetwork.UpdateItemInfo p) => p.Info.ItemType <= 2) != null)
			{
				for (int j = 0; j < _webGiveReward.ItemRewardList.Count; j++)
				{
					SingleTon<GameManager>.Instance.SetMailRewardEquip(_webGiveReward.ItemRewardList[j].Info);
				}
			}
			// The equipment view is requested only when SetMailViewPc returns false.
			if (!SingleTon<GameManager>.Instance.SetMailViewPc())
			{
				SingleTon<GameManager>.Instance.SetMailViewEquip();
			}
		}
		base.OnEscBack(callbackEscBack);
	}

	public void SetMailRewardEtc(LO_ClientNetwork.WebGiveRewardInfo giveReward)
	{
		_webGiveReward = giveReward;
		_goEtc.SetActive(value: true);
		_goPcAndEquip.SetActive(value: false);
		// The resource block appears when at least one of metal, nutrient or power is positive.
		// Each row is toggled by its own amount, so a zero row is hidden.
		if (giveReward.AddMetal > 0 || giveReward.AddNutrient > 0 || giveReward.AddPower > 0)
		{
			_goResourceWrapper.SetActive(value: true);
			_goMetal.SetActive((giveReward.AddMetal > 0) ? true : false);
			_goNutrient.SetActive((giveReward.AddNutrient > 0) ? true : false);
			_goPower.SetActive((giveReward.AddPower > 0) ? true : false);
			_lblMetal.text = ((giveReward.AddMetal > 0) ? Common.ConvertCommaNumber(giveReward.AddMetal) : "0,000");
			_lblNutrient.text = ((giveReward.AddNutrient > 0) ? Common.ConvertCommaNumber(giveReward.AddNutrient) : "0,000");
			_lblPower.text = ((giveReward.AddPower > 0) ? Common.ConvertCommaNumber(giveReward.AddPower) : "0,000");
		}
		else
		{
			_goResourceWrapper.SetActive(value: false);
		}
		if (giveReward.AddCash > 0)
		{
			UIMailReward cashReward = NGUITools.AddChild(_tableEtc.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
			cashReward.SetCash(giveReward.AddCash);
		}
		if (giveReward.ItemRewardList != null)
		{
			for (int i = 0; i < giveReward.ItemRewardList.Count; i++)
			{
				LO_ClientNetwork.UpdateItemInfo updateItemInfo = giveReward.ItemRewardList[i];
				ClientItemInfo item = SingleTon<DataManager>.Instance.GetItem(updateItemInfo.Info.ItemSN);
				// Items missing from DataManager, and chip, special chip and sub-equipment items,
				// are left for the PC-and-equip view.
				if (item != null && item.ItemType != (byte)ITEM_TYPE.CHIP && item.ItemType != (byte)ITEM_TYPE.SPCHIP && item.ItemType != (byte)ITEM_TYPE.SUBEQ)
				{
					UIMailReward itemReward = NGUITools.AddChild(_tableEtc.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
					// The amount shown is the stack gained by the claim; for example, a stack of
					// 12 that was 9 before shows 3.
					itemReward.SetItem(item, item.StackCount - item.BeforeStatckCount);
				}
			}
		}
		_tableEtc.repositionNow = true;
	}

	public void SetMailRewardPcAndEquip(LO_ClientNetwork.WebGiveRewardInfo giveReward)
	{
		_webGiveReward = giveReward;
		_goEtc.SetActive(value: false);
		_goPcAndEquip.SetActive(value: true);
		if (giveReward.ItemRewardList != null)
		{
			for (int i = 0; i < giveReward.ItemRewardList.Count; i++)
			{
				LO_ClientNetwork.UpdateItemInfo updateItemInfo = giveReward.ItemRewardList[i];
				ClientItemInfo item = SingleTon<DataManager>.Instance.GetItem(updateItemInfo.Info.ItemSN);
				// Only chip, special chip and sub-equipment items found in DataManager are listed
				// here, followed by one row per rewarded PC.
				if (item != null && (item.ItemType == (byte)ITEM_TYPE.CHIP || item.ItemType == (byte)ITEM_TYPE.SPCHIP || item.ItemType == (byte)ITEM_TYPE.SUBEQ))
				{
					UIMailReward equipReward = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
					equipReward.SetEquip(item, item.StackCount - item.BeforeStatckCount);
				}
			}
		}
		if (giveReward.PCRewardList != null)
		{
			for (int j = 0; j < giveReward.PCRewardList.Count; j++)
			{
				LO_ClientNetwork.PCInfo pcinfo = giveReward.PCRewardList[j];
				UIMailReward pcReward = NGUITools.AddChild(_table.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailReward")).GetComponent<UIMailReward>();
				pcReward.SetPc(pcinfo);
			}
		}
		_table.repositionNow = true;
	}
}
