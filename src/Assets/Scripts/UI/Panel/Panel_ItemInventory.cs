/*
 * Shows the player's items in a reusable grid popup that works in one of five modes: warehouse
 * view, equip to a character slot, pick an item to enchant, pick enchant materials, or pick items
 * to disassemble. A caller first invokes one of SetEquipPc, SetEnchant, SetMaterial or
 * SetDisassemble to fix the mode and targets, and Start then reads that state to build the grid.
 * Tapping a cell goes through ItemSelect, which toggles its selection and acts per mode, either
 * through the caller's callback or by sending equip and unequip packets. Equip and unequip
 * responses come back through event handlers, and a coroutine chains an unequip to a following
 * equip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using GlobalDefines;
using LO_ClientNetwork;

/// <summary>
/// 아이템 인벤 판델
/// </summary>
public class Panel_ItemInventory : Panel_Base
{
	/// <summary>
	/// Panel-local mode enum, separate from GlobalDefines.INVENTYPE, which is only used for the
	/// capacity lookup in Start.
	/// </summary>
	public enum INVENTYPE : byte
	{
		INVENTYPE_WAREHOUSE = 0,
		INVENTYPE_EQUIP_ENCHANT,		//강화
		INVENTYPE_EQUIP_ITEM,
		INVENTYPE_EQUIP_MATRIAL,
		INVENTYPE_EQUIP_DISASSEMBLE,	//분해
	}
	[SerializeField] private GameObject _goItemCountWrapper;
	[SerializeField] private UILabel _lblItemCount;
	[SerializeField] private UILabel _lblNoItem;
	[SerializeField] private UITexture _texBG;
	[SerializeField] private UIReuseGrid _gridItemList;
	[SerializeField] private GameObject _goBtnItemUnEquip;
	/// <summary>해제버튼</summary>
	[SerializeField] private UIButton _btnUnEquip;

	[SerializeField] private GameObject _goEnchantMatBRankSelect;
	[SerializeField] private GameObject _goEnchantMatDecision;
	[SerializeField] private GameObject _goConfirm;
	[SerializeField] private UIPanel _panel;
	[SerializeField] private UIToggle[] _toggleItemGrade = null;
	[SerializeField] private UIToggle[] _toggleItemType = null;
	/// <summary>
	/// Holds only 1 or -1; the comparers return its sign, so 1 puts larger values first and Sroting
	/// negates it when the same sort is chosen again.
	/// </summary>
	private int _invertSort = 1;					// 정렬에서 내림,오름 차순값
	/// <summary>
	/// Stays at its default, INVENTYPE_WAREHOUSE, unless a Set* method runs before Start.
	/// </summary>
	private INVENTYPE _invenType;
	/// <summary>
	/// Character, item and slot targets for equip mode, all set by SetEquipPc; TargetItemSN 0 means
	/// the slot is currently empty.
	/// </summary>
	private ulong TargetPCID = 0;
	private ulong TargetItemSN = 0;
	private string TargetPCKeyString;
	private byte TargetEquipSlotNo = 0;
	private UIInvenItem _SelectItem = null;
	private ItemCellInvenItem _SelectCellItem = null;
	private int _SelectCount = 0;
	/// <summary>
	/// Every cell built in Start, kept even when ToogleChangeItem hides some of them from the grid.
	/// </summary>
	private List<ItemCellInvenItem> _listInven = new List<ItemCellInvenItem>();
	/// <summary>
	/// Items whose ItemSN matches an entry here start out selected in material mode.
	/// </summary>
	private List<LO_ClientNetwork.ItemInfo> _EnchantNeed = new List<LO_ClientNetwork.ItemInfo>();
	/// <summary>
	/// In disassemble mode this is the same list object the caller passed to SetDisassemble, so
	/// selections edit the caller's list directly.
	/// </summary>
	private List<ClientItemInfo> _listDisSelectedItem = new List<ClientItemInfo>();
	private LO_ClientNetwork.ItemInfo _TargetEnchantItem = null;		//강화중인 재료 아이템
	private ClientPcInfo clientPcInfo = null;
	/// <summary>
	/// Handshake between HandlePakcetUnSetEquipItem and coChangeEquip: unquip marks a successful
	/// unequip, and changeEquip marks a pending unequip-then-equip.
	/// </summary>
	private bool unquip = false;
	private bool changeEquip = false;
	/// <summary>
	/// __MAX__ means no item type filter.
	/// </summary>
	private ITEM_TYPE _searchItemType = ITEM_TYPE.__MAX__;
	private System.Action<ClientItemInfo> callbackEnchantSelect; 
	private System.Action<List<ClientItemInfo>> callbackEnchantMat;
	private System.Action<List<ClientItemInfo>> callbackDisassemble;

	/// <summary>
	/// Builds the grid from the current mode, so it needs one of the Set* methods called before it
	/// runs.
	/// </summary>
	public override void Start()
	{
		base.Start();
		Show(true);
		AddResources();

		_goEnchantMatBRankSelect.SetActive(false);
		_goBtnItemUnEquip.SetActive(false);
		// Sets which buttons each mode shows; the unequip button always starts hidden and only
		// EquipItems turns it on.
		if(_invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM)
		{
			_goBtnItemUnEquip.SetActive(false);
			_goConfirm.SetActive(false);
		}
		else if(_invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL)
		{
			_goEnchantMatBRankSelect.SetActive(true);
			_goEnchantMatDecision.SetActive(true);
		}
		else if(_invenType == INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE)
		{
			//분해일때는 아무것도 ㄴㄴ
		}
		else if(_invenType == INVENTYPE.INVENTYPE_WAREHOUSE)
		{
			_goItemCountWrapper.SetActive(true);
			_goBtnItemUnEquip.SetActive(false);
			_goConfirm.SetActive(false);
		}

		KeyListener.GetClass().AddPopupObj(this.gameObject);

		_texBG.mainTexture = ResourceManager.Instance.LoadTexture("UI_Squad_Main_Common_Frame_BG");
		_gridItemList.InitData(delegate()
		{
			GameObject _go = Object.Instantiate(ResourceManager.Instance.LoadUIPrefabObejct("UIInvenItem")) as GameObject;
			return _go;
		});
		// 소지하고 있는 아이템 리스트 획득 S
		Table_PC tableMyPC = null;
		// Character data is looked up only when a target is set; equip mode then reads tableMyPC's
		// role, class and key.
		if(TargetPCID > 0)
		{
			clientPcInfo = DataManager.Instance.GetMyPCClient(TargetPCID);
			tableMyPC = DataManager.Instance.GetTablePC(TargetPCID);
		}

		List<ClientItemInfo> all = new List<ClientItemInfo>();
		// Material and disassemble modes list every item from GetAllItemWithOutAction, and the
		// other modes list equipment only.
		if(_invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL)
		{
			all = DataManager.Instance.GetAllItemWithOutAction();
		}
		else if(_invenType == INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE)
		{
			all = DataManager.Instance.GetAllItemWithOutAction();
		}
		else
		{
			all = DataManager.Instance.GetAllEquipItem();
		}		

		int activeCount = 0;
		if(null != all)
		{
			foreach(ClientItemInfo clientItem in all)
			{
				// 강화
				if(_TargetEnchantItem == clientItem)
				{
					continue;
				}
				if(clientItem.ItemType != (int)_searchItemType && _searchItemType != ITEM_TYPE.__MAX__)
					continue;

				var tItemEquip = DataManager.Instance.GetTableItemEquip(clientItem.ItemKeyString);
				// A RoleLimit or ClassLimit of 3 counts as any role or class, and a PCLimit that
				// is empty or "0" counts as no character lock.
				if(INVENTYPE.INVENTYPE_EQUIP_ITEM == _invenType)
				{
					// 장착할수 있는 아이템인지 확인
					if(((tItemEquip.RoleLimit != tableMyPC.RoleType) && (tItemEquip.RoleLimit != 3)) ||										// 직업제한
						((tItemEquip.ClassLimit != tableMyPC.ActorClassType) && (tItemEquip.ClassLimit != 3)) ||								// 포지션제한
						((!string.IsNullOrEmpty(tItemEquip.PCLimit) && !tItemEquip.PCLimit.Equals("0")) && !tItemEquip.PCLimit.Equals(tableMyPC.Key))	// 캐릭터 종속
					  )
					{
						continue;
					}
				}
				var itemCell = new ItemCellInvenItem();
				// 셀데이터 설정
				itemCell.itemInfo = clientItem;
				// 셀 선택시
				itemCell.callbackSelect = delegate(bool isPossible, UIInvenItem uiItem)
				{
					// isPossible false means the inventory has no room left, so a message is shown
					// in place of a selection.
					if(isPossible)
					{
						// 강화재료로 사용할범주 알림창 열기
						// 재료중에 강화된 재료가 있나?
						if(_invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL)
						{
							// Selecting a material that is already enchanted needs a YES/NO
							// confirmation first; deselecting it skips the prompt.
							if(clientItem.EnchantLevel > 0 && !itemCell.IsSelect)
							{
								ShowMessageBox(Localization.Get("224"), Localization.Get("223"), Localization.Get("42"), GlobalDefines.MessageType.YESNO,
									() =>
									{
										ItemSelect(uiItem, uiItem.CellData);
									});
								return;
							}
						}

						ItemSelect(uiItem, uiItem.CellData);
					}
					else
					{
						ShowMessage(Localization.Get("149"));		// "남은 인벤토리 공간이 부족합니다."
					}
				};

				_gridItemList.AddItem(itemCell);
				// Material mode starts with the items the caller already chose marked as selected.
				if (_EnchantNeed.Find(i => { return i.ItemSN == clientItem.ItemSN; }) != null)
				{
					itemCell.IsSelect = true;
				}
				_listInven.Add(itemCell);
				++activeCount;
			}
		}

		// Disassemble mode does the same with the caller's selected list, matched by Contains.
		if(INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE == _invenType)
		{
			foreach(var cc in _listInven)
			{
				if(_listDisSelectedItem.Contains(cc.itemInfo))
				{
					cc.IsSelect = true;
				}
			}
		}
		// The default order is SortUse with _invertSort 1, so used items come first.
		_gridItemList.onCustomSort = SortUse;
		_gridItemList.UpdateAllCellData();

		_lblItemCount.text = string.Empty;
		// The count label shows the listed items against the equipment inventory cap, for example
		// "12 / 100".
		int invenCount = DataManager.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_EQUIP);
		_lblItemCount.text = string.Format("{0} / {1}", activeCount, invenCount);
		_lblNoItem.gameObject.SetActive(activeCount == 0);
		// Events 15 and 16 deliver the responses to the equip and unequip packets this panel
		// sends.
		EventManager.StartListening(this, 15u, HandlePakcetSetEquipItem);
		EventManager.StartListening(this, 16u, HandlePakcetUnSetEquipItem);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribing stops packet handlers from running on a destroyed panel.
		EventManager.StopListening(this);

		callbackEnchantSelect = null;
		callbackEnchantMat = null;
	}

	/// <summary>
	/// 아이템 선택
	/// </summary>
	/// <param name="uiItem"></param>
	void ItemSelect(UIInvenItem uiItem, ItemCellInvenItem cell)
	{
		// Warehouse mode is view-only, so taps do nothing.
		if(INVENTYPE.INVENTYPE_WAREHOUSE == _invenType)
		{
			return;
		}
		if(_invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL)
		{
			// Only new selections are counted; a selection is refused once the number already
			// selected is greater than Const.MAX_EQUIP_ENCHANT_MAT_COUNT.
			if(!cell.IsSelect)
			{
				// "강화에 필요한 제료가 "
				if( _listInven.Where(i => { var s = true;
					return i.IsSelect == s; }).ToList().Count > Const.MAX_EQUIP_ENCHANT_MAT_COUNT )
				{
					ShowMessage(Localization.Get("841"));
					return;
				}
			}
		}
		
		// In equip mode the previous pick is toggled back, so only one cell at a time is
		// highlighted.
		if(_SelectCellItem != null && _SelectItem != null && _invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM)
		{
			_SelectCellItem.IsSelect = !_SelectCellItem.IsSelect;
			_gridItemList.UpdateCellData(_SelectCellItem.Index);
		}

		_goBtnItemUnEquip.SetActive(false);

		this._SelectItem = uiItem;
		this._SelectCellItem = cell;
		// Toggles the cell, which lets a second tap on the same cell clear it in the multi-select
		// modes.
		_SelectCellItem.IsSelect = !_SelectCellItem.IsSelect;
		_gridItemList.UpdateCellData(_SelectCellItem.Index);

		var itemInfo = _SelectItem.GetItemInfo();
		if (_invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM)
		{
			EquipItems(itemInfo);
		}
		else if(_invenType == INVENTYPE.INVENTYPE_EQUIP_ENCHANT)
		{
			// Enchant mode passes the item to the caller and closes the panel; with no callback
			// the panel stays open.
			if (null != callbackEnchantSelect)
			{
				callbackEnchantSelect(itemInfo);
				OnBack();
			}

		}
		else if(_invenType == INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE)
		{
			// Disassemble mode toggles the item in the shared list, capped at
			// Const.MAX_DISASSEMBLE entries.
			if(!_listDisSelectedItem.Contains(itemInfo))
			{
				if(_listDisSelectedItem.Count >= Const.MAX_DISASSEMBLE)
				{
					ShowMessage(Localization.Get("819"));
				}
				else
				{
					_listDisSelectedItem.Add(itemInfo);
				}
			}
			else
			{
				_listDisSelectedItem.Remove(itemInfo);
			}
		}
	}

	/// <summary>
	/// Chooses between a plain equip, unequip-then-equip, or offering the unequip button, depending
	/// on where the item is worn now.
	/// </summary>
	private void EquipItems(LO_ClientNetwork.ItemInfo itemInfo)
	{
		ClientItemInfo equipedItem = DataManager.Instance.GetEquipItem(itemInfo.ItemSN);
		// If the item is not worn anywhere, it equips into an empty slot at once; otherwise it
		// first unequips the slot's current item and lets coChangeEquip send the equip after the
		// unequip succeeds.
		if(null == equipedItem)		// 착용중인 장비 없음
		{
			//장착인데 장착할 장비가 없다면...
			if(TargetItemSN == 0)
			{
				OnBtnEquip();
			}
			else
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_UNSET_EQUIPITEM(DataManager.Instance.AccessToken, DataManager.Instance.WID, TargetPCID, TargetEquipSlotNo);
				StartCoroutine(coChangeEquip());
			}
		}
		else if(null != clientPcInfo.PCEquipSlotList)
		{
			// If this character already wears the item, only the unequip button appears; if
			// another character wears it, that copy is unequipped first and then equipped here.
			PCEquipSlotInfo _info = clientPcInfo.PCEquipSlotList.Find(p => p.EquippedItemInfo.ItemSN == itemInfo.ItemSN);
			if(_info != null)
			{
				if(_invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM)
				{
					_goBtnItemUnEquip.SetActive(true);
				}
			}
			else
			{
				OnBtnUnequip();
				StartCoroutine(coChangeEquip());
			}
		}
	}

	void HandlePakcetSetEquipItem(LO_ClientNetwork.WebResponseState obj)
	{
		var recv = obj as LO_ClientNetwork.W2C_SET_EQUIPITEM;
		ShowWaitMessage(false);

		// Closes the popup only on a successful equip; the wait indicator is hidden either way.
		if(recv.result.ErrorCode == 0)
		{
			KeyListener.GetClass().DeletePopupObj();
		}
	}

	/// <summary>
	/// On success outside a change flow, the popup closes; inside one, coChangeEquip goes on to the
	/// equip. On failure the change flow is cancelled.
	/// </summary>
	void HandlePakcetUnSetEquipItem(LO_ClientNetwork.WebResponseState obj)
	{
		var recv = obj as LO_ClientNetwork.W2C_UNSET_EQUIPITEM;
		if(recv.result.ErrorCode == 0)
		{
			unquip = true;
			if(!changeEquip)
			{
				KeyListener.GetClass().DeletePopupObj();
			}
		}
		else
		{
			ShowWaitMessage(false);
			changeEquip = false;
		}
	}

	/// <summary>
	/// Waits frame by frame until the unequip response sets unquip, or a failure clears
	/// changeEquip, then equips only on success and resets both flags for the next change.
	/// </summary>
	IEnumerator coChangeEquip()
	{
		changeEquip = true;
		while(!unquip && changeEquip)
		{
			yield return null;
		}
		if(unquip)
			OnBtnEquip();
		changeEquip = false;
		unquip = false;
	}

	void MemeberCheck()
	{
	}
	#region ButtonPress
	/// <summary>
	/// 장착버튼
	/// </summary>
	public void OnBtnEquip()
	{
		// Sends the equip request for the selected item to the target character and slot; the
		// response arrives through HandlePakcetSetEquipItem.
		if(_SelectItem != null)
		{
			ShowWaitMessage(true);
			LO_ClientNetwork.ItemInfo it = _SelectItem.GetItemInfo();
			C2WPacket.Send_C2W_SET_EQUIPITEM(DataManager.Instance.AccessToken, DataManager.Instance.WID, it.ItemSN, it.InvenCategory, it.InvenPos, 
			                                 it.ItemKeyString, TargetPCID, TargetPCKeyString, TargetEquipSlotNo);
		}
	}

	/// <summary>
	/// Puts the panel in equip mode for one character slot; searchItemType limits the list to one
	/// item type.
	/// </summary>
	public void SetEquipPc(ITEM_TYPE searchItemType, ulong TargetPCID, string TargetPCKeyString, byte TargetEquipSlotNo, ulong TargetItemSN)
	{
		this._searchItemType = searchItemType;
		this._invenType = INVENTYPE.INVENTYPE_EQUIP_ITEM;
		this.TargetEquipSlotNo = TargetEquipSlotNo;
		this.TargetPCID = TargetPCID;
		this.TargetPCKeyString = TargetPCKeyString;
		this.TargetItemSN = TargetItemSN;
	}

	/// <summary>
	/// The callback gets the tapped item, and the panel then closes.
	/// </summary>
	public void SetEnchant(System.Action<ClientItemInfo> callbackEnchantSelect)
	{
		this._invenType = INVENTYPE.INVENTYPE_EQUIP_ENCHANT;
		this.callbackEnchantSelect = callbackEnchantSelect;
	}

	/// <summary>
	/// 강화재료 타입
	/// </summary>
	public void SetMaterial(LO_ClientNetwork.ItemInfo TargetItem, List<LO_ClientNetwork.ItemInfo> needItem, System.Action<List<ClientItemInfo>> callbackEnchantMat)
	{
		// TargetItem is hidden from the list, and needItem is kept by reference for pre-selection.
		this._TargetEnchantItem = TargetItem;
		this._EnchantNeed = needItem;
		this._invenType = INVENTYPE.INVENTYPE_EQUIP_MATRIAL;
		this.callbackEnchantMat = callbackEnchantMat;
	}

	/// <summary>
	/// The callback is fired once by OnBtnMatrialDecision with the shared list.
	/// </summary>
	public void SetDisassemble(List<ClientItemInfo> listSelectedItem, System.Action<List<ClientItemInfo>> callback)
	{
		callbackDisassemble = callback;
		this._listDisSelectedItem = listSelectedItem;
		this._invenType = INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE;
	}

	/// <summary>
	/// 해제버튼 (타입이 _장착일첼쓰데없음)
	/// </summary>
	public void OnBtnUnequip()
	{
		// Unequips from whichever character and slot the item info says it is in, which may not be
		// TargetPCID.
		if (_invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM && _SelectItem != null)
		{
			LO_ClientNetwork.ItemInfo it = _SelectItem.GetItemInfo();
			if (it != null && it.EquippedPCID != 0)
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_UNSET_EQUIPITEM(DataManager.Instance.AccessToken, DataManager.Instance.WID, it.EquippedPCID, it.EquipSlot);
			}
		}
	}

	public void OnBtnSortRank()
	{
		Sroting(SortRank);
	}

	public void OnBtnSortType()
	{
		Sroting(SortItemType);
	}

	public void OnBtnSortLevel()
	{
		Sroting(SortLevel);
	}

	public void OnBtnSortUse()
	{
		Sroting(SortUse);
	}

	/// <summary>
	/// Selects every grade-2 cell, and in disassemble mode also adds it to the shared list; cells
	/// are only set, never cleared.
	/// </summary>
	public void OnBtnBRankSelect()
	{
		_SelectCount = 0;

		foreach(ItemCellInvenItem ff in _listInven.Where(i => i.GetGrade() == 2))
		{
			// _SelectCount starts at 0 each press and ignores cells already selected, and the loop
			// stops with a message once it goes past Const.MAX_EQUIP_ENCHANT_MAT_COUNT.
			if(_SelectCount > Const.MAX_EQUIP_ENCHANT_MAT_COUNT)
			{
				ShowMessage(Localization.Get("841"));
				return;
			}
			ff.IsSelect = true;
			_SelectCount++;

			if( _invenType == INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE )
			{
				if( false == _listDisSelectedItem.Contains( ff.itemInfo ) )
				{
					_listDisSelectedItem.Add( ff.itemInfo );
				}
			}

			_gridItemList.UpdateCellData(ff.Index);
		}
	}

	/// <summary>
	/// Confirms the current selection to the caller and closes the panel.
	/// </summary>
	public void OnBtnMatrialDecision()
	{
		if(_invenType == INVENTYPE.INVENTYPE_EQUIP_DISASSEMBLE)
		{
			bool bShowMsg = false;
			// Asks for confirmation if any chosen item has enchant level 2 or more or is S rank or
			// higher.
			if( null != _listDisSelectedItem.Find(p => p.EnchantLevel >= 2 || Common.GetItemGrade(p) >= Const.CHARACTER_S_RANK) )
			{
				bShowMsg = true;
			}

			if( bShowMsg )
			{
				ShowMessageBox(Localization.Get("294"),	// 알림
					Localization.Get("293"),	// S급 이상 or 강화된 아이템 지우려면 한번 더 클릭
					GlobalDefines.MessageType.YESNO,
					() =>
					{
						if(null != callbackDisassemble)
						{
							callbackDisassemble(_listDisSelectedItem);
							// Clearing the callback after the first call keeps it from firing
							// twice.
							callbackDisassemble = null;
						}
						OnBack();
					});
			}
			else
			{
				if(null != callbackDisassemble)
				{
					callbackDisassemble(_listDisSelectedItem);
					callbackDisassemble = null;
				}

				OnBack();
			}
		}
		else
		if(null != callbackEnchantMat)
		{
			// Material mode sends back the itemInfo of every selected cell in _listInven,
			// including ones hidden by the filters.
			callbackEnchantMat(_listInven.Where(i => i.IsSelect == true).Select(i => i.itemInfo).ToList());
			OnBack();
		}
	}
	#endregion
	#region Sort
	/// <summary>
	/// 정렬을 갱신시킵니다
	/// </summary>
	/// <param name="sortFunc">정렬 함수</param>
	private void Sroting(System.Comparison<IReuseCellData> sortFunc)
	{
		// 기존의 정렬과 같다면 오름, 내림차순 바꿔준다
		if (_gridItemList.onCustomSort == sortFunc)
		{
			// Choosing the same comparer again flips between descending and ascending order.
			_invertSort = -_invertSort;
		}
		else
		{
			_invertSort = 1;       // 다르면 1로 초기화
		}
		_gridItemList.onCustomSort = sortFunc;
		_gridItemList.UpdateAllCellData();
	}

	/// <summary>
	/// 등급별로 정렬을 함.
	/// </summary>
	/// <param name="A"></param>
	/// <param name="B"></param>
	/// <returns></returns>
	public int SortRank(IReuseCellData A, IReuseCellData B)
	{
		// Compares grade, then use, then level, then target type; with _invertSort 1 the larger
		// value sorts first, and equal items return 0.
		if (A.GetGrade() > B.GetGrade())
		{
			return -_invertSort;
		}
		else if (A.GetGrade() < B.GetGrade())
		{
			return _invertSort;
		}

		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		else if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}

		if (A.GetLevel() > B.GetLevel())
		{
			return -_invertSort;
		}
		else if (A.GetLevel() < B.GetLevel())
		{
			return _invertSort;
		}

		if (A.GetTargetType() > B.GetTargetType())
		{
			return -_invertSort;
		}
		else if (A.GetTargetType() < B.GetTargetType())
		{
			return _invertSort;
		}

		return 0;
	}

	/// <summary>
	/// 사용여부로 정렬을 함.
	/// </summary>
	/// <param name="A"></param>
	/// <param name="B"></param>
	/// <returns></returns>
	public int SortUse(IReuseCellData A, IReuseCellData B)
	{
		// Compares use, then level, then grade, then target type.
		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		else if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}

		if (A.GetLevel() > B.GetLevel())
		{
			return -_invertSort;
		}
		else if (A.GetLevel() < B.GetLevel())
		{
			return _invertSort;
		}

		if (A.GetGrade() > B.GetGrade())
		{
			return -_invertSort;
		}
		else if (A.GetGrade() < B.GetGrade())
		{
			return _invertSort;
		}

		if (A.GetTargetType() > B.GetTargetType())
		{
			return -_invertSort;
		}
		else if (A.GetTargetType() < B.GetTargetType())
		{
			return _invertSort;
		}

		return 0;
	}


	/// <summary>
	/// 타입별로 정렬
	/// </summary>
	/// <param name="A"></param>
	/// <param name="B"></param>
	/// <returns></returns>
	public int SortItemType(IReuseCellData A, IReuseCellData B)
	{
		// Compares target type, then use, then level, then grade.
		if (A.GetTargetType() > B.GetTargetType())
		{
			return -_invertSort;
		}
		else if (A.GetTargetType() < B.GetTargetType())
		{
			return _invertSort;
		}

		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		else if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}

		if (A.GetLevel() > B.GetLevel())
		{
			return -_invertSort;
		}
		else if (A.GetLevel() < B.GetLevel())
		{
			return _invertSort;
		}

		if (A.GetGrade() > B.GetGrade())
		{
			return -_invertSort;
		}
		else if (A.GetGrade() < B.GetGrade())
		{
			return _invertSort;
		}

		return 0;
	}

	/// <summary>
	/// 레벨순으로 정렬
	/// </summary>
	/// <param name="A"></param>
	/// <param name="B"></param>
	/// <returns></returns>
	public int SortLevel(IReuseCellData A, IReuseCellData B)
	{

		// Compares level, then use, then grade, then target type.
		if (A.GetLevel() > B.GetLevel())
		{
			return -_invertSort;
		}
		else if (A.GetLevel() < B.GetLevel())
		{
			return _invertSort;
		}

		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		else if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}

		if (A.GetGrade() > B.GetGrade())
		{
			return -_invertSort;
		}
		else if (A.GetGrade() < B.GetGrade())
		{
			return _invertSort;
		}

		if (A.GetTargetType() > B.GetTargetType())
		{
			return -_invertSort;
		}
		else if (A.GetTargetType() < B.GetTargetType())
		{
			return _invertSort;
		}

		return 0;
	}

	/// <summary>
	/// Compares only grade, then use.
	/// </summary>
	public int SortLevelInvenSquad(IReuseCellData A, IReuseCellData B)
	{
		if (A.GetGrade() > B.GetGrade())
		{
			return -_invertSort;
		}
		else if (A.GetGrade() < B.GetGrade())
		{
			return _invertSort;
		}

		if (A.GetUse() > B.GetUse())
		{
			return -_invertSort;
		}
		else if (A.GetUse() < B.GetUse())
		{
			return _invertSort;
		}

		return 0;
	}
	#endregion

	private void onReposition()
	{
	}
	/// <summary>
	/// Rebuilds the visible grid from _listInven, keeping cells that pass both the grade and type
	/// toggles, so relaxing a toggle brings hidden cells back.
	/// </summary>
	public void ToogleChangeItem()
	{
		_gridItemList.ClearItem(false);

		for(int i=0;i<_listInven.Count;++i)
		{
			ItemCellInvenItem _listItem = _listInven[i];
			if (IsFilerItemGrade(_listItem.itemInfo.TableItemEquip) && 
					IsFilterItemType(_listItem.itemInfo.TableItemEquip))
			{
				_gridItemList.AddItem(_listItem);
			}
		}
		_gridItemList.UpdateAllCellData();
	}

	protected bool IsFilerItemGrade(Table_ItemEquip tItem)
	{
		// Toggle i stands for grade i + 2, so the four toggles cover grades 2 to 5; an item passes
		// if any checked toggle matches its grade.
		for (int i=0;i<4;++i)
		{
			if (_toggleItemGrade[i].value && tItem.ItemGrade == (i + 2))
			{
				return true;
			}
		}


		return false;
	}

	protected bool IsFilterItemType(Table_ItemEquip tItem)
	{
		// Toggle i stands for item type i, for types 0 to 2; with none checked every item is
		// filtered out.
		for (int i=0;i<3;++i)
		{
			if (_toggleItemType[i].value && tItem.ItemType == i)
			{
				return true;
			}
		}


		return false;
	}
	
}
