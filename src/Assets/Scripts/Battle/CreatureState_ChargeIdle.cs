/*
 * Keeps a creature in a looping charge pose until an event about that creature moves it to another
 * state. Enter subscribes to seven event types, starts the skill2_loop animation and caches the
 * Creature component. OnEvent ignores every message that does not name this creature. Matching
 * messages switch the FSM to GRABBED, SPOTMOVE, HIT, DIE or WAIT, and each of those changes except
 * SPOTMOVE and DIE passes CHARGEIDLE as an argument. A GrabThrow message instead moves the
 * creature to another grid slot through MoveGrab and leaves the state as it is.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventSystem;
using Msg = EventSystem.Msg;

public class CreatureState_ChargeIdle : FSMState<GlobalDefines.eFSM_Creature_State>
{
    /// <summary>
    /// Set in Enter from the same GameObject. Every handler compares a message's target against it,
    /// so this state reacts only to events about its own creature.
    /// </summary>
    private Creature _Creature;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        EventSystem.Handler.RegListner(this, EventSystem.eType.NextSpotMove);
        EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponThrow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.GrabThrow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ShowCreatureWait);
        EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponMoveThrow);

        // skill2_loop plays with looping on and is also stored as the creature's CurIdle. The
        // creature's current world position is saved as CurrentPos.
        GetComponentInChildren<CreatureAnimator>().PlayAnimation(GlobalDefines.eAndroidAnimationType.skill2_loop, true);
        _Creature = GetComponent<Creature>();

        _Creature.CurIdle = GlobalDefines.eAndroidAnimationType.skill2_loop;

        _Creature.CurrentPos = _Creature.mTransform.position;
    }

    public override void Exit()
    {
        base.Exit();
        // Stops any coroutine this component started, such as coDelayMove, so a delayed SPOTMOVE
        // change cannot fire after the state has been left.
        StopAllCoroutines();
    }

    public override void OnEvent(Msg.Base msg)
    {
        switch (msg.Type)
        {
            case eType.GrabWeaponThrow:
                Msg.GrabWeaponThrow throwMsg = (Msg.GrabWeaponThrow)msg;

                // The thrower and CHARGEIDLE are both passed to the GRABBED state as arguments.
                if(throwMsg.target == _Creature)
                {
                    Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.GRABBED, throwMsg.owner, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
                }
                break;
            case eType.NextSpotMove:
                Msg.NextSpotMove spotMoveMsg = msg as Msg.NextSpotMove;

                if(spotMoveMsg.creature == _Creature)
                {
                    Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SPOTMOVE, msg);
                }
                break;
            case eType.AttackHited:
                {
                    Msg.AttackHited noti = (Msg.AttackHited)msg;
                    // A missed attack returns before the target check, so a miss aimed at this
                    // creature changes nothing.
                    if (noti.miss) return;
                    if (noti.pTarget == _Creature)
                    {
                        // A live creature goes to HIT with CHARGEIDLE as its argument. One whose
                        // Live() reports DIE goes straight to DIE.
                        if (noti.pTarget.Live() == GlobalDefines.eCreatureState.LIVE)
                        {
                            noti.pTarget.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.HIT, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
                        }
                        else
                        {
                            noti.pTarget.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.DIE);
                        }
                    }
                }
                break;
            case eType.ProjectileHited:
                {
                    Msg.ProjectileHited noti = (Msg.ProjectileHited)msg;

                    // A projectile hit names a list of targets, and the null check covers messages
                    // that carry none. DicMisss is then indexed by this creature, and a recorded
                    // miss returns without a state change.
                    if (noti.Target != null && noti.Target.Contains(_Creature))
                    {
                        if (noti.DicMisss[_Creature]) return;

                        if (_Creature.Live() == GlobalDefines.eCreatureState.LIVE)
                        {
                            _Creature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.HIT, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
                        }
                        else
                        {
                            _Creature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.DIE);
                        }
                    }
                }
                break;
            case eType.GrabThrow:
                {
                    var noti = msg as Msg.GrabThrow;

                    if (noti.target != _Creature)
                        break;

                    // A gridIndex of -1 is skipped, which leaves both the creature and its slot
                    // unchanged.
                    if (noti.gridIndex == -1)
                        break;

                    MoveGrab(noti.time, noti.gridIndex);
                }
                break;
            case eType.GrabWeaponMoveThrow:
                {
                    var noti = msg as Msg.GrabWeaponMoveThrow;

                    if (noti.target != _Creature)
                        break;

                    Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.GRABBED, noti.owner, GlobalDefines.eFSM_Creature_State.CHARGEIDLE, noti);
                }
                break;
            case eType.ShowCreatureWait:
                {
                    var noti = msg as Msg.ShowCreatureWait;

                    if (noti.creature != _Creature)
                        break;

                    // WAIT is entered only when the animator has a wait clip. Without one the
                    // creature stays in this state.
                    if(_Creature.Animator.GetClip(GlobalDefines.eAndroidAnimationType.wait) != null)
                        _Creature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.WAIT, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
                }
                break;
        }
    }

    /// <summary>
    /// Moves this creature to the grid slot given by gridIndex. Monsters use the monster line and
    /// spawn tables, and other creatures use the character ones. LineSpot is one-based, hence
    /// LineSpot - 1 for the old slot. The old slot is emptied before the new one is filled, so a
    /// gridIndex naming the same slot still leaves it holding this creature. Slot bookkeeping
    /// changes at once, and only the visible position is tweened over endTime seconds.
    /// </summary>
    private void MoveGrab(float endTime,int gridIndex)
    {
        Transform target = null;
        LineData fromData = null;
        if (_Creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            fromData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_Creature.LineSpot - 1);
            target = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(gridIndex);
        }
        else
        {
            fromData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_Creature.LineSpot - 1);
            target = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(gridIndex);
        }

        fromData.LineCreature = null;

        LineData data = target.GetComponent<LineData>();

        _Creature.LineSpot = data.LineSlot;
        data.LineCreature = _Creature;

        LeanTween.move(gameObject, target, endTime);
    }

    /// <summary>
    /// With a delay of zero or less it changes to SPOTMOVE as soon as it starts. Otherwise it waits
    /// that many seconds first, unless Exit's StopAllCoroutines cancels it.
    /// </summary>
    IEnumerator coDelayMove(float delay, Msg.Base msg)
    {
        if(delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }

        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SPOTMOVE, msg);
    }
}
