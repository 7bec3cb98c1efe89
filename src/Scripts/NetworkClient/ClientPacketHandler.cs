using GlobalDefines;

namespace LO_ClientNetwork
{
	// ============ CS ============
	// 사용자 NetClient에서 SERVER로 보냄.
	public enum C2S : int
	{		
		// 배틀 서버 접속 정보 요청
		C2S_GET_BATTLE_SERVER,
		
		// 패킷 버전 확인
		C2S_PACKET_VERSION,
		
		// Ping-pong을 보내자
		C2S_PING_PONG,
		
		// 로그인
		C2S_BATTLE_LOGIN,
		
		// 입장 스테이지
		C2S_ENTER_STAGE,
		
		// 리소스 로딩 상태를 보늦ㄴ다.
		C2S_STAGE_RESOURCE_LOADING_STATE,
		
		// 로딩 완료후 게임을 보내서 스킬선택 시작해달랋.
		C2S_REQUEST_START_TURN_PLAY,
		
		// 스킬 선택 완료
		C2S_SKILL_SELECT_COMPLETE,
		
		// 스킬 하나 플레이 끝났다.
		C2S_SKILL_PLAY_TIME_ENDED,
		
		// 웨이브턴 끝나기
		C2S_WAVE_CHANGE_ENDED,
		
		// 라운드 끝나기
		C2S_ROUND_CHANGE_ENDED,
		
		// 배틀 서버 로그아웃
		C2S_BATTLE_LOGOUT,
		
		// GM 메시지 send
		C2S_GM_MESSAGE,
		
		// 스쿼드 변경
		C2S_CHANGE_SQUAD,
		
		// 캐릭터 그리드 위치 변경
		C2S_CHANGE_GRIDPOS,
		
		/// <summary>
		/// C2S_GET_BATTLE_SERVER is 0, so this is 15. Numbers follow declaration order and must
		/// match on the receiving side.
		/// </summary>
		C2S_FAST_PCRESTORE,
		
		C2S_CHANGE_FRIENDSQUAD,
		
		C2S_CUTSCENE_ENDED,
		
		C2S_SET_AUTO,
		
		C2S_PAUSE,
		
		C2S_RECONNECT,
		
		C2S_SYNC_START,
		
		C2S_SYNC_COMPLETE,
		
		C2S_CHECK_CONNECTION,
		
		C2S_STTEST_GET_ACCOUNTINFO,
		
		/// <summary>
		/// __MAX__ = 25, the number of client-to-server ids.
		/// </summary>
		__MAX__
	};

	// ============ SC ============
	// SERVER 에서 사용자 NetClient로 받음.
	public enum S2C : int
	{
	 	// 패킷 버전 확인 정상
		S2C_PACKET_VERSION_SUCCESS,
		
		// 패킷 버전 확인 서버 버전 업데이트
		S2C_PACKET_VERSION_FAIL,
		
		// Ping-pong
		S2C_PING_PONG,
		
		// BattleServer Login Success
		S2C_BATTLE_LOGIN_SUCCESS,

		// BattleServer Login Fail
		S2C_BATTLE_LOGIN_FAIL,

		// 스테이지 입장 실패
		S2C_ENTER_STAGE_FAIL,

		// 스테이지 입장 성공
		S2C_ENTER_STAGE_SUCCESS,
		
		// 스테이지 리소스 로딩 명령
		S2C_LOAD_STAGE_RESOURCE,
		
		// 리소스 로딩상태
		S2C_STAGE_RESOURCE_LOADING_STATE,
		
		// PC정보
		S2C_PCENTER_INFO,
		
		// 몬스터 소환
		S2C_MONSTERENTER_INFO,
		
		/// <summary>
		/// S2C_APPLY_BUFF is 11. The S2C and C2S numbers overlap (both PING_PONG ids are 2), so the
		/// direction decides which enum a number belongs to.
		/// </summary>
		S2C_APPLY_BUFF,
		S2C_UPDATE_BUFF,
		S2C_REMOVE_BUFF,

		// PC정보
		S2C_PCINFO,
		
		S2C_START_NEW_TURN,
		S2C_HP,
		S2C_ATTACK_TARGET,
		S2C_CHANGE_WAVE_BEGIN,
		S2C_STAGE_CLEAR,
		S2C_SKILL_SELECT_FAIL,
		S2C_CREATEPC_SUCCESS,
		S2C_PC_EXP,
		S2C_PC_LEVEL,
		
		// GM 메시지 recv
		S2C_GM_MESSAGE,
		
		S2C_CHANGE_ROUND,
		S2C_STAGECLEAR_UPDATE,
		S2C_ITEM_UPDATE,
		S2C_SKILL_LEVELUP,
		S2C_BATTLE_LOGOUT,
		S2C_CHANGE_SQUAD,
		S2C_CHANGE_GRIDPOS,
		S2C_FAST_PCRESTORE,
		S2C_CHANGE_FRIENDSQUAD,
		
		S2C_ENTER_SUMMONINFO, // 소환체 소환
		S2C_REMOVE_SUMMON, // 소환체 삭제
		S2C_CURRENT_FAVORPOINT,
		
		S2C_QUEST_UPDATE_NTF,
		S2C_CUTSCENE_BEGIN,
		S2C_ACCOUNT_EXP,
		S2C_SET_AUTO,
		
		S2C_PAUSE,
		
		S2C_RECONNECT,
		
		S2C_SYNC_END_NTF,
		
		S2C_SYNC_ACTORINFO_NTF,
		
		S2C_CHECK_CONNECTION,
		
		S2C_STTEST_GET_ACCOUNTINFO,
		
		/// <summary>
		/// __MAX__ = 47; an id at or above it is not in this list.
		/// </summary>
		__MAX__
	};
}
