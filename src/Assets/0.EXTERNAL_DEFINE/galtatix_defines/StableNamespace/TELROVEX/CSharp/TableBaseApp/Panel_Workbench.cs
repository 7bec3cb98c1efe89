/*
 * Drives a workbench panel with six tabs: unit making, unit enchant, equipment making, equipment
 * enchant, unit recovery and disassembly. Start subscribes one handler per server response type
 * and runs the refresh for the current tab. Each tab's refresh rebuilds its widgets from the
 * panel's selection fields and DataManager state. User actions either open a picker panel, whose
 * callback replaces a selection list and re-runs that refresh, or send a C2W request behind a wait
 * message. The matching response handler hides the wait message and, on error code 0, usually
 * clears the selection and refreshes again, while OnBtnClickTab wipes the enchant and disassemble
 * selections before switching tabs.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_Workbench : Panel_Base, EventSystem.Listener
{
	//! ui-components
	#region Disassemble 
	[SerializeField] UITable _tableDisassemble;
	/// <summary>
	/// Holds the equipment widgets, while _tableDisassemble holds the unit widgets; the empty slot
	/// goes into whichever table matches the active disassemble sub-tab.
	/// </summary>
	[SerializeField] UITable _tableDisassembleItem;
	[SerializeField] UIScrollView _scrollViewDisassemble;
	[SerializeField] UILabel _lblGetMetal;
	[SerializeField] UILabel _lblGetNutrient;
	[SerializeField] UILabel _lblGetPower;
	/// <summary>
	/// _lblGet1 to _lblGet3 show the normal, advanced and special module totals in that order, as
	/// RefreshGiveItem writes them.
	/// </summary>
	[SerializeField] UILabel _lblGet1;
	[SerializeField] UILabel _lblGet2;
	[SerializeField] UILabel _lblGet3;
	[SerializeField] GameObject[] _goDisassembleTab;
	[SerializeField] UILabel _lblDisReserarch;
	[SerializeField] UIButton _btnResearchTootip;
	[SerializeField] UILabel _lblNorMal_Module;
	[SerializeField] UILabel _lblAdvanced_Module;
	[SerializeField] UILabel _lblSpecial_Module;
	[SerializeField] UILabel _lblTapTitle;

	/** Disassemble TAB **/
	public enum ETAB_DISASSEMBLE : byte
	{
		TAB_CHARACTER,
		TAB_EQUIP
	}
	/// <summary>
	/// Selects which list the disassemble tab shows and sends; switching it clears both selection
	/// lists.
	/// </summary>
	private ETAB_DISASSEMBLE _eDisassembleTab = ETAB_DISASSEMBLE.TAB_CHARACTER;

	/** Constraint values **/
	private int _getMetal = 0;
	/// <summary>
	/// Running yield totals of the current selection: AddItem adds to them, DestroyItem subtracts,
	/// and OnRefreshDisassemble zeroes them before re-adding every selected entry.
	/// </summary>
	private int _getNutrient = 0;
	private int _getPower = 0;
	private int _getNorMal_Module = 0;
	private int _getAdvanced_Module = 0;
	private int _getSpecial_Module = 0;

	/// <summary>
	/// These lists are replaced wholesale by the picker callbacks in CreateDisassembleEmpty. They
	/// are cleared after a successful disassemble response or a sub-tab switch.
	/// </summary>
	private List<ClientPcInfo> _listSelectPC = new List<ClientPcInfo>();
	private List<ClientItemInfo> _listSelectItem = new List<ClientItemInfo>();
	private List<UIDisassemblePC> _listDisassemble = new List<UIDisassemblePC>();

	/**
	 * 구조분해할 유닛 배열 초기화.
	 */
	private void InitDisassembleData() {
		// Called from IntClickTabData when OnBtnClickTab actually changes the tab, so a
		// disassemble selection does not carry over to another tab opened that way.
		_listSelectPC.Clear();
		_listSelectItem.Clear();
		_listDisassemble.Clear();
	}
	#endregion

	#region Enchant
	[SerializeField] private UIScrollView _scrollViewEquipEnchant;
	[SerializeField] private UIGrid _gridEnchant;
	[SerializeField] private UILabel _lblEnchantNeedMetal;
	[SerializeField] private UILabel _lblEnchantNeedNut;
	[SerializeField] private UILabel _lblEnchantNeedPower;
	[SerializeField] private UILabel _lblEnchantResearchDown;
	[SerializeField] private GameObject _goEnchantResearchDown;
	[SerializeField] private UILabel _lblTargetItemDesc;
	[SerializeField] private UILabel _lblEnchantBeforeDesc;
	[SerializeField] private UILabel _lblEnchantBeforeDetailDesc;
	[SerializeField] private UILabel _lblEnchantAfterDesc;
	[SerializeField] private UILabel _lblEnchantAfterDetailDesc;
	[SerializeField] private UILabel _lblEnchantUpCount;
	[SerializeField] private UILabel _lblEnchantExp;
	[SerializeField] private UITexture _texEnchantIcon;
	[SerializeField] private UISprite _sprEnchantIcon;
	[SerializeField] private TweenSlider _twSliderAfter;
	[SerializeField] private GameObject _goEnchantEquipSelect;
	[SerializeField] private UILabel _lblEnchantItemName;
	[SerializeField] private UILabel _lblEnchantItemLevel;
	[SerializeField] private UILabel _lblCurMetal;
	[SerializeField] private UILabel _lblCurNutrient;
	[SerializeField] private UILabel _lblCurPower;
	[SerializeField] private UISprite _sprEnchantGrade;
	[SerializeField] private UISprite[] _sprEnchantGradeFrame;

	/// <summary>
	/// Current enchant points of the target plus the points the chosen materials add;
	/// OnRefreshEnchant recomputes it and the material removal callbacks lower it.
	/// </summary>
	private float _totalEquipExp = 0;
	/// <summary>
	/// Set by CalNeedResource when any cost exceeds the player's stock, and OnBtnEnchantDecision
	/// then reports the shortage instead of sending. The three need fields hold only the costs that
	/// fall short and stay 0 otherwise.
	/// </summary>
	private bool _resourceLack = false;
	private int _nutrientNeed = 0;
	private int _powerNeed = 0;
	private int _metalNeed = 0;

	//! data
	LO_ClientNetwork.ItemInfo TargetItem = null;  //발할 아이템
	/// <summary>
	/// Set together with TargetItem by the equipment picker and cleared with it; EnchantDesc and
	/// LevelCheck read it for descriptions and requirements.
	/// </summary>
	private Table_ItemEquip tableItemEquip;       //item 데이터 테이블

	/// <summary>
	/// Material items consumed by the enchant; the material picker replaces the whole list, and a
	/// successful enchant clears it.
	/// </summary>
	private List<LO_ClientNetwork.ItemInfo> NeedItem = new List<LO_ClientNetwork.ItemInfo>(); //재료 아이템 리스트

	/**
	 * 강화 관련 아이템 배열 초기화
	 */
	private void InitEquipEnchantData() {
		TargetItem = null;
		NeedItem.Clear();
	}
	#endregion

	#region Equip Creator
	[SerializeField] private UILabel _lblCoreTicket;
	[SerializeField] private UILabel _lblInstTicket;
	[SerializeField] private UITable _tableMaking;
	[SerializeField] private GameObject _goEquipMakingNotice;
	/// <summary>
	/// Stack counts of the equip-making and fast-making consumables, reloaded by Start and
	/// OnRefreshResource; the core count is handed to the equipment creator panel.
	/// </summary>
	private int _coreTicketCount = 0;
	private int _instTicketCount = 0;

	//! data
	private List<UIEquipMake> _listEquipMake = new List<UIEquipMake>();
	#endregion

	#region Unit Enchant
	[SerializeField] private UITexture _texPCIcon;
	[SerializeField] private UnityEngine.Transform[] _transActorAttr;
	[SerializeField] private UILabel _lblUnitEnchantResetTicket;
	[SerializeField] UILabel _lblSquadNumber;
	[SerializeField] UILabel _lblPcName;
	[SerializeField] UILabel _lblPcLevel;
	[SerializeField] UISprite _sprPcGrade;
	[SerializeField] UIScrollView _unitEnchantScrollView;
	[SerializeField] UITable _unitTable;
	[SerializeField] UILabel[] _lblMaxEnchantCountdigit;
	[SerializeField] UILabel _lblEnchantReset;
	[SerializeField] UIButton _btnUnitEnchantReset;
	[SerializeField] GameObject[] _goUnitGradeFrame;
	[SerializeField] GameObject[] _goClassType;
	[SerializeField] GameObject _goPcSelect;

	//! data
	ClientPcInfo _targetUnitEnchant = null;

	/// <summary>
	/// Table row of the unit enchant target; it is filled from the target's PCTable on refresh when
	/// still null, and reset with the target by OnBtnEnchantPCRemove.
	/// </summary>
	Table_PC _tablePc = null;

	private int _enchantResetCount = 0;
	/// <summary>
	/// Starts at the target's MaxEnchantCount, and CaleEnchantAttrValue subtracts each attribute's
	/// projected level; callers clamp it at 0 before showing it as three digits.
	/// </summary>
	private long _enchantMaxCount;

	List<LO_ClientNetwork.PCInfo> _NeedMaterialPc = new List<LO_ClientNetwork.PCInfo>();
	/// <summary>
	/// Both lists are indexed by ACTOR_ATTR_TYPE: one ActorAttr and one pending point total per
	/// entry of _transActorAttr, created together on the first unit enchant refresh.
	/// </summary>
	private List<ActorAttr> _listActorAttr = new List<ActorAttr>();
	private List<double> _listEnchantPoint = new List<double>();

	/**
	 * 유닛 강화 배열 초기화.
	 */
	private void InitUnitEnchantData() {
		_targetUnitEnchant = null;
		_NeedMaterialPc.Clear();
		_listActorAttr.Clear();
		_listEnchantPoint.Clear();
	}
	#endregion

	#region Unit Maker
	[SerializeField] private UILabel _lblAicoreTicket;
	[SerializeField] private UILabel _lbGenomSeedTicket;
	[SerializeField] private UILabel _lblInstTicketUnit;
	[SerializeField] private UITable _tableUnitMaking;
	[SerializeField] private GameObject _goUnitMakeNotice;

	/// <summary>
	/// Counts handed to the unit creator. As OnUnitRefreshResource assigns them, _aiCoreTicketCount
	/// takes the robot making stack and _genomSeedTicketCount takes the bio making stack.
	/// </summary>
	private int _aiCoreTicketCount = 0;
	private int _genomSeedTicketCount = 0;
	private int _instTicketCount2 = 0;
	//! data
	private List<UIUnitMake> _listUnitMake = new List<UIUnitMake>();
	#endregion

	#region Unit Recovery
	[SerializeField] private UIScrollView _scrollViewRecovery;
	[SerializeField] private UITable _tablePCRecovery;
	[SerializeField] private UILabel _lblInstTicketUnitRecovery;
	[SerializeField] private UILabel _lblUnitRecoveryRoomState;
	[SerializeField] private GameObject _goRecoveryNotice;

	//! data
	private int _totalUnlockRoom;
	/// <summary>
	/// _totalUnlockRoom counts slots that are unlocked or hold a PC, and _ingRecovery counts slots
	/// holding a PC; the room label shows them as occupied/unlocked.
	/// </summary>
	private int _ingRecovery;
	private List<UIUnitRecovery> _listUnitRecovery = new List<UIUnitRecovery>();

	/// <summary>
	/// Loaded from DataManager on the first recovery refresh and kept afterwards; the recovery
	/// widgets are built from it in dictionary order.
	/// </summary>
	private Dictionary<byte, PCRestoreSlotInfo> restoreSlotInfo;
	#endregion

	#region Tab UI
	/// <summary>
	/// Indexes into _goNotice; RefreshReddot maps AlramNotice[7] to the unit-making entry and
	/// AlramNotice[8] to the item-making entry.
	/// </summary>
	public enum REDDOTYPTE : byte
	{
		REDDOTTYPE_CREATEPC = 0,
		REDDOTTYPE_CREATEITEM = 1,
		REDDOTTYPE_RECOVERY = 2
	}

	/// <summary>
	/// Values are used as indexes into _changeTabs, _Toggles and _Tabs, so all three must follow
	/// this order. OnBtnClickTab turns the position of the clicked tab in _Tabs back into this
	/// value.
	/// </summary>
	public enum TABTYPE : byte
	{
		TAB_ANDROIDMAKING = 0,
		TAB_ANDROIDENCHANT,
		TAB_ITEMMAKING,
		TAB_ITEMENCHANT,
		TAB_UNITRECOVERY,
        TAB_DISASSEMBLE,
		TAB_MAX
	}

	[SerializeField] private GameObject[] _goNotice;
	[SerializeField] private GameObject[] _Tabs;
	[SerializeField] private UIToggle[] _Toggles;


	TABTYPE _tabType = TABTYPE.TAB_ANDROIDMAKING;

	private delegate void ChangeTab();
	/// <summary>
	/// Per-tab refresh actions indexed by TABTYPE. They are built in Start, so SetTab and
	/// OnBtnClickTab depend on Start having run.
	/// </summary>
	private ChangeTab[] _changeTabs;

	private void Start()
	{
		Show(true, false, true);

		// Entry order mirrors TABTYPE: index 0 runs unit making and index 5 runs disassembly.
		_changeTabs = new ChangeTab[]
		{
			new ChangeTab(ChangeTabAndroidMaking),
			new ChangeTab(ChangeTabAndroidEnchant),
			new ChangeTab(ChangeTabItemMaking),
			new ChangeTab(ChangeTabItemEnchant),
			new ChangeTab(ChangeTabUnitRecovery),
            new ChangeTab(ChangeTabDisassemble)							
		};

		// One listener per response type; each handler receives the WebResponseState and casts it
		// to its own W2C type. OnDestroy removes them all through StopListening.
		EventManager.StartListening(this, (uint)RequestType.REQ_ENCHANT, new Action<WebResponseState>(HandlePakcetEnchant));
		EventManager.StartListening(this, (uint)RequestType.REQ_EQUIPMAKING_CREATE, new Action<WebResponseState>(HandlerPacketEquipMakingCreate));
		EventManager.StartListening(this, (uint)RequestType.REQ_EQUIPMAKING_RESULT, new Action<WebResponseState>(HandlePakcetEquipMakingResult));
		EventManager.StartListening(this, (uint)RequestType.REQ_EQUIPMAKING_USEITEM, new Action<WebResponseState>(HandlePakcetEquipMakingUseItem));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCMAKING_CREATE, new Action<WebResponseState>(HandlePakcetPCMakingCreate));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCMAKING_ROBOT_CREATE, new Action<WebResponseState>(HandlePakcetPCMakingRobotCreate));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCMAKING_RESULT, new Action<WebResponseState>(HandlePakcetPCMakingResult));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCMAKING_USEITEM, new Action<WebResponseState>(HandlePakcetPCMakingUseItem));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCENCHANT, new Action<WebResponseState>(HandlePakcetUnitEnchant));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCENCHANT_RESET, new Action<WebResponseState>(HandlePakcetUnitEnchantReset));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCRESTORE_OPENSLOT, new Action<WebResponseState>(HandlePakcetUnitRestoreOpenSlot));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCRESTORE_CHECKSUCCESS, new Action<WebResponseState>(HandlePakcetUnitRestoreCheckSuccess));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCRESTORE_USEITEM, new Action<WebResponseState>(HandlePakcetUnitRestoreUseItem));
		EventManager.StartListening(this, (uint)RequestType.REQ_PCRESTORE_ADD, new Action<WebResponseState>(HandlePakcetUnitRestoreAdd));
		EventManager.StartListening(this, (uint)RequestType.REQ_DISASSEMBLE_PC, new Action<WebResponseState>(HandlePakcetDisassemblePC));
		EventManager.StartListening(this, (uint)RequestType.REQ_DISASSEMBLE_ITEM, new Action<WebResponseState>(HandlePakcetDisassembleItem));

		// Makes OnEvent receive ResourceRefresh messages, so the resource labels stay current
		// while the panel is open.
		EventSystem.Handler.RegListner(this, EventSystem.eType.ResourceRefresh);

		// Seeds the equipment-making ticket fields and labels; OnRefreshResource repeats the same
		// reads later.
		int cnt;
		cnt = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.EQUIP_MAKING);
		_coreTicketCount = cnt;
		cnt = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.FAST_MAKING);
		_instTicketCount = cnt;

		_lblCoreTicket.text = _coreTicketCount.ToString();
		_lblInstTicket.text = _instTicketCount.ToString();

		// Fills the unit-making ticket labels up front, because the unit making refresh is not the
		// only tab that may open first.
		OnUnitRefreshResource();
		
		// Runs only the refresh of the starting tab, which is unit making by default or whatever
		// SetTabType chose; other tabs build their widgets when first opened.
		_changeTabs[(int)_tabType]();

		// The recovery red dot is on exactly when some PC needs recovery.
		if (SingleTon<DataManager>.Instance.GetPCNeedRecovery().Count == 0)
		{
			_goRecoveryNotice.SetActive(false);
		}
		else
		{
			_goRecoveryNotice.SetActive(true);
		}

		_goUnitMakeNotice.SetActive(SingleTon<DataManager>.Instance.IsCheckPcMakerComplelte());
		_goEquipMakingNotice.SetActive(SingleTon<DataManager>.Instance.IsCheckEquipMakerComplelte());

		// During a tutorial, if any unit-making slot is at status 1 or 2, the panel leaves for the
		// lobby through OnBack and skips starting the character-making guide. The loop only sees
		// slot widgets created by an earlier OnRefreshUnitMaking call, so it finds none when
		// another tab opened first.
		bool backToLobby = false;
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			foreach (var item in _listUnitMake)
			{
				PCMakingIngInfo make = SingleTon<DataManager>.Instance.GetPCMakerIngInfo(item.GetMakerSlot());
				if (make != null && (make.Status == 1 || make.Status == 2))
				{
					backToLobby = true;
					OnBack();
					return;
				}
			}
		}

		if (!backToLobby)
			SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE);
	}

	protected override void OnDestroy()
	{
		// Unsubscribes from both event systems, so no response or resource message reaches the
		// destroyed panel.
		base.OnDestroy();
		EventSystem.Handler.RemoveListner(this);
		EventManager.StopListening(this);
	}

	private void RefreshReddot()
	{
		// Hides every red dot, then re-shows the two backed by DataManager alarm flags; the
		// recovery dot stays off here.
		foreach (var item in _goNotice)
			item.SetActive(false);
		if (SingleTon<DataManager>.Instance.AlramNotice[7])
			_goNotice[(int)REDDOTYPTE.REDDOTTYPE_CREATEPC].SetActive(true);
		if (SingleTon<DataManager>.Instance.AlramNotice[8])
			_goNotice[(int)REDDOTYPTE.REDDOTTYPE_CREATEITEM].SetActive(true);
	}

	public void SetTabType(TABTYPE tabType)
	{
		// Only records the starting tab and which toggle starts active, without running a refresh.
		// The refresh for _tabType happens in Start, so this belongs before Start.
		_tabType = tabType;
		foreach (var item in _Toggles)
			item.startsActive = false;
		_Toggles[(int)_tabType].startsActive = true;
	}

	private void ChangeTabAndroidMaking()
	{
		OnRefreshUnitMaking();
	}

	private void ChangeTabAndroidEnchant()
	{
		OnRefreshUnitEnchant();
	}

	private void ChangeTabItemMaking()
	{
		OnRefreshEquipMaking();
	}

	private void ChangeTabItemEnchant()
	{
		OnRefreshEnchant();
	}

	private void ChangeTabUnitRecovery()
	{
		OnRefreshUnitRecovery();
	}

	private void ChangeTabDisassemble()
	{
		OnRefreshDisassemble();
	}

	#endregion

	#region Dissembly

	private void OnRefreshDisassemble()
	{
		// Rebuilds the whole disassemble view from _listSelectPC and _listSelectItem: stock
		// labels, the research bonus, one widget per selection, the trailing empty slot, and the
		// yield totals.
		_lblNorMal_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.NORMAL_MODULE));
		_lblAdvanced_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.ADVANCED_MODULE));
		_lblSpecial_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.SPECIAL_MODULE));

		_lblTapTitle.text = _eDisassembleTab == ETAB_DISASSEMBLE.TAB_CHARACTER ?
			Localization.Get("764") : Localization.Get("765");

		// The tooltip handler is added only while the button has none, so repeated refreshes don't
		// stack duplicate click handlers.
		if (_btnResearchTootip.onClick.Count == 0)
		{
			Common.AddonClickEvents(this, _btnResearchTootip, "OnBtnResearchTooltip",
				new Common.sParameter(_btnResearchTootip.gameObject, typeof(GameObject)),
				new Common.sParameter(Localization.Get("503"), typeof(string)),
				new Common.sParameter(RESEARCH_RESULT.DISASSEMBLE_UP, typeof(RESEARCH_RESULT))
			);
		}

		// Totals restart at zero because every selected entry is re-added below through AddItem.
		_getMetal = _getNutrient = _getPower = _getNorMal_Module = _getAdvanced_Module = _getSpecial_Module = 0;

		NGUITools.DestroyChildren(_tableDisassemble.transform);
		NGUITools.DestroyChildren(_tableDisassembleItem.transform);

		//! research
		float researchMulti = 0f;
		// The DISASSEMBLE_UP research holds its bonus as a fraction string parsed with the
		// invariant culture. A value of 0.2 is shown as 20 with a % sign and scales yields by 1.2.
		var researchData = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DISASSEMBLE_UP);
		if (researchData != null)
		{
			_lblDisReserarch.gameObject.SetActive(true);
			researchMulti = float.Parse(researchData.EffectValue, System.Globalization.CultureInfo.InvariantCulture);
			Common.SetStringBuilder(_lblDisReserarch, Localization.Format("505", researchMulti * 100f), "%");
		}
		else
		{
			_lblDisReserarch.gameObject.SetActive(false);
		}

		// Unit entries use the SQUAD table row for the PC's grade, and item entries below use the
		// CHARACTER row for the item grade. Each widget's remove callback leads to
		// DestoryPCDisassemble or DestoryItemDisassemble, which subtract the same amounts.
		foreach (ClientPcInfo obj in _listSelectPC)
		{
			UIInvenSquad invenSquad = NGUITools.AddChild(_tableDisassemble.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenSquad")).GetComponent<UIInvenSquad>();
			invenSquad.SetSquadInfo(obj, () => { DestoryPCDisassemble(invenSquad); });

			Table_Disassemble table = SingleTon<DataManager>.Instance.GetTableDisassemble((int)Common.DISASSEMBLE_TYPE.SQUAD, obj.Grade);

			AddItem(table, obj.PCTable.Enchant_Exclusive);

		}
		foreach (ClientItemInfo obj in _listSelectItem)
		{
			UIInvenItem item = NGUITools.AddChild(_tableDisassembleItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenItem")).GetComponent<UIInvenItem>();
			item.SetItemInfo(obj, (bool b, UIInvenItem uiInvenItem) => { DestoryItemDisassemble(item); });

			Table_Disassemble table = SingleTon<DataManager>.Instance.GetTableDisassemble((int)Common.DISASSEMBLE_TYPE.CHARACTER, Common.GetItemGrade(obj));
			AddItem(table, obj.TableItemEquip.Enchant_Exclusive);
		}

		// The empty slot is created last, so it follows the selected entries in the table.
		CreateDisassembleEmpty();

		// Each table resets the scroll view to the bottom once after repositioning, then clears
		// its own callback so later repositions don't scroll.
		_tableDisassemble.repositionNow = true;
		_tableDisassemble.onReposition = () =>
		{
			_scrollViewDisassemble.ResetPositionBottom();
			_tableDisassemble.onReposition = null;
		};
		_tableDisassembleItem.repositionNow = true;
		_tableDisassembleItem.onReposition = () =>
		{
			_scrollViewDisassemble.ResetPositionBottom();
			_tableDisassembleItem.onReposition = null;
		};

		RefreshGiveItem();
	}

	/// <summary>
	/// Removes one selected PC without a full rebuild. It destroys the widget, subtracts the PC's
	/// yield, and drops it from the list by reference identity, so another object with equal data
	/// stays selected.
	/// </summary>
	private void DestoryPCDisassemble(UIInvenSquad ui)
	{
		Destroy(ui.gameObject);
		Table_Disassemble table = SingleTon<DataManager>.Instance.GetTableDisassemble((int)Common.DISASSEMBLE_TYPE.SQUAD, ui.GetPcInfo().Grade);
		DestroyItem(table, ui.GetPcInfo().PCTable.Enchant_Exclusive);

		_listSelectPC.RemoveAll(l => (object)l == (object)ui.GetPcInfo());
		_tableDisassemble.repositionNow = true;
	}
	/// <summary>
	/// Item counterpart of DestoryPCDisassemble; the table row comes from the grade of the widget's
	/// equip table.
	/// </summary>
	private void DestoryItemDisassemble(UIInvenItem ui)
	{
		Destroy(ui.gameObject);
		Table_Disassemble table = SingleTon<DataManager>.Instance.GetTableDisassemble((int)Common.DISASSEMBLE_TYPE.CHARACTER, ui.GetTableItemEquip().ItemGrade);
		DestroyItem(table, ui.GetTableItemEquip().Enchant_Exclusive);

		_listSelectItem.RemoveAll(l => (object)l == (object)ui.GetItemInfo());
		_tableDisassembleItem.repositionNow = true;
	}

	/// <summary>
	/// Inverse of AddItem: it recomputes the same research-scaled amounts, subtracts them and
	/// refreshes the labels. Each amount is truncated separately, so removal takes back exactly
	/// what adding gave: MetalObtain 105 with a 0.1 bonus gives (int)115.5 = 115 both ways.
	/// </summary>
	private void DestroyItem(Table_Disassemble table, int Enchant_Exclusive)
	{
		float researchMulti = 0;
		var researchData = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DISASSEMBLE_UP);
		if (researchData != null)
			researchMulti = float.Parse(researchData.EffectValue, System.Globalization.CultureInfo.InvariantCulture);
		// Entries marked SPECIAL_ACTIVE yield a flat 1 of each resource and no modules, whatever
		// the table row says.
		if (Enchant_Exclusive != (int)Common.ENCHANT_EXCLUSIVE.SPECIAL_ACTIVE)
		{
			_getMetal -= (int)(table.MetalObtain * (1f + researchMulti));
			_getNutrient -= (int)(table.NutrientObtain * (1f + researchMulti));
			_getPower -= (int)(table.PowerObtain * (1f + researchMulti));

			// GiveItemKeyString and GiveItemCount are parallel lists. Each key adds its count to
			// at most one module total, and unmatched keys add nothing.
			for (int i = 0; i < table.GiveItemKeyString.Count; i++)
			{
				_getNorMal_Module -= string.Equals(table.GiveItemKeyString[i], "Normal_Module") ? table.GiveItemCount[i] : 0;
				_getAdvanced_Module -= string.Equals(table.GiveItemKeyString[i], "Advanced_Module") ? table.GiveItemCount[i] : 0;
				_getSpecial_Module -= string.Equals(table.GiveItemKeyString[i], "Special_Module") ? table.GiveItemCount[i] : 0;
			}
		}
		else
		{
			_getMetal -= 1;
			_getNutrient -= 1;
			_getPower -= 1;
		}

		RefreshGiveItem();
	}
	/// <summary>
	/// Adds one entry's yield to the running totals without touching labels; the caller shows them
	/// afterwards through RefreshGiveItem. For example, MetalObtain 100 with a research bonus of
	/// 0.25 adds (int)(100 * 1.25) = 125 metal.
	/// </summary>
	private void AddItem(Table_Disassemble table, int Enchant_Exclusive)
	{
		float researchMulti = 0;
		var researchData = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DISASSEMBLE_UP);
		if (researchData != null)
			researchMulti = float.Parse(researchData.EffectValue, System.Globalization.CultureInfo.InvariantCulture);
		if (Enchant_Exclusive != (int)Common.ENCHANT_EXCLUSIVE.SPECIAL_ACTIVE)
		{
			_getMetal += (int)(table.MetalObtain * (1f + researchMulti));
			_getNutrient += (int)(table.NutrientObtain * (1f + researchMulti));
			_getPower += (int)(table.PowerObtain * (1f + researchMulti));

			for (int i = 0; i < table.GiveItemKeyString.Count; i++)
			{
				_getNorMal_Module += string.Equals(table.GiveItemKeyString[i], "Normal_Module") ? table.GiveItemCount[i] : 0;
				_getAdvanced_Module += string.Equals(table.GiveItemKeyString[i], "Advanced_Module") ? table.GiveItemCount[i] : 0;
				_getSpecial_Module += string.Equals(table.GiveItemKeyString[i], "Special_Module") ? table.GiveItemCount[i] : 0;
			}
		}
		else
		{
			_getMetal += 1;
			_getNutrient += 1;
			_getPower += 1;
		}
	}

	private void RefreshGiveItem()
	{
		_lblGetMetal.text = Common.ConvertCommaNumber(_getMetal);
		_lblGetNutrient.text = Common.ConvertCommaNumber(_getNutrient);
		_lblGetPower.text = Common.ConvertCommaNumber(_getPower);
		_lblGet1.text = Common.ConvertCommaNumber(_getNorMal_Module);
		_lblGet2.text = Common.ConvertCommaNumber(_getAdvanced_Module);
		_lblGet3.text = Common.ConvertCommaNumber(_getSpecial_Module);
	}

	/// <summary>
	/// Adds the empty slot for the active sub-tab. Clicking it opens the matching picker seeded
	/// with the current selection, and the picker's result replaces the list and triggers a full
	/// rebuild.
	/// </summary>
	private void CreateDisassembleEmpty()
	{
		if (_eDisassembleTab == ETAB_DISASSEMBLE.TAB_CHARACTER)
		{
			UIDisassemblePC uiDis = NGUITools.AddChild(_tableDisassemble.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDisassemblePC")).GetComponent<UIDisassemblePC>();
			uiDis.SetEmpty((b) =>
			{
				Panel_PcWarehouse itemInven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_PcWarehouse")).GetComponent<Panel_PcWarehouse>();
				itemInven.SetDisassemble(_listSelectPC,(List<ClientPcInfo> selects) =>
				{
					_listSelectPC = selects;
					OnRefreshDisassemble();
				});
			});
		}
		else
		{
			UIDisassembleItem uiDis = NGUITools.AddChild(_tableDisassembleItem.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIDisassembleItem")).GetComponent<UIDisassembleItem>();
			uiDis.SetEmpty(() =>
			{
				Panel_ItemInventory itemInven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemInventory")).GetComponent<Panel_ItemInventory>();
				itemInven.SetDisassemble(_listSelectItem,(List<ClientItemInfo> selects) =>
				{
					_listSelectItem = selects;
					OnRefreshDisassemble();
				});
			});
		}
	}

	public void OnBtnDisassemble()
	{
		// Sends only the list of the active sub-tab, after an empty check and a yes/no
		// confirmation; the wait message stays up until the matching response handler runs.
		if (_eDisassembleTab == ETAB_DISASSEMBLE.TAB_CHARACTER)
		{
			if (_listSelectPC.Count == 0)
			{
				ShowMessage(Localization.Get("301"), GlobalDefines.MessageType.OK);
				return;
			}
			ShowMessageBox(Localization.Get("290"), Localization.Get("289"), GlobalDefines.MessageType.YESNO, () =>
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_DISASSEMBLE_PC(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _listSelectPC.Select(s => (PCInfo)s).ToList());
			});
		}
		else
		{
			if (_listSelectItem.Count == 0)
			{
				ShowMessage(Localization.Get("302"), GlobalDefines.MessageType.OK);
				return;
			}
			ShowMessageBox(Localization.Get("296"), Localization.Get("295"), GlobalDefines.MessageType.YESNO, () =>
			{
				ShowWaitMessage(true);
				// OfType keeps only the selected entries that are ItemInfo; selected PCs above are
				// cast to PCInfo one by one.
				C2WPacket.Send_C2W_DISASSEMBLE_ITEM(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _listSelectItem.OfType<LO_ClientNetwork.ItemInfo>().ToList());
			});
		}
	}

	public void OnBtnDisassembleCharacter()
	{
		// Pressing the already active sub-tab does nothing; an actual switch discards both
		// selections before rebuilding.
		if (_eDisassembleTab == ETAB_DISASSEMBLE.TAB_CHARACTER)
			return;
		_eDisassembleTab = ETAB_DISASSEMBLE.TAB_CHARACTER;
		_listSelectPC.Clear();
		_listSelectItem.Clear();
		OnRefreshDisassemble();
	}

	public void OnBtnDisassembleEquip()
	{
		if (_eDisassembleTab == ETAB_DISASSEMBLE.TAB_EQUIP)
			return;
		_eDisassembleTab = ETAB_DISASSEMBLE.TAB_EQUIP;
		_listSelectPC.Clear();
		_listSelectItem.Clear();
		OnRefreshDisassemble();
	}

	private void HandlePakcetDisassemblePC(WebResponseState obj)
	{
		// The wait message is hidden whatever the result. Only error code 0 clears the selection
		// and rebuilds, so a failed request keeps the user's choice.
		ShowWaitMessage(false);
		var res = obj as W2C_DISASSEMBLE_PC;
		if (res.result.ErrorCode == 0)
		{
			_listSelectPC.Clear();
			OnRefreshDisassemble();
		}
	}
	private void HandlePakcetDisassembleItem(WebResponseState obj)
	{
		ShowWaitMessage(false);
		var res = obj as W2C_DISASSEMBLE_ITEM;
		if (res.result.ErrorCode == 0)
		{
			_listSelectItem.Clear();
			OnRefreshDisassemble();
		}
	}

	#endregion

	#region EquipEnchant

	public void OnBtnEnchantDecision()
	{
		// Requires a target and at least one material. On a shortage flagged by CalNeedResource,
		// it passes the missing amounts to Common.IsCheckNeedResource; otherwise it plays the
		// sound and sends the target with its materials.
		if (TargetItem == null) {
			ShowMessage(Localization.Get("163"), GlobalDefines.MessageType.OK);
			return;
		}

		if (NeedItem.Count == 0) {
			ShowMessage(Localization.Get("164"), GlobalDefines.MessageType.OK);
			return;
		}

		if (TargetItem != null && NeedItem.Count > 0) {
			if (_resourceLack) {
				Common.IsCheckNeedResource(this, _metalNeed, _nutrientNeed, _powerNeed);
			}
			else {
				GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("Reinforce_equip"));
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_ENCHANT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, TargetItem, NeedItem);
			}
		}
	}

	public void OnBtnEnchantEquipSelect()
	{
		Panel_ItemInventory itemInven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemInventory")).GetComponent<Panel_ItemInventory>();
		// The picker callback sets the target and its equip table row, then rebuilds; materials
		// chosen for a previous target stay in NeedItem.
		itemInven.SetEnchant((item) => {
			TargetItem = item;
			tableItemEquip = SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString);
			OnRefreshEnchant();
		});
	}

	public void OnBtnEnchantEquipRemove()
	{
		// Clears the target, its table row and the materials together, then rebuilds to the empty
		// state.
		TargetItem = null;
		tableItemEquip = null;
		NeedItem.Clear();
		OnRefreshEnchant();
	}

	public void OnBtnEnchantMatrialSelect()
	{
	}

	private void RefreshResourceEquipEnchant()
	{
		_lblCurMetal.text = Common.ConvertCommaNumber((long)SingleTon<DataManager>.Instance.Metal);
		_lblCurNutrient.text = Common.ConvertCommaNumber((long)SingleTon<DataManager>.Instance.Nutrient);
		_lblCurPower.text = Common.ConvertCommaNumber((long)SingleTon<DataManager>.Instance.Power);
	}
	public void OnRefreshEnchant()
	{
		// Rebuilds the enchant view: current resources, target header, one widget per material,
		// slider preview, empty material slot, costs and level preview. With no target, every
		// label resets to a dash and the slider to 0.
		RefreshResourceEquipEnchant();

		NGUITools.DestroyChildren(_gridEnchant.transform);
		_goEnchantResearchDown.SetActive(false);
		if (TargetItem != null) {
			_texEnchantIcon.gameObject.SetActive(true);
			var itemTable = SingleTon<DataManager>.Instance.GetTableItemEquip(TargetItem.ItemKeyString);

			_sprEnchantGrade.spriteName = Common.GetItemGradeSpriteNameCommon((ITEM_TYPE)TargetItem.ItemType, itemTable.ItemGrade);
			if (_sprEnchantIcon != null)
			{
				_sprEnchantIcon.spriteName = itemTable.ImgName;
			}
			foreach (var spr in _sprEnchantGradeFrame)
				spr.gameObject.SetActive(false);
			// Grade frames are indexed from grade 2, so grade 3 shows element 1 after all frames
			// are hidden.
			_sprEnchantGradeFrame[itemTable.ItemGrade - 2].gameObject.SetActive(true);
			// Points needed to go from the current enchant level to the next one; the slider
			// preview and the removal callbacks divide by it.
			int enchantRequire = SingleTon<DataManager>.Instance.GetEnchantRequire(itemTable.ItemGrade.ToString(), TargetItem.EnchantLevel + 1, itemTable);

			//! current exp
			float targetValue = TargetItem.EnchantPoint;

			_lblEnchantItemName.text = itemTable.ItemName + (TargetItem.EnchantLevel > 0 ? "+" + TargetItem.EnchantLevel : string.Empty);
			_lblEnchantItemLevel.text = TargetItem.EnchantLevel.ToString();

			float _needCost = 0f;

			// Each material adds GetEnchantCost of its key to the preview. The removal closure
			// captures the local _needCost and passes it by ref, so removing several materials
			// before the next rebuild keeps lowering the same running total.
			if (NeedItem.Count > 0) {
				foreach (var item in NeedItem) {
					UIInvenItem mat = NGUITools.AddChild(_gridEnchant.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenItem")).GetComponent<UIInvenItem>();
					_needCost += SingleTon<DataManager>.Instance.GetEnchantCost(item.ItemKeyString);
					mat.SetItemInfo(item as ClientItemInfo, (bool b, UIInvenItem uiInvenItem) =>
					{
						_totalEquipExp = DestoryNeedItem(enchantRequire, ref _totalEquipExp, ref _needCost, item, mat, itemTable.ItemGrade.ToString());
					});
				}
			}

			// For example, 40 current points plus materials worth 90 give 130; with a requirement
			// of 100, the slider heads for 1.3.
			_totalEquipExp = targetValue + _needCost;

			// tweenslider after
			float backupAfter = _twSliderAfter.slider.value;
			_twSliderAfter.ResetToBeginning();
			_twSliderAfter.slider.value = backupAfter;
			TweenSlider.Begin(_twSliderAfter.slider, 0.5f, (targetValue + _needCost) / enchantRequire);
			_twSliderAfter.PlayForward();

			CreateEmptyMatrial();

			// preview after
			CalNeedResource(_needCost);
			targetValue = LevelCheck(enchantRequire, _totalEquipExp, itemTable.ItemGrade.ToString());
		}
		else {
			CreateEmptyMatrial();
			_goEnchantEquipSelect.SetActive(true);
			_lblTargetItemDesc.text = "-";
			_lblEnchantBeforeDesc.text = "-";
			_lblEnchantBeforeDetailDesc.text = string.Empty;
			_lblEnchantAfterDesc.text = "-";
			_lblEnchantAfterDetailDesc.text = string.Empty;
			_lblEnchantUpCount.text = "+0";
			_lblEnchantNeedMetal.text = "-";
			_lblEnchantNeedNut.text = "-";
			_lblEnchantNeedPower.text = "-";
			_lblEnchantExp.text = "- / -";

			float backupAfter = _twSliderAfter.slider.value;
			_twSliderAfter.ResetToBeginning();
			_twSliderAfter.slider.value = backupAfter;
			TweenSlider.Begin(_twSliderAfter.slider, 0.5f, 0);
			_twSliderAfter.PlayForward();

			_totalEquipExp = 0;
		}

		_gridEnchant.repositionNow = true;
		_gridEnchant.onReposition = () => {
			_scrollViewEquipEnchant.ResetPositionBottom();
			_gridEnchant.onReposition = null;
		};
	}

	/// <summary>
	/// 강화 텍스트 셋
	/// </summary>
	/// <param name="nextLv">다음 레벨</param>
	private void EnchantDesc(int nextLv)
	{
		// Fills the before and after descriptions for the previewed level nextLv, plus the
		// leftover experience label. For example, at level 2 with 250 points and requirements of
		// 100 for level 3 and 120 for level 4, nextLv 4 gives sub = 220, so the label reads 30
		// over the requirement for level 5.
		_lblTargetItemDesc.text = Common.GetItemDesc(TargetItem);

		_lblEnchantBeforeDesc.text = _lblTargetItemDesc.text;
		_lblEnchantBeforeDetailDesc.text = Common.GetEquipOnlyDetailDesc(tableItemEquip, TargetItem.EnchantLevel);
		_lblEnchantAfterDesc.text = Common.GetEquipDesc(tableItemEquip, nextLv);
		_lblEnchantAfterDetailDesc.text = Common.GetEquipOnlyDetailDesc(tableItemEquip, nextLv);
		var equipTable = SingleTon<DataManager>.Instance.GetTableItemEquip(TargetItem.ItemKeyString);
		int enchantRequire = SingleTon<DataManager>.Instance.GetEnchantRequire(equipTable.ItemGrade.ToString(), nextLv + 1, equipTable);

		int diff = nextLv - TargetItem.EnchantLevel;
		int sub = 0;
		for (int i = 0; i < diff; i++)
		{
			sub += SingleTon<DataManager>.Instance.GetEnchantRequire(equipTable.ItemGrade.ToString(), TargetItem.EnchantLevel + 1 + i, equipTable);
		}

		_lblEnchantExp.text = _totalEquipExp - sub + " / " + enchantRequire;
	}

	//! need level check
	private float LevelCheck(int enchantRequire, float value, string grade)
	{
		// Walks the requirements upward from the current level while the points cover the next
		// one, stops at MAX_EQUIP_ENCHANT_LEVEL, and returns the leftover points. For example, at
		// level 2 with 250 points and requirements of 100, 120 and 150: 150 remain at level 3,
		// then 30 at level 4, and 30 < 150 stops, so +2 is shown and 30 returned.
		int checkedLevel = TargetItem.EnchantLevel;
		
		int maxEquipEnchantLevel = GlobalDefines.Const.MAX_EQUIP_ENCHANT_LEVEL;

		while (value - enchantRequire >= 0)
		{
			value -= enchantRequire;
			checkedLevel++;
			// The cap check comes before loading the next requirement, so no requirement is
			// fetched beyond the maximum level.
			if (checkedLevel >= maxEquipEnchantLevel) {
				break;
			}
			enchantRequire = SingleTon<DataManager>.Instance.GetEnchantRequire(grade, checkedLevel + 1, tableItemEquip);
		}

		// Clamps the shown increase to the maximum enchant level.
		int enchantActuallyLevel = checkedLevel > maxEquipEnchantLevel ? maxEquipEnchantLevel : checkedLevel;

		_lblEnchantUpCount.text = "+" + (enchantActuallyLevel - TargetItem.EnchantLevel);

		EnchantDesc(checkedLevel);

		return value;
	}

	private float DestoryNeedItem(int enchantRequire, ref float value, ref float needCost, LO_ClientNetwork.ItemInfo item, UIInvenItem mat, string grade)
	{
		// Removes one material from the preview without a rebuild. It destroys the widget,
		// subtracts the enchant cost from both running totals passed by ref, re-tweens the slider,
		// drops the item from NeedItem, and recomputes cost and level. enchantRequire is the value
		// captured when the widget was built, the requirement for the current level.
		Destroy(mat.gameObject);
		_gridEnchant.repositionNow = true;
		var itemTable = SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString);
		int cost = SingleTon<DataManager>.Instance.GetEnchantCost(item.ItemKeyString);
		value -= cost;
		needCost -= cost;

		float backupAfter = _twSliderAfter.slider.value;
		_twSliderAfter.ResetToBeginning();
		_twSliderAfter.slider.value = backupAfter;
		TweenSlider.Begin(_twSliderAfter.slider, 0.5f, value / enchantRequire);
		_twSliderAfter.PlayForward();

		NeedItem.Remove(item);

		// preview after
		CalNeedResource(needCost);
		LevelCheck(enchantRequire, value, grade);
		return value;
	}

	void coSliderAfter(float backup, float value, float enchantRequire)
	{
		_twSliderAfter.ResetToBeginning();
		_twSliderAfter.slider.value = backup;
		float targetValue = value / enchantRequire;
		if (targetValue > 1)
		{
			targetValue = targetValue - 1;
			TweenSlider.Begin(_twSliderAfter.slider, 0.5f, 1f).onComplete = () =>
			{
				coSliderAfter(0, 0, targetValue);
			};
		}
		else
			TweenSlider.Begin(_twSliderAfter.slider, 0.5f, targetValue);
		_twSliderAfter.PlayForward();
	}

	private void CalNeedResource(float value)
	{
		// Each cost is ratio × points × (1 − research discount), truncated; for example ratio 2,
		// 150 points and a discount of 0.1 give (int)(300 − 30) = 270. The cost row follows the
		// target's current enchant level, and with no row or no points all three labels show a
		// dash.
		var costTable = SingleTon<DataManager>.Instance.GetTableEnchantCost(TargetItem.EnchantLevel.ToString());
		if (costTable != null && value > 0)
		{
			// The shortage state is rebuilt on every call, so removing materials can clear an
			// earlier shortage.
			_resourceLack = false;
			_nutrientNeed = 0;
			_powerNeed = 0;
			_metalNeed = 0;
			_lblEnchantNeedMetal.text = string.Empty;
			_lblEnchantNeedNut.text = string.Empty;
			_lblEnchantNeedPower.text = string.Empty;
			var researchDown = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ENCHANTCOST_DOWN);
			float researchDownValue = 0f;
			if (researchDown != null)
				researchDownValue = float.Parse(researchDown.EffectValue, System.Globalization.CultureInfo.InvariantCulture);
			
			var metalValue = (int)(costTable.EquipUpMetalRatio * value - costTable.EquipUpMetalRatio * value * researchDownValue);
			var nutrientValue = (int)(costTable.EquipUpNutrientRatio * value - costTable.EquipUpNutrientRatio * value * researchDownValue);
			var powerValue = (int)(costTable.EquipUpPowerRatio * value - costTable.EquipUpPowerRatio * value * researchDownValue);

			// A resource the player can't afford gets the red color prefix and records its cost
			// for the shortage message; affordable ones keep a need of 0.
			if (metalValue > (long)SingleTon<DataManager>.Instance.Metal)
			{
				_lblEnchantNeedMetal.text = Common.COLOR_RED;
				_metalNeed = metalValue;
				_resourceLack = true;
			}

			if (nutrientValue > (long)SingleTon<DataManager>.Instance.Nutrient)
			{
				_lblEnchantNeedNut.text = Common.COLOR_RED;
				_nutrientNeed = nutrientValue;
				_resourceLack = true;
			}

			if (powerValue > (long)SingleTon<DataManager>.Instance.Power)
			{
				_lblEnchantNeedPower.text = Common.COLOR_RED;
				_powerNeed = powerValue;
				_resourceLack = true;
			}

			_lblEnchantNeedMetal.text += metalValue.ToString();
			_lblEnchantNeedNut.text += nutrientValue.ToString();
			_lblEnchantNeedPower.text += powerValue.ToString();

			// With a discount, each cost label gets a localized suffix built from the discount ×
			// 100, so 0.1 is passed as 10.
			if (researchDownValue != 0f)
			{
				_lblEnchantNeedMetal.text += " " + Localization.Format("506", researchDownValue * 100f) + "%";
				_lblEnchantNeedNut.text += " " + Localization.Format("506", researchDownValue * 100f) + "%";
				_lblEnchantNeedPower.text += " " + Localization.Format("506", researchDownValue * 100f) + "%";

				_lblEnchantResearchDown.text = researchDownValue + "%";
				_goEnchantResearchDown.SetActive(true);
			}
			else
			{
				_lblEnchantResearchDown.text = "0%";
				_goEnchantResearchDown.SetActive(false);
			}
		}
		else
		{
			_goEnchantResearchDown.SetActive(false);
			_lblEnchantNeedMetal.text = "-";
			_lblEnchantNeedNut.text = "-";
			_lblEnchantNeedPower.text = "-";
			_lblEnchantResearchDown.text = "0%";
		}
	}

	void CreateEmptyMatrial()
	{
		// Adds the empty material slot. Clicking it needs a target and refuses one at enchant
		// level 10; otherwise it opens the material picker seeded with the target and current
		// materials, whose result replaces NeedItem and triggers a rebuild.
		UIEnchantMaterial uiEmptyMat = NGUITools.AddChild(_gridEnchant.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIEnchantMaterial")).GetComponent<UIEnchantMaterial>();
		uiEmptyMat.SetEmpyMatrial(() => {
		
			if (TargetItem == null)
			{
				ShowMessage(Localization.Get("156"), GlobalDefines.MessageType.OK);
			}
			
			else if (TargetItem.EnchantLevel == 10)
			{
				ShowMessage(Localization.Get("849"), GlobalDefines.MessageType.OK);
			}
			else
			{
				Panel_ItemInventory mat = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemInventory")).GetComponent<Panel_ItemInventory>();
				mat.SetMaterial(TargetItem, NeedItem, (List<ClientItemInfo> items) => {
					NeedItem = items.OfType<LO_ClientNetwork.ItemInfo>().ToList();
					OnRefreshEnchant();
				});

			}
		});
	}

	private void HandlePakcetEnchant(WebResponseState obj)
	{
		// On success, writes the returned level and points into the inventory item with the
		// returned serial, clears the materials and rebuilds. When no such item is found, nothing
		// is refreshed.
		W2C_ENCHANT res = obj as W2C_ENCHANT;

		ShowWaitMessage(false);

		if (res.result.ErrorCode == 0)
		{
			ItemInfo item = SingleTon<DataManager>.Instance.GetItem(res.result.ItemSN);
			if (item != null)
			{
				item.EnchantLevel = res.result.EnchantLevel;
				item.EnchantPoint = res.result.EnchantPoint;
				NeedItem.Clear();
				OnRefreshEnchant();
			}
		}
	}
	#endregion

	#region EquipCreate

	void OnRefreshEquipMaking()
	{
		// The first call creates MAKING_SLOT slot widgets, with slots 0 and 1 ready and the rest
		// locked, each wired to four callbacks; later calls only reapply server state. Response
		// handlers index _listEquipMake by slot number, which holds because widgets are added in
		// slot order.
		if (_tableMaking.transform.childCount == 0)
		{
			for (int i = 0; i < GlobalDefines.Const.MAKING_SLOT; ++i)
			{
				UIEquipMake equipMake = NGUITools.AddChild(_tableMaking.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIEquipMake")).GetComponent<UIEquipMake>();
				_listEquipMake.Add(equipMake);
				if (i == 0 || i == 1)
					equipMake.SetReady();
				else
					equipMake.SetLock();
				equipMake.SetEquipMake((byte)i, () =>
				{
					CallbackMaking(equipMake);
				}, () =>
				{
					CallbackInstComplate(equipMake);
				}, () =>
				{
					callbackComplate(equipMake);
				}, () =>
				{
					callbackLock(equipMake);
				});
			}

			_tableMaking.repositionNow = true;
		}

		foreach (var item in _listEquipMake)
		{
			// Slots with an in-progress record from DataManager take its status; slots without one
			// keep their current look.
			EquipMakingIngInfo making = SingleTon<DataManager>.Instance.GetEquipMakerIngInfo(item.GetMakerSlot());
			if (making != null)
			{
				item.SetStatus(making);
			}
		}
		OnUnitRefreshResource();
	}

	void CallbackMaking(UIEquipMake ui)
	{
		// Opens the equipment creator only when metal, nutrient and power each reach
		// MIN_EQUIPMAKER and the item inventory check passes. Any shortfall shows the resource
		// message with that minimum for all three.
		if (SingleTon<DataManager>.Instance.Metal < GlobalDefines.Const.MIN_EQUIPMAKER ||
			SingleTon<DataManager>.Instance.Nutrient < GlobalDefines.Const.MIN_EQUIPMAKER ||
			SingleTon<DataManager>.Instance.Power < GlobalDefines.Const.MIN_EQUIPMAKER)
		{
			Common.IsCheckNeedResource(this, GlobalDefines.Const.MIN_EQUIPMAKER, GlobalDefines.Const.MIN_EQUIPMAKER, GlobalDefines.Const.MIN_EQUIPMAKER);
		}
		else if (!Common.IsCheckItemInven(this))
		{
			Panel_Equipment_parts_Creator equip = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Equipment_parts_Creator")).GetComponent<Panel_Equipment_parts_Creator>();
			equip.SetEquipment(ui.GetMakerSlot(), _coreTicketCount);
		}
	}

	void CallbackInstComplate(UIEquipMake ui)
	{
		// Asks to spend one fast-making item on this slot; without the item in the inventory, it
		// defers to Common.IsCheckUseItem.
		if (Common.IsCheckItemInven(this))
			return;
		Table_ItemConsumable itemTable = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.FAST_MAKING);
		ShowMessageItemBox(Localization.Get("180"), Localization.Get("172"), itemTable, 1, string.Empty, () => {
			ItemInfo itemInfo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.FAST_MAKING);
			if (itemInfo != null)
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_EQUIPMAKING_USEITEM(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, ui.GetMakerSlot(), 1, itemInfo.InvenPos);
			}
			else
			{
				Common.IsCheckUseItem(this, ITEM_SUB_TYPE.FAST_MAKING);
			}
		});
	}

	void callbackComplate(UIEquipMake ui)
	{
		// Collects a finished slot unless the item inventory check stops it.
		if (Common.IsCheckItemInven(this))
			return;

		ShowWaitMessage(true);
		C2WPacket.Send_C2W_EQUIPMAKING_RESULT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, ui.GetMakerSlot());
	}

	void callbackLock(UIEquipMake ui)
	{
		// Offers the slot shop for a locked slot and rebuilds the slot states when the shop
		// closes.
		ShowMessageBox(Localization.Get("252"), Localization.Get("251"), Localization.Get("169"), GlobalDefines.MessageType.YESNO, () => {
			Common.ShowShop(SHOP_CATEGORY.SLOT, () =>
			{
				//callback OnRefreshEquipMaking
				OnRefreshEquipMaking();
			});
		});
	}

	void OnRefreshResource()
	{
		// Reloads the equip-making and fast-making counts into the fields and labels; used after a
		// create and on resource events.
		int cnt;
		cnt = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.EQUIP_MAKING);
		int cnt2 = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.FAST_MAKING);
		_coreTicketCount = cnt;
		_instTicketCount = cnt2;

		_lblCoreTicket.text = cnt.ToString();
		_lblInstTicket.text = cnt2.ToString();
	}

	private void HandlerPacketEquipMakingCreate(WebResponseState obj)
	{
		W2C_EQUIPMAKING_CREATE res = obj as W2C_EQUIPMAKING_CREATE;

		ShowWaitMessage(false);

		// On success, the created slot enters its making state and the ticket counts reload.
		if (res.result.ErrorCode == 0)
		{
			var ui = _listEquipMake[res.result.IngInfo.SlotNo];
			ui.SetMaking(res.result.IngInfo);
			OnRefreshResource();
		}
	}

	private void HandlePakcetEquipMakingResult(WebResponseState obj)
	{
		W2C_EQUIPMAKING_RESULT res = obj as W2C_EQUIPMAKING_RESULT;

		ShowWaitMessage(false);

		// Returns the slot to ready. When reward items came back, it shows the first one in a
		// result panel and recomputes the equip-making notice and AlramNotice[8] from DataManager.
		if (res.result.ErrorCode == 0)
		{
			var ui = _listEquipMake[res.result.SlotNo];
			ui.SetReady();
			if (res.result.RewardInfo != null)
			{
				if (res.result.RewardInfo.ItemRewardList != null && res.result.RewardInfo.ItemRewardList.Count > 0)
				{
					Panel_EquipCreateResult panelResult = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EquipCreateResult")).GetComponent<Panel_EquipCreateResult>();
					panelResult.SetResultItem(res.result.RewardInfo.ItemRewardList[0].Info);
					_goEquipMakingNotice.SetActive(SingleTon<DataManager>.Instance.IsCheckEquipMakerComplelte());
					SingleTon<DataManager>.Instance.AlramNotice[8] = SingleTon<DataManager>.Instance.IsCheckEquipMakerComplelte();
				}
			}
		}
	}

	private void HandlePakcetEquipMakingUseItem(WebResponseState obj)
	{
		W2C_EQUIPMAKING_USEITEM res = obj as W2C_EQUIPMAKING_USEITEM;

		ShowWaitMessage(false);

		// Same result flow as a normal collect, for a slot finished early with a fast-making item.
		if (res.result.ErrorCode == 0)
		{
			var ui = _listEquipMake[res.result.SlotNo];
			ui.SetReady();
			if (res.result.RewardInfo != null)
			{
				if (res.result.RewardInfo.ItemRewardList != null && res.result.RewardInfo.ItemRewardList.Count > 0)
				{
					Panel_EquipCreateResult panelResult = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EquipCreateResult")).GetComponent<Panel_EquipCreateResult>();
					panelResult.SetResultItem(res.result.RewardInfo.ItemRewardList[0].Info);
					_goEquipMakingNotice.SetActive(SingleTon<DataManager>.Instance.IsCheckEquipMakerComplelte());
					SingleTon<DataManager>.Instance.AlramNotice[8] = SingleTon<DataManager>.Instance.IsCheckEquipMakerComplelte();
				}
			}
		}
	}
	#endregion

	#region UnitEnchant
	public void SetTargetUnitEnchant(ClientPcInfo pc)
	{
		// Sets the target without a refresh; the next OnRefreshUnitEnchant picks it up and loads
		// its table row if none is set.
		_targetUnitEnchant = pc;
	}

	public void OnRefreshUnitEnchant(bool targetSelect = false)
	{
		// Rebuilds the unit enchant view. Pending points are zeroed and re-added for every
		// material, so afterwards the preview matches _NeedMaterialPc; with no target, the
		// attribute rows are cleared.
		_enchantResetCount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_ENCHANT_INIT);
		_lblEnchantReset.text = _enchantResetCount.ToString();
		if (_listActorAttr.Count == 0)
		{
			// Runs on the first call only: each attribute transform gets an ActorAttr and a zero
			// point slot, keeping both lists aligned with ACTOR_ATTR_TYPE.
			Array.ForEach(_transActorAttr, t => { _listActorAttr.Add(new ActorAttr(t)); _listEnchantPoint.Add(0); });
		}
		Array.ForEach(_lblMaxEnchantCountdigit, l => l.text = "0");
		NGUITools.DestroyChildren(_unitTable.transform);
		if (_targetUnitEnchant != null) 
		{
			foreach (var frame in _goUnitGradeFrame)
				frame.SetActive(false);
			// Unit grade frames are also indexed from grade 2.
			_goUnitGradeFrame[_targetUnitEnchant.Grade - 2].SetActive(true);

			if(_goClassType != null && _goClassType.Length > 0)
			{
				foreach (var type in _goClassType)
					type.SetActive(false);
				_goClassType[Common.GetTablePC(_targetUnitEnchant).ActorClassType].SetActive(true);
			}

			var info = _targetUnitEnchant.PCEnchantAttrInfoList;
			// Reset is offered only when the target already has enchanted attributes.
			if (info.Count > 0)
			{
				_btnUnitEnchantReset.isEnabled = true;
			}
			else
			{
				_btnUnitEnchantReset.isEnabled = false;
			}
			if (_tablePc == null)
				_tablePc = _targetUnitEnchant.PCTable;
			_goPcSelect.SetActive(true);
			_texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(_targetUnitEnchant.CurrentSkin.PCInvenIconID);

			Common.GetGradeSpriteName(_sprPcGrade, (ROLE_TYPE)_tablePc.RoleType, _targetUnitEnchant.Grade);
			_lblPcName.text = _tablePc.Name;
			_lblPcLevel.text = _targetUnitEnchant.Level.ToString();
			var squadIndex = SingleTon<DataManager>.Instance.GetSquadNumber(_targetUnitEnchant.PCId);
			// -1 means the PC is in no squad, so the squad label is hidden.
			if (squadIndex == -1)
			{
				_lblSquadNumber.gameObject.SetActive(false);
			}
			else
			{
				_lblSquadNumber.gameObject.SetActive(true);
				_lblSquadNumber.text = Common.GetPCSquadNumberString(_targetUnitEnchant);
			}

			for (int i = 0; i < _listEnchantPoint.Count; i++)
			{
				_listEnchantPoint[i] = 0;
			}

			foreach (var pcinfo in _NeedMaterialPc)
			{
				CalcEnchantPoint(pcinfo);
				UICombatReinforMaterial material = NGUITools.AddChild(_unitTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICombatReinforMaterial")).GetComponent<UICombatReinforMaterial>();
				// Each remove callback passes its own PCInfo, so DestoryUnitEnchantNeedPc
				// subtracts exactly that material's points.
				material.SetCombatReinforMaterial(pcinfo as ClientPcInfo, () => { DestoryUnitEnchantNeedPc(material, pcinfo); });
			}

			// Passing true when there are no materials makes every row show no increase.
			CaleEnchantAttrValue(_NeedMaterialPc.Count == 0 ? true : false);
			if (_enchantMaxCount <= 0)
				_enchantMaxCount = 0;
			// Splits the remaining count across three labels: 123 shows 1, 2, 3. Values of 1000 or
			// more put several digits in the first label, so 1234 gives 12, 3, 4.
			_lblMaxEnchantCountdigit[0].text = (_enchantMaxCount / 100).ToString();
			_lblMaxEnchantCountdigit[1].text = (_enchantMaxCount % 100 / 10).ToString();
			_lblMaxEnchantCountdigit[2].text = (_enchantMaxCount % 100 % 10).ToString();
		}
		else
		{
			_listActorAttr.ForEach(a => a.Init());
			_goPcSelect.SetActive(false);
			_btnUnitEnchantReset.isEnabled = false;
		}
		CreateUnitEnchantEmptyMatrial();

		_unitTable.repositionNow = true;
		_unitTable.Reposition();
		_unitTable.onReposition = () =>
		{
			_unitEnchantScrollView.ResetPositionBottom();
			_unitTable.onReposition = null;
		};
	}

	/// <summary>
	/// Wraps the widgets of one attribute row, found by child name under its transform. With a null
	/// transform, every method does nothing, and IsNull reports that case.
	/// </summary>
	public class ActorAttr
	{
		UILabel _lblValue;
		UILabel _lblValueUP;
		UILabel _lblValueUPPoint;
		UILabel _lblLevel;
		UILabel _lblLevelUP;
		GameObject _goValueUP;
		GameObject _goLevelUP;
		TweenSlider _twSlider;
		TweenSlider _twSliderUP;
		UnityEngine.Transform _activeTrans;

		public ActorAttr(UnityEngine.Transform trans)
		{
			_activeTrans = trans;
			if (_activeTrans != null)
			{
				Load(trans);
				Init();
			}
		}

		public bool IsNull()
		{
			return _activeTrans == null;
		}
		public void Init()
		{
			if (_activeTrans == null)
				return;
			_lblLevel.text = string.Empty;
			_lblLevelUP.text = string.Empty;
			_lblValueUP.text = string.Empty;
			_lblValueUPPoint.text = string.Empty;
			_lblValue.text = string.Empty;
			_goValueUP.SetActive(false);
			_goLevelUP.SetActive(false);
			_twSlider.slider.Set(0f);
			_twSliderUP.slider.Set(0);
		}

		public void Load(UnityEngine.Transform trans)
		{
			if (_activeTrans == null)
				return;
			_lblValue = FindChildRecursion.FindEnd(trans, "PointNumber").GetComponent<UILabel>();
			_lblValueUP = FindChildRecursion.FindEnd(trans, "PointNumberUP").GetComponent<UILabel>();
			_lblValueUPPoint = FindChildRecursion.FindEnd(trans, "lblChangePoint").GetComponent<UILabel>();
			_lblLevel = FindChildRecursion.FindEnd(trans, "PointLevelNumber").GetComponent<UILabel>();
			_lblLevelUP = FindChildRecursion.FindEnd(trans, "PointLevelNumberUP").GetComponent<UILabel>();
			_goValueUP = FindChildRecursion.FindEnd(trans, "LevelUpArrowPoint").gameObject;
			_goLevelUP = FindChildRecursion.FindEnd(trans, "LevelUpArrowLevel").gameObject;
			_twSlider = FindChildRecursion.FindEnd(trans, "GaugeBG").GetComponent<TweenSlider>();
			_twSliderUP = FindChildRecursion.FindEnd(trans, "twSlider").GetComponent<TweenSlider>();
			_lblValueUP.gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows the current attribute value and the projected level, colored green when the level
		/// differs from preLevel. A positive changeValue also shows the value after the increase,
		/// and both gauges tween to offset.
		/// </summary>
		public void SetValue(ClientPcInfo client, ACTOR_ATTR_TYPE attr, uint level, float offset, float changeValue, int preLevel)
		{
			if (_activeTrans == null)
				return;
			
			if (preLevel != level)
			{
				_lblLevel.color = Color.green;
			}
			else
			{
				_lblLevel.color = Color.white;
			}

			_lblValue.text = client.GetChangeAttr(attr);
			_lblLevel.text = level.ToString();

			if (changeValue > 0)
			{
				VALUE_TYPE type = VALUE_TYPE.ABS;
				// APPLY, CRI and EVADE are rates; the other attributes are absolute values.
				if (attr == ACTOR_ATTR_TYPE.APPLY || attr == ACTOR_ATTR_TYPE.CRI || attr == ACTOR_ATTR_TYPE.EVADE)
					type = VALUE_TYPE.RATE;

				string changeValueString = string.Empty;
				string changeValueString2 = changeValue.ToString();
				
				if (type == VALUE_TYPE.ABS)
				{
					changeValueString = ((int)(client.GetfloatAttr(type, attr) + (float)changeValue)).ToString();
				}
				else
				{
					// Rates are shown as base × 100 plus the change; for example, a base CRI of
					// 0.15 with a change of 2 shows 17%.
					changeValueString = string.Format("{0:0.##}", (client.GetfloatAttr(type, attr) * 100f + changeValue).ToString()) + "%";
					changeValueString2 = string.Format("{0:0.##}", changeValueString2) + "%";
				}

				_lblValueUP.gameObject.SetActive(true);
				_lblValueUP.text = changeValueString;
				_lblValueUPPoint.text = "+" + changeValueString2;
			}
			else
			{
				_lblValueUP.gameObject.SetActive(false);
			}
			_lblValue.gameObject.SetActive(true);
			_lblLevel.gameObject.SetActive(true);
			_twSlider.ResetToBeginning();
			TweenSlider.Begin(_twSlider.slider, 0.2f, offset);
			_twSliderUP.ResetToBeginning();
			TweenSlider.Begin(_twSliderUP.slider, 0.2f, offset);
		}
	}

	private void CaleEnchantAttrValue(bool targetSelect = false)
	{
		// For each attribute, pending points plus stored experience give a projected level through
		// CalcEnchantLevel, starting from the stored level. The increase is StatUpValue ×
		// (projected − stored level), multiplied by 100 for rates, and each projected level is
		// subtracted from MaxEnchantCount.
		List<PCEnchantAttrInfo> attrInfo = _targetUnitEnchant.PCEnchantAttrInfoList;
		_enchantMaxCount = _targetUnitEnchant.MaxEnchantCount;
		for (var attr = ACTOR_ATTR_TYPE.ATK; attr < ACTOR_ATTR_TYPE.MAX; ++attr)
		{
			// Rows whose transform is missing are skipped.
			if (_listActorAttr[(int)attr] != null && _listActorAttr[(int)attr].IsNull() == false)
			{
				//! _listEnchantPoint[(int)attr]
				var findAttr = attrInfo.Find(p => p.AttrType == (byte)attr);
				uint afterLevel = 0;
				if (findAttr != null)
				{
					afterLevel = findAttr.EnchantAfterCount;
				}
				float max = GetMax(attr);
				double point = _listEnchantPoint[(int)attr];
				// Stored experience counts only when materials add points, so with no materials
				// the level stays at the stored level.
				if (findAttr != null && point > 0) 
				{
                    point += findAttr.EnchantExp;
				}
				
				int level = CalcEnchantLevel((int)afterLevel, (int)point);

				_enchantMaxCount -= level;

				var tableEnchant = SingleTon<DataManager>.Instance.GetTablePCEnchantStatUpValue(((int)attr).ToString());
				decimal changeValue = (decimal)tableEnchant.StatUpValue * (level - afterLevel);
				string changeValueString = string.Empty;

				if (attr == ACTOR_ATTR_TYPE.APPLY || attr == ACTOR_ATTR_TYPE.CRI || attr == ACTOR_ATTR_TYPE.EVADE)
				{
					changeValue *= 100;
					changeValueString = changeValue.ToString() + "%";
				}
				else
				{
					changeValueString = changeValue.ToString();
				}
                
				float value = findAttr == null ? (float)changeValue : findAttr.AttrValue + (float)changeValue;

				// The gauge fraction is level / (PC_LEVEL_MAX × 3); for example, PC_LEVEL_MAX 60
				// gives 180, so level 18 fills a tenth of the gauge.
				float offset = (float)SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_LEVEL_MAX).Value * 3;
				_listActorAttr[(int)attr].SetValue(_targetUnitEnchant, attr, (uint)level, (float)level / offset, targetSelect ? 0 :(float)changeValue, (int)(findAttr == null ? 0: findAttr.EnchantAfterCount));
			}
		}
	}

	private void CalcEnchantPoint(LO_ClientNetwork.PCInfo pc, bool add = true)
	{
		// Splits a material's reinforce value, chosen by its grade, across the six attributes by
		// its class and role proportions. With add set to false, the same amounts are subtracted
		// when a material is removed; for example, 100 points with ATKPercentage 0.4 give 40
		// attack points.
		var perTable = Common.GetTablePC(pc);
		var propTable = SingleTon<DataManager>.Instance.GetTablePCEnchantProportion(perTable.ActorClassType, perTable.RoleType);
		var reinforceTable = SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue(pc.Grade.ToString());

		int givePoint = reinforceTable.GiveReinforceValue;

		double atkPoint = givePoint * propTable.ATKPercentage;
		double defPoint = givePoint * propTable.DEFPercentage;
		double hpPoint = givePoint * propTable.HPPercentage;

		double evadePoint = givePoint * propTable.EVADEPercentage;
		double hitPoint = givePoint * propTable.APPLYPercentage;
		double criticalPoint = givePoint * propTable.CRIPercentage;

		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.ATK] += (add == true) ? atkPoint : -atkPoint;
		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.DEF] += (add == true) ? defPoint : - defPoint;
		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.HP] += (add == true) ? hpPoint : -hpPoint;
		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.EVADE] += (add == true) ? evadePoint : -evadePoint;
		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.APPLY] += (add == true) ? hitPoint : -hitPoint;
		_listEnchantPoint[(int)ACTOR_ATTR_TYPE.CRI] += (add == true) ? criticalPoint : -criticalPoint;
	}

	/// <summary>
	/// Returns the highest level reachable from curLevel with point, paying each level's NeedPoint
	/// in turn. For example, from level 0 with 250 points and needs of 100 then 200, level 1 leaves
	/// 150, which can't pay 200, so it returns 1. A missing next-level row stops the climb, and a
	/// missing first row returns curLevel.
	/// </summary>
	private int CalcEnchantLevel(int curLevel, int point)
	{

		int level = curLevel + 1;
		var exp = SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue(level.ToString());
		if (exp == null)
			return curLevel;
		int needPoint = exp.NeedPoint;
        
		while (point - needPoint >= 0)
		{
			point -= needPoint;
			level++;
			var nPoint = SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue(level.ToString());
			if (nPoint == null)
				break;
			needPoint = nPoint.NeedPoint;
		}

		return level - 1;
	}


	private float GetMax(ACTOR_ATTR_TYPE attr)
	{
		// Maps each attribute to its configured enchant ceiling; any other value gets 1.
		switch (attr)
		{
			case ACTOR_ATTR_TYPE.ATK:
				return GlobalDefines.Const.MAX_PC_ENCHANT_ATK;
			case ACTOR_ATTR_TYPE.DEF:
				return GlobalDefines.Const.MAX_PC_ENCHANT_DEF;
			case ACTOR_ATTR_TYPE.HP:
				return GlobalDefines.Const.MAX_PC_ENCHANT_HP;
			case ACTOR_ATTR_TYPE.CRI:
				return GlobalDefines.Const.MAX_PC_ENCHANT_CRIRATE;
			case ACTOR_ATTR_TYPE.EVADE:
				return GlobalDefines.Const.MAX_PC_ENCHANT_EVADERATE;
			case ACTOR_ATTR_TYPE.APPLY:
				return GlobalDefines.Const.MAX_PC_ENCHANT_HITRATE;
		}
		return 1;
	}

	void CreateUnitEnchantEmptyMatrial()
	{
		// Adds the empty material slot. Clicking it needs a target, then opens the material
		// inventory for that target seeded with the current materials; the result replaces
		// _NeedMaterialPc and triggers a rebuild.
		UIUnitEnchant uiUnitEnchant = NGUITools.AddChild(_unitTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIUnitEnchant")).GetComponent<UIUnitEnchant>();
		uiUnitEnchant.SetEmpty((bool b) =>
		{
			if (_targetUnitEnchant == null)
			{
				ShowMessageBox(Localization.Get("227"), Localization.Get("226"), string.Empty, GlobalDefines.MessageType.OK);
				return;
			}

			Panel_CombatReinforMaterialInven inven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CombatReinforMaterialInven")).GetComponent<Panel_CombatReinforMaterialInven>();
			inven.SetSelectPc(_targetUnitEnchant, _NeedMaterialPc, (List<LO_ClientNetwork.PCInfo> mat) =>
			{
				_NeedMaterialPc = mat;
				OnRefreshUnitEnchant();
			});
		});
	}

	public void OnBtnEnchantPCSelect()
	{
		// Clears the game manager's selected PC id before opening the android inventory. Picking a
		// PC sets the target and its table row, then rebuilds.
		SingleTon<GameManager>.Instance.SelectPCID = 0;
		Panel_AndroidInventory unitInven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory")).GetComponent<Panel_AndroidInventory>();
		unitInven.SetUnitEnchant((LO_ClientNetwork.PCInfo pc) =>
		{
			_targetUnitEnchant = pc as ClientPcInfo;
			_tablePc = SingleTon<DataManager>.Instance.GetTablePC(_targetUnitEnchant.Index);
			OnRefreshUnitEnchant(true);
		});
		KeyListener.GetClass().AddPopupObj(unitInven.gameObject); //! 상속 메서드라서 추가 해줘야함
	}

	public void OnBtnEnchantPCRemove()
	{
		_targetUnitEnchant = null;
		_tablePc = null;
		// Starts a new empty material list rather than clearing the old one.
		_NeedMaterialPc = new List<LO_ClientNetwork.PCInfo>();
		OnRefreshUnitEnchant(false);
	}

	void DestoryUnitEnchantNeedPc(UICombatReinforMaterial unitEnchant, LO_ClientNetwork.PCInfo pcinfo)
	{
        // Removes one material without a full rebuild. It drops the material, destroys the widget
        // at once instead of at frame end, subtracts the points, and recomputes the rows and the
        // remaining-count digits.
        if (_NeedMaterialPc.Contains(pcinfo))
        {
            _NeedMaterialPc.Remove(pcinfo);
        }
		DestroyImmediate(unitEnchant.gameObject);
		_unitTable.repositionNow = true;

		CalcEnchantPoint(pcinfo, false);
		CaleEnchantAttrValue(_NeedMaterialPc.Count == 0 ? true : false);

		Array.ForEach(_lblMaxEnchantCountdigit, l => l.text = "0");
		if (_enchantMaxCount <= 0)
			_enchantMaxCount = 0;
		_lblMaxEnchantCountdigit[0].text = (_enchantMaxCount / 100).ToString();
		_lblMaxEnchantCountdigit[1].text = (_enchantMaxCount % 100 / 10).ToString();
		_lblMaxEnchantCountdigit[2].text = (_enchantMaxCount % 100 % 10).ToString();
	}

	public void OnBtnUnitEnchantOk()
	{
		// Sends the target's PC id with the material PC ids, after checking that both are set.
		if (_targetUnitEnchant == null)
		{
			ShowMessageBox(Localization.Get("227"), Localization.Get("226"), string.Empty, GlobalDefines.MessageType.OK);
			return;
		}
		if (_NeedMaterialPc.Count == 0)
		{
			ShowMessageBox(Localization.Get("229"), Localization.Get("228"), string.Empty, GlobalDefines.MessageType.OK);
			return;
		}

		GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("Reinforce_unit"));
		ShowWaitMessage(true);
		C2WPacket.Send_C2W_PCENCHANT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _targetUnitEnchant.PCId, _NeedMaterialPc.Select(p => p.PCId).ToList());
	}

	public void OnBtnUnitEnchantReset()
	{
		if (_targetUnitEnchant == null)
		{
			ShowMessageBox(Localization.Get("227"), Localization.Get("226"), string.Empty, GlobalDefines.MessageType.OK);
			return;
		}
		Table_ItemConsumable table = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.PC_ENCHANT_INIT);

		// With zero reset items, the player is sent to Common.IsCheckUseItem. Otherwise a warning
		// naming the item with count 1 must be confirmed before the request goes out.
		if (_enchantResetCount == 0)
		{
			Common.IsCheckUseItem(this, ITEM_SUB_TYPE.PC_ENCHANT_INIT);
		}
		else
		{
			ShowWarningMessage(Localization.Get("231"), Localization.Get("230"), Localization.Get("232"), table, 1, () =>
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_PCENCHANT_RESET(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _targetUnitEnchant.PCId);
			});
		}
	}

	private void HandlePakcetUnitEnchant(WebResponseState obj)
	{
		ShowWaitMessage(false);
		W2C_PCENCHANT res = obj as W2C_PCENCHANT;

		// On success, the materials are cleared and the view is rebuilt from the target's updated
		// data.
		if (res.result.ErrorCode == 0)
		{
			_NeedMaterialPc.Clear();
			OnRefreshUnitEnchant();
		}
	}

	private void HandlePakcetUnitEnchantReset(WebResponseState obj)
	{
		ShowWaitMessage(false);
		W2C_PCENCHANT_RESET res = obj as W2C_PCENCHANT_RESET;

		if (res.result.ErrorCode == 0)
		{
			_NeedMaterialPc.Clear();
			OnRefreshUnitEnchant();
		}
	}
	#endregion

	#region UnitCreate
	private void OnRefreshUnitMaking()
	{
		// Hides the notice, then shows it again if any slot is at status 2. The first call builds
		// the slot widgets and assigns in-progress records through UnitInfo, while later calls use
		// SetStatus; widget order equals slot number, which the response handlers rely on.
		_goUnitMakeNotice.SetActive(false);
		if (_tableUnitMaking.transform.childCount == 0)
		{
			for (int i = 0; i < GlobalDefines.Const.MAKING_SLOT; ++i)
			{
				UIUnitMake unitMake = NGUITools.AddChild(_tableUnitMaking.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIUnitMake")).GetComponent<UIUnitMake>();
				_listUnitMake.Add(unitMake);
				unitMake.SetEquipMake((byte)i, () =>
				{
					CallbackUnitMaking(unitMake);
				}, () =>
				{
					CallbackUnitInstComplate(unitMake);
				}, () =>
				{
					callbackUnitComplate(unitMake);
				}, () => 
				{
					callbackLock(unitMake);
				});
			}

			foreach (var item in _listUnitMake)
			{
				PCMakingIngInfo make = SingleTon<DataManager>.Instance.GetPCMakerIngInfo(item.GetMakerSlot());
				if (make != null)
				{
					item.UnitInfo = make;
					if (make.Status == 2)
						_goUnitMakeNotice.SetActive(true);
				}
			}

			_tableUnitMaking.repositionNow = true;
		}
		else
		{
			foreach (var item in _listUnitMake)
			{
				PCMakingIngInfo make = SingleTon<DataManager>.Instance.GetPCMakerIngInfo(item.GetMakerSlot());
				if (make != null)
				{
					item.SetStatus(make);
					if (make.Status == 2)
						_goUnitMakeNotice.SetActive(true);
				}
			}
		}

		OnUnitRefreshResource();
	}

	void CallbackUnitMaking(UIUnitMake ui)
	{
		// Same gate as equipment making, but with MIN_UNITMAKER and the PC inventory check; the
		// creator panel is added at the UI root and receives both ticket counts.
		if (SingleTon<DataManager>.Instance.Metal < GlobalDefines.Const.MIN_UNITMAKER ||
			SingleTon<DataManager>.Instance.Nutrient < GlobalDefines.Const.MIN_UNITMAKER ||
			SingleTon<DataManager>.Instance.Power < GlobalDefines.Const.MIN_UNITMAKER)
		{
			Common.IsCheckNeedResource(this, GlobalDefines.Const.MIN_UNITMAKER, GlobalDefines.Const.MIN_UNITMAKER, GlobalDefines.Const.MIN_UNITMAKER);
		}
		else if (!Common.IsCheckPcInven(this))
		{
			Panel_Character_Creator pc = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Character_Creator")).GetComponent<Panel_Character_Creator>();
			pc.SetEquipment(ui.GetMakerSlot(), _aiCoreTicketCount, _genomSeedTicketCount);
		}
	}

	void CallbackUnitInstComplate(UIUnitMake ui)
	{
		if (Common.IsCheckPcInven(this))
			return;

		// Advances the completion tutorial step before asking to spend one fast-making item on the
		// slot.
		SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
		SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);

		Table_ItemConsumable itemTable = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.FAST_MAKING);
		ShowMessageItemBox(Localization.Get("180"), Localization.Get("172"), itemTable, 1, string.Empty, () => {
			ItemInfo itemInfo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.FAST_MAKING);
			if (itemInfo != null)
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_PCMAKING_USEITEM(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, ui.GetMakerSlot(), 1, itemInfo.InvenPos);
			}
			else
			{
				Common.IsCheckUseItem(this, ITEM_SUB_TYPE.FAST_MAKING);
			}
		});
	}

	void callbackUnitComplate(UIUnitMake ui)
	{
		if (Common.IsCheckPcInven(this))
			return;

		ShowWaitMessage(true);
		C2WPacket.Send_C2W_PCMAKING_RESULT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, ui.GetMakerSlot());
	}

	void callbackLock(UIUnitMake ui)
	{
		ShowMessageBox(Localization.Get("252"), Localization.Get("251"), Localization.Get("169"), GlobalDefines.MessageType.YESNO, () => {
			Common.ShowShop(SHOP_CATEGORY.SLOT, () => 
			{
				//callback OnRefreshUnitMaking
				OnRefreshUnitMaking();
			});
		});
	}

	void OnUnitRefreshResource()
	{
		int cnt, cnt2, cnt3;
		// Reloads the bio, robot and fast-making counts into the unit making fields and labels.
		cnt = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_MAKING_BIO);
		cnt2 = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_MAKING_ROBOT);
		cnt3 = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.FAST_MAKING);

		_aiCoreTicketCount = cnt2;
		_genomSeedTicketCount = cnt;
		_instTicketCount2 = cnt3;

		_lblAicoreTicket.text = _aiCoreTicketCount.ToString();
		_lbGenomSeedTicket.text = _genomSeedTicketCount.ToString();
		_lblInstTicketUnit.text = cnt3.ToString();
	}

	private void HandlePakcetPCMakingUseItem(WebResponseState obj)
	{
		W2C_PCMAKING_USEITEM res = obj as W2C_PCMAKING_USEITEM;

		ShowWaitMessage(false);

		// On success, resets the slot and closes its gate, then refreshes the tickets. The first
		// rewarded PC appears in an android or robot result panel chosen by its body type, and the
		// notice and AlramNotice[7] are recomputed from DataManager.
		if (res.result.ErrorCode == 0)
		{
			SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
			SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);

			var ui = _listUnitMake[res.result.SlotNo];
			ui.SetReady();
			ui.CloseGate();
			OnUnitRefreshResource();
			if (res.result.RewardInfo.PCRewardList != null && res.result.RewardInfo.PCRewardList.Count > 0)
			{
				if (SingleTon<DataManager>.Instance.GetTablePC(res.result.RewardInfo.PCRewardList[0].Index).ActorBodyType == (int)ACTOR_BODY_TYPE.ANDROID)
				{
					Panel_AndroidCreateResult panelResult = NGUITools.AddChildBasic(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidCreateResult")).GetComponent<Panel_AndroidCreateResult>();
					panelResult.SetResultPC(res.result.RewardInfo.PCRewardList[0]);
				}
				else
				{
					Panel_RobotCreateResult panelResult = NGUITools.AddChildBasic(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_RobotCreateResult")).GetComponent<Panel_RobotCreateResult>();
					panelResult.SetResultPC(res.result.RewardInfo.PCRewardList[0]);
				}
			}

			bool notice = SingleTon<DataManager>.Instance.IsCheckPcMakerComplelte();
			_goUnitMakeNotice.SetActive(notice);

			SingleTon<DataManager>.Instance.AlramNotice[7] = notice;
		}
	}

	private void HandlePakcetPCMakingResult(WebResponseState obj)
	{
		W2C_PCMAKING_RESULT res = obj as W2C_PCMAKING_RESULT;

		ShowWaitMessage(false);

		// Same flow as the fast-making handler for a normal collect, with a null check on the
		// reward info.
		if (res.result.ErrorCode == 0)
		{
			var ui = _listUnitMake[res.result.SlotNo];
			ui.SetReady();
			ui.CloseGate();
			if (res.result.RewardInfo != null)
			{
				if (res.result.RewardInfo.PCRewardList != null && res.result.RewardInfo.PCRewardList.Count > 0)
				{
					if (SingleTon<DataManager>.Instance.GetTablePC(res.result.RewardInfo.PCRewardList[0].Index).ActorBodyType == (int)ACTOR_BODY_TYPE.ANDROID)
					{
						Panel_AndroidCreateResult panelResult = NGUITools.AddChildBasic(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidCreateResult")).GetComponent<Panel_AndroidCreateResult>();
						panelResult.SetResultPC(res.result.RewardInfo.PCRewardList[0]);
					}
					else
					{
						Panel_RobotCreateResult panelResult = NGUITools.AddChildBasic(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_RobotCreateResult")).GetComponent<Panel_RobotCreateResult>();
						panelResult.SetResultPC(res.result.RewardInfo.PCRewardList[0]);
					}
				}
			}

			bool notice = SingleTon<DataManager>.Instance.IsCheckPcMakerComplelte();
			_goUnitMakeNotice.SetActive(notice);

			SingleTon<DataManager>.Instance.AlramNotice[7] = notice;
		}
	}

	private void HandlePakcetPCMakingRobotCreate(WebResponseState obj)
	{
		W2C_PCMAKING_ROBOT_CREATE res = obj as W2C_PCMAKING_ROBOT_CREATE;

		// Robot and bio creation responses share this flow: the slot enters its making state with
		// the gate open, and the ticket counts reload.
		if (res.result.ErrorCode == 0)
		{
			var ui = _listUnitMake[res.result.IngInfo.SlotNo];
			ui.SetMaking(res.result.IngInfo);
			ui.OpenGate();
			OnUnitRefreshResource();
		}
	}

	private void HandlePakcetPCMakingCreate(WebResponseState obj)
	{
		W2C_PCMAKING_CREATE res = obj as W2C_PCMAKING_CREATE;

		if (res.result.ErrorCode == 0)
		{
			var ui = _listUnitMake[res.result.IngInfo.SlotNo];
			ui.SetMaking(res.result.IngInfo);
			ui.OpenGate();
			OnUnitRefreshResource();
		}
	}
	#endregion

	#region UnitRecovery
	private void OnRefreshUnitRecovery(bool tab = true)
	{
		// Loads the restore slot info lazily. The first call builds one widget per slot, numbered
		// from 1, and counts unlocked rooms; later calls recount them and refresh each widget,
		// passing tab on.
		if (restoreSlotInfo == null)
		{
			restoreSlotInfo = SingleTon<DataManager>.Instance.GEtPCRetoreSlotInfo();
		}

		if (_tablePCRecovery.transform.childCount == 0)
		{
			int i = 1;
			foreach(var item in restoreSlotInfo)
			{
				UIUnitRecovery uiRecovery = NGUITools.AddChild(_tablePCRecovery.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIUnitRecovery")).GetComponent<UIUnitRecovery>();
				uiRecovery.SetPcRecoveryInfo(i, item.Value, (slotInfo) =>
				{
					OnBtnRecovery(uiRecovery);
				});
				++i;
				_listUnitRecovery.Add(uiRecovery);
				// A slot counts as unlocked if it holds a PC or its state is UNLOCK.
				if (item.Value.PCID > 0 || item.Value.SlotState == (byte)RESTORE_STATE.UNLOCK)
					_totalUnlockRoom++;

			}
			_tablePCRecovery.repositionNow = true;
		}
		else
		{
			_totalUnlockRoom = 0;
			foreach (var item in restoreSlotInfo)
			{
				if (item.Value.PCID > 0 || item.Value.SlotState == (byte)RESTORE_STATE.UNLOCK)
					_totalUnlockRoom++;
			}
            foreach (var item in _listUnitRecovery)
            {
                item.Refresh(tab);
            }
		}

		_ingRecovery = restoreSlotInfo.Where(v => v.Value.PCID != 0).Count();
		_lblUnitRecoveryRoomState.text = _ingRecovery + "/" + _totalUnlockRoom;
		// Shows the fast-restore item count, or 0 when the player has none.
		_lblInstTicketUnitRecovery.text = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST)==null?"0":SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST).StackCount.ToString();
	}

	private void RecoveryState()
	{
		// Recounts the occupied slots against the stored unlocked total, without recounting
		// unlocked rooms.
		_ingRecovery = restoreSlotInfo.Where(v => v.Value.PCID != 0).Count();
		_lblUnitRecoveryRoomState.text = _ingRecovery + "/" + _totalUnlockRoom;
	}

	private void OnBtnRecovery(UIUnitRecovery slotInfo)
	{
		if (slotInfo == null)
		{
			return;
		}

		if (slotInfo.PcResotre.PCID > 0)
		{
			ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMyPCClient(slotInfo.PcResotre.PCID);
			// Once the server timestamp reaches the slot's expire date, the finish request is sent
			// with the PC's MaxHP; before that, a speed-up dialog opens.
			if (SingleTon<DataManager>.Instance.GetDBTimestamp() >= slotInfo.PcResotre.ExpireDate)
			{
				ShowWaitMessage(true);
				C2WPacket.Send_C2W_PCRESTORE_CHECKSUCCESS(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, slotInfo.PcResotre.PCID, slotInfo.PcResotre.SlotNo, pc.MaxHP);
			}
			else
			{
				Panel_MessageBox_RecoverySpeed equipment = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MessageBox_RecoverySpeed")).GetComponent<Panel_MessageBox_RecoverySpeed>();
				equipment.SetRecoveryData(slotInfo.PcResotre, pc);
			}
		}
		else
		{
			// For an empty slot, a locked state offers the slot shop and rebuilds on return. An
			// unlocked state opens the PC warehouse aimed at this slot when some PC needs
			// recovery, and otherwise shows a message.
			if (slotInfo.PcResotre.SlotState == (byte)RESTORE_STATE.LOCK)
			{
				ShowMessageBox(Localization.Get("252"), Localization.Get("251"), Localization.Get("169"), GlobalDefines.MessageType.YESNO, () => {
					Common.ShowShop(SHOP_CATEGORY.SLOT, () =>
					{
					OnRefreshUnitRecovery();
					});
				});
			}
			else if (slotInfo.PcResotre.SlotState == (byte)RESTORE_STATE.UNLOCK)
			{
				List<ClientPcInfo> NeedRecoveryInfo = SingleTon<DataManager>.Instance.GetPCNeedRecovery();
				if (NeedRecoveryInfo.Count == 0)
				{
					ShowMessageBox(Localization.Get("250"), Localization.Get("249"), GlobalDefines.MessageType.OK);
				}
				else
				{
					Panel_PcWarehouse pcInven = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_PcWarehouse")).GetComponent<Panel_PcWarehouse>();
					pcInven.SetRecoveryTargetSlotNumber(slotInfo.PcResotre.SlotNo);
				}
			}
		}
	}

	private void HandlePakcetUnitRestoreCheckSuccess(WebResponseState obj)
	{
		W2C_PCRESTORE_CHECKSUCCESS res = obj as W2C_PCRESTORE_CHECKSUCCESS;
		ShowWaitMessage(false);

		// Refreshes the slot on success and also on the DUPLICATE_PC or EQUIP_MODULE error codes.
		if (res.result.ErrorCode == 0 || res.result.ErrorCode == (int)ERROR_CODE.DUPLICATE_PC || res.result.ErrorCode == (int)ERROR_CODE.EQUIP_MODULE)
		{
			RefreshHospital(res.result.SlotNo);
		}
	}

	private void RefreshHospital(int slot)
	{
		// Uses the server slot number directly as an index into the widget list, then updates the
		// occupied count.
		_listUnitRecovery[slot].Refresh(false);
		RecoveryState();
	}

	private void HandlePakcetUnitRestoreOpenSlot(WebResponseState obj)
	{
		W2C_PCRESTORE_OPENSLOT res = obj as W2C_PCRESTORE_OPENSLOT;

		ShowWaitMessage(false);

		if (res.result.ErrorCode == 0)
		{
			RefreshHospital(res.result.SlotNo);
		}
	}

	private void HandlePakcetUnitRestoreUseItem(WebResponseState obj)
	{
		W2C_PCRESTORE_USEITEM res = obj as W2C_PCRESTORE_USEITEM;

		ShowWaitMessage(false);

		if (res.result.ErrorCode == 0)
		{
			RefreshHospital(res.result.SlotNo);
		}
	}

	private void HandlePakcetUnitRestoreAdd(WebResponseState obj)
	{
		W2C_PCRESTORE_ADD res = obj as W2C_PCRESTORE_ADD;

		if (res.result.ErrorCode == 0)
		{
			RefreshHospital(res.result.RegInfo.SlotNo);

			// Once a PC is placed, the recovery notice goes off when no PC needs recovery any
			// more.
			if ((SingleTon<DataManager>.Instance.GetPCNeedRecovery().Count == 0))
				_goRecoveryNotice.SetActive(false);
		}
	}
	#endregion

	#region Event
	public void OnEvent(EventSystem.Msg.Base msg)
	{
		var msgType = msg.Type;

		// ResourceRefresh rewrites the resource and ticket labels of every tab at once, whichever
		// tab is showing; other message types are ignored.
		switch(msgType)
		{
			case EventSystem.eType.ResourceRefresh:
				OnUnitRefreshResource();
				OnRefreshResource();
				_enchantResetCount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_ENCHANT_INIT);
				_lblEnchantReset.text = Common.ConvertCommaNumber(_enchantResetCount);
				RefreshResourceEquipEnchant();
				_lblInstTicketUnitRecovery.text = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST) == null ? "0" : SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST).StackCount.ToString();
				_lblNorMal_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.NORMAL_MODULE));
				_lblAdvanced_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.ADVANCED_MODULE));
				_lblSpecial_Module.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.SPECIAL_MODULE));
				break;
			default:
				break;
		}
	}
	#endregion

	#region Btn
	public void OnBtnClickTab(GameObject go)
	{
		// Finds the clicked tab by GameObject name in _Tabs and uses its position as the TABTYPE;
		// an unmatched name keeps the current tab. Only an actual change clears the enchant and
		// disassemble selections and runs the new tab's refresh.
		TABTYPE preType = _tabType;
		for (int i = 0; i < _Tabs.Length; i++)
		{
			var tab = _Tabs[i];
			if (tab.name == go.name)
			{
				_tabType = (TABTYPE)i;
				break;
			}
		}

		if (_tabType != preType)
		{
			IntClickTabData();
			_changeTabs[(int)_tabType]();
		}
	}

	public void SetTab(TABTYPE Tabtype)
	{
		// Switches tab from code by setting the toggle and running the refresh, without clearing
		// selections the way OnBtnClickTab does.
		if (_tabType != Tabtype)
		{
			_Toggles[(int)Tabtype].Set(true);
			_tabType = Tabtype;
			_changeTabs[(uint)_tabType]();
		}
	}

	public override void OnBack()
	{
		// During a tutorial, back updates the tutorial state and goes straight to the lobby scene;
		// otherwise the base panel handles it.
		if (SingleTon<TutorialManager>.Instance.IsTutorial() == true)
		{
			SingleTon<TutorialManager>.Instance.SetSkip(false);
			SingleTon<TutorialManager>.Instance.WorkBenchOverwrite();
			SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
			//로비로
			ShowScene("Scene_Lobby");
			return;
		}

		base.OnBack();
	}
	#endregion

	#region Common
	void IntClickTabData()
	{
		// Clears the unit enchant, equipment enchant and disassemble selections; the making and
		// recovery tabs keep no selection here.
		InitUnitEnchantData();	// 유닛 강화 배열 초기화
		InitEquipEnchantData();	// 강화 관련 아이템 배열 초기화
		InitDisassembleData();	// 구조분해할 유닛 배열 초기화
	}
	#endregion
}
