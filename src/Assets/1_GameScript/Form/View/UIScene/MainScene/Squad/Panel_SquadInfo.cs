/*
 * Runs the squad-editing panel. It shows the squad tabs, a nine-slot formation of character
 * models, the selected character's stats and skill previews, and it handles the server replies for
 * moving, removing and leader changes. Start wires buttons, packet and event listeners and the
 * per-skill splash widgets, then EnterFirstInit clears the selection and Notify builds every slot
 * model from the current squad. Picking a model sets _selectPCID, then runs RefreshPCInfo and
 * OnBtnSkill(0), which leads to ShowSkillInfo. Dropping a model on another slot sends a move
 * request, and its reply runs RefreshSquad, which rebuilds only the slots whose PC changed. The
 * slot-indexed lists _listFormationCharacter and _listCharacter are mirrored into FormationSet and
 * BattleManager lists, so all of them must stay aligned by slot number.
 */
using System;
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

/// <summary>
/// Registers as an EventSystem listener; OnEvent handles the three event types registered in Start,
/// and OnDestroy removes both the packet and the event subscriptions.
/// </summary>
public class Panel_SquadInfo : Panel_Base, EventSystem.Listener
{
    /// <summary>
    /// Shows the selected PC's inventory icon for its current skin; set in RefreshPCInfo.
    /// </summary>
    [SerializeField]
    private UITexture _texPcLeaderIcon;
    /// <summary>
    /// Skill buttons; a button's array position is the index into the selected PC's HaveSkillList,
    /// and also the key into _dicSkillSplashRange, _texSkillIcon and _lblSkillCost. RefreshPCInfo
    /// enables a button only when it finds that skill in the table.
    /// </summary>
    [SerializeField]
    private UIButton[] _btnSkill;
    [SerializeField]
    private GameObject _goPcEmptyMessageBox;
    [SerializeField]
    private UILabel _lblpcEmpty;
    /// <summary>
    /// Squad tab toggles, indexed by CurrentSquadIndex - 1 because the squad index is 1-based.
    /// </summary>
    [SerializeField]
    private UIToggle[] _tabToggle;
    [SerializeField]
    private UIButton[] _btnSquadTab;
    /// <summary>
    /// One cover per squad tab; SetSquadSlotList activates it for tab positions at or beyond the
    /// number of squads the player owns.
    /// </summary>
    [SerializeField]
    private GameObject[] _goEmptySlot;
    [SerializeField]
    private UITexture[] _texSquadLeaderIcon;
    [SerializeField]
    private UIPlayTween _tweenUserInfo;
    [SerializeField]
    private UIPlayTween _tweenUserNotInfo;
    [SerializeField]
    private GameObject _goNeedAddCharacter;
    [SerializeField]
    private GameObject _goNeedSelectCharacter;
    /// <summary>
    /// Splash-range anchors for skill button 0; Start wraps each transform in a SkillSplashRange
    /// under key 0. ShowSplash reads nine entries per group, so each of these arrays needs at least
    /// nine transforms.
    /// </summary>
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab1;
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab2;
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab3;
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab4;
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab5;
    [SerializeField]
    private Transform[] _goSkillSplashRangeTab6;
    /// <summary>
    /// The three role buttons start enabled and SetSquadRoleType disables one as soon as the squad
    /// holds a PC of that role.
    /// </summary>
    [SerializeField]
    private UIButton _btnNukerAlram;
    [SerializeField]
    private UIButton _btnTankerAlram;
    [SerializeField]
    private UIButton _btnSupporterAlram;
    [SerializeField]
    private UILabel _lblSquadAttack;
    [SerializeField]
    private UILabel _lblNukerCount;
    [SerializeField]
    private UILabel _lblTankerCount;
    [SerializeField]
    private UILabel _lblSupporterCount;
    /// <summary>
    /// Resource totals for the whole current squad, filled by CalcRequireResource; the _lblPc*
    /// labels below show the same figures for the selected PC only.
    /// </summary>
    [SerializeField]
    private UILabel _lblRequireResourceMetal;
    [SerializeField]
    private UILabel _lblRequireResourceNutrient;
    [SerializeField]
    private UILabel _lblRequireResourcePower;
    [SerializeField]
    private UILabel _lblPcRequireResourceMetal;
    [SerializeField]
    private UILabel _lblPcRequireResourceNutrient;
    [SerializeField]
    private UILabel _lblPcRequireResourcePower;
    [SerializeField]
    private UIButton _btnPlay;
    /// <summary>
    /// Red-dot markers indexed by squad position in GetAllSquadInfo order, so there must be at
    /// least as many entries as squads.
    /// </summary>
    [SerializeField]
    private GameObject[] _goSlotNotice;
    [SerializeField]
    private GameObject _goDetailNotice;
    /// <summary>
    /// Shown when a squad tab or slot purchase is attempted while the battle round FSM is in a
    /// state other than Battle; hidden again by ActionDirectingFinish and by every rebuild.
    /// </summary>
    [SerializeField]
    private GameObject _lblSquadChangeWarning;
    /// <summary>
    /// Shown for one second by coSkillDistWarning when a skill is played with no targets.
    /// </summary>
    [SerializeField]
    private GameObject _lblSkillDistWarning;

    #region SKill info
    [SerializeField]
    private UISprite _sprGrade;
    [SerializeField]
    private UILabel _lblLevel;
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UILabel _lblAttack;
    [SerializeField]
    private UILabel _lblDef;
    [SerializeField]
    private UILabel _lblHitRate;
    [SerializeField]
    private UILabel _lblHP;
    [SerializeField]
    private UILabel _lblAvoidRate;
    [SerializeField]
    private UILabel _lblCriRate;
    [SerializeField]
    private UILabel _lblActionPoint;
    [SerializeField]
    private UISlider _sliderHp;

    /// <summary>
    /// Parallel to _btnSkill; every reset puts "SkillIconCircle_None" in each icon and "--" in each
    /// cost label.
    /// </summary>
    [SerializeField]
    private UITexture[] _texSkillIcon;
    [SerializeField]
    private UIToggle[] _toggleSkill;
    [SerializeField]
    private UILabel _lblPcBarName;
    [SerializeField]
    private UILabel _lblPcBarLevel;
    [SerializeField]
    private UILabel _lblPcBarHp;
    [SerializeField]
    private UISlider _sliderPcBarHp;

    [SerializeField]
    private UILabel _lblSkillName;
    [SerializeField]
    private UILabel _lblSkillDesc;
    /// <summary>
    /// Tooltip rows; onTooltip fills row i for the i-th buff description, so there must be at least
    /// as many rows as descriptions.
    /// </summary>
    [SerializeField]
    private GameObject[] _goSkillEffect;
    [SerializeField]
    private UILabel[] _lblSkillEffect;
    [SerializeField]
    private UILabel[] _lblSkillCost;

    [SerializeField]
    private UIButton _btnLeader;
    [SerializeField]
    private GameObject _goLeader;
    #endregion

    /// <summary>
    /// Floating bar that FixedUpdate keeps over the selected character model.
    /// </summary>
    [SerializeField]
    private Transform _transPcBar;

    /// <summary>
    /// World positions for the nine formation slots, supplied through SetCharacterLine; Notify
    /// reads entries 0 to 8, so it must be set before Start runs.
    /// </summary>
    private List<GameObject> _listCharacterLine;
    /// <summary>
    /// Created lazily the first time a rebuild or leader change needs it, then reused.
    /// </summary>
    private UILeader _uiLeader;
    /// <summary>
    /// Skill chosen through OnBtnSkill; ShowSkillInfo previews it and OnBtnSkillPlay plays it.
    /// </summary>
    private LO_ClientNetwork.SkillInfo _SelectSkillInfo;
    private ClientPcInfo _SelectPCInfo;
    /// <summary>
    /// Model of the selected PC, looked up again by PC id in RefreshPCInfo; it becomes null when
    /// that PC has no model in the current squad.
    /// </summary>
    private FormationCharacter _SelectCharacter;
    /// <summary>
    /// PC id of the picked character; 0 means nothing is selected, and RefreshPCInfo then stops
    /// after resetting the skill UI.
    /// </summary>
    private ulong _selectPCID = 0;
    private int _SelectSlot = 0;
    /// <summary>
    /// While true, HandlePacketSetPcToSquad keeps the wait message and skips RefreshSquad; each
    /// reply resets it to false.
    /// </summary>
    private bool _changeSquad = false;

    /// <summary>
    /// One splash-range group per skill button, keyed 0 to 5 to match the button index that
    /// RefreshPCInfo casts to byte.
    /// </summary>
    private Dictionary<byte, List<Common.SkillSplashRange>> _dicSkillSplashRange = new Dictionary<byte, List<Common.SkillSplashRange>>();

    /// <summary>
    /// Recovery and exploration overlays created per filled slot; both Notify and RefreshSquad
    /// destroy and rebuild all of them, so none outlives a rebuild.
    /// </summary>
    private List<GameObject> _listNeedRecovery = new List<GameObject>();
    /// <summary>
    /// After Notify, _listCharacter and _listFormationCharacter always hold nine entries, one per
    /// slot, with null for an empty slot; _listHaveFormationCharacter holds only the filled slots
    /// and its count drives the empty-slot prompts.
    /// </summary>
    private List<Character> _listCharacter = new List<Character>();
    private List<FormationCharacter> _listFormationCharacter = new List<FormationCharacter>();
    private List<FormationCharacter> _listHaveFormationCharacter = new List<FormationCharacter>();


    #region property
    /// <summary>
    /// Exposes the skill last chosen through OnBtnSkill.
    /// </summary>
    public LO_ClientNetwork.SkillInfo SelectSkillInfo
    {
        get { return _SelectSkillInfo; }
    }
    #endregion

    /// <summary>
    /// Sets up the panel once. Notify runs inside EnterFirstInit, so _listCharacterLine must
    /// already be assigned when Start runs.
    /// </summary>
    private void Start()
    {
        // With CurrentSquadIndex 1 this turns on _tabToggle[0], the first tab.
        _tabToggle[SingleTon<GameManager>.Instance.CurrentSquadIndex - 1].Set(true);

        // _dicSkillSplashRange is still empty here, so the hide loop in EnterFirstInit does
        // nothing on this first call; the splash groups are built further down.
        EnterFirstInit();

        int index = 0;
        // Each button passes its own position as the int argument, so clicking the third button
        // calls OnBtnSkill(2).
        foreach (var v in _btnSkill)
        {
            Common.AddonClickEvent(
                this,
                v,
                "OnBtnSkill",
                index,
                typeof(int)
            );

            index++;

            // Hover on a skill button shows or hides the buff rows through onTooltip.
            UIEventListener.Get(v.gameObject).onTooltip += this.onTooltip;
        }

        // Replies to squad, leader and recovery requests arrive through these handlers; OnDestroy
        // removes them with StopListening.
        EventManager.StartListening(this, (uint)C2W.C2W_SET_PC_TO_SQUAD, HandlePacketSetPcToSquad);
        EventManager.StartListening(this, (uint)C2W.C2W_SET_LEADER, HandlePacketSetLeader);
        EventManager.StartListening(this, (uint)C2W.C2W_UNSET_PC_TO_SQUAD, HandlePacketUnsetPcToSquad);
        EventManager.StartListening(this, (uint)C2W.C2W_PCRESTORE_ADD, HandlePacketUnitRestoreAdd);
        EventManager.StartListening(this, (uint)C2W.C2W_PCRESTORE_CHECKSUCCESS, HandlePacketUnitRestoreCheckSuccess);
        EventManager.StartListening(this, (uint)C2W.C2W_PCRESTORE_USEITEM, HandlePacketUnitRestoreUseItem);


        // Login success is registered through the battle listener channel rather than
        // StartListening.
        EventManager.BattleStartListening(this, (uint)W2C.LOGIN_SUCCESS, HandlePacketLoginSuccess);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ActionDirectingFinish);
        EventSystem.Handler.RegListner(this, EventSystem.eType.PCRecovery);
        EventSystem.Handler.RegListner(this, EventSystem.eType.PCRecoveryFinish);

        // All tooltip rows start hidden until a skill button is hovered.
        Array.ForEach(_goSkillEffect, g => g.SetActive(false));

        // Tab button i calls OnBtnSquadTab(i), which stores i + 1 as the 1-based squad index.
        for (int tab = 0, count = _btnSquadTab.Length; tab < count; ++tab)
        {
            EventDelegate eventDelegate = new EventDelegate(this, "OnBtnSquadTab");
            eventDelegate.parameters[0] = Common.MakeParameter(tab, typeof(int));

            EventDelegate.Add(_btnSquadTab[tab].onClick, eventDelegate);
        }

        // Keys 0 to 5 must exist before RefreshPCInfo indexes _dicSkillSplashRange[(byte)index]
        // for a skill at that position.
        _dicSkillSplashRange.Add(0, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add(1, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add(2, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add(3, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add(4, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add(5, new List<Common.SkillSplashRange>());

        // LoadUI binds each wrapper to its transform, so later Hide and ShowSlpash calls act on
        // that anchor.
        foreach (var v in _goSkillSplashRangeTab1)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[0].Add(splashRange);
        }
        foreach (var v in _goSkillSplashRangeTab2)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[1].Add(splashRange);
        }

        foreach (var v in _goSkillSplashRangeTab3)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[2].Add(splashRange);
        }

        foreach (var v in _goSkillSplashRangeTab4)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[3].Add(splashRange);
        }
        foreach (var v in _goSkillSplashRangeTab5)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[4].Add(splashRange);
        }

        foreach (var v in _goSkillSplashRangeTab6)
        {
            var splashRange = new Common.SkillSplashRange();
            splashRange.LoadUI(v);
            _dicSkillSplashRange[5].Add(splashRange);
        }


        // Fills the squad resource totals and the red dots once the panel exists; both are
        // refreshed again after later changes.
        CalcRequireResource();
        RefreshNotice();

        // Starts the squad-edit tutorial if its conditions are met.
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
    }

    /// <summary>
    /// Hides every marker first, so a squad that no longer qualifies loses its dot.
    /// _goSlotNotice[i] follows squad i in GetAllSquadInfo order, and the detail marker shows only
    /// for a selected PC that needs attention apart from recovery.
    /// </summary>
    private void RefreshNotice()
    {
        //빨간 느낌표 표시
        foreach (var v in _goSlotNotice)
        {
            v.SetActive(false);
        }
        _goDetailNotice.SetActive(false);
        List<SquadInfo> listSquad = SingleTon<DataManager>.Instance.GetAllSquadInfo();
        for (int i = 0; i < listSquad.Count; i++)
        {
            var squadInfo = listSquad[i];
            if (Common.IsRedDotSquad(squadInfo))
            {
                _goSlotNotice[i].SetActive(true);
            }
        }
        if (_SelectPCInfo != null && _SelectPCInfo.IsRedDotWithOutRecovery())
        {
            _goDetailNotice.SetActive(true);
        }
    }

    /// <summary>
    /// Totals the resource cost of the current squad through ref outputs and shows absolute values,
    /// so a total of -120 is shown as "120".
    /// </summary>
    private void CalcRequireResource()
    {
        SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
        int metal = 0;
        int nutrient = 0;
        int power = 0;
        Common.GetRequireResource(squad, ref metal, ref nutrient, ref power);

        _lblRequireResourceMetal.text = Mathf.Abs(metal).ToString();
        _lblRequireResourceNutrient.text = Mathf.Abs(nutrient).ToString();
        _lblRequireResourcePower.text = Mathf.Abs(power).ToString();
    }

    /// <summary>
    /// Clears the selection before Notify so the rebuilt models are loaded with a null
    /// _SelectPCInfo, then resets the skill buttons, icons, cost labels, splashes and description
    /// to their empty state.
    /// </summary>
    private void EnterFirstInit()
    {
        _selectPCID = 0;
        _SelectPCInfo = null;
        Notify();

        Array.ForEach(_toggleSkill, t =>
        {
            t.Set(false, true);
        });

        // The PC bar stays hidden until a character is picked; ActionDirectingFinish shows it
        // again only while _selectPCID is set.
        _transPcBar.gameObject.SetActive(false);

        for (int index = 0; index < _btnSkill.Length; ++index)
        {
            _btnSkill[index].isEnabled = false;
        }

        Array.ForEach(_texSkillIcon, t =>
        {
            t.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        });

        Array.ForEach(_lblSkillCost, t =>
        {
            t.text = "--";
        });

        foreach (var v in _dicSkillSplashRange)
        {
            v.Value.ForEach(v1 => v1.Hide());
        }

        _lblSkillDesc.text = string.Empty;
    }

    /// <summary>
    /// Rebuilds the whole formation from scratch: tab icons and role counts, then removes old
    /// overlays, FormationSet picks, BattleManager characters and models before creating one entry
    /// per slot. RefreshSquad is the variant that keeps unchanged models.
    /// </summary>
    public void Notify()
    {
        SetSquadSlotList();

        SetSquadRoleType();

        for (int index = 0; index < _listNeedRecovery.Count; ++index)
        {
            Destroy(_listNeedRecovery[index].gameObject);
        }
        _listNeedRecovery.Clear();

        MonoSingleton<FormationSet>.Instance._listFormationChr.Clear();

        // Drops nulls and every Character from the shared creature list while keeping other
        // creature types; the slot loop then appends exactly nine entries, one per slot, in slot
        // order.
        MonoSingleton<BattleManager>.Instance.ListCreature.RemoveAll(c => c == null || c as Character != null);

        // Old models are destroyed before the lists are cleared, so no model from the previous
        // squad survives the rebuild.
        foreach (var fchr in _listFormationCharacter)
        {
            if (fchr != null)
                Destroy(fchr.gameObject);
        }
        _listFormationCharacter.Clear();
        _listHaveFormationCharacter.Clear();
        _listCharacter.Clear();

        SquadInfo squadInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();

        List<int> listEmptySlot = new List<int>();
        // The formation has a fixed nine slots, so SquadSlotList must hold at least nine entries.
        for (int i = 0; i < 9; ++i)
        {
            // A copy of i is needed for the closures below; a C# for-loop variable is shared
            // across iterations, so capturing i directly would give every callback the value 9.
            int slot = i;
            var pcSlot = squadInfo.SquadSlotList[i];
            if (pcSlot.PCId > 0)
            {
                ClientPcInfo data = SingleTon<DataManager>.Instance.GetMyPCClient(pcSlot.PCId);

                var pc = SingleTon<DataManager>.Instance.GetTablePC(pcSlot.PCId);

                GameObject go = new GameObject();
                // Models go on the "character" layer, which is presumably what
                // FormationCharacterPick relies on for picking.
                go.layer = LayerMask.NameToLayer("character");

                go.transform.position = _listCharacterLine[i].transform.position;

                FormationCharacter character = go.AddComponent<FormationCharacter>();
                FormationCharacterPick characterPick = go.AddComponent<FormationCharacterPick>();
                character.FormationCharacterPick = characterPick;
                character.FormationLineSpot = i;

                // The GetComponent<Character> call right after this expects a Character on the
                // same GameObject once LoadModel returns.
                character.LoadModel(data, _SelectPCInfo, true);

                Character ch = go.GetComponent<Character>();
                // LineSpot is 1-based, so slot 0 becomes LineSpot 1 and slot 8 becomes LineSpot 9.
                ch.LineSpot = i + 1;

                // Registers the model in FormationSet under the same slot index, keeping it
                // aligned with _listCharacter.
                MonoSingleton<FormationSet>.Instance._listPcData[i].LineCreature = ch;
                MonoSingleton<FormationSet>.Instance._listFormationChr.Add(characterPick);

                MonoSingleton<BattleManager>.Instance.ListCreature.Add(ch);

                // Each preview creature gets a fixed entry record whose Aid is the slot index and
                // whose HP is 10000, independent of the PC's real HP.
                ch.PcEnterInfo = new LO_ClientNetwork.PCEnterInfo();
                ch.PcEnterInfo.Aid = (ulong)i;
                ch.PcEnterInfo.HP = 10000;

                characterPick.Slot = slot;
                // The pick callback selects this PC, refreshes the info panel, and previews the
                // first skill by setting toggle 0 and calling OnBtnSkill(0).
                characterPick.SetCallback(pcid =>
                {
                    SingleTon<GameManager>.Instance.SelectPCID = pcid;
                    _selectPCID = pcid;
                    _SelectSlot = slot;
                    RefreshPCInfo();

                    _toggleSkill[0].Set(true);
                    OnBtnSkill(0);

                    // The picked model fades in and every other model fades out, so only the
                    // selection stands out.
                    ch.FadeIn(0.5f);

                    foreach (var v in _listCharacter)
                    {
                        if (v != null && v != ch)
                        {
                            v.FadeOut();
                        }
                    }

                    // The info tween runs forward only when the info panel is hidden, which avoids
                    // replaying the open animation on every pick.
                    if (_tweenUserInfo.gameObject.activeSelf == false)
                    {
                        _tweenUserInfo.playDirection = AnimationOrTween.Direction.Forward;
                        _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnEnable;
                        _tweenUserInfo.gameObject.SetActive(true);

                        _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Reverse;
                        _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnDisable;
                        _tweenUserNotInfo.gameObject.SetActive(false);
                    }

                }
                , targetSlot =>
                {
                    ulong tragetID = squadInfo.SquadSlotList[targetSlot].PCId;
                    if (tragetID == pcSlot.PCId)
                        return false;

                    //패킷요청
                    MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true);
                    C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pcSlot.PCId, squadInfo.SquadIndex, (byte)targetSlot, 0);

                    SingleTon<GameManager>.Instance.IsSquadPosChangeButton = false;

                    return true;
                });

                _listFormationCharacter.Add(character);
                _listCharacter.Add(ch);

                _listHaveFormationCharacter.Add(character);

                // HP is cast to float so the ratio is not integer division. For example, 300 /
                // 1000 gives 0.3, which is below a threshold of 0.5, so the recovery overlay is
                // shown; with integers the ratio would be 0.
                var hpPer = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_HP_STEP1);

                if ((float)(data.HP) / (float)(data.MaxHP) < hpPer.Value)
                {
                    UINeedRecovery recovery = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UINeedRecovery")).GetComponent<UINeedRecovery>();
                    recovery.SetNeedRecoveryCreature(ch);
                    _listNeedRecovery.Add(recovery.gameObject);
                }

                // An exploring PC gets an overlay that starts inactive and is handed to the model;
                // it is tracked in _listNeedRecovery so the next rebuild destroys it.
                if (SingleTon<DataManager>.Instance.IsExploration(pcSlot.PCId))
                {
                    var uiw = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIExplorationing")).GetComponent<UIExplorationing>();
                    uiw.SetExplorationingCreature(ch);
                    uiw.gameObject.SetActive(false);
                    _listNeedRecovery.Add(uiw.gameObject);
                    character.SetExplorationing(uiw);

                }
            }
            else
            {
                // An empty slot still adds null to all four lists so that list index keeps
                // matching slot number.
                _listFormationCharacter.Add(null);
                _listCharacter.Add(null);
                listEmptySlot.Add(i);
                MonoSingleton<BattleManager>.Instance.ListCreature.Add(null);
                MonoSingleton<FormationSet>.Instance._listFormationChr.Add(null);
            }
        }

        // The label reports how many more units may enter, for example 2 when the limit is 5 and 3
        // slots are filled, and FormationSet is given the empty slot indexes.
        if (_listHaveFormationCharacter.Count < GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT)
        {
            _goPcEmptyMessageBox.SetActive(true);
            _lblpcEmpty.text = Localization.Format("305", GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT - _listHaveFormationCharacter.Count);
            MonoSingleton<FormationSet>.Instance.ShowAddCharacter(listEmptySlot);
        }
        else
        {
            MonoSingleton<FormationSet>.Instance.AddCharacterInit();
            _goPcEmptyMessageBox.SetActive(false);
        }

        // With no characters at all the panel asks the player to add one; otherwise it asks them
        // to select one.
        if (_listHaveFormationCharacter.Count == 0)
        {
            _goNeedSelectCharacter.SetActive(false);
            _goNeedAddCharacter.SetActive(true);
        }
        else
        {
            _goNeedSelectCharacter.SetActive(true);
            _goNeedAddCharacter.SetActive(false);
        }

        _lblSquadAttack.text = Common.GetSquadPower(squadInfo).ToString();

        // The leader widget is created once and then only retargeted at the squad's leader
        // creature.
        if (_uiLeader == null)
        {
            _uiLeader = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILeader")).GetComponent<UILeader>();
        }
        _uiLeader.SetLeaderCreature(Common.GetLeaderCreature(squadInfo));

        // Both warnings are cleared because any state that raised them ends with a rebuild.
        _lblSkillDistWarning.SetActive(false);
        _lblSquadChangeWarning.SetActive(false);
    }

    /// <summary>
    /// Resets every tab icon to empty, covers tabs beyond the owned squads, then sets the leader
    /// texture for each squad whose leader is among its slots. The texture name is derived from the
    /// leader's sprite name by replacing "InvenIcon" with "FormationIcon". This method is also the
    /// shop callback in OnBtnSquadSlotAdd.
    /// </summary>
    private void SetSquadSlotList()
    {
        List<SquadInfo> listSquad = SingleTon<DataManager>.Instance.GetAllSquadInfo();

        Array.ForEach(_texSquadLeaderIcon, g => g.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcFormationTexture("FormationIcon_empty"));

        for (int index = 0; index < _goEmptySlot.Length; ++index)
        {
            if (index < listSquad.Count)
                _goEmptySlot[index].SetActive(false);
            else
                _goEmptySlot[index].SetActive(true);
        }


        for (int index = 0, count = listSquad.Count; index < count; ++index)
        {
            SquadInfo squad = listSquad[index];
            // When LeaderPCID is 0 the predicate is never true, so a squad without a leader keeps
            // the empty icon.
            var foundSlot = squad.SquadSlotList.Find(p => squad.LeaderPCID != 0 && p.PCId == squad.LeaderPCID);
            if (foundSlot != null)
            {
                string spriteName = Common.GetSquadLeaderSpriteName(squad);
                _texSquadLeaderIcon[index].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcFormationTexture(spriteName.Replace("InvenIcon", "FormationIcon"));
            }
        }
    }
    /// <summary>
    /// Counts nukers, tankers and supporters in the current squad. Each role button starts enabled
    /// and is disabled on the first PC of that role; with two nukers and one tanker, for example,
    /// the nuker and tanker buttons are disabled and the supporter count shows 0. Other role types
    /// are not counted.
    /// </summary>
    private void SetSquadRoleType()
    {
        int nukerCount = 0;
        int supporterCount = 0;
        int tankerCount = 0;

        _btnNukerAlram.isEnabled = true;
        _btnSupporterAlram.isEnabled = true;
        _btnTankerAlram.isEnabled = true;

        SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
        foreach (var pc in squad.SquadSlotList)
        {
            if (pc.PCId > 0)
            {
                var tablePc = SingleTon<DataManager>.Instance.GetTablePC(pc.PCId);
                if (tablePc.RoleType == (byte)ROLE_TYPE.NUKER)
                {
                    nukerCount++;
                    _btnNukerAlram.isEnabled = false;
                }
                else if (tablePc.RoleType == (byte)ROLE_TYPE.TANKER)
                {
                    tankerCount++;
                    _btnTankerAlram.isEnabled = false;
                }
                else if (tablePc.RoleType == (byte)ROLE_TYPE.SUPPORTER)
                {
                    supporterCount++;
                    _btnSupporterAlram.isEnabled = false;
                }
            }
        }

        _lblTankerCount.text = tankerCount.ToString();
        _lblSupporterCount.text = supporterCount.ToString();
        _lblNukerCount.text = nukerCount.ToString();
    }

    //기존것 새로생성 없이 스왑
    private void RefreshSquad()
    {
        SetSquadSlotList();

        SetSquadRoleType();

        for (int index = 0; index < _listNeedRecovery.Count; ++index)
        {
            Destroy(_listNeedRecovery[index].gameObject);
        }
        _listNeedRecovery.Clear();

        List<int> listEmptySlot = new List<int>();
        SquadInfo squadInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();

        _listHaveFormationCharacter.Clear();

        // Iterates over _listFormationCharacter, which Notify leaves at nine entries, so this
        // relies on Notify having run first.
        for (int i = 0; i < _listFormationCharacter.Count; ++i)
        {
            int slot = i;

            var pcSlot = squadInfo.SquadSlotList[i];
            if (pcSlot.PCId > 0)
            {
                ClientPcInfo data = SingleTon<DataManager>.Instance.GetMyPCClient(pcSlot.PCId);


                // A slot is rebuilt when it had no model before or when its model shows a
                // different PC than the slot now holds.
                if (_listFormationCharacter[i] == null ||
                    _listFormationCharacter[i].ClientPcInfo.PCId != pcSlot.PCId)
                {
                    //이전 캐릭터 제거
                    if (_listFormationCharacter[i] != null)
                    {
                        Destroy(_listFormationCharacter[i].gameObject);
                    }

                    _listFormationCharacter[i] = null;
                    //캐릭터 새로 생성
                    _listCharacter[i] = null;
                    // Writes the slot's creature at index 8 + i, so it relies on the nine entries
                    // Notify appended starting at index 8 of the shared list.
                    MonoSingleton<BattleManager>.Instance.ListCreature[8 + i] = null;

                    MonoSingleton<FormationSet>.Instance._listPcData[i].LineCreature = null;
                    MonoSingleton<FormationSet>.Instance._listFormationChr[i] = null;


                    var pc = SingleTon<DataManager>.Instance.GetTablePC(pcSlot.PCId);

                    GameObject go = new GameObject();
                    go.layer = LayerMask.NameToLayer("character");

                    go.transform.position = _listCharacterLine[i].transform.position;

                    FormationCharacter character = go.AddComponent<FormationCharacter>();
                    FormationCharacterPick characterPick = go.AddComponent<FormationCharacterPick>();
                    character.FormationCharacterPick = characterPick;
                    character.FormationLineSpot = i;

                    character.LoadModel(data, _SelectPCInfo, true);

                    Character ch = go.GetComponent<Character>();
                    ch.LineSpot = i + 1;

                    ch.PcEnterInfo = new LO_ClientNetwork.PCEnterInfo();
                    ch.PcEnterInfo.Aid = (ulong)i;
                    ch.PcEnterInfo.HP = 10000;

                    characterPick.Slot = slot;
                    // The same pick and drop callbacks as in Notify, bound to this new model and
                    // slot.
                    characterPick.SetCallback(pcid =>
                    {
                        SingleTon<GameManager>.Instance.SelectPCID = pcid;
                        _selectPCID = pcid;
                        _SelectSlot = slot;
                        RefreshPCInfo();

                        _toggleSkill[0].Set(true);
                        OnBtnSkill(0);

                        ch.FadeIn(0.5f);

                        foreach (var v in _listCharacter)
                        {
                            if (v != null && v != ch)
                            {
                                v.FadeOut();
                            }
                        }

                        if (_tweenUserInfo.gameObject.activeSelf == false)
                        {
                            _tweenUserInfo.playDirection = AnimationOrTween.Direction.Forward;
                            _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnEnable;
                            _tweenUserInfo.gameObject.SetActive(true);

                            _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Reverse;
                            _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnDisable;
                            _tweenUserNotInfo.gameObject.SetActive(false);
                        }
                    }
                , targetSlot =>
                {
                    ulong tragetID = squadInfo.SquadSlotList[targetSlot].PCId;
                    if (tragetID == pcSlot.PCId)
                        return false;

                    //패킷요청
                    MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true);
                    C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pcSlot.PCId, squadInfo.SquadIndex, (byte)targetSlot, 0);

                    SingleTon<GameManager>.Instance.IsSquadPosChangeButton = false;

                    return true;
                });

                    _listFormationCharacter[i] = character;
                    _listCharacter[i] = ch;
                    MonoSingleton<BattleManager>.Instance.ListCreature[8 + i] = ch;
                    MonoSingleton<FormationSet>.Instance._listPcData[i].LineCreature = ch;
                    MonoSingleton<FormationSet>.Instance._listFormationChr[i] = characterPick;

                    _listHaveFormationCharacter.Add(character);
                }
                else
                {
                    _listHaveFormationCharacter.Add(_listFormationCharacter[i]);
                }

                // Overlays are recreated for every filled slot, new or reused, because they were
                // all destroyed at the start of this method.
                var hpPer = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_HP_STEP1);

                if ((float)(data.HP) / (float)(data.MaxHP) < hpPer.Value)
                {
                    UINeedRecovery recovery = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UINeedRecovery")).GetComponent<UINeedRecovery>();
                    recovery.SetNeedRecoveryCreature(_listCharacter[i]);
                    _listNeedRecovery.Add(recovery.gameObject);
                }

                if (SingleTon<DataManager>.Instance.IsExploration(pcSlot.PCId))
                {
                    var uiw = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIExplorationing")).GetComponent<UIExplorationing>();
                    uiw.SetExplorationingCreature(_listCharacter[i]);
                    uiw.gameObject.SetActive(false);
                    _listNeedRecovery.Add(uiw.gameObject);
                    _listFormationCharacter[i].SetExplorationing(uiw);
                }
            }
            else
            {
                if (_listFormationCharacter[i] != null)
                {
                    Destroy(_listFormationCharacter[i].gameObject);
                }

                _listFormationCharacter[i] = null;
                _listCharacter[i] = null;
                MonoSingleton<BattleManager>.Instance.ListCreature[8 + i] = null;
                MonoSingleton<FormationSet>.Instance._listPcData[i].LineCreature = null;
                MonoSingleton<FormationSet>.Instance._listFormationChr[i] = null;

                listEmptySlot.Add(i);
            }
        }
        // Runs after the slots settle so the selected PC's model is looked up again; it will be
        // null if that PC left the squad.
        RefreshPCInfo();

        if (_listHaveFormationCharacter.Count < GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT)
        {
            _goPcEmptyMessageBox.SetActive(true);
            _lblpcEmpty.text = Localization.Format("305", GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT - _listHaveFormationCharacter.Count);
            MonoSingleton<FormationSet>.Instance.ShowAddCharacter(listEmptySlot);
        }
        else
        {
            MonoSingleton<FormationSet>.Instance.AddCharacterInit();
            _goPcEmptyMessageBox.SetActive(false);
        }

        if (_listHaveFormationCharacter.Count == 0)
        {
            _goNeedSelectCharacter.SetActive(false);
            _goNeedAddCharacter.SetActive(true);
        }
        else
        {
            _goNeedSelectCharacter.SetActive(true);
            _goNeedAddCharacter.SetActive(false);
        }

        _lblSquadAttack.text = Common.GetSquadPower(squadInfo).ToString();

        if (_uiLeader == null)
        {
            _uiLeader = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILeader")).GetComponent<UILeader>();
        }
        _uiLeader.SetLeaderCreature(Common.GetLeaderCreature(squadInfo));

        _lblSkillDistWarning.SetActive(false);
        _lblSquadChangeWarning.SetActive(false);
    }

    /// <summary>
    /// Puts the round FSM into Battle, resets every skill widget, then fills the stats, skills and
    /// splash previews for _selectPCID. With no selection it returns right after the reset.
    /// </summary>
    private void RefreshPCInfo()
    {
        // OnBtnSquadTab, OnBtnSquadSlotAdd and OnBtnSkillPlay check for this Battle state before
        // acting.
        MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.Battle);


        for (int index = 0; index < _btnSkill.Length; ++index)
        {
            _btnSkill[index].isEnabled = false;
        }

        Array.ForEach(_texSkillIcon, t =>
        {
            t.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        });

        Array.ForEach(_lblSkillCost, t =>
        {
            t.text = "--";
        });

        foreach (var v in _dicSkillSplashRange)
        {
            v.Value.ForEach(v1 => v1.Hide());
        }

        if (_selectPCID == 0)
        {
            return;
        }

        // Null when the selected PC has no model in the current squad.
        _SelectCharacter = _listFormationCharacter.Find(c => c != null && c.ClientPcInfo.PCId == _selectPCID);

        _SelectPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(_selectPCID);

        SquadInfo squad = SingleTon<DataManager>.Instance.GetSquad((byte)SingleTon<GameManager>.Instance.CurrentSquadIndex);
        // A leader only shows the leader mark; a non-leader gets an enabled leader button and the
        // mark hidden.
        if (squad.LeaderPCID == _selectPCID)
        {
            _goLeader.SetActive(true);
        }
        else
        {
            _btnLeader.isEnabled = true;
            _goLeader.SetActive(false);
        }


        Table_PC pc = _SelectPCInfo.PCTable;
        Table_EquipSlot equipSlot = SingleTon<DataManager>.Instance.GetTablePcEquipSlot(_selectPCID);

        _texPcLeaderIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(_SelectPCInfo.CurrentSkin.PCInvenIconID);
        _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)pc.RoleType, _SelectPCInfo.Grade);
        _lblLevel.text = "LV." + _SelectPCInfo.Level.ToString();
        _lblName.text = pc.Name;

        _lblPcBarName.text = pc.Name;

        int maxexp = SingleTon<DataManager>.Instance.GetMaxExp(_SelectPCInfo.Level, _SelectPCInfo.Grade);

        _lblAttack.text = _SelectPCInfo.GetAttrPcAttack(false);
        _lblDef.text = _SelectPCInfo.GetAttrPcDef(false);
        _lblHitRate.text = _SelectPCInfo.GetAttrPcAtkRate(false);
        // Shows current HP over the attribute max HP, both with comma grouping, for example
        // "1,200/3,000".
        _lblHP.text = Common.ConvertCommaNumber(_SelectPCInfo.HP) + "/" + Common.ConvertCommaNumber(_SelectPCInfo.GetAttrPcHp(true));
        _lblAvoidRate.text = _SelectPCInfo.GetAttrPcAvoid(false);
        _lblCriRate.text = _SelectPCInfo.GetAttrPcCri(false);
        _lblActionPoint.text = _SelectPCInfo.GetAttrTurnSpeed(false);

        int metal = 0;
        int nutrient = 0;
        int power = 0;
        // Per-PC resource cost, shown without sign like the squad totals.
        Common.GetRequireResource(_SelectPCInfo, ref metal, ref nutrient, ref power);

        _lblPcRequireResourceMetal.text = Common.ConvertCommaNumber(Mathf.Abs(metal));
        _lblPcRequireResourceNutrient.text = Common.ConvertCommaNumber(Mathf.Abs(nutrient));
        _lblPcRequireResourcePower.text = Common.ConvertCommaNumber(Mathf.Abs(power));

        // GetAttrPcHp returns text, so it is parsed before dividing; HP 450 over "900" sets the
        // slider to 0.5.
        _sliderHp.Set(_SelectPCInfo.HP / float.Parse(_SelectPCInfo.GetAttrPcHp(true)));

        _lblPcBarHp.text = _lblHP.text;
        _lblPcBarLevel.text = _SelectPCInfo.Level.ToString();
        _sliderPcBarHp.Set(_SelectPCInfo.HP / float.Parse(_SelectPCInfo.GetAttrPcHp(true)));

        _transPcBar.gameObject.SetActive(true);

        // Skill i goes to button i. Entries with an empty key or the key "0" are skipped, so their
        // buttons stay disabled with the default icon.
        if (_SelectPCInfo.HaveSkillList != null)
        {
            for (int index = 0; index < _SelectPCInfo.HaveSkillList.Count; ++index)
            {
                LO_ClientNetwork.SkillInfo skillInfo = _SelectPCInfo.HaveSkillList[index];

                if (String.IsNullOrEmpty(skillInfo.SkillKeyString) || string.Equals(skillInfo.SkillKeyString, "0"))
                    continue;

                Table_Skill skill = SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString);
                // Only skills that exist in the table and whose slot type does not exceed
                // SKILLSLOTMAX are shown.
                if (skill != null && skill.SkillSlotType <= GlobalDefines.Const.SKILLSLOTMAX)
                {
                    Table_SkillLevel practiceSkill = SingleTon<DataManager>.Instance.GetTableSkillLevel(skill.Key, skillInfo.SkillLevel);
                    if (skill == null)
                    {
                        ShowMessage("Table_skill이 없습니다. : " + _SelectPCInfo.Index + " : " + skillInfo.SkillKeyString);
                    }
                    else
                    {
                        _texSkillIcon[index].mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skill.SkillIconIDCircle);
                        _texSkillIcon[index].gameObject.SetActive(true);

                        _btnSkill[index].isEnabled = true;

                        // Cost shows "AP -n" for a positive action cost; a passive skill is
                        // labelled "Passive" instead; otherwise the reset "--" remains.
                        if (practiceSkill.NeedActionPoint > 0)
                        {
                            _lblSkillCost[index].text = "AP -" + practiceSkill.NeedActionPoint.ToString();
                        }

                        if (skill.SkillType == (byte)SKILL_TYPE.PASSIVE)
                        {
                            _lblSkillCost[index].text = "Passive";
                        }

                        // Each skill draws its grid pattern in the splash group that belongs to
                        // its own button.
                        var listSplashRange = _dicSkillSplashRange[(byte)index];

                        Table_Grid grid = SingleTon<DataManager>.Instance.GetTableGrid(practiceSkill.GridIndex);
                        ShowSplash(listSplashRange, grid);
                    }
                }
            }
        }

        // Runs last so the detail marker reflects the newly loaded _SelectPCInfo.
        RefreshNotice();
    }

    /// <summary>
    /// Hides the group, then shows the nine grid cells Pos1 to Pos9 as parsed floats in list order.
    /// The group needs at least nine entries, and float.Parse throws FormatException on text that
    /// is not a number.
    /// </summary>
    private void ShowSplash(List<Common.SkillSplashRange> listSplash, Table_Grid grid)
    {
        foreach (var v in listSplash)
        {
            v.Hide();
        }
        listSplash[0].ShowSlpash(float.Parse(grid.Pos1));
        listSplash[1].ShowSlpash(float.Parse(grid.Pos2));
        listSplash[2].ShowSlpash(float.Parse(grid.Pos3));
        listSplash[3].ShowSlpash(float.Parse(grid.Pos4));
        listSplash[4].ShowSlpash(float.Parse(grid.Pos5));
        listSplash[5].ShowSlpash(float.Parse(grid.Pos6));
        listSplash[6].ShowSlpash(float.Parse(grid.Pos7));
        listSplash[7].ShowSlpash(float.Parse(grid.Pos8));
        listSplash[8].ShowSlpash(float.Parse(grid.Pos9));
    }

    /// <summary>
    /// Clears FormationSet buff effects first. When selection data is missing it collapses the info
    /// panel and resets the skill UI. Otherwise it enables Play only for PRACTICE skills, writes
    /// the name and description, and draws a preview chosen by the skill's target type.
    /// </summary>
    private void ShowSkillInfo()
    {
        MonoSingleton<FormationSet>.Instance.ClearBuffeffect();

        if (_SelectCharacter == null || _SelectSkillInfo == null || _SelectPCInfo == null)
        {
            _transPcBar.gameObject.SetActive(false);

            if (_tweenUserInfo.gameObject.activeSelf)
            {
                _tweenUserInfo.playDirection = AnimationOrTween.Direction.Reverse;
                _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnDisable;
                _tweenUserInfo.gameObject.SetActive(false);

                _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Forward;
                _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnEnable;
                _tweenUserNotInfo.gameObject.SetActive(true);
            }

            foreach (var v in _dicSkillSplashRange)
            {
                v.Value.ForEach(v1 => v1.Hide());
            }

            MonoSingleton<FormationSet>.Instance.FormaiontInit();

            for (int index = 0; index < _btnSkill.Length; ++index)
            {
                _btnSkill[index].isEnabled = false;
            }

            Array.ForEach(_texSkillIcon, t =>
            {
                t.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
            });

            Array.ForEach(_lblSkillCost, t =>
            {
                t.text = "--";
            });

            return;
        }

        Table_Skill skill = SingleTon<DataManager>.Instance.GetTableSkill(_SelectSkillInfo.SkillKeyString);

        if (skill.SkillType == (byte)SKILL_TYPE.PRACTICE)
        {
            _btnPlay.isEnabled = true;
        }
        else
        {
            _btnPlay.isEnabled = false;
        }

        Table_SkillLevel tablePracticeSkill = SingleTon<DataManager>.Instance.GetTableSkillLevel(_SelectSkillInfo.SkillKeyString, _SelectSkillInfo.SkillLevel);
        int exp = SingleTon<DataManager>.Instance.GetSkillExpRequire(_SelectSkillInfo.SkillLevel.ToString(), _SelectSkillInfo.SkillLevel);

        System.Text.StringBuilder sbTemp = new System.Text.StringBuilder();
        // Builds a title such as "Lv. 3 " followed by the skill name; the description reuses this
        // prefix.
        sbTemp.Append("Lv. ").Append(_SelectSkillInfo.SkillLevel).Append(" ").Append(skill.SkillName);
        _lblSkillName.text = sbTemp.ToString();

        _lblSkillDesc.text = sbTemp.ToString() + " : " + Common.GetSkillDescSimple(skill, tablePracticeSkill, _SelectPCInfo.attrValue);


        // Only the first buff effect index of the skill level decides the splash shape and the
        // ally filter.
        Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(tablePracticeSkill.BuffEffectIndex[0]);
        string buffEffectString = Common.GetSkillBuffEffectString(_SelectSkillInfo.SkillLevel, buffEffect);


        Table_Grid grid = SingleTon<DataManager>.Instance.GetTableGrid(tablePracticeSkill.GridIndex);
        // Friendly target types preview a buff on the formation; enemy and summon types are
        // handled further down.
        if (skill.TargetType == (byte)TARGET_TYPE.SELF ||
            skill.TargetType == (byte)TARGET_TYPE.OUR ||
            skill.TargetType == (byte)TARGET_TYPE.OUR_GRID)
        {
            //버프
            if (skill.TargetType == (byte)TARGET_TYPE.SELF || skill.SkillType == (byte)SKILL_TYPE.PASSIVE)
            {
                // Self-targeted and passive skills splash from the caster's own slot:
                // BuffEffectType1 75 uses the column splash, 50 the row splash, and any other
                // value the plain splash.
                if (buffEffect.BuffEffectType1 == 75)
                    MonoSingleton<FormationSet>.Instance.ShowBuffColSplash(_SelectCharacter.FormationLineSpot, skill);
                else if (buffEffect.BuffEffectType1 == 50)
                    MonoSingleton<FormationSet>.Instance.ShowBuffRowSplash(_SelectCharacter.FormationLineSpot, skill);
                else
                    MonoSingleton<FormationSet>.Instance.ShowBuffSplash(_SelectCharacter.FormationLineSpot, skill);
            }
            else
            {
                var currentSquad = SingleTon<DataManager>.Instance.GetCurrentSquad();

                //리더의 경우
                if (currentSquad.SquadSlotList[4].PCId == _SelectPCInfo.PCId || currentSquad.SquadSlotList[4].PCId == 0)
                {
                    Table_Summon tableSummon = null;
                    if (tablePracticeSkill.IsSummonSkill == (byte)SKILL_IsSummon.SUMMON)
                    {
                        tableSummon = SingleTon<DataManager>.Instance.GetTableSummon(tablePracticeSkill.SummonKeyString);
                    }

                    // Non-summon skills, and summons whose type is not ASSIST, preview on a random
                    // other filled slot.
                    if (tablePracticeSkill.IsSummonSkill == (byte)SKILL_IsSummon.NONE || (tableSummon != null && tableSummon.SummonType != (byte)SUMMON_TYPE.ASSIST))
                    {
                        //스킬이 일반 스킬 :: 나빼고 아무 생존유저 뽑아서 뿌려줌
                        //목표지점은 뿌려지고 소환수가 나올 그 지역 뿌려줌.
                        List<SquadSlotInfo> list = null;

                        list = currentSquad.SquadSlotList.FindAll(p =>
                                          p.PCId != 0 &&
                                          p.PCId != _SelectPCInfo.PCId);

                        if (list.Count > 0)
                        {
                            // Shuffling makes the previewed ally vary between calls; the first
                            // shuffled PC that passes the filter is used.
                            Common.Shuffle(list);

                            SquadSlotInfo squad = null;

                            for (int i = 0; i < list.Count; i++)
                            {
                                ClientPcInfo data = SingleTon<DataManager>.Instance.GetMyPCClient(list[i].PCId);

                                // A candidate qualifies when its client data is missing, or when
                                // its body, class and role types all appear in the buff's apply
                                // lists.
                                if (data == null ||
                                    (buffEffect.ApplyActorBodyType.FindIndex(a => a == data.PCTable.ActorBodyType) != -1 &&
                                                    buffEffect.ApplyActorClassType.FindIndex(a => a == data.PCTable.ActorClassType) != -1 &&
                                                    buffEffect.ApplyActorRoleType.FindIndex(a => a == data.PCTable.RoleType) != -1))
                                {
                                    squad = list[i];
                                    break;
                                }
                            }

                            if (squad != null)
                                MonoSingleton<FormationSet>.Instance.ShowBuffSplash(currentSquad.SquadSlotList.FindIndex(p => p.PCId == squad.PCId), skill);
                        }
                    }
                    else
                    {
                        // Other summon skills preview on a random empty slot, using the same
                        // filter over shuffled empty slots.
                        List<SquadSlotInfo> list = null;

                        list = currentSquad.SquadSlotList.FindAll(p =>
                                          p.PCId == 0);

                        if (list.Count > 0)
                        {
                            Common.Shuffle(list);

                            SquadSlotInfo squad = null;

                            for (int i = 0; i < list.Count; i++)
                            {
                                ClientPcInfo data = SingleTon<DataManager>.Instance.GetMyPCClient(list[i].PCId);

                                if (data == null ||
                                    (buffEffect.ApplyActorBodyType.FindIndex(a => a == data.PCTable.ActorBodyType) != -1 &&
                                                    buffEffect.ApplyActorClassType.FindIndex(a => a == data.PCTable.ActorClassType) != -1 &&
                                                    buffEffect.ApplyActorRoleType.FindIndex(a => a == data.PCTable.RoleType) != -1))
                                {
                                    squad = list[i];
                                    break;
                                }
                            }

                            // The chosen slot is matched by reference against the squad's slot
                            // list.
                            MonoSingleton<FormationSet>.Instance.ShowBuffSplash(currentSquad.SquadSlotList.FindIndex(p => p == squad), skill);

                        }
                    }
                }
                else
                {
                    MonoSingleton<FormationSet>.Instance.ShowBuffSplash(4, skill);
                }
            }
        }
        else if (skill.TargetType == (byte)TARGET_TYPE.ENEMY || skill.TargetType == (byte)TARGET_TYPE.ENEMY_GRID)
        {
            // Enemy-target skills show their attack range from the selected model's collider and
            // the skill level's distance.
            if (_SelectCharacter != null)
            {
                //스킬 사거리 임시코드
                MonoSingleton<FormationSet>.Instance.ShowAttackRange(_SelectCharacter.Coll, tablePracticeSkill.Distance);
            }
        }
        else if (skill.TargetType == (byte)TARGET_TYPE.SUMMON)
        {
            MonoSingleton<FormationSet>.Instance.ShowSystem();
        }
    }

    /// <summary>
    /// Must be called before Start, because Notify positions slot i at listCharacterLine[i].
    /// </summary>
    public void SetCharacterLine(List<GameObject> listCharacterLine)
    {
        _listCharacterLine = listCharacterLine;
    }

    /// <summary>
    /// Each role button shows its localized message; SetSquadRoleType disables the button once the
    /// role is present.
    /// </summary>
    public void OnBtnNukerAlram()
    {
        ShowMessage(Localization.Get("331"));
    }

    public void OnBtnTankerAlram()
    {
        ShowMessage(Localization.Get("332"));
    }

    public void OnBtnSupporterAlram()
    {
        ShowMessage(Localization.Get("333"));
    }

    /// <summary>
    /// Refuses while the selected PC is exploring and does nothing when it is already leader.
    /// Otherwise it asks for confirmation and sends the leader request, which HandlePacketSetLeader
    /// answers.
    /// </summary>
    public void OnBtnSetLeader()
    {
        if (SingleTon<DataManager>.Instance.IsExploration(_selectPCID))
        {
            ShowMessage(Localization.Get("652"));
            return;
        }

        // Ending and then re-checking the tutorial lets a squad-edit tutorial step move forward on
        // this action.
        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);

        SquadInfo squad = SingleTon<DataManager>.Instance.GetSquad((byte)SingleTon<GameManager>.Instance.CurrentSquadIndex);
        if (squad.LeaderPCID == _selectPCID)
        {
            return;
        }

        ShowMessage(Localization.Format("345", Common.GetPCName(_SelectPCInfo)), GlobalDefines.MessageType.YESNO, () =>
        {
            ShowWaitMessage(true);

            C2WPacket.Send_C2W_SET_LEADER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
                    (uint)SingleTon<GameManager>.Instance.CurrentSquadIndex,
                    _selectPCID);
        });
    }

    /// <summary>
    /// Plays the selected skill on the selected model only when the round FSM has no state or is in
    /// Battle, and only when FormationSet already has targets.
    /// </summary>
    public void OnBtnSkillPlay()
    {
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() == null ||
            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_BattleRound_State.Battle)
        {
            if (_SelectSkillInfo != null && _SelectPCInfo != null && _SelectCharacter != null)
            {
                if (MonoSingleton<FormationSet>.Instance.ListTarget.Count == 0)
                {
                    // The activeSelf check keeps repeated taps from starting overlapping warning
                    // coroutines.
                    if (!_lblSkillDistWarning.activeSelf)
                    {
                        StartCoroutine(coSkillDistWarning());
                    }
                    return;
                }
                else
                {
                    // The first skill plays the skill1 animation and any other index plays skill2;
                    // for example index 0 gives skill1 and index 2 gives skill2.
                    int skillIndex = _SelectPCInfo.HaveSkillList.FindIndex(s => s.SkillKeyString == _SelectSkillInfo.SkillKeyString);
                    _SelectCharacter.PlaySkill(skillIndex == 0 ? GlobalDefines.eAndroidAnimationType.skill1 : GlobalDefines.eAndroidAnimationType.skill2
                                                                , MonoSingleton<FormationSet>.Instance.ListTarget
                                                                , SingleTon<DataManager>.Instance.GetTableSkill(_SelectSkillInfo.SkillKeyString));

                    // The leader widget and PC bar stay hidden until ActionDirectingFinish
                    // restores them.
                    _uiLeader.gameObject.SetActive(false);
                    _transPcBar.gameObject.SetActive(false);
                }
            }
        }
    }

    public void OnBtnSkillStop()
    {

    }

    /// <summary>
    /// Ignores the call when nothing is selected or the index is past the end of HaveSkillList;
    /// otherwise it stores the skill and redraws its preview.
    /// </summary>
    public void OnBtnSkill(int index)
    {
        if (_SelectPCInfo == null || _SelectPCInfo.HaveSkillList.Count <= index)
            return;

        LO_ClientNetwork.SkillInfo skillinfo = _SelectPCInfo.HaveSkillList[index];

        _SelectSkillInfo = skillinfo;
        ShowSkillInfo();
    }

    /// <summary>
    /// Stores the selected PC in GameManager before switching scenes, so the details scene can read
    /// it.
    /// </summary>
    public void OnBtnPcInfo()
    {
        if (_SelectPCInfo != null)
        {
            SingleTon<GameManager>.Instance.SelectPCID = _SelectPCInfo.PCId;
            ShowScene("Scene_CharacterDetails");
        }
    }

    /// <summary>
    /// Refuses while the PC is exploring. Otherwise it stores the PC id and its squad slot in
    /// GameManager and opens the inventory panel under the first UIRoot, registering it with
    /// KeyListener as a popup.
    /// </summary>
    public void OnBtnPcChange()
    {
        if (SingleTon<DataManager>.Instance.IsExploration(_selectPCID))
        {
            ShowMessage(Localization.Get("652"));
            return;
        }

        if (_SelectPCInfo != null)
        {
            SingleTon<GameManager>.Instance.SelectPCID = _SelectPCInfo.PCId;
            SingleTon<GameManager>.Instance.SelectPCSlot = (byte)Common.GetSquadSlotNumber(SingleTon<DataManager>.Instance.GetCurrentSquad(), _SelectPCInfo.PCId);

            GameObject panelobj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"));

            if (panelobj != null)
            {
                KeyListener.GetClass().AddPopupObj(panelobj);
            }
        }
    }

    /// <summary>
    /// During the squad-edit tutorial, ends it and requests a battle server; otherwise it just goes
    /// back.
    /// </summary>
    public void OnBtnConfirm()
    {
        if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
        {
            SingleTon<TutorialManager>.Instance.UnLoadSceneTutorial();
            SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);

            //배틀서버 접속
            ShowWaitMessage(true);
            C2WPacket.Send_C2W_GET_BATTLE_SERVER(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.BattleServer);
        }
        else
        {
            OnBack();
        }
    }


    /// <summary>
    /// Blocked with a warning while the round FSM has a state other than Battle. Otherwise it
    /// stores the 1-based squad index (tab 2 becomes squad 3), collapses the info panel and
    /// rebuilds everything for the new squad.
    /// </summary>
    public void OnBtnSquadTab(int index)
    {
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() != null &&
            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() != GlobalDefines.eFSM_BattleRound_State.Battle)
        {
            _lblSquadChangeWarning.SetActive(true);
            return;
        }


        SingleTon<GameManager>.Instance.CurrentSquadIndex = index + 1;


        if (_tweenUserInfo.gameObject.activeSelf)
        {
            _tweenUserInfo.playDirection = AnimationOrTween.Direction.Reverse;
            _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnDisable;
            _tweenUserInfo.gameObject.SetActive(false);

            _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Forward;
            _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnEnable;
            _tweenUserNotInfo.gameObject.SetActive(true);
        }

        EnterFirstInit();

        MonoSingleton<FormationSet>.Instance.FormaiontInit();
        CalcRequireResource();
    }

    /// <summary>
    /// Uses the same Battle-state guard, then opens the slot shop with SetSquadSlotList as the
    /// callback so the tab covers update after a purchase.
    /// </summary>
    public void OnBtnSquadSlotAdd()
    {
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() != null &&
            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() != GlobalDefines.eFSM_BattleRound_State.Battle)
        {
            _lblSquadChangeWarning.SetActive(true);
            return;
        }

        Common.ShowShop(SHOP_CATEGORY.SLOT, SetSquadSlotList);
    }

    /// <summary>
    /// 자원 회복
    /// </summary>
    /// <param name="PcRestore"></param>
    /// <param name="pcInfo"></param>
    private void OnBtnRecovery(LO_ClientNetwork.PCRestoreSlotInfo PcRestore, ClientPcInfo pcInfo)
    {

        ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMyPCClient(PcRestore.PCID);

        if (SingleTon<DataManager>.Instance.GetDBTimestamp() >= PcRestore.ExpireDate)
        {

            ShowWaitMessage(true);
            C2WPacket.Send_C2W_PCRESTORE_CHECKSUCCESS(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, PcRestore.PCID, PcRestore.SlotNo, pc.MaxHP);
        }
        else
        {
            Panel_MessageBox_RecoverySpeed speedMessage = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MessageBox_RecoverySpeed")).GetComponent<Panel_MessageBox_RecoverySpeed>();
            speedMessage.SetRecoveryData(PcRestore, pc);
        }
    }

    /// <summary>
    /// Only clears the wait message; any data changes are left to other listeners.
    /// </summary>
    private void HandlePacketUnitRestoreCheckSuccess(LO_ClientNetwork.WebResponseState obj)
    {
        ShowWaitMessage(false);
    }

    private void HandlePacketUnitRestoreUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        ShowWaitMessage(false);
    }

    /// <summary>
    /// Prepares the tutorial battle after a battle-server login.
    /// </summary>
    private void HandlePacketLoginSuccess(LO_ClientNetwork.IPacketHandler obj)
    {
        SingleTon<TutorialManager>.Instance.SetTutorialBattle();
    }

    private void HandlePacketUnitRestoreAdd(LO_ClientNetwork.WebResponseState obj)
    {
        ShowWaitMessage(false);
    }

    /// <summary>
    /// Refreshes the formation after a PC is removed, then selects the first remaining model the
    /// same way a pick does and calls Pick on it. If the squad is now empty it collapses the info
    /// panel. Resource totals are recalculated either way.
    /// </summary>
    private void HandlePacketUnsetPcToSquad(LO_ClientNetwork.WebResponseState obj)
    {
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false);

        RefreshSquad();

        if (_listHaveFormationCharacter.Count > 0)
        {
            var ch = _listCharacter.Find(c => c != null);
            if (ch != null)
            {
                var characterPick = ch.GetComponent<FormationCharacterPick>();
                _selectPCID = ch.GetPcID();
                _SelectSlot = characterPick.Slot;
                RefreshPCInfo();

                _toggleSkill[0].Set(true);
                OnBtnSkill(0);

                ch.FadeIn(0.5f);

                foreach (var v in _listCharacter)
                {
                    if (v != null && v != ch)
                    {
                        v.FadeOut();
                    }
                }

                if (_tweenUserInfo.gameObject.activeSelf == false)
                {
                    _tweenUserInfo.playDirection = AnimationOrTween.Direction.Forward;
                    _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnEnable;
                    _tweenUserInfo.gameObject.SetActive(true);

                    _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Reverse;
                    _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnDisable;
                    _tweenUserNotInfo.gameObject.SetActive(false);
                }

                characterPick.Pick();
            }
        }
        else
        {
            if (_tweenUserInfo.gameObject.activeSelf)
            {
                _transPcBar.gameObject.SetActive(false);

                _tweenUserInfo.playDirection = AnimationOrTween.Direction.Reverse;
                _tweenUserInfo.trigger = AnimationOrTween.Trigger.OnDisable;
                _tweenUserInfo.gameObject.SetActive(false);

                _tweenUserNotInfo.playDirection = AnimationOrTween.Direction.Forward;
                _tweenUserNotInfo.trigger = AnimationOrTween.Trigger.OnEnable;
                _tweenUserNotInfo.gameObject.SetActive(true);
            }
        }

        CalcRequireResource();
    }

    /// <summary>
    /// Refreshes the formation after a move unless _changeSquad is set, then redraws the skill
    /// preview because the selected model may now sit in another slot.
    /// </summary>
    private void HandlePacketSetPcToSquad(LO_ClientNetwork.WebResponseState obj)
    {
        if(!_changeSquad)
            MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false);


        W2C_SET_PC_TO_SQUAD receivePacket = obj as W2C_SET_PC_TO_SQUAD;

        if (!_changeSquad)
        {
            RefreshSquad();
        }

        ShowSkillInfo();

        CalcRequireResource();

        _changeSquad = false;

    }

    /// <summary>
    /// On success it rebuilds every tab's leader icon the same way SetSquadSlotList does, and
    /// retargets the leader widget for the current squad, matched by reference. On any error code
    /// only the wait message is cleared.
    /// </summary>
    private void HandlePacketSetLeader(LO_ClientNetwork.WebResponseState obj)
    {
        W2C_SET_LEADER receivePacket = obj as W2C_SET_LEADER;
        ShowWaitMessage(false);

        if (receivePacket.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            List<SquadInfo> listSquad = SingleTon<DataManager>.Instance.GetAllSquadInfo();
            SquadInfo nowSquadInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();

            Array.ForEach(_texSquadLeaderIcon, g => g.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcFormationTexture("FormationIcon_empty"));
            for (int index = 0, count = listSquad.Count; index < count; ++index)
            {
                SquadInfo squad = listSquad[index];

                var foundSlot = squad.SquadSlotList.Find(p => squad.LeaderPCID != 0 && p.PCId == squad.LeaderPCID);
                if(foundSlot != null)
                {
                    string spriteName = Common.GetSquadLeaderSpriteName(squad);
                    _texSquadLeaderIcon[index].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcFormationTexture(spriteName.Replace("InvenIcon", "FormationIcon"));

                    if(nowSquadInfo == squad)
                    {
                        if (_uiLeader == null)
                        {
                            _uiLeader = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILeader")).GetComponent<UILeader>();
                        }
                        _uiLeader.SetLeaderCreature(Common.GetLeaderCreature(squad));

                        _goLeader.SetActive(true);
                    }
                }
            }

            SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
            SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
        }
    }

    /// <summary>
    /// Opens the recovery dialog when a free restore slot exists; otherwise it shows a message.
    /// </summary>
    public void IsResourceRecovery(ClientPcInfo pc)
    {
        LO_ClientNetwork.PCRestoreSlotInfo pcRestoreSlotInfo = SingleTon<DataManager>.Instance.GetRecoveryEmptySlot();
        if (pcRestoreSlotInfo == null)
        {
            ShowMessage(Localization.Get("575"));
        }
        else
        {
            Panel_MessageBox_Recovery recoveryMessage = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MessageBox_Recovery")).GetComponent<Panel_MessageBox_Recovery>();
            recoveryMessage.SetRecoveryData(pc);
        }
    }

    /// <summary>
    /// Keeps the PC bar over the selected model by projecting its world position into the bar's
    /// local UI space and flattening z to 0.
    /// </summary>
    private void FixedUpdate()
    {
        //pc 말풍선 위치

        if (_SelectCharacter != null)
        {
            Vector3 targetPos = NGUIMath.WorldToLocalPoint(_SelectCharacter.transform.position, Camera.main, UICamera.mainCamera, _transPcBar);
            targetPos.z = 0;
            _transPcBar.localPosition = targetPos;
        }
    }

    #region override
    /// <summary>
    /// Stops packet and event callbacks so they are not invoked on a destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }
    #endregion

    #region Event Listner
    /// <summary>
    /// Dispatches the events registered in Start by type; the cast and null check guard against a
    /// message of the wrong class.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.ActionDirectingFinish:
                {
                    var msgActionDirectingFinish = msg as EventSystem.Msg.ActionDirectingFinish;

                    // Undoes what OnBtnSkillPlay hid: the leader widget returns if the squad has a
                    // leader creature, and the PC bar returns if a PC is still selected.
                    if (msgActionDirectingFinish != null && _uiLeader != null && Common.GetLeaderCreature(SingleTon<DataManager>.Instance.GetCurrentSquad()) != null)
                    {
                        _uiLeader.gameObject.SetActive(true);
                    }
                    if (_selectPCID != 0)
                    {
                        _transPcBar.gameObject.SetActive(true);
                    }
                    _lblSquadChangeWarning.SetActive(false);
                }
                break;
            // A recovery request opens the restore dialog, and a finished recovery goes on to
            // OnBtnRecovery.
            case EventSystem.eType.PCRecovery:
                {
                    var msgPCRecovery = msg as EventSystem.Msg.PCRecovery;
                    if (msgPCRecovery != null)
                        IsResourceRecovery(msgPCRecovery.ClientPcInfo);
                }
                break;
            case EventSystem.eType.PCRecoveryFinish:
                {
                    var msgRecoveryFinish = msg as EventSystem.Msg.PCRecoveryFinish;
                    if (msgRecoveryFinish != null)
                        OnBtnRecovery(msgRecoveryFinish.PCRestoreSlotInfo, msgRecoveryFinish.ClientPcInfo);
                }
                break;
        }
    }
    #endregion
    public override void OnBack()
    {
        base.OnBack();
    }
    /// <summary>
    /// Hides every buff row, and on show fills one row per buff description of the hovered skill.
    /// Clearing clickNotification keeps the same touch from also counting as a button click.
    /// </summary>
    public void onTooltip(GameObject go, bool show)
    {
        Array.ForEach(_goSkillEffect, g => g.SetActive(false));

        if (!show || _SelectPCInfo == null)
            return;

        int index = 0;

        index = Array.FindIndex(_btnSkill, (b) => b.gameObject == go);

        LO_ClientNetwork.SkillInfo skillinfo = _SelectPCInfo.HaveSkillList[index];

        UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;

        Table_Skill skill = SingleTon<DataManager>.Instance.GetTableSkill(skillinfo.SkillKeyString);
        Table_SkillLevel tablePracticeSkill = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillinfo.SkillKeyString, skillinfo.SkillLevel);
        Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(tablePracticeSkill.BuffEffectIndex[0]);

        List<Table_BuffEffect_Client.BuffDesc> listBuffDesc = buffEffect.GetListBuffDesc();
        int level = skillinfo.SkillLevel;

        for (int i = 0; i < listBuffDesc.Count; i++)
        {
            // value = (base + levelValue × (level − 1)) × 100 for percent outputs. With base 0.1,
            // level value 0.02 and level 3, that is (0.1 + 0.04) × 100 = 14, and the "0.##" format
            // prints "14".
            float value = (float.Parse(listBuffDesc[i].BuffEffectValue) + float.Parse(listBuffDesc[i].BuffEffectLevelValue) * (level - 1)) * (listBuffDesc[i].BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);
            string svalue = string.Format("{0:0.##}", value);

            svalue = string.Format(listBuffDesc[i].BuffEffectType_Desc, svalue);

            _goSkillEffect[i].SetActive(true);
            _lblSkillEffect[i].text = Common.COLOR_BUFFEFFECT + svalue;
        }
    }

    /// <summary>
    /// Shows the distance warning for one second and then hides it; OnBtnSkillPlay skips starting
    /// it while the label is active.
    /// </summary>
    private System.Collections.IEnumerator coSkillDistWarning()
    {
        _lblSkillDistWarning.SetActive(true);

        yield return new WaitForSeconds(1f);

        _lblSkillDistWarning.SetActive(false);
    }
}
