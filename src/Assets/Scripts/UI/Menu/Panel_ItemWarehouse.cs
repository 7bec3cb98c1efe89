/*
 * Shows an equipment inventory grid in one of three modes, selected by whichever setter is called
 * before Start. In the item mode an item is equipped to a target character slot by server packets.
 * The enchant mode returns a single picked item through a callback, and the material mode returns
 * every selected item. Start builds the grid and subscribes to the set/unset equip responses.
 * Those responses drive the flags that coChangeEquip polls when a slot must be emptied before
 * equipping. The sort buttons share the grid's custom comparer and a ±1 direction, and the
 * grade/type toggles hide items that fail either filter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class Panel_ItemWarehouse : Panel_Base {
	#region Enum
	/// <summary>
	/// Selects the panel's mode; the default is INVENTYPE_EQUIP_ITEM.
	/// </summary>
	public enum INVENTYPE : byte {
		INVENTYPE_EQUIP_ENCHANT  = 0,
		INVENTYPE_EQUIP_ITEM	 = 1,
		INVENTYPE_EQUIP_MATRIAL  = 2,
	}
	#endregion

	[SerializeField]
	private UILabel		_lblItemCount;
	[SerializeField]
	private UILabel		_lblNoItem;
	[SerializeField]
	private	UITexture	_texBG;
	[SerializeField] 
	private UIGrid	_gridItemList;
	[SerializeField]
	private GameObject _goEnchantMatBRankSelect;
	[SerializeField]
	private GameObject _goEnchantMatDecision;
	[SerializeField] 
	private UIPanel	_panel;
	[SerializeField]
	private UIToggle[]	_toggleItemGrade;
	[SerializeField]
	private UIToggle[]	_toggleItemType;

	private INVENTYPE _invenType				= INVENTYPE.INVENTYPE_EQUIP_ITEM;

	private ulong TargetPCID					= 0;			// pc에게 장착시킬때지정
	private ulong TargetItemSN					= 0;			// pc에게 장착시킬때 변경할 SN
	private string TargetPCKeyString			= null;			
	private byte TargetEquipSlotNo				= 0;
	/// <summary>
	/// Either 1 or -1; all comparers multiply their result by it, so it flips every sort order.
	/// </summary>
	private int _invertSort						= 1;
	private UIInvenItem _SelectItem;
	/// <summary>
	/// Every grid row created in Start, including rows hidden by the filters.
	/// </summary>
	private List<UIInvenItem>	_listInven		= new List<UIInvenItem>();
	private LO_ClientNetwork.ItemInfo _TargetEnchantItem;
	private List<LO_ClientNetwork.ItemInfo> _EnchantNeed = new List<LO_ClientNetwork.ItemInfo>();
	private ClientPcInfo clientPcInfo;

	/// <summary>
	/// Set when an unequip succeeds; coChangeEquip reads it to decide whether to equip the new
	/// item.
	/// </summary>
	private bool unquip = false;
	/// <summary>
	/// True while coChangeEquip waits; it keeps a successful unequip from closing the popup before
	/// the new item is equipped.
	/// </summary>
	private bool changeEquip = false;

	private System.Action<ClientItemInfo> callbackEnchantSelect;		// 강화시
	private System.Action<List<ClientItemInfo>>	callbackEnchantMat;	// 강화재료 일때

	/// <summary>
	/// __MAX__ means no item-type filter.
	/// </summary>
	private ITEM_TYPE	_searchItemType = ITEM_TYPE.__MAX__;
	
	public override void Start() {
		base.Start();

		Show( true, false, false );
		AddResources( false );


		// The rank-select control is shown only in material mode.
		_goEnchantMatBRankSelect.SetActive( false );
		if( _invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM ) {
		}
		else if( _invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL ) {
			_goEnchantMatBRankSelect.SetActive( true );
		}

		KeyListener.GetClass().AddPopupObj( this.gameObject );
		
		_texBG.mainTexture	= SingleTon<ResourceManager>.Instance.LoadTexture( "UI_Squad_Main_Common_Frame_BG" );

		// SortUse is the starting comparer, so the first press of the Use sort button reverses it
		// instead of applying it.
		_gridItemList.sorting = UIGrid.Sorting.Custom;
		_gridItemList.onCustomSort = SortUse;
		_gridItemList.onReposition = onReposition;

		Table_PC tPc = null;

		// Target character data is loaded only when SetEquipPc gave a nonzero ID.
		if( TargetPCID > 0 ) {
			clientPcInfo = SingleTon<DataManager>.Instance.GetMyPCClient( TargetPCID );
			tPc = SingleTon<DataManager>.Instance.GetTablePC( TargetPCID );
		}

		List<ClientItemInfo> listEquipItem = SingleTon<DataManager>.Instance.GetAllEquipItem();

		// Material mode lists all items returned by GetAllItemWithOutAction instead of only
		// equipment.
		if( _invenType == INVENTYPE.INVENTYPE_EQUIP_MATRIAL ) {
			listEquipItem = SingleTon<DataManager>.Instance.GetAllItemWithOutAction();
		}

		int itemCount = 0;
		if( listEquipItem != null ) {
			foreach( var item in listEquipItem ) {
				// The item being enchanted is not offered as its own material.
				if( _TargetEnchantItem == item ) {
					continue;
				}

				// When a type filter is set, items of any other type are skipped.
				if( item.ItemType != (int)_searchItemType && _searchItemType != ITEM_TYPE.__MAX__ )
					continue;

				Table_ItemEquip tItemEquip = SingleTon<DataManager>.Instance.GetTableItemEquip( item.ItemKeyString );
				UIInvenItem uiItem = NGUITools.AddChild( _gridItemList.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct( "UIInvenItem" ) ).GetComponent<UIInvenItem>();
				uiItem.SetItemInfo( item, (bool isPossible, UIInvenItem uiInvenItem)=> {
				} );
				// 강화 아이템 셀랙된건 이미 표시해줘야됨
				if( _EnchantNeed.Find( i=>i.ItemSN == item.ItemSN ) != null ) {
					uiItem.ToggleSelect();
				}

				uiItem.LockFuncHide();
				_listInven.Add( uiItem );
				++itemCount;
			}
		}
		// The label shows the number of rows added against the equipment inventory capacity, for
		// example "37 / 100".
		_lblItemCount.text	= string.Format( "{0} / {1}", itemCount, SingleTon<DataManager>.Instance.GetInvenMaxCount(GlobalDefines.INVENTYPE.INVEN_EQUIP) );
		_lblNoItem.gameObject.SetActive( itemCount == 0 );
		
		// Both responses are handled until OnDestroy removes every listener for this panel.
		EventManager.StartListening( this, LO_ClientNetwork.W2CPacketID.C2W_SET_EQUIPITEM, HandlePakcetSetEquipItem );
		EventManager.StartListening( this, LO_ClientNetwork.W2CPacketID.C2W_UNSET_EQUIPITEM, HandlePakcetUnSetEquipItem );
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();

		EventManager.StopListening( this );

		// Callbacks are cleared so the destroyed panel no longer holds references to them.
		callbackEnchantSelect		= null;
		callbackEnchantMat		= null;
	}

	private void ItemSelect( UIInvenItem uiItem ) {
		// In item mode only one row can be selected, so the previous row is toggled off. In other
		// modes the toggles add up.
		if( _SelectItem != null && _invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM ) {
			_SelectItem.ToggleSelect();
		}
		_SelectItem	= uiItem;
		_SelectItem.ToggleSelect();

		var itemInfo = _SelectItem.GetItemInfo();
		if( _invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM ) {
			EquipItems( itemInfo );
		}
		else if( _invenType == INVENTYPE.INVENTYPE_EQUIP_ENCHANT && callbackEnchantSelect != null )	{
			// Enchant mode hands the item back and closes the panel right away.
			callbackEnchantSelect( itemInfo );
			OnBack();
		}
	}

	private void EquipItems(LO_ClientNetwork.ItemInfo itemInfo) {
		// An item not equipped anywhere is equipped straight away if the target slot is empty
		// (TargetItemSN 0). If the slot is filled, it is emptied first and coChangeEquip equips
		// the item after the unequip response.
		if( SingleTon<DataManager>.Instance.GetEquipItem( itemInfo.ItemSN ) == null ) {
			if( TargetItemSN == 0 ) {
				OnBtnEquip();
			} else {
				LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_EQUIPITEM( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetPCID, TargetEquipSlotNo );
				StartCoroutine( coChangeEquip() );
			}
		}
		else if( clientPcInfo.PCEquipSlotList != null ) {
			// An item worn by another character is first removed from that character's slot. An
			// item already on this character changes nothing.
			if(clientPcInfo.PCEquipSlotList.Find (p=>p.EquippedItemInfo.ItemSN ==itemInfo.ItemSN) ==null) {
				LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_EQUIPITEM( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, itemInfo.EquippedPCID, itemInfo.EquipSlot );
				StartCoroutine( coChangeEquip() );
			}
		}
	}

	private void HandlePakcetSetEquipItem(LO_ClientNetwork.WebResponseState obj) {
		LO_ClientNetwork.W2C_SET_EQUIPITEM result = obj as LO_ClientNetwork.W2C_SET_EQUIPITEM;
		ShowWaitMessage( false );
		
		// A zero error code means success; the popup is closed only then.
		if( result.result.ErrorCode == 0 ) {
			KeyListener.GetClass().DeletePopupObj();
		}
	}
	private void HandlePakcetUnSetEquipItem(LO_ClientNetwork.WebResponseState obj) {
		LO_ClientNetwork.W2C_UNSET_EQUIPITEM result = obj as LO_ClientNetwork.W2C_UNSET_EQUIPITEM;
		ShowWaitMessage( false );
		
		if( result.result.ErrorCode == 0 ) {
			unquip = true;
			// During a slot swap the popup stays open, because coChangeEquip still has to send the
			// equip.
			if( !changeEquip)KeyListener.GetClass().DeletePopupObj();
		}
		else {
			// A failed unequip clears changeEquip, which ends the coroutine's wait without
			// equipping.
			changeEquip = false;
		}
	}

	/// <summary>
	/// Corutin
	/// </summary>
	/// <returns>The change equip.</returns>
	private IEnumerator coChangeEquip() {
		changeEquip = true;
		// Checks once per frame until the unequip succeeds or fails.
		while( !unquip && changeEquip ) {
			yield return null;
		}
		if( unquip )
			OnBtnEquip();
		// Both flags are reset so the next swap starts clean.
		changeEquip = false;
		unquip = false;
	}

	private void MemeberCheck() {
	}

	public void OnBtnEquip() {
		if( _SelectItem != null ) {
			// The wait message stays up until a set-equip response arrives.
			ShowWaitMessage( true );

			LO_ClientNetwork.ItemInfo itemInfo = _SelectItem.GetItemInfo();
			LO_ClientNetwork.C2WPacket.Send_C2W_SET_EQUIPITEM( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, itemInfo.ItemSN, itemInfo.InvenCategory, itemInfo.InvenPos, itemInfo.ItemKeyString, TargetPCID, TargetPCKeyString, TargetEquipSlotNo );
		}
	}

	/// <summary>
	/// 특정 캐릭터에게 장착 시킬때
	/// </summary>
	public void SetEquipPc( ITEM_TYPE searchItemType, ulong TargetPCID, string TargetPCKeyString, byte TargetEquipSlotNo, ulong TargetItemSN ) {
		_searchItemType			= searchItemType;

		_invenType				= INVENTYPE.INVENTYPE_EQUIP_ITEM;
		this.TargetEquipSlotNo	= TargetEquipSlotNo;

		this.TargetPCID			= TargetPCID;
		this.TargetPCKeyString	= TargetPCKeyString;

		this.TargetItemSN		= TargetItemSN;
	}

	/// <summary>
	/// 강화화면에서 칩 선택시 사용
	/// </summary>
	public void SetEnchant( System.Action<ClientItemInfo> callbackEnchantSelect ) {
		_invenType			= INVENTYPE.INVENTYPE_EQUIP_ENCHANT;
		this.callbackEnchantSelect = callbackEnchantSelect;
	}
	public void SetMaterial( LO_ClientNetwork.ItemInfo TargetItem, List<LO_ClientNetwork.ItemInfo> needItem, System.Action<List<ClientItemInfo>> callbackEnchantMat ) {
		_TargetEnchantItem	= TargetItem;
		_EnchantNeed		= needItem;
		_invenType			= INVENTYPE.INVENTYPE_EQUIP_MATRIAL;
		this.callbackEnchantMat		= callbackEnchantMat;
	}

	public void OnBtnUnequip() {
		if( _invenType == INVENTYPE.INVENTYPE_EQUIP_ITEM && _SelectItem != null ) {

			LO_ClientNetwork.ItemInfo itemInfo = _SelectItem.GetItemInfo();
			// Only an item that is actually equipped (EquippedPCID not 0) is removed, from the
			// character and slot it is in.
			if( itemInfo != null && itemInfo.EquippedPCID != 0) {
				ShowWaitMessage( true );
				LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_EQUIPITEM( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, itemInfo.EquippedPCID, itemInfo.EquipSlot );
			}
		}
		
	}

	#region SortingLogic
	/// <summary>
	/// Buttons
	/// </summary>
	public void OnBtnSortRank() {
		Sroting( SortRank );
	}
	public void OnBtnSortType() {
		Sroting( SortItemType );
	}
	public void OnBtnSortLevel() {
		Sroting( SortLevel );
	}
	public void OnBtnSortUse() {
		Sroting( SortUse );
	}

	/// <summary>
	/// 칩강화화면에서만 사용중
	/// </summary>
	public void OnBtnBRankSelect() {
		// Selects every row whose GetRank() is 2, without clearing earlier selections.
		List<UIInvenItem> listAllSelect = _listInven.Where( i => i.GetRank() == 2 ).ToList();
		foreach( var uiIItem in listAllSelect ) {
			uiIItem.Select( true );
		}
	}
	public void OnBtnMatrialDecision() {
		if( callbackEnchantMat != null ) {
			// Returns the item info of every selected row, hidden ones included, then closes.
			callbackEnchantMat( _listInven.Where(i=>i.IsSelect() == true).Select(i=>i.GetItemInfo()).ToList() );
			OnBack();
		}
	}

	private void Sroting( Comparison<Transform> sortFunc ) {
		// Pressing the same sort again reverses its direction; a different sort starts at 1. For
		// example, Rank, Rank, Level gives descending rank, then ascending rank, then descending
		// level.
		if( _gridItemList.onCustomSort == sortFunc ) {
			_invertSort = -_invertSort;
		}
		else {
			_invertSort = 1;
		}
		_gridItemList.onCustomSort = sortFunc;
		// The grid applies the new order on its next reposition.
		_gridItemList.repositionNow = true;
	}
	// 등급 -> 사용 -> 레벨 -> 종류
	public int SortRank( Transform a, Transform b ) {
		UIInvenItem invenA	= a.GetComponent<UIInvenItem>();
		UIInvenItem invenB	= b.GetComponent<UIInvenItem>();
		// With _invertSort 1, a higher value returns -1 and comes first, so every key sorts high
		// to low; -1 reverses this.
		if( invenA.GetRank() > invenB.GetRank() ) {
			return -_invertSort;
		}
		else if( invenA.GetRank() < invenB.GetRank() ) {
			return _invertSort;
		}
		else {
			if( invenA.GetUse() > invenB.GetUse() ) {
				return -_invertSort;
			}
			else if( invenA.GetUse() < invenB.GetUse() ) {
				return _invertSort;
			}
			else {
				if( invenA.GetLevel() > invenB.GetLevel() ) {
					return -_invertSort;
				}
				else if( invenA.GetLevel() < invenB.GetLevel() ) {
					return _invertSort;
				}
				else {
					if( invenA.GetItemType() > invenB.GetItemType() ) {
						return -_invertSort;
					}
					else if( invenA.GetItemType() < invenB.GetItemType() ) {
						return _invertSort;
					}
					else {
						return 0;
					}
				}
			}
		}
	}
	/// 사용 -> 등급 -> 종류
	public int SortUse( Transform a, Transform b ) {
		UIInvenItem invenA = a.GetComponent<UIInvenItem>();
		UIInvenItem invenB = b.GetComponent<UIInvenItem>();
		if( invenA.GetUse() > invenB.GetUse() ) {
			return -_invertSort;
		}
		else if( invenA.GetUse() < invenB.GetUse() ) {
			return _invertSort;
		}
		else {
			if( invenA.GetRank() > invenB.GetRank() ) {
				return -_invertSort;
			}
			else if( invenA.GetRank() < invenB.GetRank() ) {
				return _invertSort;
			}
			else {
				if( invenA.GetItemType() > invenB.GetItemType() ) {
					return -_invertSort;
				}
				else if( invenA.GetItemType() < invenB.GetItemType() ) {
					return _invertSort;
				}
				else {
					return 0;
				}
			}
		}
	}
	/// 종류 -> 사용 -> 레벨 -> 등급
	public int SortItemType( Transform a, Transform b ) {
		UIInvenItem invenA = a.GetComponent<UIInvenItem>();
		UIInvenItem invenB = b.GetComponent<UIInvenItem>();
		if( invenA.GetItemType() > invenB.GetItemType() ) {
			return -_invertSort;
		}
		else if( invenA.GetItemType() < invenB.GetItemType() ) {
			return _invertSort;
		}
		else {
			if( invenA.GetUse() > invenB.GetUse() ) {
				return -_invertSort;
			}
			else if( invenA.GetUse() < invenB.GetUse() ) {
				return _invertSort;
			}
			else {
				if( invenA.GetLevel() > invenB.GetLevel() ) {
					return -_invertSort;
				}
				else if( invenA.GetLevel() < invenB.GetLevel() ) {
					return _invertSort;
				}
				else {
					if( invenA.GetRank() > invenB.GetRank() ) {
						return -_invertSort;
					}
					else if( invenA.GetRank() < invenB.GetRank() ) {
						return _invertSort;
					}
					else {
						return 0;
					}
				}
			}
		}
	}

	// 레벨 -> 사용 -> 등급 -> 종류
	public int SortLevel( Transform a, Transform b ) {
		UIInvenItem invenA = a.GetComponent<UIInvenItem>();
		UIInvenItem invenB = b.GetComponent<UIInvenItem>();
		if( invenA.GetLevel() > invenB.GetLevel() ) {
			return -_invertSort;
		}
		else if( invenA.GetLevel() < invenB.GetLevel() ) {
			return _invertSort;
		}
		else {
			if( invenA.GetUse() > invenB.GetUse() ) {
				return -_invertSort;
			}
			else if( invenA.GetUse() < invenB.GetUse() ) {
				return _invertSort;
			}
			else {
				if( invenA.GetRank() > invenB.GetRank() ) {
					return -_invertSort;
				}
				else if( invenA.GetRank() < invenB.GetRank() ) {
					return _invertSort;
				}
				else {
					if( invenA.GetItemType() > invenB.GetItemType() ) {
						return -_invertSort;
					}
					else if( invenA.GetItemType() < invenB.GetItemType() ) {
						return _invertSort;
					}
					else {
						return 0;
					}
				}
			}
		}
	}
	//	등급 -> 사용
	public int SortLevelInvenSquad( UIInvenItem A, UIInvenItem B ) {
		if( A.GetRank() > B.GetRank() ) {
			return -_invertSort;
		}
		else if( A.GetRank() < B.GetRank() ) {
			return _invertSort;
		}
		else {
			if( A.GetUse() > B.GetUse() ) {
				return -_invertSort;
			}
			else if( A.GetUse() < B.GetUse() ) {
				return _invertSort;
			}
			else {
				return 0;
			}
		}
	}
	private void onReposition() {
		_panel.RebuildAllDrawCallsWithwidget();

		// Keeps _listInven in rank/use order after each grid layout.
		_listInven.Sort( SortLevelInvenSquad );

		foreach( var invItem in _listInven ) {
			// If nothing is selected yet, the row whose SN equals TargetItemSN is selected so the
			// currently equipped item shows as chosen. With TargetItemSN 0 the loop stops after
			// the first row unless that row's SN is also 0. The loop does nothing once an item is
			// selected.
			if( _SelectItem == null ) {
				if( TargetItemSN == invItem.GetItemSN() ) {
					invItem.OnSelectItem();
					break;
				} else {
					if( TargetItemSN == 0) {
						break;
					}
				}
			}
		}
	}

	#endregion

	#region FilterItem
	public void ToogleChangeItem() {
		for( int i = 0; i < _listInven.Count; i++ ) {
			UIInvenItem tItemEquip = _listInven[i];
			// A row stays visible only if it passes both the grade and the type filter, so
			// clearing every toggle of either group hides all rows.
			if( IsFilerItemGrade( tItemEquip.GetTableItemEquip() ) && IsFilterItemType( tItemEquip.GetTableItemEquip() ) ) {
				tItemEquip.gameObject.SetActive( true );
			}
			else {
				tItemEquip.gameObject.SetActive( false );
			}
			_gridItemList.repositionNow = true;
		}
	}
	/// <summary>
	/// Filter
	/// </summary>
	protected bool IsFilerItemGrade( Table_ItemEquip tItem ) {
		// Grade toggle j stands for ItemGrade j + 2: toggle 0 is grade 2 and toggle 3 is grade 5.
		// The array needs at least four entries.
		for( int j = 0; j < 4; j++ ) {
			if( _toggleItemGrade[j].value && tItem.ItemGrade == ( j + 2 ) ) {
				return true;
			}
		}
		return false;
	}
	protected bool IsFilterItemType( Table_ItemEquip tItem ) {
		for( int i = 0; i < 3; i++ ) {
			// Type toggle i stands for ItemType i (0, 1 or 2); the array needs at least three
			// entries.
			if( _toggleItemType[i].value && tItem.ItemType == i ) {
				return true;
			}
		}
		return false;
	}
	#endregion
}
