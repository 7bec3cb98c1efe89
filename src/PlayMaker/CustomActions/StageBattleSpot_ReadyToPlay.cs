/*
 * Battle-spot state that waits for the server to open a turn. On entry it sends either the first
 * turn-play request or, during a wave change, the wave-change-ended notice. It then listens for
 * new-turn and round-change packets. A skill-select turn updates BattleManager's round and turn
 * data and moves the FSM to STATEPLAY.
 */
using EventSystem.Msg;
using LO_ClientNetwork;
using UnityEngine;

public class StageBattleSpot_ReadyToPlay : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        // Waveing false means no turn has been requested yet. Setting it true makes later entries
        // send the wave notice instead, and connection checking starts with the first request.
        if (!MonoSingleton<BattleManager>.Instance.Waveing)
        {
            var send = new C2S_REQUEST_START_TURN_PLAY { };

            SingleTon<Network>.Instance.SendBattle(C2S.C2S_REQUEST_START_TURN_PLAY, send);

            MonoSingleton<BattleManager>.Instance.Waveing = true;
            MonoSingleton<BattleManager>.Instance.OnCheckConnect();
        }
        else
        {
            var send = new C2S_WAVE_CHANGE_ENDED { };

            SingleTon<Network>.Instance.SendBattle(C2S.C2S_WAVE_CHANGE_ENDED, send);
        }

        EventManager.BattleStartListening
            (this, (uint)PACKET_BATTLE.S2C_START_NEW_TURN, HandlerPacketStartNewTurn);

        EventManager.BattleStartListening
            (this, (uint)PACKET_BATTLE.S2C_CHANGE_ROUND, HandlerPacketChangeRound);
    }

    private void HandlerPacketChangeRound(IPacketHandler obj)
    {
        var _pSend = new C2S_ROUND_CHANGE_ENDED { };

        // Round changes are acknowledged at once, and the state does not change.
        SingleTon<Network>.Instance.SendBattle(C2S.C2S_ROUND_CHANGE_ENDED, _pSend);
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();

        EventManager.StopListening(this);
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {

    }

    public void OnBattlePlay()
    {
    }
    
    private void HandlerPacketStartNewTurn(IPacketHandler obj)
    {
        S2C_START_NEW_TURN res = obj as S2C_START_NEW_TURN;

        // Any other value is ignored, and the state keeps waiting.
        if (res.IsSkillSelectTurn == 1)
        {
            MonoSingleton<BattleManager>.Instance.IsBattle = false;
            MonoSingleton<BattleManager>.Instance.Round = res.CurrentRound;
            MonoSingleton<BattleManager>.Instance.TotalRound++;
            var TrunInfos = res.TurnList;

            MonoSingleton<BattleManager>.Instance.SetTurnInfo(TrunInfos, res.DisplayTurnList);

            // The two broadcasts come after the state change, so they go out with STATEPLAY
            // already current.
            Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEPLAY);

            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleTurnPosView(res.DisplayTurnList));
            EventSystem.Handler.Broadcast(new ReadyToGame(TrunInfos, res.CurrentRound));
        }
    }
}
