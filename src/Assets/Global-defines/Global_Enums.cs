/*
 * Shared game-wide enumerations for login providers, lobby menus, options, red-dot notices,
 * creature animations and state machines, scenes and stages. Nearly all use byte storage, so each
 * value must stay within 0 to 255. Most number their members by position, so inserting or
 * reordering a member shifts every later value, including any value already stored or sent as a
 * number. Several end with a MAX or __MAX__ member whose value equals the count of members before
 * it, which makes it usable as an array size or loop bound.
 */
namespace GlobalDefines
{
	/// <summary>
	/// MAX is 5 here, one past GAMECENTER at 4, and the count includes NONE.
	/// </summary>
	public enum AUTH_TYPE : byte
	{
		NONE,
		DEVICE,
		FACEBOOK,
		GOOGLE,
		GAMECENTER,
		MAX,
	}

	// C#에서 Stream 데이터로 변환 할때 인벤토리의 타입 추가

	public enum INVENTYPE : byte
	{
		INVEN_EQUIP,
		INVEN_ETC,
		INVEN_PC,
	}

	// 하단 메뉴 타입
	public enum LOBBYMENU : byte
	{
		LOBBYMENU_BASE,
		LOBBYMENU_RESEARCH,
		LOBBYMENU_WORKSHOP,
		LOBBYMENU_SQUAD,
		LOBBYMENU_WORLD,
		LOBBYMENU_MAIL,
		LOBBYMENU_MISSION,
		LOBBYMENU_RANKING,
		LOBBYMENU_SHOP,
		LOBBYMENU_FRIEND,
		LOBBYMENU_RECOVER,
		LOBBYMENU_EVENT,
		LOBBYMENU_COLLECTIONBOOK,
		/// <summary>
		/// Equals 13, the number of menu entries listed above it.
		/// </summary>
		LOBBYMENU_MAX,
	}

	public enum MessageType : byte
	{
		OK,
		YESNO,
		WARNINGYESNO,
		WAIT,
		YESNOOK,
	}

	public enum OPTION_TYPE : byte
	{
		OPTION_BATTLESPEED,
		OPTION_TEXTSPEED,
		OPTION_STORYREVIEW,
		OPTION_MISSIONCOMPLETE,
		OPTION_CUTINEFFECT,
		OPTION_WOUNDEFFECT,
		OPTION_BGM,
		OPTION_SFX,
		OPTION_VOICE,
		OPTION_NOTICEALRAM,
		OPTION_EXPLORATIONALRAM,
		OPTION_RESTOREALRAM,
		OPTION_RESEARCHALRAM,
		OPTION_AUTH_DEVICE,
		OPTION_AUTH_GOOGLE,
		/// <summary>
		/// OPTION_AUTH_TYPE_LAST takes value 15, so OPTION_AUTH_GAMECENTER after it is 16, and the
		/// later options follow from there.
		/// </summary>
		OPTION_AUTH_TYPE_LAST,
		OPTION_AUTH_GAMECENTER,
		OPTION_BATTLEAUTO,
		OPTION_BATTLECONFIRM,
		OPTION_NOTICEAUTOOPEN,
		OPTION_BATTLEREPEATAUTO,
		OPTION_SUBWAYMODE,
		OPTION_CORELINKVIEW,
		OPTION_MAX,
	}

	public enum REDDOT : byte
	{
		REDDOT_DAILYTRAINING,
		REDDOT_STORYDUNGEON,
		REDDOT_EVENTDUNGEON,
		REDDOT_RECOVERY,
		REDDOT_CORELINKOPEN,
		REDDOT_ITEMSLOTOPEN,
		REDDOT_ENCHANT10OVER,
		REDDOT_CREATEPCCOMPELTE,
		REDDOT_CREATE_ITEM_COMPELTE,
		REDDOT_RESEARCH_POSSIBLE,
		REDDOT_RESEARCH_COMPELTE,
		REDDOT_RESEARCH_NEW,
		REDDOT_STORY_POSSIBLE,
		REDDOT_NEW_GIFT,
		REDDOT_NEW_FRIEND,
		REDDOT_NEW_SYSTEM_MAIL,
		REDDOT_NEW_NORMAL_MAIL,
		REDDOT_NEW_SHOPITEM,
		REDDOT_NEW_PC_COLLECTION,
		REDDOT_SQUAD_COLLECTION_REWARD,
		/// <summary>
		/// __MAX__ is 20, the count of red-dot kinds listed above.
		/// </summary>
		__MAX__
	}

	public enum REDDOT_SAVETYPE : byte
	{
		REDDOT_SYSTEMMAILCOUNT,
		REDDOT_NORMALMAILCOUNT,
		REDDOT_FRIENDCOUNT,
		__MAX__
	}

	/// <summary>
	/// Without an access modifier this enum is internal to its assembly, unlike the public enums
	/// around it.
	/// </summary>
	enum RESOURCETYPE : byte
	{
		METAL,
		NUTRIENT,
		POWER
	}

	public enum SAVE_TYPE : byte
	{
		SAVE_GAMESPEED,
		SAVE_NICKNAME,
		SAVE_BATTLEAUTO,
		SAVE_BATTLEAUTO2,
		SAVE_MAX,
	}

	public enum SQUADINFOMENU : byte
	{
		SQUADPC_REMOVE,
		SQUADPC_POSMOVE,
		SQUADPC_SELECT1,
		SQUADPC_SELECT2,
		SQUADPC_RECOVERY,
		SQUADPC_RECOVERYFINISH,
		SQUADPC_RECOVERYFINISHITEM,
	}

	public enum SUMMON_GROUP : byte
	{
		ALLY_SUMMON,
		ENMEY_SUMMON,
	}

	public enum TYPE_SERVER : byte
	{
		BATTLESERVER,
		CHATSERVER,
		__MAX__
	}

	public enum VOICETYPE : byte
	{
		JOIN,
		CONNECT,
		SQUADENTER,
		LEADER,
		SALLY,
		STAGESTART,
		MVP,
		EXPLORATIONSTART,
		EXPLORATIONRETURN,
		ENCHAT,
		RESTORE,
		PULLBACK,
		CORELINK,
		EQUIP,
		PLEDGE,
		BATTLEFOCUS,
		BATTLEAPPROVE,
		SKILL,
		GIFT,
		RETIRE
	}

	// 크리처 몬스터간을 구분하는 enum
	public enum eActionType : byte
	{
		NONE,
		TARGETMOVE,
		TARGETATTACk,
		STAND,
		// 그라운드는 떄리는곳으로 간다.
	}
	
	public enum eAndroidAnimationType  : byte
	{
		NONE,
		
		idle01, idle02, move, victory, victory_idle, die,
		skill1, skill1_nodelay,
		skill2, skill2_nodelay, skill2_in, skill2_loop, skill2_out,
		hit01, hit02,
		frontstep, backstep,
		grabbed,
		
		sleep,
		missskill1, missskill2, wait,
		/// <summary>
		/// MAX is 23. NONE is 0 and the animation names run from idle01 at 1 to wait at 22.
		/// </summary>
		MAX,
	};

	public enum eBATTLESPOTSTATE : byte
	{
		// 배틀시작
		STATEBATTLESTART,
		// 플레이
		STATEPLAY,
		// 무브
		STATEMOVE,
		// 스탑
		STATESTOP,
		// 플레이 대기
		STATEREADYTOPLAY,
		// 풀백
		STATEPULLBACK, 
		// 스쿼드 체인지 상태
		STATESQUADCHANGE,
	}

	public enum eBattleLoadingType  : byte
	{	
		LobbyOutScreen,
		BattleInScreen,
		BattleOutScreen,
		LobbyInScreen,
		
		/// <summary>
		/// Because NONE is listed last its value is 4, not 0, so default(eBattleLoadingType) is
		/// LobbyOutScreen.
		/// </summary>
		NONE,
	};

	public enum eCreatureSpecialPositionType  : byte
	{
		/// <summary>
		/// Every value is assigned explicitly, from 0 to 19, so reordering these members does not
		/// change their numbers.
		/// </summary>
		_None	= 0,
		_Root = 1,	// '_'로 감싸져야함.
		_Name = 2,
		_Breast = 3,
		_hit_1 = 4,
		_hit_2 = 5,
		_hit_3 = 6,
		_fire_1 = 7,
		_fire_2 = 8,
		_fire_3 = 9,
		_fire_4 = 10,
		_damage = 11,
		_buff = 12,
		_bubble = 13,
		_meleePos = 14,
		_buffIcon = 15,
		_grab = 16,
		_grabbed = 17,
		_skillconfirm = 18,
		_turnAp = 19,
	};

	public enum eCreatureState  : byte
	{
		NONE,
		LIVE,
		DIE
	};

	public enum eCreatureType  : byte
	{
		NONE,
		CHARACTER,
		MONSTER,
		SUMMON
	};
	
	public enum eFSM_BattleRound_State  : byte
	{
		ReadyToGame,
		RoundStarting,
		Battle,
		RoundCharacterTurn,
		RoundEnemyTurn,
		RoundEnding,
		BattleEnding
	};
	
	public enum eFSM_Creature_State : byte
	{
		NONE,
		IDLE,
		MOVE,
		VICTORY,
		DIE,
		SKILLATTACK,
		HIT,
		SPOTMOVE,
		GRABBED,
		CHARGEIDLE,
		EVADE,
		JUMPMOVE,
		WAIT,
	};

	public enum eGameLayer  : byte
	{
		/// <summary>
		/// The value 5 matches the index of Unity's built-in UI layer.
		/// </summary>
		UI = 5,
	};
	
	public enum eGridAniType  : byte
	{
		 UI_Grid_enemy_idle ,		// 적 그리드 대기
		 UI_Grid_enemy_on ,			// 적 그리드 등장
		 UI_Grid_enemy_off ,		// 적 그리드 퇴장
		 UI_Grid_enemy_Hit_Area ,	// 적 그리드 특수 스킬 타격 영역
		 UI_Grid_enemy_Hit_Area_off ,// 적 그리드 특수 스킬 타격 영역
		 UI_Grid_enemy_ATK_Range ,	// 적 그리드 평타 사거리
	};
	
	public enum eMakingStatus  : byte
	{
		READY_MAKING,
		ING_MAKING,
		FINISH_MAKING,
		LOCA_MAKING,
		__MAX__
	};
	
	public enum eSceneType : byte
	{
		LOGO,
		TITLE,
		LOBBY,
		LOBBY_STAGE_MODE,
		SQUAD,
		SQUADINVEN,
		SQUADFORM,
		BATTLESTAGE,
		ANDROIDINVENTORY,
		CHARACTERDETAILS,
		WORKBENCH,
		LODGING,
		DIALOGNOVE,
	};

	public enum eStageIndex : byte
	{
		NONE,
			
		// 스토리 던전
		Stage8 = 8, Stage9, Stage10, Stage11, Stage12, Stage13, Stage14, Stage15,
		/// <summary>
		/// Stage8 is pinned to 8 and the following names count up from it, so Stage15 is 15 and MAX
		/// is 16. The values 1 to 7 have no name.
		/// </summary>
		MAX,
	};
}
