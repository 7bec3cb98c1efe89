/*
 * Represents a monster creature in battle and lobby scenes. It loads monster, skill and ability
 * tables plus a network info record, and answers Creature's queries for HP, level, name, turn
 * speed and buffs from those sources. Each initialisation path builds the same twelve-state
 * machine, attaches the model, finds its CreatureAnimator and enters IDLE. Start builds the
 * machine only when no Init method has done so. When a skill is aimed, OnTargetCreature and
 * OnSelectCreature project that skill's grid pattern onto the 3-by-3 monster grid around this
 * enemy. DoDamage applies the server's damage result on the last hit of an attack.
 */
using EventSystem;
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Enemy : Creature
{
    /// <summary>
    /// Both table fields are looked up by monster index in InitCharacter. Start, IsBuffPossible,
    /// TurnSpeed and the name, icon and key getters read them.
    /// </summary>
    private Table_Monster _table_Monster;
    private Table_MonsterAbility _table_MonsterAblity;
    /// <summary>
    /// Starts as an empty record, so the HP and level getters work before SetActorInfo replaces it.
    /// SetHp and DoDamage write HP into it.
    /// </summary>
    MonsterEnterInfo _netMonsterInfo = new MonsterEnterInfo();

    public MonsterEnterInfo NetMonsterInfo
    {
        get
        {
            return _netMonsterInfo;
        }
        set
        {
            _netMonsterInfo = value;
        }
    }
    List<Transform> _playingSkillEffects = new List<Transform>();

    public Table_Monster TableMonster
    {
        get { return _table_Monster; }
    }
    public Table_MonsterAbility TableMonsterAblity
    {
        get { return _table_MonsterAblity; }
    }

    public override void Awake()
    {
        base.Awake();
    }

    private void OnDisable()
    {
    }
    protected override void Start()
    {
        base.Start();

        // A state count of zero means no Init method has built the machine yet, so this block adds
        // the twelve states and enters IDLE once. Without the check, Start would add them again
        // after an Init path.
        if (_fsm.GetCountState() == 0)
        {
            _animator = GetComponentInChildren<CreatureAnimator>();
            _animator.SetCreature(this);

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

            _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);

            _eCreatureType = GlobalDefines.eCreatureType.MONSTER;
        }

        // Attributes are recomputed from the ability table, the monster's StartGrade and the
        // network level, and all three sources must be present. The lobby and formation Init paths
        // never store the tables, so they skip this step.
        if (TableMonsterAblity != null && TableMonster != null && NetMonsterInfo != null)
        {
            AttrHandler.Instance.UpdateAttrMonster(ref attrValue, TableMonsterAblity, TableMonster.StartGrade, NetMonsterInfo.Level);
        }
    }

    /// <summary>
    /// States are added first, then the model named by MonsterModelID is loaded as a child of this
    /// transform. The CreatureAnimator is looked up only after the load finishes because it sits on
    /// that model, and IDLE is entered last. The monster table is not stored, so GetName returns an
    /// empty string afterwards.
    /// </summary>
    public IEnumerator InitEnemyLobby(Table_Monster monster,bool reset_Scale = false)
    {
        _eCreatureType = GlobalDefines.eCreatureType.MONSTER;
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

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", monster.MonsterModelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Follows the same flow as InitEnemyLobby, then forces one animator update so the idle pose is
    /// evaluated before UpdateBoundBoxMesh measures the model. Finally it hands this creature to
    /// perfect.Zoom.
    /// </summary>
    public IEnumerator InitEnemyBattleDedailLobby(Table_Monster monster, bool reset_Scale, SpritePixelPerfect perfect)
    {

        _eCreatureType = GlobalDefines.eCreatureType.MONSTER;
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

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", monster.MonsterModelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        _animator.Animator.Update(Time.deltaTime);
        UpdateBoundBoxMesh();
        perfect.Zoom(this);
    }

    /// <summary>
    /// Follows the same flow as InitEnemyLobby but takes the model ID directly instead of a table
    /// row.
    /// </summary>
    public IEnumerator InitEnemyFormation (string modelID, bool reset_Scale = false)
    {
        _eCreatureType = GlobalDefines.eCreatureType.MONSTER;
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

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", modelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
    }

    /// <summary>
    /// Sets up a monster for battle synchronously from a network entry. Tables are fetched by
    /// monsterEnter.Index, the model comes from the object pool instead of an async load, and the
    /// bound box is refreshed after IDLE is entered. The entry itself is not stored here;
    /// SetActorInfo does that.
    /// </summary>
    public void InitCharacter(MonsterEnterInfo monsterEnter)
    {
        _eCreatureType = GlobalDefines.eCreatureType.MONSTER;

        _table_Monster = SingleTon<DataManager>.Instance.GetTableMonster(monsterEnter.Index);
        // The grade-0 skills are the fallback. The grade-specific list replaces them only when it
        // has at least one entry, so a grade with no rows of its own keeps the grade-0 skills.
        _table_Skill = SingleTon<DataManager>.Instance.GetTableSkill(_table_Monster.SkillGroupIndex, 0);

        List<Table_Skill> list_table_skill = SingleTon<DataManager>.Instance.GetTableSkill(_table_Monster.SkillGroupIndex, monsterEnter.Grade);

        if (list_table_skill.Count > 0)
        {
            _table_Skill = list_table_skill;
        }

        _table_MonsterAblity = SingleTon<DataManager>.Instance.GetTableMonsterAbility(monsterEnter.Index);

        _model = MonoSingleton<ObjectPools>.Instance.SpawnCreature(_table_Monster.MonsterModelID, transform).gameObject;
        // The scale is reset to one after spawning, whatever scale the pooled object had before.
        _model.transform.localScale = Vector3.one;

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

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

        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);

        UpdateBoundBoxMesh();
    }

    public void PlaySkill(Table_Skill skillInfo)
    {
        _playingSkillEffects.Clear();
    }

    /// <summary>
    /// Builds the set of monster slots a ready skill would hit when this enemy is chosen as its
    /// target. The selected character's ReadyTableSkillLevel overrides the level-1 row. That
    /// level's GridIndex picks a grid table, and its target positions are shifted so the table's
    /// StandardPoint lands on this enemy. Occupied slots other than this one become extra
    /// MultiTarget entries, while empty slots still go into listLineData for the splash view.
    /// </summary>
    public override void OnTargetCreature()
    {

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        List<LineData> listLineData = new List<LineData>();
        MonoSingleton<BattleManager>.Instance.SelectCharacter.SetTarget(this);

        Table_Skill tableSkill = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill;
        Table_SkillLevel skill_Level = SingleTon<DataManager>.Instance.GetTableSkillLevel(tableSkill.Key, 1);
        if(MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel != null)
        {
            skill_Level = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel;
        }
        Table_Grid table_Grid = SingleTon<DataManager>.Instance.GetTableGrid(skill_Level.GridIndex);

        List<Common.TargetGridData> gridDataList = SingleTon<DataManager>.Instance.GetTargetGridData(table_Grid);

        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Clear();
        // LineSpot is one-based, while GetMonsterLineData takes a zero-based index. This slot is
        // added first to both lists, which is why listLineData[0] at the end is always this
        // enemy's own slot.
        LineData selectLine = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(LineSpot - 1);
        MonoSingleton<BattleManager>.Instance.SelectUICreature.LineAttack = false;

        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(selectLine);
        
        listLineData.Add(selectLine);

        foreach (var data in gridDataList)
        {
            // Target types 3 and 4 use identical offset math. Any other type leaves only this
            // enemy's slot in the lists.
            if(tableSkill.TargetType == 3)//전방 관통
            {
                // StandardPoint is a zero-based index and data.pos is one-based, both on a grid
                // three cells wide, with rows counted from 1 and cells from 0. Example:
                // StandardPoint 1 gives row 1, cell 1, and an enemy at Row 2, Cell 1 gives a shift
                // of (1, 0). Pos 4 gives row 2, cell 0, so it lands on row 3, cell 0, which is
                // applyPos 6.
                int standardRow = (table_Grid.StandardPoint / 3) + 1;
                int standardCell = table_Grid.StandardPoint % 3;

                int diffRow = Row - standardRow;
                int diffCell = Cell - standardCell;

                int targetRow = ((data.pos - 1) / 3) + 1;
                int targetCell = (data.pos - 1) % 3;

                int applyRow = targetRow + diffRow;
                int applyCell = targetCell + diffCell;

                // Shifted spots outside rows 1 to 3 or cells 0 to 2 are dropped, so a pattern near
                // an edge is clipped.
                if (applyCell < 0 || applyCell > 2 || applyRow < 1 || applyRow > 3)
                {

                }
                else
                {
                    int applyPos = ((applyRow - 1) * 3) + applyCell % 3;
                    LineData applyData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(applyPos);

                    // The bool test on applyData is Unity's check for a missing object. An
                    // occupied slot becomes a MultiTarget entry, while any slot other than this
                    // one, occupied or empty, goes into the splash list.
                    if (applyData && applyData.LineCreature != this && applyData.LineCreature != null)
                    {
                        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(applyData);
                    }
                    if (applyData && applyData.LineCreature != this)
                    {
                        listLineData.Add(applyData);
                    }
                }
            }
            else if (tableSkill.TargetType == 4)//관통 후열
            {
                // Same mapping as the type-3 branch above.
                int standardRow = (table_Grid.StandardPoint / 3) + 1;
                int standardCell = table_Grid.StandardPoint % 3;

                int diffRow = Row - standardRow;
                int diffCell = Cell - standardCell;

                int targetRow = ((data.pos - 1) / 3) + 1;
                int targetCell = (data.pos - 1) % 3;

                int applyRow = targetRow + diffRow;
                int applyCell = targetCell + diffCell;

                if(applyCell < 0 || applyCell > 2 ||applyRow < 1 || applyRow > 3)
                {

                }
                else
                {
                    int applyPos = ((applyRow - 1) * 3) + applyCell % 3;
                    LineData applyData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(applyPos);

                    if (applyData && applyData.LineCreature != this && applyData.LineCreature != null)
                    {
                        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(applyData);
                    }
                    if (applyData && applyData.LineCreature != this)
                    {
                        listLineData.Add(applyData);
                    }
                }
            }
            
        }

        // The grid highlight, touch-hit reset and splash view all use the same list. SKillConfirm
        // receives listLineData[0], which is this enemy's own slot.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOn(listLineData, GlobalDefines.eCreatureType.MONSTER, false, false, null) { hit = true });
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouchHitOff());
        MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(listLineData);
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirm(this, listLineData[0]));
    }

    /// <summary>
    /// Runs the same grid projection as OnTargetCreature, with three differences. It always reads
    /// the level-1 skill row and ignores ReadyTableSkillLevel. It sends no grid-highlight or
    /// touch-hit messages. It confirms with a null line.
    /// </summary>
    public override void OnSelectCreature()
    {
        MonoSingleton<StageMapData>.Instance.HideMovePos();

        List<LineData> listLineData = new List<LineData>();
        MonoSingleton<BattleManager>.Instance.SelectCharacter.SetTarget(this);

        Table_Skill tableSkill = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill;
        Table_SkillLevel skill_Level = SingleTon<DataManager>.Instance.GetTableSkillLevel(tableSkill.Key, 1);
        Table_Grid table_Grid = SingleTon<DataManager>.Instance.GetTableGrid(skill_Level.GridIndex);

        List<Common.TargetGridData> gridDataList = SingleTon<DataManager>.Instance.GetTargetGridData(table_Grid);

        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Clear();
        LineData selectLine = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(LineSpot - 1);
        MonoSingleton<BattleManager>.Instance.SelectUICreature.LineAttack = false;

        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(selectLine);

        listLineData.Add(selectLine);

        foreach (var data in gridDataList)
        {
            // Identical offset mapping to OnTargetCreature; see the worked example there.
            if (tableSkill.TargetType == 3)//전방 관통
            {
                int standardRow = (table_Grid.StandardPoint / 3) + 1;
                int standardCell = table_Grid.StandardPoint % 3;

                int diffRow = Row - standardRow;
                int diffCell = Cell - standardCell;

                int targetRow = ((data.pos - 1) / 3) + 1;
                int targetCell = (data.pos - 1) % 3;

                int applyRow = targetRow + diffRow;
                int applyCell = targetCell + diffCell;

                if (applyCell < 0 || applyCell > 2 || applyRow < 1 || applyRow > 3)
                {

                }
                else
                {
                    int applyPos = ((applyRow - 1) * 3) + applyCell % 3;
                    LineData applyData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(applyPos);

                    if (applyData && applyData.LineCreature != this && applyData.LineCreature != null)
                    {
                        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(applyData);
                    }
                    if (applyData && applyData.LineCreature != this)
                    {
                        listLineData.Add(applyData);
                    }
                }
            }
            else if (tableSkill.TargetType == 4)//관통 후열
            {
                int standardRow = (table_Grid.StandardPoint / 3) + 1;
                int standardCell = table_Grid.StandardPoint % 3;

                int diffRow = Row - standardRow;
                int diffCell = Cell - standardCell;

                int targetRow = ((data.pos - 1) / 3) + 1;
                int targetCell = (data.pos - 1) % 3;

                int applyRow = targetRow + diffRow;
                int applyCell = targetCell + diffCell;

                if (applyCell < 0 || applyCell > 2 || applyRow < 1 || applyRow > 3)
                {

                }
                else
                {
                    int applyPos = ((applyRow - 1) * 3) + applyCell % 3;
                    LineData applyData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(applyPos);

                    if (applyData && applyData.LineCreature != this && applyData.LineCreature != null)
                    {
                        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(applyData);
                    }
                    if (applyData && applyData.LineCreature != this)
                    {
                        listLineData.Add(applyData);
                    }
                }
            }

        }
        MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(listLineData);
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirm(this, null));
    }

    /// <summary>
    /// Called once per hit of an attack. hitCount counts the hits down, and the result is shown and
    /// HP stored only when it reaches zero or below. Returns false only when a server result exists
    /// and its Damage is 0. Every other path returns true, including the case with no result
    /// outside test or formation battles.
    /// </summary>
    public override bool DoDamage(int damage, GlobalDefines.eCreatureSpecialPositionType ePosType)
    {
        hitCount--;

        S2C_HP s2cHP = MonoSingleton<BattleManager>.Instance.GetTargetDamage(this);

        if (s2cHP != null)
        {
            if (s2cHP.Damage == 0)
            {
                GlobalDefines.eFSM_Creature_State eState = GlobalDefines.eFSM_Creature_State.NONE;
                // A zero-damage result switches to EVADE on every hit, not just the last one. The
                // argument is JUMPMOVE when the enemy was jumping and NONE otherwise.
                if (_fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.JUMPMOVE)
                {
                    eState = GlobalDefines.eFSM_Creature_State.JUMPMOVE;
                }

                _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.EVADE, eState);
            }
        }

        if (hitCount <= 0)
        {
            // Without a server result, the display still runs in TestBattle or Formation mode, and
            // RemoveTargetResult is then called with null.
            if (s2cHP != null || MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            {
                MonoSingleton<BattleManager>.Instance.RemoveTargetResult(s2cHP);

                if (s2cHP != null)
                {
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, s2cHP.Damage, s2cHP.IsCri, false);

                    _netMonsterInfo.HP = s2cHP.HP;

                    //if not hit
                    //hit damage 0
                    if (s2cHP.Damage == 0)
                    {
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.OriginalPositionEvade(this));
                    }
                    else
                    {
                        // The log text key is chosen by whether IsCri is 0, and the message is
                        // formatted with this enemy's name and the damage.
                        string key = s2cHP.IsCri == 0 ? "636" : "637";
                        Creature creature = MonoSingleton<BattleManager>.Instance.GetCreature(s2cHP.Aid_Doer);
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format(key, GetName(), s2cHP.Damage)));
                    }
                }
                else
                {
                    // Random.Range with int arguments excludes the maximum, so the shown number is
                    // 1 to 99 and the crit flag is 0 or 1.
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, UnityEngine.Random.Range(1, 100), (byte)UnityEngine.Random.Range(0, 2), false);
                }

                if (_netMonsterInfo.HP <= 0)
                {
                    _netMonsterInfo.HP = 0;
                }
            }

            // The buff effect is spawned on the last hit whether or not any result was applied.
            MonoSingleton<BattleManager>.Instance.SpwanBuffect(GetAid());
        }

        if (s2cHP != null)
        {
            return !(s2cHP.Damage == 0);
        }
        else
        {
            if (MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            {
                return true;
            }
        }

        return true;
    }

    public override object GetTable()
    {
        return TableMonster;
    }

    public override string GetBattleImg()
    {
        return _table_Monster.MonsterTbarIconID;
    }

    public override ulong GetAid()
    {
        return _netMonsterInfo.Aid;
    }

    /// <summary>
    /// obj is cast with as, so anything other than a MonsterEnterInfo leaves the field null.
    /// Start's attribute update then skips on its null check.
    /// </summary>
    public override void SetActorInfo(object obj)
    {
        base.SetActorInfo(obj);
        _netMonsterInfo = obj as MonsterEnterInfo;
    }

    /// <summary>
    /// Storing a zero HP also moves the FSM to DIE at once. DoDamage, by contrast, only stores the
    /// value.
    /// </summary>
    public override void SetHp(ushort hp)
    {
        _netMonsterInfo.HP = hp;

        if (_netMonsterInfo.HP <= 0)
        {
            _netMonsterInfo.HP = 0;
            Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.DIE);
        }
    }

    public override GlobalDefines.eCreatureState Live()
    {
        return _netMonsterInfo.HP <= 0 ? GlobalDefines.eCreatureState.DIE : GlobalDefines.eCreatureState.LIVE;
    }

    public override string GetCurrentHPString()
    {
        return _netMonsterInfo.HP + " / " + _netMonsterInfo.MaxHP;
    }
    /// <summary>
    /// Returns HP as a fraction of MaxHP, computed in float so integer division does not round it
    /// to 0. For example, 30 of 120 gives 0.25.
    /// </summary>
    public override float GetCurrentHpSlider()
    {
        return (float)_netMonsterInfo.HP / (float)_netMonsterInfo.MaxHP;
    }
    public override ushort GetCurrentHP()
    {
        return _netMonsterInfo.HP;
    }

    /// <summary>
    /// Returns an empty name when no monster table was loaded, as after the lobby and formation
    /// Init paths.
    /// </summary>
    public override string GetName()
    {
        if (_table_Monster == null)
        {
            return string.Empty;
        }

        return _table_Monster.Name;
    }

    public override string GetLevel()
    {
        return _netMonsterInfo.Level.ToString();
    }

    public override int GetIntLevel()
    {
        return _netMonsterInfo.Level;
    }

    public int GetInfoAccLevel()
    {
        return _table_Monster.Req_InfoAccLevel;
    }

    public override string GetTableKey()
    {
        return _table_Monster.Key;
    }

    public override double TurnSpeed()
    {
        return _table_MonsterAblity.TurnSpeed;
    }
    /// <summary>
    /// A buff applies only when each of its three lists contains the matching value for this
    /// monster: body type, class type and role type. An empty list in any of them rejects the buff.
    /// </summary>
    public override bool IsBuffPossible(Table_BuffEffect_Client buff)
    {
        if (buff.ApplyActorBodyType.Exists(a => a == _table_Monster.ActorBodyType) &&
            buff.ApplyActorClassType.Exists(a => a == _table_Monster.ActorClassType) &&
            buff.ApplyActorRoleType.Exists(a => a == _table_Monster.RoleType))
        {
            return true;
        }
        else
        {
            return false;
        }
    }
}
