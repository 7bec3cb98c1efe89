/*
 * Round-ending state. Enter reduces buff turns, resets every Character's round data and resets the
 * camera, then branches on the packet in param1. A wave-change packet starts the battle manager's
 * wave move and clears IsBattle. A change-round packet starts coLineCheck, which ends the round in
 * the battle manager. coLineCheck waits for creatures to settle, moves them to their new grid
 * positions, waits again and then moves to RoundStarting. A null param1 does only the common
 * steps.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EventSystem;
using EventSystem.Msg;
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class BattleState_RoundEnding : FSMState<eFSM_BattleRound_State>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        Handler.Broadcast(new ReduceBuffTurns());

        var characters = MonoSingleton<BattleManager>.Instance.ListCreature;

        IEnumerable<Character> charactersList = characters.OfType<Character>();

        foreach (var character in charactersList)
        {
            if (character != null)
            {
                character.InitRoundEnd();
            }
        }

        Handler.Broadcast(new BattleMapCameraInit(0.5f));

        if(param1 != null)
        {
            S2C_CHANGE_WAVE_BEGIN s2c_ChangeWave = (param1 as S2C_CHANGE_WAVE_BEGIN);
            if(s2c_ChangeWave != null)
            {
                foreach (var c in charactersList)
                {
                    c.Animator.HideSelfEffect();
                }

                // The UI move duration is spot length divided by move speed. For example, a length
                // of 20 at speed 5 gives 4.
                Handler.Broadcast(new NextSpotWaveUIMove(MonoSingleton<StageMapData>.Instance.SpotLength() / MonoSingleton<BattleManager>.Instance.ChrWaveMoveSpeed));
                MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(eBATTLESPOTSTATE.STATEMOVE, true, true, s2c_ChangeWave);
                MonoSingleton<BattleManager>.Instance.IsBattle = false;
            }
            else
            {
                S2C_CHANGE_ROUND s2c_ChangeRound = (param1 as S2C_CHANGE_ROUND);

                if (s2c_ChangeRound != null)
                {
                    StartCoroutine(coLineCheck(s2c_ChangeRound.GridPosList));
                }

            }
        }
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }

    IEnumerator coLineCheck(List<GridPosInfo> currentCreature)
    {
        var listCreautre = MonoSingleton<BattleManager>.Instance.ListCreature;
        MonoSingleton<BattleManager>.Instance.EndRound();
        MonoSingleton<BattleManager>.Instance.RemoveAllTargetResult();

        // One timer serves both waits. It resets only when a wait times out, so if the first wait
        // ends because everyone settled, the time it used counts against the second 3-second
        // limit.
        float waitTime = 0f;


        while (true)
        {
            bool die = false;
            bool find = false;
            for (int i = 0; i < listCreautre.Count; i++)
            {
                var c = listCreautre[i];
                // A creature counts as busy when it is in neither IDLE nor CHARGEIDLE; the Unity
                // bool check skips destroyed entries.
                if (c && c.Fsm.GetCurrentStateID() != eFSM_Creature_State.IDLE && c.Fsm.GetCurrentStateID() != eFSM_Creature_State.CHARGEIDLE)
                {
                    find = true;

                    if (c.Fsm.GetCurrentStateID() == eFSM_Creature_State.DIE)
                    {
                        die = true;
                    }
                }
            }

            if (!find)
                break;

            // While any busy creature is in DIE the wait has no limit; otherwise it stops after 3
            // seconds of accumulated time.
            if (!die)
            {
                waitTime += Time.deltaTime;
                if (waitTime >= 3)
                {
                    waitTime = 0;
                    break;
                }
            }

            yield return null;
        }



        var creatures = MonoSingleton<BattleManager>.Instance.ListCreature;
        // Forces creatures still busy after a timeout into their idle state, chosen by CurIdle.
        foreach (var character in creatures)
        {
            if (character.CurIdle == GlobalDefines.eAndroidAnimationType.idle01)
            {
                character.Fsm.ChangeState(eFSM_Creature_State.IDLE);
            }
            else if (character.CurIdle == GlobalDefines.eAndroidAnimationType.skill2_loop)
            {
                character.Fsm.ChangeState(eFSM_Creature_State.CHARGEIDLE);
            }
        }
        

        // Monsters use the monster spawn transforms and characters use the character ones. Any
        // other creature type listed enters SPOTMOVE without a new move position.
        foreach (var gridUpdate in currentCreature)
        {
            Creature target = listCreautre.Find(l => l.GetAid() == gridUpdate.Aid);
            if (target != null)
            {
                if (target.CreatureType == eCreatureType.MONSTER)
                {
                    target.SetMovePos(MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(gridUpdate.GridPosIndex));
                }
                if (target.CreatureType == eCreatureType.CHARACTER)
                {
                    target.SetMovePos(MonoSingleton<StageMapData>.Instance.GetSwapnTransform((int)gridUpdate.GridPosIndex));
                }
                target.Fsm.ChangeState(eFSM_Creature_State.SPOTMOVE);
            }
        }


        // Waits for all creatures to be idle or charge-idle again, at most 3 seconds, then one
        // extra frame before the round restarts.
        while (true)
        {
            if (listCreautre.Find(c => c.Fsm.GetCurrentStateID() != eFSM_Creature_State.IDLE && c.Fsm.GetCurrentStateID() != eFSM_Creature_State.CHARGEIDLE) != null)
            {
                waitTime += Time.deltaTime;
                if (waitTime >= 3)
                {
                    waitTime = 0;
                    break;
                }
                yield return null;
            }
            else
            {
                yield return null;
                break;
            }

        }
        Fsm.ChangeState(eFSM_BattleRound_State.RoundStarting, null);
    }
}
