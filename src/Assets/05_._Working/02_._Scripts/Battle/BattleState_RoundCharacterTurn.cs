/*
 * Character turn state, entered from the Battle state with the acting creature, its attack entry
 * and the packet. Enter first returns every creature to the idle or charge-idle state. An attack
 * resolves targets, the centre grid and camera framing, then runs SkillAttack. Defenders with
 * special type 1 jump first, and the attack launches from JumpMoveEnd once all of them are idle.
 * Other actions run the move state and wait for idle. Both paths end back in Battle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EventSystem;
using EventSystem.Msg;
using GlobalDefines;
using LO_ClientNetwork;
using UnityEngine;

public class BattleState_RoundCharacterTurn : FSMState<eFSM_BattleRound_State>
{
    private Creature _Character;
    /// <summary>
    /// Also handles a creature's grab-throw and jump-move-end events while this state is active.
    /// </summary>
    private List<Creature> _Target;
    eActionType actionType;

    AttackTargetInfo _attackTargetInfo;
    S2C_ATTACK_TARGET _res;
    /// <summary>
    /// Defenders sent into JUMPMOVE by SkillAttack; JumpMoveEnd holds back the attack while any of
    /// them is still animating.
    /// </summary>
    List<Creature> _listDefenceCreature = new List<Creature>();

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        var list = MonoSingleton<BattleManager>.Instance.ListCreature;
        foreach (var character in list)
        {
            if (character != null)
            {
                // Each creature's CurIdle decides between IDLE and CHARGEIDLE; creatures with any
                // other CurIdle keep their current state.
                if (character.CurIdle == GlobalDefines.eAndroidAnimationType.idle01)
                {
                    character.Fsm.ChangeState(eFSM_Creature_State.IDLE);
                }
                else if (character.CurIdle == GlobalDefines.eAndroidAnimationType.skill2_loop)
                {
                    character.Fsm.ChangeState(eFSM_Creature_State.CHARGEIDLE);
                }
            }
        }


        EventSystem.Handler.FirstRegListner(this, EventSystem.eType.GrabThrow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.HideCreatureInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.JumpMoveEnd);

        _listDefenceCreature.Clear();
        _Character = param1 as Creature;
        _attackTargetInfo = param2 as AttackTargetInfo;
        // This is a direct cast, so a param3 of another type throws InvalidCastException, while
        // null passes through as null.
        _res = (S2C_ATTACK_TARGET)param3;

        // The action type was set in coNewAttack: TARGETATTACk by default, or TARGETMOVE for a
        // "Move" entry.
        actionType = _Character.ActionType;

        if (actionType == eActionType.TARGETATTACk)
        {
            _Target = MonoSingleton<BattleManager>.Instance.GetTarget(_Character.TargetAidList);
            // The centre grid stays -1 unless the entry lists target grids and a packet is
            // present, in which case it is the packet's TargetGridPos.
            _Character.CenterTargetGrid = -1;

            if (_attackTargetInfo != null && _attackTargetInfo.TargetGridList.Count > 0 && _res != null)
            {
                _Character.CenterTargetGrid = _res.TargetGridPos;
            }

            _Character.MultiTargetEnemy.Clear();
            if (_Target != null && _Target.Count > 0)
            {
                // MultiTargetEnemy is given its own list copy of the targets, and the attacker
                // plus every non-null target is added to the map camera.
                _Character.MultiTargetEnemy = _Target.Select(s => s).ToList();

                Handler.Broadcast(new BattleMapCameraAddCreature(_Character));

                foreach (Creature creature in _Character.MultiTargetEnemy)
                {
                    if (creature != null)
                        Handler.Broadcast(new BattleMapCameraAddCreature(creature));
                }
            }
            SkillAttack();
        }
        else
        {
            // A non-attack action runs the creature's MOVE state, and the coroutine returns the
            // round to Battle once the creature is idle again.
            _Character.Fsm.ChangeState(eFSM_Creature_State.MOVE);

            StartCoroutine(coCharacterMoveCheck());
        }

        if (_attackTargetInfo != null && _attackTargetInfo.SsInfoList.Count > 0 && _attackTargetInfo.SsInfoList[0].Type == 2 && _Character.MultiTargetEnemy.Count > 0)
        {
            // The type 2 log line names the first target.
            Handler.Broadcast(new BattleLogText(Localization.Format("644", _Character.GetName(), _Character.MultiTargetEnemy[0].GetName())));
        }


        Handler.Broadcast(new HideCreatureInfo(_Character, true));
    }



    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }

    void SkillAttack()
    {
        // Example: special types [1, 0, 1] with two target aids. At j=0 the first target jumps
        // toward the creature with TargetAID 0. At j=1 nothing happens because the type is 0. At
        // j=2 nothing happens because there are only two targets. The attack itself waits for
        // JumpMoveEnd.
        if (_attackTargetInfo != null && _attackTargetInfo.SsInfoList != null && (_attackTargetInfo.SsInfoList.Count > 0 && _attackTargetInfo.SsInfoList[0].Type == 1))
        {
            for (int j = 0; j < _attackTargetInfo.SsInfoList.Count; j++)
            {
                SpecialSkillInfo ss = _attackTargetInfo.SsInfoList[j];
                if (ss.Type == 1 && _attackTargetInfo.TargetAidList.Count > j)
                {
                    Creature defenceCreature = MonoSingleton<BattleManager>.Instance.GetCreature(_attackTargetInfo.TargetAidList[j]);
                    Creature target = MonoSingleton<BattleManager>.Instance.GetCreature(ss.TargetAID);
                    defenceCreature.Fsm.ChangeState(eFSM_Creature_State.JUMPMOVE, target, null, _attackTargetInfo);
                    _listDefenceCreature.Add(defenceCreature);
                    Handler.Broadcast(new BattleLogText(Localization.Format("642", defenceCreature.GetName(), target.GetName())));
                }
            }
        }
        else
        {
            // Without jumping defenders the attack starts at once. IsNotRemove is boxed, or null
            // when there is no packet.
            _Character.Fsm.ChangeState(eFSM_Creature_State.SKILLATTACK, _Character.CenterTargetGrid, _res == null ? null : (object)_res.IsNotRemove, _attackTargetInfo);


            StartCoroutine(coCharacterTurnCheck());
        }
    }


    /// <summary>
    /// Polls the battle manager every frame until directing ends. It then generates summons and
    /// checks turn info before returning to Battle, which hands out the next entry. Creature info
    /// is unhidden only after that state change.
    /// </summary>
    IEnumerator coCharacterTurnCheck()
    {
        float waitTime = 0;
        while (true)
        {
            if (MonoSingleton<BattleManager>.Instance.IsDirecting())
            {
                waitTime += Time.deltaTime;

                yield return null;
            }
            else
            {
                break;
            }
        }


        MonoSingleton<BattleManager>.Instance.GenerateSummon();
        MonoSingleton<BattleManager>.Instance.TurnInfoCheck();

        Fsm.ChangeState(eFSM_BattleRound_State.Battle);
        Handler.Broadcast(new HideCreatureInfo(_Character, false));
    }

    IEnumerator coCharacterMoveCheck()
    {
        // Waits one frame before polling, so the idle check runs only after the MOVE state change
        // has had a frame to take effect.
        yield return null;
        while (true)
        {
            if (_Character.Animator.GetCurrentAnimType() == eAndroidAnimationType.idle01 || _Character.Animator.GetCurrentAnimType() == eAndroidAnimationType.idle02)
                break;


            yield return null;
        }

        // Clears the target and resets the action to NONE before returning to Battle.
        _Character.SetTarget(null);
        _Character.ActionType = GlobalDefines.eActionType.NONE;
        Fsm.ChangeState(eFSM_BattleRound_State.Battle);
        Handler.Broadcast(new HideCreatureInfo(_Character, false));
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.GrabThrow:
                EventSystem.Msg.GrabThrow grabThrow = msg as EventSystem.Msg.GrabThrow;
                if (_attackTargetInfo.SsInfoList.Count > 0)
                {
                    // The special info whose TargetAID is the thrown creature's aid, if it is type
                    // 0, supplies the grid index written back into the shared GrabThrow message.
                    SpecialSkillInfo skillInfo = _attackTargetInfo.SsInfoList.Find(s => s.TargetAID == grabThrow.target.GetAid());

                    if (skillInfo != null && skillInfo.Type == 0)
                        grabThrow.gridIndex = (int)skillInfo.Value;
                }
                break;

            case EventSystem.eType.JumpMoveEnd:
                EventSystem.Msg.JumpMoveEnd d = msg as EventSystem.Msg.JumpMoveEnd;

                // Every defender raises this event. Only the event from the last one to reach idle
                // passes. Example: with two jumping defenders, the first event returns because the
                // second is mid-jump, and the second event launches the attack.
                Creature defender = _listDefenceCreature.Find(l => l.Animator.IsCurrentPlay(eAndroidAnimationType.idle01) == false
                                                           && l.Animator.IsCurrentPlay(eAndroidAnimationType.idle02) == false
                                                           && l.Animator.IsNextPlay(eAndroidAnimationType.idle01) == false
                                                           && l.Animator.IsNextPlay(eAndroidAnimationType.idle02) == false);

                if (defender != null)
                {
                    return;
                }


                _Character.Fsm.ChangeState(eFSM_Creature_State.SKILLATTACK, _Character.CenterTargetGrid, _res.IsNotRemove, _attackTargetInfo);

                StartCoroutine(coCharacterTurnCheck());
                break;
        }
    }
}
