using UnityEngine;

namespace GlobalDefines
{
	// 게임에서 기본적으로 사용되는 상수정의
	public class Const
	{
		/// <summary>
		/// These are static fields, not const or readonly, so any code can reassign them at runtime
		/// and every later reader sees the new value.
		/// </summary>
		public static int ACTIVE_ROUND = 10;				// 유닛 활동턴
		
		public static int MOVE_POINT = 2;                   // 이동-1칸에 소비되는 스테미나
		public static float DELAY_SPOT_MOVE = 0.3f;         // 스팟 이동 후, 행동 지연시간
		public static int SPOT_MOVE_SPEED = 10;             // 스팟간 이동 속도
		public static int SPOT_MONSTERMOVE_SPEED = 50;      // 스팟와 컴 이동 속도
		public static int SPOT_CAM_MOVE_SPEED = 10;         // 스팟간 이동시 카메라 이동 속도
        public static int SKILL_ATTACK_MOVE = 100;          // 공격시 넉백

        public static int ROUND_ATTACK_COUNT_MAX = 2;		// 라운드 당 공격 회수
        public static int MAX_SQUAD_LIST = 8;				// 최대 부대 수.
		public static int MAX_ANDROID_COUNT = 60;           // 전체 안드로이드 최대 수
		public static int MAX_EXPLORATION_COUNT = 4;        // 행정부 탐사 동시 파견 갯수.
		public static int ACTIONBUBBLE_MOVEX = 24;
        
        public static int MAKING_SLOT = 8;                  // 제작 슬롯
        /// <summary>
        /// These four are ushort, so each must stay within 0 to 65535; a larger literal here fails
        /// to compile.
        /// </summary>
        public static ushort MIN_EQUIPMAKER = 10;           //장비 제작수 최소 리소스(10)
        public static ushort MIN_UNITMAKER = 90;            //병기 제작수 최소 리소스(90)
        public static ushort MAX_MAKING_RESOURCE = 990;     //한슬롯 강화 최대 리소스
        public static ushort MAX_SPECIAL_MAKING_RESOURCE = 9900;    //병기 확장 강화 최대 리소스

        public static int MAX_SQUAD_ENTER_UNIT_COUNT = 5;   // 출격 부대 구축시 하나의 부대에 들어갈 수 있는 최대 유닛 수.

        // AP 강화 관련 패킷
        public static int MAX_PC_ENCHANT_ATK = 1200;        // 최대 강화 수치
        public static int MAX_PC_ENCHANT_DEF = 400;         // 최대 강화 수치
        public static int MAX_PC_ENCHANT_HP = 2800;         // 최대 강화 수치
        public static int MAX_PC_ENCHANT_HITRATE = 300;     // 최대 강화 수치
        public static int MAX_PC_ENCHANT_EVADERATE = 100;   // 최대 강화 수치
        public static int MAX_PC_ENCHANT_CRIRATE = 100;     // 최대 강화 수치

        //-----------------------------------------------------
        // 제작 & 해체 & 장갑 강화
        //-----------------------------------------------------
        public static string METAL_RESOURCE_NAME = "UI_Icon_Currency_Metal";
        public static string POWER_RESOURCE_NAME = "UI_Icon_Currency_Power";
        public static string NUTRIENT_RESOURCE_NAME = "UI_Icon_Currency_Nutrient";
        public static string ACCOUNT_EXP_IMG_NAME = "icon_expchip";
        public static string TIME_RESOURCE_NAME = "Rapid_Completion";
        public static string CASH_REWARD_ICON_NAME = "UI_Icon_TunaCan_T1";
		public static string CASH_REWARD_ICON_NAME_WORLD = "UI_Icon_Item_World_Tuna";

		public static string METAL_REWARD_NAME = "부품";						// 리워드 이름
		public static string NUTRIENT_REWARD_NAME = "영양";						// 리워드 이름
		public static string POWER_REWARD_NAME = "전력";						// 리워드 이름
		public static string CASH_REWARD_NAME = "참치캔";						// 리워드 이름
		public static string ACCOUNT_EXP_REWARD_NAME = "사령관 경험치";			// 리워드 이름
		public static int STAGE_REWARD_COUNT = 6;

        //-----------------------------------------------------
        // 모듈 관련
        //-----------------------------------------------------
        public static string MODULE_RESOURCE_NAME = "Normal_Module";
        public static string SEED_RESOURCE_NAME = "Gene_Seed";

        // 상점 열기
		public static string BUYSTOREOPEN_STRING = string.Empty;
		/// <summary>
		/// Values rise with rank, B at 2 up to SS at 5; keep that order if ranks are compared as
		/// numbers.
		/// </summary>
		public static int CHARACTER_B_RANK = 2;
		public static int CHARACTER_A_RANK = 3;
		public static int CHARACTER_S_RANK = 4;
		public static int CHARACTER_SS_RANK = 5;

		// 코어
		public static float SAME_CHARACTER_CORE_VALUE = 0.2f;

        // 친구 수 최대
        public static int FRIEND_MAX = 50;

		public static float MapCameraControlOneTargetScreenEdgeBuffer = 6.0f;			//카메라 경계 여백 조절



		//------------------------------------------------------
		// 캐시 결제 코드
		//------------------------------------------------------
		// 현재까지 동봉된 코드
		public static string[] CASH_CODE = 
		{
			"lannorio_0.99",
			"lannorio_2.99_1",
			"lannorio_4.99_1",
			"lannorio_9.99_1",
			"lannorio_19.99_1",
			"lannorio_29.99_1",
			"lannorio_49.99_1",
			"lannorio_99.99_1",
			"lannorio_199.99_1",
			"lannorio_299.99_1",
		};

        // 스킬 슬롯 최대 개수
        public static int SKILLSLOTMAX = 5;

        // 특정 캐릭터 키값
        public static string KEY_CONSTANTIA = "Char_3P_ConstantiaS2_N";
        public static string KEY_GRIPON = "Char_BR_PA00EL_N";
        public static string KEY_JOHANNA = "Char_DS_Johanna_N";

        // 장비 강화 슬롯 최대수
        public static byte MAX_DISASSEMBLE = 17;
        public static byte MAX_EQUIP_ENCHANT_MAT_COUNT = 17;
        public static byte MAX_EQUIP_ENCHANT_LEVEL = 10;

        //원스토어 스토어키값
        public static string OneStoreKey = "ONESTORE_APP_ID_PLACEHOLDER";
    }
}
