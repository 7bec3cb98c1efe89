/*
 * Declares the listener contract for game events and eType, the list of event kinds. The kinds
 * cover loading and battle flow, creature grid and touch handling, grab actions, UI refresh, novel
 * dialogue and tutorials. A receiver implements Listener and takes events through OnEvent as an
 * EventSystem.Msg.Base.
 */
namespace EventSystem
{
	public interface Listener
	{
		/// <summary>
		/// Takes the message as EventSystem.Msg.Base, so this one method serves every event kind a
		/// listener receives.
		/// </summary>
		void OnEvent (EventSystem.Msg.Base msg);									
	}
	
	/// <summary>
	/// No values are assigned, so each kind's number is its position: GotoLoading is 1 and
	/// Show_Panel is 2. Adding a kind anywhere but the end renumbers every kind after it.
	/// </summary>
	public enum eType
	{
		/// <summary>
		/// None is 0, which is also default(eType), so an unset event type reads as None.
		/// </summary>
		None,
		
		GotoLoading,
		Show_Panel,
		
		ShowBattleResult,
		ChangedTimeScale,
		ChangedNextTimeScale,
		
		BattleStarted,
		BattleFinished,
		RoundStarted,
		RoundEnded,
		ChargeAttackStarted,
		SummonLineMove,
		EvasionAttackStarted,
		
		CreatureHpChanged,
		
		BuffChanged,
		
		AttackHited,
		
		AnimSkillEnded,
		AnimSkillMove,
		
		BattleUIShow,
		BattleLogLink,
		BattleLogText,
		
		BattleSelectCreature,
		BattleRoundCreature,
		BattleTurnPosView,
		
		ReadyToGame,
		NextSpotMove,
		NextSpotWaveUIMove,
		SpecialAction,
		SpotMovePause,
		RoundCreatureMove,
		AllCreatureShowSelect,
		RoundActionEndCreateure,
		EffectDespawnedAutomatically,
		NextRoundTurnCalc,
		ProjectileHited,
		ProjectileDelete,
		RazerDelete,
		
		SKillConfirm,
		SKillConfirmOn,
		SKillConfirmOff,
		CreatureTouch,
		CreatureGridOn,
		CreatureGridOff,
		CreatureTouchHit,
		CreatureTouchHitOff,
		CreatureTouchHitRangeOn,
		CreatureGridMove,
		CreatureGridMoveCreate,
		GridSummonCreate,
		CreatureGridChange,

		UIBattleDel,
		
		UIChaterInfo,
		UIShowExploration,
		
		SceneChange,
		UIDefaultCreature,
		WaveEnd,
		DeleteCreature,
		DeleteAllCreature,
		ActionDirectingFinish,
		PCRecovery,
		PCRecoveryFinish,
		
		// 상대방을 들어올리기
		GrabWeaponThrow,
		// 나도 들어올림
		GrabThrow,
		GrabWeaponMoveThrow,
		GrabWeaponMoveThrowBack,
		CreatureGridViewOn,
		
		ChargeIdleChange,
		
		HideAllCreatureInfo,
		CreateCreatureInfo,
		CreatureInfoUpdate,
		EnemyCreatureInfoShow,
		HideCreatureInfo,
		ShowCreatureWait,
		
		PullBack,
		
		AddBuff,
		AddBuffEffectFx,
		CharacterGift,
		CharacterGiftSelect,
		CharacterGiftExp,
		CharacterGiftSkillExp,
		CharacterGiftFavor,
		ReduceBuffTurns,
		JumpMove,
		OriginalPositionEvade,
		CreatureToolTip,
		
		// ui update
		ResourceRefresh,
		SetPlay,
		
		ProjectileMissCheck,
		
		// 로비에서 스쿼드 갱신을 위해
		SendPacketSetSquad,
		
		ClickPress,
		
		ShowMessageBox,
		RemoveUIBuff,
		
		BattleMapCameraInit,
		BattleMapCameraAddCreature,
		BattleMapCameraStart,
		
		AttackingDamageEnd,
		JumpMoveEnd,
		BattleSquadChange,		
		
		// PC변신
		TransformationChr,
		
		// 계정레벨 올리기
		AccountLevelUp,

		GameMainUIShow,
		
		// 필드뷰에서 지우도록
		DestoryIndicator,

		UIBattleCreatureSelect,
		
		BattleCutin,
		BattleCutinDestroy,
		BattleCutinHide,
		
		// 새로운 우편함 레드닷 체크
		NotiReddot,
		
		RewardItemInfo,

		GoogleBindSuccess,
		
		SubwayMode,

		// 재시작할때 넣어줄려고 세이브 키값북에 없어서
		GameSpeed,
		
		DutaionUiUpdate,

		// 대화창에서 READY 들어왔다는 메시지
		NovelTalk,
		NovelTalkFinish,
		NovelBgName,
		NovelChocie,
		NovelStaticFadeInOut,
		
		LodginZoomOut,
		
		// 스쿼드 정보 끄기
		BattleBottomOff,
		BattleBottomOn,
		
		MissionStart,
		
		BattleFree,

		TutorialDialogStop,
		TutorialGuideUiShow,

		/// <summary>
		/// LobbyActorShow is the last kind, so a new kind appended after it leaves all existing
		/// numbers unchanged.
		/// </summary>
		LobbyActorShow,
	};
}
