/*
 * Idle round state that only runs the base enter and exit, stopping its coroutines on exit and
 * ignoring every event.
 */
using EventSystem.Msg;
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class BattleState_ReadyToGame : FSMState<eFSM_BattleRound_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }



    public override void OnEvent(EventSystem.Msg.Base msg)
    {
    }
}
