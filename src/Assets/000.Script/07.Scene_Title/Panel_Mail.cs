/*
 * Shows the player's mailbox and handles claiming mail rewards. Start subscribes to four packet
 * callbacks and asks the server for mail counts. The first count reply picks the starting tab and
 * requests that tab's first page. Each list reply rebuilds the reusable grid from DataManager's
 * mail list and shows the selected mail. Single and bulk reward replies remove the claimed cells,
 * reselect the top cell, open a Panel_MailReward popup and request the counts again. Scrolling to
 * the load row requests the page after the last loaded mail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Registers with EventSystem.Handler for RewardItemInfo, but OnEvent ignores every message. All
/// mail traffic arrives through the EventManager packet callbacks set up in Start.
/// </summary>
public class Panel_Mail : Panel_Base, EventSystem.Listener
{
	/// <summary>
	/// The values are used as indices into _Tabs, _toggleTab and _changeTabs, and are cast to the
	/// tab byte sent in list and bulk-reward requests. TAB_MAX is not referenced here.
	/// </summary>
	public enum TABTYPE
	{
		TAB_NORMAL,
		TAB_SYSTEM,
		TAB_MAX
	}

	/// <summary>
	/// Per-tab hook that runs after a tab becomes current; it is looked up in _changeTabs by
	/// (int)_tabType.
	/// </summary>
	private delegate void ChangeTab();

	[SerializeField]
	private UITexture _texPc;

	[SerializeField]
	private GameObject[] _Tabs;

	[SerializeField]
	private UILabel _lblSystemAmount;

	[SerializeField]
	private UILabel _lblNormalAmount;

	[SerializeField]
	private UILabel _lblCount;

	[SerializeField]
	private GameObject _goNotHaveMail;

	[SerializeField]
	private UILabel _lblDay;

	[SerializeField]
	private UILabel _lblMailTitle;

	[SerializeField]
	private UIToggle[] _toggleTab;

	[SerializeField]
	private UILabel _lblMailContents;

	[SerializeField]
	private UILabel _lblMailMetal;

	[SerializeField]
	private UILabel _lblMailNutrient;

	[SerializeField]
	private UILabel _lblMailPower;

	[SerializeField]
	private GameObject _goAddGift;

	[SerializeField]
	private UIReuseGrid _reGird;

	[SerializeField]
	private GameObject _goMailContents;

	[SerializeField]
	private GameObject _goMailList;

	[SerializeField]
	private Camera _cameraModel;

	[SerializeField]
	private UITable _tableView;

	[SerializeField]
	private UIScrollView _itemScrollView;

	[SerializeField]
	private UIGrid _gridItem;

	[SerializeField]
	private GameObject _goSystemNotice;

	[SerializeField]
	private GameObject _goNormalNotice;

	/// <summary>
	/// Built in Start with two entries. HandlePakcetMailInfo and OnClickTab index it, so it must
	/// exist before any reply arrives.
	/// </summary>
	private ChangeTab[] _changeTabs;

	/// <summary>
	/// A temporary 1920x1920 texture taken in Start. It is the model camera's target and _texPc's
	/// texture, and it is handed back in OnDestroy.
	/// </summary>
	private RenderTexture _renderTexture;

	/// <summary>
	/// Set from the mail-info reply. A list reply for this tab can raise it to at least the number
	/// of loaded mails.
	/// </summary>
	private uint _SystemMailCount;

	private uint _NormalMailCount;

	/// <summary>
	/// Maps a server mail index to its grid cell so reward replies can find the cells to remove. It
	/// is rebuilt in InitMailList, and a repeated mail index would make Add throw.
	/// </summary>
	private Dictionary<ulong, IReuseCellData> _dicMail = new Dictionary<ulong, IReuseCellData>();

	/// <summary>
	/// Grid cell index of the selected mail, not a server mail index; -1 means nothing is selected.
	/// </summary>
	private int _selectMailIndex = -1;

	/// <summary>
	/// Replaced with DataManager.GetMailList() on each successful list or reward reply.
	/// MailListInit runs before every fresh first-page request.
	/// </summary>
	private List<LO_ClientNetwork.MailInfo> _listMailInfo = new List<LO_ClientNetwork.MailInfo>();

	/// <summary>
	/// Becomes true after the first successful mail-info reply. Later info replies, sent after
	/// rewards, then only refresh the counts and do not switch tab or request a list.
	/// </summary>
	private bool _initMail;

	private TABTYPE _tabType = TABTYPE.TAB_SYSTEM;

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Stops the packet callbacks first, then returns the temporary texture and drops the
		// reference.
		EventManager.StopListening(this);
		RenderTexture.ReleaseTemporary(_renderTexture);
		_renderTexture = null;
	}

	public override void Start()
	{
		base.Start();
		_changeTabs = new ChangeTab[2]
		{
			ChangeTabSystem,
			ChangeTabNormal
		};
		// Created and assigned before the character model is loaded under the camera, so the model
		// renders into _texPc.
		_renderTexture = RenderTexture.GetTemporary(1920, 1920);
		_renderTexture.Create();
		_cameraModel.targetTexture = _renderTexture;
		_texPc.mainTexture = _renderTexture;
		KeyListener.GetClass().AddPopupObj(base.gameObject);
		AddResources(false);
		Show(true, false, false);
		_goNotHaveMail.SetActive(value: true);
		_goMailContents.SetActive(value: false);
		EventManager.StartListening(this, 34u, HandlePakcetMailList);
		EventManager.StartListening(this, 35u, HandlePakcetMailReward);
		EventManager.StartListening(this, 36u, HandlePakcetMailRewardAll);
		EventManager.StartListening(this, 88u, HandlePakcetMailInfo);
		// The load row sits under the mail list; its callback (see SendEvent) pages in more mail
		// through MailRefresh.
		UIScrollLoad scrollLoad = NGUITools.AddChild(_goMailList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIScrollLoad")).GetComponent<UIScrollLoad>();
		SendEvent(scrollLoad);
		SingleTon<DataManager>.Instance.MailListInit();
		GameObject characterModel = SingleTon<ResourceManager>.Instance.LoadCharacter2D("2DModel_3P_ConstantiaS2_N", _cameraModel.transform, true);
		ShowWaitMessage();
		// Only the counts are requested here. The list request waits for HandlePakcetMailInfo,
		// which decides the tab.
		LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
		_lblCount.text = "0";
		_lblNormalAmount.text = "0";
		_lblSystemAmount.text = "0";
		// Notice flags 15 and 16 drive the system and normal tab badges. Both are then cleared,
		// and NotiReddot is broadcast so other UI can update its markers.
		if (SingleTon<DataManager>.Instance.AlramNotice[15])
		{
			_goSystemNotice.SetActive(value: true);
		}
		else
		{
			_goSystemNotice.SetActive(value: false);
		}
		if (SingleTon<DataManager>.Instance.AlramNotice[16])
		{
			_goNormalNotice.SetActive(value: true);
		}
		else
		{
			_goNormalNotice.SetActive(value: false);
		}
		SingleTon<DataManager>.Instance.AlramNotice[15] = false;
		SingleTon<DataManager>.Instance.AlramNotice[16] = false;
		EventSystem.Handler.Broadcast(new EventSystem.Msg.NotiReddot());
		EventSystem.Handler.RegListner(this, EventSystem.eType.RewardItemInfo);
	}

	/// <summary>
	/// Sets startsActive so that only the chosen tab's toggle starts on, and returns this for
	/// chaining. On the first successful info reply, HandlePakcetMailInfo overwrites _tabType based
	/// on the system mail count.
	/// </summary>
	public Panel_Mail SetTabType(TABTYPE tabType)
	{
		_tabType = tabType;
		UIToggle[] toggleTab = _toggleTab;
		foreach (UIToggle toggle in toggleTab)
		{
			toggle.startsActive = false;
		}
		_toggleTab[(int)_tabType].startsActive = true;
		return this;
	}

	/// <summary>
	/// Finds the clicked tab by matching names against _Tabs. If no name matches, or the same tab
	/// is clicked again, nothing is reset or requested. A real switch clears the selection, the
	/// local list and the cached list, then requests the new tab's first page.
	/// </summary>
	public void OnClickTab(GameObject go)
	{
		TABTYPE prevTabType = _tabType;
		for (int i = 0; i < _Tabs.Length; i++)
		{
			GameObject tab = _Tabs[i];
			if (tab.name == go.name)
			{
				_tabType = (TABTYPE)i;
				break;
			}
		}
		if (_tabType != prevTabType)
		{
			_selectMailIndex = -1;
			_listMailInfo.Clear();
			ShowWaitMessage();
			SingleTon<DataManager>.Instance.MailListInit();
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, (byte)_tabType, 0uL, 10);
			_goMailContents.SetActive(value: false);
			_goNotHaveMail.SetActive(value: true);
			_changeTabs[(int)_tabType]();
		}
	}

	private void ChangeTabNormal()
	{
		_goNormalNotice.SetActive(value: false);
	}

	private void ChangeTabSystem()
	{
		_goSystemNotice.SetActive(value: false);
	}

	/// <summary>
	/// Sets the load row's label from localization and makes its callback call MailRefresh.
	/// </summary>
	private void SendEvent(UIScrollLoad scrollLoad)
	{
		scrollLoad.SetText(Localization.Get("552"), delegate
		{
			MailRefresh();
		});
	}

	/// <summary>
	/// Continues paging after the last loaded mail. For example, if the last loaded mail has index
	/// 57, the request passes 0 and 57. With nothing loaded, it sends the same fresh first-page
	/// request as a tab switch.
	/// </summary>
	private void MailRefresh()
	{
		ShowWaitMessage();
		if (_listMailInfo.Count > 0)
		{
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 0, (byte)_tabType, _listMailInfo.Last().MailIndex, 10);
		}
		else
		{
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, (byte)_tabType, 0uL, 10);
		}
	}

	/// <summary>
	/// Recreates every cell from _listMailInfo. With no selection, the current selection is
	/// assigned during the loop and that mail is shown. Otherwise the cell whose Index equals
	/// _selectMailIndex is marked selected.
	/// </summary>
	private void InitMailList()
	{
		_reGird.InitData(delegate
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailList"));
			return gameObject;
		});
		_reGird.ActiveInit();
		_reGird.ClearItem(relocation: false);
		_dicMail.Clear();
		for (int i = 0; i < _listMailInfo.Count; i++)
		{
			ItemCellMail cell = new ItemCellMail();
			cell.MailInfo = _listMailInfo[i];
			// On click, shows this mail, clears the highlight on the previously selected cell (if
			// any), then records and highlights this one.
			cell.callbackfunc = delegate
			{
				SetViewMail(cell.MailInfo);
				if (_selectMailIndex != -1)
				{
					if (_reGird.GetCellData(_selectMailIndex) is ItemCellMail itemCellMail)
					{
						itemCellMail.IsSelect = false;
					}
				}
				_selectMailIndex = cell.Index;
				cell.IsSelect = true;
			};
			if (_selectMailIndex == -1)
			{
				_selectMailIndex = cell.Index;
				cell.IsSelect = true;
				SetViewMail(cell.MailInfo);
			}
			else if (_selectMailIndex == cell.Index)
			{
				cell.IsSelect = true;
			}
			// Throws if two loaded mails share a mail index.
			_dicMail.Add(_listMailInfo[i].MailIndex, cell);
			_reGird.AddItem(cell, relocation: false);
		}
		_reGird.UpdateAllCellData();
	}

	/// <summary>
	/// The total label is the uint sum of both counts; for example, 3 normal and 5 system show 8.
	/// </summary>
	private void SetViewMailAmount()
	{
		_lblNormalAmount.text = _NormalMailCount.ToString();
		_lblSystemAmount.text = _SystemMailCount.ToString();
		_lblCount.text = (_NormalMailCount + _SystemMailCount).ToString();
	}

	/// <summary>
	/// Clears the gift grid, fills the text labels, then adds one gift row per positive metal,
	/// nutrient, power or cash amount, and one row per attached item. _goAddGift stays visible only
	/// when the mail has no item list and every resource amount is zero.
	/// </summary>
	private void SetViewMail(LO_ClientNetwork.MailInfo mail)
	{
		NGUITools.DestroyChildren(_gridItem.transform);
		_lblDay.text = Common.ConverTimeString(mail.SentDate);
		_lblMailContents.text = mail.Msg;
		_lblMailTitle.text = mail.Title;
		_lblMailMetal.text = Common.ConvertCommaNumber(mail.Metal);
		_lblMailNutrient.text = Common.ConvertCommaNumber(mail.Nutrient);
		_lblMailPower.text = Common.ConvertCommaNumber(mail.Power);
		if (mail.MailItemList == null || mail.MailItemList.Count == 0)
		{
			_goAddGift.SetActive(value: true);
		}
		else
		{
			_goAddGift.SetActive(value: false);
		}
		if (mail.Metal > 0)
		{
			_goAddGift.SetActive(value: false);
			UIMailGiftItem metalItem = NGUITools.AddChild(_gridItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailGiftItem")).GetComponent<UIMailGiftItem>();
			metalItem.SetGiftMailItem(GlobalDefines.Const.METAL_RESOURCE_NAME, GlobalDefines.Const.METAL_REWARD_NAME, mail.Metal.ToString());
		}
		if (mail.Nutrient > 0)
		{
			_goAddGift.SetActive(value: false);
			UIMailGiftItem nutrientItem = NGUITools.AddChild(_gridItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailGiftItem")).GetComponent<UIMailGiftItem>();
			nutrientItem.SetGiftMailItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, GlobalDefines.Const.NUTRIENT_REWARD_NAME, mail.Nutrient.ToString());
		}
		if (mail.Power > 0)
		{
			_goAddGift.SetActive(value: false);
			UIMailGiftItem powerItem = NGUITools.AddChild(_gridItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailGiftItem")).GetComponent<UIMailGiftItem>();
			powerItem.SetGiftMailItem(GlobalDefines.Const.POWER_RESOURCE_NAME, GlobalDefines.Const.POWER_REWARD_NAME, mail.Power.ToString());
		}
		if (mail.Cash > 0)
		{
			_goAddGift.SetActive(value: false);
			UIMailGiftItem cashItem = NGUITools.AddChild(_gridItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailGiftItem")).GetComponent<UIMailGiftItem>();
			cashItem.SetGiftMailItem(GlobalDefines.Const.CASH_REWARD_ICON_NAME, GlobalDefines.Const.CASH_REWARD_NAME, mail.Cash.ToString());
		}
		_tableView.repositionNow = true;
		if (mail.MailItemList != null)
		{
			foreach (LO_ClientNetwork.MailItemInfo mailItem in mail.MailItemList)
			{
				// GetTableItem updates itemType through ref. Any type other than CONSUMABLE is
				// read as Table_ItemEquip, and a missing or mismatched entry leaves the image and
				// name empty.
				ITEM_TYPE itemType = ITEM_TYPE.CONSUMABLE;
				object tableItem = SingleTon<DataManager>.Instance.GetTableItem(mailItem.ItemKeyString, ref itemType);
				string imgName = string.Empty;
				string itemName = string.Empty;
				if (itemType == ITEM_TYPE.CONSUMABLE)
				{
					Table_ItemConsumable consumable = tableItem as Table_ItemConsumable;
					if (consumable != null)
					{
						imgName = consumable.ImgName;
						itemName = consumable.ItemName;
					}
				}
				else
				{
					Table_ItemEquip equip = tableItem as Table_ItemEquip;
					if (equip != null)
					{
						imgName = equip.ImgName;
						itemName = equip.ItemName;
					}
				}
				UIMailGiftItem giftItem = NGUITools.AddChild(_gridItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMailGiftItem")).GetComponent<UIMailGiftItem>();
				giftItem.SetGiftMailItem(imgName, itemName, mailItem.ItemCount.ToString());
			}
		}
		// Scrolls the gift list back to the start after the rows are rebuilt.
		_itemScrollView.SetDragAmount(0f, 0f, updateScrollbars: false);
		_gridItem.repositionNow = true;
	}

	/// <summary>
	/// Runs only when a cell is selected, each of the three Common.IsCheck* calls returns false,
	/// and the selected cell holds an ItemCellMail. Sends that mail's server index.
	/// </summary>
	public void OnBtnReward()
	{
		if (_selectMailIndex != -1 && !Common.IsCheckPcInven(this) && !Common.IsCheckItemInven(this) && !Common.IsCheckEtcItemInven(this) && _reGird.GetCellData(_selectMailIndex) is ItemCellMail itemCellMail)
		{
			ShowWaitMessage();
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_REWARD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, itemCellMail.MailInfo.MailIndex);
		}
	}

	/// <summary>
	/// Claims from the first loaded mail, with the count capped at 20. For example, 7 loaded mails
	/// send 7, and 35 send 20. Nothing is sent when the list is empty.
	/// </summary>
	public void OnBtnAllReward()
	{
		if (!Common.IsCheckPcInven(this) && !Common.IsCheckItemInven(this) && !Common.IsCheckEtcItemInven(this) && _listMailInfo.Count > 0)
		{
			ShowWaitMessage();
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_REWARD_ALL(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, (byte)_tabType, _listMailInfo[0].MailIndex, (byte)Mathf.Min(20, _listMailInfo.Count));
		}
	}

	/// <summary>
	/// On error, nothing changes. On the first success, the System tab is chosen unless the system
	/// count is 0; the toggle is set, the tab hook runs, and the first page of that tab is
	/// requested.
	/// </summary>
	private void HandlePakcetMailInfo(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_MAIL_INFO response = obj as LO_ClientNetwork.W2C_MAIL_INFO;
		if (response.result.ErrorCode == 0)
		{
			_SystemMailCount = response.result.SystemMailCount;
			_NormalMailCount = response.result.NormalMailCount;
			SetViewMailAmount();
			if (!_initMail)
			{
				if (_SystemMailCount == 0)
				{
					_tabType = TABTYPE.TAB_NORMAL;
					_toggleTab[(int)_tabType].Set(state: true, recursive: true);
					_changeTabs[(int)_tabType]();
				}
				else
				{
					_tabType = TABTYPE.TAB_SYSTEM;
					_toggleTab[(int)_tabType].Set(state: true, recursive: true);
					_changeTabs[(int)_tabType]();
				}
				LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, (byte)_tabType, 0uL, 10);
			}
			_initMail = true;
		}
	}

	/// <summary>
	/// Hides the wait message even on error. It removes every claimed cell it knows, without
	/// relocation. An empty list then triggers a fresh first-page request; otherwise cell 0 is
	/// selected and shown. The popup and the count request follow.
	/// </summary>
	private void HandlePakcetMailRewardAll(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_MAIL_REWARD_ALL response = obj as LO_ClientNetwork.W2C_MAIL_REWARD_ALL;
		ShowWaitMessage(show: false);
		if (response.result.ErrorCode != 0)
		{
			return;
		}
		_listMailInfo = SingleTon<DataManager>.Instance.GetMailList();
		if (response.result.RewardMailIndexList != null)
		{
			foreach (ulong rewardMailIndex in response.result.RewardMailIndexList)
			{
				if (_dicMail.ContainsKey(rewardMailIndex))
				{
					_reGird.RemoveItem(_dicMail[rewardMailIndex], false);
					_dicMail.Remove(rewardMailIndex);
				}
			}
		}
		_reGird.UpdateAllCellData();
		if (_listMailInfo.Count == 0)
		{
			_selectMailIndex = -1;
			_goNotHaveMail.SetActive(value: true);
			_goMailContents.SetActive(value: false);
			SingleTon<DataManager>.Instance.MailListInit();
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, (byte)_tabType, 0uL, 10);
		}
		else if (_reGird.MaxCellData > 0)
		{
			ItemCellMail itemCellMail = _reGird.GetCellData(0) as ItemCellMail;
			itemCellMail.IsSelect = true;
			_reGird.SetPostion(0);
			_selectMailIndex = 0;
			SetViewMail(itemCellMail.MailInfo);
		}
		LO_ClientNetwork.WebGiveRewardInfo rewardInfo = response.result.RewardInfo;
		// The PC-and-equip view is used only when metal, nutrient, power and cash are all 0 and no
		// item in the reward list has type 4. Any other reward uses the etc view.
		if (rewardInfo.AddMetal == 0 && rewardInfo.AddNutrient == 0 && rewardInfo.AddPower == 0 && rewardInfo.AddCash == 0 && (rewardInfo.ItemRewardList == null || rewardInfo.ItemRewardList.Find((LO_ClientNetwork.UpdateItemInfo p) => p.Info.ItemType == 4) == null))
		{
			Panel_MailReward rewardPanel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MailReward")).GetComponent<Panel_MailReward>();
			rewardPanel.SetMailRewardPcAndEquip(response.result.RewardInfo);
		}
		else
		{
			Panel_MailReward rewardPanel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MailReward")).GetComponent<Panel_MailReward>();
			rewardPanel.SetMailRewardEtc(response.result.RewardInfo);
		}
		// Because _initMail is already true, the reply to this request only updates the count
		// labels.
		LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
	}

	/// <summary>
	/// Ignored unless the reply succeeded with at least one index. Only the first rewarded index is
	/// removed, with relocation, and cell 0 is reselected before the list is checked for emptiness.
	/// </summary>
	private void HandlePakcetMailReward(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_MAIL_REWARD response = obj as LO_ClientNetwork.W2C_MAIL_REWARD;
		ShowWaitMessage(show: false);
		if (response.result.ErrorCode != 0 || response.result.RewardMailIndexList == null || response.result.RewardMailIndexList.Count <= 0)
		{
			return;
		}
		_listMailInfo = SingleTon<DataManager>.Instance.GetMailList();
		if (_dicMail.ContainsKey(response.result.RewardMailIndexList[0]))
		{
			_reGird.RemoveItem(_dicMail[response.result.RewardMailIndexList[0]], true);
			_dicMail.Remove(response.result.RewardMailIndexList[0]);
		}
		if (_reGird.MaxCellData > 0)
		{
			ItemCellMail itemCellMail = _reGird.GetCellData(0) as ItemCellMail;
			itemCellMail.IsSelect = true;
			_reGird.SetPostion(0);
			_selectMailIndex = 0;
			SetViewMail(itemCellMail.MailInfo);
		}
		if (_listMailInfo.Count == 0)
		{
			_goNotHaveMail.SetActive(value: true);
			_goMailContents.SetActive(value: false);
			SingleTon<DataManager>.Instance.MailListInit();
			LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, (byte)_tabType, 0uL, 10);
			_selectMailIndex = -1;
		}
		LO_ClientNetwork.WebGiveRewardInfo rewardInfo = response.result.RewardInfo;
		if (rewardInfo.AddMetal == 0 && rewardInfo.AddNutrient == 0 && rewardInfo.AddPower == 0 && rewardInfo.AddCash == 0 && (rewardInfo.ItemRewardList == null || rewardInfo.ItemRewardList.Find((LO_ClientNetwork.UpdateItemInfo p) => p.Info.ItemType == 4) == null))
		{
			Panel_MailReward rewardPanel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MailReward")).GetComponent<Panel_MailReward>();
			rewardPanel.SetMailRewardPcAndEquip(response.result.RewardInfo);
		}
		else
		{
			Panel_MailReward rewardPanel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MailReward")).GetComponent<Panel_MailReward>();
			rewardPanel.SetMailRewardEtc(response.result.RewardInfo);
		}
		LO_ClientNetwork.C2WPacket.Send_C2W_MAIL_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
	}

	/// <summary>
	/// On success, the list is replaced from DataManager. An empty result shows the no-mail
	/// placeholder; otherwise the grid is rebuilt. The current tab's count is then raised to at
	/// least the loaded size; for example, a count of 4 with 10 mails loaded becomes 10.
	/// </summary>
	private void HandlePakcetMailList(LO_ClientNetwork.WebResponseState obj)
	{
		LO_ClientNetwork.W2C_MAIL_LIST response = obj as LO_ClientNetwork.W2C_MAIL_LIST;
		ShowWaitMessage(show: false);
		if (response.result.ErrorCode == 0)
		{
			_listMailInfo = SingleTon<DataManager>.Instance.GetMailList();
			if (_listMailInfo.Count == 0)
			{
				_goNotHaveMail.SetActive(value: true);
				_goMailContents.SetActive(value: false);
				_selectMailIndex = -1;
			}
			else
			{
				_goNotHaveMail.SetActive(value: false);
				_goMailContents.SetActive(value: true);
				InitMailList();
			}
			if (_tabType == TABTYPE.TAB_NORMAL)
			{
				_NormalMailCount = Math.Max(_NormalMailCount, (uint)_listMailInfo.Count);
			}
			else
			{
				_SystemMailCount = Math.Max(_SystemMailCount, (uint)_listMailInfo.Count);
			}
			SetViewMailAmount();
		}
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
	}
}
