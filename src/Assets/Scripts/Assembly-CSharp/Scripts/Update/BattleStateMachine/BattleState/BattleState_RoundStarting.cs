/*
 * Tells the server the round change has ended as soon as the round starts. coLineCheck broadcasts
 * the round-start UI with OnUIShowEnded as its callback; that callback waits one second and then
 * switches the round machine to Battle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 전투 라운드 상태
public class BattleState_RoundStarting : FSMState<GlobalDefines.eFSM_BattleRound_State>
{
	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter(param1, param2, param3);

		LO_ClientNetwork.C2S_ROUND_CHANGE_ENDED packet = new LO_ClientNetwork.C2S_ROUND_CHANGE_ENDED();
		SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_ROUND_CHANGE_ENDED, packet);
	}

	public override void Exit()
	{
		base.Exit();
		StopAllCoroutines();
		EventManager.StopListening(this);
	}

	void OnUIShowEnded()
	{
		StartCoroutine(ChangeToNextState());
	}

	IEnumerator ChangeToNextState()
	{
		// One-second pause after the UI ends; Exit stops it if the state is left first.
		yield return new WaitForSeconds(1.0f);
		Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.Battle);
	}

	void coLineCheck(List<LO_ClientNetwork.TurnInfo> turnInfo)
	{
		EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundStarted(MonoSingleton<BattleManager>.Instance.Round, turnInfo, OnUIShowEnded));
		EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleRoundCreature(turnInfo));
	}
}
