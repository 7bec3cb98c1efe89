/*
 * Displays one equipment item as a reusable scroll-list cell. UpdateData takes the cell data,
 * applies its selection flag and calls SetItemInfo. SetItemInfo fills the icon, the name with its
 * enchant suffix, grade, description, lock state, grade frame and an equipped marker. A long press
 * opens an item tooltip built from the bound item and its table row. Selecting passes the callback
 * a usable flag plus the cell itself, and the getters and IUIInven members expose the bound data.
 */
using System;
using UnityEngine;

public class UIInvenItem : UIReuseScrollViewCell, IUIInven
{
	#region Variable

	[SerializeField]	private UISprite 	_sprItemIcon;
	[SerializeField]	private UITexture	_texItemIcon;
	[SerializeField]	private UILabel		_lblName;
	[SerializeField]	private UILabel		_lblDesc;
	[SerializeField]	private UISprite		_sprGrade;
	[SerializeField]	private GameObject	_goSelect;
	[SerializeField]	private GameObject 	_goUsed;
	[SerializeField]	private UISprite		_sprUsePcIcon;
	[SerializeField] 	private UILabel 	_lblEnchantLevel;
	[SerializeField]	private UIButton	_btnSelect;
	[SerializeField]	private GameObject	_goLock;
	[SerializeField]	private GameObject	_goUnLock;
	[SerializeField]	private GameObject	_goLockFunc;
	[SerializeField]	private GameObject[] _goGradeFrame;
	[SerializeField]	private GameObject	_goOtherUser;

	private bool				_Selected;
	private UIWidget[] 			_uiWidgets 			= null;
	private Action<bool, UIInvenItem>	_calbackSelect;
	private Action				_callbackClear;
	private ClientItemInfo		_itemInfo;
	private Table_ItemEquip 	_tableItem;
	private ItemCellInvenItem _cell;
	/// <summary>
	/// The cell data last applied by UpdateData; it stays null until the first call.
	/// </summary>
	public ItemCellInvenItem CellData{ get{ return _cell; } }

	#endregion
	#region Function

	private void Awake()
	{
		// Starts unselected; UpdateData later applies the flag stored in the cell data.
		_goSelect.SetActive(false);
	}
	void Start()
	{
		_uiWidgets = GetComponentsInChildren<UIWidget>(true);

		UIEventListener listener = UIEventListener.Get(_btnSelect.gameObject);
		listener.onLongPress += onTooltip;
	}

	public override int Index
	{
		get
		{
			// Before any cell data arrives, the index reads as 0.
			if(_cell == null)
				return 0;
			
			return _cell.Index;
		}
	}

	void OnDestroy()
	{
		if(_calbackSelect != null)
			_calbackSelect = null;
	}

	private void onTooltip(GameObject go)
	{
		// Each long press instantiates a new tooltip prefab at the UI root and hands it the
		// current item and table row.
		Panel_ItemTooltip itemTooltip = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemTooltip")).GetComponent<Panel_ItemTooltip>();
		itemTooltip.SetItemTooltip(_itemInfo, _tableItem);
	}

	public void SetItemInfo(ClientItemInfo itemInfo, Action<bool, UIInvenItem> callbackSelect = null)
	{
		_goOtherUser.SetActive(false);
		_itemInfo = itemInfo;
		_sprItemIcon.gameObject.SetActive(true);

		_tableItem = SingleTon<DataManager>.Instance.GetTableItemEquip(itemInfo.ItemKeyString);
		
		// Falls back to a fixed sprite name when the table row has no image name.
		_sprItemIcon.spriteName = string.IsNullOrEmpty(_tableItem.ImgName) ? "icon_weapon_03_Tier1_2" : _tableItem.ImgName;
		
		// For example, name "Blade" with enchant 3 shows "Blade+3"; enchant 0 adds nothing.
		_lblName.text = _tableItem.ItemName + (itemInfo.EnchantLevel > 0 ? "+" + itemInfo.EnchantLevel : string.Empty);
		_calbackSelect = callbackSelect;
		_sprGrade.spriteName = Common.GetItemGradeSpriteNameCommon((ITEM_TYPE)_tableItem.ItemType, _tableItem.ItemGrade);

		string strDesc = Common.GetItemDesc(itemInfo);
		_lblDesc.text = strDesc;

		_goUsed.SetActive(false);
		_lblEnchantLevel.text = itemInfo.EnchantLevel.ToString();

		// A nonzero EquippedPCID marks the item as worn, and the marker shows that character's
		// icon. If that character is in exploration, the other-user marker turns on, which makes
		// OnSelectItem report false.
		if (_itemInfo.EquippedPCID > 0)
		{
			_goUsed.SetActive(true);
			_sprUsePcIcon.spriteName = Common.GetPcInvenSpriteName(_itemInfo.EquippedPCID);

			ClientPcInfo clientPcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(_itemInfo.EquippedPCID);

			if(SingleTon<DataManager>.Instance.IsExploration(_itemInfo.EquippedPCID))
			{
				_goOtherUser.SetActive(true);
			}
		}

		// Lock display is skipped entirely unless both objects are assigned.
		if(_goLock != null && _goUnLock != null)
		{
			// IsLock of 1 shows the lock object; any other value shows the unlock object.
			if(_itemInfo.IsLock == 1)
			{
				_goLock.SetActive(true);
				_goUnLock.SetActive(false);
			}
			else
			{
				_goLock.SetActive(false);
				_goUnLock.SetActive(true);
			}
		}

		if (_goGradeFrame != null)
		{
			if (_goGradeFrame.Length > 0)
			{
				foreach(GameObject goFrame in _goGradeFrame)
				{
					goFrame.SetActive(false);
				}

				// Frames are indexed from grade 2: grade 2 uses frame 0 and grade 4 uses frame 2,
				// so ItemGrade must be at least 2 and within the array.
				_goGradeFrame[_tableItem.ItemGrade - 2].SetActive(true);
			}
		}
	}

	public int GetRank()
	{
		return _tableItem.ItemGrade;
	}

	public int GetUse()
	{
		return _itemInfo.EquippedPCID > 0 ? 1 : 0;
	}

	public string GetName()
	{
		return _tableItem.ItemName;
	}

	public int GetLevel()
	{
		return _itemInfo.EnchantLevel;
	}

	/// <summary>
	/// Items report a fixed slot number of 1.
	/// </summary>
	public byte GetSlotNumber()
	{
		return 1;
	}

	public ulong GetItemUID()
	{
		return _itemInfo.ItemUID;
	}

	public ulong GetItemSN()
	{
		return _itemInfo.ItemSN;
	}

	public void Notifiy()
	{
		// Start may not have run yet, so the widget list is fetched here if missing; every widget
		// is then marked to redraw.
		if(_uiWidgets == null) _uiWidgets = GetComponentsInChildren<UIWidget>(true);
		if(_uiWidgets != null && _uiWidgets.Length > 0)
		{
			foreach(UIWidget widget in _uiWidgets)
				widget.MarkAsChanged();
		}
	}

	public void OnSelectItem()
	{
		if(_callbackClear != null)
		{
			_callbackClear();
		}

		if(_calbackSelect != null)
		{
			// The first argument is false when the wearing character is in exploration and true
			// otherwise; the second is this cell.
			_calbackSelect(!_goOtherUser.activeSelf, this);
		}
	}

	public void ToggleSelect()
	{
		_goSelect.SetActive(!_goSelect.activeSelf);
	}

	public void Select(bool select)
	{
		_goSelect.SetActive(select);
	}

	public ClientItemInfo GetItemInfo()
	{
		return _itemInfo;
	}

	public ITEM_TYPE GetItemType()
	{
		return (ITEM_TYPE)_itemInfo.ItemType;
	}

	public int GetEnchantLevel()
	{
		return _itemInfo.EnchantLevel;
	}

	public bool IsSelect()
	{
		return _goSelect.activeSelf;
	}

	public void SetSelectDisable()
	{
		// Destroys only the UIButton component and leaves the game object in place.
		Destroy(_btnSelect);
	}

	public Table_ItemEquip GetTableItemEquip()
	{
		return _tableItem;
	}

	internal void RefreshLock()
	{
		// Redraws the lock from the bound item info's current IsLock value, using the same rule as
		// SetItemInfo.
		if (_goLock != null && _goUnLock != null)
		{
			if (_itemInfo.IsLock == 1)
			{
				_goLock.SetActive(true);
				_goUnLock.SetActive(false);
			}
			else
			{
				_goLock.SetActive(false);
				_goUnLock.SetActive(true);
			}
		}
	}

	public void LockFuncHide()
	{
		_goLockFunc.SetActive(false);
	}

	/// <summary>
	/// IUIInven stat members with no item value; each returns a constant 0.
	/// </summary>
	public uint GetFavor()
	{
		return 0;
	}

	public int GetHp()
	{
		return 0;
	}

	public float GetAtt()
	{
		return 0;
	}

	public float GetDef()
	{
		return 0;
	}

	public float GetApply()
	{
		return 0;
	}

	public float GetEvade()
	{
		return 0;
	}

	public float GetCri()
	{
		return 0;
	}

	public float GetActivePoint()
	{
		return 0;
	}

	public ulong GetGetTime()
	{
		return 0;
	}

	public override void UpdateData(IReuseCellData CellData)
	{
		ItemCellInvenItem itemCell = CellData as ItemCellInvenItem;
		if (itemCell != null)
		{
			this._cell = itemCell;
			// Selection is applied before binding, so a reused cell shows the selection of its new
			// data rather than that of the row it last displayed.
			Select(_cell.IsSelect);
			SetItemInfo(itemCell.itemInfo, itemCell.callbackSelect);
		}
	}


	#endregion
}
