/*
 * Plays one enemy action in a battle round from server data. param1 is the acting creature, param2
 * its AttackTargetInfo, and param3 the S2C_ATTACK_TARGET response. For a targeted attack,
 * SkillAttack either plays the skill at once or, when entries of Type 1 exist, first sends
 * defenders jumping and attacks once JumpMoveEnd finds them all idle. Other actions move the
 * monster and wait until it plays an idle animation. Both paths return the round machine to Battle
 * and show the monster's info again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

// 전투 라운드 상태 - 몬스터(적) 턴 순서
public class BattleState_RoundEnemyTurn : FSMState<GlobalDefines.eFSM_BattleRound_State>
{
    /// <summary>
    /// The turn inputs are cached by Enter and read later by SkillAttack, the coroutines and
    /// OnEvent.
    /// </summary>
    private Creature _Monster;
    private List<Creature> _Target;

    private GlobalDefines.eActionType actionType;

    private LO_ClientNetwork.AttackTargetInfo _attackTargetInfo;
    private LO_ClientNetwork.S2C_ATTACK_TARGET _res;

    /// <summary>
    /// Creatures sent jumping by SkillAttack; cleared on every Enter.
    /// </summary>
    private List<Creature> _listDefenceCreature = new List<Creature>();

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        List<Creature> listCreature = MonoSingleton<BattleManager>.Instance.ListCreature;
        foreach (Creature creature in listCreature)
        {
            if (creature == null)
            {
                continue;
            }

            // Puts each creature in the state matching its current idle animation; other idle
            // types are left as they are.
            if (creature.CurIdle == GlobalDefines.eAndroidAnimationType.idle01)
            {
                creature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
            }

            else if (creature.CurIdle == GlobalDefines.eAndroidAnimationType.skill2_loop)
            {
                creature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
            }
        }

        _listDefenceCreature.Clear();

        // param1 must be a Creature, since its ActionType is read right away.
        _Monster = param1 as Creature;
        _attackTargetInfo = param2 as LO_ClientNetwork.AttackTargetInfo;
        // A hard cast: param3 must be null or an S2C_ATTACK_TARGET.
        _res = (LO_ClientNetwork.S2C_ATTACK_TARGET) param3;

        actionType = _Monster.ActionType;
        // GrabThrow uses FirstRegListner, unlike JumpMoveEnd; OnEvent writes gridIndex into that
        // message.
        EventSystem.Handler.FirstRegListner(this, EventSystem.eType.GrabThrow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.JumpMoveEnd);


        // Enemy Skill Action
        if (actionType == GlobalDefines.eActionType.TARGETATTACk)
        {
            _Target = MonoSingleton<BattleManager>.Instance.GetTarget(_Monster.TargetAidList);

            // 범위스킬시 중앙 타겟GridIndex
            _Monster.CenterTargetGrid = -1;
            if (_attackTargetInfo != null && _attackTargetInfo.TargetGridList.Count > 0 && _res != null)
            {
                // Stays -1 without grid targets or a response; otherwise it is the server's
                // TargetGridPos.
                _Monster.CenterTargetGrid = _res.TargetGridPos;
            }

            // 멀티타겟 (목표 오브젝트 위치 기억)
            _Monster.MultiTargetEnemy.Clear();
            if (_Target != null && _Target.Count > 0)
            {
                // A new list, so later changes to _Target do not alter it. The monster and each
                // target are added to the battle camera.
                _Monster.MultiTargetEnemy = _Target.Select(s => s).ToList();
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraAddCreature(_Monster));
                foreach (Creature nCreature in _Monster.MultiTargetEnemy)
                {
                    if (nCreature != null)
                    {
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraAddCreature(nCreature));
                    }
                }
            }

            SkillAttack();
        }
        else
        {
            _Monster.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.MOVE);
            StartCoroutine(coCharacterCheck());
        }

        // The log line needs a first entry of Type 2 and at least one target in MultiTargetEnemy.
        if (_attackTargetInfo != null && _attackTargetInfo.SsInfoList.Count > 0 && _attackTargetInfo.SsInfoList[0].Type == 2 && _Monster.MultiTargetEnemy.Count > 0)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("644", _Monster.GetName(), _Monster.MultiTargetEnemy[0].GetName())));
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.HideCreatureInfo(_Monster, true));

    }


    private void SkillAttack()
    {
        // Entries pair with TargetAidList by index: with 3 entries and 2 target ids, the third
        // entry is skipped.
        if (_attackTargetInfo.SsInfoList.Count > 0 && _attackTargetInfo.SsInfoList.Find(ss => ss.Type == 1) != null)
        {
            for (int i = 0; i < _attackTargetInfo.SsInfoList.Count; i++)
            {
                LO_ClientNetwork.SpecialSkillInfo ssInfo = _attackTargetInfo.SsInfoList[i];
                if (ssInfo.Type == 1 && _attackTargetInfo.TargetAidList.Count > i)
					{
					
                    Creature defenceCreature = MonoSingleton<BattleManager>.Instance.GetCreature(_attackTargetInfo.TargetAidList[i]);
                    Creature targetCreature = MonoSingleton<BattleManager>.Instance.GetCreature(ssInfo.TargetAID);
                    // The defender jumps toward the creature named by ssInfo.TargetAID. The attack
                    // waits for JumpMoveEnd.
                    defenceCreature.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.JUMPMOVE, targetCreature, null, _attackTargetInfo);
                    _listDefenceCreature.Add(defenceCreature);
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("642", defenceCreature.GetName(), targetCreature.GetName())));
                    if (defenceCreature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
                    {
                        (defenceCreature as Character).PC.OnBattleCutin(CUT_IN_CONDITION.ON_GUARD, "0");
                    }
                }
            }
        }
        else
        {
            // IsNotRemove is passed boxed, or null when there is no response.
            _Monster.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SKILLATTACK, _Monster.CenterTargetGrid, _res == null ? null : (object) _res.IsNotRemove, _attackTargetInfo);
            StartCoroutine(coCharacterTurnCheck());
        }
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }

    private IEnumerator coCharacterTurnCheck()
    {
        while (true)
        {
            // Polls once per frame until BattleManager reports no directing.
            if (MonoSingleton<BattleManager>.Instance.IsDirecting())
            {
                yield return null;
            }
            else
            {
                break;
            }
        }

        // Summons and turn info are handled only after directing ends, then the round returns to
        // Battle.
        MonoSingleton<BattleManager>.Instance.GenerateSummon();
        MonoSingleton<BattleManager>.Instance.TurnInfoCheck();

        Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.Battle);
       
        EventSystem.Handler.Broadcast(new EventSystem.Msg.HideCreatureInfo(_Monster, false));
    }

    private IEnumerator coCharacterCheck()
    {
        // Gives the MOVE state a frame to leave idle before polling begins.
        yield return null;
        while (true)
        {
            if (_Monster.Animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.idle01 ||
                _Monster.Animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.idle02)
            {
                break;
            }
            yield return null;
        }
        // ActionType is reset to NONE only on this non-targeted path.
        _Monster.ActionType = GlobalDefines.eActionType.NONE;
        Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.Battle);

		EventSystem.Handler.Broadcast(new EventSystem.Msg.HideCreatureInfo(_Monster, false));
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.GrabThrow:
                EventSystem.Msg.GrabThrow grabThrow = msg as EventSystem.Msg.GrabThrow;
                if (_attackTargetInfo.SsInfoList.Count > 0)
                {
                    // A Type 0 entry for the thrown target supplies the landing grid: Value 4
                    // gives gridIndex 4.
                    var ss = _attackTargetInfo.SsInfoList.Find(s => s.TargetAID == grabThrow.target.GetAid());
                    if (ss != null && ss.Type == 0)
                    {
                        grabThrow.gridIndex = (int) ss.Value;
                    }
				}
                break;
			case EventSystem.eType.JumpMoveEnd:
				EventSystem.Msg.JumpMoveEnd jmEnd = msg as EventSystem.Msg.JumpMoveEnd;
				// Returns while any defender is neither playing nor about to play idle01 or
				// idle02. The attack starts on the first JumpMoveEnd after all defenders are idle.
				if (_listDefenceCreature.Find(l => !l.Animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.idle01) && 
															               !l.Animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.idle02) &&
															               !l.Animator.IsNextPlay(GlobalDefines.eAndroidAnimationType.idle01) &&
															               !l.Animator.IsNextPlay(GlobalDefines.eAndroidAnimationType.idle02)) != null)
				{
					return;
				}

				_Monster.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SKILLATTACK, _Monster.CenterTargetGrid, _res.IsNotRemove, _attackTargetInfo);
				StartCoroutine(coCharacterTurnCheck());
				break;
		}
    }
}
