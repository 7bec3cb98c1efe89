/*
 * Runs one creature's skill turn as a state of its finite-state machine. Enter reads the center
 * grid, a keep-creature flag and the server's attack info. It gathers targets from the creature's
 * MultiTarget lines and MultiTargetEnemy list, sets their hit counts from the animator, and starts
 * exactly one coroutine path. Own-side or missing targets lead to BuffSkill or DelaySkill; enemy
 * targets lead to Attack, DelaySkill, or LineMoveAttack when the caster must first jump into the
 * target's row. Every path waits for its animation or projectiles, runs LateDamage to apply queued
 * damage, then switches to IDLE. Move timings arrive as broadcast events handled in OnEvent, and
 * Exit stops coroutines and tweens and broadcasts the end of the round action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreatureState_SkillAttack : FSMState<GlobalDefines.eFSM_Creature_State>
{
    /// <summary>
    /// The Creature component on this object, fetched in Enter; every coroutine animates and moves
    /// it.
    /// </summary>
    private Creature creature;
    /// <summary>
    /// First chosen target. It decides whether the skill aims at the other side, which row a line
    /// jump goes to and which log message is shown.
    /// </summary>
    private Creature target;
    private Coroutine _coMove = null;

    /// <summary>
    /// Destination slot picked by the forward row-jump coroutines. The MoveBackk coroutines read it
    /// again to return the pushed-aside occupant, so they rely on a forward jump having run first
    /// in the same turn.
    /// </summary>
    private LineData lineData = null;
    /// <summary>
    /// When true, MoveToBack keeps the current facing instead of flipping the scale toward its move
    /// direction.
    /// </summary>
    private bool lineMove = false;
    /// <summary>
    /// Creature standing in the destination slot that is pushed aside while the caster jumps in.
    /// OnEvent compares JumpMove senders against it to take its own move time.
    /// </summary>
    private Creature lineIsPc = null;
    /// <summary>
    /// Durations from JumpMove events. Zero means no event has arrived yet; each row-jump coroutine
    /// resets both to 0 and then waits while JumpMoveTime stays 0.
    /// </summary>
    private float JumpLineMoveTime = 0.0f;
    private float JumpMoveTime = 0.0f;
    /// <summary>
    /// Byte from Enter's second parameter, passed unchanged in the RoundActionEndCreateure
    /// broadcast on Exit; 0 when the parameter is null.
    /// </summary>
    private byte _isNotRemoveCreature = 0;

    /// <summary>
    /// Start and end of a straight move, read by IsCollision. The return moves copy the old start
    /// into _targetPos and the current position into _myStartPos, so going back reuses the same
    /// check.
    /// </summary>
    private Vector3 _myStartPos = new Vector3();
    private Vector3 _targetPos = new Vector3();

    private bool shotRange = true;
    /// <summary>
    /// Every target whose hit count Enter set, line occupants first and then enemies from
    /// MultiTargetEnemy.
    /// </summary>
    private List<Creature> _target = new List<Creature>();

    /// <summary>
    /// Zero-based grid index of an area skill's center, or -1 when there is none; dividing by 3
    /// gives its row.
    /// </summary>
    private int _CenterTargetGrid = 0;
    /// <summary>
    /// Server description of this attack from Enter's third parameter, null when absent. A Type 3
    /// entry in its SsInfoList routes the turn to DelaySkill.
    /// </summary>
    private LO_ClientNetwork.AttackTargetInfo _attackTargetInfo;


    /// <summary>
    /// Entry point of the state. param1 must be a boxed int grid index, param2 a boxed byte and
    /// param3 an AttackTargetInfo, or null for each. The routing below always ends in one started
    /// coroutine, and that coroutine leaves the state by changing to IDLE.
    /// </summary>
    public override void Enter(object param1, object param2, object param3) // gridIndex, isNotRemoveCreature, targetInfo
    {
        base.Enter(param1, param2, param3);

        // Only these three events are registered on entry; JumpMove is registered later by
        // LineMoveAttack, so only line-move attacks receive jump timings.
        EventSystem.Handler.RegListner(this, EventSystem.eType.ChargeAttackStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ChargeIdleChange);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SummonLineMove);
        // Per-turn fields are reset here so values from an earlier entry of this state don't carry
        // into this turn.
        _isNotRemoveCreature = 0;

        if (param2 != null)
        {
            // Unboxing must match the exact boxed type: a boxed int here would throw
            // InvalidCastException, and so would anything but a boxed int for param1.
            _isNotRemoveCreature = (byte)param2;
        }
        lineIsPc = null;
        JumpMoveTime = 0.0f;
        _target.Clear();
        target = null;

        creature = GetComponent<Creature>();

        // The caster idles first; the chosen coroutine switches to the skill or move animation
        // when it is ready.
        creature.PlayAnimation(creature.CurIdle, true);

        if (param1 != null)
        {
            _CenterTargetGrid = (int)param1;
        }
        else
        {
            _CenterTargetGrid = -1;
        }

        if (param3 != null)
        {
            _attackTargetInfo = (LO_ClientNetwork.AttackTargetInfo) param3;
            // When the server names the skill, ReadySkillTable is replaced by the table row for
            // that key, so later cut-ins and log text use the server's skill.
            creature.ReadySkillTable = DataManager.Instance.GetTableSkill(_attackTargetInfo.AttackerSkillKeyString);
        }
        else
        {
            _attackTargetInfo = null;
        }

        // newskill
        creature.MultiTarget.Clear();
        // Target preference: the occupant of the first MultiTarget line, else the first
        // MultiTargetEnemy entry; target stays null when both are empty, which sends Enter down
        // the own-side branch.
        if (creature.MultiTarget.Count > 0)
        {
            target = creature.MultiTarget[0].LineCreature;
        }
        else if(creature.MultiTargetEnemy != null)
        {
            if(creature.MultiTargetEnemy.Count > 0)
                target = creature.MultiTargetEnemy[0];
        }


        // Hit count comes from throw events in the current animation. When it is 0, it falls back
        // to ThrowCount, and for enemies then to MeleeAttackCount. For example, EventThrowCount 0
        // and ThrowCount 3 give hitCount 3. LateDamage later sets these counts back to 0.
        var hitCount = creature.Animator.EventThrowCount();

        foreach (var multiTargetData in creature.MultiTarget)
        {
            if (multiTargetData.LineCreature != null)
            {
                //임시
                multiTargetData.LineCreature.hitCount = hitCount;
                // Line occupants fall back only to ThrowCount, never to the melee count, so a
                // melee-only animation leaves them at 0.
                if (multiTargetData.LineCreature.hitCount == 0)
                {
                    multiTargetData.LineCreature.hitCount = creature.Animator.ThrowCount();
                }
                _target.Add(multiTargetData.LineCreature);
            }
        }

        if (creature.MultiTargetEnemy != null)
        {
            foreach (var multiTargetData in creature.MultiTargetEnemy)
            {
                // Null entries are skipped, and so is the whole list when the caster has no
                // animator, because every fallback reads the animator.
                if (multiTargetData != null && creature.Animator != null)
                {
                    //임시
                    multiTargetData.hitCount = hitCount;
                    if (multiTargetData.hitCount == 0)
                    {
                        multiTargetData.hitCount = creature.Animator.ThrowCount();
                    }

                    if (multiTargetData.hitCount == 0)
                    {
                        multiTargetData.hitCount = creature.Animator.MeleeAttackCount();
                    }
                    _target.Add(multiTargetData);
                }
            }
        }

        // 타겟이 잇으면
        if (target != null && target.CreatureType != creature.CreatureType)
        {
            // Records the straight path from caster to target that IsCollision measures against.
            _myStartPos = this.transform.position;

            _targetPos = target.transform.position;
        }

        // 자기쪽 타겟이면 스킬데미지텍스트만 띄우기
        else
        {
            // Also taken when target is null. A Type 3 entry in the server info means a delayed
            // projectile skill. Otherwise the buff check runs at once and BuffSkill plays the
            // animation. The return skips all enemy-side routing below.
            if (_attackTargetInfo == null || _attackTargetInfo.SsInfoList.Count == 0 || _attackTargetInfo.SsInfoList.Find(ss => ss.Type == 3) == null)
            {
                ApplyBuffChect();
                StartCoroutine(BuffSkill());
            }
            else
            {
                StartCoroutine(DelaySkill());
            }

            return;
        }

        bool isEventEntry = false;
        // True when the ready skill's animation carries an EventMoveMotionStart event, meaning the
        // clip itself moves the caster; such skills never take the row jump.
        if (creature.Animator != null)
        {
            isEventEntry = (creature.Animator.GetEventCount(creature.ReadySkill, "EventMoveMotionStart") > 0) ? true : false;
        }

        // 다른 라인일때 변수체크를 통한 라인 체인지 스킬
        if (_attackTargetInfo == null || _attackTargetInfo.SsInfoList.Count == 0 || _attackTargetInfo.SsInfoList.Find(ss => ss.Type == 3) == null)
        {
            // 소환수
            if (creature.CreatureType == GlobalDefines.eCreatureType.SUMMON)
            {
                // Summons always attack in place; their repositioning arrives through
                // SummonLineMove events instead.
                StartCoroutine(Attack());
            }

            // 몬스터, 캐릭터
            else
            {
                // newskill

                // 현재 타겟과 시전자의 위치가 다를경우
                if ((target.LineSpot - 1) / 3 != (creature.LineSpot - 1) / 3 && isEventEntry == false)
                {
                    // 광역 중심타겟이 있을경우 그 라인으로 간다.
                    if (_CenterTargetGrid == -1 || _CenterTargetGrid / 3 != (creature.LineSpot - 1) / 3)
                    {
                        // LineSpot is 1-based, so (LineSpot - 1) / 3 is the row: slots 1–3 are row
                        // 0 and 4–6 row 1. For example, target LineSpot 5 (row 1) and caster
                        // LineSpot 2 (row 0) differ. With no center grid the caster jumps rows;
                        // with center grid 1 (row 0, the caster's row) it attacks in place.
                        StartCoroutine(LineMoveAttack());
                    }
                    else
                    {
                        StartCoroutine(Attack());
                    }
                }
                else
                {
                    StartCoroutine(Attack());
                }
            }
        }
        else
        {
            // A Type 3 server entry overrides all movement, even against enemies on another row.
            StartCoroutine(DelaySkill());
        }
    }

    /// <summary>
    /// Stops every coroutine and LeanTween on this object, so no jump, tween or wait loop outlives
    /// the state. The round-action broadcast is skipped outside play mode.
    /// </summary>
    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();
        LeanTween.cancel(gameObject);

        if (Application.isPlaying)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundActionEndCreateure(creature, _isNotRemoveCreature));
        }
    }

    /// <summary>
    /// Each case compares the message's creature with this caster, so the same broadcasts sent for
    /// other creatures are ignored.
    /// </summary>
    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.ChargeAttackStarted:
                {
                    var chargeMsg = msg as EventSystem.Msg.ChargeAttackStarted;
                    if (chargeMsg.pCreature == creature)
                    {
                        // Tweens toward the target for an approach, or back to the stored start
                        // when moveBack is set.
                        MoveAttackToEnemy(chargeMsg.moveTime, chargeMsg.range, chargeMsg.moveBack);
                    }
                }
                break;
            case EventSystem.eType.SummonLineMove:
                {
                    var chargeMsg = msg as EventSystem.Msg.SummonLineMove;
                    if (chargeMsg != null && chargeMsg.pCreature == creature)
                    {
                        // Same pattern as the charge move, but toward a line slot.
                        MoveSummonLine(chargeMsg.moveLine, chargeMsg.moveTime, chargeMsg.moveBack);
                    }

                }
                break;
            case EventSystem.eType.ChargeIdleChange:
                {
                    var ChargeMsg = msg as EventSystem.Msg.ChargeIdleChange;
                    // A charge skill that restarts its charge hands the creature to the CHARGEIDLE
                    // state instead of finishing here.
                    if (ChargeMsg.creature == creature)
                    {
                        // Idle
                        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
                    }
                }
                break;

            case EventSystem.eType.JumpMove:
                {
                    var jumpMsg = msg as EventSystem.Msg.JumpMove;
                    if (jumpMsg.pCreature == creature)
                    {
                        // A JumpMove from the caster sets its jump time and releases the wait
                        // loops in the row-jump coroutines; one from the pushed-aside occupant
                        // sets that creature's slide time.
                        JumpMoveTime = jumpMsg.moveTime;
                    }
                    else
                    {
                        if (jumpMsg.pCreature == lineIsPc)
                        {
                            JumpLineMoveTime = jumpMsg.moveTime;
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves the caster to another slot: it clears the current slot's LineCreature (found from
    /// LineSpot - 1), registers the caster at the slot for zero-based gridIndex, and tweens there
    /// over endTime. Monsters use the monster slot tables; all others use the character tables.
    /// </summary>
    void MoveGrab(float endTime, int gridIndex)
    {
        Transform swapn = null;

        LineData moveLine = null;

        // 몬스터와 캐릭터의 라인 변경

        if (creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            moveLine = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot - 1);
            swapn = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(gridIndex);
        }
        else
        {
            moveLine = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot - 1);
            swapn = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(gridIndex);
        }

        // 캐릭터(몬스터) 라인 클리어
        moveLine.LineCreature = null;

        LineData line = swapn.GetComponent<LineData>();
        // LineSpot takes the new slot's LineSlot so later row arithmetic uses the new position.
        creature.LineSpot = line.LineSlot;
        line.LineCreature = creature;

        LeanTween.move(this.gameObject, swapn, endTime);

    }

    /// <summary>
    /// Reports arrival for a straight move: true when the caster has gone farther from _myStartPos
    /// than the target lies, or is within 1 unit of _targetPos. Example: start (0,0), target
    /// (10,0), caster at (9.5,0): 9.5 is not past 10, but the distance to target is 0.5 &lt; 1, so
    /// true.
    /// </summary>
    bool IsCollision()
    {
        float myDistance = Mathf.Abs((this.transform.position - _myStartPos).magnitude);
        float cretDistance = Mathf.Abs((_targetPos - _myStartPos).magnitude);

        if (myDistance > cretDistance)
        {
            return true;
        }

        float tmpDistance = Mathf.Abs((creature.transform.position - _targetPos).magnitude);
        float range = 1.0f;

        if (tmpDistance < range)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Launches the delayed skill's projectiles after the character cut-in checks. The passed
    /// effectName and attackType are replaced by the animation's EventDelaySkillBullet string and
    /// the skill table's MultiAttackType. Nothing is thrown when the table row is missing or the
    /// string is empty. It reads _attackTargetInfo without a null check; Enter only reaches
    /// DelaySkill when that info is set.
    /// </summary>
    void PlayBullet(string effectName, GlobalDefines.eCreatureSpecialPositionType posType, bool isDamage, Multi_Attack_Type attackType = Multi_Attack_Type.MULTIPLE)
    {
        // 캐릭터가 스킬을 사용할 때 성공하는 경우에는 Delay 중에만 컷인 가능
        if (creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            Character curCharacter = creature as Character;

            // USE_SKILL 관련 컷인을 쓰지 않는 경우에만
            if (curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.USE_SKILL, creature.ReadySkillTable.Key) == null)
            {
                List<LO_ClientNetwork.S2C_HP> listTargetInfo = MonoSingleton<BattleManager>.Instance.GetTargetFromAidDamage(creature);

                if (listTargetInfo.Find(p => p.Damage != 0) != null) // 유효타가 있는 경우
                {
                    // SKILL_SUCCESS 관련 컷인을 쓰지 않고, 일반 공격이 필살기61또는 일반 공격62인 경우에만
                    if (curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.SKILL_SUCCESS, creature.ReadySkillTable.Key) == null)
                    {
                        if (listTargetInfo.Find(p => p.IsCri == 1) != null)
                        {
                            curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.SKILL_CRITICAL, creature.ReadySkillTable.Key);
                        }
                    }
                }
            }
        }
		

        Table_Skill tb = DataManager.Instance.GetTableSkill(_attackTargetInfo.AttackerSkillKeyString);
        effectName = creature.Animator.GetEventString(creature.GetSkillAnim(_attackTargetInfo.AttackerSkillKeyString, null), "EventDelaySkillBullet");
        if (tb != null && string.IsNullOrEmpty(effectName) == false)
        {
            attackType = (Multi_Attack_Type)tb.MultiAttackType;

            switch (attackType)
            {
                case Multi_Attack_Type.MULTIPLE:
                    {
                        // Each projectile is thrown and then stopped and placed 50 units above the
                        // camera reference height over its target, then re-initialized, so it
                        // falls onto the target instead of flying from the caster. Line
                        // projectiles take the line's x and z; enemy projectiles take only the
                        // enemy's x and keep the camera z.
                        foreach (LineData lineData in creature.MultiTarget)
                        {
                            Projectile projectile = MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectile(creature, lineData, null, 10, effectName, posType, isDamage);
                            Vector3 projectilePos = MonoSingleton<StageMapData>.Instance.GetCamPositon().position;
                            // 딜레이 스킬 발사체 명중점 땅에서 위로 높이 설정
                            projectilePos.y += 50;
                            projectilePos.x = lineData.transform.position.x;
                            projectilePos.z = lineData.transform.position.z;
                            projectile.StopAllCoroutines();
                            projectile.transform.position = projectilePos;
                            projectile.Init(creature, lineData, null, effectName, 10, isDamage, creature.GetSpecialTransform(posType));
                        }
                        if (creature.MultiTargetEnemy != null)
                        {
                            foreach (Creature enemy in creature.MultiTargetEnemy)
                            {
                                Projectile projectile = MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectile(creature, null, enemy, 10, effectName, posType, isDamage);
                                Vector3 projectilePos = MonoSingleton<StageMapData>.Instance.GetCamPositon().position;
                                // 딜레이 스킬 발사체 명중점 땅에서 위로 높이 설정
                                projectilePos.y += 50;
                                projectilePos.x = enemy.mTransform.position.x;
                                projectile.StopAllCoroutines();
                                projectile.transform.position = projectilePos;
                                projectile.Init(creature, null, enemy, effectName, 10, isDamage, creature.GetSpecialTransform(posType));
                            }
                        }
                    }
                    break;
                case Multi_Attack_Type.PIERCING:
                    // Piercing sends one call with the whole list, preferring the line list when
                    // it has entries and falling back to the enemy list.
                    if (creature.MultiTarget != null && creature.MultiTarget.Count > 0)
                    {
                        MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectilePiercing(creature, creature.MultiTarget, null, 10, effectName, posType, isDamage);
                    }
                    else if(creature.MultiTargetEnemy != null)
                    {
                        MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectilePiercing(creature, null, creature.MultiTargetEnemy, 10, effectName, posType, isDamage);
                    }
                    break;
                case Multi_Attack_Type.EXPLOSION:
                    {
                        // Explosion needs the enemy list. It starts 50 units above the camera
                        // height, takes z from the target when there is one, and takes x, plus z
                        // when there is no target, from the center grid slot on the opposing
                        // side's table: monster casters read character slots, others read monster
                        // slots. With CenterTargetGrid -1, x stays at the camera's x.
                        if (creature.MultiTargetEnemy != null)
                        {
                            ProjectileExplosion exPlon = MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileExplosion(creature, creature.CenterTargetGrid, creature.MultiTargetEnemy, 10, effectName, posType, isDamage);
                            Vector3 expPos = MonoSingleton<StageMapData>.Instance.GetCamPositon().position;
                            expPos.y += 50;
                            if (target != null)
                            {
                                expPos.z = target.transform.position.z;
                            }

                            if (creature.CenterTargetGrid != -1)
                            {
                                if (creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
                                {
                                    LineData test = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.CenterTargetGrid);
                                    expPos.x = test.transform.position.x;
                                    if (target == null)
                                    {
                                        expPos.z = test.transform.position.z;
                                    }
                                }
                                else
                                {
                                    LineData test = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.CenterTargetGrid);
                                    expPos.x = test.transform.position.x;
                                    if (target == null)
                                    {
                                        expPos.z = test.transform.position.z;
                                    }
                                }
                            }

                            exPlon.StopAllCoroutines();

                            exPlon.transform.position = expPos;

                            // Always initialized with isDamage true, whatever was passed in.
                            exPlon.Init(creature, creature.CenterTargetGrid, creature.MultiTargetEnemy, effectName, 10, true, null);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The effect name passed here is replaced inside PlayBullet. Damage is applied only after all
    /// projectiles of the round are gone, then the state returns to IDLE.
    /// </summary>
    IEnumerator DelaySkill()
    {
        PlayBullet("FX_bullet_mortar_Line", GlobalDefines.eCreatureSpecialPositionType._fire_1, true);

        yield return StartCoroutine(LateDamage());
        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Walks the caster straight at the target at SKILL_ATTACK_MOVE units per second, mirroring
    /// scale x to face left when moving left. It broadcasts CreatureInfoUpdate each frame, and
    /// stops when IsCollision reports arrival, so _myStartPos and _targetPos must be set first, as
    /// Enter does.
    /// </summary>
    IEnumerator MoveToEnemy()
    {
        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();

        Vector3 moveDir = (target.transform.position - this.transform.position).normalized;

        transform.localScale = moveDir.x > 0.0f ? Vector3.one : new Vector3(-1f, 1, 1);
        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.move, true);

        while (true)
        {
            transform.position += moveDir * GlobalDefines.Const.SKILL_ATTACK_MOVE * Time.deltaTime;

            if (IsCollision())
            {
                animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                transform.localScale = Vector3.one;

                EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(creature));
                yield return new WaitForEndOfFrame();
                break;
            }

            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(creature));
            yield return null;
        }
    }

    /// <summary>
    /// Places the caster beside the target over endTime. Characters and summons stop left of it,
    /// monsters right. Example: target x 20, range 2, character caster: 20 - 5 - 2 = 13. With a
    /// _meleePos point only ±range is added to that point. _myStartPos is read as the tween starts,
    /// before any movement, so a later back call returns here.
    /// </summary>
    void MoveAttackToEnemy(float endTime, float range, bool back = false)
    {
        if (back == false)
        {
            if(target.IsSpecialPos(GlobalDefines.eCreatureSpecialPositionType._meleePos) == false)
            {
                LeanTween.moveX(this.gameObject, target.CurrentPos.x + ((creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER) || (creature.CreatureType == GlobalDefines.eCreatureType.SUMMON) ? -5.0f - range : 5.0f + range), endTime);
                LeanTween.moveY(this.gameObject, target.CurrentPos.y, endTime);
            }
            else
            {
                LeanTween.moveX(this.gameObject, target.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._meleePos).x + ((creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER) || (creature.CreatureType == GlobalDefines.eCreatureType.SUMMON) ? -range : range), endTime);
                LeanTween.moveY(this.gameObject, target.CurrentPos.y, endTime);
            }

            _myStartPos = this.transform.position;
        }
        else
        {
            // 돌아오는 곳
            _targetPos = _myStartPos;
            // Return trip: the old start becomes the destination and the current spot becomes the
            // new start.
            _myStartPos = this.transform.position;

            LeanTween.moveX(this.gameObject, _targetPos.x, endTime);
            LeanTween.moveY(this.gameObject, _targetPos.y, endTime);
        }
    }

    /// <summary>
    /// Same approach-and-return pattern as MoveAttackToEnemy, aimed at a line slot's exact position
    /// with no offset.
    /// </summary>
    void MoveSummonLine(LineData line, float endTime, bool back = false)
    {
        if (back == false)
        {
            LeanTween.moveX(this.gameObject, line.transform.position.x, endTime);
            LeanTween.moveY(this.gameObject, line.transform.position.y, endTime);

            _myStartPos = this.transform.position;
        }
        else
        {
            // 돌아오는 곳
            _targetPos = _myStartPos;
            _myStartPos = this.transform.position;

            LeanTween.moveX(this.gameObject, _targetPos.x, endTime);
            LeanTween.moveY(this.gameObject, _targetPos.y, endTime);
        }
    }

    /// <summary>
    /// Jumps the caster into the target's row in its own column and pushes that slot's occupant
    /// aside. Timing comes from JumpMove events: the caster's lerp starts only when JumpMoveTime
    /// arrives, the occupant's only when JumpLineMoveTime arrives.
    /// </summary>
    IEnumerator MoveToTargetRow()
    {
        JumpMoveTime = 0;
        JumpLineMoveTime = 0;

        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();
             
        Vector3 vTarget = new Vector3();


        // 타겟이 캐릭터일 경우 몬스터는 몬스터 상대 라인을, 캐릭터는 캐릭터 라인을 얻어온다.
        if ((target.CreatureType == GlobalDefines.eCreatureType.CHARACTER || target.CreatureType == GlobalDefines.eCreatureType.SUMMON) && creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            // Same column, target row: LineSpot + (target.Row - creature.Row) * 3, minus 1 for the
            // zero-based index. Example: LineSpot 2, Row 1 to target Row 2: 2 + 3 - 1 = 4, the
            // slot with LineSpot 5. With a center grid its row is _CenterTargetGrid / 3 + 1, e.g.
            // grid 7 gives row 3. Only a monster hitting a character or summon uses monster slots;
            // every other pairing uses the character slot table.
            lineData = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot + (target.Row - creature.Row) * 3 - 1).GetComponent<LineData>();

            if(_CenterTargetGrid != -1)
            {
                lineData = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot + ((((_CenterTargetGrid / 3) + 1) - creature.Row) * 3) - 1).GetComponent<LineData>();
            }
        }
        else
        {
            lineData = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot + (target.Row - creature.Row) * 3 - 1).GetComponent<LineData>();

            if (_CenterTargetGrid != -1)
            {
                lineData = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot + ((((_CenterTargetGrid / 3) + 1) - creature.Row) * 3) - 1).GetComponent<LineData>();
            }
        }

        vTarget = lineData.transform.position;
        // 돌진했다가 돌아올때 렌더링순서 조정
        vTarget.y -= 0.001f;

        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);

        Vector3 vJumpMoveStart = this.transform.position;
        Vector3 vJumpMoveEnd = vTarget;

        Vector3 linePCStart = new Vector3();
        Vector3 linePCEnd = new Vector3();

        float time = 0.0f;
        float lineTime = 0.0f;

        // The occupant is the slot's registered creature, or failing that the front Summon-type
        // entry of its summon list.
        lineIsPc = lineData.LineCreature;
        
        // 외부 소환수 뒷배경 사라지는 부분 해결
        // 현 로직상 타겟 라인에 캐릭터가 등록 되어 있고 아군 소환수가 선두(라인 0번)에 있는 경우에 예외 처리로 추가
        if (lineIsPc == null && lineData.ListLineSummon.Count >= 1 && lineData.ListLineSummon[0].TableSummon.SummonType == (int)SUMMON_TYPE.SUMMON)
        {
            // list내에 lineCreature가 없고 list내에 소환수가 있는 경우
            // 선두에 소환수가 있기 때문에 무조건 0번으로 잡아줌
            // Spirit이 아닌 Summon일 경우에만 동작
            lineIsPc = lineData.ListLineSummon[0];
        }
        if (lineIsPc != null)
        {
            // Push-aside offset of 5 units: x = 5·cos(angle), y = -5·sin(angle). At -135°
            // (characters, summons) that is about (-3.54, +3.54), up and left; at -45° (others)
            // about (+3.54, +3.54), up and right.
            float angle = lineIsPc.CreatureType == GlobalDefines.eCreatureType.CHARACTER || lineIsPc.CreatureType == GlobalDefines.eCreatureType.SUMMON ? -135f * Mathf.Deg2Rad : -45f * Mathf.Deg2Rad;     // 빼야할 각도
            int diff = 5;

            float x = diff * Mathf.Cos(angle);
            float y = -diff * Mathf.Sin(angle);

            linePCStart = lineIsPc.transform.position;
            linePCEnd = lineIsPc.transform.position + new Vector3(x, y, 0.0f);

            lineIsPc.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.backstep, true);
        }

        // This wait only ends once a JumpMove event for this caster sets a nonzero time.
        while (JumpMoveTime == 0.0f)
        {
            yield return null;
        }

        while (true)
        {
            time += Time.deltaTime;
            // Vector3.Lerp clamps its t at 1, so the caster rests on the target once time reaches
            // JumpMoveTime. The loop itself ends after one second of elapsed time, when both
            // positions are snapped to their end points.
            transform.position = Vector3.Lerp(vJumpMoveStart, vJumpMoveEnd, time / JumpMoveTime);

            if (time > 1f)
            {
                animator.PlayAnimation(creature.CurIdle, true);
                transform.localScale = Vector3.one;

                transform.position = vTarget;

                if (lineIsPc != null)
                {
                    lineIsPc.Animator.PlayAnimation(lineIsPc.CurIdle, true);
                    lineIsPc.transform.position = linePCEnd;
                }

                yield return new WaitForEndOfFrame();
                break;
            }

            // The occupant keeps its own clock, so it can begin sliding later than the caster.
            if (lineIsPc != null && JumpLineMoveTime != 0)
            {
                lineTime += Time.deltaTime;
                lineIsPc.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Same row jump as MoveToTargetRow, but it starts the skill animation (the nodelay variant for
    /// skill1 and skill2) as soon as the jump time arrives, so the attack plays during the jump.
    /// After landing it waits for that animation to finish.
    /// </summary>
    IEnumerator MoveToTargetRowMoveAttack()
    {
        JumpMoveTime = 0;
        JumpLineMoveTime = 0;

        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();

        Vector3 vTarget = new Vector3();


        // 타겟이 캐릭터일 경우 몬스터는 몬스터 상대 라인을, 캐릭터는 캐릭터 라인을 얻어온다.
        if ((target.CreatureType == GlobalDefines.eCreatureType.CHARACTER || target.CreatureType == GlobalDefines.eCreatureType.SUMMON) && creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            lineData = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot + (target.Row - creature.Row) * 3 - 1).GetComponent<LineData>();

            if (_CenterTargetGrid != -1)
            {
                lineData = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot + ((((_CenterTargetGrid / 3) + 1) - creature.Row) * 3) - 1).GetComponent<LineData>();
            }
        }
        else
        {
            lineData = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot + (target.Row - creature.Row) * 3 - 1).GetComponent<LineData>();

            if (_CenterTargetGrid != -1)
            {
                lineData = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot + ((((_CenterTargetGrid / 3) + 1) - creature.Row) * 3) - 1).GetComponent<LineData>();
            }
        }

        vTarget = lineData.transform.position;
        // 돌진했다가 돌아올때 렌더링순서 조정
        vTarget.y -= 0.001f;

        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);

        Vector3 vJumpMoveStart = this.transform.position;
        Vector3 vJumpMoveEnd = vTarget;

        Vector3 linePCStart = new Vector3();
        Vector3 linePCEnd = new Vector3();

        float time = 0.0f;
        float lineTime = 0.0f;

        lineIsPc = lineData.LineCreature;

        // 외부 소환수 뒷배경 사라지는 부분 해결
        // 현 로직상 타겟 라인에 캐릭터가 등록 되어 있고 아군 소환수가 선두(라인 0번)에 있는 경우에 예외 처리로 추가
        if (lineIsPc == null && lineData.ListLineSummon.Count >= 1 && lineData.ListLineSummon[0].TableSummon.SummonType == (int)SUMMON_TYPE.SUMMON)
        {
            // list내에 lineCreature가 없고 list내에 소환수가 있는 경우
            // 선두에 소환수가 있기 때문에 무조건 0번으로 잡아줌
            // Spirit이 아닌 Summon일 경우에만 동작
            lineIsPc = lineData.ListLineSummon[0];
        }
        if (lineIsPc != null)
        {
            float angle = lineIsPc.CreatureType == GlobalDefines.eCreatureType.CHARACTER || lineIsPc.CreatureType == GlobalDefines.eCreatureType.SUMMON ? -135f * Mathf.Deg2Rad : -45f * Mathf.Deg2Rad;     // 빼야할 각도
            int diff = 5;

            float x = diff * Mathf.Cos(angle);
            float y = -diff * Mathf.Sin(angle);

            linePCStart = lineIsPc.transform.position;
            linePCEnd = lineIsPc.transform.position + new Vector3(x, y, 0.0f);

            lineIsPc.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.backstep, true);
        }

        while (JumpMoveTime == 0.0f)
        {
            yield return null;
        }

        GlobalDefines.eAndroidAnimationType skillType = creature.ReadySkill;

        if (creature.ReadySkill == GlobalDefines.eAndroidAnimationType.skill1)
        {
            skillType = GlobalDefines.eAndroidAnimationType.skill1_nodelay;
        }
        else if (creature.ReadySkill == GlobalDefines.eAndroidAnimationType.skill2)
        {
            skillType = GlobalDefines.eAndroidAnimationType.skill2_nodelay;
        }

        // The string overload passes skillType as the coroutine's single argument and returns the
        // Coroutine awaited after landing.
        Coroutine co = StartCoroutine("AttackToEnemy", skillType);

        while (true)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(vJumpMoveStart, vJumpMoveEnd, time / JumpMoveTime);

            if (time > 1f)
            {
                transform.localScale = Vector3.one;

                transform.position = vTarget;

                if (lineIsPc != null)
                {
                    lineIsPc.Animator.PlayAnimation(lineIsPc.CurIdle, true);
                    lineIsPc.transform.position = linePCEnd;
                }

                // Landing does not end the step; it returns only once the skill animation loop in
                // AttackToEnemy is done.
                yield return co;

                break;
            }

            if (lineIsPc != null && JumpLineMoveTime != 0)
            {
                lineTime += Time.deltaTime;
                lineIsPc.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
            }

            yield return null;
        }        
    }

    /// <summary>
    /// Returns the caster to its own slot (LineSpot - 1 in the table for its side) and slides the
    /// occupant back onto lineData's position. lineData must still hold the slot chosen by the
    /// forward jump. A second JumpMove event is needed because both times are reset to 0 here.
    /// </summary>
    IEnumerator MoveBackkToTargetRow()
    {
        JumpMoveTime = 0;
        JumpLineMoveTime = 0;

        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();
        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);

        Vector3 vTarget = new Vector3();

        if (creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER || creature.CreatureType == GlobalDefines.eCreatureType.SUMMON)
        {
            vTarget = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1).position;
        }
        else
        {
            vTarget = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot - 1).position;
        }

        Vector3 vStart = this.transform.position;
        Vector3 vEnd = vTarget;

        float time = 0.0f;
        float lineTime = 0.0f;

        Vector3 linePCStart = new Vector3();
        Vector3 linePCEnd = new Vector3();

        lineIsPc = lineData.LineCreature;

        // 외부 소환수 뒷배경 사라지는 부분 해결
        // 현 로직상 타겟 라인에 캐릭터가 등록 되어 있고 아군 소환수가 선두(라인 0번)에 있는 경우에 예외 처리로 추가
        if (lineIsPc == null && lineData.ListLineSummon.Count >= 1 && lineData.ListLineSummon[0].TableSummon.SummonType == (int)SUMMON_TYPE.SUMMON)
        {
            // list내에 lineCreature가 없고 list내에 소환수가 있는 경우
            // 선두에 소환수가 있기 때문에 무조건 0번으로 잡아줌
            // Spirit이 아닌 Summon일 경우에만 동작
            lineIsPc = lineData.ListLineSummon[0];
        }
        if (lineIsPc != null)
        {
            linePCStart = lineIsPc.transform.position;
            // The occupant returns to the slot's own position, which undoes its push-aside offset.
            linePCEnd = lineData.transform.position;

            lineIsPc.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
        }

        // One frame in idle before the frontstep animation starts, for both caster and occupant.
        yield return new WaitForEndOfFrame();

        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);

        if(lineIsPc != null)
        {
            lineIsPc.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);
        }
        
        while (JumpMoveTime == 0.0f)
        {
            yield return null;
        }

        while (true)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(vStart, vEnd, time / JumpMoveTime);

            if (time > 1f)
            {
                animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                transform.localScale = Vector3.one;

                transform.position = vTarget;

                if (lineIsPc != null)
                {
                    lineIsPc.Animator.PlayAnimation(lineIsPc.CurIdle, true);
                    lineIsPc.transform.position = linePCEnd;
                }

                yield return new WaitForEndOfFrame();
                break;
            }

            if (lineIsPc != null && JumpLineMoveTime != 0)
            {
                lineTime += Time.deltaTime;
                lineIsPc.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Return counterpart of MoveToTargetRowMoveAttack: the same path back as MoveBackkToTargetRow,
    /// without the idle frame at the start or the end-of-frame wait after arrival.
    /// </summary>
    IEnumerator MoveBackkToTargetRowMoveAttack()
    {
        JumpMoveTime = 0;
        JumpLineMoveTime = 0;

        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();

        Vector3 vTarget = new Vector3();

        if (creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER || creature.CreatureType == GlobalDefines.eCreatureType.SUMMON)
        {
            vTarget = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1).position;
        }
        else
        {
            vTarget = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(creature.LineSpot - 1).position;
        }

        Vector3 vStart = this.transform.position;
        Vector3 vEnd = vTarget;

        float time = 0.0f;
        float lineTime = 0.0f;

        Vector3 linePCStart = new Vector3();
        Vector3 linePCEnd = new Vector3();

        lineIsPc = lineData.LineCreature;

        // 외부 소환수 뒷배경 사라지는 부분 해결
        // 현 로직상 타겟 라인에 캐릭터가 등록 되어 있고 아군 소환수가 선두(라인 0번)에 있는 경우에 예외 처리로 추가
        if (lineIsPc == null && lineData.ListLineSummon.Count >= 1 && lineData.ListLineSummon[0].TableSummon.SummonType == (int)SUMMON_TYPE.SUMMON)
        {
            // list내에 lineCreature가 없고 list내에 소환수가 있는 경우
            // 선두에 소환수가 있기 때문에 무조건 0번으로 잡아줌
            // Spirit이 아닌 Summon일 경우에만 동작
            lineIsPc = lineData.ListLineSummon[0];
        }
        if (lineIsPc != null)
        {
            linePCStart = lineIsPc.transform.position;
            linePCEnd = lineData.transform.position;
        }

        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);

        if (lineIsPc != null)
        {
            lineIsPc.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);
        }

        while (JumpMoveTime == 0.0f)
        {
            yield return null;
        }

        while (true)
        {
            time += Time.deltaTime;
            transform.position = Vector3.Lerp(vStart, vEnd, time / JumpMoveTime);

            if (time > 1f)
            {
                transform.localScale = Vector3.one;

                transform.position = vTarget;

                if (lineIsPc != null)
                {
                    lineIsPc.Animator.PlayAnimation(lineIsPc.CurIdle, true);
                    lineIsPc.transform.position = linePCEnd;
                }

                break;
            }

            if (lineIsPc != null && JumpLineMoveTime != 0)
            {
                lineTime += Time.deltaTime;
                lineIsPc.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
            }

            yield return null;
        }
    }

    /// <summary>
    /// When the ready skill's animation has no EventApplyBuff event, BattleManager spawns the
    /// caster's buff effect right away; when there is one, nothing is spawned here.
    /// </summary>
    void ApplyBuffChect()
    {
        int EventCount = creature.Animator.GetEventCount(creature.ReadySkill, "EventApplyBuff");

        if (EventCount == 0)
        {
            MonoSingleton<BattleManager>.Instance.AnimatorSpwanBuffect(creature.GetAid());
        }
    }

    /// <summary>
    /// Plays the skill animation (skillType, or ReadySkill for NONE), logs it, runs the character
    /// cut-ins and waits until the animation ends. The same buff check as ApplyBuffChect runs
    /// first, through AnimatorMySpwanBuffect.
    /// </summary>
    IEnumerator AttackToEnemy(GlobalDefines.eAndroidAnimationType skillType = GlobalDefines.eAndroidAnimationType.NONE)
    {
        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();

        if (animator != null)
        {
            int EventCount = animator.GetEventCount(creature.ReadySkill, "EventApplyBuff");
            if (EventCount == 0)
            {
                MonoSingleton<BattleManager>.Instance.AnimatorMySpwanBuffect(creature.GetAid());
            }
        }

        if (skillType == GlobalDefines.eAndroidAnimationType.NONE)
        {
            creature.PlayAnimation(creature.ReadySkill, true);
        }
        else
        {
            creature.PlayAnimation(skillType, true);
        }

        if (creature.ReadySkillTable != null)
        {
            // Message 635 gets caster and skill when there is no other target; 634 also names the
            // target.
            if (target == null || target == creature)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("635", new string[] { creature.GetName(), creature.ReadySkillTable.SkillName })));
            }
            else
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("634", new string[] { creature.GetName(), target.GetName(), creature.ReadySkillTable.SkillName })));
            }

            // 캐릭터가 스킬을 사용할 때 성공하는 경우에는 Delay 중에만 컷인 가능
            if (creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
            {
                Character curCharacter = creature as Character;

                // USE_SKILL 관련 컷인을 쓰지 않는 경우에만
                if (curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.USE_SKILL, creature.ReadySkillTable.Key) == null)
                {
                    // 데미지가 출력되고 있기 때문에 목표치에 대해서 값을 가져와서 확인하면 됨
                    List<LO_ClientNetwork.S2C_HP> listTargetInfo = MonoSingleton<BattleManager>.Instance.GetTargetFromAidDamage(creature);

                    if (listTargetInfo.Find(p => p.Damage != 0) != null) // 유효타가 있는 경우
                    {
                        // SKILL_SUCCESS 관련 컷인을 쓰지 않고, 일반 공격이 필살기61또는 일반 공격62인 경우에만
                        if (curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.SKILL_SUCCESS, creature.ReadySkillTable.Key) == null)
                        {
                            bool isCriCutin = false;
                            if (listTargetInfo.Find(p => p.IsCri == 1) != null)
                            {
                                // Counts as a critical cut-in only when SKILL_CRITICAL actually
                                // returns one.
                                isCriCutin = true;

                                if (curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.SKILL_CRITICAL, creature.ReadySkillTable.Key) == null)
                                {
                                    isCriCutin = false;
                                }
                            }

                            // Without a critical cut-in, the first server info entry picks a
                            // counter cut-in for COUNTER, or a support-attack cut-in for any other
                            // type.
                            if( isCriCutin == false && _attackTargetInfo != null && _attackTargetInfo.SsInfoList != null && _attackTargetInfo.SsInfoList.Count > 0)
                            {
                                if(_attackTargetInfo.SsInfoList[0].Type == (int)GlobalDefines.eCDataType.COUNTER)
                                {
                                    curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.ON_COUNTER, "0");
                                }
                                else
                                {
                                    curCharacter.PC.OnBattleCutin(CUT_IN_CONDITION.ON_SUPPORT_ATK, "0");
                                }                             
                            }
                        }
                    }
                }
            }
        }

        while (true)
        {
            // Waits until one of the skill animations is current and EndAnimationDone reports its
            // end. Because && binds tighter than ||, the EventChargeIdleChange condition only
            // joins the skill2_nodelay test.
            if (animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.missskill1) ||
                animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.missskill2) ||
                animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.skill1) ||
                animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.skill2) ||
                animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.skill1_nodelay) ||
                animator.IsCurrentPlay(GlobalDefines.eAndroidAnimationType.skill2_nodelay) &&
                // 차지 이후에 이벤트가 차지의 재시작이 없으면(원타임 스킬) - 차지는 따로 처리...
                animator.GetEventCount(creature.ReadySkill, "EventChargeIdleChange") == 0)
            {
                if (animator.EndAnimationDone() == true)
                {
                    break;
                }
            }

            yield return null;
        }

        // One more frame before returning to the caller.
        yield return null;
    }

    /// <summary>
    /// Walks straight back to the position saved before the last move, swapping start and target so
    /// IsCollision measures the return leg. On arrival it snaps exactly onto that position and
    /// resets the scale.
    /// </summary>
    IEnumerator MoveToBack()
    {
        CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();

        _targetPos = _myStartPos;
        _myStartPos = this.transform.position;

        Vector3 moveDir = (_targetPos - _myStartPos).normalized;

        if (!lineMove)
        {
            transform.localScale = moveDir.x > 0.0f ? Vector3.one : new Vector3(-1f, 1, 1);
        }

        animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.move, true);

        while (true)
        {
            transform.position += moveDir * GlobalDefines.Const.SKILL_ATTACK_MOVE * Time.deltaTime;

            if (IsCollision())
            {
                transform.localScale = Vector3.one;
                transform.position = _targetPos;
                break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Attack in place: the creature's local y drops by 0.001 during the skill for render ordering
    /// and is restored after damage. The order is animation, then LateDamage, then restore, then
    /// IDLE.
    /// </summary>
    IEnumerator Attack()
    {
        Vector3 configOriginalPos = creature.mTransform.localPosition;
        creature.mTransform.localPosition = new Vector3(configOriginalPos.x, configOriginalPos.y - 0.001f, configOriginalPos.z);

        yield return StartCoroutine(AttackToEnemy(GlobalDefines.eAndroidAnimationType.NONE));

        yield return StartCoroutine(LateDamage());

        creature.mTransform.localPosition = configOriginalPos;

        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Own-side skill: same lowered-y bracket as Attack. A monster targeting another monster in a
    /// different cell first turns to face it, with y rotation 180 when the target is to its right
    /// and 0 otherwise; y rotation is reset to 0 before IDLE.
    /// </summary>
    IEnumerator BuffSkill()
    {
        Vector3 configOriginalPos = creature.mTransform.localPosition;
        creature.mTransform.localPosition = new Vector3(configOriginalPos.x, configOriginalPos.y - 0.001f, configOriginalPos.z);

        // 자신이 바라보는 타겟, 시전자
        if (target != null && target.CreatureType == GlobalDefines.eCreatureType.MONSTER && creature.CreatureType == GlobalDefines.eCreatureType.MONSTER
            && target != creature && target.Cell != creature.Cell)
        {
            Vector3 dir = (target.mTransform.position - creature.mTransform.position).normalized;

            // 시전자 뒤집기
            if (dir.x > 0.0f)
            {
                creature.mTransform.localEulerAngles = new Vector3(creature.mTransform.rotation.eulerAngles.x, 180.0f, creature.mTransform.rotation.eulerAngles.z);
            }
            else
            {
                creature.mTransform.localEulerAngles = new Vector3(creature.mTransform.rotation.eulerAngles.x, 0.0f, creature.mTransform.rotation.eulerAngles.z);
            }

        }

        yield return StartCoroutine(AttackToEnemy(GlobalDefines.eAndroidAnimationType.NONE));

        yield return StartCoroutine(LateDamage());

        creature.mTransform.localPosition = configOriginalPos;
        creature.mTransform.localEulerAngles = new Vector3(creature.mTransform.rotation.eulerAngles.x, 0.0f, creature.mTransform.rotation.eulerAngles.z);

        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Row-jump attack. JumpMove is registered here because the jump coroutines wait on its
    /// timings. When the animator has a skill1_nodelay clip, the skill plays during the jump;
    /// otherwise the caster jumps, attacks, and then jumps back.
    /// </summary>
    IEnumerator LineMoveAttack()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.JumpMove);

        // skill1_nodelay로 스킬이 있으면 스킬 모션 자체가 돌진 스킬이기
        // 때문에 움직이는 용도로 쓰는 moveStart-moveEnd 애니메이션이
        // 나오면 겹치는 모션이 나옴. 그래서 nodelay를 쓰지 않고
        // 일반 스킬 모션을 출력 시킨다

        GlobalDefines.eAndroidAnimationType skillType = creature.ReadySkill;

        if (creature.ReadySkill == GlobalDefines.eAndroidAnimationType.skill1)
        {
            skillType = GlobalDefines.eAndroidAnimationType.skill1_nodelay;
        }
        else if (creature.ReadySkill == GlobalDefines.eAndroidAnimationType.skill2)
        {
            skillType = GlobalDefines.eAndroidAnimationType.skill2_nodelay;
        }

        if (creature.Animator.GetClip(GlobalDefines.eAndroidAnimationType.skill1_nodelay) == null)
        {
            yield return StartCoroutine(MoveToTargetRow());
            yield return StartCoroutine(AttackToEnemy(GlobalDefines.eAndroidAnimationType.NONE));
            yield return StartCoroutine(MoveBackkToTargetRow());
        }
        else
        {
            yield return StartCoroutine(MoveToTargetRowMoveAttack());
            yield return StartCoroutine(MoveBackkToTargetRowMoveAttack());
        }

        // Damage is applied only after the caster is back in its slot.
        yield return StartCoroutine(LateDamage());

        Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Waits until the current round has no projectiles in flight, then clears all projectiles and
    /// applies each damage record queued for this caster. AttackingDamageEnd is broadcast on every
    /// path, including when BattleManager has no instance.
    /// </summary>
    IEnumerator LateDamage()
    {
        while (MonoSingleton<BattleManager>.Instance.ProjecTileManager.NumOfProjectilesInCurRound() > 0)
        {
            yield return null;
        }

        // 안전한 코드(뭔가 꼬여있지만 쿨타임도니 안전하게 몇라운드후 소멸되게)
        MonoSingleton<BattleManager>.Instance.ProjecTileManager.removeAllProjectile();

        if (MonoSingleton<BattleManager>.GetInstance() != null)
        {
            List<LO_ClientNetwork.S2C_HP> s2cHps = MonoSingleton<BattleManager>.Instance.GetAidDoerDamage(creature);

            foreach (LO_ClientNetwork.S2C_HP s2cHp in s2cHps)
            {
                // This local shadows the target field; the field keeps its value.
                Creature target = MonoSingleton<BattleManager>.Instance.GetCreature(s2cHp.Aid);

                if (target == null)
                {
                    continue;
                }

                // 피격 카운트를 0으로 초기화
                target.hitCount = 0;
                // Each hit resets the creature's hit count and then applies a single hit at factor
                // 1.0 at the _hit_1 point.
                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new EventSystem.Msg.AttackHited(target, null, string.Empty, 1.0f, 0.0f, GlobalDefines.eCreatureSpecialPositionType._hit_1));
            }

            // 버프 애니메이션 이펙트 실행
            MonoSingleton<BattleManager>.Instance.SpwanBuffect(creature.GetAid());
        }

        // Delay 스킬 발사체가 도착하면 데미지 계산을 기다리는 것을 중지
        EventSystem.Handler.Broadcast(new EventSystem.Msg.AttackingDamageEnd());
    }
}
