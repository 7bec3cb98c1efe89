/*
 * Battle-round state that hands out attack entries one at a time. Enter subscribes to HP and
 * attack-target packets. If this object still holds an attack-target packet with entries left,
 * Enter shows a counter or assist marker on the attacker and continues with coNewAttack. Otherwise
 * it reports the end of the current action directing and clears that record. coNewAttack waits for
 * the map camera, takes the first entry, sets up the acting creature, and then moves to the
 * character turn, enemy turn or RoundEnding, or handles a Wait entry locally. A RoundEnded event
 * also leads to RoundEnding.
 */
using LO_ClientNetwork;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EventSystem;
using EventSystem.Msg;
using GlobalDefines;
using UnityEngine;

public class BattleState_Battle : FSMState<eFSM_BattleRound_State> 
{
    /// <summary>
    /// The creature acting for the entry being handled; it is set by the attack-target handler and
    /// coNewAttack, and WaitEnd reads it.
    /// </summary>
    Creature turnCreature;
    /// <summary>
    /// Packet whose AttackTargetList coNewAttack consumes from the front; entries still in it are
    /// picked up the next time Enter runs.
    /// </summary>
    S2C_ATTACK_TARGET _s2c_Attack_Target;
    S2C_CHANGE_WAVE_BEGIN nextWave;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);


        // Both subscriptions are released together by StopListening(this) in Exit.
        EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.PacketPCondition.PACKET_P_HP, HandlerPacketHP);

        EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.PacketPCondition.PACKET_P_ATTACK_TARGET, HandlerPacketAttackTarget);


        

        // Example: a packet arrives with three entries and coNewAttack removes the first; on
        // re-entry two remain, so entry index 0 is now the original second one.
        if (_s2c_Attack_Target != null && _s2c_Attack_Target.AttackTargetList.Count > 0)
        {
            AttackTargetInfo attackInfo = _s2c_Attack_Target.AttackTargetList[0];

            Handler.Broadcast(new BattleMapCameraInit(0.5f));
            

            var attacker = MonoSingleton<BattleManager>.Instance.GetCreature(_s2c_Attack_Target.AttackTargetList[0].AttackerAid);

            var targetList = MonoSingleton<BattleManager>.Instance.GetCreature(_s2c_Attack_Target.AttackTargetList[0].TargetAidList);

            if (attacker != null && targetList != null && targetList.Count > 0)
            {
                // A first special-skill entry of type 2 selects the counter marker; anything else
                // gets the assist marker and a log line.
                if (attackInfo.SsInfoList.Count > 0 && attackInfo.SsInfoList[0].Type == 2)
                {
                    var attacktTransform = attacker.GetSpecialTransform(eCreatureSpecialPositionType._Breast);
                    var counter =
                        NGUITools.AddChildRoot(
                            SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleCounter"))
                            .GetComponent<UICreatureSprite>();
                    counter.SetUI(attacktTransform);

                 
                }
                else
                {
                    var attacktTransform = attacker.GetSpecialTransform(eCreatureSpecialPositionType._Breast);
                    var assist = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleAssist")).GetComponent<UICreatureSprite>();
                    assist.SetUI(attacktTransform);
                    Handler.Broadcast(new BattleLogText(Localization.Format("643", attacker.GetName())));
                    // An entry without special-skill info gets one of type 200, so the list handed
                    // on is never empty and its first type matches neither the type 1 nor the type
                    // 2 checks in the character turn.
                    if (attackInfo.SsInfoList.Count == 0)
                    {
                        var spInfo = new SpecialSkillInfo();
                        spInfo.Type = 200;
                        attackInfo.SsInfoList.Add(spInfo);
                    }
                }

                // coNewAttack removes this same entry from the shared list before acting on it.
                StartCoroutine(coNewAttack(_s2c_Attack_Target));

            }
            else
            {
                // With no resolvable attacker or targets, the directing phase ends for the
                // creature recorded by the attack-target handler, and the record is cleared so
                // that a later broadcast cannot report it again.
                Handler.Broadcast(new ActionDirectingFinish(MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature, MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid));
                MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = null;
                MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = 0;
            }
        }
        else
        {
                Handler.Broadcast(new ActionDirectingFinish(MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature, MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid));
                MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = null;
                MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = 0;
        }
    }

    /// <summary>
    /// Passes the change-round packet to RoundEnding, whose Enter starts the grid-position line
    /// check from its GridPosList.
    /// </summary>
    private void HandlerPacketChangeRound(LO_ClientNetwork.IPacketHandler obj)
    {
        Handler.Broadcast(new BattleMapCameraInit(0.5f));
        S2C_CHANGE_ROUND s2c_ChangeRound = obj as S2C_CHANGE_ROUND;
        Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, s2c_ChangeRound);

    }

    private void HandlerPacketAttackTarget(LO_ClientNetwork.IPacketHandler obj)
    {
        Handler.Broadcast(new BattleMapCameraInit(0.5f));
        S2C_ATTACK_TARGET s2c_AttackTarget = obj as S2C_ATTACK_TARGET;
        var list = MonoSingleton<BattleManager>.Instance.ListCreature;
        // Only the first entry's attacker is looked up. If its aid is not in the list,
        // turnCreature is null and the recorded aid becomes 0.
        turnCreature = list.Find(c => c.GetAid() == s2c_AttackTarget.AttackTargetList[0].AttackerAid);

        List<ulong> targetAidList = new List<ulong>();
        foreach (var target in s2c_AttackTarget.AttackTargetList[0].TargetAidList)
        {
            if(!targetAidList.Contains(target))
                targetAidList.Add(target);

        }

        // Records the attacker so that the later ActionDirectingFinish broadcasts in Enter and
        // WaitEnd can name it.
        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = turnCreature;
        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = turnCreature != null ? turnCreature.GetAid() : 0;

        StartCoroutine(coNewAttack(s2c_AttackTarget));
    }

    /// <summary>
    /// Handles exactly one entry of res per call. When that creature's turn state returns to
    /// Battle, Enter runs again and handles the next entry.
    /// </summary>
    IEnumerator coNewAttack(S2C_ATTACK_TARGET res)
    {
        float time = 0f;
        while (true)
        {
            // Holds the attack until MapCameraControl reports that its camera has ended, because
            // the callers have just broadcast a camera reset.
            var cameraStop = MonoSingleton<MapCameraControl>.Instance.IsMapCameraEnd();
            if (cameraStop) break;

            yield return null;
        }

        Handler.Broadcast(new BattleMapCameraStart(true));
        _s2c_Attack_Target = res;
        AttackTargetInfo attackInfo = _s2c_Attack_Target.AttackTargetList[0];

        // Removing the entry from the shared packet is what makes the re-entry in Enter advance to
        // the next one.
        _s2c_Attack_Target.AttackTargetList.RemoveAt(0);


        var listCreature = MonoSingleton<BattleManager>.Instance.ListCreature;
        turnCreature = listCreature.Find(c => c.GetAid() == attackInfo.AttackerAid);


        // If the creature list holds no Enemy, or the attacker cannot be found, the round ends
        // instead.
        if (listCreature.OfType<Enemy>().ToList().Count > 0 && turnCreature != null)
        {
            var anim = turnCreature.GetSkillAnim(attackInfo.AttackerSkillKeyString, attackInfo.TargetAidList);
            turnCreature.ReadySkill = anim;
            turnCreature.ReadySkillTable = SingleTon<DataManager>.Instance.GetTableSkill(attackInfo.AttackerSkillKeyString);
            turnCreature.ActionType = GlobalDefines.eActionType.TARGETATTACk;


            // The "Move" key turns the action into a move. The destination is the spawn transform
            // indexed by the first special info's Value, using the character or the monster table
            // by creature type.
            if (attackInfo.AttackerSkillKeyString.Equals("Move"))
            {
                turnCreature.ActionType = GlobalDefines.eActionType.TARGETMOVE;

                if (attackInfo.SsInfoList.Count > 0)
                {
                    var ss = attackInfo.SsInfoList[0];

                    if (turnCreature.CreatureType == eCreatureType.CHARACTER)
                    {
                        turnCreature.MoveTarget = MonoSingleton<StageMapData>.Instance.GetSwapnTransform((int)ss.Value);
                    }
                    else if (turnCreature.CreatureType == eCreatureType.MONSTER)
                    {
                        turnCreature.MoveTarget =
                            MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform((int)ss.Value);
                    }

                    Handler.Broadcast(new BattleLogText(Localization.Format("648", turnCreature.GetName(), (int)ss.Value)));
                }
            }

            turnCreature.TargetAidList = attackInfo.TargetAidList;
            // A "Wait" entry changes no round state. It costs MOVE_POINT of turn value, which
            // feeds the ACTIVE_ROUND check in BattleRoundEndChecker. When the creature has no wait
            // clip, WaitEnd runs after 1 second, and CancelInvoke keeps only one such call
            // pending.
            if (attackInfo.AttackerSkillKeyString.Equals("Wait"))
            {
                Handler.Broadcast(new ShowCreatureWait(turnCreature));

                if (turnCreature.Animator.GetClip(eAndroidAnimationType.wait) == null)
                {
                    CancelInvoke("WaitEnd");
                    Invoke("WaitEnd", 1f);
                }

                turnCreature.CurrentTurnValue -= GlobalDefines.Const.MOVE_POINT;
                Handler.Broadcast(new BattleLogText(Localization.Format("647", turnCreature.GetName())));
            }
            else if (turnCreature != null)
            {
                // The creature, the entry and the whole packet become param1 to param3 of the turn
                // state's Enter.
                if (turnCreature.CreatureType == eCreatureType.CHARACTER || turnCreature.CreatureType == eCreatureType.SUMMON)
                {
                    Fsm.ChangeState(eFSM_BattleRound_State.RoundCharacterTurn, turnCreature, attackInfo, res);
                }
                else if (turnCreature.CreatureType == eCreatureType.MONSTER)
                {
                    Fsm.ChangeState(eFSM_BattleRound_State.RoundEnemyTurn, turnCreature, attackInfo, res);
                }
            }
            if (turnCreature == null)
            {
                Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, null);
            }
        }
        else
        {
            Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, null);
        }
    }

    private void HandlerPacketHP(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_HP s2c_HP = obj as S2C_HP;
        // HP results with DamageType 2 are not added to the battle manager's target results.
        if(s2c_HP.DamageType != 2)
        {
            MonoSingleton<BattleManager>.Instance.AddTargetResult(s2c_HP);
        }
    }

    /// <summary>
    /// Ends a Wait action. It spawns buff effects for the creature, reports that creature's action
    /// end with 0, then closes directing for the recorded creature and clears the record.
    /// </summary>
    void WaitEnd()
    {
        if (turnCreature != null)
        {
            MonoSingleton<BattleManager>.Instance.SpwanBuffect(turnCreature.GetAid());
            turnCreature.IsChangeTransform = false;
        }

        Handler.Broadcast(new RoundActionEndCreateure(turnCreature, 0));
        Handler.Broadcast(new ActionDirectingFinish(MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature, MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid));
        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = null;
        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = 0;
    }

    public override void Exit()
    {
        base.Exit();
        // Stopping coroutines keeps a pending coNewAttack from changing state after this state has
        // been left.
        StopAllCoroutines();

        EventManager.StopListening(this);
    }



    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.RoundEnded:
                // Passing no packet makes RoundEnding skip both its wave-change branch and its
                // line-check branch.
                Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, null);
                break;
        }
    }
}
