/*
 * Runs the in-game shop popup. Start asks the server for the shop version and listens for its
 * responses, shows a red dot for each category that has one, and opens the default gacha tab
 * through the _changeTabs table. Every tab switch rebuilds the reusable grid from the shop table,
 * keeping items on sale sorted by their numeric desc key. Pressing a cell opens a buy confirmation
 * panel. The purchase responses update the cash label, show a result panel or a gacha box, and
 * refresh the bought cell. OneStore purchase results are forwarded to the server, and OnDestroy
 * removes both event subscriptions.
 */
using System;
using LO_ClientNetwork;
using OneStore;
using UnityEngine;

public class Panel_Shop : Panel_Base
{
	/// <summary>
	/// The numeric values index _changeTabs, _notice and _Tabs. SetTab casts a SHOP_CATEGORY
	/// straight to this enum and to a _toggleTab index, so the two enums must keep the same order.
	/// </summary>
	public enum TABTYPE
	{
		TAB_CASH = 0,
		TAB_BUNDLE,
		TAB_EVENT,
		TAB_RESOURCE,
		TAB_TICKET,
		TAB_MATERIAL,
		TAB_SLOT,
		TAB_GACHA,
		TAB_MAX,
	}

	private delegate void ChangeTab();

	[SerializeField] private GameObject[]	_goNotice;

	/// <summary>
	/// Filled in Start in TABTYPE order, so entry i switches to tab i.
	/// </summary>
	private ChangeTab[]	_changeTabs;
	private TABTYPE		_eTabType			= TABTYPE.TAB_GACHA;
	private SHOP_CATEGORY _curCategory = SHOP_CATEGORY.GACHA;

	[SerializeField] GameObject[] _Tabs = null;
	[SerializeField] UIToggle[]	_toggleTab = null;
	[SerializeField] private GameObject[] _notice;
	[SerializeField]
	private UIReuseGrid _reGrid;
	[SerializeField]
	private UIReuseScrollView _reScrollView;
	[SerializeField]
	private UILabel _lblCan;
	[SerializeField]
	private GameObject _goShopNone;

	/// <summary>
	/// Set when a cell's buy button is pressed. The purchase handlers use _selectCellData to
	/// re-fetch that cell's buy info, and RefreshShopData clears it.
	/// </summary>
	Table_Shop _selectData = null;
	ItemCellShopData _selectCellData;

	public override void Start()
	{
		Show(true, false);
		KeyListener.GetClass().AddPopupObj(gameObject);

		//상단에 재화 아이콘
		GameObject goPanel = AddResources( false	);
		Panel_Resources panelReso = goPanel.GetComponent<Panel_Resources>();
		if (panelReso != null)
		{
			panelReso.ButtonOff();
		}

		// The wait indicator stays up until the version-check response, whose handler hides it.
		ShowWaitMessage(true);
		C2WPacket.Send_C2W_SHOP_CHECK_VER(DataManager.Instance.AccessToken, DataManager.Instance.WID, DataManager.Instance.Version);

		// These numeric event ids route server responses to the handlers below.
		// StopListening(this) in OnDestroy removes all of them at once.
		EventManager.StartListening(this, 92, new Action<WebResponseState>(PacketHandlerShopCheckVer));
		EventManager.StartListening(this, 95, new Action<WebResponseState>(PacketHandlerShopBuyCash));
		EventManager.StartListening(this, 93, new Action<WebResponseState>(PacketHandlerShopBuyWon));
		EventManager.StartListening(this, 94, new Action<WebResponseState>(PacketHandlerShopBuyWonPayLoad));
		EventManager.StartListening(this, 105, new Action<WebResponseState>(PacketHandlerShopBuyOneStore));

		// Every dot is hidden first, then turned back on per category. The _notice indices follow
		// TABTYPE order.
		Array.ForEach(_notice, x => x.SetActive(false));
		_lblCan.text = Common.ConvertCommaNumber((long)DataManager.Instance.Cash);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.BUNDLE))
			_notice[1].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.CASH))
			_notice[0].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.EVENT))
			_notice[2].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.RESOURCE))
			_notice[3].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.TICKET))
			_notice[4].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.MATERIAL))
			_notice[5].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.SLOT))
			_notice[6].SetActive(true);

		if (DataManager.Instance.IsReddotShopCategory(SHOP_CATEGORY.GACHA))
			_notice[7].SetActive(true);

		_changeTabs = new ChangeTab[(int)TABTYPE.TAB_MAX]
		{
			ChangeTabCan,
			ChangeTabBundle,
			ChangeTabEvent,
			ChangeTabResource,
			ChangeTabTicket,
			ChangeTabMatrial,
			ChangeTabFacilities,
			ChangeTabGotcha
		};

		// This fills the grid at once with the default tab. A successful version-check response
		// fills it again.
		_changeTabs[(int)_eTabType].Invoke();

		// These are static events, so OnDestroy must unsubscribe them, or they keep calling into
		// the destroyed panel.
		Onestore_IapCallbackManager.getPurchaseSuccessEvent += getPurchaseSuccessResult;
		Onestore_IapCallbackManager.getPurchaseErrorEvent += getPurchaseErrorResult;
	}

	/// <summary>
	/// Each ChangeTab method follows the same steps. It sets the category, hides that tab's dot,
	/// rebuilds the grid and clears the stored red-dot flag, so the dot stays off on the next
	/// Start.
	/// </summary>
	void ChangeTabFacilities()
	{
		_curCategory = SHOP_CATEGORY.SLOT;
		_notice[6].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.SLOT);
	}

	void ChangeTabMatrial()
	{
		_curCategory = SHOP_CATEGORY.MATERIAL;
		_notice[5].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.MATERIAL);
	}

	void ChangeTabTicket()
	{
		_curCategory = SHOP_CATEGORY.TICKET;
		_notice[4].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.TICKET);
	}

	void ChangeTabResource()
	{
		_curCategory = SHOP_CATEGORY.RESOURCE;
		_notice[3].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.RESOURCE);
	}

	void ChangeTabCan()
	{
		_curCategory = SHOP_CATEGORY.CASH;
		_notice[0].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.CASH);
	}

	void ChangeTabEvent()
	{
		_curCategory = SHOP_CATEGORY.EVENT;
		_notice[2].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.EVENT);
	}

	void ChangeTabBundle()
	{
		_curCategory = SHOP_CATEGORY.BUNDLE;
		_notice[1].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.BUNDLE);
	}

	void ChangeTabGotcha()
	{
		_curCategory = SHOP_CATEGORY.GACHA;
		_notice[7].SetActive(false);
		RefreshShopData();

		DataManager.Instance.RemoveReddotShopCategory(SHOP_CATEGORY.GACHA);
	}

	/// <summary>
	/// Turns every toggle off and then the chosen one on. Unlike OnBtnClickTab, it neither resets
	/// the scroll position nor clears the category's red dot.
	/// </summary>
	public void SetTab(SHOP_CATEGORY category)
	{
		foreach (var go in _toggleTab)
		{
			go.startsActive = false;
			go.Set(false, true);
		}

		_toggleTab[(int)category].startsActive = true;
		_toggleTab[(int)category].Set(true, true);

		_curCategory = category;
		_eTabType = (TABTYPE)category;
		RefreshShopData();
	}

	void PacketHandlerShopBuyWonPayLoad(WebResponseState obj)
	{
		var pkt = obj as W2C_SHOP_BUY_WON_PAYLOAD;

		ShowWaitMessage(false);
		if (pkt.result.ErrorCode == 0)
		{
			
		}
	}

	/// <summary>
	/// The grid is refreshed only on ErrorCode 0. Whatever the result, if the OneStore service
	/// exists, the wait indicator is shown again and pending purchases are queried. Success then
	/// leads to a server request, whose handler hides the indicator, and failure hides it directly.
	/// </summary>
	void PacketHandlerShopCheckVer(WebResponseState obj)
	{
		var pkt = obj as W2C_SHOP_CHECK_VER;


		ShowWaitMessage(false);
		if (pkt.result.ErrorCode == 0)
		{
			RefreshShopData();
		}

		if (OneStore.Onestore_IapCallManager.IsServiceCreated)
		{
			ShowWaitMessage(true);
			OneStore.Onestore_IapCallManager.getPurchases();
		}
	}


	void PacketHandlerShopBuyWon(WebResponseState obj)
	{
		var pkt = obj as W2C_SHOP_BUY_WON;

		ShowWaitMessage(false);
		// The cash label reads DataManager after the response has been handled. IsGacha 0 shows
		// the plain result panel with a purchase sound; any other value opens the box panel with
		// RewardInfo.
		if (pkt.result.ErrorCode == 0)
		{
			_lblCan.text = Common.ConvertCommaNumber((long)DataManager.Instance.Cash);
			
			var shop = DataManager.Instance.GetTableShop(pkt.result.BuyShopKeyString);
			if (pkt.result.IsGacha == 0)
			{
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ShopBuyMsg")).GetComponent<Panel_ShopBuyMsg>();
				pnl.SetResultShopData( shop, this );
				GameSoundManager.Instance.PlaySFXUI( ResourceManager.Instance.LoadAudioClipUI( "item_purchase" ) );
			}
			else
			{
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_Open_shopbox")).GetComponent<Panel_Open_shopbox>();
				pnl.SetShopGotcha(pkt.result.RewardInfo);
			}

			// Only the clicked cell gets fresh buy info before all cells are redrawn.
			// _selectCellData is null when no cell was pressed since the last refresh, for example
			// for a purchase restored from OneStore.
			if (_selectCellData != null)
			{
				_selectCellData.shopBuyInfo = DataManager.Instance.GetShopBuyInfo(_selectCellData.shopData.Key);
			}
			_reGrid.UpdateAllCellData();
		}
	}


	void PacketHandlerShopBuyOneStore(WebResponseState obj)
	{
		var pkt = obj as W2C_SHOP_BUY_ONESTORE;

		ShowWaitMessage(false);
		if (pkt.result.ErrorCode == 0)
		{
			_lblCan.text = Common.ConvertCommaNumber((long)DataManager.Instance.Cash);
			
			var shop = DataManager.Instance.GetTableShop(pkt.result.BuyShopKeyString);
			if (pkt.result.IsGacha == 0)
			{
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ShopBuyMsg")).GetComponent<Panel_ShopBuyMsg>();
				pnl.SetResultShopData( shop, this );
				GameSoundManager.Instance.PlaySFXUI( ResourceManager.Instance.LoadAudioClipUI( "item_purchase" ) );
			}
			else
			{
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_Open_shopbox")).GetComponent<Panel_Open_shopbox>();
				pnl.SetShopGotcha(pkt.result.RewardInfo);
			}

			if (_selectCellData != null)
			{
				_selectCellData.shopBuyInfo = DataManager.Instance.GetShopBuyInfo(_selectCellData.shopData.Key);
			}
			_reGrid.UpdateAllCellData();
		}
	}



	void PacketHandlerShopBuyCash(WebResponseState obj)
	{
		var pkt = obj as W2C_SHOP_BUY_CASH;

		if (pkt.result.ErrorCode == 0)
		{
			_lblCan.text = Common.ConvertCommaNumber((long)DataManager.Instance.Cash);

			// Here the shop row is looked up only for the non-gacha result panel.
			if (pkt.result.IsGacha == 0)
			{
				var shop = DataManager.Instance.GetTableShop(pkt.result.BuyShopKeyString);
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ShopBuyMsg")).GetComponent<Panel_ShopBuyMsg>();
				pnl.SetResultShopData( shop, this );
				GameSoundManager.Instance.PlaySFXUI( ResourceManager.Instance.LoadAudioClipUI( "item_purchase" ) );
			}
			else
			{
				var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_Open_shopbox")).GetComponent<Panel_Open_shopbox>();
				pnl.SetShopGotcha(pkt.result.RewardInfo);
			}

			if (_selectCellData != null)
			{
				_selectCellData.shopBuyInfo = DataManager.Instance.GetShopBuyInfo(_selectCellData.shopData.Key);
			}
			_reGrid.UpdateAllCellData();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventManager.StopListening(this);

		Onestore_IapCallbackManager.getPurchaseSuccessEvent -= getPurchaseSuccessResult;
		Onestore_IapCallbackManager.getPurchaseErrorEvent -= getPurchaseErrorResult;
	}

	/// <summary>
	/// Matches the pressed object's name against _Tabs, and the matching index becomes the tab
	/// type. If nothing matches or the tab is unchanged, the scroll position and the grid stay as
	/// they are.
	/// </summary>
	public void OnBtnClickTab(GameObject go)
	{
		TABTYPE eTabTypeOld = _eTabType;
		for (int i = 0; i < _Tabs.Length; ++i)
		{
			GameObject tabEvent = _Tabs[i];
			if (tabEvent.name == go.name)
			{
				_eTabType = (TABTYPE)i;
				break;
			}
		}

		if (_eTabType != eTabTypeOld)
		{
			_reScrollView.ResetPosition();
			_changeTabs[(int)_eTabType].Invoke();
		}
	}


	public void RefreshShopData()
	{
		// The factory creates a new UIShopItem instance whenever the grid needs another cell.
		_reGrid.InitData(() =>
		{
			var go = UnityEngine.Object.Instantiate(ResourceManager.Instance.LoadUIPrefabObejct("UIShopItem"));
			return go;
		});

		// Cleared because the cells it pointed into are rebuilt below.
		_selectCellData = null;

		SHOP_CATEGORY category = _curCategory;
		_reGrid.ClearItem();
		_reGrid.ActiveInit();

		// The "none" notice is shown by default and hidden as soon as one on-sale item is added.
		_goShopNone.SetActive(true);

		var lstShop = DataManager.Instance.GetTableShop(_curCategory);
		// Sorts numerically, so "3" comes before "10", whereas string order would put "10" first.
		// If either key fails to parse, the pair compares as equal, and List.Sort is unstable, so
		// such items have no fixed order.
		lstShop.Sort((Table_Shop a, Table_Shop b) =>
		{
			int iIndexA, iIndexB;
			if (Int32.TryParse(a.ShopDescKeyString, out iIndexA) && Int32.TryParse(b.ShopDescKeyString, out iIndexB)) {
				return iIndexA.CompareTo(iIndexB);
			}
			return 0;
		});

		for (int i = 0; i < lstShop.Count; i++)
		{
			var shop = lstShop[i];
			var shopDesc = DataManager.Instance.GetTableShopDesc(shop.Key);
			if (shop.IsSale == 1)
			{
				_goShopNone.SetActive(false);

				var cell = new ItemCellShopData();
				cell.shopData = shop;
				cell.shopBuyInfo = DataManager.Instance.GetShopBuyInfo(shop.Key);
				// cell and shopDesc are declared inside the loop, so each callback captures its
				// own item. Is_SkinItem 1 picks the skin variant of the confirmation panel.
				cell.callbackSend = (Table_Shop s) =>
				{
					_selectData = s;
					_selectCellData = cell;

					if (shopDesc.Is_SkinItem == 1)
					{
						var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ShopBuyMsg_Skin")).GetComponent<Panel_ShopBuyMsg>();
						pnl.SetShopData( _selectData, this );
					}
					else
					{
						var pnl = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab("Panel_ShopBuyMsg")).GetComponent<Panel_ShopBuyMsg>();
						pnl.SetShopData( _selectData, this );
					}
				};			

				_reGrid.AddItem(cell);
			}
		}

		_reGrid.UpdateAllCellData();
	}
	
	public void SetCallbackBack(System.Action callbackBack) { _callbackBack = callbackBack; }
	public override void OnBack()
	{
		base.OnBack();
	}
	/// <summary>
	/// The base escape handling runs first, then the stored back callback if one is set. OnBack
	/// does not run it.
	/// </summary>
	public override void OnEscBack(System.Action callbackEscBack)
	{
		base.OnEscBack(callbackEscBack);
		if (_callbackBack != null)
		{
			_callbackBack();
		}
	}

	/// <summary>
	/// On success, it consumes only the first purchased product found per call. On failure, it
	/// hides the wait indicator.
	/// </summary>
	void OnRetrieveProductsFinised(BillingResult result)
	{
		if (result.IsSuccess)
		{
			foreach (var p in AndroidInAppPurchaseManager.Client.Inventory.Products)
			{
				if (AndroidInAppPurchaseManager.Client.Inventory.IsProductPurchased(p.SKU))
				{
					AndroidInAppPurchaseManager.Client.Consume(p.SKU);
					break;
				}
			}
		}
		else
		{
			ShowWaitMessage(false);
		}
	}

	/// <summary>
	/// Finds the shop row by the product's SKU and sends the purchase data to the server, whose
	/// response arrives as event 105. If no row matches, nothing is sent.
	/// </summary>
	void getPurchaseSuccessResult(OneStore.PurchaseData result)
	{
		PurchaseData pData = result;
		var shop = DataManager.Instance.GetTableShopSKU(pData.productId);
		if (shop != null)
		{
			var shopDesc = DataManager.Instance.GetTableShopDesc(shop.Key);
			C2WPacket.Send_C2W_SHOP_BUY_ONESTORE(DataManager.Instance.AccessToken, DataManager.Instance.WID, 
				shop.Key, 
				pData.packageName, 
				pData.productId, 
				pData.purchaseId, 
				pData.developerPayload);
		}
	}

	void getPurchaseErrorResult(string result)
	{
		ShowWaitMessage(false);
	}
}
