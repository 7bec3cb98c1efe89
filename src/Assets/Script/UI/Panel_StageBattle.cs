/*
 * Runs the stage battle screen: it keeps a turn-order bar of UIBattleCreature entries in
 * _listRound, lets the player choose a skill, move or wait action for each current-round
 * character, and reacts to EventSystem messages and battle packets. Button handlers go through
 * ApplySkill and OnBtnSkillConfirm to store each choice on its bar entry, and SetPlay turns those
 * entries into a C2S_SKILL_SELECT_COMPLETE request. Server turn packets rebuild the bar and reset
 * the controls. Wave-end and stage-clear messages chain the result, reward and mission panels.
 * Selection state is shared through _CurrentCreature, _CurrentSelectUI and the BattleManager
 * singleton.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using LO_ClientNetwork;

public class Panel_StageBattle : Panel_Base, EventSystem.Listener {
    /// <summary>
    /// Byte-backed action kinds named after the two skill buttons, the wait button and the move
    /// button at the bottom of the battle UI.
    /// </summary>
    public enum eBtnActionType : byte {
        BtnAction_Skill1 = 0,
        BtnAction_Skill2 = 1,
        BtnAction_Stand = 2,
        BtnAction_Move = 3
    }

    /// <summary>
    /// Cut-in slot positions. The numeric value is used directly as the index into _goViewParent
    /// and _goCutInPc, so the three values must stay 0, 1 and 2 to match the three viewports Start
    /// builds; the BattleCutinDestroy loop also relies on RIGHT + 1 being 3.
    /// </summary>
    enum CUTINPOSTYPE : byte {
        CUTINPOSTYPE_LEFT = 0,
        CUTINPOSTYPE_CENTER = 1,
        CUTINPOSTYPE_RIGHT = 2
    }

    /// <summary>
    /// One entry of _listSkillUp. A BattleLogLink event picks an entry by its LogIndex and passes
    /// these three fields unchanged to Panel_SkillLevelUP.SetSkillUPData.
    /// </summary>
    public class Skill_Levelup_Data {
        public LO_ClientNetwork.SkillInfo _skillInfo;
        public int _skillLevel;
        public ulong _pcID;
    }

    [SerializeField] UIButton _btnAuto = null;
    [SerializeField] float _onDestroyApEffectTime = 2f;
    /// <summary>
    /// Both cut-in arrays are indexed by CUTINPOSTYPE; Start writes render texture i into
    /// _texCutInPc[i] for i = 0..2 and OnCutinHide deactivates _goCutInPc[0..2], so each array
    /// needs at least three elements.
    /// </summary>
    [SerializeField] GameObject[] _goCutInPc = null;
    [SerializeField] UITexture[] _texCutInPc = null;
    /// <summary>
    /// Highlight objects for the bottom buttons; BtnHighlightSkillHide turns all of them off and
    /// OnBtnHighlightSkill then turns exactly one back on.
    /// </summary>
    [SerializeField] GameObject[] _gobtnHighlightSkill = null;
    [SerializeField] UILabel _lblAp = null;
    [SerializeField] UILabel _lblRound = null;
    [SerializeField] UIButton _btnPlay = null;
    [SerializeField] GameObject _goHighlightPlay = null;
    [SerializeField] UIExtendButton _btnSkill1 = null;
    [SerializeField] UIExtendButton _btnSkill2 = null;
    [SerializeField] UIExtendButton _btnMove = null;
    [SerializeField] UIExtendButton _btnStand = null;
    [SerializeField] UISprite _sprTurnBar = null;
    /// <summary>
    /// Parent table of the turn bar. Every UIBattleCreature entry in _listRound is spawned under
    /// it, and setting repositionNow asks the table to lay its children out again on its next
    /// update.
    /// </summary>
    [SerializeField] UITableCreature _tbWrapper = null;
    [SerializeField] GameObject _goTurnMover = null;
    [SerializeField] GameObject _goBattleUI = null;
    [SerializeField] UILabel _lblScreenRound = null;
    /// <summary>
    /// Divider transforms moved by sibling index among the turn-bar entries; resetLine and
    /// LineReset place the first one ahead of the first next-round entry and the second ahead of
    /// the first entry two rounds out.
    /// </summary>
    [SerializeField] Transform _transLineRound1_2 = null;
    [SerializeField] Transform _transLineRound2_3 = null;
    /// <summary>
    /// Skill confirm popup driven by "on" and "off" animator triggers; its GameObject is hidden by
    /// SkillConfirmEnd once the off animation has had time to play.
    /// </summary>
    [SerializeField] Animator _skillConfirm = null;
    [SerializeField] UIButton _btnSkillConfirm = null;
    [SerializeField] Animator[] _gridEnemy = null;
    /// <summary>
    /// Bottom action buttons. They are disabled while turn AP effects run and re-enabled by
    /// coBottomSkillActive once _listTurnApEffect is empty.
    /// </summary>
    [SerializeField] UIExtendButton[] bottomSkill = null;
    [SerializeField] UILabel _lblSkill1Ap = null;
    [SerializeField] UILabel _lblSkill2Ap = null;
    [SerializeField] UILabel _lblSkill1Dst = null;
    [SerializeField] UILabel _lblSkill2Dst = null;
    /// <summary>
    /// All three groups are slid away by LeanTween (top up, right sideways, bottom down) when the
    /// stage fails, clears or a PullBack arrives.
    /// </summary>
    [SerializeField] GameObject _goTop = null;             // 애니메이션 프로퍼티 조정하기 위해서 게임오브젝트로 나누었음
    [SerializeField] GameObject _goBottom = null;          // 애니메이션 프로퍼티 조정하기 위해서 게임오브젝트로 나누었음
    [SerializeField] GameObject _goRight = null;           // 애니메이션 프로퍼티 조정하기 위해서 게임오브젝트로 나누었음
    [SerializeField] UITexture _texSkill1Icon = null;
    [SerializeField] UITexture _texSkill2Icon = null;
    [SerializeField] UITexture _texWait = null;
    [SerializeField] UIScrollView _ScrollView = null;
    [SerializeField] Transform _controlPoint = null;
    [SerializeField] UITable _tableBattleLog = null;
    [SerializeField] GameObject _goBattleLog = null;
    [SerializeField] GameObject _goBtnBattleLog = null;
    [SerializeField] UIScrollView _scrollViewLog = null;
    [SerializeField] UIToggle _toggleBattleAuto = null;
    [SerializeField] UILabel _lblSkillInfo = null;
    /// <summary>
    /// Cell markers for the four range previews. Start wraps each Transform into a SkillSplashRange
    /// in array order, so the array position becomes the cell index CalcRange lights up, and the
    /// tabs map to dictionary keys 0 to 3.
    /// </summary>
    [SerializeField] Transform[] _goSkillSplashRangeTab1 = null;
    [SerializeField] Transform[] _goSkillSplashRangeTab2 = null;
    [SerializeField] Transform[] _goSkillSplashRangeTab3 = null;
    [SerializeField] Transform[] _goSkillSplashRangeTab4 = null;
    [SerializeField] UILabel _lblBtnT = null;
    [SerializeField] UILabel _lblCenterDesc = null;
    /// <summary>
    /// Skill panel tweens, played forward when the controls open for selection and reversed then
    /// reset when play starts.
    /// </summary>
    [SerializeField] TweenPosition[] _tweenSkill = null;
    [SerializeField] GameObject _goSkill = null;
    /// <summary>
    /// Holds half-scale bar entries for delayed PRESS skills created by SetPlay; rebuilds copy
    /// their MultiTarget back onto new turn-bar entries of the same creature.
    /// </summary>
    [SerializeField] UITable _tableDelaySkill = null;
    /// <summary>
    /// Drag handle of the battle log; CloseIfUnselected does not treat a touch on it as a reason to
    /// close the log.
    /// </summary>
    [SerializeField] GameObject _logDrag = null;
    [SerializeField] UISprite _sprSkillAttr = null;
    [SerializeField] UISprite[] _sprSkillBuff = null;
    [SerializeField] GameObject _goSkillBuffWrapper = null;
    [SerializeField] GameObject _goTutorialTouchDisable = null;
    [SerializeField] GameObject _goAuto = null;

    [NonSerialized] GameObject _goViewPort = null;

    /// <summary>
    /// Creature chosen by the last BattleSelectCreature message and its turn-bar entry. Most button
    /// handlers return early when _CurrentSelectUI is null or is a delay actor.
    /// </summary>
    Character _CurrentCreature = null;
    UIBattleCreature _CurrentSelectUI = null;

    /// <summary>
    /// Three temporary render textures made in Start, one per cut-in slot, and released in
    /// OnDestroy.
    /// </summary>
    List<RenderTexture> renderTextureCutIn = new List<RenderTexture>();
    /// <summary>
    /// Model parents inside the three cut-in viewports, indexed by CUTINPOSTYPE.
    /// </summary>
    List<Transform> _goViewParent = new List<Transform>();
    /// <summary>
    /// Cut-in models currently on screen; cleared and destroyed before each new cut-in and by
    /// OnCutinHide.
    /// </summary>
    List<GameObject> _goCutin = new List<GameObject>();
    /// <summary>
    /// Splash range markers keyed 0 to 3 for skill 1, skill 2, move and wait, filled once in Start.
    /// </summary>
    Dictionary<byte, List<Common.SkillSplashRange>> _dicSkillSplashRange = new Dictionary<byte, List<Common.SkillSplashRange>>();
    /// <summary>
    /// Turn bar entries. Each carries a ReserveRound, and a creature can own up to
    /// ROUND_ATTACK_COUNT_MAX entries in the current round: Order 1 for its regular turn and Order
    /// 2 for an extra turn added by OnBtnSkillConfirm.
    /// </summary>
    List<UIBattleCreature> _listRound = new List<UIBattleCreature>();
    List<GameObject> _listTouch = new List<GameObject>();
    List<UIActionBubble> _listActionBubble = new List<UIActionBubble>();
    /// <summary>
    /// Skill level-up data addressed by battle log index; BattleLogLink checks the index against
    /// Count before reading.
    /// </summary>
    List<Skill_Levelup_Data> _listSkillUp = new List<Skill_Levelup_Data>();
    /// <summary>
    /// Log label objects under _tableBattleLog; InitStageBattle destroys them and
    /// OnBtnBattleLogShow resizes their colliders.
    /// </summary>
    List<GameObject> _listBattleLog = new List<GameObject>();
    /// <summary>
    /// Turn positions last sent by a BattleTurnPosView message; each element becomes one flying AP
    /// effect when a round opens.
    /// </summary>
    List<TurnInfo> _listViewTurnInfo = new List<TurnInfo>();
    /// <summary>
    /// AP effects currently in flight. coBottomSkillActive and coAutoTurnFinish wait until this
    /// list is empty, and coTurnApEffectEndCheck is what empties it.
    /// </summary>
    List<UICreatureTurnApEffect> _listTurnApEffect = new List<UICreatureTurnApEffect>();
    List<string> allList = new List<string>();

    Action battleStartDelegate;
    /// <summary>
    /// Handle of the running wave-clear sequence; coStageClear yields on it so the clear panels
    /// appear only after that sequence. When it is null the yield just waits one frame.
    /// </summary>
    Coroutine _coWaveClear = null;
    Panel_BattleResult uiResult;
    Panel_RewardCha uiRewardCha;
    Panel_MissionComplete uiMissionComPlete;
    Panel_MissionFail uiMissionFail;
    Panel_SkillLevelUP uiSkillUP;
    /// <summary>
    /// Latest account level-up message, handed to the mission complete panel when the stage clears.
    /// </summary>
    EventSystem.Msg.AccountLevelUp _AccountLevelUp = null;

    bool auto = false;
    /// <summary>
    /// False while the round intro and AP effects play, set true when coTurnApEffectEndCheck
    /// finishes. OnBtnBattleAutoStart2 only sends an auto request immediately when this is true and
    /// no battle is playing; coAutoPlay resets it.
    /// </summary>
    bool _roundEffect = false;

    /// <summary>
    /// Rolling index into allList used by OnBtnTest2d.
    /// </summary>
    int iedx = 0;

    /// <summary>
    /// Subscribes to the UI messages handled in OnEvent and to battle packets by id (20 skill
    /// select fail, 15 new turn, 19 stage clear, 28 skill level-up, 17 attack target); OnDestroy
    /// removes both subscriptions.
    /// </summary>
    void Awake () {
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleUIShow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSelectCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleRoundCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ReadyToGame);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundCreatureMove);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundActionEndCreateure);
        EventSystem.Handler.RegListner(this, EventSystem.eType.NextRoundTurnCalc);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SKillConfirm);
        EventSystem.Handler.RegListner(this, EventSystem.eType.UIBattleDel);
        EventSystem.Handler.RegListner(this, EventSystem.eType.UIDefaultCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.WaveEnd);
        EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.PullBack);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleLogLink);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ClickPress);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleTurnPosView);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AccountLevelUp);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleLogText);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleBottomOff);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleBottomOn);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleCutin);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleCutinDestroy);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleCutinHide);


        EventManager.BattleStartListening(this, 20, HandlerPacketSkillSelectFail);
        EventManager.BattleStartListening(this, 15, HandlerPacketStartNewTurn);
        EventManager.BattleStartListening(this, 19, HandlerPacketStageClear);
        EventManager.BattleStartListening(this, 28, HandlerPakcetSkillLevelUP);
        EventManager.BattleStartListening(this, 17, HandlerPacketAttackTarget);
        

        // Passing true includes inactive children, so buttons on hidden sub-panels start disabled
        // as well and nothing can be pressed until a turn opens the controls.
        UIButton[] buttons = _goBattleUI.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton b in buttons)
        {
            b.isEnabled =false;
        }

        _btnPlay.isEnabled = false;
        _goHighlightPlay.SetActive(false);

        MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleStart", transform);
        // Fills the name list cycled through by OnBtnTest2d.
        allList = SingleTon<DataManager>.Instance.GetTable2dall();
    }

    // Use this for initialization
    void Start () {
        Show(true);
        // Shows the saved auto-battle option on the toggle.
        _toggleBattleAuto.Set(GameOption.BattleAuto, true);
        // Registers this panel with BattleManager; coTurnApEffectEndCheck reaches
        // GetCurrentRoundCreature back through this reference.
        MonoSingleton<BattleManager>.Instance.PanelStageBattle = this;

        // Keys 0 to 3 must exist before the loops below index them; CalcRange reads keys 0 to 3
        // and BattleSelectCreature hides every list.
        _dicSkillSplashRange.Add((byte)0, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add((byte)1, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add((byte)2, new List<Common.SkillSplashRange>());
        _dicSkillSplashRange.Add((byte)3, new List<Common.SkillSplashRange>());

        foreach (Transform goSkillSplashRange in _goSkillSplashRangeTab1)
        {
            Common.SkillSplashRange _SkillSplashRange = new Common.SkillSplashRange();
            _SkillSplashRange.LoadUI(goSkillSplashRange);
            _dicSkillSplashRange[(byte)0].Add(_SkillSplashRange);
        }
        foreach (Transform goSkillSplashRange in _goSkillSplashRangeTab2)
        {
            Common.SkillSplashRange _SkillSplashRange = new Common.SkillSplashRange();
            _SkillSplashRange.LoadUI(goSkillSplashRange);
            _dicSkillSplashRange[(byte)1].Add(_SkillSplashRange);
        }

        foreach (Transform goSkillSplashRange in _goSkillSplashRangeTab3)
        {
            Common.SkillSplashRange _SkillSplashRange = new Common.SkillSplashRange();
            _SkillSplashRange.LoadUI(goSkillSplashRange);
            _dicSkillSplashRange[(byte)2].Add(_SkillSplashRange);
        }

        foreach (Transform goSkillSplashRange in _goSkillSplashRangeTab4)
        {
            Common.SkillSplashRange _SkillSplashRange = new Common.SkillSplashRange();
            _SkillSplashRange.LoadUI(goSkillSplashRange);
            _dicSkillSplashRange[(byte)3].Add(_SkillSplashRange);
        }

        // The auto battle button stays hidden when the auto battle research result is not found.
        if (SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.AUTO_BATTLE) == null)
            _goAuto.SetActive(false);

        TutorialSetting();

        // Builds three offscreen cut-in viewports, one per CUTINPOSTYPE slot: each gets a
        // 1200x1200 temporary render texture with a 16-bit depth buffer, the viewport camera
        // renders into it, and _texCutInPc[i] displays it.
        for(int i = 0; i < 3; ++i)
        {
            RenderTexture rTex = RenderTexture.GetTemporary(1200, 1200, 16);
            rTex.Create();
            renderTextureCutIn.Add(rTex);

            GameObject goViewPort = GameObject.Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefab("View CutIn"));
            // Offsets the viewports by (200, 200, 200) times i: slot 0 stays at the prefab
            // position, slot 1 moves to +200 on each axis and slot 2 to +400, spreading the three
            // viewports apart.
            goViewPort.transform.position += new Vector3(100.0f, 100.0f, 100.0f) * i * 2;
            _goViewParent.Add(goViewPort.transform.Find("goSpriteModel"));
            Transform tCamera = goViewPort.transform.Find("View Camera");
            tCamera.GetComponent<Camera>().targetTexture = rTex;
            _texCutInPc[i].mainTexture = rTex;
        }
    }

    /// <summary>
    /// Runs every time the panel is enabled, so the confirm popup and buff icons never carry over
    /// visible from a previous use.
    /// </summary>
    void OnEnable()
    {
        _skillConfirm.gameObject.SetActive(false);
        _goSkillBuffWrapper.SetActive(false);
    }

    /// <summary>
    /// Resets the panel for a new wave: destroys every turn-bar entry and log label, writes a first
    /// log line with the stage name and wave number, clears the delayed-skill table, and brings
    /// back the bottom bar and log button that WaveEnd hid.
    /// </summary>
    public void InitStageBattle()
    {
        for (int i = 0 ; i < _listRound.Count ; ++i)
        {
            // Entries are destroyed outright rather than returned to the UI pool, and each slot is
            // nulled so the list can be purged afterwards.
            DestroyImmediate(_listRound[i].gameObject);
            _listRound[i] = null;
        }

        _listRound.RemoveAll(r => r == null);
        _listRound.Clear();

        _listBattleLog.ForEach(go =>
        {
            Destroy(go);
        });
        _listBattleLog.Clear();

        // The opening log line needs a stage; without MapStage the log stays empty.
        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            UILabel uiText = NGUITools.AddChild(_tableBattleLog.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleLogLabel")).GetComponent<UILabel>();
            uiText.text = Localization.Format("632", new object[] { Common.GetStageNumberName(SingleTon<GameManager>.Instance.MapStage), MonoSingleton<BattleManager>.Instance.CurrentWaveNumber });
            _listBattleLog.Add(uiText.gameObject);
            _tableBattleLog.repositionNow = true;
        }

        NGUITools.DestroyChildren(_tableDelaySkill.transform);        
        // WaveEnd deactivates both objects, so they are reactivated here before the next wave.
        if(_goBottom.activeSelf == false)
            _goBottom.SetActive(true);
        if (_goBtnBattleLog.activeSelf == false)
            _goBtnBattleLog.SetActive(true);
    }
    
    /// <summary>
    /// Drops both event subscriptions first so no handler runs on a destroyed panel, then returns
    /// the three cut-in render textures to Unity's temporary pool.
    /// </summary>
    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
        EventManager.StopListening(this);

        for(int i = 0; i < renderTextureCutIn.Count; ++i)
        {
            RenderTexture.ReleaseTemporary(renderTextureCutIn[i]);
            renderTextureCutIn[i] = null;
        }
        renderTextureCutIn = null;
    }

    /// <summary>
    /// Stage end packet. On success, coStageClear shows the clear panels after the wave-clear
    /// sequence and tutorial state is saved. On failure, daily stages show the daily result and
    /// other stages end the round and show the fail panel; the HUD then slides away and any skill
    /// level-up popup is closed.
    /// </summary>
    void HandlerPacketStageClear(LO_ClientNetwork.IPacketHandler obj)
    {
        S2C_STAGE_CLEAR packet = obj as S2C_STAGE_CLEAR;
        if (packet.IsSuccess == 1)
        {
            StartCoroutine(coStageClear(packet));

            if (SingleTon<TutorialManager>.Instance.IsTutorial())
            {
                SingleTon<TutorialManager>.Instance.UnLoadSceneTutorial();
                SingleTon<TutorialManager>.Instance.SetSkip(false);
                SingleTon<TutorialManager>.Instance.BattleOverwriteSave();
            }
        }
        else
        {
            // The daily result panel receives the achievement rate and the total exp as text, e.g.
            // TotalExp 350 becomes "350 Exp".
            if (SingleTon<GameManager>.Instance.MapStage.GameModeType == (byte)GAME_MODE.DAILY)
            {//데일리 스테이지
                Panel_DailyBattleResult _DailyBattleResult = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DailyBattleResult")).GetComponent<Panel_DailyBattleResult>();
                _DailyBattleResult.SetDailyBattleResult(MonoSingleton<BattleManager>.Instance.GetDailyAchievementRate(), packet.TotalExp + " Exp", packet);
            }
            else//스토리
            {
                MonoSingleton<BattleManager>.Instance.EndRound();

                uiMissionFail = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MissionFail")).GetComponent<Panel_MissionFail>();
                uiMissionFail.SetStageFailData(packet);
            }

            LeanTween.moveLocalY(_goTop, 100f, 0.5f);
            LeanTween.moveLocalX(_goRight, 120f, 0.5f);
            LeanTween.moveLocalY(_goBottom, -188f, 0.5f);

            if (uiSkillUP != null)
                uiSkillUP.OnBack();
        }
    }

    /// <summary>
    /// Skill level-up packet; it resolves the player character by PCID and the only visible effect
    /// here is re-showing the battle log button.
    /// </summary>
    void HandlerPakcetSkillLevelUP(LO_ClientNetwork.IPacketHandler obj)
    {
        LO_ClientNetwork.S2C_SKILL_LEVELUP res = obj as LO_ClientNetwork.S2C_SKILL_LEVELUP;
        ClientPcInfo pcInfo = SingleTon<DataManager>.Instance.GetMyPCClient(res.PCID);

        _goBtnBattleLog.SetActive(true);
    }
    /// <summary>
    /// WaitForEndOfFrame defers the collider resize until after the current frame has finished, so
    /// the widget's size for this frame is used.
    /// </summary>
    IEnumerator coResizeCollider(UIWidget widget)
    {
        yield return new WaitForEndOfFrame();

        widget.ResizeCollider();
    }

    /// <summary>
    /// Waits for the wave-clear coroutine, then shows the daily result or the mission complete
    /// panel (with any stored account level-up) and slides the HUD away as the fail path does.
    /// </summary>
    IEnumerator coStageClear(S2C_STAGE_CLEAR res)
    {
        yield return _coWaveClear;

        if (SingleTon<GameManager>.Instance.MapStage.GameModeType == (byte)GAME_MODE.DAILY)
        {
            Panel_DailyBattleResult _DailyBattleResult = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DailyBattleResult")).GetComponent<Panel_DailyBattleResult>();
            _DailyBattleResult.SetDailyBattleResult(MonoSingleton<BattleManager>.Instance.GetDailyAchievementRate(), res.TotalExp + " Exp", res);
        }
        else
        {
            uiMissionComPlete = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_MissionComplete")).GetComponent<Panel_MissionComplete>();
            uiMissionComPlete.SetStageClearData(res, _AccountLevelUp);
        }

        LeanTween.moveLocalY(_goTop, 100f, 0.5f);
        LeanTween.moveLocalX(_goRight, 120f, 0.5f);
        LeanTween.moveLocalY(_goBottom, -188f, 0.5f);

        if (uiSkillUP != null)
            uiSkillUP.OnBack();
    }

    /// <summary>
    /// Server start-of-turn packet. Only the no-selection case (IsSkillSelectTurn 0) acts: it
    /// starts playback in BattleManager with the bar entries, moves the round FSM to Battle,
    /// rebuilds the bar if no server-backed entries remain, strips entry buttons, and, when no
    /// local play already started the battle, performs the same UI reset as SetPlay.
    /// </summary>
    void HandlerPacketStartNewTurn (LO_ClientNetwork.IPacketHandler obj) {
        S2C_START_NEW_TURN packet = obj as S2C_START_NEW_TURN;
        ShowWaitMessage(false);

        if (packet.IsSkillSelectTurn == 0)
        { //스킬 선택이 없는 경우
            auto = false;
            // Stops every coroutine started on this component, including a coPlay or coAutoPlay
            // still polling skill icons, so none of them sends its request after playback has
            // begun.
            StopAllCoroutines();
            MonoSingleton<BattleManager>.Instance.PlayGame(_tbWrapper.gameObject.GetComponentsInChildren<UIBattleCreature>());
            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.Battle);

            // Entries with ServerIndex -1 are despawned. They are nulled inside the loop so
            // indexes stay valid, then removed in one pass by RemoveAll.
            int index = 0;
            for (int i = 0; i < _listRound.Count; ++i)
            {
                if (_listRound[i].ServerIndex == -1)
                {
                    MonoSingleton<ObjectPoolsUI>.Instance.Despawn(_listRound[i].transform);
                    _listRound[i] = null;
                }
            }
            _listRound.RemoveAll(r => r == null);

            bool line1 = false;
            bool line2 = false;
            // The bar is rebuilt from TurnList only when pruning left it empty; ListPcSequence is
            // rebuilt in the same packet order.
            if (_listRound.Count == 0)
            {
                MonoSingleton<BattleManager>.Instance.ListPcSequence.Clear();
                foreach (LO_ClientNetwork.TurnInfo ti in packet.TurnList)
                {
                    UIBattleCreature uiBattle = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tbWrapper.transform).GetComponent<UIBattleCreature>();
                    uiBattle.InitBattleCreature();
                    Creature c = MonoSingleton<BattleManager>.Instance.GetCreature(ti.Aid);
                    MonoSingleton<BattleManager>.Instance.ListPcSequence.Add(c);

                    // For a reserved skill, the new entry takes MultiTarget from the delayed-skill
                    // entry of the same creature; if several match, the last one wins.
                    if (ti.IsReserveSkill == 1)
                    {
                        uiBattle.SetDelaySkillIcon(ti.ReserveSkillKeyString);
                        uiBattle.ActiveDelayButton();

                        UIBattleCreature[] uiDelays = _tableDelaySkill.GetComponentsInChildren<UIBattleCreature>();
                        for (int i = 0; i < uiDelays.Length; i++)
                        {
                            if (uiDelays[i].GetCreature() == c)
                            {
                                uiBattle.MultiTarget = uiDelays[i].MultiTarget;
                            }
                        }
                    }

                    // The second argument is true only when the entry is reserved for the current
                    // round.
                    uiBattle.SetBattleCreature(c, ti.ReserveRound == MonoSingleton<BattleManager>.Instance.Round ? true : false);
                    uiBattle.TurnValue = ti.TurnPos;
                    // Entries are laid out 88 units apart from x = -6 leftwards: index 0 at -6, 1
                    // at -94, 2 at -182, all at y = 3.
                    uiBattle.transform.localPosition = new Vector3(-6 + (-88 * index++), 3f, 0f);
                    uiBattle.ServerIndex = ti.Index;
                    uiBattle.ReserveRound = ti.ReserveRound;
                    uiBattle.Order = (byte)1;
                    _listRound.Add(uiBattle);

                    resetLine(ref line1, ref line2, ti, uiBattle);
                }
            }

            _listRound.ForEach(l =>
            {
                l.RemoveButton();
            });
            UIBattleCreature[] uiDelayList = _tableDelaySkill.transform.GetComponentsInChildren<UIBattleCreature>();
            for (int i = 0; i < uiDelayList.Length; i++)
            {
                uiDelayList[i].RemoveButton();
            }

            _tbWrapper.repositionNow = true;

            // SetPlay sets IsBattle before sending its request, so this block only runs when the
            // server started the turn without a local play having reset the UI.
            if (!MonoSingleton<BattleManager>.Instance.IsBattle)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(null)); //초기 자동선택 하지 않음.
                if (GameOption.BattleAuto)
                {
                    // With the auto option on, an auto request with status 0 is sent here.
                    LO_ClientNetwork.C2S_SET_AUTO setAutoReq = new LO_ClientNetwork.C2S_SET_AUTO();
                    setAutoReq.AutoStratus = 0;
                    SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SET_AUTO, setAutoReq);
                }

                SetSkillBuffIcon();
                // Reversing and then resetting returns the skill panel tweens to their start state
                // for the next selection phase.
                for (int i = 0; i < _tweenSkill.Length; ++i)
                {
                    _tweenSkill[i].PlayReverse();
                    _tweenSkill[i].ResetToBeginning();
                }

                // Adds a round header to the log: two blank lines, then text key "650" formatted
                // with the current round.
                UILabel uiText = NGUITools.AddChild(_tableBattleLog.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleLogLabel")).GetComponent<UILabel>();
                uiText.text = "\n\n";
                uiText.text += Localization.Format("650", new object[] { MonoSingleton<BattleManager>.Instance.Round });
                _listBattleLog.Add(uiText.gameObject);

                MonoSingleton<BattleManager>.Instance.AllCreatureFadeIn();
                MonoSingleton<BattleManager>.Instance.IsBattle = true;
                EventSystem.Handler.Broadcast(new EventSystem.Msg.SetPlay(true));

                // Leftover AP effects go back to the pool so coBottomSkillActive and
                // coAutoTurnFinish do not wait on them.
                _listTurnApEffect.ForEach(l =>
                {
                    MonoSingleton<ObjectPoolsUI>.Instance.Despawn(l.transform);
                });
                _listTurnApEffect.Clear();

                //Button Disable
                UIButton[] buttons = _goBattleUI.GetComponentsInChildren<UIButton>(true);
                foreach (UIButton b in buttons)
                {
                    b.isEnabled = false;
                }

                _btnPlay.isEnabled = false;
                _goHighlightPlay.SetActive(false);

                MonoSingleton<StageMapData>.Instance.HideMovePos();

                //스킬 UI 초기화
                _lblAp.text = "-";
                _lblSkill1Ap.text = "-";
                _lblSkill2Ap.text = "-";
                _lblSkillInfo.text = Localization.Get("329");

                _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
                _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
                _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_Wait");
                OnSkillConfirmOff();

                if( _CurrentSelectUI != null )
	                _CurrentSelectUI.ToggleSelectIcon(false);

                MonoSingleton<StageMapData>.Instance.AllMoveCreatureInit();
                MonoSingleton<StageMapData>.Instance.AllCreateSummonInit();

                foreach (UIBattleCreature creature in _listRound)
                {
                    creature.Play();
                }

                // The bottom buttons go back to plain OnClick triggering and stay disabled until
                // coBottomSkillActive enables them next turn.
                foreach (UIExtendButton button in bottomSkill)
                {
                    button.triggerType = UIExtendButton.Trigger.OnClick;
                    button.isEnabled = false;
                }

                BtnHighlightSkillHide();

                MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
            }
        }
    }

    /// <summary>
    /// Sorts _listRound into hierarchy order and places the dividers by counting: divider 1-2 goes
    /// to the number of current-round entries and divider 2-3 to current plus next plus one. With 3
    /// current and 2 next-round entries they go to 3 and 6.
    /// </summary>
    void LineReset()
    {
        _listRound.Sort((a, b) => a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex()));
        List<UIBattleCreature> listCurrent = _listRound.FindAll(p => p.ReserveRound == MonoSingleton<BattleManager>.Instance.Round);
        if (listCurrent != null)
        {
            _transLineRound1_2.SetSiblingIndex(listCurrent.Count);
        }
        else
        {
            _transLineRound1_2.SetAsFirstSibling();
        }

        List<UIBattleCreature> lisNext = _listRound.FindAll(p => p.ReserveRound == MonoSingleton<BattleManager>.Instance.Round + 1);
        if (lisNext != null && lisNext.Count > 0)
        {
            _transLineRound2_3.SetSiblingIndex(listCurrent.Count + lisNext.Count + 1);
        }
        else
        {
            _transLineRound2_3.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Skill selection failure packet; when it names a target (TargetPCID other than 0) the target
    /// creature is resolved from BattleManager.
    /// </summary>
    void HandlerPacketSkillSelectFail (LO_ClientNetwork.IPacketHandler obj) {
        S2C_SKILL_SELECT_FAIL packet = obj as S2C_SKILL_SELECT_FAIL;

        if (packet.TargetPCID != 0)
        {
            Creature creatrure = MonoSingleton<BattleManager>.Instance.GetCreature(packet.TargetPCID);
        }
    }

	// 자동 전투 버튼
    public void OnBtnBattleAutoStart() {
        // Toggles BattleConfirm and saves it. With it on, reaching the end of selection starts
        // coAutoTurnFinish, which calls SetPlay by itself instead of enabling the Play button.
        GameOption.BattleConfirm = !GameOption.BattleConfirm;
        GameOption.SaveSetting();
    }

    /// <summary>
    /// Toggles BattleAuto and saves it. Turning it on during selection after the round intro has
    /// finished sends an auto request at once (status 1, since this branch requires BattleAuto);
    /// otherwise the round start callbacks send it.
    /// </summary>
    public void OnBtnBattleAutoStart2() {
        GameOption.BattleAuto = !GameOption.BattleAuto;
        GameOption.SaveSetting();
        if (GameOption.BattleAuto)
        {
            if (MonoSingleton<BattleManager>.Instance.IsBattle == false && _roundEffect)
            {
                LO_ClientNetwork.C2S_SET_AUTO setAutoReq = new LO_ClientNetwork.C2S_SET_AUTO();
                setAutoReq.AutoStratus = GameOption.BattleAuto ? (byte)1 : (byte)0;
                SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SET_AUTO, setAutoReq);
            }
        }
    }

    /// <summary>
    /// Has no body; funcReadyToGame stores it as BattleManager.selectEvent, so calls through that
    /// hook do nothing.
    /// </summary>
    private void SetPlayButtonCheck()
    {
    }
    public void SetRoundText(int round)
    {
        // Two-digit zero padding: round 3 shows "03", 12 shows "12" and 123 shows "123".
        _lblRound.text = string.Format("{0:00}", round);
    }
    public void PlayButtonHide()
    {
        _goHighlightPlay.SetActive(false);
    }
    /// <summary>
    /// Commits the player's choices. It marks the battle as playing, builds one SkillSelectInfo per
    /// current-round character entry that is not a delay actor, resets the whole selection UI,
    /// shows the wait message and leaves the actual send to coPlay.
    /// </summary>
    public void SetPlay()
    {
        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);

        MonoSingleton<BattleManager>.Instance.IsBattle = true;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SetPlay(true));
        
        C2S_SKILL_SELECT_COMPLETE req = new C2S_SKILL_SELECT_COMPLETE();
        // Monsters, delay actors and entries reserved for later rounds are left out of the
        // request.
        List<UIBattleCreature> _list = _listRound.FindAll(r => r.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && r.GetCretureType() == GlobalDefines.eCreatureType.CHARACTER && r.IsDelayActor == false);
        foreach (UIBattleCreature b in _list)
        {
            SkillSelectInfo info = new SkillSelectInfo();

            info.Aid = b.GetCreature().GetAid();
            if (b.ActionSkillTable != null)
            {
                info.SkillKeyString = b.ActionSkillTable.Key;
                // A delayed PRESS skill also gets a half-scale entry in the delay table with
                // ReserveRound = current round + DelaySkillRound, e.g. round 2 with
                // DelaySkillRound 2 gives 4. MultiTarget is copied to it only for line attacks.
                if (b.ActionSkillTable.IsDelaySkill == 1 && b.ActionSkillTable.DelaySkillType == (byte)GlobalDefines.eDelaySkillType.PRESS)
                {
                    //유닛 프리다운 시킴
                    UIBattleCreature uiDelay = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tableDelaySkill.transform).GetComponent<UIBattleCreature>();
                    uiDelay.InitBattleCreature();
                    uiDelay.SetDelaySkillIcon(info.SkillKeyString);
                    uiDelay.SetBattleCreature(b.GetCreature(), false);
                    uiDelay.ReserveRound = MonoSingleton<BattleManager>.Instance.Round + b.ActionSkillTable.DelaySkillRound;
                    _tableDelaySkill.repositionNow = true;
                    if (b.MultiTarget.Count > 0 && b.LineAttack)
                    {
                        uiDelay.MultiTarget = b.MultiTarget;
                    }
                    uiDelay.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
                }
            }

            // Move and wait are decided after the skill key, so they override it: a move sends
            // "Move" with grid position LineSlot - 1 (slot 1 becomes 0), a stand sends "Wait".
            if (b.ActionType == GlobalDefines.eActionType.TARGETMOVE)
            {
                info.SkillKeyString = "Move";
                info.TargetGridPos = (byte)(b.GetCreature().MoveTarget.GetComponent<LineData>().LineSlot - 1);
            }
            else if (b.ActionType == GlobalDefines.eActionType.STAND)
            {
                info.SkillKeyString = "Wait";
            }

            // Targets come from MultiTarget when it has any: a single-target skill sends the first
            // target's creature aid, a line attack sends its slot minus one as a grid position.
            // Without MultiTarget the entry's TargetAid is sent.
            if (b.MultiTarget.Count > 0)
            {
                if (b.LineAttack == false)
                {
                    info.TargetAid = b.MultiTarget[0].LineCreature.GetAid();
                }
                else
                {
                    info.TargetGridPos = (byte)(b.MultiTarget[0].LineSlot - 1);
                }           
            }
            else
            {
                info.TargetAid = b.TargetAid;
            }
            req.SkillSelectList.Add(info);
        }

        // Same reset as in the new-turn handler: buttons off, move cells hidden, AP and skill
        // labels back to "-", placeholder icons, confirm popup closed and selection icon off.
        UIButton[] buttons = _goBattleUI.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton b in buttons)
        {
            b.isEnabled = false;
        }

        _btnPlay.isEnabled = false;
        _goHighlightPlay.SetActive(false);

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        //스킬 UI 초기화
        _lblAp.text = "-";
        _lblSkill1Ap.text = "-";
        _lblSkill2Ap.text = "-";
        _lblSkillInfo.text = Localization.Get("329");

        _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_Wait");
        OnSkillConfirmOff();
        if (_CurrentSelectUI != null)
            _CurrentSelectUI.ToggleSelectIcon(false);

        MonoSingleton<StageMapData>.Instance.AllMoveCreatureInit();
        MonoSingleton<StageMapData>.Instance.AllCreateSummonInit();

        foreach (UIBattleCreature creature in _listRound)
        {
            creature.Play();
        }

        ShowWaitMessage(true);
        StartCoroutine(coPlay(req));
    }

    /// <summary>
    /// Polls once per frame and sends the request only when no current-round entry still shows its
    /// active skill icon; as long as one stays visible the send waits. After sending, it resets the
    /// buff icons and skill tweens and logs the round header.
    /// </summary>
    IEnumerator coPlay(C2S_SKILL_SELECT_COMPLETE req)
    {
        while (true)
        {
            bool ret = true;
            for (int i = 0; i < _listRound.Count; i++)
            {
                UIBattleCreature uiBattle = _listRound[i];
                if (uiBattle.GetActiveSkillIcon().activeSelf && uiBattle.ReserveRound == MonoSingleton<BattleManager>.Instance.Round)
                {
                    ret = false;
                    break;
                }
            }
            if (ret)
            {
                break;
            }
            yield return null;
        }

        SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SKILL_SELECT_COMPLETE, req);

        SetSkillBuffIcon();
        for (int i = 0; i < _tweenSkill.Length; ++i)
        {
            _tweenSkill[i].PlayReverse();
            _tweenSkill[i].ResetToBeginning();
        }

        UILabel round1 = NGUITools.AddChild(_tableBattleLog.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleLogLabel")).GetComponent<UILabel>();
        round1.text = "\n\n";
        round1.text += Localization.Format("650", new object[] { MonoSingleton<BattleManager>.Instance.Round });
        _listBattleLog.Add(round1.gameObject);
    }

    /// <summary>
    /// Variant of SetPlay for auto play: performs the same UI reset but builds no selection
    /// request, leaving coAutoPlay to send an auto request instead.
    /// </summary>
    private void SetAutoPlay()
    {
        MonoSingleton<BattleManager>.Instance.IsBattle = true;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SetPlay(true));

        UIButton[] buttons = _goBattleUI.GetComponentsInChildren<UIButton>(true);
        foreach (UIButton b in buttons)
        {
            b.isEnabled = false;
        }

        _btnPlay.isEnabled = false;
        _goHighlightPlay.SetActive(false);

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        //스킬 UI 초기화
        _lblAp.text = "-";
        _lblSkill1Ap.text = "-";
        _lblSkill2Ap.text = "-";
        _lblSkillInfo.text = Localization.Get("329");

        _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
        _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_Wait");
        OnSkillConfirmOff();
        if (_CurrentSelectUI != null)
            _CurrentSelectUI.ToggleSelectIcon(false);

        MonoSingleton<StageMapData>.Instance.AllMoveCreatureInit();
        MonoSingleton<StageMapData>.Instance.AllCreateSummonInit();

        foreach (UIBattleCreature creature in _listRound)
        {
            creature.Play();
        }

        ShowWaitMessage(true);
        StartCoroutine(coAutoPlay());
    }

    /// <summary>
    /// Waits for current-round skill icons like coPlay, then logs the round header, sends the auto
    /// status from the saved option and clears _roundEffect so a later toggle does not resend
    /// mid-round.
    /// </summary>
    IEnumerator coAutoPlay()
    {
        while (true)
        {
            bool ret = true;
            for (int i = 0; i < _listRound.Count; i++)
            {
                UIBattleCreature uiBattle = _listRound[i];
                if (uiBattle.GetActiveSkillIcon().activeSelf && uiBattle.ReserveRound == MonoSingleton<BattleManager>.Instance.Round)
                {
                    ret = false;
                    break;
                }
            }
            if (ret)
            {
                break;
            }
            yield return null;
        }

        SetSkillBuffIcon();
        for (int i = 0; i < _tweenSkill.Length; ++i)
        {
            _tweenSkill[i].PlayReverse();
            _tweenSkill[i].ResetToBeginning();
        }

        UILabel round1 = NGUITools.AddChild(_tableBattleLog.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleLogLabel")).GetComponent<UILabel>();
        round1.text = "\n\n";
        round1.text += Localization.Format("650", new object[] { MonoSingleton<BattleManager>.Instance.Round });
        _listBattleLog.Add(round1.gameObject);

        LO_ClientNetwork.C2S_SET_AUTO setAutoReq = new LO_ClientNetwork.C2S_SET_AUTO();
        setAutoReq.AutoStratus = GameOption.BattleAuto ? (byte)1 : (byte)0;
        SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SET_AUTO, setAutoReq);   

        _roundEffect = false;
    }

    /// <summary>
    /// Has no body, so packet 17 is received and ignored by this panel.
    /// </summary>
    void HandlerPacketAttackTarget(LO_ClientNetwork.IPacketHandler obj)
    {
    }

    public void BtnHighlightSkillHide()
    {
        foreach (var go in _gobtnHighlightSkill)
            go.SetActive(false);
    }

    /// <summary>
    /// Keeps exactly one skill highlight visible and hides the center message that IsSummonCreate
    /// may have shown.
    /// </summary>
    public void OnBtnHighlightSkill(GameObject showGo)
    {
        BtnHighlightSkillHide();
        showGo.SetActive(true);
        _lblCenterDesc.gameObject.SetActive(false);
    }
    /// <summary>
    /// Shows the hint label with text key "337" when the disabled skill 1 button is tapped.
    /// </summary>
    public void OnBtnSkill1Disabled()
    {
        _lblBtnT.gameObject.SetActive(true);
        _lblBtnT.text = Localization.Get("337");
    }
    /// <summary>
    /// Prepares skill 1 for the selected entry: re-enables touch on current-round characters,
    /// resets the entry, blocks the skill if the summon cap is reached, then lets ApplySkill set up
    /// targeting. isCallScript is true when coBottomSkillActive preselects skill 1, which skips the
    /// tutorial checks a real tap runs.
    /// </summary>
    public void OnBtnSkill1(bool isCallScript = false) {
        if (_CurrentSelectUI == null || _CurrentSelectUI.IsDelayActor)
            return;

        TouchCreateCreature();
        _CurrentSelectUI.Init();

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        // Returning here leaves ReadySkill and ActionType untouched, so a blocked summon never
        // becomes the pending action.
        if (IsSummonCreate(_CurrentCreature.TableSkillLevel[0]) == false)
            return;

        _CurrentCreature.ReadySkill = GlobalDefines.eAndroidAnimationType.skill1;
        _CurrentCreature.ActionType = GlobalDefines.eActionType.TARGETATTACk;

        // ApplySkill stores the skill tables on the entry; everything below reads the same
        // HaveSkillList slot for the label, attribute icon and buff icons.
        ApplySkill( _CurrentCreature.PC.HaveSkillList[0]);
        _CurrentSelectUI.ActionSkill = GlobalDefines.eAndroidAnimationType.skill1;

        MonoSingleton<BattleManager>.Instance.SelectUICreature = _CurrentSelectUI;
        Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(_CurrentCreature.PC.HaveSkillList[0].SkillKeyString);
        Table_SkillLevel skillLevelTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, _CurrentCreature.PC.HaveSkillList[0].SkillLevel);
        _lblSkillInfo.text = Localization.Format("330", new object[] { skillTable.SkillName });
        _sprSkillAttr.spriteName = Common.GetSkillAttrIconName((SKILL_ATTR)skillLevelTable.MagicSkillAttrType);
        SetSkillBuffIcon(skillLevelTable);

        if(isCallScript == false)
        {
            SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
            SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
        }
    }

    /// <summary>
    /// With a skill level table, looks up its first buff effect and asks for buff types 1, 2, 3 and
    /// so on, one per sprite: with three sprites and descriptions only for types 1 and 3, sprites 0
    /// and 2 show icons. The wrapper appears if any sprite is shown; without a table every sprite
    /// is hidden.
    /// </summary>
    void SetSkillBuffIcon(Table_SkillLevel skillLevel = null)
    {
        _goSkillBuffWrapper.SetActive(false);
        if (skillLevel != null)
        {
            Table_BuffEffect_Client buffEffectTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]);

            byte buffTypeIdx = (byte)1;
            foreach (UISprite sprite in _sprSkillBuff)
            {
                sprite.enabled = false;
                var buffDesc = buffEffectTable.GetBuffDesc(buffTypeIdx);
                if (buffDesc != null)
                {
                    sprite.enabled = true;
                    sprite.spriteName = buffDesc.BuffIcon;
                    _goSkillBuffWrapper.SetActive(true);
                }

                ++buffTypeIdx;
            }
        }
        else
        {
            foreach (UISprite sprite in _sprSkillBuff)
                sprite.enabled = false;
        }
    }

    /// <summary>
    /// Target of the delayed Invoke from OnSkillConfirmOff and BattleSelectCreature; the
    /// SKillConfirm handler cancels it so a popup reopened meanwhile is not hidden.
    /// </summary>
    public void SkillConfirmEnd()
    {
        _skillConfirm.gameObject.SetActive(false);
        _btnSkillConfirm.isEnabled = false;
    }

    public void OnBtnSkill2Disabled()
    {
        _lblBtnT.gameObject.SetActive(true);
        _lblBtnT.text = Localization.Get("337");
    }

    /// <summary>
    /// Hides the hint label shown by the disabled-button handlers.
    /// </summary>
    public void LblBtnHide()
    {
        _lblBtnT.gameObject.SetActive(false);
    }

    public void CenterDescHide()
    {
        _lblCenterDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flow as OnBtnSkill1 for the second skill slot, except the tutorial checks always run.
    /// </summary>
    public void OnBtnSkill2() {

        if (_CurrentSelectUI == null || _CurrentSelectUI.IsDelayActor)
            return ;
        
        TouchCreateCreature();
        _CurrentSelectUI.Init();

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        if (IsSummonCreate(_CurrentCreature.TableSkillLevel[1]) == false)
            return;
        _CurrentCreature.ReadySkill = GlobalDefines.eAndroidAnimationType.skill2;
        _CurrentCreature.ActionType = GlobalDefines.eActionType.TARGETATTACk;
        Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(_CurrentCreature.PC.HaveSkillList[1].SkillKeyString);
        Table_SkillLevel skillLevelTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, _CurrentCreature.PC.HaveSkillList[1].SkillLevel);

        ApplySkill(_CurrentCreature.PC.HaveSkillList[1]);
        _CurrentSelectUI.ActionSkill = GlobalDefines.eAndroidAnimationType.skill2;
      
        MonoSingleton<BattleManager>.Instance.SelectUICreature = _CurrentSelectUI;
        _lblSkillInfo.text = Localization.Format("330", new object[] { skillTable.SkillName });
        _sprSkillAttr.spriteName = Common.GetSkillAttrIconName((SKILL_ATTR)skillLevelTable.MagicSkillAttrType);
        SetSkillBuffIcon(skillLevelTable);

        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
    }
    
    /// <summary>
    /// Sets up targeting for a chosen skill. It previews the AP cost on the entry, clears the
    /// caster's target, stores the skill tables on the caster, then branches on the skill's target
    /// type: self skills confirm at once, ally and enemy skills either mark what can be picked
    /// within range or, when the grid table has UsePoint other than 1, fill
    /// BattleManager.GridTarget from the grid pattern.
    /// </summary>
    void ApplySkill( LO_ClientNetwork.SkillInfo skillInfo, Creature ignoreCreautre = null)
    {
        Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString);
        Table_SkillLevel skillLevelTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, skillInfo.SkillLevel);
        Table_BuffEffect_Client skillBuffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevelTable.BuffEffectIndex[0]);

        // Only a preview; the actual deduction from CurrentTurnValue happens in OnBtnSkillConfirm.
        _CurrentSelectUI.TurnApUse(skillLevelTable.NeedActionPoint);
        _CurrentCreature.SetTarget(null);
        _CurrentCreature.ReadyTableSkill = skillTable;
        _CurrentCreature.ReadyTableSkillLevel = skillLevelTable;
        TARGET_TYPE targetType = (TARGET_TYPE)skillTable.TargetType;

        // Target type 0 needs no choice: touches are cleared, the confirm popup is reset, the
        // caster becomes the target and a SKillConfirm message for the caster is broadcast, which
        // this panel's OnEvent answers by opening the confirm popup over the caster.
        if ((int)targetType == 0)
        { //자신
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(null, false, true, null) { allRemove = true });

            _skillConfirm.gameObject.SetActive(false);
            _btnSkillConfirm.isEnabled = false;

            MonoSingleton<BattleManager>.Instance.SelectUICreature.TargetAid = _CurrentCreature.GetAid();
            EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirm(_CurrentCreature));
        }
        else if (targetType == TARGET_TYPE.OUR
            || targetType == TARGET_TYPE.OUR_GRID)
        { //아군
            OnSkillConfirmOff();

            Table_Grid tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevelTable.GridIndex);
            if (tableGrid.UsePoint == 1)
            { //grid 선택 가능한 스킬
                if (targetType == TARGET_TYPE.OUR)
                {
                    // Range is max(1, Distance + AddSkillDist): Distance 0 with no bonus gives 1,
                    // Distance 2 with bonus 1 gives 3. The caster and allies that cannot take the
                    // skill's buff are removed from the pickable list.
                    List<Creature> pcList = MonoSingleton<BattleManager>.Instance.GetPcBuffDist(_CurrentCreature, Mathf.Max(1, skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist() ) );
                    pcList = pcList.FindAll(e => e != _CurrentCreature && e.IsBuffPossible(skillBuffTable) );
                    MonoSingleton<StageMapData>.Instance.SetTarget(pcList);
                }
                else if (targetType == TARGET_TYPE.OUR_GRID)
                {
                    // Grid ally skills make every current-round character touchable, delay actors
                    // included, unlike TouchCreateCreature.
                    foreach (UIBattleCreature creature in _listRound)
                    { //아군 모두 선택 가능하게
                        if (creature.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && creature.GetCretureType() == GlobalDefines.eCreatureType.CHARACTER)
                        {
                            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(creature.GetCreature() as Character, false, false, 
                                new Action((creature.GetCreature() as Character).OnSelectCreature)));
                        }
                    }

                    // Summon skills mark cells where the summon can be placed; ROCK summons also
                    // pass the character grid index. Other grid ally skills mark ally cells within
                    // range.
                    if (skillLevelTable.IsSummonSkill == 1)
                    { //소환수 출현 스킬이면
                        Table_Summon tableSummon = SingleTon<DataManager>.Instance.GetTableSummon(skillLevelTable.SummonKeyString);
                        if(tableSummon.SummonType != (byte)SUMMON_TYPE.ROCK)
                            MonoSingleton<StageMapData>.Instance.CellIsSummon((SUMMON_TYPE)tableSummon.SummonType, _CurrentCreature, Mathf.Max(1, skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist()), true, skillBuffTable);
                        else
                            MonoSingleton<StageMapData>.Instance.CellIsSummon((SUMMON_TYPE)tableSummon.SummonType, _CurrentCreature, Mathf.Max(1, skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist()), true, skillBuffTable, MonoSingleton<BattleManager>.Instance.GetCharacterGridIndex());
                    }
                    else
                        MonoSingleton<StageMapData>.Instance.CellPcDist(_CurrentCreature, Mathf.Max(1, skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist()), true, skillBuffTable);
                        
                }
            }
            else
            { //21*21 grid 전체 선택 스킬
                // The whole pattern from the grid table becomes the target: MultiTarget is cleared
                // and the LineData of each pattern cell is added to GridTarget, which is then
                // shown as a splash.
                List<Common.TargetGridData> targetGridList = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

                MonoSingleton<BattleManager>.Instance.SelectCharacter.MultiTarget.Clear();

                foreach (Common.TargetGridData gridData in targetGridList)
                {
                    LineData _LineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(gridData.pos);
                    MonoSingleton<BattleManager>.Instance.GridTarget.Add(_LineData);
                }

                MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(MonoSingleton<BattleManager>.Instance.GridTarget);
            }
        }
        else if (targetType == TARGET_TYPE.ENEMY
            || targetType == TARGET_TYPE.ENEMY_GRID)
        { //적
            OnSkillConfirmOff();

            Table_Grid tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevelTable.GridIndex);
            if (tableGrid.UsePoint == 1)
            { //grid 선택 가능한 스킬
                if (targetType == TARGET_TYPE.ENEMY)
                {
                    // ignoreCreautre is null for every call in this class, so this filter removes
                    // nothing unless a caller passes a creature.
                    List<Creature> monsterList = MonoSingleton<BattleManager>.Instance.GetMonsterCellDist(_CurrentCreature.Cell, Mathf.Max(1,skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist()));
                    monsterList = monsterList.FindAll(e => e != ignoreCreautre);
                    MonoSingleton<StageMapData>.Instance.SetTarget(monsterList);
                }
                else if (targetType == TARGET_TYPE.ENEMY_GRID)
                {
                    MonoSingleton<StageMapData>.Instance.CellEnemyDist(_CurrentCreature.Cell, Mathf.Max(1, skillLevelTable.Distance + _CurrentCreature.GetUICreatureInfo().AddSkillDist()), true);
                }
            }
            else
            {
                List<Common.TargetGridData> targetGridList = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

                MonoSingleton<BattleManager>.Instance.SelectCharacter.MultiTarget.Clear();

                foreach (Common.TargetGridData gridData in targetGridList)
                {
                    LineData _LineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(gridData.pos);
                    MonoSingleton<BattleManager>.Instance.GridTarget.Add(_LineData);
                }
                MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(MonoSingleton<BattleManager>.Instance.GridTarget);
            }
        }

        // Stored last so OnBtnSkillConfirm and SetPlay can read the chosen skill from the entry
        // later.
        _CurrentSelectUI.ActionSkillTable = skillTable;
        _CurrentSelectUI.ActionSkillLevel = skillLevelTable;
        _CurrentSelectUI.ActionSkillInfo = skillInfo;
    }

    //스킬 타겟 선택 이벤트(View에서 Touch 발생시 Broadcasting)
    public void OnBtnSkillConfirm() {

        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);

        if (MonoSingleton<BattleManager>.Instance.SelectCharacter != null)
        {
            GameSoundManager.Instance.PlayVoice(MonoSingleton<BattleManager>.Instance.SelectCharacter.GetPcInfo().Index, GlobalDefines.VOICETYPE.BATTLEAPPROVE, 1f, 0f, true);
        }

        // 선택 스킬을 행동 포인트에 적용
        Table_SkillLevel skillLevelTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(_CurrentSelectUI.ActionSkillTable.Key, _CurrentSelectUI.ActionSkillInfo.SkillLevel);
        // Deducts NeedActionPoint: a turn value of 150 with cost 60 leaves 90.
        MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue -= skillLevelTable.NeedActionPoint;

        _CurrentSelectUI.Actionfinish = true;
        _CurrentSelectUI.ActionType = GlobalDefines.eActionType.TARGETATTACk;

        MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();        
        OnSkillConfirmOff();
        MonoSingleton<StageMapData>.Instance.HideMovePos();
        _CurrentSelectUI.SetSkillIcon();

        // Summons with attack rate "0" place the summon on the character line at the first
        // target's slot minus one and announce it, so MultiTarget must hold at least one cell
        // here.
        if (skillLevelTable.IsSummonSkill == 1 && skillLevelTable.SkillAttackRate == "0")
        {
            LineData LineData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_CurrentSelectUI.MultiTarget[0].LineSlot - 1);
            LineData.CreateSummon = SingleTon<DataManager>.Instance.GetTableSummon(skillLevelTable.SummonKeyString);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.GridSummonCreate((int)(_CurrentSelectUI.MultiTarget[0].LineSlot - 1), LineData.CreateSummon, true));
        }

        // An extra turn needs both conditions; the remaining turn value checked is the one left
        // after the deduction above.
        if (GetCurrentRoundCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter).Count < GlobalDefines.Const.ROUND_ATTACK_COUNT_MAX && MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue >= GlobalDefines.Const.ACTIVE_ROUND)
        {
            UIBattleCreature uiBattle = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tbWrapper.transform).GetComponent<UIBattleCreature>();
            uiBattle.InitBattleCreature();
            uiBattle.SetBattleCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter, true);
            uiBattle.TurnValue = MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue;
            // The extra entry starts where the creature's first entry sits and is then animated up
            // and sideways by coNewUIBattleMove.
            uiBattle.transform.localPosition = _listRound.Find(c => c.GetCreature() == MonoSingleton<BattleManager>.Instance.SelectCharacter).transform.localPosition;
            uiBattle.ReserveRound = _CurrentSelectUI.ReserveRound;
            uiBattle.Order = (byte)2;
            _listRound.Add(uiBattle);

            // The extra entry's slot is its position among entries of the same reserve round after
            // sorting with SortRoundValue, which becomes both its sibling index and the target for
            // coRowMove.
            var _list = _tbWrapper.GetComponentsInChildren<UIBattleCreature>().ToList();
            _list = _list.FindAll(t => t.ReserveRound == _CurrentSelectUI.ReserveRound);
            _list.Sort(SortRoundValue);
            int index = _list.FindIndex(t => t == uiBattle);

            uiBattle.transform.SetSiblingIndex(index);           
            StartCoroutine(coNewUIBattleMove(index, uiBattle));
            uiBattle.TurnEffectShow(true);
        }
        else
        {
            DefaultSetCreature();
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
        }
    }

    /// <summary>
    /// Bar entries of the creature reserved for the current round; the count is compared against
    /// ROUND_ATTACK_COUNT_MAX and the first entry is the AP effect destination.
    /// </summary>
    public List<UIBattleCreature> GetCurrentRoundCreature(Creature creature)
    {
        return _listRound.FindAll(c => c.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && c.GetCreature() == creature);
    }

    /// <summary>
    /// Sorts the bar by SortRoundValue and selects the first current-round character entry that has
    /// not acted and is not a delay actor. When none remains SelectCharacter becomes null, which
    /// the BattleSelectCreature handler treats as the end of selection.
    /// </summary>
    private void DefaultSetCreature()
    {
        _listRound.Sort(SortRoundValue);
        UIBattleCreature target = _listRound.Find(r => r.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && r.Actionfinish == false && r.GetCretureType() == GlobalDefines.eCreatureType.CHARACTER && !r.IsDelayActor);
        if (target != null)
            MonoSingleton<BattleManager>.Instance.SelectCharacter = target.GetCreature() as Character;
        else
            MonoSingleton<BattleManager>.Instance.SelectCharacter = null;
    }
    /// <summary>
    /// Chooses wait for the selected entry: a regular (Order 1) entry first broadcasts UIBattleDel,
    /// which drops the creature's extra entry if it has the maximum number. The entry gets the
    /// creature's wait skill, STAND and a finished flag, MOVE_POINT is subtracted from the turn
    /// value and the next character is selected.
    /// </summary>
    public void OnBtnStand() {
        if (MonoSingleton<BattleManager>.Instance.SelectCharacter == null || _CurrentSelectUI == null || _CurrentSelectUI.IsDelayActor)
            return;

        _CurrentSelectUI.Init();
        if (_CurrentSelectUI.Order == 1)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.UIBattleDel(MonoSingleton<BattleManager>.Instance.SelectCharacter, true));
        }

        MonoSingleton<StageMapData>.Instance.HideMovePos();

        MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
        _CurrentSelectUI.ActionSkillTable = _CurrentCreature.TableWaitSkill;
        _CurrentSelectUI.Actionfinish = true;
        _CurrentSelectUI.ActionType = GlobalDefines.eActionType.STAND;
        _CurrentSelectUI.SetSkillIcon();
        _CurrentSelectUI.TurnApUse(0);
        MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue -= GlobalDefines.Const.MOVE_POINT;

        DefaultSetCreature();
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
        OnSkillConfirmOff();
        SetSkillBuffIcon();

    }
	
	/// <summary>
	/// Shows the hint label with text key "338" when the disabled move button is tapped.
	/// </summary>
	public void OnBtnMoveDisabled()
    {
        _lblBtnT.gameObject.SetActive(true);
        _lblBtnT.text = Localization.Get("338");
    }
	
    /// <summary>
    /// Starts move selection: buff icons are cleared even when there is no valid entry, then move
    /// cells are marked and MOVE_POINT is previewed on the entry. The move itself ends through the
    /// RoundCreatureMove message.
    /// </summary>
    public void OnBtnMove() {
        SetSkillBuffIcon();

        if (_CurrentSelectUI == null || _CurrentSelectUI.IsDelayActor)
            return ;

        if ( _CurrentSelectUI != null ) _CurrentSelectUI.Init();

        MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
        OnSkillConfirmOff();

        List<int> movePossible = MonoSingleton<StageMapData>.Instance.SetMovePossible();
        _CurrentSelectUI.TurnApUse(GlobalDefines.Const.MOVE_POINT);
    }

    /// <summary>
    /// Toggles the battle log. CloseIfUnselected is stopped and started by name, because
    /// StopCoroutine with a string only stops coroutines that were started with that same string.
    /// </summary>
    public void OnBtnBattleLogShow()
    {
        _goBattleLog.SetActive(!_goBattleLog.activeSelf);
        StopCoroutine("CloseIfUnselected");
        
        _tableBattleLog.repositionNow = true;

        if (_goBattleLog.activeSelf)
            StartCoroutine("CloseIfUnselected");


        
        // Collider sizes are refreshed for every label each time the log is toggled.
        _listBattleLog.ForEach(p =>
        {
            UILabel l = p.GetComponent<UILabel>();
            l.ResizeCollider();
        });
    }

    /// <summary>
    /// Does nothing when the popup is already hidden. Otherwise it disables the button, plays the
    /// off trigger, announces the close and schedules SkillConfirmEnd after the length of the
    /// animator's current state.
    /// </summary>
    public void OnSkillConfirmOff()
    {
        if (_skillConfirm.gameObject.activeSelf)
        {
            _btnSkillConfirm.isEnabled = false;
            _skillConfirm.SetTrigger("off");
            EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirmOff());
            Invoke("SkillConfirmEnd", _skillConfirm.GetCurrentAnimatorStateInfo(0).length);
        }
    }

    /// <summary>
    /// Runs the vertical move to completion before the horizontal one, so the extra entry lifts out
    /// of the bar before sliding to its slot.
    /// </summary>
    IEnumerator coNewUIBattleMove(int index, UIBattleCreature uiBattle)
    {
        yield return StartCoroutine(coColMove(uiBattle));
        yield return StartCoroutine(coRowMove(index, uiBattle));
    }

    /// <summary>
    /// Tweens the entry 140 units up over 0.2 s and yields each frame until the tween's onComplete
    /// sets the flag.
    /// </summary>
    IEnumerator coColMove(UIBattleCreature uiBattle)
    {
        bool end = false;
        Vector3 start = uiBattle.transform.position;
        LeanTween.moveLocalY(uiBattle.gameObject, uiBattle.transform.position.y + 140f, 0.2f).onComplete = () =>
        {
            end = true;
        };
        while (end == false)
        {
            //End Check
            yield return null;
        }
    }

    /// <summary>
    /// Slides the entry to x = -6 - index * 88 - padding.x (index 2 with padding 4 gives -186),
    /// then selects the next character and relayouts the bar.
    /// </summary>
    IEnumerator coRowMove(int index, UIBattleCreature uiBattle)
    {
        UIBattleCreature cu = _CurrentSelectUI;
        bool end = false;
        Vector3 start = uiBattle.transform.localPosition;
        LeanTween.moveLocalX(uiBattle.gameObject, -6 - (index * 88) - _tbWrapper.padding.x, 0.2f).onComplete = () =>
        {
            end = true;
        };
        while (end == false)
        {
            //End Check
            yield return null;
        }
        DefaultSetCreature();
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
        _tbWrapper.repositionNow = true;

        // Runs once the table finishes repositioning: the skill icon bubble is shown offset by
        // ACTIONBUBBLE_MOVEX, another layout is requested and the callback clears itself so it
        // fires only once.
        _tbWrapper.onComplete = () =>
        {
            uiBattle.ShowSkillIcon(-GlobalDefines.Const.ACTIONBUBBLE_MOVEX);
            _tbWrapper.repositionNow = true;

            _tbWrapper.SetOnComplete(null);
        };
    }

    /// <summary>
    /// Dispatches every EventSystem message this panel receives; each case reads its own message
    /// subtype.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            // Battle UI reset: the controls are hidden and every bar entry is returned to the pool
            // before the round label is refreshed.
            case EventSystem.eType.BattleUIShow:
                {
                    EventSystem.Msg.BattleUIShow res = msg as EventSystem.Msg.BattleUIShow;

                    _goBattleUI.SetActive(false);

                    UIBattleCreature[] uis = _tbWrapper.GetComponentsInChildren<UIBattleCreature>();
                    foreach (UIBattleCreature ui in uis)
                    {
                        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(ui.transform);
                    }
                    _listRound.Clear();

                    SetRoundText(MonoSingleton<BattleManager>.Instance.Round);
                }
                break;
            // Shows the controls, lets funcReadyToGame build the bar and round intro, and offers
            // any of the three battle tutorial guides.
            case EventSystem.eType.ReadyToGame:
                {
                    EventSystem.Msg.ReadyToGame res = msg as EventSystem.Msg.ReadyToGame;

                    _goBattleUI.SetActive(true);
                    StartCoroutine(funcReadyToGame(res));

                    SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
                    SingleTon<TutorialManager>.Instance.CheckStartTutorial(new List<TUTORIAL_GUIDE_TYPE>() { TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1, TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_2, TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_3 });
                }
                break;
            // New round: characters are deselected and the intro plays; when it ends, auto mode
            // sends its auto request, otherwise AP effects are spawned from _listViewTurnInfo.
            // coTurnApEffectEndCheck runs in both cases and reopens the controls.
            case EventSystem.eType.RoundStarted:
                {
                    EventSystem.Msg.RoundStarted res = msg as EventSystem.Msg.RoundStarted;

                    MonoSingleton<BattleManager>.Instance.AllCharacterNonSelect();

                    SetRoundText(MonoSingleton<BattleManager>.Instance.Round);

                    RoundEffect(()=>
                    {
                        if (GameOption.BattleAuto)
                        {
                            LO_ClientNetwork.C2S_SET_AUTO setAutoReq = new LO_ClientNetwork.C2S_SET_AUTO();
                            setAutoReq.AutoStratus = GameOption.BattleAuto ? (byte)1 : (byte)0;
                            SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SET_AUTO, setAutoReq);
                        }
                        else
                        {
                            foreach (TurnInfo ti in _listViewTurnInfo)
                            {
                                UICreatureTurnApEffect ap = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UICreatureTurnApEffect", UIRoot.list[0].transform).GetComponent<UICreatureTurnApEffect>();
                                ap.SetTurnApEffect(ti.PreTurnPos, ti.TurnPos, MonoSingleton<BattleManager>.Instance.GetCreature(ti.Aid));
                                _listTurnApEffect.Add(ap);
                            }
                        }
                        StartCoroutine(coTurnApEffectEndCheck());

                        _tbWrapper.repositionNow = true;
                    });

                    battleStartDelegate = res.pEndedDelegate;

                    SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
                    SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);

                }
                break;
            // Selection change. It re-enables touch, clears monster selection and highlights,
            // hides every range preview, then either shows ranges for the new creature or, with no
            // creature, closes the skill controls and handles the end of selection. Finally it
            // moves the selection icon to the new entry and refreshes the bottom buttons.
            case EventSystem.eType.BattleSelectCreature:
                {
                    TouchCreateCreature();
                    MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
                    BtnHighlightSkillHide();

                    EventSystem.Msg.BattleSelectCreature res = msg as EventSystem.Msg.BattleSelectCreature;
                    _CurrentCreature = res.selectCreature;
                    foreach (KeyValuePair<byte, List<Common.SkillSplashRange>> splashRange in _dicSkillSplashRange)
                    {
                        splashRange.Value.ForEach(v => v.Hide());
                    }

                    if (_CurrentCreature != null)
                    {
                        MonoSingleton<StageMapData>.Instance.HideMovePos();
                        _btnPlay.isEnabled = false;
                        _goHighlightPlay.SetActive(false);
                        CalcRange();
                    }
                    else
                    {
                        MonoSingleton<StageMapData>.Instance.HideMovePos();
                        // No creature and no SelectCharacter means every character has acted: the
                        // Play button is enabled, or with BattleConfirm on coAutoTurnFinish plays
                        // automatically.
                        if (MonoSingleton<BattleManager>.Instance.SelectCharacter == null)
                        {
                            if (GameOption.BattleConfirm == false)
                            {
                                _btnPlay.isEnabled = true;
                                _goHighlightPlay.SetActive(true);
                                SetSkillBuffIcon();
                            }
                            else
                            {
                                StartCoroutine(coAutoTurnFinish());
                            }

                        }
                        else
                        {
                            OnSkillConfirmOff();
                        }
                        
                        _btnSkill1.isEnabled = false;
                        _btnSkill2.isEnabled = false;
                        foreach (UIExtendButton button in bottomSkill)
                        {
                            button.isEnabled = false;
                        }

                        _lblSkill1Ap.text = "-";
                        _lblSkill2Ap.text = "-";
                        _lblSkillInfo.text = Localization.Get("329");

                        _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
                        _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_None");
                        _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_Wait");
                    }

                    EventSystem.Handler.Broadcast(new EventSystem.Msg.UIBattleCreatureSelect(false));
                    
                    // The previous entry loses its icon, and its AP preview is reset to 0 unless
                    // its action was confirmed.
                    if (_CurrentSelectUI != null)
                    {
                        _CurrentSelectUI.ToggleSelectIcon(false);

                        if (!_CurrentSelectUI.IsActionConfirm())
                        {
                            _CurrentSelectUI.TurnApUse(0);
                        }
                    }

                    // An entry named in the message wins; otherwise the first current-round entry
                    // of the creature that has not acted is used, which can be the extra Order 2
                    // entry.
                    if (res.selectUI != null)
                    {
        	            _CurrentSelectUI = res.selectUI;
                        _CurrentSelectUI.Init();
                    }
                    else if (_CurrentCreature != null)
                    {
                        List<UIBattleCreature> findList = _listRound.FindAll(p => p.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && p.GetCreature() == _CurrentCreature);
                        _CurrentSelectUI = findList.Find(p => p.Actionfinish == false);
                    }
                    
                    if (_CurrentCreature != null && _CurrentSelectUI != null)
                    {
                        _CurrentSelectUI.HideSkillIcon();
	                    MonoSingleton<StageMapData>.Instance.MoveCreatureInit(_CurrentSelectUI.GetCreature());
	                    _CurrentSelectUI.ToggleSelectIcon(true);
	                    // The AP label shows the rounded-down turn value, e.g. 87.9 shows "87".
	                    _lblAp.text = Math.Floor(_CurrentSelectUI.TurnValue).ToString();
	                    MonoSingleton<BattleManager>.Instance.SelectUICreature = _CurrentSelectUI;
	                    _skillConfirm.SetTrigger("off");
	                    EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirmOff());
	                    _btnSkillConfirm.isEnabled = false;
	                    Invoke("SkillConfirmEnd", _skillConfirm.GetCurrentAnimatorStateInfo(0).length);

                        StartCoroutine(coBottomSkillActive());
                    }

                    ResetScrollView();
                }
                break;
            // Move start hides move cells and monster selection. Move end removes the creature's
            // entry if its turn value fell below ACTIVE_ROUND, adds a fresh Order 1 entry valued
            // at NextTurnSpeed when that reaches ACTIVE_ROUND and no other entry remains, and then
            // selects the next character.
            case EventSystem.eType.RoundCreatureMove:
                {
                    EventSystem.Msg.RoundCreatureMove res = msg as EventSystem.Msg.RoundCreatureMove;
                    if (res.moveStart)
                    {
                        MonoSingleton<StageMapData>.Instance.HideMovePos();
                        MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
                    }
                    else
                    {
                        //CharacterMove End
                        if (_CurrentCreature != null && _CurrentCreature.CurrentTurnValue < GlobalDefines.Const.ACTIVE_ROUND)
                        {
                            UIBattleCreature uiBattle = _listRound.Find(c => c.GetCreature() == _CurrentCreature);
                            if (uiBattle != null)
                                Destroy(uiBattle.gameObject);
                            _listRound.Remove(uiBattle);

                            if (_CurrentCreature.NextTurnSpeed() >= GlobalDefines.Const.ACTIVE_ROUND)
                            { //ROUND 끝
                                UIBattleCreature next = _listRound.Find(c => c.GetCreature() == _CurrentCreature);
                                if (next == null)
                                {
                                    UIBattleCreature uiBattle1 = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tbWrapper.transform).GetComponent<UIBattleCreature>();
                                    uiBattle1.InitBattleCreature();
                                    uiBattle1.SetBattleCreature(_CurrentCreature, false);
                                    uiBattle1.TurnValue = _CurrentCreature.NextTurnSpeed();
                                    uiBattle1.Order = (byte)1;
                                    _listRound.Add(uiBattle1);
                                }
                            }
                        }

                        _tbWrapper.repositionNow = true;
                        MonoSingleton<BattleManager>.Instance.SelectCharacter = null;
                        _CurrentCreature = null;
                        DefaultSetCreature();
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
                    }
                }
                break;
            // Rebuilds the bar from the message's turn list. Entries are placed 88 units apart by
            // current count, delayed entries copy MultiTarget from the delay table, and an entry
            // whose creature is not found stays without a creature.
            case EventSystem.eType.BattleRoundCreature:
                {
                    EventSystem.Msg.BattleRoundCreature res = msg as EventSystem.Msg.BattleRoundCreature;

                    UIBattleCreature[] uis = _tbWrapper.GetComponentsInChildren<UIBattleCreature>();
                    foreach (UIBattleCreature ui in uis)
                    {
                        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(ui.transform);
                    }
                    _listRound.Clear();

                    bool line1Set = false;
                    bool line2Set = false;

                    for (int ti = 0; ti < res.turnInfo.Count; ++ti)
                    {
                        LO_ClientNetwork.TurnInfo turnInfo = res.turnInfo[ti];
                        UIBattleCreature uiBattle = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tbWrapper.transform).GetComponent<UIBattleCreature>();
                        uiBattle.InitBattleCreature();
                        Creature c = MonoSingleton<BattleManager>.Instance.GetCreature(turnInfo.Aid);

                        if (turnInfo.IsReserveSkill == 1)
                        {
                            uiBattle.SetDelaySkillIcon(turnInfo.ReserveSkillKeyString);

                            UIBattleCreature[] uiDelays = _tableDelaySkill.GetComponentsInChildren<UIBattleCreature>();
                            for (int i = 0; i < uiDelays.Length; i++)
                            {
                                if (uiDelays[i].GetCreature() == c)
                                {
                                    uiBattle.MultiTarget = uiDelays[i].MultiTarget;
                                }
                            }
                            uiBattle.ActiveDelayButton();
                        }
                        uiBattle.TurnValue = turnInfo.TurnPos;
                        uiBattle.transform.localPosition = new Vector3(-6f - 88 * _listRound.Count, 3f, 0f);
                        uiBattle.ReserveRound = turnInfo.ReserveRound;
                        if (c != null)
                            uiBattle.SetBattleCreature(c, turnInfo.ReserveRound == MonoSingleton<BattleManager>.Instance.Round ? true : false);

                        resetLine(ref line1Set, ref line2Set,  turnInfo, uiBattle);
                        uiBattle.Order = (byte)1;
                        _listRound.Add(uiBattle);
                    }

                    _tbWrapper.repositionNow = true;
                }
                break;
            // A creature that finished acting loses its current-round entry unless
            // IsNotRemoveCreature is set; for a delay actor its delay-table entries reserved for
            // this round are returned to the pool as well.
            case EventSystem.eType.RoundActionEndCreateure:
                {
                    EventSystem.Msg.RoundActionEndCreateure res = msg as EventSystem.Msg.RoundActionEndCreateure;
                    if (res.endCreature != null && res.IsNotRemoveCreature == 0)
                    {
                        UIBattleCreature uiBattle = _listRound.Find(c => c.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && c.GetCreature() == res.endCreature);
                        if (uiBattle != null)
                        {
                            MonoSingleton<ObjectPoolsUI>.Instance.Despawn(uiBattle.transform);
                            if (uiBattle.IsDelayActor)
                            {
                                UIBattleCreature[] uiDelays = _tableDelaySkill.transform.GetComponentsInChildren<UIBattleCreature>();
                                for (int i = 0; i < uiDelays.Length; i++)
                                {
                                    if (uiDelays[i].GetCreature() == res.endCreature && uiDelays[i].ReserveRound == MonoSingleton<BattleManager>.Instance.Round)
                                    {
                                        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(uiDelays[i].transform);
                                    }
                                }
                                _tableDelaySkill.repositionNow = true;
                            }
                        }
                        _listRound.Remove(uiBattle);
                    }
                    _tbWrapper.repositionNow = true;
                }
                break;
            // Only casts the message; nothing else is done for this type.
            case EventSystem.eType.NextRoundTurnCalc:
                {
                    EventSystem.Msg.NextRoundTurnCalc res = msg as EventSystem.Msg.NextRoundTurnCalc;
                }
                break;
            // Opens the confirm popup over the target: the creature's skill confirm point or the
            // target line is converted from the main camera into the popup's local UI space with z
            // zeroed. With neither, the popup sits at its local origin. Cancelling SkillConfirmEnd
            // keeps a pending hide from closing it.
            case EventSystem.eType.SKillConfirm:
                {
                    EventSystem.Msg.SKillConfirm res = msg as EventSystem.Msg.SKillConfirm;

                    Vector3 pos=new Vector3();
                    if (res.targetCreature)
                    {
                        pos = NGUIMath.WorldToLocalPoint(res.targetCreature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._skillconfirm), Camera.main, UICamera.mainCamera, _skillConfirm.transform);
                        pos.z = 0f;
                    }
                    else if (res.targetLine)
                    {
                        pos = NGUIMath.WorldToLocalPoint(res.targetLine.transform.position, Camera.main, UICamera.mainCamera, _skillConfirm.transform);
                        pos.z = 0f;
                    }
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirmOn());
                    _skillConfirm.transform.localPosition = pos;
                    _skillConfirm.gameObject.SetActive(true);
                    _skillConfirm.SetTrigger("on");
                    _btnSkillConfirm.isEnabled = true;
                    CancelInvoke("SkillConfirmEnd");

                    SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
                    SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1);
                }
                break;
            // Undoes a creature's current-round choice. If it has the maximum number of regular
            // entries, the second is removed and a move chosen there moves to the first; the first
            // entry then takes the message's finished flag and loses its skill data.
            case EventSystem.eType.UIBattleDel:
                {
                    EventSystem.Msg.UIBattleDel res = msg as EventSystem.Msg.UIBattleDel;
                    var _list = _listRound.FindAll(c => c.IsDelayActor == false && c.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && c.GetCreature() == res.targetCreature);
                    if (_list.Count == (int)GlobalDefines.Const.ROUND_ATTACK_COUNT_MAX)
                    {
                        if (_list[1].ActionType == GlobalDefines.eActionType.TARGETMOVE)
                            _list[0].ActionType = GlobalDefines.eActionType.TARGETMOVE;

                        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(_list[1].transform);
                        _listRound.Remove(_list[1]);
                    }

                    if (_list.Count > 0)
                    {
                        _list[0].Actionfinish = res.actionfinish;
                        _list[0].ActionSkillTable = null;
                        _list[0].ActionSkillInfo = null;
                    }

                    _tbWrapper.repositionNow = true;
                }
                break;
            case EventSystem.eType.UIDefaultCreature:
                DefaultSetCreature();
                break;
            // Wave end plays the wave-clear sequence only when the message carries pc exp and
            // level-up data, puts every character into VICTORY and hides the bottom bar and log
            // button until InitStageBattle.
            case EventSystem.eType.WaveEnd:
                EventSystem.Msg.WaveEnd res4 = msg as EventSystem.Msg.WaveEnd;
                if (res4.waveEndData.pcExpAndLevelupList != null && res4.waveEndData.pcExpAndLevelupList.Count > 0)
                {
                    _coWaveClear = StartCoroutine(coWaveClear(res4.waveEndData.pcExpAndLevelupList, res4.waveEndData.SkillExpAndLevelupList, res4.waveEndData.ClearRewardInfo, res4.eventEnd));
                }

                var ooo = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();
                foreach (Character c in ooo)
                {
                    c.Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.VICTORY);
                }

                _goBottom.SetActive(false);
                _goBtnBattleLog.SetActive(false);

                break;
            // Removes every bar and delay-table entry of the deleted aid; the bar list is walked
            // backwards while removing from _listRound.
            case EventSystem.eType.DeleteCreature:
                EventSystem.Msg.DeleteCreature delete = msg as EventSystem.Msg.DeleteCreature;
                var _l = _listRound.FindAll(c => c.GetCreature().GetAid() == delete.Aid);
                for (int i = _l.Count - 1; i >= 0; i--)
                {
                    UIBattleCreature go = _l[i];
                    MonoSingleton<ObjectPoolsUI>.Instance.Despawn(go.transform);
                    _listRound.Remove(go);
                }
                _tbWrapper.repositionNow = true;

                UIBattleCreature[] uiDelayBar = _tableDelaySkill.GetComponentsInChildren<UIBattleCreature>();
                for (int i = 0; i < uiDelayBar.Length; i++)
                {
                    if (uiDelayBar[i].GetCreature().GetAid() == delete.Aid)
                    {
                        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(uiDelayBar[i].transform);
                    }
                }
                break;
            // Slides the HUD away, closes any skill level-up popup and puts up Panel_Wait with its
            // indicator hidden.
            case EventSystem.eType.PullBack:
                EventSystem.Msg.PullBack res3 = msg as EventSystem.Msg.PullBack;                

                LeanTween.moveLocalY(_goTop, 100f, 0.5f);
                LeanTween.moveLocalX(_goRight, 120f, 0.5f);
                LeanTween.moveLocalY(_goBottom, -188f, 0.5f);

                if (uiSkillUP != null)
                    uiSkillUP.OnBack();

                Panel_Wait uiWait = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Wait")).GetComponent<Panel_Wait>();
                uiWait.HideIndicator();

                break;
            case EventSystem.eType.CreatureToolTip:
                {
                    EventSystem.Msg.CreatureToolTip res = msg as EventSystem.Msg.CreatureToolTip;
                    if (res.creature != null)
                    {
                        UICreatureTooltip.Show(res.creature);
                    }
                }
                break;
            // Opens the skill level-up popup for the log entry at LogIndex at 0.666 scale; indexes
            // past the end of _listSkillUp are ignored.
            case EventSystem.eType.BattleLogLink:
                {
                    EventSystem.Msg.BattleLogLink res = msg as EventSystem.Msg.BattleLogLink;

                    if (_listSkillUp.Count > res.LogIndex)
                    {
                        Skill_Levelup_Data data = _listSkillUp[res.LogIndex];
                        uiSkillUP = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SkillLevelUP")).GetComponent<Panel_SkillLevelUP>();
                        uiSkillUP.transform.localScale = new Vector3(0.666f, 0.666f, 1);
                        uiSkillUP.SetSkillUPData(data._skillInfo, data._skillLevel, data._pcID);
                    }
                }
                break;
            case EventSystem.eType.BattleLogText:
                {
                    EventSystem.Msg.BattleLogText res = msg as EventSystem.Msg.BattleLogText;
                    UILabel uiText = NGUITools.AddChild(_tableBattleLog.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleLogLabel")).GetComponent<UILabel>();
                    uiText.text = res.logText;
                    _listBattleLog.Add(uiText.gameObject);
                    _tableBattleLog.repositionNow = true;
                } break;
            // Any press elsewhere closes an open battle log.
            case EventSystem.eType.ClickPress:
                EventSystem.Msg.ClickPress res1 = msg as EventSystem.Msg.ClickPress;
                if (_goBattleLog.activeSelf)
                {
                    _goBattleLog.SetActive(false);
                }

                break;
            case EventSystem.eType.BattleTurnPosView:
                EventSystem.Msg.BattleTurnPosView lt = msg as EventSystem.Msg.BattleTurnPosView;
                _listViewTurnInfo = lt.turnInfo;
                break;
            // Kept until the stage clears, when coStageClear hands it to the mission complete
            // panel.
            case EventSystem.eType.AccountLevelUp:
                EventSystem.Msg.AccountLevelUp mb = msg as EventSystem.Msg.AccountLevelUp;
                _AccountLevelUp = mb;
                break;
            case EventSystem.eType.BattleBottomOff:
                EventSystem.Msg.BattleBottomOff ms = msg as EventSystem.Msg.BattleBottomOff;
                _goBottom.SetActive(false);
                break;
            case EventSystem.eType.BattleBottomOn:
                EventSystem.Msg.BattleBottomOn mp = msg as EventSystem.Msg.BattleBottomOn;
                _goBottom.SetActive(true);
                foreach (TurnInfo ti in _listViewTurnInfo)
                {
                    UICreatureTurnApEffect ap = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UICreatureTurnApEffect", UIRoot.list[0].transform).GetComponent<UICreatureTurnApEffect>();
                    ap.SetTurnApEffect(ti.PreTurnPos, ti.TurnPos, MonoSingleton<BattleManager>.Instance.GetCreature(ti.Aid));
                    _listTurnApEffect.Add(ap);
                }
                StartCoroutine(coTurnApEffectEndCheck());
                break;
            // Clears previous cut-ins and shows the skin's 2D model in the center slot; with no
            // character passed, an empty model id shows nothing.
            case EventSystem.eType.BattleCutin:

                    EventSystem.Msg.BattleCutin bc = msg as EventSystem.Msg.BattleCutin;

                    for (int i = 0; i < _goCutin.Count; ++i)
                    {
                        if (_goCutin[i] != null)
                            Destroy(_goCutin[i]);
                    }
                    _goCutin.Clear();

                    CutInEffect(null, bc.tCurrentSkin.PC2DModelID, CUTINPOSTYPE.CUTINPOSTYPE_CENTER);
                break;

                case EventSystem.eType.BattleCutinDestroy:
                // With the wound effect option off this returns from OnEvent entirely, so existing
                // cut-ins are left as they are.
                if (GameOption.WoundEffect == false)
                    return;

                EventSystem.Msg.BattleCutinDestroy bcd = msg as EventSystem.Msg.BattleCutinDestroy;

                for (int i = 0; i < _goCutin.Count; ++i)
                {
                    if (_goCutin[i] != null)
                        Destroy(_goCutin[i]);
                }
                _goCutin.Clear();

                // One character fills the center slot, two fill left and right, and three or more
                // fill left, center and right with the first three characters; any further
                // characters get no cut-in.
                if (bcd.Characters.Count == 1)
                {
                    CUTINPOSTYPE cType = CUTINPOSTYPE.CUTINPOSTYPE_CENTER;

                    Table_CharSkin skin = bcd.Characters[0].PC.CurrentSkin;
                    CutInEffect(bcd.Characters[0], skin.PC2DModelID_Damage, cType);
                }
                else if (bcd.Characters.Count == 2)
                {
                    CUTINPOSTYPE cType1 = CUTINPOSTYPE.CUTINPOSTYPE_LEFT;
                    Table_CharSkin skin1 = bcd.Characters[0].PC.CurrentSkin;
                    CutInEffect(bcd.Characters[0], skin1.PC2DModelID_Damage, cType1);

                    CUTINPOSTYPE cType2 = CUTINPOSTYPE.CUTINPOSTYPE_RIGHT;
                    Table_CharSkin skin2 = bcd.Characters[1].PC.CurrentSkin;
                    CutInEffect(bcd.Characters[1], skin2.PC2DModelID_Damage, cType2);
                }
                else if (bcd.Characters.Count >= 3)
                {
                    for (byte _i = 0; _i < (int)CUTINPOSTYPE.CUTINPOSTYPE_RIGHT + 1; ++_i)
                    {
                        CUTINPOSTYPE cType = (CUTINPOSTYPE)_i;
                        Table_CharSkin skin = bcd.Characters[_i].PC.CurrentSkin;
                        CutInEffect(bcd.Characters[_i], skin.PC2DModelID_Damage, cType);
                    }
                }

                break;
            case EventSystem.eType.BattleCutinHide:
                OnCutinHide();
                break;
        }
    }

    /// <summary>
    /// Shows one cut-in. An empty model id falls back to a hit effect at the character's breast
    /// point (or nothing without a character). Otherwise the skin model is spawned under the slot's
    /// viewport parent, and only a successful spawn activates the slot and records the model in
    /// _goCutin.
    /// </summary>
    void CutInEffect(Character chr, string modelId, CUTINPOSTYPE posType)
    {

        if (string.IsNullOrEmpty(modelId))
        {
            if (chr != null)
            {
                Transform trfGUI = chr.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast);

                UICreatureSprite _hitEffect = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleBroke")).GetComponent<UICreatureSprite>();
                _hitEffect.SetUI(trfGUI);
            }

            return;
        }

        Transform model = MonoSingleton<ObjectPools>.Instance.SpawnGameSkinObject(modelId, _goViewParent[(int)posType]);
        if (model == null)
            return;

        _goCutInPc[(int)posType].SetActive(true);

        GameObject g = new GameObject();
        g.transform.SetParent(_goViewParent[(int)posType]);
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = Vector3.one;

        g = model.gameObject;
        _goCutin.Add(g);
    }

    /// <summary>
    /// Destroys every recorded cut-in model and deactivates all three cut-in slots.
    /// </summary>
    public void OnCutinHide()
    {
        for (int i = 0; i < _goCutin.Count; ++i)
        {
            Destroy(_goCutin[i].gameObject);
        }

        for (int i = 0; i < 3; ++i)
        {
            _goCutInPc[i].SetActive(false);
        }

        _goCutin.Clear();
    }

    public void OnCutinTabEffect()
    {
    }

    /// <summary>
    /// Makes each current-round character that is not a delay actor touchable again, passing its
    /// OnSelectCreature as the touch callback and true as the second flag, unlike the false used by
    /// grid ally skills.
    /// </summary>
    void TouchCreateCreature()
    {
        foreach (UIBattleCreature creature in _listRound)
        { //아군 모두 선택 가능하게
            if (creature.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && creature.GetCretureType() == GlobalDefines.eCreatureType.CHARACTER && !creature.IsDelayActor)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(creature.GetCreature() as Character, true, false, 
                    new Action((creature.GetCreature() as Character).OnSelectCreature)));
            }
        }
    }

    /// <summary>
    /// Fills the four range previews for the selected creature: skill 1 and skill 2 show the splash
    /// patterns of their grid tables, the move tab lights each move-possible cell index, and the
    /// wait tab always lights cell 4, so that tab needs at least five markers.
    /// </summary>
    void CalcRange()
    {
        //스킬 1 범위 표시
        List<Common.SkillSplashRange> gridRangeList1 = _dicSkillSplashRange[(byte)0];
        Table_SkillLevel targetGridTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(_CurrentCreature.PC.HaveSkillList[0].SkillKeyString, _CurrentCreature.PC.HaveSkillList[0].SkillLevel);
        Table_Grid targetGrid1 = SingleTon<DataManager>.Instance.GetTableGrid(targetGridTable.GridIndex);

        Common.ShowSplash(gridRangeList1, targetGrid1);
        
        //스킬 2 범위 표시
        List<Common.SkillSplashRange> gridRangeList2 = _dicSkillSplashRange[(byte)1];
        Table_SkillLevel targetGridTable1 = SingleTon<DataManager>.Instance.GetTableSkillLevel(_CurrentCreature.PC.HaveSkillList[1].SkillKeyString, _CurrentCreature.PC.HaveSkillList[1].SkillLevel);
        Table_Grid targetGrid2 = SingleTon<DataManager>.Instance.GetTableGrid(targetGridTable1.GridIndex);
        Common.ShowSplash(gridRangeList2, targetGrid2);

        //이동 선택가능 칸 표시
        List<int> movePossibleList = MonoSingleton<StageMapData>.Instance.GetMovePossible();
        List<Common.SkillSplashRange> gridRangeList3 = _dicSkillSplashRange[(byte)2];
        for (int i = 0; i < movePossibleList.Count; i++)
        {
            gridRangeList3[movePossibleList[i]].ShowSlpash(1f);
        }

        //대기 선택가능 칸 표시
        List<Common.SkillSplashRange> gridRangeList4 = _dicSkillSplashRange[(byte)3];
        gridRangeList4[4].ShowSlpash(1f);
    }

    /// <summary>
    /// Wave-clear sequence: kills the remaining monsters, shows the result panel and plays its
    /// skill animation, then waits for a touch unless auto is on. After the panel reports removal,
    /// each PC reward gets its own panel, shown one at a time, and eventEnd runs last.
    /// </summary>
    IEnumerator coWaveClear(List<LO_ClientNetwork.PCExpAndLevelupInfo> pcExpAndLevelupList, List<LO_ClientNetwork.PCSkillExpAndLevelupInfo> pcSkillLevel, LO_ClientNetwork.GiveRewardInfo giveRewardInfoAction, Action eventEnd)
    {
        MonoSingleton<BattleManager>.Instance.AllMonsterDie();        

        uiResult = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("Panel_BattleResult", UIRoot.list[0].transform).GetComponent<Panel_BattleResult>();
        uiResult.SetUser(pcExpAndLevelupList, pcSkillLevel);

		yield return new WaitForSeconds(5.0f); // 레벨업 연출을 위해 딜레이 조정함
        uiResult.SkillAnim();
        yield return new WaitForSeconds(3.0f);

        // 팝업이 뜰 시간을 준다 
        while(GameOption.BattleAuto == false && Input.touchCount <= 0)
        {
            yield return null;
        }

        bool bEnd = false;
        uiResult.Remove(() =>
        {
            bEnd = true;
        });

        while(bEnd == false)
        {
            yield return null;
        }

        uiResult = null;
        // Each reward panel's callback clears uiRewardCha, which releases the wait below: with two
        // rewards, reward 0's panel must close before reward 1's appears.
        for (int i = 0; i < giveRewardInfoAction.PCRewardList.Count; i++)
        {
            uiRewardCha = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_RewardCha")).GetComponent<Panel_RewardCha>();
            uiRewardCha.GetPc(giveRewardInfoAction.PCRewardList[i]);
            uiRewardCha.SetCallBack(() =>
            {
                uiRewardCha = null;
            });

            while(uiRewardCha != null)
            {
                yield return null;
            }
        }
        if(eventEnd != null)
        {
            eventEnd();
            eventEnd = null;
        }
    }

    /// <summary>
    /// Builds the opening turn bar one entry every 0.2 s after the current frame ends, then after
    /// 0.15 s asks for a final layout and plays the round intro, whose callback starts AP effects
    /// or sends the auto request.
    /// </summary>
    IEnumerator funcReadyToGame(EventSystem.Msg.ReadyToGame ReadyToGame)
    {
        #region SETTING
        yield return new WaitForEndOfFrame();
        MonoSingleton<BattleManager>.Instance.AllCharacterNonSelect();

        bool line1Set = false;
        bool line2Set = false;

        foreach (LO_ClientNetwork.TurnInfo turnInfo in ReadyToGame.turnInfo)
        {
            UIBattleCreature uiBattle = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBattleCreature", _tbWrapper.transform).GetComponent<UIBattleCreature>();
            uiBattle.InitBattleCreature();
            Creature creature = MonoSingleton<BattleManager>.Instance.GetCreature(turnInfo.Aid);

            if (turnInfo.IsReserveSkill == 1)
            {
                uiBattle.SetDelaySkillIcon(turnInfo.ReserveSkillKeyString);
                uiBattle.ActiveDelayButton();

                UIBattleCreature[] uiDelays = _tableDelaySkill.GetComponentsInChildren<UIBattleCreature>();
                for (int i = 0; i < uiDelays.Length; i++)
                {
                    if (uiDelays[i].GetCreature() == creature)
                    {
                        uiBattle.MultiTarget = uiDelays[i].MultiTarget;
                    }
                }
            }

            uiBattle.SetBattleCreature(creature, turnInfo.ReserveRound == MonoSingleton<BattleManager>.Instance.Round ? true : false);
            uiBattle.TurnValue = turnInfo.TurnPos;
            uiBattle.ReserveRound = turnInfo.ReserveRound;
            // Each entry starts at x = -2000 until the table's reposition assigns its slot.
            float x = -2000f;
            uiBattle.transform.localPosition = new Vector3(x, 0f);

            uiBattle.Order = (byte)1;
            _listRound.Add(uiBattle);
            resetLine(ref line1Set, ref line2Set, turnInfo, uiBattle);

            _tbWrapper.repositionNow = true;

            yield return new WaitForSeconds(0.2f);
        }

        #endregion SETTING

        yield return new WaitForSeconds(0.15f);
        _tbWrapper.repositionNow = true;

        MonoSingleton<BattleManager>.Instance.selectEvent = SetPlayButtonCheck;

        RoundEffect(() =>
        {
            if (GameOption.BattleAuto)
            {
                LO_ClientNetwork.C2S_SET_AUTO setAutoReq = new LO_ClientNetwork.C2S_SET_AUTO();
                setAutoReq.AutoStratus = GameOption.BattleAuto ? (byte)1 : (byte)0;
                SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SET_AUTO, setAutoReq);
            }
            else
            {
                // During a tutorial guide round start the callback returns before spawning AP
                // effects, so coTurnApEffectEndCheck is not started on this path and _roundEffect
                // stays false.
                if (SingleTon<TutorialManager>.Instance.IsGuideRoundStart())
                    return;

                foreach (TurnInfo ti in _listViewTurnInfo)
                {
                    UICreatureTurnApEffect ap = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UICreatureTurnApEffect", UIRoot.list[0].transform).GetComponent<UICreatureTurnApEffect>();
                    ap.SetTurnApEffect(ti.PreTurnPos,ti.TurnPos, MonoSingleton<BattleManager>.Instance.GetCreature(ti.Aid));
                    _listTurnApEffect.Add(ap);
                }
                StartCoroutine(coTurnApEffectEndCheck());
            }
        });
    }

    /// <summary>
    /// Runs after each round intro: disables the bottom buttons, plays the AP effects, flies each
    /// one to its creature's bar entry, then reopens selection by choosing the default character
    /// and showing skill icons, skill tweens and delay buttons.
    /// </summary>
    IEnumerator coTurnApEffectEndCheck()
    {
        foreach (UIExtendButton button in bottomSkill)
        {
            button.triggerType = UIExtendButton.Trigger.OnClick;
            button.isEnabled = false;
        }

        for (int i = 0; i < _listTurnApEffect.Count; ++i)
        { // 이펙트가 켜진 것들만
            if (_listTurnApEffect[i].gameObject.activeSelf)
            {
                _listTurnApEffect[i].InitTurnApEffect();
            }
        }

        float checkInterval = 0f;
        while (true)
        {
            // Waits until every effect reports End, for at most 10 seconds of frame time, so a
            // stuck effect cannot hold the round forever.
            UICreatureTurnApEffect result = _listTurnApEffect.Find(l => l.End == false);
            if (result == null)
            {
                break;
            }
            //End Check
            checkInterval += Time.deltaTime;
            if (checkInterval > 10f)
            {
                break;
            }
            yield return null;
        }

        // Higher current AP flies first; each effect shrinks and moves over 0.25 s, staggered by i
        // times TurnApEffectDelay, e.g. with a delay of 0.1 the third effect starts after 0.2 s.
        _listTurnApEffect.Sort(SortRoundValue);
        for (int i = 0; i < _listTurnApEffect.Count; ++i)
        {
            UICreatureTurnApEffect _TurnApEffect = _listTurnApEffect[i];

            List<UIBattleCreature> listBattleCreature = MonoSingleton<BattleManager>.Instance.PanelStageBattle.GetCurrentRoundCreature(_listTurnApEffect[i].creature);

            LeanTween.scale(_TurnApEffect.gameObject, Vector3.zero, 0.25f).delay = i * MonoSingleton<BattleManager>.Instance.TurnApEffectDelay;
            if (listBattleCreature.Count > 0)
            {
                LTDescr lt = LeanTween.move(_TurnApEffect.gameObject, listBattleCreature[0].transform.position, 0.25f);
                lt.delay = i * MonoSingleton<BattleManager>.Instance.TurnApEffectDelay;
                lt.onComplete = () =>
                {
                    if (listBattleCreature[0] != null)
                        listBattleCreature[0].TurnEffectShow(true);
                    _TurnApEffect.MoveEnd = true;
                };
            }
            else
            {
                // An effect whose creature has no current-round entry counts as arrived at once.
                _TurnApEffect.MoveEnd = true;
            }
        }

        checkInterval = 0f;
        while (true)
        {
            UICreatureTurnApEffect result = _listTurnApEffect.Find(l => l.MoveEnd == false);
            if (result == null)
            {
                // Once all effects arrived they go back to the pool; the emptied list is what
                // coBottomSkillActive and coAutoTurnFinish wait for.
                _listTurnApEffect.ForEach((UICreatureTurnApEffect l) =>
                {
                    MonoSingleton<ObjectPoolsUI>.Instance.Despawn(l.transform);
                });
                _listTurnApEffect.Clear();
                
                break;
            }
            yield return null;
        }

        _roundEffect = true;

        // Creature info stays visible only for the selected character.
        List<Creature> creatureList = MonoSingleton<BattleManager>.Instance.ListCreature;
        foreach(Creature b in creatureList)
        {
            if(b != MonoSingleton<BattleManager>.Instance.SelectCharacter)
                EventSystem.Handler.Broadcast(new EventSystem.Msg.HideCreatureInfo(b));
        }

        DefaultSetCreature();
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter));
        SetOnCurrentActive();

        for (int i = 0; i < _tweenSkill.Length; ++i)
        {
            _tweenSkill[i].PlayForward();
            _tweenSkill[i].ResetToBeginning();
        }

        UIBattleCreature[] uiDelays = _tableDelaySkill.transform.GetComponentsInChildren<UIBattleCreature>();
        for (int i = 0; i < uiDelays.Length; i++)
        {
            uiDelays[i].ActiveDelayButton();
        }
    }

    /// <summary>
    /// Shows the skill icon bubble and enables selection for each current-round character entry
    /// that is not a delay actor.
    /// </summary>
    void SetOnCurrentActive()
    {
        foreach (UIBattleCreature creature in _listRound)
        {
            if (creature.ReserveRound == MonoSingleton<BattleManager>.Instance.Round && creature.GetCretureType() == GlobalDefines.eCreatureType.CHARACTER && !creature.IsDelayActor)
            {
                creature.ShowSkillIcon(0);
                MonoSingleton<BattleManager>.Instance.SetCharacterSelectPossible(creature.GetCreature() as Character);
            }
        }
    }

    /// <summary>
    /// Places the round dividers while the bar is built: the first entry reserved for Round + 1
    /// pulls divider 1-2 to just ahead of it (an entry at sibling index 4 puts the divider at 3),
    /// and the first entry for Round + 2 does the same for divider 2-3. Until its entry appears
    /// each divider is kept last.
    /// </summary>
    void resetLine( ref bool line1Set , ref bool line2Set ,LO_ClientNetwork.TurnInfo turnInfo, UIBattleCreature uiBattle )
    {
        if (turnInfo.ReserveRound == MonoSingleton<BattleManager>.Instance.Round + 1 && !line1Set)
        {
            int targetIndex = uiBattle.transform.GetSiblingIndex();
            _transLineRound1_2.transform.SetSiblingIndex(targetIndex - 1);
            line1Set = true;
        }
        else
        {
            if (line1Set == false)
                _transLineRound1_2.transform.SetAsLastSibling();
        }

        if (turnInfo.ReserveRound == MonoSingleton<BattleManager>.Instance.Round + 2 && !line2Set)
        {
            int targetIndex = uiBattle.transform.GetSiblingIndex();
            _transLineRound2_3.transform.SetSiblingIndex(targetIndex - 1);
            line2Set = true;
        }
        else
        {
            if (line2Set == false)
                _transLineRound2_3.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Plays the round start animation; when it ends, the optional callback runs once and then the
    /// round FSM moves to ReadyToGame.
    /// </summary>
    public void RoundEffect(Action eventEnd = null)
    {
        _roundEffect = false;
        MonoSingleton<StageMapData>.Instance.HideMovePos();
        MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();

        SetRoundText(MonoSingleton<BattleManager>.Instance.Round);
        UIRoundStart urs = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIRoundStart", transform).GetComponent<UIRoundStart>();
        urs.SetEventEnd(MonoSingleton<BattleManager>.Instance.Round, () =>
        {
            if (eventEnd != null)
            {
                eventEnd();
                eventEnd = null;
            }

            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.ReadyToGame);
            
        });
    }

    /// <summary>
    /// Turn order comparer for transforms: higher TurnValue first; on a tie a lower CreatureType
    /// first when both have creatures; then higher TurnSpeed, then lower Cell, then lower LineSpot.
    /// For example values 120 and 100 put the 120 entry first, and a tie between types 0 and 1 puts
    /// type 0 first.
    /// </summary>
    public int SortRoundValue(Transform a, Transform b)
    {
        UIBattleCreature _sortA = a.GetComponent<UIBattleCreature>();
        UIBattleCreature _sortB = b.GetComponent<UIBattleCreature>();

        if (_sortA.TurnValue > _sortB.TurnValue)
            return -1;
        else if (_sortA.TurnValue < _sortB.TurnValue)
            return 1;
        else
        {
            if (_sortA.GetCreature() != null && _sortB.GetCreature() != null)
            {
                if (_sortA.GetCreature().CreatureType > _sortB.GetCreature().CreatureType)
                    return 1;
                else if (_sortA.GetCreature().CreatureType < _sortB.GetCreature().CreatureType)
                    return -1;
            }
        }
        if (_sortA.TurnSpeed() > _sortB.TurnSpeed())
            return -1;
        else if (_sortA.TurnSpeed() < _sortB.TurnSpeed())
            return 1;
        else
        {
            if (_sortA.GetCreature().Cell > _sortB.GetCreature().Cell)
                return 1;
            else if (_sortA.GetCreature().Cell < _sortB.GetCreature().Cell)
                return -1;
            else
            {
                    if (_sortA.GetCreature().LineSpot > _sortB.GetCreature().LineSpot)
                        return 1;
                    else if (_sortA.GetCreature().LineSpot < _sortB.GetCreature().LineSpot)
                        return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same ordering as the transform overload, used by the _listRound sorts and to find the extra
    /// entry's slot in OnBtnSkillConfirm.
    /// </summary>
    public int SortRoundValue(UIBattleCreature A, UIBattleCreature B)
    {
        if (A.TurnValue > B.TurnValue)
            return -1;
        else if (A.TurnValue < B.TurnValue)
            return 1;
        else
        {
            if (A.GetCreature() != null && B.GetCreature() != null)
            {
                if (A.GetCreature().CreatureType > B.GetCreature().CreatureType)
                    return 1;
                else if (A.GetCreature().CreatureType < B.GetCreature().CreatureType)
                    return -1;
            }
        }
        if (A.TurnSpeed() > B.TurnSpeed())
            return -1;
        else if (A.TurnSpeed() < B.TurnSpeed())
            return 1;
        else
        {
            if (A.GetCreature().Cell > B.GetCreature().Cell)
                return 1;
            else if (A.GetCreature().Cell < B.GetCreature().Cell)
                return -1;
            else
            {
                if (A.GetCreature().LineSpot > B.GetCreature().LineSpot)
                    return 1;
                else if (A.GetCreature().LineSpot < B.GetCreature().LineSpot)
                    return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Same ordering for AP effects, keyed on currentTurnAp and the effect's creature instead of
    /// the bar entry's values.
    /// </summary>
    public int SortRoundValue(UICreatureTurnApEffect A, UICreatureTurnApEffect B)
    {
        if (A.currentTurnAp > B.currentTurnAp)
            return -1;
        else if (A.currentTurnAp < B.currentTurnAp)
            return 1;
        else
        {
            if (A.creature != null && B.creature != null)
            {
                if (A.creature.CreatureType > B.creature.CreatureType)
                    return 1;
                else if (A.creature.CreatureType < B.creature.CreatureType)
                    return -1;
            }
        }
        if (A.creature.TurnSpeed() > B.creature.TurnSpeed())
            return -1;
        else if (A.creature.TurnSpeed() < B.creature.TurnSpeed())
            return 1;
        else
        {
            if (A.creature.Cell > B.creature.Cell)
                return 1;
            else if (A.creature.Cell < B.creature.Cell)
                return -1;
            else
            {
                if (A.creature.LineSpot > B.creature.LineSpot)
                    return 1;
                else if (A.creature.LineSpot < B.creature.LineSpot)
                    return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Springs the turn bar so the selected entry, or the first entry when nothing is selected,
    /// lies within the panel. The offset is zeroed on axes the scroll view cannot move and rounded
    /// to whole units, then applied with spring strength 8. The fallback needs at least one entry
    /// in _listRound.
    /// </summary>
    void ResetScrollView()
    {
        UIPanel panel = _ScrollView.panel;
        UIScrollView thisScr = _ScrollView;

        Bounds bounds;
        if (_CurrentSelectUI != null && _CurrentCreature != null)
            bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, _CurrentSelectUI.transform);
        else
            bounds = NGUIMath.CalculateRelativeWidgetBounds(panel.transform, _listRound[0].transform);

        Vector3 constraint = panel.CalculateConstrainOffset(bounds.min, bounds.max);

        if (!thisScr.canMoveHorizontally) constraint.x = 0f;
        if (!thisScr.canMoveVertically) constraint.y = 0f;

        Vector3 scrPos = _ScrollView.transform.localPosition + constraint;
        scrPos.x = Mathf.Round(scrPos.x);
        scrPos.y = Mathf.Round(scrPos.y);

        SpringPanel.Begin(panel.gameObject, scrPos, 8);
    }

    /// <summary>
    /// Checks once per frame, from the frame after the log opens, and closes it when a touch is
    /// active and the selected UI object is not the drag handle, the log button or an object
    /// carrying CheckUtil.
    /// </summary>
    IEnumerator CloseIfUnselected()
    {
        while (true)
        {
            yield return null;
            bool push = Input.GetMouseButtonDown(0);
            push = !(Input.touchCount == 0);
            if (push && UICamera.selectedObject != null && UICamera.selectedObject != _logDrag && UICamera.selectedObject != _goBtnBattleLog && (bool)UICamera.selectedObject.GetComponent<CheckUtil>() == false)
            {
                _goBattleLog.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Waits until no AP effect remains, then enables the bottom buttons and fills them for the
    /// selected creature. Costs show as "-" plus NeedActionPoint (40 shows "-40") and a distance of
    /// 0 shows "-". A skill seal disables both skill buttons; otherwise skill 1 is highlighted and
    /// preselected. A snare disables move.
    /// </summary>
    IEnumerator coBottomSkillActive()
    {
        foreach (UIExtendButton button in bottomSkill)
        {
            button.triggerType = UIExtendButton.Trigger.OnClick;
            button.isEnabled = false;
        }

        while (_listTurnApEffect.Count > 0)
            yield return null;

        foreach (UIExtendButton button in bottomSkill)
            button.isEnabled = true;

        if (_CurrentCreature != null && _CurrentSelectUI != null)
        {
            Table_SkillLevel targetGridTable = SingleTon<DataManager>.Instance.GetTableSkillLevel(_CurrentCreature.TableSkill[0].Key, _CurrentCreature.PC.HaveSkillList[0].SkillLevel);
            Table_SkillLevel targetGridTable1 = SingleTon<DataManager>.Instance.GetTableSkillLevel(_CurrentCreature.TableSkill[1].Key, _CurrentCreature.PC.HaveSkillList[1].SkillLevel);
            _lblSkill1Ap.text = "-" + targetGridTable.NeedActionPoint.ToString();
            _lblSkill2Ap.text = "-" + targetGridTable1.NeedActionPoint.ToString();
            _lblSkill1Dst.text = (targetGridTable.Distance == 0) ? "-" : targetGridTable.Distance.ToString();
            _lblSkill2Dst.text = (targetGridTable1.Distance == 0) ? "-" : targetGridTable1.Distance.ToString();
            _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(_CurrentCreature.TableSkill[0].SkillIconIDCircle);
            _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(_CurrentCreature.TableSkill[1].SkillIconIDCircle);

            if (_CurrentCreature.TableWaitSkill != null)
                _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(_CurrentCreature.TableWaitSkill.SkillIconIDCircle);
            else
                _texWait.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture("SkillIconCircle_Wait");

            if (_CurrentCreature.GetUICreatureInfo() != null)
            {
                if (_CurrentCreature.GetUICreatureInfo().IsBuffeffectType(BUFFEFFECT_TYPE.STAGE_SEAL_SKILL))
                {
                    _btnSkill1.triggerType = UIExtendButton.Trigger.OnClickEnabled;
                    _btnSkill1.isEnabled = false;
                    _btnSkill2.triggerType = UIExtendButton.Trigger.OnClickEnabled;
                    _btnSkill2.isEnabled = false;
                }
                else
                {
                    if(SingleTon<TutorialManager>.Instance.IsTutorial())
                    {
                        SingleTon<TutorialManager>.Instance.SetDisableBattleBtn(_btnMove, _lblBtnT);
                        SingleTon<TutorialManager>.Instance.SetDisableBattleBtn(_btnStand, _lblBtnT);
                    }

                    OnBtnHighlightSkill(_gobtnHighlightSkill[0]);
                    OnBtnSkill1(true);
                }
                
                if(_CurrentCreature.GetUICreatureInfo().IsBuffeffectType(BUFFEFFECT_TYPE.STAGE_SNARE))
                {
                    _btnMove.triggerType = UIExtendButton.Trigger.OnClickEnabled;
                    _btnMove.isEnabled = false;
                }
            }
        }
    }

    /// <summary>
    /// Used when BattleConfirm is on: waits until the AP effects have finished, then commits the
    /// turn through SetPlay.
    /// </summary>
    IEnumerator coAutoTurnFinish()
    {
        while (_listTurnApEffect.Count > 0)
        {
            yield return null;
        }

        SetPlay();
    }

    /// <summary>
    /// Only summon skills with attack rate "0" are capped: summons with the same key already on the
    /// field plus my line cells holding the same summon table object must stay below
    /// SummonOverlapCnt. With a cap of 2, one summon on the field and one pending, 2 reaches the
    /// cap and the skill is refused with message "407".
    /// </summary>
    bool IsSummonCreate(Table_SkillLevel tSkillLevel)
    {
        if( tSkillLevel.IsSummonSkill == 1 && tSkillLevel.SkillAttackRate == "0" )
        {
            List<LineData> lineData = MonoSingleton<StageMapData>.Instance.MyLineData;
            Table_Summon tSummon = SingleTon<DataManager>.Instance.GetTableSummon(tSkillLevel.SummonKeyString);
            if(tSummon.SummonOverlapCnt <= (MonoSingleton<BattleManager>.Instance.GetCreatureSameIndex(tSkillLevel.SummonKeyString) +
                            lineData.FindAll(l => (object)l.CreateSummon == (object)tSummon).Count))
            {
                MonoSingleton<BattleManager>.Instance.AllMonsertNonSelect();
                _lblCenterDesc.gameObject.SetActive(true);
                _lblCenterDesc.text = Localization.Get("407");
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Spawns the next name from allList at the battle camera position, wrapping around: with 3
    /// names and iedx 3, the modulo picks index 0.
    /// </summary>
    public void OnBtnTest2d()
    {
        iedx %= allList.Count;
        string name = allList[iedx];
        GameObject poop = GameObject.Instantiate<GameObject>(SingleTon<ResourceManager>.Instance.LoadNovelActor(name));
        poop.transform.position = MonoSingleton<BattleCamera>.Instance.transform.position;
        iedx++;
    }



    /// <summary>
    /// Opens the settings panel; ignored during tutorials.
    /// </summary>
    public void OnBtnOption()
    {
        if (SingleTon<TutorialManager>.Instance.IsTutorial())
            return;

        Panel_Setting uiSetting = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Setting")).GetComponent<Panel_Setting>();
    }

    /// <summary>
    /// Shows mission info for the current stage: missing mission tables give empty strings, and
    /// clear flags stay 0 unless saved clear info supplies them in mission order.
    /// </summary>
    public void OnBtnMissionInfo()
    {
        if (SingleTon<TutorialManager>.Instance.IsTutorial())
            return;

        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            Table_MapStage tMapStage = SingleTon<GameManager>.Instance.MapStage;
            UIMissionInfo uiMissionInfo = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMissionInfo")).GetComponent<UIMissionInfo>();

            Table_MissionObject tMission1 = SingleTon<DataManager>.Instance.GetTableMission(tMapStage.StageMission1);
            Table_MissionObject tMission2 = SingleTon<DataManager>.Instance.GetTableMission(tMapStage.StageMission2);
            Table_MissionObject tMission3 = SingleTon<DataManager>.Instance.GetTableMission(tMapStage.StageMission3);
            Table_MissionObject tMission4 = SingleTon<DataManager>.Instance.GetTableMission(tMapStage.StageMission4);
            string Misson1String = string.Empty;
            string Misson2String = string.Empty;
            string Misson3String = string.Empty;
            string Misson4String = string.Empty;
            if (tMission1 != null) Misson1String = tMission1.Mission_ObjectString;
            if (tMission2 != null) Misson2String = tMission2.Mission_ObjectString;
            if (tMission3 != null) Misson3String = tMission3.Mission_ObjectString;
            if (tMission4 != null) Misson4String = tMission4.Mission_ObjectString;

            byte[] StageMissionClear = new byte[4];
            LO_ClientNetwork.StageClearInfo stageClearInfo = SingleTon<DataManager>.Instance.GetStageClearInfo(SingleTon<GameManager>.Instance.MapStage.Key);
            if (stageClearInfo != null)
            {
                for (int i = 0; i < stageClearInfo.MissionInfoList.Count; ++i)
                {
                    StageMissionClear[i] = stageClearInfo.MissionInfoList[i].SuccessYN;
                }
            }

            uiMissionInfo.SetMissionInfoWinCondition(new string[] { tMapStage.VictoryDesc1, tMapStage.VictoryDesc2, tMapStage.VictoryDesc3 }).SetMissionInfolostCondition(
                new string[] { tMapStage.DefeatDesc1, tMapStage.DefeatDesc2, tMapStage.DefeatDesc3 }).SetMissionInfoClearCondition(StageMissionClear, 
                new string[] { Misson1String, Misson2String, Misson3String, Misson4String});
        }

    }

    /// <summary>
    /// Announces that enemy creature info should be hidden.
    /// </summary>
    public void OnBtnEnemyGuiHide()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.EnemyCreatureInfoShow(false));
    }

    /// <summary>
    /// The touch blocker is active exactly while a tutorial is running.
    /// </summary>
    void TutorialSetting()
    {
        if (_goTutorialTouchDisable != null)
            _goTutorialTouchDisable.SetActive(SingleTon<TutorialManager>.Instance.IsTutorial());
    }
}
