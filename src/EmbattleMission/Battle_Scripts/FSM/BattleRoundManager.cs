/*
 * Registers the six battle-round states on this GameObject's state machine when it wakes, and
 * exposes the machine and its current state ID to other components. It implements the event
 * listener interface with an empty handler, so events it receives trigger nothing here.
 */
using UnityEngine;
using EventSystem;
using EventSystem.Msg;

public class BattleRoundManager : MonoBehaviour, EventSystem.Listener
{
    FSMSystem<GlobalDefines.eFSM_BattleRound_State> _fsm = new FSMSystem<GlobalDefines.eFSM_BattleRound_State>();
    public GlobalDefines.eFSM_BattleRound_State CurrentStateID { get { return _fsm.GetCurrentStateID(); } }

    public FSMSystem<GlobalDefines.eFSM_BattleRound_State> Fsm
    {
        get
        {
            return _fsm;
        }
    }

    void Awake()
    {
        // Each state is registered against this GameObject under its enum ID, and registration
        // happens in Awake, before any Start code on the scene's objects runs.
        _fsm.AddState<BattleState_Battle>(gameObject, GlobalDefines.eFSM_BattleRound_State.Battle);
        _fsm.AddState<BattleState_RoundStarting>(gameObject, GlobalDefines.eFSM_BattleRound_State.RoundStarting);
        _fsm.AddState<BattleState_RoundCharacterTurn>(gameObject, GlobalDefines.eFSM_BattleRound_State.RoundCharacterTurn);
        _fsm.AddState<BattleState_RoundEnemyTurn>(gameObject, GlobalDefines.eFSM_BattleRound_State.RoundEnemyTurn);
        _fsm.AddState<BattleState_RoundEnding>(gameObject, GlobalDefines.eFSM_BattleRound_State.RoundEnding);
        _fsm.AddState<BattleState_ReadyToGame>(gameObject, GlobalDefines.eFSM_BattleRound_State.ReadyToGame);
    }

    public void OnEvent(Base msg)
    {
    }
}
