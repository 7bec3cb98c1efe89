/*
 * Runs a summoned creature on top of Creature. InitCharacter (battle) or InitCharacterLobby
 * (lobby, with an asynchronous model load) fills the summon, ability and skill tables from
 * DataManager using the SummonEnterInfo. Either one also replaces the model, rebuilds the creature
 * state machine and sets the team group. Start needs that info to be set already, because it
 * pushes grade and level into the attribute values. In battle, DoDamage reads this summon's HP
 * result from BattleManager and counts hitCount down across a multi-hit attack. Only on the last
 * hit does it show the damage number and write the new HP into the shared SummonEnterInfo, which
 * the HP slider, HP string and Live read back.
 */
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

///<summary>
///<para>Creature - 소환몬</para>
///</summary> 
public class Summon : Creature
{
    /// <summary> 소환몬 정보 </summary> 
    private SummonEnterInfo _enterInfo;
    /// <summary> 소환몬 데이터 테이블 </summary> 
    private Table_Summon _table_Summon; 
    /// <summary> 소환몬 능력 데이터 테이블</summary>
    private Table_SummonAbility _table_SummonAblity;
    /// <summary> 소환몬 스킬 레벨 테이블 </summary>
    List<Table_SkillLevel> _table_Skill_Level = new List<Table_SkillLevel>();
    /// <summary> 소환몬 그룹 </summary>
    private GlobalDefines.SUMMON_GROUP _eSummonGroup;

    /// <summary>
    /// TableSummon and TableSummonAblity stay null until InitCharacter or InitCharacterLobby has
    /// run.
    /// </summary>
    public Table_Summon TableSummon
    {
        get { return _table_Summon; }
    }
    public Table_SummonAbility TableSummonAblity
    {
        get { return _table_SummonAblity; }
    }
    /// <summary>
    /// Returns the live list, not a copy. Entries line up by index with the inherited _table_Skill
    /// list and are cleared on every re-initialisation.
    /// </summary>
    public List<Table_SkillLevel> TableSkillLevel
    {
        get { return _table_Skill_Level; }
    }

    /// <summary> 소환몬 아군/적군 </summary>
    public GlobalDefines.SUMMON_GROUP SummonGroup
    {
        get { return _eSummonGroup; }
        set { _eSummonGroup = value; }
    }

    /// <summary>
    /// 소환몬 정보를 가져온다.
    /// </summary> 
    public SummonEnterInfo GetSummonEnterInfo()
    {
        return _enterInfo;
    }

    /// <summary>
    /// 초기화.
    /// </summary> 
    public override void Awake()
    {
        base.Awake();


    }


    /// <summary>
    /// Hands the spawned model back to ObjectPools each time this component is disabled. _model is
    /// not cleared here, so a later initialisation still sees it as non-null and destroys it.
    /// </summary>
    void OnDisable()
    {
        if (_model != null)
        {
            MonoSingleton<ObjectPools>.Instance.Despawn(_model.transform);
        }
    }

    /// <summary>
    /// 첫 프레임 업데이트 전에 초기화.
    /// </summary> 
    override protected void Start()
    {
        base.Start();

        // Re-fetches the animator from the children at Start and binds it when found. A missing
        // animator is tolerated here, unlike in InitCharacter.
        _animator = GetComponentInChildren<CreatureAnimator>();
        if (_animator != null)
            _animator.SetCreature(this);

        _eCreatureType = GlobalDefines.eCreatureType.SUMMON;

        // Precondition: InitCharacter or InitCharacterLobby must have set _enterInfo and the
        // ability table before Start runs, otherwise reading Grade throws. The attribute values
        // are filled by reference from the ability table, grade and level.
        AttrHandler.Instance.UpdateAttrSummon(ref attrValue, TableSummonAblity, GetSummonEnterInfo().Grade, GetSummonEnterInfo().Level);
    }
    void OnEnable()
    {


    }


    override protected void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// 캐릭터 정보 초기화. 캐릭터가 필드에 나타나거나 갱신될 때 호출된다.
    /// </summary>
    /// <param name="enterInfo">소환몬 정보</param>
    public void InitCharacter(SummonEnterInfo enterInfo)
    {
        // Calling this again re-initialises the same component: the tables are fetched again, the
        // model is replaced and the states are rebuilt.
        _enterInfo = enterInfo;

        _table_Summon = SingleTon<DataManager>.Instance.GetTableSummon(_enterInfo.Index);

        // Both skill lists are cleared and refilled in one loop, so index i in _table_Skill and
        // _table_Skill_Level refers to the same SkillInfo. An empty HaveSkillList leaves both
        // lists empty.
        _table_Skill.Clear();
        _table_Skill_Level.Clear();

        foreach (SkillInfo info in _enterInfo.HaveSkillList)
        {
            _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(info.SkillKeyString));
            _table_Skill_Level.Add(SingleTon<DataManager>.Instance.GetTableSkillLevel(info.SkillKeyString, info.SkillLevel));
        }

        _eCreatureType = GlobalDefines.eCreatureType.SUMMON;

        _table_SummonAblity = SingleTon<DataManager>.Instance.GetTableSummonAbility(_enterInfo.Index);

        // Any previous model is destroyed before a new one is spawned from the pool under this
        // transform, using the summon table's model ID.
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }
        _model = MonoSingleton<ObjectPools>.Instance.SpawnCreature(_table_Summon.SummonModelID, transform).gameObject;

        // The animator is taken from the new model and must exist, because SetCreature is called
        // on it without a null check.
        _animator = _model.GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

        // Animation 재생 이벤트 등록
        _fsm.RemoveAllState();
        // The state table is emptied and re-registered with twelve states on every call. The
        // switch to IDLE has to come after registration so that the state exists.
        _fsm.AddState<CreatureState_Idle>(gameObject, GlobalDefines.eFSM_Creature_State.IDLE);
        _fsm.AddState<CreatureState_Move>(gameObject, GlobalDefines.eFSM_Creature_State.MOVE);
        _fsm.AddState<CreatureState_Victory>(gameObject, GlobalDefines.eFSM_Creature_State.VICTORY);
        _fsm.AddState<CreatureState_Die>(gameObject, GlobalDefines.eFSM_Creature_State.DIE);
        _fsm.AddState<CreatureState_SkillAttack>(gameObject, GlobalDefines.eFSM_Creature_State.SKILLATTACK);
        _fsm.AddState<CreatureState_Hit>(gameObject, GlobalDefines.eFSM_Creature_State.HIT);
        _fsm.AddState<CreatureState_SpotMove>(gameObject, GlobalDefines.eFSM_Creature_State.SPOTMOVE);
        _fsm.AddState<CreatureState_Grabbed>(gameObject, GlobalDefines.eFSM_Creature_State.GRABBED);
        _fsm.AddState<CreatureState_ChargeIdle>(gameObject, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
        _fsm.AddState<CreatureState_Evade>(gameObject, GlobalDefines.eFSM_Creature_State.EVADE);
        _fsm.AddState<CreatureState_JumpMove>(gameObject, GlobalDefines.eFSM_Creature_State.JUMPMOVE);
        _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE, null, null, null);

        // TeamId is cast straight to the group enum, so the numeric team IDs must match the enum's
        // values.
        _eSummonGroup = (GlobalDefines.SUMMON_GROUP)_enterInfo.TeamId;
    }
    /// <summary>
    /// 로비에서 로딩 캐릭터 정보 초기화. 캐릭터가 필드에 나타나거나 갱신될 때 호출된다.
    /// </summary>
    /// <param name="enterInfo">소환몬 정보</param>
    /// <param name="reset_Scale">스케일 초기화 여부</param>
    /// <param name="perfect">줌 처리</param>
    public IEnumerator InitCharacterLobby(SummonEnterInfo enterInfo, bool reset_Scale, SpritePixelPerfect perfect)
    {
        // Does the same table, skill and state setup as InitCharacter, but loads the model
        // asynchronously. It has to be run as a coroutine, and callers can yield on it to wait for
        // the model.
        _enterInfo = enterInfo;

        _table_Summon = SingleTon<DataManager>.Instance.GetTableSummon(_enterInfo.Index);

        _table_Skill.Clear();
        _table_Skill_Level.Clear();

        foreach (SkillInfo info in _enterInfo.HaveSkillList)
        {
            _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(info.SkillKeyString));
            _table_Skill_Level.Add(SingleTon<DataManager>.Instance.GetTableSkillLevel(info.SkillKeyString, info.SkillLevel));
        }

        _eCreatureType = GlobalDefines.eCreatureType.SUMMON;

        _table_SummonAblity = SingleTon<DataManager>.Instance.GetTableSummonAbility(_enterInfo.Index);

        // Only destroys the old model here. _model stays null until the asynchronous load below
        // finishes.
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }

        // Animation 재생 이벤트 등록
        _fsm.RemoveAllState();
        _fsm.AddState<CreatureState_Idle>(gameObject, GlobalDefines.eFSM_Creature_State.IDLE);
        _fsm.AddState<CreatureState_Move>(gameObject, GlobalDefines.eFSM_Creature_State.MOVE);
        _fsm.AddState<CreatureState_Victory>(gameObject, GlobalDefines.eFSM_Creature_State.VICTORY);
        _fsm.AddState<CreatureState_Die>(gameObject, GlobalDefines.eFSM_Creature_State.DIE);
        _fsm.AddState<CreatureState_SkillAttack>(gameObject, GlobalDefines.eFSM_Creature_State.SKILLATTACK);
        _fsm.AddState<CreatureState_Hit>(gameObject, GlobalDefines.eFSM_Creature_State.HIT);
        _fsm.AddState<CreatureState_SpotMove>(gameObject, GlobalDefines.eFSM_Creature_State.SPOTMOVE);
        _fsm.AddState<CreatureState_Grabbed>(gameObject, GlobalDefines.eFSM_Creature_State.GRABBED);
        _fsm.AddState<CreatureState_ChargeIdle>(gameObject, GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
        _fsm.AddState<CreatureState_Evade>(gameObject, GlobalDefines.eFSM_Creature_State.EVADE);
        _fsm.AddState<CreatureState_JumpMove>(gameObject, GlobalDefines.eFSM_Creature_State.JUMPMOVE);
        _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE, null, null, null);


         _eSummonGroup = (GlobalDefines.SUMMON_GROUP)_enterInfo.TeamId;

        // Waits for ResourceManager to instantiate the model under this transform, then takes the
        // last child as the model. This relies on the new instance being appended after any
        // existing children.
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _table_Summon.SummonModelID, transform, reset_Scale));
        _model = transform.GetChild(transform.childCount - 1).gameObject;

        _animator = _model.GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);


        // Special positions are looked up across all children, which now include the new model.
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();

        // IDLE is entered again now that the model and animator exist. The animator is then
        // advanced by one frame's delta so the idle pose is applied before the bounding mesh is
        // measured.
        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE, null, null, null);
        _animator.Animator.Update(UnityEngine.Time.deltaTime);
        UpdateBoundBoxMesh();

        // 생성하자 마자 셰이더가 적용 되지 않아 호출 
        //카메라 줌인/아웃 렌즈연출에서도 처리됨


        perfect.Zoom(this);
    }

    /// <summary>
    /// These accessors read _enterInfo or _table_Summon directly, so they need one of the init
    /// methods to have run first.
    /// </summary>
    public override ulong GetAid()
    {
        return _enterInfo.Aid;
    }

    public override string GetBattleImg()
    {
        return _table_Summon.SummonTbarIconID;
    }

    public override string GetTableKey()
    {
        return _table_Summon.Key;
    }

    public override string GetName()
    {
       return _table_Summon.Name;
    }

    /// <summary>
    /// Applies one hit of an attack. hp is the result BattleManager holds for this summon and may
    /// be null. hitCount drops by one per call, so with hitCount 3 the first two calls can only
    /// trigger an evade. The third applies the result: with HP 120 and hp.HP 90, HP becomes 90 and
    /// the damage number shows.
    /// </summary>
    public override bool DoDamage(int damage, GlobalDefines.eCreatureSpecialPositionType ePosType)
    {
        S2C_HP hp = MonoSingleton<BattleManager>.Instance.GetTargetDamage(this);

        --hitCount;

        // 데미지가 0이면 회피 상태로 전환한다.
        if (hp != null && hp.Damage == 0)
        {
            // JUMPMOVE is passed as the previous state only when the summon is currently in a jump
            // move; in every other state NONE is passed.
            GlobalDefines.eFSM_Creature_State prevState = GlobalDefines.eFSM_Creature_State.NONE;
            if (_fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.JUMPMOVE)
                prevState = GlobalDefines.eFSM_Creature_State.JUMPMOVE;

            _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.EVADE, prevState, null, null);
        }

        if (hitCount <= 0)
        {
            // The result is consumed only on the last hit. In a test battle or formation with no
            // result, a random damage from 1 to 99 and a random critical flag of 0 or 1 are shown
            // instead, and HP is left unchanged.
            if ((hp != null) || MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            {
                MonoSingleton<BattleManager>.Instance.RemoveTargetResult(hp);

                if (hp != null)
                {
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, hp.Damage, hp.IsCri, false);

                    // HP is replaced by the result's value rather than reduced by the damage, so
                    // local HP always follows BattleManager.
                    _enterInfo.HP = hp.HP;

                    if (hp.Damage == 0)
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.OriginalPositionEvade(this));
                }
                else
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, UnityEngine.Random.Range(1, 100), (byte)UnityEngine.Random.Range(0, 2), false);


                 // HP is clamped so that a negative value reads as 0 in the slider and the string,
                 // and Live reports DIE.
                 if (_enterInfo.HP <= 0)
                    _enterInfo.HP = 0;
            }

            // Buff effects are spawned for this summon on the last hit whether or not a result was
            // found.
            MonoSingleton<BattleManager>.Instance.SpwanBuffect(GetAid());
        }


        // Only a present result with zero damage returns false; a missing result returns true in
        // both remaining branches.
        if (hp != null)
            return !(hp.Damage == 0);
        else if (MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            return true;
        else
            return true;
    }

    /// <summary>
    /// Casts to float before dividing so the ratio is not truncated; HP 30 of MaxHP 120 gives 0.25.
    /// </summary>
    public override float GetCurrentHpSlider()
    {
        return ((float)_enterInfo.HP / _enterInfo.MaxHP);
    }

    public override string GetCurrentHPString()
    {
        return _enterInfo.HP + " / " + _enterInfo.MaxHP;
    }

    /// <summary>
    /// Any HP at or below zero counts as dead.
    /// </summary>
    public override GlobalDefines.eCreatureState Live()
    {
        if (_enterInfo.HP <= 0)
            return GlobalDefines.eCreatureState.DIE;
        else
            return GlobalDefines.eCreatureState.LIVE;
    }

    public override System.Object GetTable()
    {
        return TableSummon;
    }

    /// <summary>
    /// Each of the buff's three lists must contain this summon's matching body type, class type and
    /// role. If any list is empty, the buff never applies.
    /// </summary>
    public override bool IsBuffPossible(Table_BuffEffect_Client buff)
    {
        if ((buff.ApplyActorBodyType.FindIndex((a) => a == this.TableSummon.ActorBodyType) != -1)
        && (buff.ApplyActorClassType.FindIndex((a) => a == this.TableSummon.ActorClassType) != -1)
        && (buff.ApplyActorRoleType.FindIndex((a) => a == this.TableSummon.RoleType) != -1)
        )
        {
            return true;
        }

        return false;
    }
}
