/*
 * Abstract base for battle and lobby creatures. It maps a 1-based grid slot to a cell, a row and a
 * stage LineData, holds turn values and targets, builds a box collider for picking, and fades or
 * tints its renderers through per-renderer MaterialPropertyBlocks. Awake resets the turn values
 * and caches the transform. Start then subscribes to the new-turn packet, collects fadeable
 * renderers, ensures a SortingGroup and a collider, and adds a CreatureBuffEffect. The fade
 * coroutines need rendererObjects, _listRendererBlock and the cached colors array to share one
 * index order. Subclasses supply damage, life state, table data and HP or level display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Implements EventSystem.Listener so OnEvent can receive messages. OnDestroy removes it from both
/// the EventSystem handler and EventManager.
/// </summary>
public abstract class Creature : PickableObject, EventSystem.Listener
{
	private int IsometricRangePerYUnit = 100;
	protected GlobalDefines.eCreatureType _eCreatureType;	// 캐릭터, 몬스터 구분
	protected Creature _Target;								// 타겟에 대한 정보 ( InfoBoard, HP,WP,SP)
	protected List<LineData> _MultiTarget = new List<LineData>();	// 멀티 타입의 스킬 타겟들
	protected LineData _TargetGird;							// 타겟에 대한 정보 ( InfoBoard, HP,WP,SP)
	protected Transform _MoveTargetPos;								// 캐릭터의 이동 위치
	protected UIButton _btnSelect;										// 타겟 선택 버튼

    [SerializeField]
	protected int _CurrentTurnValue = 10;		// TurnValue
	protected int _netTurnValue = 10;
    public int CurrentTurnValue
    {
        get { return _CurrentTurnValue; }
        set { _CurrentTurnValue = value; }
    }
    public int NetTurnValue
    {
        get { return _netTurnValue; }
        set { _netTurnValue = value; }
    }
    public int NextTurnSpeed()
    {
        return _CurrentTurnValue;
    }
	[SerializeField]
	protected int	_lineSpot;								// 캐릭터 번호
    /// <summary>
    /// Slot numbers are 1-based. For a character, slot 1 gives cell (9-1)%3 = 2 and row 1, slot 5
    /// gives cell 1 and row 2, and slot 9 gives cell 0 and row 3, so cells count right to left. For
    /// a monster, slot 1 gives cell 0 and slot 5 gives cell 1, so cells count left to right.
    /// Characters and monsters look up separate line tables using the 0-based index.
    /// </summary>
    public int LineSpot
    {
        get { return _lineSpot; }
        set
        {
            _lineSpot = value;
            if (CreatureType == GlobalDefines.eCreatureType.CHARACTER)
            {
                _Cell = (9 - _lineSpot) % 3;
                _Row = (_lineSpot - 1) / 3 + 1;
                this.LineData = StageMapData.Instance.GetCharacterLineData(_lineSpot - 1);
            }
            else
            {
                _Cell = Mathf.Abs(LineSpot - 1) % 3;
                _Row = (_lineSpot - 1) / 3 + 1;
                this.LineData = StageMapData.Instance.GetMonsterLineData(_lineSpot - 1);
            }
            // The back-link from the stage line to this creature is only made when the map has a
            // line for that slot.
            if (this.LineData != null)
                this.LineData.LineCreature = this;
        }
    }
	[SerializeField]
	protected int _Cell;							// 캐릭터 번호
    public int Cell { get { return _Cell; } }
	[SerializeField]
	protected int _Row;								// 캐릭터 번호
    public int Row { get { return _Row; } }

    /// <summary>
    /// Created in Start if still null. AddTargetLobby replaces its contents with a single entry.
    /// </summary>
    public List<Creature> MultiTargetEnemy { get; set; }
    public List<ulong> TargetAidList { get; set; }
	protected FSMSystem<GlobalDefines.eFSM_Creature_State> _fsm = new FSMSystem<GlobalDefines.eFSM_Creature_State>();
	public FSMSystem<GlobalDefines.eFSM_Creature_State> Fsm { get { return _fsm; } }

	protected UICreatureInfo _uiCreatureInfo;
	protected CreatureSpecialPosition _specialPosition;
	public CreatureSpecialPosition SpecialPosition { get { return _specialPosition; } }

	protected UnityEngine.Rendering.SortingGroup _sortingGroup;
    bool _updateSortingGroup = true;
    public bool UpdateSortingGroup { get { return _updateSortingGroup;  } set { _updateSortingGroup = value;  } }
	protected CreatureAnimator _animator;
    public GlobalDefines.eAndroidAnimationType CurIdle { get; set; }
    public CreatureAnimator Animator { get { return _animator; } }
	protected LobbyCreatureAnimator _lobbyAnimator;
    public LobbyCreatureAnimator LobbyAnimator { get { return _lobbyAnimator; } }
	private GameObject	_GameObject;
	protected BoxCollider _collier;
	protected GameObject _model;

    protected int HP { get; set; }
    public int hitCount { get; set; }
    public Transform mTransform { get; set; }
    public bool IsChangeTransform { get; set; }

    /// <summary>
    /// Defaults to skill1 until a caller picks another skill animation.
    /// </summary>
    GlobalDefines.eAndroidAnimationType _ReadySkill = GlobalDefines.eAndroidAnimationType.skill1;
    public GlobalDefines.eAndroidAnimationType ReadySkill
    {
        get { return _ReadySkill; }
        set { _ReadySkill = value; }
    }
    Table_Skill _ReadySkillTable = null;
    public Table_Skill ReadySkillTable
    {
        get { return _ReadySkillTable; }
        set { _ReadySkillTable = value; }
    }
    GlobalDefines.eAndroidAnimationType _EditorReadySkill;
    public GlobalDefines.eAndroidAnimationType EditorReadySkill
    {
        get { return _EditorReadySkill; }
        set { _EditorReadySkill = value; }
    }
    public string NameTag { get; set; }

    public Vector3 CurrentPos { get; set; }
    /// <summary>
    /// TurnInfo feeds the turn values through SetTurnInfo. ViewTurnInfo is only stored here.
    /// </summary>
    public LO_ClientNetwork.TurnInfo TurnInfo { get; set; }
    public LO_ClientNetwork.TurnInfo ViewTurnInfo { get; set; }

    public Creature Target
    {
        get { return _Target; }
    }

    public GlobalDefines.eActionType ActionType { get; set; }
    /// <summary>
    /// Holds only renderers whose shared material has a _Color with nonzero alpha. Index i matches
    /// _listRendererBlock[i] and colors[i].
    /// </summary>
    protected Renderer[]		rendererObjects;
    // 이미 생성된 속성 블록 복사본들을 여기에 보관한다.
    protected List<MaterialPropertyBlock> _listRendererBlock = new List<MaterialPropertyBlock>();
    public Vector3 in_pixels = Vector3.zero;  // Match the pixels in the sprite

    public GlobalDefines.eCreatureType CreatureType
    {
        get { return _eCreatureType; }
    }

	Panel_BattleCharacterDetail _battleDetailInfo;
    /// <summary>
    /// Last bounds computed by Start, UpdateBoundBox or UpdateBoundBoxMesh. It stays an empty
    /// Bounds if Start found an existing collider and no update ran.
    /// </summary>
    protected Bounds bound = new Bounds();
	private int OrderInLayer;
	public Color ChangeColor = Color.white;

	/// <summary>
	/// Each subclass must provide damage handling, life state, its battle image, id, table key and
	/// data, and the buff check.
	/// </summary>
	public abstract bool DoDamage(int damage, GlobalDefines.eCreatureSpecialPositionType ePosType);
	public abstract GlobalDefines.eCreatureState Live();
	public abstract string GetBattleImg();
	public abstract ulong GetAid();
	public abstract string GetTableKey();
	public abstract object GetTable();
	public abstract bool IsBuffPossible(Table_BuffEffect_Client buff);

	#region Unity Handler
	/// <summary>
	/// Both turn values are reset here so they are equal before any TurnInfo arrives.
	/// </summary>
	public virtual void Awake()
	{
		_CurrentTurnValue = 10;
		_netTurnValue = CurrentTurnValue;
		mTransform				= transform;
		_GameObject				= gameObject;
        CenterTargetGrid = -1;          // cache Stage에서 셋팅해준다
	}

	protected virtual void Start()
	{
		// On each new turn the listener destroys an open detail panel. The registration is removed
		// in OnDestroy by EventManager.StopListening.
		EventManager.BattleStartListening(this, LO_ClientNetwork.PacketID.S2C_StartNewTurn, (obj)=>{HandlerPacketStartNewTurn(obj); });

		// Must run before any fade uses the property blocks. FadeSequenceOutColor and
		// FadeSequenceFadein wait until rendererObjects is set.
		InitRendererObjects();

		// Reuses an existing SortingGroup or adds one, then sets its order to 1. GetSortingOrder
		// and GetSortingGroup read this field, so they need Start to have run.
		_sortingGroup = gameObject.GetComponent<UnityEngine.Rendering.SortingGroup>();
		if(_sortingGroup == null)
			_sortingGroup = gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();
		_sortingGroup.sortingOrder = 1;

		_specialPosition = this.GetComponentInChildren<CreatureSpecialPosition>();
        CurIdle = GlobalDefines.eAndroidAnimationType.idle01;

        // A BoxCollider already on the object or a child is kept as is. Only when there is none is
        // one added on the root, sized to the combined bounds with depth fixed at 1 and centred by
        // the offset from the root position.
        _collier = gameObject.GetComponentInChildren<BoxCollider>();
        if (_collier == null)
        {
            bound = Common.GetMaxBound(gameObject);
            _collier = gameObject.AddComponent<BoxCollider>();
            _collier.center = bound.center - transform.position;
            _collier.size = new Vector3(bound.size.x, bound.size.y, 1);
        }
        if (MultiTargetEnemy == null)
            MultiTargetEnemy = new List<Creature>();

        // In test battles the collider is refit to the mesh bounds straight away.
        if (BattleManager.Instance.TestBattle)
        {
            UpdateBoundBoxMesh();
        }

        // Adds a new CreatureBuffEffect component every time Start runs.
        gameObject.AddComponent<CreatureBuffEffect>();
    }

	protected virtual void OnDestroy()
	{
		EventSystem.Handler.RemoveListner(this);
		EventManager.StopListening(this);
	}

    /// <summary>
    /// Collects renderers, inactive ones included, and filters them to the fadeable set. It creates
    /// one property block per kept renderer, seeded from that renderer's current block. Blocks are
    /// appended to _listRendererBlock.
    /// </summary>
    public void InitRendererObjects()
    {
        rendererObjects = this.GetComponentsInChildren<Renderer>(true);

        // FadeInOut에 쓰일 오브젝트를 수집한다.
        rendererObjects = System.Array.FindAll(rendererObjects, r => (r.sharedMaterial && r.sharedMaterial.HasProperty("_Color") && r.sharedMaterial.color.a != 0));

        for (int i = 0; i < rendererObjects.Length; ++i)
        {
            _listRendererBlock.Add(new MaterialPropertyBlock());
            rendererObjects[i].GetPropertyBlock(_listRendererBlock[i]);
        }
    }
    /// <summary>
    /// Replaces the lobby target list with exactly the given creature. A null argument is added as
    /// an entry too.
    /// </summary>
    public void AddTargetLobby(Creature target)
    {
        if (MultiTargetEnemy == null)
            MultiTargetEnemy = new List<Creature>();
        MultiTargetEnemy.Clear();
        MultiTargetEnemy.Add(target); 
    }

    [ContextMenu("UpdateBoundBox Mesh")]
    public void UpdateBoundBoxMesh()
    {
        if (_animator == null || !_animator.ColliderArt)
        {
            bound = Common.GetMaxBoundMesh(gameObject);
            // GetComponent looks only at the root, so a child collider found in Start is not the
            // one resized here.
            _collier = gameObject.GetComponent<BoxCollider>();
            if (_collier == null)
            {
                _collier = gameObject.AddComponent<BoxCollider>();
            }
            _collier.center = bound.center - transform.position;
            _collier.size = new Vector3(bound.size.x, bound.size.y, 1);
        }
        if (_animator != null && _animator.ColliderArt && _animator.BoxCollider != null)
        {
            _collier = gameObject.GetComponent<BoxCollider>();
            if (_collier == null)
            {
                _collier = gameObject.AddComponent<BoxCollider>();
            }
            _collier.center = _animator.BoxCollider.center;
            _collier.size = _animator.BoxCollider.size;
        }
    }

    [ContextMenu("UpdateBoundBox")]
    public void UpdateBoundBox()
    {
        if (_animator == null || !_animator.ColliderArt)
        {
            bound = Common.GetMaxBound(gameObject);
            _collier = gameObject.GetComponent<BoxCollider>();
            if (_collier == null)
            {
                _collier = gameObject.AddComponent<BoxCollider>();
            }
            _collier.center = bound.center - transform.position;
            _collier.size = new Vector3(bound.size.x, bound.size.y, 1);
        }
        if (_animator != null && _animator.ColliderArt && _animator.BoxCollider != null)
        {
            _collier = gameObject.GetComponent<BoxCollider>();
            if (_collier == null)
            {
                _collier = gameObject.AddComponent<BoxCollider>();
            }
            _collier.center = _animator.BoxCollider.center;
            _collier.size = _animator.BoxCollider.size;
        }
    }

    public int GetSortingOrder()
    {
        return _sortingGroup.sortingOrder;
    }

    public UnityEngine.Rendering.SortingGroup GetSortingGroup()
    {
        return _sortingGroup;
    }

	/// <summary>
	/// Copies the server turn position, cast to int, into both the current and the network turn
	/// values.
	/// </summary>
	public void SetTurnInfo(LO_ClientNetwork.TurnInfo turnInfo)
	{
		TurnInfo = turnInfo;
		CurrentTurnValue = (int)TurnInfo.TurnPos;
		NetTurnValue = CurrentTurnValue;
	}

	public void SetViewTurnInfo(LO_ClientNetwork.TurnInfo viewTurnInfo)
	{
		ViewTurnInfo = viewTurnInfo;
	}
    public LineData LineData { get; set; }

    public int CenterTargetGrid { get; set; }
	/// <summary>
	/// For a character, a non-null target marks that an action is chosen and null clears that mark.
	/// This assumes a CHARACTER-type creature is a Character. For a monster, the multi-target list
	/// is rebuilt to hold the character line at the target's slot. The line is added only when it
	/// exists, holds a creature and that creature is not this one. On this path target must be
	/// non-null.
	/// </summary>
	public virtual void SetTarget(Creature target)
	{
		_Target = target;
		if(_eCreatureType == GlobalDefines.eCreatureType.CHARACTER)
		{
			Character c = this as Character;
			c.SelectAction = _Target==null?false:true;
		}
		else
		{
			MultiTarget.Clear();
			LineData ld = StageMapData.Instance.GetCharacterLineData(target.LineSpot - 1);
			// LineData is a Unity component, so the bare check also rejects a destroyed object.
			if(ld && ld.LineCreature != this && ld.LineCreature != null)
				MultiTarget.Add(ld);
		}
	}

	/// <summary>
	/// Performs the same steps as SetTarget.
	/// </summary>
	public virtual void SetTargetGrid(Creature target)
	{
		_Target = target;
		if (_eCreatureType == GlobalDefines.eCreatureType.CHARACTER)
		{
			Character c = this as Character;
			c.SelectAction = _Target == null ? false : true;
		}
		else
		{
			MultiTarget.Clear();
			LineData ld = StageMapData.Instance.GetCharacterLineData(target.LineSpot - 1);
			if (ld && ld.LineCreature != this && ld.LineCreature != null)
				MultiTarget.Add(ld);
		}
	}
	public List<LineData> MultiTarget
	{
		get { return _MultiTarget; }
		set { _MultiTarget = value; }
	}

	public Transform MoveTarget
	{
		get { return _MoveTargetPos; }
		set { _MoveTargetPos = value; }
	}

	/// <summary>
	/// Only characters set SelectAction. A monster just stores the destination.
	/// </summary>
	public virtual void SetMovePos(Transform target)
	{
		_MoveTargetPos = target;
		if(_eCreatureType == GlobalDefines.eCreatureType.CHARACTER)
		{
			Character c = this as Character;
			c.SelectAction = _MoveTargetPos==null?false:true;
		}
	}

	/// <summary>
	/// Asks BattleManager for the damage message aimed at this creature. Zero damage counts as a
	/// miss: the FSM changes to EVADE, passing JUMPMOVE as the next state when the current state is
	/// JUMPMOVE and NONE otherwise. If there is no message at all, the method also returns true but
	/// leaves the state alone. Any nonzero damage returns false.
	/// </summary>
	public virtual bool MissCheckAfterMotion()
	{
		LO_ClientNetwork.S2C_HP hp = BattleManager.Instance.GetTargetMissCheckDamage(this);
		if (hp != null && hp.Damage == 0)
		{
			GlobalDefines.eFSM_Creature_State eNext = GlobalDefines.eFSM_Creature_State.NONE;
			if (_fsm.GetCurrentStateID() == GlobalDefines.eFSM_Creature_State.JUMPMOVE)
				eNext = GlobalDefines.eFSM_Creature_State.JUMPMOVE;
			_fsm.ChangeState(GlobalDefines.eFSM_Creature_State.EVADE, eNext);
			return true;
		}
		else if (hp == null)
			return true;
		return false;
	}

	/// <summary>
	/// Runs the same test without touching the FSM: it returns true for zero damage or for no
	/// message.
	/// </summary>
	public virtual bool MissCheck()
	{
		LO_ClientNetwork.S2C_HP hp = BattleManager.Instance.GetTargetMissCheckDamage(this);
		if (hp != null && hp.Damage == 0)
		{
			return true;
		}
		else if (hp == null)
			return true;
		return false;

	}
	#endregion Unity Handler

	#region CreatureSpcialPositionComponent

	/// <summary>
	/// If no component is cached, it searches the children once more and caches the result. If none
	/// exists, it falls back to the root position.
	/// </summary>
	public Vector3 GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
	{
		if(_specialPosition)
		  return _specialPosition.GetSpecialPos(posType);
		else
		{
			_specialPosition = this.GetComponentInChildren<CreatureSpecialPosition>();
			if(_specialPosition != null)
				return _specialPosition.GetSpecialPos(posType);
		}
		
		return this.transform.position;
	}

	/// <summary>
	/// Unlike GetSpecialPos, these two do not search again. With no component, IsSpecialPos returns
	/// false and GetSpecialTransform returns the root transform.
	/// </summary>
	public bool IsSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
	{
		if(_specialPosition)
          return _specialPosition.IsSpecialPos(posType);
		return false;
	}

	public Transform GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType posType)
	{
		if (_specialPosition)
			return _specialPosition.GetSpecialTransform(posType);
		return this.transform;
	}
	#endregion CreatureSpcialPositionComponent

	#region Creature Continent
	public virtual void SetActorInfo(object obj)
	{
		// 상속에서 처리 하자
	}

    protected List<Table_Skill> _table_Skill = new List<Table_Skill>();
    public List<Table_Skill> TableSkill { get { return _table_Skill; } }

    public Table_Skill TableWaitSkill { get; set; }
	/// <summary>
	/// The skill at index 0 of _table_Skill plays skill1. Any other index, including -1 for a key
	/// that is not found, plays skill2. With exactly one target whose damage message shows 0
	/// damage, the matching miss clip is used if the animator has it. Example: key at index 2, one
	/// target dealt 0 damage, missskill2 clip present, gives missskill2. Requires a battle
	/// animator.
	/// </summary>
	public GlobalDefines.eAndroidAnimationType GetSkillAnim(string skillKeyString, List<ulong> TargetAidList)
	{
		int n = _table_Skill.FindIndex(s => s != null && s.Key == skillKeyString);
        GlobalDefines.eAndroidAnimationType eAnimType = GlobalDefines.eAndroidAnimationType.skill1;

        eAnimType = (n == 0) ? GlobalDefines.eAndroidAnimationType.skill1 : GlobalDefines.eAndroidAnimationType.skill2;

        if (TargetAidList != null)
        {
            if (TargetAidList.Count == 1)
            {
                var msg = BattleManager.Instance.GetTargetDamage(TargetAidList[0]);
                if (msg != null && msg.Damage == 0)
                {
                    if (n == 0)
                    {
                        if (Animator.GetClip(GlobalDefines.eAndroidAnimationType.missskill1) != null)
                            eAnimType = GlobalDefines.eAndroidAnimationType.missskill1;
                    }
                    else
                    {
                        if (Animator.GetClip(GlobalDefines.eAndroidAnimationType.missskill2) != null)
                            eAnimType = GlobalDefines.eAndroidAnimationType.missskill2;
                    }
                }
            }
        }
        return eAnimType;
	}

    /// <summary>
    /// Indexed first by VALUE_TYPE and then by ACTOR_ATTR_TYPE in GetAttr. Its size is 2 by 16, so
    /// the enum values must stay within those bounds.
    /// </summary>
    protected float[,] attrValue = new float[2, 16];

    public virtual void OnSelectCreature()
    {
    }

    public virtual void OnTargetCreature()
    {
    }

    public virtual void SetHp(ushort hp)
	{

	}

	public virtual string GetCurrentHPString()
	{
		return string.Empty;
	}

    public virtual float GetCurrentHpSlider()
    { 
        return 1;
    }

    public virtual string GetName()
    {
        return string.Empty;
    }

    public virtual ushort GetCurrentHP()
    {
        return 0;
    }

    public virtual ushort GetMaxHP()
    {
        return 0;
    }

    public virtual string GetLevel()
    {
        return string.Empty;
    }

    public virtual int GetIntLevel()
    {
        return 0;
    }

	/// <summary>
	/// After showing the tooltip it clears the current touch's click notification, so NGUI sends no
	/// click for the same touch.
	/// </summary>
	private void OnTooltip(bool show)
	{
		if(show)
		{
			UICreatureTooltip.Show(this);
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}
	}

	/// <summary>
	/// Ignored during battle. Opens the detail panel under the first UIRoot only when none is open
	/// and no tutorial is running. Releasing the press does nothing here; the panel is destroyed
	/// when the next new-turn packet arrives.
	/// </summary>
	protected override void OnLongPress(bool show)
	{
        if (BattleManager.Instance.IsBattle)
            return;

		if(show && _battleDetailInfo == null && TutorialManager.Instance.IsTutorial() == false) // Detail On
		{
			_battleDetailInfo =NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_BattleCharacterDetail")).GetComponent<Panel_BattleCharacterDetail>();
			_battleDetailInfo.SetCharacterDetail(this);

		}
			
	}

    protected override void OnPick()
    {

    }

    /// <summary>
    /// Returns an empty Bounds at the origin when no collider is cached.
    /// </summary>
    public Bounds GetColliderBound()
    {
        if (_collier == null)
            return new Bounds();
        return _collier.bounds;
    }

    public Bounds GetBoundBox()
    {
        return bound;
    }

    /// <summary>
    /// Computes the mesh bounds on every call and does not update the cached bound.
    /// </summary>
    public Bounds GetRealTimeBoundBox()
    {
        Bounds b = Common.GetMaxBoundMesh(gameObject);
        return b;
    }

    public virtual double TurnSpeed()
    {
        return 0;
    }

    /// <summary>
    /// Places the creature on the spawn transform for the current LineSpot. It then increments
    /// LineSpot, which runs the setter and rebinds cell, row and LineData to the next slot. Finally
    /// it links the spawn's own LineData to this creature.
    /// </summary>
    public virtual void SetTestLinePos()
    {
        Transform t;
        if (_eCreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            t = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(LineSpot); // Data적용전 테스트 코드
        }
        else
        {
            t = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(LineSpot); // Data적용전 테스트 코드
        }

        LineData ld = t.GetComponent<LineData>();
        LineSpot += 1;
        transform.position = t.position;
        ld.LineCreature = this;
    }

    /// <summary>
    /// Stops either running fade first, because both write the same property blocks. The time of
    /// -0.5 makes the running alpha fall by 2 per second, so starting from 1 the loop lasts about
    /// half a second.
    /// </summary>
    public void FadeOut()
    {
        StopCoroutine("FadeSequenceOutColor");
        StopCoroutine("FadeSequenceFadein");
        StartCoroutine("FadeSequenceOutColor", -0.5f);
    }

    /// <summary>
    /// A positive time fades in. With the default 0.5 the running value rises by 2 per second, and
    /// the loop stops once it passes 1.
    /// </summary>
    public void FadeIn(float time = 0.5f)
    {
        StopCoroutine("FadeSequenceOutColor");
        StopCoroutine("FadeSequenceFadein");
        StartCoroutine("FadeSequenceFadein", time);
    }

	/// <summary>
	/// Returns the coroutine so a caller can yield on it until the death fade ends.
	/// </summary>
	public Coroutine DieFadeOut()
	{
		return StartCoroutine("FadeSequence", -0.5f);
	}

    Color[] colors = null;
    private void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Highest _Color alpha across all property blocks, or 0 when there are none.
    /// </summary>
    float MaxAlpha()
    {
        float maxAlpha = 0;

        foreach (var propertyBlock in _listRendererBlock)
        {
            Color c = propertyBlock.GetVector("_Color");
            maxAlpha = Mathf.Max(maxAlpha, c.a);
        }

        return maxAlpha;
    }

    /// <summary>
    /// On first use, colors caches each renderer's shared material colour and writes it into its
    /// block, so later fades start from the original colour. Each frame the running alpha moves by
    /// deltaTime divided by fadingOutTime. Each block's alpha is lowered to that value but never
    /// raised above its original alpha. Example: time -0.5, deltaTime 0.02, start 1 gives 0.96 and
    /// then 0.92. The coroutine ends as soon as any single renderer reaches alpha 0.
    /// </summary>
    IEnumerator FadeSequence(float fadingOutTime)
    {
        bool fadingOut = fadingOutTime < 0;
        float fadingOutSpeed = 1 / fadingOutTime;


        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                colors[i] = rendererObjects[i].sharedMaterial.color;
                _listRendererBlock[i].SetColor("_Color", colors[i]);
            }
        }

        float alphaValue = MaxAlpha();
        while ((alphaValue >= 0 && fadingOut) || (alphaValue <= 1f && (!fadingOut)))
        {
            alphaValue += Time.deltaTime * fadingOutSpeed;

            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                Color c = _listRendererBlock[i].GetVector("_Color");
                c.a = Mathf.Min(c.a, alphaValue);
                c.a = Mathf.Clamp(c.a, 0, colors[i].a);

                _listRendererBlock[i].SetColor("_Color", c);
                rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);

                if (c.a == 0)
                {
                    yield break;
                }
            }

            yield return null;
        }
    }

    IEnumerator FadeSequenceOutColor(float fadingOutTime)
    {
        // Waits for InitRendererObjects, which Start calls, so a fade requested before Start does
        // not index a null array.
        while (rendererObjects == null)
            yield return null;

        bool fadingOut = fadingOutTime < 0;
        float fadingOutSpeed = 1 / fadingOutTime;

        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                colors[i] = rendererObjects[i].sharedMaterial.color;
                _listRendererBlock[i].SetColor("_Color", colors[i]);
            }
        }

        float alphaValue = MaxAlpha();
        while ((alphaValue >= 0 && fadingOut) || (alphaValue <= 1f && (!fadingOut)))
        {
            alphaValue += Time.deltaTime * fadingOutSpeed;
        
            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                Color c = _listRendererBlock[i].GetVector("_Color");
                // The blend weight grows as alpha drops: at alpha 1 the colour is unchanged, and
                // at alpha 0 or below it becomes the stage's ObjectFadeInColor. The blend
                // compounds because each frame lerps from the previous frame's colour.
                c = Color.Lerp(c, MonoSingleton<StageMapData>.Instance.ObjectFadeInColor, 1- alphaValue);
                _listRendererBlock[i].SetColor("_Color", c);
                rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
            }

            yield return null;
        }
    }

    IEnumerator FadeSequenceFadein(float fadingOutTime)
    {
        while (rendererObjects == null)
            yield return null;

        bool fadingOut = fadingOutTime < 0;
        float fadingOutSpeed = 1 / fadingOutTime;

        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                colors[i] = rendererObjects[i].sharedMaterial.color;
                MaterialPropertyBlock p = _listRendererBlock[i];
                p.SetColor("_Color", colors[i]);
            }
        }

        float alphaValue = MaxAlpha();
        while ((alphaValue >= 0 && fadingOut) || (alphaValue <= 1f && (!fadingOut)))
        {
            alphaValue += Time.deltaTime * fadingOutSpeed;

            for (int i = 0; i < rendererObjects.Length; ++i)
            {
                Color c = _listRendererBlock[i].GetVector("_Color");
                // Lerps each block toward white with a weight equal to the running alpha. That
                // weight starts at MaxAlpha and rises each frame.
                c = Color.Lerp(c, Color.white, alphaValue);
                _listRendererBlock[i].SetColor("_Color", c);
                rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
            }

            yield return null;
        }
    }

    /// <summary>
    /// Overwrites the whole colour, alpha included, on every block at once. The loop runs over the
    /// block count, so rendererObjects must have at least that many entries.
    /// </summary>
    public void SetColor(Color color)
    {
        for (int i = 0; i < _listRendererBlock.Count; ++i)
        {
            _listRendererBlock[i].SetColor("_Color", color);
            rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
        }
   
    }
    #endregion Creature Continent

    /// <summary>
    /// Asks the special-position component to recompute its points. Does nothing when there is no
    /// component.
    /// </summary>
    public void CalcSpecialPosition()
    {
        if (_specialPosition != null)
        {
            _specialPosition.CalcSpecialPostion();
        }
    }

    /// <summary>
    /// The battle animator takes priority. The lobby animator is used only when no battle animator
    /// is set.
    /// </summary>
    public virtual void PlayAnimation(GlobalDefines.eAndroidAnimationType aniType, bool reset = true)
    {
        if( _animator != null )
            _animator.PlayAnimation(aniType, reset);
        else if(_lobbyAnimator != null)
            _lobbyAnimator.PlayAnimation(aniType, reset);
    }

    /// <summary>
    /// Updating the Animator by this frame's deltaTime right after setting the trigger applies the
    /// sleep transition immediately instead of on the next frame. Requires a battle animator.
    /// </summary>
    public void PlaySleep()
    {
        _animator.SetTrigger("anim_sleep", true);
        _animator.Animator.Update(Time.deltaTime);
    
    }

    public void SetUICreatureInfo(UICreatureInfo uiCreatureInfo)
    {
        _uiCreatureInfo = uiCreatureInfo;
    }

    public virtual UICreatureInfo GetUICreatureInfo()
    {
        return _uiCreatureInfo;
    }

    public float GetAttr(VALUE_TYPE vType, ACTOR_ATTR_TYPE actorType)
    {
        return attrValue[(byte)vType, (int)actorType];
    }

    /// <summary>
    /// The base switch handles no message types, so every message is ignored unless this method is
    /// overridden.
    /// </summary>
    public virtual void OnEvent(EventSystem.Msg.Base msg)
    {
        var t = msg.Type;
        switch (t)
        {
            default:
                break;
        }
      
    }

    /// <summary>
    /// Closes a detail panel left open by a long press when the server starts a new turn.
    /// </summary>
    private void HandlerPacketStartNewTurn(LO_ClientNetwork.IPacketHandler obj)
    {
		if (_battleDetailInfo != null)
		{
			GameObject.Destroy(_battleDetailInfo.gameObject);
			_battleDetailInfo = null;
		}
    }

    [ContextMenu("ResetColor")]
    public void ResetColor()
    {
        for (int i = 0; i < rendererObjects.Length; ++i)
        {
            rendererObjects[i].SetPropertyBlock(null);
        }
    }

    internal virtual void OnBattleCutinAnimEvent()
    {
    }

    private static System.Predicate<Renderer> aut;
}
