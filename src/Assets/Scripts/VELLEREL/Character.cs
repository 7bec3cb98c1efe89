using UnityEngine;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

public class Character : Creature
{
    private Table_PC _table_PC;
    private Table_CharSkin _table_skin;
    private Table_PCAbility _table_PCAblity;
    private ClientPcInfo _PCInfo;


    
    private ClientPcInfo _PCTrasFormerInfo;
    #region Exclusive to the monster book, monster book lobby


    private Table_SkillLevel _table_WaitSkillLevel;
    public List<Table_SkillLevel> TableSkillLevel { get { return _table_SkillLevel; } }
    public Table_SkillLevel TableWaitSkillLevel { get { return _table_WaitSkillLevel; } }
    public LO_ClientNetwork.SkillInfo WaitSkillInfo { get { return _waitSkillInfo; } }



    private List<Table_SkillLevel> _table_SkillLevel = new List<Table_SkillLevel>();


    private LO_ClientNetwork.SkillInfo _waitSkillInfo;
    #endregion

    #region Fix the skill data update during the battle and update the UI variable. (Important concept)


    public Table_PC TablePC { get { return _table_PC; } }
    public Table_CharSkin TableSkin { get { return _table_skin; } }
    public Table_PCAbility TablePCAblity { get { return _table_PCAblity; } }

    public Table_Skill ReadyTableSkill { get; set; }
    public Table_SkillLevel ReadyTableSkillLevel { get; set; }

    //New Party Exploration Variable
    public bool SelectAction { get; set; } //Have you already selected an action?
    public bool Reservation { get; set; } //Has the action been reserved through Auto Sortie?


    #endregion

    private LO_ClientNetwork.PCEnterInfo _pcEnterInfo;
    public LO_ClientNetwork.PCEnterInfo PcEnterInfo
    {
        get { return _pcEnterInfo; }
        set { _pcEnterInfo = value; }
    }
    private LO_ClientNetwork.PCEnterInfo _originalPcData; 
    public LO_ClientNetwork.PCEnterInfo PcOriginalData
    {
        get { return _originalPcData; }
    }
    public ClientPcInfo PC
    {
        get 
        {
            if (_changeSkill)
                return _PCTrasFormerInfo;
            else
                return _PCInfo; 
        }
    }
    private List<Transform> _playingSkillEffects = new List<Transform>();
    private bool _changeSkill = false;
    private bool _isPlayOneCutinDestroy;
    private LO_ClientNetwork.PCInfo _netPCInfo = new LO_ClientNetwork.PCInfo();
    #region Feature


    //Add Listener 
    public override void Awake()
    {
        base.Awake();
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSelectCreature);
        EventManager.BattleStartListening(this, 13u, HandlerPacketRemoveBuff);
    }

    protected override void Start()
    {
        base.Start();
        if (_fsm.GetCountState() == 0)
        {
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
			_animator = GetComponentInChildren<CreatureAnimator>();
			_animator.SetCreature(this);
			_eCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        }
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        base.OnEvent(msg);
        var type = msg.Type;
        switch (type)
        {
            case EventSystem.eType.BattleSelectCreature:
                var data = msg as EventSystem.Msg.BattleSelectCreature;

                if (data.selectCreature == null)
                {
                    FadeIn(0.5f);
                }
                else if (data.selectCreature != this)
                {
                    FadeOut();
                }
                else
                {
                    FadeIn(0.5f);
                }
                break;
        }
    }
    #endregion
    #region Net
    public void InitRoundEnd()
    {
        NetTurnValue = CurrentTurnValue;
    }

    /// <summary>
    /// When the skill data is updated
    /// </summary>
    public void OnSkillUpdate()
    {
        _table_Skill.Clear();
        _table_SkillLevel.Clear();

        foreach (var skillInfo in _PCInfo.HaveSkillList)
        {
            if (!string.IsNullOrEmpty(skillInfo.SkillKeyString) && !string.Equals("0", skillInfo.SkillKeyString))
            {
                _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString));
                TableSkillLevel.Add(SingleTon<DataManager>.Instance.GetTableSkillLevel(skillInfo.SkillKeyString, skillInfo.SkillLevel));
            }
        }
    }
    /// <summary>
    /// Init character
    /// </summary>
    /// <param name="pcInfo"> character info</param>
    public void InitCharacter(ClientPcInfo pcInfo, bool reset_Scale = false)
    {

        _PCInfo = pcInfo;
        _table_PC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);



        _table_skin = pcInfo.CurrentSkin;

        #region Exclusive to the battlefield

        _table_Skill.Clear();
        _table_SkillLevel.Clear();

        foreach (var skillInfo in pcInfo.HaveSkillList)
        {
            if (!string.IsNullOrEmpty(skillInfo.SkillKeyString) && !string.Equals("0", skillInfo.SkillKeyString))
            {
                Table_Skill table_Skill = SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString);
                _table_Skill.Add(table_Skill);

                Table_SkillLevel table_SkillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillInfo.SkillKeyString, skillInfo.SkillLevel);
                TableSkillLevel.Add(table_SkillLevel);

                if (!string.Equals(table_Skill.DescChange_Wait, "0") || !string.Equals(table_Skill.IconChange_Wait, "0"))
                {
                    TableWaitSkill = table_Skill;
                    _table_WaitSkillLevel = table_SkillLevel;
                    _waitSkillInfo = skillInfo;
                }
            }
        }
        _eCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(pcInfo.Index);

        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }
        _model = MonoSingleton<ObjectPools>.Instance.SpawnCreature(_table_skin.PCModelID, transform).gameObject;

        _animator = _model.GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);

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


        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        #endregion
    }



    #region Transformation area


    public void ChangeCharacter(ClientPcInfo pcInfo, bool change)
    {

        _PCTrasFormerInfo = pcInfo;
        _changeSkill = change;
        if (!change)
        {
            pcInfo = _PCInfo;
        }
        _table_Skill.Clear();
        _table_SkillLevel.Clear();

        foreach (var skillInfo in pcInfo.HaveSkillList)
        {
            if (!string.IsNullOrEmpty(skillInfo.SkillKeyString) && !string.Equals("0", skillInfo.SkillKeyString))
            {
                Table_Skill table_Skill = SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString);
                _table_Skill.Add(table_Skill);

                Table_SkillLevel table_SkillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillInfo.SkillKeyString, skillInfo.SkillLevel);
                TableSkillLevel.Add(table_SkillLevel);

                if (!string.Equals(table_Skill.DescChange_Wait, "0") || !string.Equals(table_Skill.IconChange_Wait, "0"))
                {
                    TableWaitSkill = table_Skill;
                    _table_WaitSkillLevel = table_SkillLevel;
                    _waitSkillInfo = skillInfo;
                }
            }
        }
        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(pcInfo.Index);
        if (_animator != null)
        {
            DestroyImmediate(_animator);
            _animator = null;
        }
        if (_model != null)
        {
            DestroyImmediate(_model);
            _model = null;
        }
        _model = SingleTon<ResourceManager>.Instance.LoadCharacter(change ? _table_skin.PCModelID_CH : _table_skin.PCModelID, transform, false);

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);
        InitRendererObjects();
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();

        bound  = Common.GetMaxBound(gameObject);
        _collier.center = bound.center - transform.position;
        _collier.size = new Vector3(bound.size.x, bound.size.y, 1);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.TransformationChr(this));
    }
    internal void SetAlpha(float a)
    {
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            var color = rendererObjects[i].sharedMaterial.color;
            color.a = a;
            _listRendererBlock[i].SetColor("_Color", color);
            rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
        }
    }

    #endregion

    #endregion

	/// <summary>
    /// Lobby Init character
    /// </summary>
    /// <param name="pcInfo"> character info</param>
    /// <returns></returns>
    public System.Collections.IEnumerator InitCharacterLobby(ClientPcInfo pcInfo, bool reset_Scale, SpritePixelPerfect perfect, Table_CharSkin tCharSkin)
    {
        _PCInfo = pcInfo;
        _table_PC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);
        _table_skin = tCharSkin;
        _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(pcInfo.HaveSkillList[0].SkillKeyString));
        _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(pcInfo.HaveSkillList[1].SkillKeyString));
        _eCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(pcInfo.Index);

        if (_fsm.GetCountState() == 0)
        {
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
            _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);
        }

		yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _table_skin.PCModelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();
        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        _animator.Animator.Update(Time.deltaTime);
        UpdateBoundBoxMesh();
        perfect.Zoom(this);
    }

    public System.Collections.IEnumerator InitCharacterBook(Table_CharCollection tPC, bool reset_Scale, SpritePixelPerfect perfect, Table_CharSkin tSkin)
    {
        //Skill Info Init
        _table_Skill = SingleTon<DataManager>.Instance.GetTableSkill(tPC, (byte)tPC.Char_Grade);

        _table_PC = SingleTon<DataManager>.Instance.GetTablePC(tPC.Char_Key);

        _table_skin = tSkin; //PC Skin table.

        _eCreatureType = GlobalDefines.eCreatureType.CHARACTER;

        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(tPC.Key);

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
        _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);

		yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _table_skin.PCModelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();
        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        _animator.Animator.Update(Time.deltaTime);
        UpdateBoundBoxMesh();
        InitRendererObjects();
        perfect.Zoom(this);
    }
    public void InitCharacterBookChangeSkin(Table_CharCollection tPC, bool reset_Scale, SpritePixelPerfect perfect, Table_CharSkin tSkin)
    {
        //Skill Info Init
        _table_Skill = SingleTon<DataManager>.Instance.GetTableSkill(tPC, (byte)tPC.Char_Grade);

        _table_PC = SingleTon<DataManager>.Instance.GetTablePC(tPC.Char_Key);

        _table_skin = tSkin; //PC Skin table.

        _eCreatureType = GlobalDefines.eCreatureType.CHARACTER;

        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(tPC.Key);

        SingleTon<ResourceManager>.Instance.LoadCharacter(_table_skin.PCModelID, transform, reset_Scale);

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
        _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();
        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        _animator.Animator.Update(Time.deltaTime);
        UpdateBoundBoxMesh();
        InitRendererObjects();
        perfect.Zoom(this);
    }

	/// <summary>
    /// When used outside of War Mode, the formation UI will be initialized.
    /// </summary>
    /// <param name="pcInfo"> character info</param>
    public System.Collections.IEnumerator InitCharacterFormation(ClientPcInfo pcInfo, bool reset_Scale = false, System.Action end = null)
    {
        _PCInfo = pcInfo;
        _table_PC = SingleTon<DataManager>.Instance.GetTablePC(pcInfo.Index);
        _table_skin = pcInfo.CurrentSkin;
        _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(pcInfo.HaveSkillList[0].SkillKeyString));
        _table_Skill.Add(SingleTon<DataManager>.Instance.GetTableSkill(pcInfo.HaveSkillList[1].SkillKeyString));

        _eCreatureType = GlobalDefines.eCreatureType.CHARACTER;

        _table_PCAblity = SingleTon<DataManager>.Instance.GetTablePCAbility(pcInfo.Index);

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
        _fsm.AddState<CreatureState_Wait>(gameObject, GlobalDefines.eFSM_Creature_State.WAIT);

		yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _table_skin.PCModelID, transform, reset_Scale));

        _animator = GetComponentInChildren<CreatureAnimator>();
        _animator.SetCreature(this);
        _specialPosition = GetComponentInChildren<CreatureSpecialPosition>();
        _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
        UpdateBoundBoxMesh();
        InitRendererObjects();
        if (end != null)
        {
            end();
            end = null;
        }
    }

    private void HandlerPacketRemoveBuff(LO_ClientNetwork.IPacketHandler obj)
    {
        LO_ClientNetwork.S2C_REMOVE_BUFF d = obj as LO_ClientNetwork.S2C_REMOVE_BUFF;
        if (d.Aid == GetAid())
        {
            if (d.IsTransform == 1)
            {

                IsChangeTransform = true;
                ChangeCharacter(null, false);
            }
        }
    }


    #region Virtual Method

    /// <summary>
    /// event to be sent whenever there is any change in the composition
    /// </summary>
    public void OnSquadChnage()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSquadChange(this));
    }

    //When an action is selected by clicking on the UI
    protected override void OnPick()
    {
        base.OnPick();

        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSquadChange(this));
    }

    /// <summary>
    ///When dead, check the death effect to be played when it reaches 25%.
    /// </summary>
    /// <returns></returns>
    public bool IsCutinDestroy()
    {
        if (!_isPlayOneCutinDestroy)
        {
            if (_pcEnterInfo.MaxHP * 0.25 >= _pcEnterInfo.HP)
            {
                _isPlayOneCutinDestroy = true;
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// When using a skill
    /// </summary>
    public override void OnSelectCreature()
    {
        MonoSingleton<BattleManager>.Instance.SelectCharacter = this;
        if (MonoSingleton<BattleManager>.Instance.SelectCharacter != null)
        {
            GameSoundManager.Instance.PlayVoice(MonoSingleton<BattleManager>.Instance.SelectCharacter.GetPcInfo().Index, GlobalDefines.VOICETYPE.BATTLEFOCUS);
        }
        MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue = MonoSingleton<BattleManager>.Instance.SelectCharacter.NetTurnValue;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.UIBattleDel(MonoSingleton<BattleManager>.Instance.SelectCharacter, false));
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
    }

    public override void OnTargetCreature()
    {
        Transform selectCreatureLineData = transform;
        List<LineData> cads = new List<LineData>();
        MonoSingleton<BattleManager>.Instance.SelectCharacter.SetTarget(this);
        Table_Skill skill = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill;

        Table_SkillLevel skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skill.Key, 1);

        Table_Grid gridInfo = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        var gridDataList = SingleTon<DataManager>.Instance.GetTargetGridData(gridInfo);
        // Splash, Cleave, Line Attack Processing Area

        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Clear();

        //단일 라인 정보 무조건 추가
        LineData lineAttack = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(LineSpot - 1);
        MonoSingleton<BattleManager>.Instance.SelectUICreature.LineAttack = false;
        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(lineAttack);

        cads.Add(lineAttack);

        foreach (var data in gridDataList)  // Process the checked number into a Vector2Int array.
        {
            if (skill.TargetType == 3)
            {
                int row_a = 2; // Row value from gridInfo's Standard pos
                int cen_a = 1;
                int row = Row - row_a; // Row value from gridInfo's Standard pos
                int cen = Cell - cen_a; // Column value from gridInfo's standard position

                int row_b = ((data.pos - 1) / 3) + 1;
                int cen_b = (data.pos - 1) % 3;

                int row_c = row_b + row;
                int cen_c = cen_b + cen;

                if (cen_c >= 0 && cen_c <= 2 && row_c >= 1 && row_c <= 3)
                {
                    int givenValue = ((row_c - 1) * 3) + (cen_c % 3);

                    LineData lineData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(givenValue);

                    if (lineData && lineData.LineCreature != this)
                    {
                        if (lineData.LineCreature != null)
                        {
                            MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(lineData);
                            cads.Add(lineData);
                        }
                    }
                }

            }
            else if (skill.TargetType == 2)
            {

                int row1 = gridInfo.StandardPoint / 3 + 1;
                int cen1 = gridInfo.StandardPoint % 3; // Column value from gridInfo's standard position

                int row = Row - row1;
                int cen = Cell - cen1;

                int row_b = ((data.pos - 1) / 3) + 1;
                int cen_b = (data.pos - 1) % 3;

                int row_c = row_b + row;
                int cen_c = cen_b + cen;


                if (cen_c >= 0 && cen_c <= 2 && row_c >= 1 && row_c <= 3)
                {
                    int givenValue = ((row_c - 1) * 3) + (cen_c % 3);


                    LineData lineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(givenValue);

                    if (lineData && lineData.LineCreature != this)
                    {
                        if (lineData.LineCreature != null)
                        {
                            MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(lineData);
                        }
                    }

                    if (lineData && lineData.LineCreature != this)
                    {
                        cads.Add(lineData);
                    }
                }

            }
        }

		MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(cads);


		EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirm(this, cads[0]));

    }

    public override bool DoDamage(int damage, GlobalDefines.eCreatureSpecialPositionType ePosType)
    {
        LO_ClientNetwork.S2C_HP target_Damage = MonoSingleton<BattleManager>.Instance.GetTargetDamage(this);

        hitCount--;
        if (target_Damage != null && target_Damage.Damage == 0)
        {
            var state = GlobalDefines.eFSM_Creature_State.NONE;
            if (_fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.JUMPMOVE)
                state = GlobalDefines.eFSM_Creature_State.JUMPMOVE;
            _fsm.ChangeState(GlobalDefines.eFSM_Creature_State.EVADE, state);
        }

        
        if (hitCount <= 0)
        {
            //Damage Apply
            if (target_Damage != null || MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            {
                MonoSingleton<BattleManager>.Instance.RemoveTargetResult(target_Damage);

                if (target_Damage != null)
                {
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, target_Damage.Damage, target_Damage.IsCri);
                    _pcEnterInfo.HP = target_Damage.HP;
                    if (target_Damage.Damage == 0)
                    {
                        //Evade

                        EventSystem.Handler.Broadcast(new EventSystem.Msg.OriginalPositionEvade(this));
                    }
                    else
                    {
                        string _text = target_Damage.IsCri == 0 ? "636" : "637";
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format(_text, GetName(), target_Damage.Damage)));
                    }
                }
                else
                {
                    MonoSingleton<UIDamageSpawner>.Instance.Spawn(GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy, Random.Range(1, 100), (byte)Random.Range(0,2));
                }


                if (_pcEnterInfo.HP <= 0)
                    _pcEnterInfo.HP = 0;
            }

            MonoSingleton<BattleManager>.Instance.SpwanBuffect(this.GetAid());
        }
        else
        {
        }
        if (target_Damage != null)
            return !(target_Damage.Damage == 0);
        else if (MonoSingleton<BattleManager>.Instance.TestBattle || MonoSingleton<BattleManager>.Instance.Formation)
            return true;
        else
        {
#if UNITY_EDITOR
            Debug.LogError("Unexpected Packet Error Occurred!");
#endif

            return false;
        }

    }

    /// <summary>
    /// Animation play rules are derived
    /// </summary>
    /// <param name="aniType"></param>
    public override void PlayAnimation(GlobalDefines.eAndroidAnimationType aniType, bool reset = true)
    {
        base.PlayAnimation(aniType, reset);
    }

    public void UpdateAnim()
    {
        Animator.Animator.Update(Time.deltaTime);
    }

    public override string GetName()
    {
        if (_table_PC == null)
            return string.Empty;

		return _table_PC.Name;
	}

    public override string GetLevel()
    {
        return _PCInfo.Level.ToString();
    }

    public override string GetCurrentHPString()
    {
        return _pcEnterInfo.HP + " / " + _pcEnterInfo.MaxHP;
    }

    public override ushort GetCurrentHP()
    {
        return _pcEnterInfo.HP;
    }
    public override ushort GetMaxHP()
    {
        return _pcEnterInfo.MaxHP;
    }
    public override float GetCurrentHpSlider()
    {
        return (float)_pcEnterInfo.HP / (float)_pcEnterInfo.MaxHP;
    }

    public override string GetBattleImg()
    {
        if (_changeSkill)
        {
            return _table_skin.PCTbarIconID_CH;
        }
        return _table_skin.PCTbarIconID;
    }

    public override void SetActorInfo(object obj)
    {
        base.SetActorInfo(obj);
        _pcEnterInfo = obj as LO_ClientNetwork.PCEnterInfo;
        _originalPcData = UtilityEx.DeepCopy(_pcEnterInfo) as LO_ClientNetwork.PCEnterInfo;
    }
	//Common Features
	public void SetPcInfo(ClientPcInfo pcInfo)
	{
		_PCInfo = pcInfo;
	}

	public ulong GetPcID()
    {
        return _PCInfo.PCId;
    }

    public ClientPcInfo GetPcInfo()
    {
        return _PCInfo;
    }

    public override ulong GetAid()
    {
        if (_pcEnterInfo == null)
            return 0;

        return _pcEnterInfo.Aid;
    }

    public override void SetHp(ushort hp)
    {
        _pcEnterInfo.HP = hp;
        if (_pcEnterInfo.HP <= 0)
        {
            _pcEnterInfo.HP = 0;
            Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.DIE);
        }
    }


    public override GlobalDefines.eCreatureState Live()
    {
        if (_pcEnterInfo == null)
            return GlobalDefines.eCreatureState.NONE;

        return _pcEnterInfo.HP <= 0 ? GlobalDefines.eCreatureState.DIE : GlobalDefines.eCreatureState.LIVE;
    }

    public override string GetTableKey()
    {
        return _table_PC.Key;
    }

    public override double TurnSpeed()
    {
        return _table_PCAblity.TurnSpeed;
    }

    public override object GetTable()
    {
        return TablePC;
    }

    public override bool IsBuffPossible(Table_BuffEffect_Client buff)
    {
        if (buff.ApplyActorBodyType.FindIndex(o => o == TablePC.ActorBodyType) != -1
            && buff.ApplyActorClassType.FindIndex(o => o == TablePC.ActorClassType) != -1
            && buff.ApplyActorRoleType.FindIndex(o => o == TablePC.RoleType) != -1)
        {
            return true;
        }

        return false;
    }
    #endregion


    public void RemoveMoveEvent(GlobalDefines.eAndroidAnimationType type)
    {
        AnimationClip _ani = _animator.GetClip(type);
        if(_ani != null)
        {
            List<AnimationEvent> _aniList = new List<AnimationEvent>();
            for (int i = 0; i < _ani.events.Length; i++)
            {
                if (string.Equals(_ani.events[i].functionName, "EventMoveMotionStart") ||
                    string.Equals(_ani.events[i].functionName, "EventMoveMotionEnd") ||
                    string.Equals(_ani.events[i].functionName, "EventMoveMotionBackStart") ||
                    string.Equals(_ani.events[i].functionName, "EventMoveMotionBackEnd")
                    )
                    continue;
                else
                    _aniList.Add(_ani.events[i]);
            }

            _ani.events = _aniList.ToArray();
        }
    }

    public void PreloadFx()
    {
        if (_model != null)
        {
            PlayMakerFSM[] ps = _model.GetComponentsInChildren<PlayMakerFSM>(true);
            foreach (var p in ps)
            {
                if (p == null)
                    continue;

                for(int i = 0; i < p.FsmStates.Length; ++i)
                {
                    var state = p.FsmStates[i];
                    foreach (var a in state.Actions)
                    {
                        CreateObject co = a as CreateObject;
                        if (co == null || co.gameObject == null)
                            continue;

                        GameObject go = co.gameObject.Value;
                        if (go == null)
                            continue;

                        MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectEx(go.name, 1);
                    }
                }
            }
        }
    }
	internal override void OnBattleCutinAnimEvent()
	{
		_PCInfo.OnBattleCutinAnimEvent();
	}


}
