/*
 * Drives one creature's entry in the battle turn bar. SetBattleCreature binds a Creature, loads
 * its icons and stores its ability table. The per-turn fields (ActionType, ActionSkillTable,
 * MultiTarget, TargetAid) record the action chosen for it, and SetSkillIcon, ShowSkillIcon and
 * Play show that choice, put it in a bubble and then dismiss it. While enabled it listens for
 * transformation and deselect events and for the start-new-turn packet, which updates the round
 * countdown of delayed actors. Init clears the per-turn choice between turns, and
 * InitBattleCreature resets everything so the entry can be reused.
 */
using System;
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;


public class UIBattleCreature : MonoBehaviour, EventSystem.Listener
{
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel _lblRoundPoint;
    [SerializeField]
    private UITexture _texSkill;
    [SerializeField]
    private GameObject _goSkill;
    [SerializeField]
    private TweenPosition _tweenSkill;
    [SerializeField]
    private GameObject _goSelect;
    [SerializeField]
    private GameObject _goNoSkill;
    [SerializeField]
    private UILabel _lblTag;
    [SerializeField]
    private GameObject[] _goTurnAps;
    [SerializeField]
    private GameObject[] _goTurnUseAps;
    [SerializeField]
    private GameObject _goTurnApEffect;

    /// <summary>
    /// Targets chosen for the current action. Init clears this list in place, but
    /// InitBattleCreature replaces it, so a list obtained earlier through MultiTarget is no longer
    /// the one in use after a full reset.
    /// </summary>
    protected List<LineData> _MultiTarget = new List<LineData>();

    public List<LineData> MultiTarget
    {
        get { return _MultiTarget; }
        set { _MultiTarget = value; }
    }

    public bool LineAttack { get; set; }

    public UInt64 TargetAid { get; set; }

    /// <summary>
    /// Backing value for TurnValue. InitBattleCreature zeroes it without touching the label, and
    /// TurnEffectShow and TurnApUse truncate it to an int to count action-point markers.
    /// </summary>
    private double _turnValue;


    [SerializeField]
    private UITexture _texDelaySkillIcon;

    [SerializeField]
    private GameObject _goTexDelaySkillIcon;

    /// <summary>
    /// Skill of a delayed action, set by SetDelaySkillIcon. When it is non-null, SetBattleCreature
    /// puts this skill's icon in the main slot and the portrait in the small delay icon, and
    /// OnBtnCreatureClick reopens grid targeting with it.
    /// </summary>
    private Table_Skill tSkillDelaySkill;

    private UIButton _btnSelect;

    private UIActionBubble _actionBubble;

    private Creature _Creature;

    public double TurnValue
    {
        get { return _turnValue; }
        set
        {
            // Setting through the property also refreshes the round-point label; writing
            // _turnValue directly does not.
            _turnValue = value;
            _lblRoundPoint.text = _turnValue.ToString();
        }
    }

    public bool Actionfinish { get; set; }

    public GlobalDefines.eAndroidAnimationType ActionSkill { get; set; }

    public Table_Skill ActionSkillTable { get; set; }

    public Table_SkillLevel ActionSkillLevel { get; set; }

    public LO_ClientNetwork.SkillInfo ActionSkillInfo { get; set; }

    public Table_PCAbility PCAbility { get; set; }

    public Table_MonsterAbility MonsterAbility { get; set; }

    public Table_SummonAbility SummonAbility { get; set; }

    public GlobalDefines.eActionType ActionType { get; set; }

    public int ServerIndex { get; set; }

    /// <summary>
    /// Round at which a delayed action fires; HandlerPacketStartNewTurn subtracts the current round
    /// from it to show the countdown.
    /// </summary>
    public int ReserveRound { get; set; }

    public byte Order { get; set; }

    private bool _isDelayActor;

    public bool IsDelayActor
    {
        get { return _isDelayActor; }
        set { this._isDelayActor = value; }
    }

#region Mono

	void Start ()
	{

	}

	/// <summary>
	/// Resets the highlight, round label and delay icon every time the entry is enabled, then
	/// subscribes to events that OnDisable unsubscribes. ServerIndex is reset here rather than in
	/// InitBattleCreature.
	/// </summary>
	void OnEnable()
	{
        _goSelect.SetActive(false);
        _lblRoundPoint.gameObject.SetActive(false);
        ServerIndex = -1;
        _goTexDelaySkillIcon.SetActive(false);

        EventSystem.Handler.RegListner(this, EventSystem.eType.TransformationChr);
        EventSystem.Handler.RegListner(this, EventSystem.eType.UIBattleCreatureSelect);

        // Start-new-turn packets are routed to HandlerPacketStartNewTurn, which casts them to
        // S2C_START_NEW_TURN.
        EventManager.BattleStartListening(this, 
            15u, HandlerPacketStartNewTurn);
    }

	void OnDisable()
	{
	    EventManager.StopListening(this);
	    EventSystem.Handler.RemoveListner(this);

        // Removing the bubble and dropping the reference makes the next CreateBubble build a fresh
        // one.
        if (_actionBubble != null)
        {
            _actionBubble.Remove();
        }

        _actionBubble = null;
    }

    /// <summary>
    /// Full reset for reuse. It clears the delay skill and every action and ability field, restores
    /// the empty skill slot, re-enables the icon collider and strips any TweenColor left on the
    /// icon. Unlike Init, it makes no summon call.
    /// </summary>
    public void InitBattleCreature()
    {
        tSkillDelaySkill = null;
        _goSkill.SetActive(false);

        _MultiTarget = new List<LineData>();
        LineAttack = false;
        TargetAid = 0;

        // Written directly, so the round label keeps its old text until TurnValue is set or
        // SetBattleCreature runs.
        _turnValue = 0;

        Actionfinish = false;
        ActionSkill = GlobalDefines.eAndroidAnimationType.NONE;
        ActionSkillTable = null;
        ActionSkillLevel = null;
        ActionSkillInfo = null;

        PCAbility = null;
        MonsterAbility = null;
        SummonAbility = null;

        ActionType = GlobalDefines.eActionType.NONE;
        ReserveRound = 0;
        Order = 0;

        this._isDelayActor = false;

        _texSkill.gameObject.SetActive(false);
        _goNoSkill.SetActive(true);
        
        _texIcon.GetComponent<BoxCollider>().enabled = true;
        TweenColor cmp = _texIcon.GetComponent<TweenColor>();
        if (cmp != null)
        {
            GameObject.Destroy(cmp);
        }
        
        _Creature = null;
        // Drops the hide callbacks that each Play call adds to the tween.
        _tweenSkill.onFinished.Clear();
    }

    /// <summary>
    /// The bubble is parented under the UI root, not under this entry, so it has to be destroyed
    /// explicitly or it would outlive this entry.
    /// </summary>
    void OnDestroy()
    {
        if(_actionBubble != null)
        {
            GameObject.Destroy(_actionBubble.gameObject);
        }
    }

#endregion

    void HandlerPacketStartNewTurn(IPacketHandler obj)
    {
        S2C_START_NEW_TURN res = obj as S2C_START_NEW_TURN;

        // Applies only on skill-select turns and only to delayed actors. With ReserveRound 7 and
        // CurrentRound 5 the tag shows "2r"; at or past the reserve round the tag is blanked.
        if (res.IsSkillSelectTurn == 1 && IsDelayActor)
        {
            int delayRound = ReserveRound - res.CurrentRound;

            if (delayRound > 0)
            {
                _lblTag.text = delayRound + "r";
            }
            else
            {
                _lblTag.text = string.Empty;
            }
        }
    }

    public Transform GetActionBubble()
    {
        return _actionBubble != null ? _actionBubble.transform : null;
    }

    //다음턴
    public void Init()
    {
        // For a pending summon skill with a target, CreateSummonInit gets the first target's
        // LineSlot minus one (slot 3 passes 2). This check must run before ActionSkillLevel and
        // MultiTarget are cleared below.
        if (MultiTarget != null && MultiTarget.Count > 0 &&
            ActionSkillLevel != null && ActionSkillLevel.IsSummonSkill == 1)
        {
            MonoSingleton<StageMapData>.Instance.CreateSummonInit(MultiTarget[0].LineSlot - 1);
        }

        ActionSkillTable = null;
        ActionSkillLevel = null;

        // Cleared in place, keeping the same list object. ActionSkill, ActionSkillInfo and the
        // ability tables survive this per-turn reset.
        _MultiTarget.Clear();
        Actionfinish = false;
        ActionType = GlobalDefines.eActionType.NONE;
        TargetAid = 0;
        LineAttack = false;
    }

    //타일에 active 시킬때
    public void ShowSkillIcon(float x = 0f)
    {
        // x only decides which bubble prefab CreateBubble loads.
        _goSkill.SetActive(true);
        _tweenSkill.PlayForward();
        CreateBubble(x);
    }

    /// <summary>
    /// Builds the bubble only once; later calls do nothing while one exists. An x of zero loads
    /// UIActionBubble and any other value loads UIActionBubble_2. The bubble is placed under the
    /// first UIRoot and bound to GetCreature(), so SetBattleCreature must run first.
    /// </summary>
    public void CreateBubble(float x)
    {
        if (_actionBubble == null)
        {
            if (Math.Abs(x) == 0)
            {
                _actionBubble = NGUITools.AddChild(UIRoot.list[0].gameObject,
                    SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIActionBubble")).GetComponent<UIActionBubble>();
            }
            else
            {
                _actionBubble = NGUITools.AddChild(UIRoot.list[0].gameObject,
                    SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIActionBubble_2")).GetComponent<UIActionBubble>();
            }

            _actionBubble.SetOnwerActionBubble(GetCreature());
        }

    }

    public void TurnEffectShow(bool b)
    {
        // All markers are hidden first. When b is true, one marker is lit per whole turn point, up
        // to the array length; a turn value of 3.7 lights markers 0 to 2.
        Array.ForEach(_goTurnAps, (g) => g.SetActive(false));
        Array.ForEach(_goTurnUseAps, (g) => g.SetActive(false));

        _goTurnApEffect.SetActive(b);
        if (b)
        {
            int iTurnValue = (int)_turnValue;
            for (int i = 0; i < iTurnValue; i++)
            {
                if (_goTurnAps.Length > i)
                {
                    _goTurnAps[i].SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Previews spending apPoint: remaining points stay lit in _goTurnAps and spent points light in
    /// _goTurnUseAps. With a turn value of 5 and apPoint 2, markers 0 to 2 show as available and 3
    /// to 4 as used. A zero turn value leaves the markers unchanged.
    /// </summary>
    public void TurnApUse(int apPoint)
    {
        if (_turnValue == 0)
        {
            return;
        }


        int resultApPoint = (int)_turnValue;
        resultApPoint = resultApPoint - apPoint;

        Array.ForEach(_goTurnAps, (g) => g.SetActive(false));
        Array.ForEach(_goTurnUseAps, (g) => g.SetActive(false));

        for (int i = 0; i < resultApPoint; i++)
        {
            if (_goTurnAps.Length > i)
            {
                _goTurnAps[i].SetActive(true);
            }
        }

        // Walks down from the highest point to resultApPoint, lighting only the spent-point
        // markers the array actually has.
        for (int i = (int)_turnValue - 1; i >= resultApPoint ; i--)
        {
            if (_goTurnUseAps.Length > i)
            {
                _goTurnUseAps[i].SetActive(true);
            }
        }
    }

    public void ToggleSelectIcon(bool b)
    {
        _goSelect.SetActive(b);
    }

    public void SetTbarIcon()
    {
        // Reloads the portrait after a transformation. Unlike SetBattleCreature, it ignores the
        // delay-skill layout.
        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(_Creature.GetBattleImg());
    }

    /// <summary>
    /// Binds the creature and chooses the icon layout from tSkillDelaySkill, so SetDelaySkillIcon
    /// must run first to get the delay layout. Characters get a click button only when
    /// bCurrentRound is true and the entry is not a delayed actor. The ability table for the
    /// creature's type is stored for TurnSpeed.
    /// </summary>
    public void SetBattleCreature(Creature creature, bool bCurrentRound = false)
    {
        _Creature = creature;

        if (tSkillDelaySkill == null)
        {
            _texIcon.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadTbTexture(_Creature.GetBattleImg());
        }
        else
        {
            _texIcon.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(tSkillDelaySkill.SkillIconIDCircle);
            _texDelaySkillIcon.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadTbTexture(_Creature.GetBattleImg());
        }

        if (_Creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            if (bCurrentRound == true && IsDelayActor == false)
            {
                _btnSelect = _texIcon.gameObject.AddComponent<UIButton>();
                EventDelegate.Add(_btnSelect.onClick, OnBtnCreatureClick);
            }
            PCAbility = (_Creature as Character).TablePCAblity;
        }
        else if (_Creature.CreatureType == GlobalDefines.eCreatureType.SUMMON)
        {
            SummonAbility = (_Creature as Summon).TableSummonAblity;

        }
        else
        {
            // Any type other than CHARACTER or SUMMON is cast to Enemy.
            MonsterAbility = (_Creature as Enemy).TableMonsterAblity;
        }

        _lblTag.text = _Creature.NameTag;
        // Shows the creature's CurrentTurnValue without changing _turnValue.
        _lblRoundPoint.text = _Creature.CurrentTurnValue.ToString();
    }

    public void ActiveButton()
    {
        // Each call adds another UIButton component, and only the newest one is kept in _btnSelect
        // for RemoveButton.
        if (_Creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER && IsDelayActor == false)
        {
            _btnSelect = _texIcon.gameObject.AddComponent<UIButton>();
            EventDelegate.Add(_btnSelect.onClick, OnBtnCreatureClick);
        }
    }

    public void ActiveDelayButton()
    {
        // Only a delayed actor with a chosen target becomes clickable. tweenTarget makes the
        // button's hover and press tweens act on the icon.
        if (MultiTarget.Count > 0)
        {
            _btnSelect = _texIcon.gameObject.AddComponent<UIButton>();
            _btnSelect.tweenTarget = _texIcon.gameObject;
            EventDelegate.Add(_btnSelect.onClick, OnBtnCreatureClick);
        }
    }

    public void RemoveButton()
    {
        if (_btnSelect != null)
        {
            Destroy(_btnSelect);
            _btnSelect = null;
        }
    }

    public GlobalDefines.eCreatureType GetCretureType()
    {
        return _Creature.CreatureType;
    }

    public void OnBtnCreatureClick()
    {
        // Clicks are ignored during the first stage-battle tutorial. Both branches below light
        // this entry's highlight, which IsReadySkill reads.
        if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1))
        {
            return;
        }

        // A delayed actor with a target and a delay skill reopens grid targeting for that skill on
        // its first target, and CreatureTouchHitOff is broadcast.
        if (MultiTarget.Count > 0 && IsDelayActor == true && tSkillDelaySkill != null)
        {
            MultiTarget[0].OnGridSelectTarget(tSkillDelaySkill);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouchHitOff());
            _goSelect.SetActive(true);
        }
        else
        {
            // Otherwise the creature becomes BattleManager's selected character, its focus voice
            // plays and BattleSelectCreature is broadcast with this entry.
            MonoSingleton<BattleManager>.Instance.SelectCharacter = _Creature as Character;

            if (MonoSingleton<BattleManager>.Instance.SelectCharacter != null)
            {
                GameSoundManager.Instance.PlayVoice(MonoSingleton<BattleManager>.Instance.SelectCharacter.GetPcInfo().Index,
                    GlobalDefines.VOICETYPE.BATTLEFOCUS, 1.0f, 0.0f, true);
            }

            // Replaces any locally previewed turn value with NetTurnValue.
            MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue =
                MonoSingleton<BattleManager>.Instance.SelectCharacter.NetTurnValue;

            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter, this));
            _goSelect.SetActive(true);
        }
    }

    public Creature GetCreature()
    {
        return _Creature;
    }

    public void SetSkillIcon()
    {
        // The no-skill marker is hidden for every action type, which is what IsActionConfirm
        // reads. Attacks use the skill's circle icon; standing uses the skill icon if there is
        // one, otherwise the wait icon; moves use the move icon. _actionBubble is used without a
        // check, so CreateBubble must have run.
        _goNoSkill.SetActive(false);

        _texSkill.gameObject.SetActive(true);

        if (ActionType == GlobalDefines.eActionType.TARGETATTACk)
        {
            string texture = ActionSkillTable.SkillIconIDCircle;

            _texSkill.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(texture);

            _actionBubble.SetActionBubble(texture);
        }
        else if (ActionType == GlobalDefines.eActionType.STAND)
        {
            string texture = "SkillIconCircle_Wait";

            if (ActionSkillTable != null)
                texture = ActionSkillTable.SkillIconIDCircle;

            _texSkill.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(texture);

            _actionBubble.SetActionBubble(texture);
        }
        else if (ActionType == GlobalDefines.eActionType.TARGETMOVE)
        {
            string texture = "SkillIconCircle_Move";

            _texSkill.mainTexture =
                SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(texture);

            _actionBubble.SetActionBubble(texture);
        }
    }

    public bool IsActionConfirm()
    {
        // Confirmed once SetSkillIcon hides the no-skill marker; HideSkillIcon and
        // InitBattleCreature turn it back on.
        return !_goNoSkill.activeSelf;
    }

    public bool IsReadySkill()
    {
        // Ready when the selection highlight is on. A click sets it; a deselect event or OnEnable
        // clears it.
        return _goSelect.activeSelf;
    }

    public void HideSkillIcon()
    {
        _goNoSkill.SetActive(true);
        _texSkill.gameObject.SetActive(false);
        if (_actionBubble != null)
            _actionBubble.SetActionBubble(string.Empty);
    }

    public void Play()
    {
        // When the skill slot is showing, tweens it back, hides it when the tween ends, removes
        // the bubble and drops the click button. The AP markers are hidden in every case.
        if (_goSkill.activeSelf)
        {
            Vector3 posTarget = _goSkill.transform.localPosition;
            _tweenSkill.PlayReverse();
            EventDelegate.Add(_tweenSkill.onFinished, () =>
            { 
                this._goSkill.SetActive(false);
            });
            if (_actionBubble != null)
            {
                _actionBubble.Remove();
            }

            Destroy(_btnSelect);
            _btnSelect = null;
        }

        TurnEffectShow(false);
    }

    public GameObject GetActiveSkillIcon()
    {
        return this._goSkill;
    }

    public double TurnSpeed()
    {
        // Reads TurnSpeed from the ability table SetBattleCreature stored for this creature's
        // type; any other type gives 0.
        switch (GetCretureType())
        {
            case GlobalDefines.eCreatureType.CHARACTER:
                return PCAbility.TurnSpeed;

            case GlobalDefines.eCreatureType.MONSTER:
                return MonsterAbility.TurnSpeed;

            case GlobalDefines.eCreatureType.SUMMON:
                return SummonAbility.TurnSpeed;
        }

        return 0;
    }

    public void SetDelaySkillIcon(string skillkey)
    {
        // Besides loading the skill, this marks the entry as a delayed actor, which stops
        // SetBattleCreature and ActiveButton from adding the normal character button.
        IsDelayActor = true;
        tSkillDelaySkill = SingleTon<DataManager>.Instance.GetTableSkill(skillkey);

        _goTexDelaySkillIcon.SetActive(true);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        // A transformation refreshes the portrait only if it is this entry's creature. A deselect
        // message clears the highlight on every entry, whatever it targets.
        switch (msg.Type)
        {
            case EventSystem.eType.TransformationChr:
            {
                EventSystem.Msg.TransformationChr recv = msg as EventSystem.Msg.TransformationChr;

                if (_Creature == recv.creature)
                {
                    SetTbarIcon();
                }
            }
                break;

            case EventSystem.eType.UIBattleCreatureSelect:
            {
                EventSystem.Msg.UIBattleCreatureSelect recv = msg as EventSystem.Msg.UIBattleCreatureSelect;

                if (recv.IsSelect == false)
                {

                    _goSelect.SetActive(false);
                }
            }
                break;
        }
    }
}
