/*
 * Drives a unit-production panel with two tabs. On the android-making tab the player dials how
 * much metal, nutrient and power goes into each of five parts, in normal or hybrid mode. On the
 * mechanic-combination tab the player picks a blueprint from a filtered grid. Android dial amounts
 * are held in DataManager's AndroidResource or SpecialAndroidResource arrays rather than in the
 * panel, while mechanic amounts live in _mechanicResource. Selecting a part sets the floor min;
 * step buttons then go through IsPossible, which checks stock and caps, writes the value, moves
 * the digit dials via CalView and recomputes totals. Each create button sends a request packet,
 * and the matching acknowledgment handler closes the panel on success.
 */
using GlobalDefines;
using LO_ClientNetwork;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part slots for mechanic combination. Each value is an index into _mechanicResource,
/// _defaultMechanicResource, _btnRobotPos and _lblMechanicResource, and MAX sizes those arrays, so
/// reordering changes which element every part reads.
/// </summary>
public enum PCMAKING_ROBOT_POS_TYPE : byte
{
    HEADARMOUR_METAL,   //헤드아머       (금속)
    HIGHARMOUR_METAL,   //하이바디아머   (금속)
    LOWARMOUR_METAL,    //로우바디아머   (금속)
    NERVE_NUTRIENT,     //신경칩         (영양소)
    POWERPACK_POWER,    //파워팩         (전력)
    MAX
};

/// <summary>
/// Part slots for android making. Values index the android resource arrays, _btnAndroidPos and
/// _lblAndroidResource. OnBtnUnitMaking sends each index as PositionType, so the order is part of
/// the request packet.
/// </summary>
public enum PCMAKING_BIO_POS_TYPE : byte
{
    ARMOR_METAL,        //아머           (금속)
    NERVE_NUTRIENT,     //신경칩         (영양소)
    HIGHBODY_NUTRIENT,  //하이바디아머   (영양소)
    LOWBODY_NUTRIENT,   //로우바디아머   (영양소)
    POWERPACK_POWER,    //파워팩         (전력)
    MAX
};

/// <summary>
/// Character Creator 패널
/// </summary>
public class Panel_Character_Creator : Panel_Base, EventSystem.Listener
{
	/// <summary>
	/// Tab initializer signature; Start fills _changeTabs with one initializer per TABTYPE, in enum
	/// order.
	/// </summary>
	private delegate void ChangeTab();

	/// <summary>
	/// Android making mode. OnBtnUnitMaking sends 0 for normal and 1 for hybrid, and hybrid mode
	/// multiplies floors, defaults and step sizes by ten.
	/// </summary>
	private enum ANDROIDCREATETYPE : byte
	{
		TAB_CREATETYPE_NORMAL = 0,	// 일반 안드로이드
		TAB_CREATETYPE_SPECIAL,		// 하이브리드 안드로이드

		TAB_MAX,
	};

	/// <summary>
	/// Tab index. Values index _changeTabs, _Tabs and _TabsToggle, and the value is sent as a byte
	/// in the android create request.
	/// </summary>
	public enum TABTYPE : byte
	{
		TAB_MECHANICMAKING = 0,
		TAB_ANDROIDMAKING,

		TAB_MAX,
	};


	[SerializeField] private GameObject[]			_Tabs;							// 탭 배열( 기계조합/안드로이드 제조 )
	[SerializeField] private UIToggle[]				_TabsToggle;					// 탭 토글
	[SerializeField] private UIButton[]				_btn100digits;					// 일반 100단위 +,- 버튼
	[SerializeField] private UIButton[]				_btn10digits;					// 일반 10단위 +,- 버튼
	[SerializeField] private UIButton[]				_btn1digits;					// 일반 1단위 +,- 버튼
	[SerializeField] private UIButton[]				_btnSp100digits;				// 특수 100단위 +,- 버튼
	[SerializeField] private UIButton[]				_btnSp10digits;					// 특수 10단위 +,- 버튼
	[SerializeField] private UICenterOnChild		_centerChild100digits;			// 일반 100단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChild10digits;			// 일반 10단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChild1digits;			// 일반 1단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChildSp1000digits;		// 특수 1000단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChildSp100digits;		// 특수 100단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChildSp10digits;			// 특수 10단위 센터조정 스크립트
	[SerializeField] private UICenterOnChild		_centerChildSp1digits;			// 특수 1단위 센터조정 스크립트
	[SerializeField] private Transform[]			_go100digits;					// 일반 100단위 센터조정 타겟
	[SerializeField] private Transform[]			_go10digits;					// 일반 10단위 센터조정 타겟
	[SerializeField] private Transform[]			_go1digits;						// 일반 1단위 단위 센터조정 타겟
	[SerializeField] private Transform[]			_goSp1000digits;				// 특수 1000단위 단위 센터조정 타겟
	[SerializeField] private Transform[]			_goSp100digits;					// 특수 100단위 단위 센터조정 타겟
	[SerializeField] private Transform[]			_goSp10digits;					// 특수 10단위 단위 센터조정 타겟
	[SerializeField] private Transform[]			_goSp1digits;					// 특수 1단위 단위 센터조정 타겟
	[SerializeField] private GameObject				_godigitsSpecial;				// 특수 센터조정 상위 오브젝트
	[SerializeField] private UIButton[]				_btnAndroidPos;					// 안드로이드 제조 부위 버튼
	[SerializeField] private UIButton[]				_btnRobotPos;					// 기계조합 부위 버튼
	[SerializeField] private UILabel[]				_lblAndroidResource;			// 안드로이드 제조 부위별 자원
	[SerializeField] private GameObject				_goMetalResourceMax;			// 메탈 최대치 도달 시 점멸 엔젤
	[SerializeField] private GameObject				_goPowerResourceMax;			// 파워 최대치 도달 시 점멸 앤젤
	[SerializeField] private UILabel[]				_lblMechanicResource;			// 기계조합 부위별 자원
	[SerializeField] private UILabel				_lblTotalMetal;					// 사용할 메탈
	[SerializeField] private UILabel				_lblTotalNutrient;				// 사용할 영양소
	[SerializeField] private UILabel				_lblTotalPower;					// 사용할 전력
	[SerializeField] private UILabel				_lblSelectResource;				// 선택된 부위별 자원 라벨
	[SerializeField] private UISprite				_sprSelectIcon;					// 선택된 부위별 자원 아이콘
	[SerializeField] private UISprite				_sprMetal;						// 메탈 스프라이트
	[SerializeField] private UISprite				_sprNutrient;					// 영양소 스프라이트
	[SerializeField] private UISprite				_sprPower;						// 전력 스프라이트
	[SerializeField] private UIToggle				_toggleAndroidNormal;			// 일반 안드로이드 토글
	[SerializeField] private UIToggle				_toggleAndroidSpecial;			// 하이브리드 안드로이드 토글
	[SerializeField] private UILabel				_lblModuleAmount;				// 선택된 모듈 개수
	[SerializeField] private UIButton				_btnCreate;						// 유닛제조 버튼
	[SerializeField] private UIButton				_btnRobotCreate;				// 기계조합 버튼
	[SerializeField] private GameObject				_goModule;						// 모듈 아이템 오브젝트
	[SerializeField] private GameObject				_goSpecialMakeLock;				// 특수소재제조 비활성화 시 블라인드 오브젝트
	[SerializeField] private GameObject				_goRobotMakeLock;				// 기계조합 비활성화 시 블라인드 오브젝트
	[SerializeField] private UIReuseGrid			_reGrid;						// 기계조합 청사진 
	[SerializeField] private UILabel				_lblRobotMetal;					// 청사진 선택했을 때 필요한 메탈
	[SerializeField] private UILabel				_lblRobotNutrient;				// 청사진 선택했을 때 필요한 영양소
	[SerializeField] private UILabel				_lblRobotPower;					// 청사진 선택했을 때 필요한 전력
	[SerializeField] private UITable				_tbRobotMakingNeed;				// 청사진 선택했을 때 필요한 소재목록
	[SerializeField] private UIPopupList			_popupGrade;					// 청사진 전문분야
	[SerializeField] private UIPopupList			_popupType;						// 청사진 학파
	[SerializeField] private UIPopupList			_popupRole;						// 청사진 포지션
	[SerializeField] private GameObject				_goNotHave;						// 보유하지 않았을 경우 출력
	[SerializeField] private UILabel				_lblResourceName;				// 자원별 종류 라벨
	[SerializeField] private UIReuseScrollView		_reuseScrollView;				// 기계조합 선택 스크롤뷰
	[SerializeField] private UISprite[]				_sprNormalSelect;				// 일반 안드로이드 제조 와이어 그래핑
	[SerializeField] private GameObject[]			_goSpecialSelect;				// 하이브리드 안드로이드 제조 와이어 그래핑
	[SerializeField] private UILabel				_lblMakeSlot;					// 현재 선택된 제조 슬롯
	[SerializeField] private UILabel[]				_lblCurMetal;					// 현재 보유량 체크를 위한 메탈 레이블
	[SerializeField] private UILabel[]				_lblCurNutrient;				// 현재 보유량 체크를 위한 영양소 레이블
	[SerializeField] private UILabel[]				_lblCurPower;					// 현재 보유량 체크를 위한 전력 레이블
	[SerializeField] private UILabel				_lblTicket;						// 소모한 안드로이드 이용권
	[SerializeField] private UILabel				_lblRobotTicket;				// 소모한 로봇 이용권
	[SerializeField] private UILabel				_lblSpecialTicket;				// 소모한 하이브리드 모듈 아이템

	private List<UILabel> _lblChangeMaxList = new List<UILabel>();						// 제조할 부위별 자원 변경 사항을 적용시킬 라벨들

	private ChangeTab[]					_changeTabs;

	/// <summary>
	/// Starts on android making; if SetTabType runs before Start, Start initializes that tab
	/// instead.
	/// </summary>
	private TABTYPE						_tabType	= TABTYPE.TAB_ANDROIDMAKING;		// 조합 탭
	private ANDROIDCREATETYPE 			_CreateTypeTab;									// 제작방식( NORMAL, SPECIAL )

	private RESOURCETYPE				_resourecType;
	/// <summary>
	/// Mechanic dial amounts per part, kept only in the panel. IsPossible and OnBtnMax write them
	/// and ReFreshTotalResource sums them.
	/// </summary>
	private ushort[]					_mechanicResource = new ushort[(byte)PCMAKING_ROBOT_POS_TYPE.MAX];					// 기계조합 부위별 자원량

	/// <summary>
	/// Per-part floors that OnBtnMin restores: 90/30/30/30/90 in normal mode and ten times that in
	/// hybrid mode.
	/// </summary>
	private ushort[]					_defaultAndroidResource = new ushort[(byte)PCMAKING_BIO_POS_TYPE.MAX];				// 안드로이드 제조 초기 소재량
	private ushort[]					_defaultMechanicResource = new ushort[(byte)PCMAKING_ROBOT_POS_TYPE.MAX];			// 기계조합 초기 소재량

	/// <summary>
	/// min is the floor for the selected part. OnBtnAndroidPos or OnBtnRobotPos sets it, and
	/// IsPossible refuses any step that would go below it.
	/// </summary>
	private ushort						min, max;																			// 최소 소모량 / 최대 소모량
	/// <summary>
	/// Cap that IsPossible applies to the summed amount; the mode toggles switch it between the
	/// normal and special constants.
	/// </summary>
	private int							MAX_MAKING_RESOURCE;

	private int							_AndroidCreateModuleAmount = 10;
	/// <summary>
	/// Choices for how many hybrid modules to spend. The left and right module buttons cycle
	/// through them, and the selected entry is sent with the android create request.
	/// </summary>
	private int[]						_moduleAmount	= new int[4] { 10, 20, 50, 100 };					// 소모 할 수 있는 모듈 개수

	/// <summary>
	/// Zero-based maker slot sent with both create requests; the labels show it plus one.
	/// </summary>
	private byte						_makerSlot;
	private int							_aiCoreTicketCount;
	private int							_genomSeedTicketCount;

	private PCMAKING_ROBOT_POS_TYPE		_robotPosType;																			// 전송을 위한 기계조합 부위 Enum
	private PCMAKING_BIO_POS_TYPE		_bioPosType;																			// 전송을 위한 안드로이드 제조 부위 Enum

	/// <summary>
	/// Currently selected blueprint cell; OnBtnRobotMaking does nothing while it is null.
	/// </summary>
	private itemCellCharacterCreatorBluePrint _selelctBulePrintCell;

	/// <summary>
	/// Blueprint to preselect and scroll to when the grid is built; OnBtnPopupList clears it once
	/// any filter is set.
	/// </summary>
	private Table_RobotMaking			_defaultRobotMaking;

	/// <summary>
	/// Index into _moduleAmount; the hybrid switch resets it to 0.
	/// </summary>
	private int							_moduleAmountIndex;
	/// <summary>
	/// Set for half a second by coBtnDelay so repeated MAX/MIN clicks are ignored.
	/// </summary>
	private bool						_isBtnDelay;

	void Start()
	{
		// Initial cap is the normal one, matching the normal mode the android tab starts in.
		MAX_MAKING_RESOURCE = Const.MAX_MAKING_RESOURCE;

		KeyListener.GetClass().AddPopupObj(gameObject);

		Show(true);

		// Order must follow TABTYPE: index 0 is mechanic combination and index 1 is android
		// making.
		_changeTabs = new ChangeTab[(byte)TABTYPE.TAB_MAX]
		{
			ChangeTabMechanicMaking,
			ChangeTabAndroidMaking
		};

		// The true/false argument is passed to the handler as its up flag, so element 0 of each
		// button pair raises and element 1 lowers.
		Common.AddonClickEvent(this, _btn100digits[0], "OnBtn100Digits", true, typeof(bool));
		Common.AddonClickEvent(this, _btn100digits[1], "OnBtn100Digits", false, typeof(bool));
		Common.AddonClickEvent(this, _btn10digits[0], "OnBtn10Digits", true, typeof(bool));
		Common.AddonClickEvent(this, _btn10digits[1], "OnBtn10Digits", false, typeof(bool));
		Common.AddonClickEvent(this, _btn1digits[0], "OnBtn1Digits", true, typeof(bool));
		Common.AddonClickEvent(this, _btn1digits[1], "OnBtn1Digits", false, typeof(bool));
		
		// Hybrid step buttons reuse the normal handlers. IsPossible multiplies the step by ten in
		// hybrid mode, so the hundreds pair moves by 1000 and the tens pair by 100.
		Common.AddonClickEvent(this, _btnSp100digits[0], "OnBtn100Digits", true, typeof(bool));
		Common.AddonClickEvent(this, _btnSp100digits[1], "OnBtn100Digits", false, typeof(bool));
		Common.AddonClickEvent(this, _btnSp10digits[0], "OnBtn10Digits", true, typeof(bool));
		Common.AddonClickEvent(this, _btnSp10digits[1], "OnBtn10Digits", false, typeof(bool));

		// Both part enums have five entries, so one loop binds both button sets with the same
		// index.
		for (int i = 0; i < (int)PCMAKING_BIO_POS_TYPE.MAX; ++i)
		{
			Common.AddonClickEvent(this, _btnAndroidPos[i], "OnBtnAndroidPos", (PCMAKING_BIO_POS_TYPE)i, typeof(PCMAKING_BIO_POS_TYPE));
			Common.AddonClickEvent(this, _btnRobotPos[i], "OnBtnRobotPos", (PCMAKING_ROBOT_POS_TYPE)i, typeof(PCMAKING_ROBOT_POS_TYPE));
		}

		// Normal-mode floors per android part, in PCMAKING_BIO_POS_TYPE order; they match the min
		// values set in OnBtnAndroidPos.
		_defaultAndroidResource[0] = 90;
		_defaultAndroidResource[1] = 30;
		_defaultAndroidResource[2] = 30;
		_defaultAndroidResource[3] = 30;
		_defaultAndroidResource[4] = 90;

		// Acknowledgments for both create requests are routed to their handlers; OnDestroy stops
		// listening.
		EventManager.StartListening(this, (System.UInt32)GlobalDefines.PACKETLIST.W2C_PCMAKING_CREATE_ACK, HandlePakcetPCMakingCreate);
		EventManager.StartListening(this, (System.UInt32)GlobalDefines.PACKETLIST.W2C_PCMAKING_ROBOT_CREATE_ACK, HandlePakcetPCMakingRobotCreate);

		// Runs the initializer for the starting tab. For android making this reselects _bioPosType
		// (ARMOR_METAL unless already set) and so sets min before the totals are computed.
		_changeTabs[(byte)_tabType].Invoke();

		ReFreshTotalResource();

		// The hybrid module selector starts hidden because the panel opens in normal mode.
		_goModule.SetActive(false);

		// A non-null research record removes the hybrid-making lock overlay; without it the
		// overlay stays active.
		LO_ClientNetwork.ResearchInfo resultCharInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ADVANCED_CHARMAKING);
		if (resultCharInfo != null)
		{
			_goSpecialMakeLock.SetActive(false);
		}
		else
		{
			_goSpecialMakeLock.SetActive(true);
		}

		// Same gate for mechanic combination, based on the robot research record.
		LO_ClientNetwork.ResearchInfo resultInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.ROBOT_RESEARCH);
		if (resultInfo != null)
		{
			_goRobotMakeLock.SetActive(false);
		}
		else
		{
			_goRobotMakeLock.SetActive(true);
		}

		ResourceRefresh();

		// Registers for ResourceRefresh events, handled in OnEvent, so owned amounts stay current
		// while the panel is open.
		EventSystem.Handler.RegListner(this, EventSystem.eType.ResourceRefresh);

		SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE);
		SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE);
	}

	protected override void OnDestroy()
	{
		// Removes both registrations made in Start so no packet or event reaches a destroyed
		// panel.
		base.OnDestroy();

		EventManager.StopListening(this);

		EventSystem.Handler.RemoveListner(this);
	}

	#region 탭 클릭 이벤트
	public void OnBtnClickTab(GameObject go)
	{
		// Finds the tab whose object name equals the clicked object's name and uses its index as
		// the tab type. If no name matches, _tabType stays unchanged and nothing happens.
		TABTYPE oldTabType = _tabType;

		for (int i = 0; i < _Tabs.Length; ++i)
		{
			GameObject tabGo = _Tabs[i];
			if (tabGo.name == go.name)
			{
				_tabType = (TABTYPE)i;
				break;
			}
		}

		// Re-initializes and re-totals only when the tab actually changes.
		if (_tabType != oldTabType)
		{
			_changeTabs[(byte)_tabType]();
			ReFreshTotalResource();
		}
	}
	#endregion

	#region 제조 방식 토글 클릭
	#region 일반제조 토글 클릭
	public void OnBtnClickAndroidTypeNormal()
	{
		// Switches to normal android making: shows the normal dial highlights, hides module
		// selection, and restores the normal floors and cap.
		for (int i = 0; i < _sprNormalSelect.Length; ++i)
		{
			_sprNormalSelect[i].enabled = true;
			_goSpecialSelect[i].SetActive(false);
		}

		_btnCreate.isEnabled = true;
		_goModule.SetActive(false);

		_CreateTypeTab = ANDROIDCREATETYPE.TAB_CREATETYPE_NORMAL;

		_defaultAndroidResource[0] = 90;
		_defaultAndroidResource[1] = 30;
		_defaultAndroidResource[2] = 30;
		_defaultAndroidResource[3] = 30;
		_defaultAndroidResource[4] = 90;

		MAX_MAKING_RESOURCE = Const.MAX_MAKING_RESOURCE;

		_godigitsSpecial.SetActive(false);
		// Shows the normal per-part amounts from AndroidResource in the part labels.
		for (int i = 0; i < (int)PCMAKING_BIO_POS_TYPE.MAX; ++i)
		{
			_lblAndroidResource[i].text = SingleTon<DataManager>.Instance.AndroidResource[i].ToString();
		}

		// Reselecting the current part recomputes min for normal mode and moves the three-digit
		// dials to that part's value.
		OnBtnAndroidPos(_bioPosType);

		ReFreshTotalResource();
	}
	#endregion

	#region 하이브리드 제조 토글 클릭
	public void OnBtnClickAndroidTypeSpecial()
	{
		// The handler returns unless the toggle that fired is now on.
		UIToggle toggle = UIToggle.current;

		if (toggle.value == false)
			return;
		else
		{
			// Mirrors the normal switch, but with tenfold floors, the special cap, the four-digit
			// dials and SpecialAndroidResource.
			for (int i = 0; i < _sprNormalSelect.Length; ++i)
			{
				_sprNormalSelect[i].enabled = false;
				_goSpecialSelect[i].SetActive(true);
			}

			_goModule.SetActive(true);
			_btnCreate.isEnabled = true;

			_CreateTypeTab = ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL;

			_defaultAndroidResource[0] = 900;
			_defaultAndroidResource[1] = 300;
			_defaultAndroidResource[2] = 300;
			_defaultAndroidResource[3] = 300;
			_defaultAndroidResource[4] = 900;

			MAX_MAKING_RESOURCE = Const.MAX_SPECIAL_MAKING_RESOURCE;

			_godigitsSpecial.SetActive(true);
			for (int i = 0; i < (int)PCMAKING_BIO_POS_TYPE.MAX; ++i)
			{
				_lblAndroidResource[i].text = SingleTon<DataManager>.Instance.SpecialAndroidResource[i].ToString();
			}

			// Must follow the mode change so that min is multiplied by ten and CalView uses the
			// hybrid dials.
			OnBtnAndroidPos(_bioPosType);

			ReFreshTotalResource();

			// Module choice restarts at the first entry, and stock is checked against it right
			// away.
			_moduleAmountIndex = 0;

			SpecialCreateAndroidModuleCheck();
		}
	}
	#endregion

	#region 하이브리드 제조 모듈 체크
	private bool SpecialCreateAndroidModuleCheck()
	{
		// Compares the owned hybrid modules with the chosen amount. Example: owning 15 with index
		// 1 selected (20) shows 20 in red, disables the create button and returns false.
		// OnBtnUnitMaking also uses the result as a gate.
		int count = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.ADVANCED_MODULE);
		_lblModuleAmount.text = _moduleAmount[_moduleAmountIndex].ToString();

		if (count < _moduleAmount[_moduleAmountIndex])
		{
			_btnCreate.isEnabled = false;
			// Prefixes the color code so the amount renders red.
			_lblModuleAmount.text = _lblModuleAmount.text.Insert(0, Common.COLOR_RED);

			return false;
		}
		else
		{
			_btnCreate.isEnabled = true;
		}

		return true;
	}
	#endregion

	#endregion

	#region 탭 팝업 초기화

	private void ChangeTabMechanicMaking()
	{
		// The mechanic tab initializes by rebuilding the blueprint grid from the current popup
		// filters.
		OnBtnPopupList();
	}

	private void ChangeTabAndroidMaking()
	{
		// The android tab always returns to normal mode, hides the hybrid dials and reapplies the
		// stored part selection.
		_btnCreate.isEnabled			= true;
		_toggleAndroidNormal.Set(true);
		_toggleAndroidSpecial.Set(false);
		_godigitsSpecial.SetActive(false);
		OnBtnAndroidPos(_bioPosType);
	}
	#endregion

	#region 기본 설정된 부품 잡기
	public void SetDefaultRobotMaking(Table_RobotMaking robotMaking)
	{
		// Stores the blueprint to preselect when the grid is built, and takes the free maker slot
		// reported by DataManager. If none is returned, the slot and its label keep their previous
		// values.
		_defaultRobotMaking = robotMaking;
		LO_ClientNetwork.PCMakingIngInfo emptySlotInfo = SingleTon<DataManager>.Instance.GetPCMakerEmptyInfo();
		if (emptySlotInfo != null)
		{
			_lblMakeSlot.text = (emptySlotInfo.SlotNo + 1).ToString();

			_makerSlot = emptySlotInfo.SlotNo;
		}
	}
	#endregion

	#region 기계조합 블루프린트 필터 탭 변경
	private void ChangeFilterBluePrint(int grade = 0, ACTOR_CLASS actor = ACTOR_CLASS.__MAX__, ROLE_TYPE roleType = ROLE_TYPE.__MAX__)
	{
		// Rebuilds the blueprint grid. It clears the need list, cost labels and grid, then adds a
		// cell for each table entry whose PC passes all three filters; grade 0 and __MAX__ mean no
		// filter for that field. Example: grade 4 with default actor and role keeps only PCs whose
		// StartGrade is 4.
		_btnRobotCreate.isEnabled = true;
		#region 필터 초기화

		NGUITools.DestroyChildren(_tbRobotMakingNeed.transform);

		_lblRobotMetal.text = "0";
		_lblRobotNutrient.text = "0";
		_lblRobotPower.text = "0";

		_reGrid.ClearItem(true);
		#endregion

		#region 블루프린트 데이터 주입
		// Factory that the reusable grid calls to create cell objects from the blueprint prefab.
		_reGrid.InitData(() =>
		{
			GameObject obj = Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterCreatorBluePrint"));

			return obj;
		});

		List<Table_RobotMaking> lstTableRobotMaking = SingleTon<DataManager>.Instance.GetTableRobotMaking();
		for (int i = 0; i < lstTableRobotMaking.Count; ++i)
		{
			Table_RobotMaking tableRobotMaking = lstTableRobotMaking[i];
			// Each blueprint entry is resolved to its PC table row, and the filters are tested
			// against that row.
			Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(tableRobotMaking.PCKeyString);

			if (tablePC.StartGrade == grade || grade == 0)
			{
				if (tablePC.ActorClassType == (int)actor || actor == ACTOR_CLASS.__MAX__)
				{
					if (tablePC.RoleType == (int)roleType || roleType == ROLE_TYPE.__MAX__)
					{
						_goNotHave.SetActive(false);
						// cell is declared inside the loop, so each callback below captures its
						// own cell.
						itemCellCharacterCreatorBluePrint cell = new itemCellCharacterCreatorBluePrint();
						cell.TableRobotMaking = lstTableRobotMaking[i];
						// On selection, shows the blueprint's three costs, rebuilds one need item
						// per required key, and disables the combine button if any need item
						// reports false. It then clears the mark on the previous selection, marks
						// this cell and refreshes both cells in the grid.
						cell.callbackSelect = (_t) =>
						{
							_btnRobotCreate.isEnabled = true;
							Common.SetResource(_lblRobotMetal, cell.TableRobotMaking.MetalCost, CURRENCY_TYPE.METAL);
							Common.SetResource(_lblRobotNutrient, cell.TableRobotMaking.NutrientCost, CURRENCY_TYPE.NUTRIENT);
							Common.SetResource(_lblRobotPower, cell.TableRobotMaking.PowerCost, CURRENCY_TYPE.POWER);

							NGUITools.DestroyChildren(_tbRobotMakingNeed.transform);

							for (int j = 0; j < cell.TableRobotMaking.NeedItemKeyString.Count; ++j)
							{
								UIRobotMakingNeedItem item = NGUITools.AddChild(_tbRobotMakingNeed.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIRobotMakingNeedItem")).GetComponent<UIRobotMakingNeedItem>();

								if (item.SetRobotMakingNeedItem(cell.TableRobotMaking.NeedItemKeyString[j], cell.TableRobotMaking.NeedItemCount[j]) == false)
								{
									_btnRobotCreate.isEnabled = false;
								}
							}

							if (_selelctBulePrintCell != null)
							{
								_selelctBulePrintCell.isSelect = false;
								_reGrid.UpdateCellData(_selelctBulePrintCell.Index);
							}

							cell.isSelect = true;
							_selelctBulePrintCell = cell;
							_reGrid.UpdateCellData(cell.Index);

							_tbRobotMakingNeed.Reposition();
						};

						// The default blueprint starts marked; firstSelect is passed on for the
						// cell to use.
						if (tableRobotMaking == _defaultRobotMaking)
						{
							cell.isSelect = true;
							cell.firstSelect = true;
						}

						// When the cell reports missing research, asks with a yes/no box listing
						// _t.ListReqResearch; on yes it opens the research lab focused on this
						// blueprint.
						cell.callbackNeedReserarch = (_t) =>
						{
							ShowMessageBoxSubMsgList(Localization.Get("525"), Localization.Get("524"), Localization.Get("512"), _t.ListReqResearch, GlobalDefines.MessageType.YESNO, () =>
							{
								Panel_ResearchLab researchLab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab").gameObject).GetComponent<Panel_ResearchLab>();
								researchLab.SetResearchRobot(cell.TableRobotMaking);
							});
						};

						_reGrid.AddItem(cell, false);
					}
				}
			}
		}

		// Refreshes every cell once all cells are added, then scrolls to the default blueprint, if
		// any.
		_reGrid.UpdateAllCellData();
		
		ResetScrollViewPos();
		#endregion
	}
	#endregion

	#region 100단위 조정 Callback

	public void OnBtn100Digits(bool up)
	{
		// Steps by 100 (1000 in hybrid mode) through IsPossible, which performs the change itself;
		// the result is not used here.
		if (IsPossible(up, 100) == true)
		{
		}
	}
	#endregion

	#region 10단위 조정 Callback

	public void OnBtn10Digits(bool up)
	{
		// Steps by 10 (100 in hybrid mode) through IsPossible.
		if (IsPossible(up, 10) == true)
		{
		}
	}
	#endregion

	#region 1단위 조정 Callback

	public void OnBtn1Digits(bool up)
	{
		// Steps by 1 through IsPossible; this pair is bound only for normal mode.
		if (IsPossible(up, 1) == true)
		{
		}
	}
	#endregion

	#region MAX 버튼 Callback
	public void OnBtnMax()
	{
		// Sets the selected part to the largest amount allowed. Groups that share a cap (android
		// nutrient parts, mechanic metal parts) subtract the other parts in the group first.
		// Example: nerve 30, low body 30 and owned nutrient 200 give high body min(max − 60, 140).
		// If owned stock is below the others' sum, the part keeps its current value. Single parts
		// take min(cap, owned).
		if (_isBtnDelay)
			return;

		StartCoroutine(coBtnDelay());

		int plusMax = 0;
		int max = 0;

		// The local max shadows the field and is the normal cap unless hybrid mode replaces it
		// below.
		max = Const.MAX_MAKING_RESOURCE;

		//안드로이드 제작탭
		if (_tabType == TABTYPE.TAB_ANDROIDMAKING)
		{
			ushort[] resoruce = SingleTon<DataManager>.Instance.AndroidResource;

			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				resoruce				= SingleTon<DataManager>.Instance.SpecialAndroidResource;
				max						= Const.MAX_SPECIAL_MAKING_RESOURCE;
			}

			switch (_bioPosType)
			{
				case PCMAKING_BIO_POS_TYPE.ARMOR_METAL:
					plusMax = (int)(Mathf.Min(max, SingleTon<DataManager>.Instance.Metal));
					break;
				case PCMAKING_BIO_POS_TYPE.POWERPACK_POWER:
					plusMax = (int)(Mathf.Min(max, SingleTon<DataManager>.Instance.Power));
					break;
				case PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT:
					int checkResource = resoruce[3] + resoruce[1];
					plusMax = max - checkResource;

					plusMax = (SingleTon<DataManager>.Instance.Nutrient - checkResource) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Nutrient - checkResource))
						: resoruce[(byte)_bioPosType];

					break;
				case PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT:
					checkResource = resoruce[2] + resoruce[1];
					plusMax = max - checkResource;

					plusMax = (SingleTon<DataManager>.Instance.Nutrient - checkResource) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Nutrient - checkResource))
						: resoruce[(byte)_bioPosType];

					break;
				case PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT:
					checkResource = resoruce[2] + resoruce[3];
					plusMax = max - checkResource;

					plusMax = (SingleTon<DataManager>.Instance.Nutrient - checkResource) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Nutrient - checkResource))
						: resoruce[(byte)_bioPosType];

					break;
			}

			// Writes the result both to the array read above and to DataManager's array for the
			// current mode.
			resoruce[(byte)_bioPosType] = (ushort)plusMax;

			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
				SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType]		= (ushort)plusMax;
			else
				SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType]				= (ushort)plusMax;

			_lblAndroidResource[(byte)_bioPosType].text = resoruce[(byte)_bioPosType].ToString();
		}
		//기계조합 탭
		else
		{
			switch (_robotPosType)
			{
				case PCMAKING_ROBOT_POS_TYPE.NERVE_NUTRIENT:
					plusMax = (int)(Mathf.Min(max, SingleTon<DataManager>.Instance.Nutrient));
					break;
				case PCMAKING_ROBOT_POS_TYPE.POWERPACK_POWER:
					plusMax = (int)(Mathf.Min(max, SingleTon<DataManager>.Instance.Power));
					break;
				case PCMAKING_ROBOT_POS_TYPE.HEADARMOUR_METAL:
					// The mechanic branch always uses the normal cap, since hybrid mode only
					// applies to android making.
					plusMax = max - (_mechanicResource[1] + _mechanicResource[2]);

					plusMax = (SingleTon<DataManager>.Instance.Metal - (_mechanicResource[1] + _mechanicResource[2])) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Metal - (_mechanicResource[1] + _mechanicResource[2])))
						: _mechanicResource[(byte)_robotPosType];
					break;
				case PCMAKING_ROBOT_POS_TYPE.HIGHARMOUR_METAL:
					plusMax = max - (_mechanicResource[0] + _mechanicResource[2]);

					plusMax = (SingleTon<DataManager>.Instance.Metal - (_mechanicResource[0] + _mechanicResource[2])) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Metal - (_mechanicResource[0] + _mechanicResource[2])))
						: _mechanicResource[(byte)_robotPosType];
					break;
				case PCMAKING_ROBOT_POS_TYPE.LOWARMOUR_METAL:
					plusMax = max - (_mechanicResource[0] + _mechanicResource[1]);

					plusMax = (SingleTon<DataManager>.Instance.Metal - (_mechanicResource[0] + _mechanicResource[1])) >= 0
						? (int)(Mathf.Min(plusMax, SingleTon<DataManager>.Instance.Metal - (_mechanicResource[0] + _mechanicResource[1])))
						: _mechanicResource[(byte)_robotPosType];
					break;
			}

			_mechanicResource[(byte)_robotPosType] = (ushort)plusMax;
			_lblMechanicResource[(byte)_robotPosType].text = _mechanicResource[(byte)_robotPosType].ToString();
		}

		// Updates the selected-part label and the dials, then the totals and MAX markers.
		_lblSelectResource.text = plusMax.ToString();
		CalView((ushort)plusMax, false);
		ReFreshTotalResource();
	}
	#endregion

	#region MIN 버튼 Callback
	public void OnBtnMin()
	{
		// Resets the selected part to its stored default and refreshes the label, dials and
		// totals; debounced like MAX.
		if (_isBtnDelay)
			return;

		StartCoroutine(coBtnDelay());

		ushort minus;
		//안드로이드 제작탭
		if (_tabType == TABTYPE.TAB_ANDROIDMAKING)
		{
			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType]		= _defaultAndroidResource[(byte)_bioPosType];
				minus																			= SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType];
			}
			else
			{
				SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType]				= _defaultAndroidResource[(byte)_bioPosType];
				minus																			= SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType];
			}
			
			_lblAndroidResource[(byte)_bioPosType].text = minus.ToString();
		}
		//기계조합 탭
		else
		{
			_mechanicResource[(byte)_robotPosType] = _defaultMechanicResource[(byte)_robotPosType];
			minus = _defaultMechanicResource[(byte)_robotPosType];
			_lblMechanicResource[(byte)_robotPosType].text = _mechanicResource[(byte)_robotPosType].ToString();
		}

		_lblSelectResource.text = minus.ToString();
		CalView(minus, false);
		ReFreshTotalResource();
	}
	#endregion

	#region 안드로이드 제조 부위 선택 Callback
	/// <summary>
	/// 안드로이드 제조 버튼 Callback
	/// </summary>
	/// <param name="bioPosType"></param>
	public void OnBtnAndroidPos(PCMAKING_BIO_POS_TYPE bioPosType)
	{
		// Selecting a part sets min: 90 for armor and power pack, 30 for the three nutrient parts.
		// Hybrid mode multiplies these by ten (900/300). The method then shows the part's current
		// value on the dials and label and swaps the resource icon.
		_bioPosType = bioPosType;
		string strSprName = string.Empty;

		switch (bioPosType)
		{
			//아머(메탈)
			case PCMAKING_BIO_POS_TYPE.ARMOR_METAL:
				min = 90;
				strSprName = _sprMetal.spriteName;
				_lblResourceName.text = "METAL";
				break;
			//전력팩(전력)
			case PCMAKING_BIO_POS_TYPE.POWERPACK_POWER:
				min = 90;
				strSprName = _sprPower.spriteName;
				_lblResourceName.text = "POWER";
				break;
			//신경칩, 하이바디, 로우바디(영양소)
			case PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT:
			case PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT:
			case PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT:
				min = 30;
				strSprName = _sprNutrient.spriteName;
				_lblResourceName.text = "NUTRIENT";
				break;
		}

		// Reads the normal array first and switches to the hybrid one only in hybrid mode,
		// together with the tenfold floor.
		ushort resource = SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType];
		if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
		{
			min *= 10;
			resource = SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType];
		}
			
		CalView(resource, false);
		_lblSelectResource.text = resource.ToString();

		_sprSelectIcon.spriteName = strSprName;
		_sprSelectIcon.MakePixelPerfect();
	}
	#endregion

	#region 기계조합 부위 선택 Callback
	/// <summary>
	/// 기계조합 부위 선택 Callback
	/// </summary>
	/// <param name="robotPosType"></param>
	public void OnBtnRobotPos(PCMAKING_ROBOT_POS_TYPE robotPosType)
	{
		// Mechanic part selection sets min to 90 for nerve chip and power pack and 30 for the
		// three metal armour parts, with no hybrid scaling; the resource name label is not changed
		// here.
		_robotPosType = robotPosType;
		string strSprName = string.Empty;

		switch (_robotPosType)
		{
			//신경칩(영양소)
			case PCMAKING_ROBOT_POS_TYPE.NERVE_NUTRIENT:
				strSprName = _sprNutrient.spriteName;
				min = 90;
				break;
			//전기팩(전력)
			case PCMAKING_ROBOT_POS_TYPE.POWERPACK_POWER:
				strSprName = _sprPower.spriteName;
				min = 90;
				break;
			//헤드아머,하이바디,로우바디(금속)
			case PCMAKING_ROBOT_POS_TYPE.HEADARMOUR_METAL:
			case PCMAKING_ROBOT_POS_TYPE.HIGHARMOUR_METAL:
			case PCMAKING_ROBOT_POS_TYPE.LOWARMOUR_METAL:
				strSprName = _sprMetal.spriteName;
				min = 30;
				break;
		}

		CalView(_mechanicResource[(byte)_robotPosType], false);
		_lblSelectResource.text = _mechanicResource[(byte)_robotPosType].ToString();

		_sprSelectIcon.spriteName = strSprName;
		_sprSelectIcon.MakePixelPerfect();
	}
	#endregion

	#region 현재 제조시 사용될 총 합계 갱신
	/// <summary>
	/// 제조시 사용될 총합계 갱신
	/// </summary>
	public void ReFreshTotalResource()
	{
		// Sums the amounts per currency for the active tab. Example with normal android defaults:
		// 90 metal, 30+30+30 = 90 nutrient, 90 power. SetMaxValue appends markers to these labels,
		// so it must run after they are written.
		int tRes1 = 0;
		int tRes2 = 0;
		int tRes3 = 0;

		if (_tabType == TABTYPE.TAB_ANDROIDMAKING)
		{
			ushort[] resoruce = SingleTon<DataManager>.Instance.AndroidResource;
			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				resoruce = SingleTon<DataManager>.Instance.SpecialAndroidResource;
			}

			tRes1						+= resoruce[(byte)PCMAKING_BIO_POS_TYPE.ARMOR_METAL];
			tRes2						+= resoruce[(byte)PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT];
			tRes2						+= resoruce[(byte)PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT];
			tRes2						+= resoruce[(byte)PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT];
			tRes3						+= resoruce[(byte)PCMAKING_BIO_POS_TYPE.POWERPACK_POWER];
		}
		else if (_tabType == TABTYPE.TAB_MECHANICMAKING)
		{
			tRes1 += _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.HEADARMOUR_METAL];
			tRes1 += _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.HIGHARMOUR_METAL];
			tRes1 += _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.LOWARMOUR_METAL];
			tRes2 += _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.NERVE_NUTRIENT];
			tRes3 += _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.POWERPACK_POWER];
		}

		_lblTotalMetal.text = Common.ConvertCommaNumber(tRes1);
		_lblTotalNutrient.text = Common.ConvertCommaNumber(tRes2);
		_lblTotalPower.text = Common.ConvertCommaNumber(tRes3);

		SetMaxValue();
	}
	#endregion

	#region MAX값 갱신
	private void SetMaxValue()
	{
		// Only android making shows MAX markers.
		if (_tabType == TABTYPE.TAB_MECHANICMAKING)
			return;

		int max = 0;

		if (_tabType == TABTYPE.TAB_ANDROIDMAKING)
		{
			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_NORMAL)
			{
				max = Const.MAX_MAKING_RESOURCE;
			}
			else if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				max = Const.MAX_SPECIAL_MAKING_RESOURCE;
			}
		}

		// Comparisons are on label text. A part label equal to the mode cap turns on its indicator
		// object, and a total equal to the comma-formatted cap gets the suffix. Because the suffix
		// is appended, this relies on ReFreshTotalResource having just rewritten the totals.
		if (_lblAndroidResource[(byte)PCMAKING_BIO_POS_TYPE.ARMOR_METAL].text.Equals(max.ToString()))
		{
			_goMetalResourceMax.SetActive(true);
		}
		else
		{
			_goMetalResourceMax.SetActive(false);
		}

		if (_lblAndroidResource[(byte)PCMAKING_BIO_POS_TYPE.POWERPACK_POWER].text.Equals(max.ToString()))
		{
			_goPowerResourceMax.SetActive(true);
		}
		else
		{
			_goPowerResourceMax.SetActive(false);
		}

		string maxStr = Common.ConvertCommaNumber(max);

		// NGUI [sub] markup renders (MAX) as a subscript.
		string downStr = " [sub](MAX)";

		if (_lblTotalMetal.text.Equals(maxStr))
		{
			_lblTotalMetal.text += downStr;
		}

		if (_lblTotalNutrient.text.Equals(maxStr))
		{
			_lblTotalNutrient.text += downStr;
		}

		if (_lblTotalPower.text.Equals(maxStr))
		{
			_lblTotalPower.text += downStr;
		}
	}
	#endregion

	#region 설정 한 탭으로 이동
	public void SetTabType(TABTYPE tabType)
	{
		// Sets the tab and marks only its toggle as startsActive; it does not run the tab
		// initializer itself.
		_tabType = tabType;

		for (int i = 0; i < _TabsToggle.Length; ++i)
		{
			_TabsToggle[i].startsActive = false;
		}

		_TabsToggle[(byte)_tabType].startsActive = true;
	}
	#endregion

	#region 자원량 변경 가능한지 체크하는 함수
	/// <summary>
	/// 자원량 변경 가능한지 체크하는 함수
	/// </summary>
	/// <param name="up">버튼의 up/down 상태</param>
	/// <param name="plus">추가될 값</param>
	/// <returns></returns>
	private bool IsPossible(bool up, int plus)
	{
		// Validates and applies one step to the selected part. Down steps become negative, and
		// hybrid mode multiplies the step by ten. The group total must not exceed owned stock when
		// going up, nor MAX_MAKING_RESOURCE in either direction, and the part must stay at or
		// above min. Example, normal mode: nerve 30, high 30, low 30, +10 on high needs 100 within
		// owned nutrient and the cap; 40 ≥ 30, so high becomes 40.
		if (!up)
			plus = -plus;

		if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
		{
			plus *= 10;
		}

		//안드로이드 제작탭
		if (_tabType == TABTYPE.TAB_ANDROIDMAKING)
		{
			ushort[] resoruce = SingleTon<DataManager>.Instance.AndroidResource;

			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				resoruce = SingleTon<DataManager>.Instance.SpecialAndroidResource;
			}

			//신경칩, 하이바디, 로우바디
			if (_bioPosType == PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT ||
				_bioPosType == PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT ||
				_bioPosType == PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT)
			{
				{
					// The three nutrient parts share one cap and one owned-stock check, so the sum
					// of all three is tested.
					int checkResource = resoruce[(byte)PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT] + resoruce[(byte)PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT] + resoruce[(byte)PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT];

					if(up && checkResource + plus > SingleTon<DataManager>.Instance.Nutrient)
					{
						return false;
					}

					if( checkResource + plus > MAX_MAKING_RESOURCE)
					{
						return false;
					}
				}
			}
			//아머
			else if (_bioPosType == PCMAKING_BIO_POS_TYPE.ARMOR_METAL)
			{
				{
					// Armor and power pack are each the only part of their currency and are
					// checked alone.
					int checkResource = resoruce[(byte)PCMAKING_BIO_POS_TYPE.ARMOR_METAL];

					if (up && checkResource + plus > SingleTon<DataManager>.Instance.Metal)
					{
						return false;
					}

					if (checkResource + plus > MAX_MAKING_RESOURCE)
					{
						return false;
					}
				}
			}
			//파워팩
			else if (_bioPosType == PCMAKING_BIO_POS_TYPE.POWERPACK_POWER)
			{
				{
					int checkResource = resoruce[(byte)PCMAKING_BIO_POS_TYPE.POWERPACK_POWER];

					if (up && checkResource + plus > SingleTon<DataManager>.Instance.Power)
					{
						return false;
					}

					if (checkResource + plus > MAX_MAKING_RESOURCE)
					{
						return false;
					}
				}
			}

			// The floor check uses the min set by the last part-selection callback.
			if ((resoruce[(byte)_bioPosType] + plus) < min)
				return false;

			ushort resource = 0;

			if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
			{
				// A negative plus cast to ushort wraps around, so the unchecked addition still
				// lowers the value by the step size.
				SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType] += (ushort)plus;
				resource = SingleTon<DataManager>.Instance.SpecialAndroidResource[(byte)_bioPosType];
			}
			else
			{
				SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType] += (ushort)plus;
				resource = SingleTon<DataManager>.Instance.AndroidResource[(byte)_bioPosType];
			}

				
			_lblAndroidResource[(byte)_bioPosType].text = resource.ToString();

			CalView(resource, false);
			_lblSelectResource.text = resource.ToString();
		}
		//기계조합 탭
		else if (_tabType == TABTYPE.TAB_MECHANICMAKING)
		{
			//헤드아머, 하이바디, 로우바디
			if (_robotPosType == PCMAKING_ROBOT_POS_TYPE.HEADARMOUR_METAL ||
				_robotPosType == PCMAKING_ROBOT_POS_TYPE.HIGHARMOUR_METAL ||
				_robotPosType == PCMAKING_ROBOT_POS_TYPE.LOWARMOUR_METAL)
			{
				{
					// In mechanic combination the three armour parts share the metal cap and
					// owned-metal check.
					int checkResource = _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.HEADARMOUR_METAL] + _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.HIGHARMOUR_METAL] + _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.LOWARMOUR_METAL];

					if (up && checkResource + plus > SingleTon<DataManager>.Instance.Metal)
					{
						return false;
					}

					if (checkResource + plus > MAX_MAKING_RESOURCE)
					{
						return false;
					}
				}
			}
			//신경칩
			else if (_robotPosType == PCMAKING_ROBOT_POS_TYPE.NERVE_NUTRIENT)
			{
				{
					int checkResource = _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.NERVE_NUTRIENT];

					if (up && checkResource + plus > SingleTon<DataManager>.Instance.Nutrient)
					{
						return false;
					}

					if (checkResource + plus > MAX_MAKING_RESOURCE)
						return false;
				}
			}
			//파워팩
			else if (_robotPosType == PCMAKING_ROBOT_POS_TYPE.POWERPACK_POWER)
			{
				{
					int checkResource = _mechanicResource[(byte)PCMAKING_ROBOT_POS_TYPE.POWERPACK_POWER];

					if (up && checkResource + plus > SingleTon<DataManager>.Instance.Power)
					{
						return false;
					}

					if (checkResource + plus > MAX_MAKING_RESOURCE)
						return false;
				}
			}
			
			if (_mechanicResource[(byte)_robotPosType] + plus < min)
				return false;

			// The sum is computed as int, then cast back to ushort after the checks above.
			_mechanicResource[(byte)_robotPosType] = (ushort)(_mechanicResource[(byte)_robotPosType] + plus);
			_lblMechanicResource[(byte)_robotPosType].text = _mechanicResource[(byte)_robotPosType].ToString();

			CalView(_mechanicResource[(byte)_robotPosType], false);
			_lblSelectResource.text = _mechanicResource[(byte)_robotPosType].ToString();
		}

		// Totals refresh only after a successful change; refused steps return before reaching
		// this.
		ReFreshTotalResource();
		return true;
	}
	#endregion

	#region 5칸 보정
	/// <summary>
	/// 보정함수
	/// </summary>
	/// <param name="resource">자원량</param>
	private void CalView(ushort resource, bool rightNow = true)
	{
		// Splits the value into decimal digits and centers each dial on the target for that digit:
		// four dials in hybrid mode, three in normal. Example: 437 centers 4, 3, 7; hybrid 2350
		// centers 2, 3, 5, 0. Each digit indexes its target array directly. rightNow is passed on
		// to CenterOn, and every caller in the panel passes false.
		if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
		{
			int bigNum = resource / 1000;
			int middleNum = (resource % 1000) / 100;
			int microscopic = (resource % 1000 % 100) / 10;
			int smallErr = (resource % 1000 % 100 % 10);

			_centerChildSp1000digits.CenterOn(_goSp1000digits[bigNum], rightNow);
			_centerChildSp100digits.CenterOn(_goSp100digits[middleNum], rightNow);
			_centerChildSp10digits.CenterOn(_goSp10digits[microscopic], rightNow);
			_centerChildSp1digits.CenterOn(_goSp1digits[smallErr], rightNow);
		}
		else
		{
			int bigNum = resource / 100;
			int middleNum = (resource % 100) / 10;
			int microscopic = (resource % 100 % 10);

			_centerChild100digits.CenterOn(_go100digits[bigNum], rightNow);
			_centerChild10digits.CenterOn(_go10digits[middleNum], rightNow);
			_centerChild1digits.CenterOn(_go1digits[microscopic], rightNow);
		}
	}
	#endregion

	public void SetEquipment(byte Slot, int coreTicketCount, int genomSeedTicketCount)
	{
		// Stores the maker slot and the ticket counts and shows them. ResourceRefresh writes the
		// same three ticket labels from item stacks, so whichever runs later decides what they
		// show.
		_makerSlot = Slot;
		_aiCoreTicketCount = coreTicketCount;
		_genomSeedTicketCount = genomSeedTicketCount;

		_lblMakeSlot.text = (Slot + 1).ToString();
		_lblTicket.text = _genomSeedTicketCount.ToString();
		_lblRobotTicket.text = _aiCoreTicketCount.ToString();
		int itemCount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.ADVANCED_MODULE);
		_lblSpecialTicket.text = itemCount.ToString();
	}

	#region 하이브리드 모듈 좌측 버튼 Callback
	public void OnBtnModuleLeft()
	{
		// Steps back through _moduleAmount, wrapping from the first entry to the last (index 0
		// becomes 3, amount 100), then rechecks stock.
		_moduleAmountIndex--;

		if(_moduleAmountIndex < 0)
		{
			_moduleAmountIndex = _moduleAmount.Length - 1;
		}

		SpecialCreateAndroidModuleCheck();
	}
	#endregion

	#region 하이브리드 제조 비활성화 클릭
	public void OnBtnSpecialMakeLock()
	{
		// On yes, opens the research lab on the hybrid making research; OnBtnRobotMakeLock does
		// the same for robot research.
		ShowMessageBox(Localization.Get("528"), string.Empty, Localization.Get("512"), GlobalDefines.MessageType.YESNO, () =>
		{
			Panel_ResearchLab researchLab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab").gameObject).GetComponent<Panel_ResearchLab>();
			researchLab.SetResearchDefault(RESEARCH_RESULT.ADVANCED_CHARMAKING);
		});
	}
	#endregion

	#region 기계 조합 비활성화 클릭
	public void OnBtnRobotMakeLock()
	{
		ShowMessageBox(Localization.Get("527"), string.Empty, Localization.Get("512"), GlobalDefines.MessageType.YESNO, () =>
		{
			Panel_ResearchLab researchLab = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab").gameObject).GetComponent<Panel_ResearchLab>();
			researchLab.SetResearchDefault(RESEARCH_RESULT.ROBOT_RESEARCH);
		});
	}
	#endregion

	#region 하이브리드 모듈 우측 버튼 Callback
	public void OnBtnModuleRight()
	{
		// Wraps forward: from index 3 the modulo returns to 0 (amount 10).
		_moduleAmountIndex++;

		_moduleAmountIndex = (_moduleAmountIndex % _moduleAmount.Length);

		SpecialCreateAndroidModuleCheck();
	}
	#endregion

	#region 유닛 제조 버튼 Callback

	public void OnBtnUnitMaking()
	{
		// Checks run in order: usage item for the current tab, hybrid module stock, PC inventory,
		// then resources. Any check that returns true ends the method before a request is sent.
		if (_tabType == TABTYPE.TAB_MECHANICMAKING && Common.IsCheckUseItem(this, ITEM_SUB_TYPE.PC_MAKING_ROBOT))
		{
			return;
		}
		if (_tabType == TABTYPE.TAB_ANDROIDMAKING && Common.IsCheckUseItem(this, ITEM_SUB_TYPE.PC_MAKING_BIO))
		{
			return;
		}
		if(_tabType == TABTYPE.TAB_ANDROIDMAKING && _CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL && SpecialCreateAndroidModuleCheck() == false)
		{
			// Shortfall shown in the lack message is 1 if there is no module item record,
			// otherwise the chosen amount minus the held stack. Example: chosen 50 while holding
			// 15 gives 35.
			int needAmount = 1;

			ItemInfo hasItem = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.ADVANCED_MODULE);

			if(hasItem != null)
			{
				needAmount = _moduleAmount[_moduleAmountIndex] - hasItem.StackCount;
			}

			Table_ItemConsumable instItem = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.ADVANCED_MODULE);

			ShowLackMessage(Localization.Format("735", instItem.ItemName, instItem.ItemName), Localization.Get("535"), Localization.Get("169"), instItem, needAmount,
				() =>
				{
					// The message's action opens the shop category given by the module's
					// ProductType.
					Common.ShowShop((SHOP_CATEGORY)instItem.ProductType);
				});

			return;
		}

		if (Common.IsCheckPcInven(this) == true)
			return;

		List<PCMakingResInfo> req = new List<PCMakingResInfo>();
		
		// Amounts come from the array for the current mode, matching what the dials showed.
		ushort[] resource = SingleTon<DataManager>.Instance.AndroidResource;

		if (_CreateTypeTab == ANDROIDCREATETYPE.TAB_CREATETYPE_SPECIAL)
		{
			resource = SingleTon<DataManager>.Instance.SpecialAndroidResource;
		}

		for (int i = 0; i < (int)PCMAKING_BIO_POS_TYPE.MAX; ++i)
		{
			PCMakingResInfo pcMaking = new PCMakingResInfo();
			pcMaking.PositionType = (byte)i;

			// The currency per part follows the part enum: the three nutrient parts, metal for
			// armor, power for the power pack.
			if (i == (int)PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT || i == (int)PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT || i == (int)PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT)
			{
				pcMaking.CurrencyType = (byte)RESOURCETYPE.NUTRIENT;
			}
			else if (i == (int)PCMAKING_BIO_POS_TYPE.ARMOR_METAL)
			{
				pcMaking.CurrencyType = (byte)RESOURCETYPE.METAL;
			}
			else if (i == (int)PCMAKING_BIO_POS_TYPE.POWERPACK_POWER)
			{
				pcMaking.CurrencyType = (byte)RESOURCETYPE.POWER;
			}

			pcMaking.Count = resource[i];

			req.Add(pcMaking);
		}

		// Totals are read back by enum index, which is valid because req was filled in that order.
		int totalMetal = req[(int)PCMAKING_BIO_POS_TYPE.ARMOR_METAL].Count;
		int totalNutrient = req[(int)PCMAKING_BIO_POS_TYPE.NERVE_NUTRIENT].Count + req[(int)PCMAKING_BIO_POS_TYPE.HIGHBODY_NUTRIENT].Count + req[(int)PCMAKING_BIO_POS_TYPE.LOWBODY_NUTRIENT].Count;
		int totalPower = req[(int)PCMAKING_BIO_POS_TYPE.POWERPACK_POWER].Count;

		if (Common.IsCheckNeedResource(this, totalMetal, totalNutrient, totalPower) == true)
			return;

		// The wait message stays up until HandlePakcetPCMakingCreate hides it.
		ShowWaitMessage(true);

		// The chosen module amount is sent in both modes.
		C2WPacket.Send_C2W_PCMAKING_CREATE(
			SingleTon<DataManager>.Instance.AccessToken,
			SingleTon<DataManager>.Instance.WID,
			(byte)_CreateTypeTab == (byte)ANDROIDCREATETYPE.TAB_CREATETYPE_NORMAL ? (byte)0 : (byte)1,	//0 - Normal / 1 - Special
			_makerSlot,
			(byte)_tabType,
			req,
			_moduleAmount[_moduleAmountIndex]);
	}
	#endregion

	#region 기계 조합 버튼 Callback

	public void OnBtnRobotMaking()
	{
		// Requires a selected blueprint; only its key and the maker slot are sent.
		if (_selelctBulePrintCell == null)
			return;

		if (_tabType == TABTYPE.TAB_MECHANICMAKING && Common.IsCheckUseItem(this, ITEM_SUB_TYPE.PC_MAKING_ROBOT))
		{
			return;
		}

		if (_tabType == TABTYPE.TAB_ANDROIDMAKING && Common.IsCheckUseItem(this, ITEM_SUB_TYPE.PC_MAKING_BIO))
		{
			return;
		}

		ShowWaitMessage(true);

		C2WPacket.Send_C2W_PCMAKING_ROBOT_CREATE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
			_selelctBulePrintCell.TableRobotMaking.Key, _makerSlot);
	}
	#endregion

	#region 기계 조합 버튼 팝업 Selector 변경

	public void OnBtnPopupList()
	{
		// Popup index 0 means any. Grade indices 1–4 map to grades 5 down to 2, so index 2 gives
		// grade 4. Actor and role indices 1–3 each map to one value, and anything else stays
		// __MAX__, meaning any.
		int grade = 0;
		ACTOR_CLASS actor = ACTOR_CLASS.__MAX__;
		ROLE_TYPE role = ROLE_TYPE.__MAX__;

		string selectedGrade = _popupGrade.value;
		switch (_popupGrade.items.IndexOf(selectedGrade))
		{
			case 0:
				grade = 0;
				break;
			case 1:
				grade = 5;
				break;
			case 2:
				grade = 4;
				break;
			case 3:
				grade = 3;
				break;
			case 4:
				grade = 2;
				break;
		}

		string selectedActor = _popupType.value;
		switch(_popupType.items.IndexOf(selectedActor))
		{
			case 1:
				actor = ACTOR_CLASS.TROOPER;
				break;
			case 2:
				actor = ACTOR_CLASS.ARMORED;
				break;
			case 3:
				actor = ACTOR_CLASS.MOBILITY;
				break;
		}

		string selectedRole = _popupRole.value;
		switch(_popupRole.items.IndexOf(selectedRole))
		{
			case 1:
				role = ROLE_TYPE.TANKER;
				break;
			case 2:
				role = ROLE_TYPE.NUKER;
				break;
			case 3:
				role = ROLE_TYPE.SUPPORTER;
				break;
		}

		// Any active filter drops the default blueprint, so nothing is preselected and
		// ResetScrollViewPos leaves the scroll position alone.
		if(grade != 0 || actor != ACTOR_CLASS.__MAX__ || role != ROLE_TYPE.__MAX__)
		{
			_defaultRobotMaking = null;
		}

		ChangeFilterBluePrint(grade, actor, role);
	}
	#endregion

	#region 기계 조합 ===============================================================================================================
	// 기계 조합 제조 Callback
	private void HandlePakcetPCMakingRobotCreate(WebResponseState obj)
	{
		// Closes the panel only on ErrorCode 0; other codes just clear the wait message.
		W2C_PCMAKING_ROBOT_CREATE recvPacket = obj as W2C_PCMAKING_ROBOT_CREATE;
		ShowWaitMessage(false);


		if (recvPacket.result.ErrorCode == 0)
		{
			OnBack();
		}
	}
	#endregion ======================================================================================================================

	#region 안드로이드 제조 ==========================================================================================================
	// 안드로이드 제조 Callback
	private void HandlePakcetPCMakingCreate(WebResponseState obj)
	{
		// On ErrorCode 0, closes the panel and moves the tutorial from the making step to the
		// completion step. ErrorCode 2 shows a localized message, and any other code only clears
		// the wait message.
		W2C_PCMAKING_CREATE recvPacket = obj as W2C_PCMAKING_CREATE;
		ShowWaitMessage(false);


		if (recvPacket.result.ErrorCode == 0)
		{
			OnBack();
			SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE);
			SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE);
		}
		else if (recvPacket.result.ErrorCode == 2)
		{
			ShowMessage(Localization.Get("214"), GlobalDefines.MessageType.OK);
		}
	}
	#endregion ======================================================================================================================

	private void ResetScrollViewPos()
	{
		if(_defaultRobotMaking != null)
		{
			// BluePrint_Idx is treated as 1-based: 3 scrolls to position 2, and 0 or less clamps
			// to 0.
			int idx = _defaultRobotMaking.BluePrint_Idx - 1 >= 0 ? _defaultRobotMaking.BluePrint_Idx - 1 : 0;
			
			_reGrid.SetPostion(idx);
		}
	}

	#region EventSystem 핸들러
	public void OnEvent(EventSystem.Msg.Base msg)
	{
		// Only ResourceRefresh events are handled; any other type is ignored.
		switch (msg.Type)
		{
			case EventSystem.eType.ResourceRefresh:
				{
					EventSystem.Msg.ResourceRefresh RefreshMsg = msg as EventSystem.Msg.ResourceRefresh;

					ResourceRefresh();

					break;
				}
		}
	}
	#endregion

	#region 현재 보유량 갱신
	/// <summary>
	/// 현재 보유량 갱신
	/// </summary>
	private void ResourceRefresh()
	{
		// Writes the owned metal, nutrient and power into every label of each array, then the held
		// counts of the android, robot and hybrid module items.
		foreach (var iter in _lblCurMetal)
		{
			iter.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Metal);
		}
		foreach (var iter in _lblCurNutrient)
		{
			iter.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Nutrient);
		}
		foreach (var iter in _lblCurPower)
		{
			iter.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Power);
		}

		int androidCount		= SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_MAKING_BIO);
		int robotCount			= SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_MAKING_ROBOT);
		int hybridCount			= SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.ADVANCED_MODULE);

		_lblTicket.text			= androidCount.ToString();
		_lblRobotTicket.text	= robotCount.ToString();
		_lblSpecialTicket.text	= hybridCount.ToString();
	}
	#endregion

	private IEnumerator coBtnDelay()
	{
		// Blocks MAX and MIN for 0.5 seconds; both check the flag before starting this coroutine
		// again.
		_isBtnDelay = true;
	
		yield return new WaitForSeconds(0.5f);

		_isBtnDelay = false;
	}
}
