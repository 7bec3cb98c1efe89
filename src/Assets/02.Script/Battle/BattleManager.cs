/*
 * Runs one client-side battle: it registers handlers for server battle packets and event-system
 * messages, preloads stage, creature and effect assets, spawns characters, wave monsters and
 * summons into one shared creature list, and turns damage and buff results into hit effects, buff
 * icons and log text. Awake builds the spot-level state machine and helper components and starts
 * packet listening. StartBattle must run before coStartPreload, because preloading and character
 * generation read the PC enter list and wave queue it fills. Round flow is driven by packets and
 * messages that switch BattleRoundManager's state machine. A 15-second Invoke timer sends
 * connection checks while the server keeps sending them.
 */
using GlobalDefines;
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using AssetBundles;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;

/// <summary>
/// Singleton battle controller; as an EventSystem listener it receives, through OnEvent, the
/// message types registered in Awake.
/// </summary>
public class BattleManager : MonoSingleton<BattleManager>, EventSystem.Listener
{
    //battle대신 쓸 change state에서 change될 fsm
    [SerializeField]
    private GameObject _mainRootNgui;
    /// <summary>
    /// Spot-level state machine; Awake clears it and registers every state, each built on this
    /// gameObject.
    /// </summary>
    private FSMSystem<eBATTLESPOTSTATE> _fsm = new FSMSystem<eBATTLESPOTSTATE>();
    /// <summary>
    /// BattleRoundManager, BattleRoundEndChecker and ProjectileManager are added as components in
    /// Awake, so they are null until Awake has run.
    /// </summary>
    private BattleRoundManager _roundManager;
    private BattleRoundEndChecker _roundEndChecker;
    private ProjectileManager _projecttileManager;
    [SerializeField]
    private float _pullBackPCSpeed = GlobalDefines.Const.SPOT_MOVE_SPEED;
    [SerializeField]
    private float _pullBackTime = 2f;
    [Tooltip("처음 속도")]
    [SerializeField]
    private float _startMoveSpeed = 10f;
    public float PullBackSpeed { get => _pullBackPCSpeed; }
    public float PullBackTime { get => _pullBackTime; }
    public float StartMoveSpeed { get => _startMoveSpeed; }

    [Tooltip("wave 이동 속도")]
    [SerializeField]
    private float _ChrWaveMoveSpeed = 10f;
    [Tooltip("턴 이펙트가 해당 크리처 이동할때 턴 이펙틀 마다의 딜레이")]
    [SerializeField]
    private float _TurnApEffectDelay = 0.3f;

    public float ChrWaveMoveSpeed { get => _ChrWaveMoveSpeed;}
    public float TurnApEffectDelay { get => _TurnApEffectDelay;}

    /// <summary>
    /// Cleared in Awake and again on every skill-select turn; while false, BuffApply logs buffs but
    /// spawns no buff icon and skips transformations.
    /// </summary>
    public bool IsBattle { get; set; } = false;

    public eBATTLESPOTSTATE CurrentStateID { get => _fsm.GetCurrentStateID(); }
    public FSMSystem<eBATTLESPOTSTATE> Fsm { get => _fsm; }

    /// <summary>
    /// Live creature list; every aid lookup searches it linearly. GenerateMonster,
    /// GenerateAllCharacter and GenerateSummon add entries, RemoveCreature removes them, and
    /// PlayGame re-sorts it.
    /// </summary>
    private List<Creature> _listCreature = new List<Creature>();
    public List<Creature> ListCreature { get => _listCreature;}
    private List<Creature> _listPcSequence = new List<Creature>();
    public List<Creature> ListPcSequence { get => _listPcSequence; }

    /// <summary>
    /// Starts at 1 and is overwritten with the server's CurrentRound on each skill-select turn.
    /// </summary>
    private int _Round = 1;
    public int Round { 
        get => _Round; 
        set => _Round = value;
    }

    /// <summary>
    /// Increased by one per skill-select turn packet, so it counts those turns across all waves.
    /// </summary>
    public int TotalRound { get; set; }

    /// <summary>
    /// Filled by PlayGame in the order given and emptied by EndRound; PlayGame appends without
    /// clearing it first.
    /// </summary>
    public Queue<UIBattleCreature> actionQueue = new Queue<UIBattleCreature>();
    public BattleRoundManager RoundManager { get => _roundManager; }
    public ProjectileManager ProjecTileManager { get => _projecttileManager; }
    private Character _selectCharacter;

    /// <summary>
    /// Every assignment, null included, fires selectEvent; a non-null character also has
    /// SelectAction reset to false before the event runs.
    /// </summary>
    public Character SelectCharacter
    {
        get => _selectCharacter;
        set
        {
            _selectCharacter = value;
            if(_selectCharacter)
            {
                _selectCharacter.SelectAction = false;
            }
            if(selectEvent != null)
            {
                selectEvent();
            }
                    
        }
    }
    private Character _selectChangeCharacter;
    public Character SelectChangeCharacter
    {
        get => _selectChangeCharacter;
        set
        {
            _selectChangeCharacter = value;
        }
    }
    private UIBattleCreature _selectUICreature;
    public UIBattleCreature SelectUICreature
    {
        get => _selectUICreature;
        set
        {
            _selectUICreature = value;
        }
    }
    /// <summary>
    /// Fired from the SelectCharacter setter after the new value is stored.
    /// </summary>
    public System.Action selectEvent;
    private List<LineData> _GridTarget = new List<LineData>();
    public List<LineData> GridTarget => _GridTarget;
    private GameObject _BattleObj;
    public GameObject BattleObj
    {
        get => _BattleObj;
        set
        {
            _BattleObj = value;
        }
    }

    /// <summary>
    /// Reset to false in Awake; TestBattle returns false whatever this field holds.
    /// </summary>
    [SerializeField]
    bool testBattle = false;
    public Creature testTarget;
    [SerializeField]
    bool formation = false;

    [SerializeField]
    bool isTimeScale = false;


    public bool IsTimeScale { get => isTimeScale;}
    public bool TestBattle { get => false; }
    public bool Formation { get => formation; }

    /// <summary>
    /// One entry per wave, each a list of mob group keys. StartBattle fills it, GenerateMonster
    /// dequeues from it and GetCurrentMonsterEnterInfo peeks at it.
    /// </summary>
    Queue<List<string>> _waveMobGroup = new Queue<List<string>>();
    public Queue<List<string>> WaveMobGroup { get => _waveMobGroup; }
    /// <summary>
    /// Set to the wave queue length in StartBattle; this is the divisor in GetDailyAchievementRate.
    /// </summary>
    int _maxWaveCount = 0;
    public int MaxWaveCount { get => _maxWaveCount; set => _maxWaveCount = value; }
    /// <summary>
    /// Set to zero in StartBattle and raised by one per CHANGE_WAVE_BEGIN packet.
    /// </summary>
    int _clearWaveCount = 0;
    /// <summary>
    /// Raised by one per GenerateMonster call, so it holds 1 during the first wave.
    /// </summary>
    int _currentWave = 0;
    public int CurrentWaveNumber { get => _currentWave; }
    List<MonsterEnterInfo> _monsterEnterInfo;
    /// <summary>
    /// PC info keyed by actor id; GenerateAllCharacter(int) adds each aid once, and HP packets
    /// update only the aids present here.
    /// </summary>
    Dictionary<ulong, ClientPcInfo> _dicPcEnterInfo = new Dictionary<ulong, ClientPcInfo>();
    List<PCEnterInfo> _pcEnterInfo;
    private Panel_ProgressLoading _progressLoading;
    private AsyncOperation unloadScene;
    /// <summary>
    /// Buff icons shown now; the number held for one creature sets the display delay of its next
    /// icon, and RemoveUIBuff messages take entries out.
    /// </summary>
    public List<UIBuffEffect> _applyUIBuff = new List<UIBuffEffect>();
    internal int GameSpeed { get ;  set ; }
    /// <summary>
    /// Replaced by each ENTER_SUMMONINFO packet and set to null by GenerateSummon once it has
    /// spawned the summons.
    /// </summary>
    public List<SummonEnterInfo> SummonEnterInfoList = new List<SummonEnterInfo>();

    /// <summary>
    /// Copied from the current map stage in Awake when one is loaded; otherwise it keeps its
    /// default of zero.
    /// </summary>
    public int SquadShiftLimit
    {
        get;
        set;
    }
    // 카운트를 리스트에 모두 셋팅한다 
    public List<S2C_CURRENT_FAVORPOINT> FavorPoint = new List<S2C_CURRENT_FAVORPOINT>();
    /// <summary>
    /// Pending HP results, at most one per Trid, because AddTargetResult replaces any entry with
    /// the same Trid.
    /// </summary>
    public List<S2C_HP> TargetResult { get ; set ; }
    /// <summary>
    /// Replaced by the turn list of every START_NEW_TURN packet; TurnInfoCheck removes creatures
    /// that are missing from it.
    /// </summary>
    public List<TurnInfo> TurnInfo = new List<TurnInfo>();
    public bool Waveing { get; internal set; }
    public List<LineData> SkillSelectEnmey { get ; set ; }
    /// <summary>
    /// Buffs held back until SpwanBuffect or one of the Animator spawn methods applies them by
    /// target or caster id.
    /// </summary>
    public List<S2C_APPLY_BUFF> ApplyBuff { get; set; }
    /// <summary>
    /// Every accepted buff, used for per-creature and per-caster lookups and removed by BuffID on
    /// REMOVE_BUFF.
    /// </summary>
    public List<S2C_APPLY_BUFF> BattleApplyBuff { get; set; }
    /// <summary>
    /// Buffs whose display waits until RemoveTargetResult handles a matching HP result.
    /// </summary>
    public List<S2C_APPLY_BUFF> ApplyBuffPassive { get; set; }

    /// <summary>
    /// Base multiplier for Time.timeScale when a touch ends in Update.
    /// </summary>
    public float DefalutTimeScale = 1f;
    /// <summary>
    /// Coroutine handles of the preload jobs that coStartPreload waits on.
    /// </summary>
    List<Coroutine> _listPreload = new List<Coroutine>();
    /// <summary>
    /// The creature whose summon direction is under way; set by the summon packet handler and read
    /// by coSummonDirect once the camera stops.
    /// </summary>
    public Creature ActionDirectingFinishCreature { get; set; }
    public ulong ActionDirectingFinishCreatureAid { get; set; }

    public Panel_StageBattle PanelStageBattle { get; set; }

    private void Awake()
    {
        testBattle = false;
        IsBattle = false;
        GameSpeed = 0;
        TargetResult = new List<S2C_HP>();
        // Clearing first keeps the seven states from being registered twice on one state machine.
        _fsm.RemoveAllState();

        _fsm.AddState<StageBattleSpot_BattleStart>(gameObject, eBATTLESPOTSTATE.STATEBATTLESTART);
        _fsm.AddState<StageBattleSpot_ReadyToPlay>(gameObject,eBATTLESPOTSTATE.STATEREADYTOPLAY);
        _fsm.AddState<StageBattleSpot_Move>(gameObject, eBATTLESPOTSTATE.STATEMOVE);
        _fsm.AddState<StageBattleSpot_Stop>(gameObject, eBATTLESPOTSTATE.STATESTOP);
        _fsm.AddState<StageBattleSpot_Play>(gameObject, eBATTLESPOTSTATE.STATEPLAY);
        _fsm.AddState<StageBattleSpot_PullBack>(gameObject, eBATTLESPOTSTATE.STATEPULLBACK);
        _fsm.AddState<StageBattleSpot_ChangeSquad>(gameObject, eBATTLESPOTSTATE.STATESQUADCHANGE);
      

        // These are added at run time, so the scene prefab does not need to carry them.
        _roundManager = gameObject.AddComponent<BattleRoundManager>();
        _roundEndChecker = gameObject.AddComponent<BattleRoundEndChecker>();
        _projecttileManager = gameObject.AddComponent<ProjectileManager>();

        // Both pools are parented under this transform before Start preloads UI objects into them.
        MonoSingleton<ObjectPools>.Instance.Init(transform);
        MonoSingleton<ObjectPoolsUI>.Instance.Init(transform);

        // START_NEW_TURN is not among these; it is registered only when a ReadyToGame message
        // arrives.
        EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileMissCheck);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RemoveUIBuff);
        EventSystem.Handler.RegListner(this, EventSystem.eType.GameMainUIShow);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ReadyToGame);

        // Packet handlers are tied to this listener, and OnDestroy removes them all with
        // StopListening.
        EventManager.BattleStartListening(this, (int)PacketIdDefine.PC_LEVEL, HanderPacketPcLevelNotiy);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.ACTOR_HP, HandlerPacketHP);

        EventManager.BattleStartListening(this, (int)PacketIdDefine.ACTOR_APPLY_BUFF, HandlerPacketApplyBuff);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.ACTOR_REMOVE_BUFF, HandlerPacketRemoveBuff);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.SKILL_LEVELUP, HandlerPakcetSkillLevelUP);

        EventManager.BattleStartListening(this, (int)PacketIdDefine.CHANGE_GRIDPOS, HandlerPakcetChangeGridPos);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.CHANGE_SQUAD, HandlerPakcetChangeSquad);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.ENTER_SUMMONINFO, HandlerPakcetEnterSummonInfo);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.REMOVE_SUMMON, HandlerPakcetRemoveSummon);

        EventManager.BattleStartListening(this, (int)PacketIdDefine.CHANGE_ROUND, HandlerPacketChangeRound);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.CURRENT_FAVORPOINT, HandlerPacketCurrentFavorPoint);

        EventManager.BattleStartListening(this, (int)PacketIdDefine.SYNC_ACTORINFO_NTF, HandlerPakcetActorInfoNtf);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.CHECK_CONNECTION, HandlerPakcetcheckConnection);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.CHANGE_WAVE_BEGIN, HandlerPacketChangeWaveBegin);
        EventManager.BattleStartListening(this, (int)PacketIdDefine.SYNC_END_NTF, HandlerPakcetSyncEndNtf);

        // Created here rather than at their declaration, so the buff lists are empty whenever the
        // manager wakes.
        ApplyBuff = new List<S2C_APPLY_BUFF>();
        ApplyBuffPassive = new List<S2C_APPLY_BUFF>();
        BattleApplyBuff = new List<S2C_APPLY_BUFF>();
        // Replaces the zero set at the top of Awake with the player's chosen battle speed.
        GameSpeed = GameOption.BattleSpeed;

        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            SquadShiftLimit = SingleTon<GameManager>.Instance.MapStage.SquadShiftLimit;
        }

        // The battle starts on the currently selected squad, and the logout-sent flag is cleared
        // so the connection check can run again.
        SingleTon<GameManager>.Instance.CurrentBattleSquadIndex = SingleTon<GameManager>.Instance.CurrentSquadIndex;
        SingleTon<GameManager>.Instance.IsSendLogout = false;

    }

    /// <summary>
    /// A wave change stops turn packets until the next ReadyToGame message, plays the wave-end
    /// sequence and stops the connection timer.
    /// </summary>
    private void HandlerPacketChangeWaveBegin(IPacketHandler obj)
    {
        S2C_CHANGE_WAVE_BEGIN nextWave = null;
        S2C_CHANGE_WAVE_BEGIN res = obj as S2C_CHANGE_WAVE_BEGIN;
        nextWave = res;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraInit(.5f));
        // Turn packets are ignored between waves; OnEvent registers the handler again on
        // ReadyToGame.
        EventManager.BattleStopListening(this, (int)PacketIdDefine.START_NEW_TURN, HandlerPacketStartNewTurn);

        // The round state machine moves to RoundEnding with the packet only after the WaveEnd
        // listeners call back, and only when NextWaveStep is not 255.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.WaveEnd(res, () =>
        {
            if (res.NextWaveStep != 255)
            {
                _roundManager.Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, nextWave);
            }
        }));
        // Counted at once, before the wave-end callback runs.
        _clearWaveCount++;
        StopCheckConnect();
    }

    /// <summary>
    /// Each check from the server restarts a 15-second timer whose expiry sends a check back; no
    /// timer starts once a logout has been sent.
    /// </summary>
    private void HandlerPakcetcheckConnection(IPacketHandler obj)
    {
        if(SingleTon<GameManager>.Instance.IsSendLogout == false)
        {
            S2C_CHECK_CONNECTION res = obj as S2C_CHECK_CONNECTION;
            // CancelInvoke with no arguments cancels every pending Invoke on this behaviour, so
            // only one timer is ever pending.
            base.CancelInvoke();
            base.Invoke("InvokeCheckConnect", 15f);
        }
    }

    /// <summary>
    /// Does the same as StopCheckConnect: it cancels every pending Invoke.
    /// </summary>
    public void StopInvokeConnect()
    {
        base.CancelInvoke();
    }

    /// <summary>
    /// Runs 15 seconds after the last restart and sends only while the current scene is the battle
    /// stage.
    /// </summary>
    void InvokeCheckConnect()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            C2S_CHECK_CONNECTION send = new C2S_CHECK_CONNECTION();
            send.TRID = 10;
            SingleTon<Network>.Instance.SendBattle(C2S.C2S_CHECK_CONNECTION, send);
        }
    }

    /// <summary>
    /// Warms the UI pool with fixed instance counts, only in the battle stage scene.
    /// </summary>
    private void Start()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIBuffEffect", 10);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("Panel_BattleResult", 1);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIBuffEffectPassvie_enemy", 5);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIBuffEffectPassvie_player", 5);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("Panel_StageBattleSquad", 1);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIRoundStart", 1);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIBattleCreature", 20);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UIBattleStart", 1);
          
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UICreatureTurnApEffect", 20);

            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("UISpeechbubbledismay", 1);
            MonoSingleton<ObjectPoolsUI>.Instance.PreLoadUIObject("Panel_StageBattle", 1);
        }
    }

    /// <summary>
    /// Waits for the end of the frame before despawning every pooled object.
    /// </summary>
    private IEnumerator coFrameDrop()
    {
        yield return new WaitForEndOfFrame();
        MonoSingleton<ObjectPools>.Instance.DespawnAll();
    }

    /// <summary>
    /// The turn list is stored for every packet, but round setup and turn display happen only when
    /// IsSkillSelectTurn is 1.
    /// </summary>
    private void HandlerPacketStartNewTurn(IPacketHandler obj)
    {
        S2C_START_NEW_TURN res = obj as S2C_START_NEW_TURN;
        TurnInfo = res.TurnList;

        if (res.IsSkillSelectTurn == 1)
        {

            MonoSingleton<BattleManager>.Instance.IsBattle = false;
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraInit(.5f));
            MonoSingleton<BattleManager>.Instance.Round = res.CurrentRound;
            MonoSingleton<BattleManager>.Instance.TotalRound++;

            var queueList = res.TurnList;
            // SetTurnInfo also removes non-summon creatures that are missing from this list, so
            // coLineCheck and the displayed order see only listed actors.
            MonoSingleton<BattleManager>.Instance.SetTurnInfo(queueList, res.DisplayTurnList );
            coLineCheck(queueList);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleTurnPosView(res.DisplayTurnList));

        }
       

    }

    /// <summary>
    /// Removes every non-summon creature that has no entry in the last stored turn list; it does
    /// nothing outside the battle stage scene.
    /// </summary>
    public void TurnInfoCheck()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            // Walks backwards because RemoveCreature deletes from _listCreature during the loop.
            for (int i = _listCreature.Count - 1; i >= 0; i--)
            {
                Creature target = _listCreature[i];

                if (target != null)
                {
                    TurnInfo findTurnInfo = TurnInfo.Find(p => p.Aid == target.GetAid());
                    if (findTurnInfo == null && target.CreatureType != eCreatureType.SUMMON)
                    {
                        RemoveCreature(target);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Broadcasts the round start with OnUIShowEnded as the callback, then tells listeners which
    /// creatures act this round.
    /// </summary>
    private void coLineCheck(List<LO_ClientNetwork.TurnInfo> turnInfo)
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundStarted(MonoSingleton<BattleManager>.Instance.Round, turnInfo, OnUIShowEnded));

        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleRoundCreature(turnInfo));
        
    }
    /// <summary>
    /// Restarts the 15-second connection timer, except during the tutorial, where any pending timer
    /// is left as it is.
    /// </summary>
    public void OnCheckConnect()
    {
        if (SingleTon<TutorialManager>.Instance.IsTutorial())
        {
            return;
        }
        base.CancelInvoke();
        base.Invoke("InvokeCheckConnect", 15f);
    }

    public void StopCheckConnect()
    {
        base.CancelInvoke();
    }

    /// <summary>
    /// A sync-end packet restarts the connection timer.
    /// </summary>
    private void HandlerPakcetSyncEndNtf(IPacketHandler obj)
    {
        OnCheckConnect();
    }

    /// <summary>
    /// Called once the round-start UI has finished showing.
    /// </summary>
    private void OnUIShowEnded()
    {
        StartCoroutine(ChangeToNextState());
    }

    /// <summary>
    /// WaitForSeconds counts scaled time, so at a higher Time.timeScale the one-second pause before
    /// the Battle round state is shorter in real time.
    /// </summary>
    private IEnumerator ChangeToNextState()
    {
        yield return new WaitForSeconds(1);
        _roundManager.Fsm.ChangeState(eFSM_BattleRound_State.Battle);

    }

    private void HandlerPakcetActorInfoNtf(IPacketHandler obj)
    {
        S2C_SYNC_ACTORINFO_NTF res = obj as S2C_SYNC_ACTORINFO_NTF;

    }

    public void AddBattleLogOut()
    {
        gameObject.AddComponent<BattleLogOut>();
    }
    public void RemoveBattleLogOut()
    {
        BattleLogOut log = gameObject.GetComponent<BattleLogOut>();
        Destroy(log);
    }


    /// <summary>
    /// Recomputes the stored max HP of the character whose PC id matches; a packet for an unknown
    /// PC is ignored.
    /// </summary>
    private void HanderPacketPcLevelNotiy(IPacketHandler obj)
    {
        S2C_PC_LEVEL res = obj as S2C_PC_LEVEL;
        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        Character target = listChar.Find(c => c.GetPcID() == res.PCID);
        if (target != null)
        {
            // ushort.Parse throws if the attribute string is not a whole number from 0 to 65535.
            target.PcEnterInfo.MaxHP = ushort.Parse(target.PC.GetAttrPcHp(true));
        }
    }

    /// <summary>
    /// Uses the aid overload of RemoveCreature, which acts only when the creature found is a
    /// Summon.
    /// </summary>
    private void HandlerPakcetRemoveSummon(IPacketHandler obj)
    {
        S2C_REMOVE_SUMMON res = obj as S2C_REMOVE_SUMMON;
        RemoveCreature(res.SummonActorID);
    }

    /// <summary>
    /// The summon list is stored even when IsSkip is set, so GenerateSummon can spawn the summons
    /// later; direction plays only when IsSkip is 0.
    /// </summary>
    private void HandlerPakcetEnterSummonInfo(IPacketHandler obj)
    {
        S2C_ENTER_SUMMONINFO res = obj as S2C_ENTER_SUMMONINFO;
        SummonEnterInfoList = res.EnterInfoList;

        if(res.IsSkip == 0)
        {
            var creatureList = MonoSingleton<BattleManager>.Instance.ListCreature;
            // The parent actor must already be in _listCreature, because the code below
            // dereferences it directly.
            var target = creatureList.Find(c => c.GetAid() == res.ParentActorAID);

            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraInit(.5f));
            MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = target;
            MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = target.GetAid();
            target.TargetAidList = new List<ulong>();
            StartCoroutine(coSummonDirect(res));
        }
    }

    /// <summary>
    /// Polls each frame until the map camera reports it has finished, then prepares the stored
    /// creature's summon skill and hands it to the matching turn state.
    /// </summary>
    private IEnumerator coSummonDirect(S2C_ENTER_SUMMONINFO res)
    {
        while (true)
        {
            var isEnd = MonoSingleton<MapCameraControl>.Instance.IsMapCameraEnd();
            if (isEnd)
            {
                break;
            }

            yield return null;
        }

        // Reads the creature stored by the packet handler, not a value passed in, so a later
        // summon packet replaces it.
        Creature turnCreature = MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature;
        turnCreature.ReadySkill = turnCreature.GetSkillAnim(res.SkillKeyString, null);
        turnCreature.ReadySkillTable = SingleTon<DataManager>.Instance.GetTableSkill(res.SkillKeyString);
        turnCreature.ActionType = eActionType.TARGETATTACk;

        // Only characters and monsters get a turn state here; a creature of any other type is left
        // without a transition.
        if (turnCreature.CreatureType == eCreatureType.CHARACTER)
        {
            _roundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.RoundCharacterTurn, turnCreature);
        }
        else if (turnCreature.CreatureType == eCreatureType.MONSTER)
        {
            _roundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.RoundEnemyTurn, turnCreature);
        }
    }

    /// <summary>
    /// The squad index changes only when nErrCode is 0; error replies leave it unchanged.
    /// </summary>
    private void HandlerPakcetChangeSquad(IPacketHandler obj)
    {
        S2C_CHANGE_SQUAD res = obj as S2C_CHANGE_SQUAD;
        if (res.nErrCode == 0)
        {
            SingleTon<GameManager>.Instance.CurrentSquadIndex = res.SquadIndex;
        }
    }

    /// <summary>
    /// Resets the camera and sends the round state machine to RoundEnding with the packet.
    /// </summary>
    void HandlerPacketChangeRound(IPacketHandler obj)
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraInit(.5f));
        S2C_CHANGE_ROUND res = obj as S2C_CHANGE_ROUND;
        _roundManager.Fsm.ChangeState(eFSM_BattleRound_State.RoundEnding, res);
    }

    /// <summary>
    /// Updates the favor point of a character actor; actors that are not characters, or whose
    /// ActorBodyType is 1, are ignored.
    /// </summary>
    void HandlerPacketCurrentFavorPoint(IPacketHandler obj)
    {
        S2C_CURRENT_FAVORPOINT res = obj as S2C_CURRENT_FAVORPOINT;

        Character target = GetCreature(res.ActorID) as Character;
        if (target != null && target.TablePC.ActorBodyType != 1)
        {
            target.GetPcInfo().FavorPoint = res.CurrentFavorPoint;

            // A positive offset plays the favor effect and sound at the chest at once; any other
            // offset is queued in FavorPoint.
            if (res.OffSet > 0)
            {
                GameObject uiEffect = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleFavorPoint"));
                GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI("Likeability_up-1"), 1);
                Common.SetViewPoint(target.GetSpecialPos(eCreatureSpecialPositionType._Breast), uiEffect.transform);
            }
            else
            {
                FavorPoint.Add(res);
            }
        }
    }

    /// <summary>
    /// Switches the spot state machine to squad change with the squad index as its argument, then
    /// broadcasts that every creature should be deleted.
    /// </summary>
    public void SquadChange(int index)
    {
        // EqualsExit is turned off only for this one transition and restored right after, leaving
        // other transitions unchanged.
        _fsm.EqualsExit = false;
        _fsm.ChangeState(eBATTLESPOTSTATE.STATESQUADCHANGE, index);
        _fsm.EqualsExit = true;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.DeleteAllCreature());
    }


    /// <summary>
    /// Inspector context-menu action; it needs BattleSquadIndex to hold at least two entries.
    /// </summary>
    [ContextMenu("Execute TestChangeSquad")]
    public void TestChangeSquad()
    {
        _fsm.ChangeState(eBATTLESPOTSTATE.STATESQUADCHANGE, SingleTon<GameManager>.Instance.BattleSquadIndex[1]);
    }

    /// <summary>
    /// On success each listed creature gets a new move target at its grid position and enters the
    /// MOVE state; on an error code nothing moves.
    /// </summary>
    private void HandlerPakcetChangeGridPos(IPacketHandler obj)
    {
        S2C_CHANGE_GRIDPOS res = obj as S2C_CHANGE_GRIDPOS;
        if (res.nErrCode == 0)
        {
            foreach (GridPosInfo info in res.GridPosList)
            {
                Creature target = GetCreature(info.Aid);
                target.MoveTarget = MonoSingleton<StageMapData>.Instance.GetPreSwapnTransform(info.GridPosIndex);

                target.Fsm.ChangeState(eFSM_Creature_State.MOVE);
            }
        }
    }

    /// <summary>
    /// Copies the new level and experience into the matching skill of the character with this PC
    /// id, then lets the character refresh; the skill must already be in HaveSkillList.
    /// </summary>
    private void HandlerPakcetSkillLevelUP(IPacketHandler obj)
    {
        S2C_SKILL_LEVELUP res = obj as S2C_SKILL_LEVELUP;

        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        Character character = listChar.Find(c => c.GetPcID() == res.PCID);
        if (character != null)
        {
            SkillInfo skillInfo = character.PC.HaveSkillList.Find(s => s.SkillKeyString == res.UpdateSkillInfo.SkillKeyString);
            skillInfo.SkillLevel = res.UpdateSkillInfo.SkillLevel;
            skillInfo.SkillExp = res.UpdateSkillInfo.SkillExp;
            character.OnSkillUpdate();
        }
    }

    /// <summary>
    /// Only PCs registered in _dicPcEnterInfo have their HP stored; HP for any other aid is
    /// ignored.
    /// </summary>
    private void HandlerPacketHP(IPacketHandler obj)
    {
        S2C_HP res = obj as S2C_HP;

        if(_dicPcEnterInfo.ContainsKey(res.Aid))
        {
            _dicPcEnterInfo[res.Aid].HP = res.HP;
        }
    }

    /// <summary>
    /// Removes the first active buff with this BuffID and, when its description and target creature
    /// both exist, writes a removal line to the battle log.
    /// </summary>
    private void HandlerPacketRemoveBuff(IPacketHandler obj)
    {
        S2C_REMOVE_BUFF res = obj as S2C_REMOVE_BUFF;
        var buff = BattleApplyBuff.Find(a => a.BuffID == res.BuffID);
        if(buff != null)
        {
            BattleApplyBuff.Remove(buff);
            Table_BuffEffect_Client tablebuff = SingleTon<DataManager>.Instance.GetTableBuffEffect(buff.BuffTableKeyString);
            Table_BuffEffect_Client.BuffDesc buffsort = tablebuff.GetBuffDesc(buff.BuffSortIndex);
            Creature targetCreature = MonoSingleton<BattleManager>.Instance.GetCreature(buff.Aid);
            string sortValuetring = string.Empty;
            // The buff stays removed even when no log line can be built.
            if (buffsort != null && targetCreature != null)
            {
                if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.NUMBER)
                {
                    // Truncates to two decimals: an AttrValue of 1.2345 gives Truncate(123.45) /
                    // 100 = 1.23.
                    double value = Math.Truncate(buff.AttrValue * 100) / 100;
                    sortValuetring = string.Format(buffsort.BuffEffectType_Desc, value);

                }
                else if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT)
                {
                    double value = Math.Truncate(buff.AttrValue * 100) / 100;
                    // Percent output multiplies the truncated value by 100, so 0.5 is shown as 50;
                    // any other output type leaves the text empty.
                    sortValuetring = string.Format(buffsort.BuffEffectType_Desc, value * 100);
                }
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("640", targetCreature.GetName(), sortValuetring)));
            }
        }
    }

    /// <summary>
    /// Every active buff whose target is this aid.
    /// </summary>
    public List<S2C_APPLY_BUFF> GetCreatureBuff(ulong aid)
    {
        return BattleApplyBuff.FindAll(a => a.Aid == aid);
    }
    /// <summary>
    /// Every active buff cast by this aid.
    /// </summary>
    public List<S2C_APPLY_BUFF> AnimatorSpwanBuffectFromMe(ulong FromAid)
    {
        return BattleApplyBuff.FindAll(a => a.FromAid == FromAid);
    }
    /// <summary>
    /// Files an incoming buff: it is shown at once, queued for a later animation trigger, or
    /// dropped when its caster is not on the field.
    /// </summary>
    private void HandlerPacketApplyBuff(IPacketHandler obj)
    {
        #region Condition Ignore Buff
        S2C_APPLY_BUFF res = obj as S2C_APPLY_BUFF;
        ACTOR_ATTR_TYPE ActorAttrType = (ACTOR_ATTR_TYPE)res.AttrType;
        Table_BuffEffect buffInfo = SingleTon<DataManager>.Instance.GetTableBuffEffect(res.BuffTableKeyString);

        Table_BuffEffect_Client tablebuff = SingleTon<DataManager>.Instance.GetTableBuffEffect(res.BuffTableKeyString);
        Table_BuffEffect_Client.BuffDesc buffsort = tablebuff.GetBuffDesc(res.BuffSortIndex);
        Creature CasterInfo = MonoSingleton<BattleManager>.Instance.GetCreature(res.FromAid);

        // A buff from an unknown caster is not added to any list, so later removal packets find
        // nothing for it.
        if (CasterInfo == null)
        {
            return;
        }

        if (CasterInfo != null && CasterInfo.CreatureType == eCreatureType.CHARACTER)
        {
            (CasterInfo as Character).PC.OnBattleCutin(CUT_IN_CONDITION.BUFF_SUCCESS, buffInfo.Key);
        }

        if (buffInfo != null)
        {
            // Buffs with announce type 1 that are not transformations are applied now; all others
            // wait in ApplyBuff until a spawn method releases them.
            if (buffInfo.BuffAnnounceType == 1 && res.IsTransform == 0)
            {
                BuffApply(res);
                
                // 이름 바꾸지 않고 HP만 바꿀 시 재역전  팻시브 스킬 수치 안보여주는 문제 처리
                if(buffsort != null && buffsort.BuffEffectType == 82)
                {
                    ApplyBuffPassive.Add(res);
                }
                
            }
            else
            {
                ApplyBuff.Add(res);
            }
        }
        // Each buff that passes the caster check is tracked here, whichever branch it took.
        BattleApplyBuff.Add(res);
        #endregion
    }

    /// <summary>
    /// Applies every pending buff aimed at this aid, then removes all of them from the pending
    /// list.
    /// </summary>
    public void SpwanBuffect(ulong Aid)
    {
        var CgeckList = ApplyBuff.FindAll(a => a.Aid == Aid);
        foreach (var s2cApplyBuff in CgeckList)
        {
           BuffApply(s2cApplyBuff);
        }

        // Removed after the loop so the list is not changed while FindAll's copy is walked.
        ApplyBuff.RemoveAll(a => a.Aid == Aid);
    }

    /// <summary>
    /// Applies pending buffs that this aid cast on itself.
    /// </summary>
    public void AnimatorMySpwanBuffect(ulong FromAid)
    {
        var CgeckList = ApplyBuff.FindAll(a => (a.FromAid == FromAid && a.Aid == FromAid));
        foreach (var s2cApplyBuff in CgeckList)
        {
            // On a transformation buff the method returns at once, so the RemoveAll below is
            // skipped and the matching entries stay in ApplyBuff.
            if(s2cApplyBuff.IsTransform == 1)
            {
                return;
            }
            BuffApply(s2cApplyBuff);
        }

        ApplyBuff.RemoveAll(a =>( a.FromAid == FromAid &&  a.Aid== FromAid));
    }
    /// <summary>
    /// Applies and then drops every pending buff cast by this aid, whatever its target.
    /// </summary>
    public void AnimatorSpwanBuffect(ulong FromAid)
    {
        var CgeckList = ApplyBuff.FindAll (a => a.FromAid == FromAid);
        foreach (var s2cApplyBuff in CgeckList)
        {
            BuffApply(s2cApplyBuff);
        }

        ApplyBuff.RemoveAll(a=> a.FromAid == FromAid);
    }


    /// <summary>
    /// Shows one buff: it broadcasts AddBuff, logs it, spawns a delayed icon during battle and, for
    /// a transformation on a character, swaps the character model.
    /// </summary>
    void BuffApply(S2C_APPLY_BUFF b)
    {
        // The AddBuff broadcast happens before the target check, so listeners get it even when the
        // target creature is missing.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.AddBuff(b));

        Table_BuffEffect_Client tablebuff = SingleTon<DataManager>.Instance.GetTableBuffEffect(b.BuffTableKeyString);
        Table_BuffEffect_Client.BuffDesc buffsort = tablebuff.GetBuffDesc(b.BuffSortIndex);

        Creature targetCreature = MonoSingleton<BattleManager>.Instance.GetCreature(b.Aid);

        if (targetCreature == null)
        {
            return;
        }

        string sortValuetring = string.Empty;
        // Builds the same two-decimal text as the remove handler; percent values are multiplied by
        // 100.
        if (buffsort != null)
        {
            if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.NUMBER)
            {
                double value = Math.Truncate(b.AttrValue * 100) / 100;
                sortValuetring = string.Format(buffsort.BuffEffectType_Desc, value);

            }
            else if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT)
            {
                double value = Math.Truncate(b.AttrValue * 100) / 100;
                sortValuetring = string.Format(buffsort.BuffEffectType_Desc, value * 100);
            }
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleLogText(Localization.Format("639", targetCreature.GetName(), sortValuetring)));


#region 버프 이펙트 출력
        //전투가 아님 준비턴일때는 아무 연출 이펙트나 버프 표시 하지 말기
        if (MonoSingleton<BattleManager>.Instance.IsBattle == false)
        {
            return;

        }

        // The lines below run only during battle, so outside battle no icon is spawned and no
        // transformation is applied.
        List<UIBuffEffect> effectlist = _applyUIBuff.FindAll(a => a.creature == targetCreature);

        // The pooled icon starts inactive so it appears only after its delay.
        UIBuffEffect newEffect = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBuffEffect", UIRoot.list[0].transform).GetComponent<UIBuffEffect>();
        newEffect.gameObject.SetActive(false);

        if (buffsort != null)
        {
            if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.NUMBER)
            {
                double value = Math.Truncate(b.AttrValue * 100) / 100;
                newEffect.SetBuffEffect(buffsort.BuffIcon, sortValuetring, b.Aid, b.BuffID);

            }
            else if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT)
            {
                double value = Math.Truncate(b.AttrValue * 100) / 100;
                newEffect.SetBuffEffect(buffsort.BuffIcon, sortValuetring, b.Aid, b.BuffID);
            }
        }

        // Icons for one creature are staggered one second apart: with two already showing, the new
        // icon waits 2 seconds.
        newEffect.Delay = _applyUIBuff.FindAll(uiBuff => uiBuff.creature == targetCreature).Count * 1f;

        // Added before the creature is assigned; the delay above was counted before this entry
        // existed.
        _applyUIBuff.Add(newEffect);

        newEffect.creature = targetCreature;

        // Places the icon at the creature's buff anchor before the delay coroutine activates it.
        Common.SetViewPoint(newEffect.creature.GetSpecialPos(eCreatureSpecialPositionType._buff), newEffect.transform);
        StartCoroutine(coEffectShow(newEffect));

#endregion

        // A transformation keeps the character's current skin while building the new PC info from
        // the packet.
        if (b.IsTransform == 1 && targetCreature.CreatureType == eCreatureType.CHARACTER)
        {
            Character appchara = targetCreature as Character;
            if(appchara != null)
            {
                ClientPcInfo clientPc = new ClientPcInfo(b.TransformPCInfo, true);
                clientPc.CurrentSkin = appchara.PC.CurrentSkin;
                appchara.ChangeCharacter(clientPc, true);

            }

        }
    }

    /// <summary>
    /// Activates a buff icon after its Delay, counted in scaled time.
    /// </summary>
    private IEnumerator coEffectShow(UIBuffEffect effect)
    {
        yield return new WaitForSeconds(effect.Delay);
        effect.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads only the first touch: pressing or holding outside the UI asks listeners for the next
    /// time scale, and lifting restores the chosen battle speed.
    /// </summary>
    private void Update()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            // Touch handling is skipped while the tutorial runs.
            if (Input.touchCount > 0)
            {
                if (SingleTon<TutorialManager>.Instance.IsTutorial())
                {
                    return;
                }
                Touch ch = Input.GetTouch(0);
                TouchPhase phase = ch.phase;
                // A Moved phase counts as neither press nor release, so nothing happens while the
                // finger moves.
                var isTouchBegin = phase == TouchPhase.Began || phase == TouchPhase.Stationary;
                var isTouchEnd = phase == TouchPhase.Ended || phase == TouchPhase.Canceled;

                if (isTouchBegin)
                {
                    if (!UICamera.uiHasFocusWithUIPanel)
                    {
                        // Broadcast on every frame the touch is Began or Stationary, not only
                        // once.
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.ChangedNextTimeScale());
                    }
                }
                else if (isTouchEnd)
                {
                    // With DefalutTimeScale 1 and a GameSpeedArray entry of 2 for the current
                    // speed, time runs at 2.
                    Time.timeScale = DefalutTimeScale * Common.GameSpeedArray[GameOption.BattleSpeed];
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.ChangedTimeScale(GameOption.BattleSpeed));
                }
            }
        }
    }

    /// <summary>
    /// Reactivates the main UI only after the dialog scene has finished unloading.
    /// </summary>
    IEnumerator coDialogNovelFinish()
    {
        yield return SceneManager.UnloadSceneAsync("Scene_DialogNovel");
        _mainRootNgui.SetActive(true);
    }

    /// <summary>
    /// Removes every packet and event-system registration so no handler reaches this object after
    /// it is destroyed.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    #region 검색
    /// <summary>
    /// Creates a battle message dialog under the first UIRoot and returns it; each call makes a new
    /// instance.
    /// </summary>
    public GameObject ShowMessage(string message, 
        Panel_MessageDialog.MessageType mtype = Panel_MessageDialog.MessageType.OK, 
        Panel_MessageDialog.MessageDialogCallBack eventYESOKCallback = null, 
        Panel_MessageDialog.MessageDialogCallBack eventNOCancelCallback = null)
    {
        GameObject go = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_battle_MessageDialog"));
        go.GetComponent<Panel_MessageDialog>().SetMessage(message, mtype, eventYESOKCallback, eventNOCancelCallback);
        return go;
    }



    //로비에서 시작하는 전투
    public void StartLobbyBattle(GameObject BattleObj)
    {
        // Only stores the battle object; no wave queue, enter info or state change is set up.
        _BattleObj = BattleObj;
    }

    /// <summary>
    /// Prepares a stage battle: it stores the battle object, takes the enter lists, builds the wave
    /// queue, selects the first battle squad and starts the state machine once loading ends.
    /// </summary>
    public void StartBattle(GameObject BattleObj)
    {
        _BattleObj = BattleObj;

        _roundEndChecker.Init();
        _monsterEnterInfo = SingleTon<GameManager>.Instance.MonsterEnterInfoList;
        _pcEnterInfo = SingleTon<GameManager>.Instance.PCEnterInfoList;

        // Cleared so waves from an earlier battle cannot remain queued.
        _waveMobGroup.Clear();

        Table_MapStage mapStage = SingleTon<GameManager>.Instance.MapStage;
        // Waves are queued in order 1 to 9 and the boss group last, skipping empty groups; waves 1
        // and 2 plus a boss give three entries.
        if(mapStage != null)
        {
            if (mapStage.WaveMobGroup1.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup1);
            if (mapStage.WaveMobGroup2.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup2);
            if (mapStage.WaveMobGroup3.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup3);
            if (mapStage.WaveMobGroup4.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup4);
            if (mapStage.WaveMobGroup5.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup5);
            if (mapStage.WaveMobGroup6.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup6);
            if (mapStage.WaveMobGroup7.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup7);
            if (mapStage.WaveMobGroup8.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup8);
            if (mapStage.WaveMobGroup9.Count > 0)
                _waveMobGroup.Enqueue(mapStage.WaveMobGroup9);

            if (mapStage.BossMobGroup.Count > 0)
                _waveMobGroup.Enqueue(mapStage.BossMobGroup);
        }


        // BattleSquadIndex must hold at least one entry; its first squad becomes both the current
        // and the battle squad.
        SingleTon<GameManager>.Instance.CurrentSquadIndex = SingleTon<GameManager>.Instance.BattleSquadIndex[0];
        SingleTon<GameManager>.Instance.CurrentBattleSquadIndex = SingleTon<GameManager>.Instance.BattleSquadIndex[0];

        // With no map stage the queue is empty and the wave count is zero.
        _maxWaveCount = _waveMobGroup.Count;
        _clearWaveCount = 0;
        StartCoroutine(coLoadingCheck());
    }

    /// <summary>
    /// Waits frame by frame until GameManager has no AniAction running, then enters the
    /// battle-start state.
    /// </summary>
    IEnumerator coLoadingCheck()
    {
        while(SingleTon<GameManager>.Instance.AniAction != null)
        {
            yield return null;
        }

        _fsm.ChangeState(eBATTLESPOTSTATE.STATEBATTLESTART);
    }


    /// <summary>
    /// Cleared waves as a whole percent: 2 of 3 gives 66.67, and the int cast truncates it to "66
    /// %".
    /// </summary>
    public string GetDailyAchievementRate()
    {
        return ((int)(((float)_clearWaveCount / (float)_maxWaveCount) * 100)).ToString() + " %";
    }

    /// <summary>
    /// Loads a creature prefab from an asset bundle, pools any effects it lists, then preloads two
    /// pooled instances; a null request ends the coroutine without pooling anything.
    /// </summary>
    public IEnumerator LoadGameObjectAsyncCallbackMonster(string assetBundleName, string assetName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        if (request == null)
        {
            yield break;
        }
        yield return StartCoroutine(request);

        GameObject go = request.GetAsset<GameObject>();
        if(go != null)
        {
            PreloadFx((go.GetComponentInChildren<CreatureFxEffect>()));
        }

        // Called even when the loaded asset is null; the pool receives whatever GetAsset returned.
        Transform trans = MonoSingleton<ObjectPools>.Instance.PreLoadCreatureObjectPrefab(assetName, 2, go);
    }

    /// <summary>
    /// Loads one prefab and preloads a single pooled instance under its asset name.
    /// </summary>
    public IEnumerator LoadGameObject(string assetBundleName, string assetName)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));

        if (request == null)
        {
            // If the named stage asset yields no request, the "battlestage" bundle falls back to a
            // fixed stage asset, which is still pooled under the requested name.
            if (assetBundleName.Equals("battlestage") == true)
            {
                request = AssetBundleManager.LoadAssetAsync(assetBundleName, "Ch01Stage01", typeof(GameObject));

                if (request == null)
                {
                    yield break;
                }
            }
            else
            {
                yield break;
            }
        }

        yield return StartCoroutine(request);

        GameObject go = request.GetAsset<GameObject>();
        MonoSingleton<ObjectPools>.Instance.PreLoadGameObject(assetName, 1, request.GetAsset<GameObject>());
    }

    /// <summary>
    /// Walks a clip's animation events and preloads the bullets and hit effects they name, nine
    /// pooled instances each, so they need not load mid-attack.
    /// </summary>
    public IEnumerator PreLoadFxBullet(AnimationClip clip)
    {
        int eventCount = 0;

        // Events are handled one at a time in clip order; each load is awaited before the next
        // event is read.
        for (int idx_events = 0; idx_events < clip.events.Length; ++idx_events)
        {
            if (string.Equals(clip.events[idx_events].functionName, "EventThrowProjectileFire1"))
            {
                AssetBundleLoadAssetOperation requestFire1 = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                // A null request ends the whole coroutine, so events after it are not preloaded.
                if (requestFire1 == null)
                    yield break;
                yield return StartCoroutine(requestFire1);
                GameObject prefab = requestFire1.GetAsset<GameObject>();
                requestFire1 = null;

                GameObject preLoadBullet = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab).gameObject;
                if (preLoadBullet != null)
                {
                    // The bullet prefab's own hit effect is preloaded too, when it names one.
                    Projectile projectileT = prefab.GetComponent<Projectile>();
                    if (projectileT != null)
                    {
                        if (string.IsNullOrEmpty(projectileT.HitEffectName) == false)
                        {
                            AssetBundleLoadAssetOperation requestFirehit = AssetBundleManager.LoadAssetAsync("fxeffect", projectileT.HitEffectName, typeof(GameObject));
                            if (requestFirehit == null)
                                yield break;
                            yield return StartCoroutine(requestFirehit);
                            GameObject prefabHit = requestFirehit.GetAsset<GameObject>();
                            requestFirehit = null;
                            MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(projectileT.HitEffectName, 9, prefabHit);
                        }
                    }
                }
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventThrowProjectileFire2"))
            {
                AssetBundleLoadAssetOperation requestFire2 = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                if (requestFire2 == null)
                    yield break;
                yield return StartCoroutine(requestFire2);
                GameObject prefab = requestFire2.GetAsset<GameObject>();
                requestFire2 = null;

                GameObject preLoadBullet = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab).gameObject;
                if (preLoadBullet != null)
                {
                    Projectile projectileT = prefab.GetComponent<Projectile>();
                    if (projectileT != null)
                    {
                        if (string.IsNullOrEmpty(projectileT.HitEffectName) == false)
                        {
                            AssetBundleLoadAssetOperation requestFirehit = AssetBundleManager.LoadAssetAsync("fxeffect", projectileT.HitEffectName, typeof(GameObject));
                            if (requestFirehit == null)
                                yield break;
                            yield return StartCoroutine(requestFirehit);
                            GameObject prefabHit = requestFirehit.GetAsset<GameObject>();
                            requestFirehit = null;
                            MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(projectileT.HitEffectName, 9, prefabHit);
                        }
                    }
                }
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventThrowProjectileFire3"))
            {
                AssetBundleLoadAssetOperation requestFire2 = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                if (requestFire2 == null)
                    yield break;
                yield return StartCoroutine(requestFire2);
                GameObject prefab = requestFire2.GetAsset<GameObject>();
                requestFire2 = null;

                GameObject preLoadBullet = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab).gameObject;
                if (preLoadBullet != null)
                {
                    Projectile projectileT = prefab.GetComponent<Projectile>();
                    if (projectileT != null)
                    {
                        if (string.IsNullOrEmpty(projectileT.HitEffectName) == false)
                        {
                            AssetBundleLoadAssetOperation requestFirehit = AssetBundleManager.LoadAssetAsync("fxeffect", projectileT.HitEffectName, typeof(GameObject));
                            if (requestFirehit == null)
                                yield break;
                            yield return StartCoroutine(requestFirehit);
                            GameObject prefabHit = requestFirehit.GetAsset<GameObject>();
                            requestFirehit = null;
                            MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(projectileT.HitEffectName, 9, prefabHit);
                        }
                    }
                }
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventThrowProjectileFire4"))
            {
                AssetBundleLoadAssetOperation requestFire2 = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                if (requestFire2 == null)
                    yield break;
                yield return StartCoroutine(requestFire2);
                GameObject prefab = requestFire2.GetAsset<GameObject>();
                requestFire2 = null;

                GameObject preLoadBullet = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab).gameObject;
                if (preLoadBullet != null)
                {
                    Projectile projectileT = prefab.GetComponent<Projectile>();
                    if (projectileT != null)
                    {
                        if (string.IsNullOrEmpty(projectileT.HitEffectName) == false)
                        {
                            AssetBundleLoadAssetOperation requestFirehit = AssetBundleManager.LoadAssetAsync("fxeffect", projectileT.HitEffectName, typeof(GameObject));
                            if (requestFirehit == null)
                                yield break;
                            yield return StartCoroutine(requestFirehit);
                            GameObject prefabHit = requestFirehit.GetAsset<GameObject>();
                            requestFirehit = null;
                            MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(projectileT.HitEffectName, 9, prefabHit);
                        }
                    }
                }
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventThrowProjectileFire"))
            {
                // The plain fire event adds its int parameter to the count and loads nothing.
                eventCount += clip.events[idx_events].intParameter;
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventHit"))
            {
                // An empty string parameter skips the load, but the event is still counted.
                if (!string.IsNullOrEmpty(clip.events[idx_events].stringParameter))
                {
                    AssetBundleLoadAssetOperation requestFireHit = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                    if (requestFireHit == null)
                        yield break;
                    yield return StartCoroutine(requestFireHit);
                    GameObject prefab = requestFireHit.GetAsset<GameObject>();
                    requestFireHit = null;

                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab);
                }
                eventCount++;
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventHitFxParam"))
            {
                if (!string.IsNullOrEmpty(clip.events[idx_events].stringParameter))
                {
                    AssetBundleLoadAssetOperation requestFireHit = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                    if (requestFireHit == null)
                        yield break;
                    yield return StartCoroutine(requestFireHit);
                    GameObject prefab = requestFireHit.GetAsset<GameObject>();
                    requestFireHit = null;

                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab);
                }
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventHitFxParamString"))
            {
                eventCount++;
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventGrabHit"))
            {
                eventCount++;
            }
            else if (string.Equals(clip.events[idx_events].functionName, "EventThrowEffect"))
            {
                if (!string.IsNullOrEmpty(clip.events[idx_events].stringParameter))
                {
                    AssetBundleLoadAssetOperation requestFireHit = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[idx_events].stringParameter, typeof(GameObject));
                    if (requestFireHit == null)
                        yield break;
                    yield return StartCoroutine(requestFireHit);
                    GameObject prefab = requestFireHit.GetAsset<GameObject>();
                    requestFireHit = null;

                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[idx_events].stringParameter, 9, prefab);
                    // Runs the nested PreloadFx coroutine so PlayMaker-created effects inside this
                    // prefab are pooled as well.
                    yield return PreloadFx(prefab.GetComponentsInChildren<PlayMakerFSM>(true));
                }
            }

        }
    }

    /// <summary>
    /// Shows a progress panel and runs every preload job, then builds the first battle squad and
    /// loads the stage background.
    /// </summary>
    public IEnumerator coStartPreload()
    {
        // The panel is moved to the UI2 layer, and sound effects stay paused until loading ends.
        _progressLoading = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ProgressLoading")).GetComponent<Panel_ProgressLoading>();
        NGUITools.SetLayer(_progressLoading.gameObject, LayerMask.NameToLayer("UI2"));
        GameSoundManager.Instance.SoundSFXPause = true;

        // The map stage must be set; its background prefab is the first job.
        _listPreload.Add(StartCoroutine(LoadGameObject("battlestage", SingleTon<GameManager>.Instance.MapStage.StageBG)));

        PreLoadMonster();

        PreLoadCharacter();

        // All jobs were started before this loop, so they load at the same time; the loop only
        // waits for each in turn.
        for (int i = 0; i < _listPreload.Count; i++)
        {
            yield return _listPreload[i];
            // Progress goes up one step per finished wait: with five jobs it reads 0.2, 0.4 and so
            // on up to 1.
            _progressLoading.SetProgressValue((float)(i + 1) / (float)(_listPreload.Count));
        }

        yield return null;

        MonoSingleton<ObjectPools>.Instance.OnPreRenderTexture();
        // Characters are created only after their models are pooled, and only for the first battle
        // squad.
        GenerateAllCharacter(SingleTon<GameManager>.Instance.BattleSquadIndex[0]);

        GameSoundManager.Instance.SoundSFXPause = false;
        MonoSingleton<StageMapData>.Instance.LoadBg();
        Destroy(_progressLoading.gameObject);
    }

    /// <summary>
    /// Starts one model load for each monster enter entry across every wave; an entry whose monster
    /// table row is missing is skipped.
    /// </summary>
    private void PreLoadMonster()
    {
        for (int i = 0; i < SingleTon<GameManager>.Instance.MonsterEnterInfoList.Count; ++i)
        {
            Table_Monster monsterInfo = SingleTon<DataManager>.Instance.GetTableMonster(SingleTon<GameManager>.Instance.MonsterEnterInfoList[i].Index);

            if (monsterInfo != null)
            {
                _listPreload.Add(StartCoroutine(LoadGameObjectAsyncCallbackMonster("character", monsterInfo.MonsterModelID)));
            }
        }
    }

    /// <summary>
    /// For each entered PC found locally it loads the 3D model, the 2D model, the optional damaged
    /// 2D model and the models of its summon skills.
    /// </summary>
    private void PreLoadCharacter()
    {
        for (int i = 0, icount = _pcEnterInfo.Count; i < icount; ++i)
        {
            var pcInfo = _pcEnterInfo[i];
            ClientPcInfo clientPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcInfo.PCID);
            if (clientPCInfo != null)
            {
                _listPreload.Add(StartCoroutine(LoadGameObjectAsyncCallbackMonster("character", clientPCInfo.CurrentSkin.PCModelID)));
                _listPreload.Add(StartCoroutine(LoadGameObject("novelactor", clientPCInfo.CurrentSkin.PC2DModelID)));
                // The damaged 2D model is loaded only when the skin names one.
                if(string.IsNullOrEmpty(clientPCInfo.CurrentSkin.PC2DModelID_Damage) == false)
                {
                    _listPreload.Add(StartCoroutine(LoadGameObject("novelactor", clientPCInfo.CurrentSkin.PC2DModelID_Damage)));
                }

                foreach (SkillInfo skill in clientPCInfo.HaveSkillList)
                {
                    Table_SkillLevel skilllevelInfo = SingleTon<DataManager>.Instance.GetTableSkillLevel(skill.SkillKeyString, skill.SkillLevel);
                    // Only skills flagged as summon skills with a summon key add a summon model
                    // load.
                    if (skilllevelInfo.IsSummonSkill == 1 && string.IsNullOrEmpty(skilllevelInfo.SummonKeyString) == false)
                    {
                        Table_Summon tableSummon = SingleTon<DataManager>.Instance.GetTableSummon(skilllevelInfo.SummonKeyString);
                        if (tableSummon != null)
                        {
                            _listPreload.Add(StartCoroutine(LoadGameObjectAsyncCallbackMonster("character", tableSummon.SummonModelID)));
                        }
                    }

                }
            }
        }
    }

    /// <summary>
    /// Spawns the next wave: it takes the wave's group keys, collects the matching monster entries,
    /// creates each monster off to the side and walks it to its grid slot.
    /// </summary>
    public void GenerateMonster()
    {
        _currentWave++;
        int monsterIndex = 0;
        // Dequeue throws when no waves are left, so callers must check WaveMobGroup first.
        List<string> mobGroupString = WaveMobGroup.Dequeue();
        List<MonsterEnterInfo> monstersInGroup = new List<MonsterEnterInfo>();
        // Entries are gathered group key by group key, so spawn order follows the order of keys in
        // the wave.
        for (int i = 0; i < mobGroupString.Count; i++)
        {
            monstersInGroup.AddRange(_monsterEnterInfo.FindAll(m => m.MobGroupKeyString == mobGroupString[i]));
        }
        // Letter tags for repeated monsters; only eight letters exist.
        string[] abc = { "A", "B", "C", "D", "E", "F", "G", "H" };
        var skip = 0;
        foreach (MonsterEnterInfo monsterEnter in monstersInGroup)
        {
            Creature create = CreateCreature(MonoSingleton<StageMapData>.Instance.CreatureParent, monsterEnter, monsterEnter.GridPosIndex, eCreatureType.MONSTER, skip);
            skip++;
            _listCreature.Add(create);
            create.SetActorInfo(monsterEnter);
            // Shifted 50 units along x before SPOTMOVE so the monster moves into its spawn slot
            // instead of appearing there.
            create.transform.position = new Vector3(create.transform.position.x + 50f, create.transform.position.y, create.transform.position.z);
            create.SetMovePos(MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(monsterEnter.GridPosIndex));
            create.Fsm.ChangeState(eFSM_Creature_State.SPOTMOVE);

            // Tags are given only when this wave holds more than one entry with the same monster
            // index.
            var ChparSamememberCheck = monstersInGroup.FindAll(f => f.Index == monsterEnter.Index);
            if (ChparSamememberCheck.Count > 1)
            {
                // Counts every creature with that key still in _listCreature, this one included:
                // the third copy gives 3 and the tag "C". Monsters left from earlier waves also
                // move the letter.
                var sameTotail = GetCreatureSameIndex(monsterEnter.Index);
                create.NameTag = abc[sameTotail - 1];
            }

            monsterIndex++;
        }
     
    }

    /// <summary>
    /// Returns the monster entries of the next wave without dequeuing it; First throws when the
    /// queue is empty.
    /// </summary>
    public List<MonsterEnterInfo> GetCurrentMonsterEnterInfo()
    {
        List<string> monsterGroup = WaveMobGroup.First();
        List<MonsterEnterInfo> monstersInGroup = new List<MonsterEnterInfo>();
        for (int i = 0; i < monsterGroup.Count; i++)
        {
            monstersInGroup.AddRange(_monsterEnterInfo.FindAll(m => m.MobGroupKeyString == monsterGroup[i]));
        }
        return monstersInGroup;
    }

    /// <summary>
    /// Drops the pending HP result with this Trid; for buff effect type 82 it also shows the held
    /// passive buff of the same target and plays a fixed hit effect on it.
    /// </summary>
    internal void RemoveTargetResult(S2C_HP s2cHp)
    {
        int index = TargetResult.FindIndex(r=> r.Trid == s2cHp.Trid);
        if(index >= 0)
        {
            TargetResult.RemoveAt(index);

            // This display path has no IsBattle check, unlike BuffApply.
            if(s2cHp.BuffEffectType == 82)
            {
                S2C_APPLY_BUFF findBuff = ApplyBuffPassive.Find(p => p.Aid == s2cHp.Aid);
                if (findBuff != null)
                {
                    Table_BuffEffect_Client tablebuff = SingleTon<DataManager>.Instance.GetTableBuffEffect(findBuff.BuffTableKeyString);
                    Table_BuffEffect_Client.BuffDesc buffsort = tablebuff.GetBuffDesc(findBuff.BuffSortIndex);
                    Creature targetCreature = MonoSingleton<BattleManager>.Instance.GetCreature(findBuff.Aid);
                    List<UIBuffEffect> effectlist = _applyUIBuff.FindAll(a => a.creature == targetCreature);

                    UIBuffEffect newEffect = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBuffEffect", UIRoot.list[0].transform).GetComponent<UIBuffEffect>();
                    newEffect.gameObject.SetActive(false);
                    if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.NUMBER)
                    {
                        double value = Math.Truncate(findBuff.AttrValue * 100) / 100;
                        newEffect.SetBuffEffect(buffsort.BuffIcon, string.Format(buffsort.BuffEffectType_Desc, value), findBuff.Aid, findBuff.BuffID);

                    }
                    else if (buffsort.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT)
                    {
                        double value = Math.Truncate(findBuff.AttrValue * 100) / 100;
                        newEffect.SetBuffEffect(buffsort.BuffIcon, string.Format(buffsort.BuffEffectType_Desc, value * 100), findBuff.Aid, findBuff.BuffID);
                    }

                    // Uses the same one-second-per-icon stagger as BuffApply.
                    newEffect.Delay = _applyUIBuff.FindAll(uiBuff => uiBuff.creature == targetCreature).Count * 1f;

                    _applyUIBuff.Add(newEffect);

                    newEffect.creature = targetCreature;
                    Common.SetViewPoint(newEffect.creature.GetSpecialPos(eCreatureSpecialPositionType._buff), newEffect.transform);
                    StartCoroutine(coEffectShow(newEffect));
                    ApplyBuffPassive.Remove(findBuff);
                    // The held passive entry is removed, so each entry is shown at most once.
                    MonoSingleton<BattleManager>.Instance.PlayHitEffect_SkillAttack(null, targetCreature, eCreatureSpecialPositionType._buff, "FX_Hit_RailGun", 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// Creates every entered PC of one squad and returns only the new characters; the broadcast
    /// carries the whole creature list.
    /// </summary>
    public List<Creature> GenerateAllCharacter(int squadIndex, bool creatureinfo = true)
    {
        List<Creature> listResult = new List<Creature>();
        for (int i = 0, icount = _pcEnterInfo.Count; i < icount; ++i)
        {
            var pcInfo = _pcEnterInfo[i];
            // Entries whose PCID is zero or lower, or whose PC belongs to another squad, are
            // skipped.
            if (pcInfo.PCID > 0 && squadIndex == SingleTon<DataManager>.Instance.GetSquadNumber(pcInfo.PCID))
            {
                ClientPcInfo clientPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcInfo.PCID);
                Creature character = CreateCreature(MonoSingleton<StageMapData>.Instance.CreatureParent, clientPCInfo, pcInfo.GridPosIndex, eCreatureType.CHARACTER, i);
                character.SetActorInfo(pcInfo);
                _listCreature.Add(character);
                listResult.Add(character);
                // The aid is added only once, so creating a squad again keeps the first stored
                // info.
                if (_dicPcEnterInfo.ContainsKey(pcInfo.Aid) == false)
                {
                    _dicPcEnterInfo.Add(pcInfo.Aid, clientPCInfo);
                }
            }
        }

        // Callers can pass false to skip the info broadcast.
        if(creatureinfo)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreateCreatureInfo(_listCreature));
        }

        return listResult;
    }

    /// <summary>
    /// Creates the entered PCs listed in friendList using the network PC info; these are not added
    /// to _dicPcEnterInfo, so their HP packets are ignored.
    /// </summary>
    public List<Creature> GenerateAllCharacter(List<LO_ClientNetwork.PCInfo> friendList)
    {
        List<Creature> listResult = new List<Creature>();

        // Keeps only enter entries whose PCID appears in friendList, in enter-list order.
        List<PCEnterInfo> pcinfoList = _pcEnterInfo.FindAll(p => friendList.Find(f => f.PCId == p.PCID) != null);

        for (int i = 0, icount = pcinfoList.Count; i < icount; ++i)
        {
            var pcInfo = pcinfoList[i];
            if (pcInfo.PCID > 0)
            {
                LO_ClientNetwork.PCInfo info = friendList.Find(f => f.PCId == pcInfo.PCID);
                Creature character = CreateCreature(MonoSingleton<StageMapData>.Instance.CreatureParent, info, pcInfo.GridPosIndex, eCreatureType.CHARACTER, i);
                character.SetActorInfo(pcInfo);
                _listCreature.Add(character);
                listResult.Add(character);
            }
        }
        // Unlike the squad overload, this one always broadcasts.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreateCreatureInfo(_listCreature));
        return listResult;
    }

    /// <summary>
    /// Spawns each summon from the last summon packet on its team's side of the grid, then clears
    /// the list; it returns null when there are none.
    /// </summary>
    public List<Creature> GenerateSummon()
    {
        if(SummonEnterInfoList == null || SummonEnterInfoList.Count == 0)
        {
            return null;
        }

        List<Creature> listResult = new List<Creature>();

        GameObject tempObj = null;

        for (int i = 0; i < SummonEnterInfoList.Count; i++)
        {
            var info = SummonEnterInfoList[i];

            tempObj = new GameObject(string.Format("Creature{0}", string.Empty));
            tempObj.transform.SetParent(MonoSingleton<StageMapData>.Instance.CreatureParent);

            Creature temp = null;
            LineData targetLine = null;
            var summonInfo = SingleTon<DataManager>.Instance.GetTableSummon(info.Index);

            tempObj.name = string.Format("Summon {0}", summonInfo.Name);

            temp = tempObj.AddComponent<Summon>();
            Summon summon = temp as Summon;
            summon.InitCharacter(info);

            // Team 0 uses the player spawn slots; any other team id uses the monster slots.
            if (info.TeamId == 0)
            {
                var targetPos = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(info.GridPosIndex);
                targetLine = targetPos.GetComponent<LineData>();
                summon.transform.position = targetPos.position;
            }
            else
            {
                var targetPos = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(info.GridPosIndex);
                targetLine = targetPos.GetComponent<LineData>();
                summon.transform.position = targetPos.position;
            }

            // LineSpot is one-based: grid index 2 gives LineSpot 3.
            temp.LineSpot = info.GridPosIndex + 1;
            _listCreature.Add(temp);
            listResult.Add(temp);

            // Registers the summon with its grid line so RemoveCreature can find and clear it
            // there.
            targetLine.ListLineSummon.Add(summon);
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreateCreatureInfo(_listCreature));
        // Set to null so a second call returns null until a new summon packet arrives.
        SummonEnterInfoList = null;
        return listResult;
    }
    /// <summary>
    /// Builds a Character or an Enemy on a new GameObject at the spawn slot for grid index
    /// testindex; index appears only in the object name.
    /// </summary>
    private Creature CreateCreature(
        Transform parent,
        object netObject,
        int testindex = 0,
        eCreatureType creatureType = eCreatureType.CHARACTER, int index = 0)
    {
        GameObject tempObj = null;

        tempObj = new GameObject(string.Format("Creature{0}", testindex.ToString()));

        tempObj.transform.SetParent(parent);

        Creature temp = null;

        LineData targetLine = null;

        if (creatureType == eCreatureType.CHARACTER)
        {
            // Characters accept either ClientPcInfo or the network PCInfo, which is converted
            // here.
            var info = netObject as ClientPcInfo;

            if (info == null)
            {
                var subInfo = netObject as LO_ClientNetwork.PCInfo;
                info = new ClientPcInfo(subInfo);
            }

            Table_PC pc = SingleTon<DataManager>.Instance.GetTablePC(info.Index);

            tempObj.name = string.Format("Creature {1} {0}", pc.Name, index);

            temp = tempObj.AddComponent<Character>();
            Character character = temp as Character;
            character.InitCharacter(info);

            var targetPos = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(testindex);

            targetLine = targetPos.GetComponent<LineData>();
            character.transform.position = targetPos.position;
        }
        else
        {
            // Every non-character type takes the monster path and expects a MonsterEnterInfo.
            var info = netObject as MonsterEnterInfo;

            Table_Monster monster = SingleTon<DataManager>.Instance.GetTableMonster(info.Index);

            tempObj.name = string.Format("Creature {1} {0}", monster.Name, index);

            temp = tempObj.AddComponent<Enemy>();
            Enemy character = temp as Enemy;
            character.InitCharacter(info);

            var targetPos = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(testindex);
            targetLine = targetPos.GetComponent<LineData>();
            character.transform.position = targetPos.position;
        }

        // Grid index 0 gives LineSpot 1; RemoveCreature and GetCharacterGridIndex subtract the 1
        // again.
        temp.LineSpot = testindex + 1;
        // The line's creature slot is overwritten with the new creature.
        targetLine.LineCreature = temp;

        return temp;
    }


    #endregion

#region  브로드 캐스트 진행
    /// <summary>
    /// Resolves a projectile hit: it applies damage per target, places miss or hit effects, runs
    /// the destroy callback, checks cut-in destruction, and then re-broadcasts the message last.
    /// </summary>
    public void DamageCalcProjectileHit(EventSystem.Msg.ProjectileHited projectileHited)
    {
        if (projectileHited.Target != null)
        {
            List<Character> listUpdate = new List<Character>();
            // Non-null only for explosion projectiles, which get one shared effect after the loop
            // instead of one per target.
            ProjectileExplosion projetileExplosion = projectileHited.pProjectile as ProjectileExplosion;

            for (int i = 0; i < projectileHited.Target.Count; i++)
            {
                var target = projectileHited.Target[i];

                // A miss is a damaging projectile whose DoDamage returns false; a projectile
                // without damage always takes the else branch below.
                if (projectileHited.pProjectile.IsDamage && target != null && target.DoDamage(projectileHited.pProjectile.Damage, projectileHited.pProjectile.Hit) == false)
                {
                    // The miss flag is recorded per target for later listeners.
                    projectileHited.DicMisss[target] = true;
                    if (projectileHited.TargetGrid != null)
                    {
                        GameObject explosion = ExplosionEffect(projectileHited.pProjectile.Thrower,
                           projectileHited.TargetGrid.transform,
                           projectileHited.pProjectile.Hit,
                           projectileHited.pProjectile.HitEffectName,
                           projectileHited.pProjectile.ScaleHitEffect);

                        if (explosion != null)
                        {
                           // Sorting order 1 and the projectile's goal position put the miss
                           // effect at the impact point.
                           var sortGroup =  explosion.GetComponentInChildren<SortingGroup>();
                            if (sortGroup == null)
                            {
                                sortGroup = explosion.gameObject.AddComponent<SortingGroup>();
                            }
                            sortGroup.sortingOrder = 1;
                            explosion.transform.position = projectileHited.pProjectile.GetGoal();
                        }
                        // The destroy callback runs on a miss only when a target grid exists, and
                        // it can run once per target.
                        if(projectileHited.callbackDestroy != null)
                        {
                            projectileHited.callbackDestroy();
                        }
                    }
                }
                else
                {
                    if (projetileExplosion == null)
                    {
                        if (projectileHited.TargetGrid != null)
                        {
                            GameObject explosion = ExplosionEffect(projectileHited.pProjectile.Thrower,
                                projectileHited.TargetGrid.transform,
                                projectileHited.pProjectile.Hit,
                                projectileHited.pProjectile.HitEffectName,
                                projectileHited.pProjectile.ScaleHitEffect);
                            if (explosion != null)
                            {
                                var sortGroup = explosion.GetComponentInChildren<SortingGroup>();
                                if (sortGroup == null)
                                {
                                    sortGroup = explosion.gameObject.AddComponent<SortingGroup>();
                                }
                                sortGroup.sortingOrder = 1;
                                explosion.transform.position = projectileHited.pProjectile.GetGoal();
                            }
                        }
                        else 
                        {
                          
                            // With no target grid the hit effect is played on the creature, if the
                            // projectile names one.
                            if(target != null && string.IsNullOrEmpty(projectileHited.pProjectile.HitEffectName) == false)
                            {
                                PlayHitEffect_SkillAttack(projectileHited.pProjectile.Thrower,
                                target,
                                projectileHited.pProjectile.Hit,
                                projectileHited.pProjectile.HitEffectName,
                                projectileHited.pProjectile.ScaleHitEffect);
                            }
                        
                        }

                        if (projectileHited.callbackDestroy != null)
                        {
                            projectileHited.callbackDestroy();
                        }
                    }
                }
                // Sent for every entry, null targets included.
                EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(target));
            }

            // Explosion projectiles run the destroy callback once here, then show their effect at
            // the grid or, failing that, on the first target.
            if (projetileExplosion != null)
            {
                if (projectileHited.callbackDestroy != null)
                {
                    projectileHited.callbackDestroy();
                }

                if (string.IsNullOrEmpty(projectileHited.pProjectile.HitEffectName) == false)
                {
                    if (projectileHited.TargetGrid != null)
                    {
                        ExplosionEffect(projectileHited.pProjectile.Thrower,
                             projectileHited.TargetGrid.transform,
                             projectileHited.pProjectile.Hit,
                             projectileHited.pProjectile.HitEffectName,
                             projectileHited.pProjectile.ScaleHitEffect);
                    }
                    else if (projectileHited.Target.Count > 0)
                    {
                        ExplosionEffectTarget(projectileHited.pProjectile.Thrower,
                            projectileHited.Target[0],
                            projectileHited.pProjectile.Hit,
                            projectileHited.pProjectile.HitEffectName,
                            projectileHited.pProjectile.ScaleHitEffect);
                    }
                }
            }

            // Second pass: characters with no hits left whose IsCutinDestroy is true are gathered
            // into one BattleCutinDestroy broadcast.
            for (int i = 0; i < projectileHited.Target.Count; i++)
            {
                var target = projectileHited.Target[i];

                if (target != null && target.CreatureType == eCreatureType.CHARACTER && target.hitCount <= 0)
                {
                    Character character = target as Character;

                    if (character != null)
                    {
                        if (character.IsCutinDestroy())
                        {
                            listUpdate.Add(target as Character);
                        }
                    }


                }
            }

            if (listUpdate.Count > 0)
            {
                EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleCutinDestroy(listUpdate));
            }
        }

        // BroadcastLast goes out after the info and cut-in messages above.
        EventSystem.Handler.BroadcastLast(projectileHited);
    }




    /// <summary>
    /// Resolves a melee hit: it applies zero damage at a random hit point, shows the effect if the
    /// hit landed, checks cut-in destruction and re-broadcasts the message last.
    /// </summary>
    public void DamageCalcAttackHit(EventSystem.Msg.AttackHited msgAttackHit)
    {
        // Random.Range on ints excludes its maximum, hence the +1 so _hit_3 can be picked.
        eCreatureSpecialPositionType hitPosition = (eCreatureSpecialPositionType)UnityEngine.Random.Range((byte)eCreatureSpecialPositionType._hit_1, (byte)eCreatureSpecialPositionType._hit_3+1);
        if (!msgAttackHit.pTarget.DoDamage(0, hitPosition))
        {
            msgAttackHit.miss = true;
        }
        else
        {
            // An explicit hit position in the message overrides the random one.
            if(msgAttackHit.hitPos != eCreatureSpecialPositionType._None)
            {
                hitPosition = msgAttackHit.hitPos;

            }
            PlayHitEffect_SkillAttack(msgAttackHit.pAttacker,
                msgAttackHit.pTarget,
                hitPosition,
                msgAttackHit.hitEffectName,
                msgAttackHit.hitScale, msgAttackHit.hitEffettTime);
        }
            
        
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(msgAttackHit.pTarget));

        List<Character> listUpdate = new List<Character>();

        Creature target = msgAttackHit.pTarget;
        // A character with no hits left whose IsCutinDestroy is true triggers a cut-in destroy
        // broadcast.
        if (target.CreatureType == eCreatureType.CHARACTER && target.hitCount <= 0)
        {
            Character character = target as Character;
            if (character != null)
            {
                if (character.IsCutinDestroy())
                {
                    listUpdate.Add(target as Character);
                }
            }
        }

        if (listUpdate.Count > 0)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleCutinDestroy(listUpdate));
        }
        EventSystem.Handler.BroadcastLast(msgAttackHit);
    }

    /// <summary>
    /// Handles the event-system messages registered in Awake.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            // The hit messages are handled by DamageCalcProjectileHit and DamageCalcAttackHit, not
            // here.
            case EventSystem.eType.ProjectileHited:
                break;
            case EventSystem.eType.AttackHited:
                break;
            // The miss result comes from the target's post-motion check; a null target leaves the
            // message's miss flag unchanged.
            case EventSystem.eType.ProjectileMissCheck:
                {
                    EventSystem.Msg.ProjectileMissCheck missCheck = msg as EventSystem.Msg.ProjectileMissCheck;
                    var target = missCheck.Target;
                    if(target != null)
                    {
                        missCheck.miss = target.MissCheckAfterMotion();
                    }
               
                }
                break;

            // Stops tracking a removed buff icon so the per-creature delay count drops.
            case EventSystem.eType.RemoveUIBuff:
                {
                    var remobuff = msg as EventSystem.Msg.RemoveUIBuff;

                    if (_applyUIBuff.Contains(remobuff.uiBuffEffect))
                    {
                        _applyUIBuff.Remove(remobuff.uiBuffEffect);
                    }
                }
                break;
            case EventSystem.eType.GameMainUIShow:
                {
                    EventSystem.Msg.GameMainUIShow gmuis = msg as EventSystem.Msg.GameMainUIShow;
                    _mainRootNgui.SetActive(gmuis.show);
                }
                break;

            // Turn packets are handled again from this point until the next wave change stops
            // them.
            case EventSystem.eType.ReadyToGame:
                {
                    //턴마다 Start new turn 다시 받아서 큐만 띄우기
                    EventManager.BattleStartListening(this, (int)PacketIdDefine.START_NEW_TURN, HandlerPacketStartNewTurn); //비전투용도의 캐릭터블럭순서 출력만
                }
                break;
                
        }
    }
    #endregion 


    /// <summary>
    /// Spawns a pooled hit effect at a creature's anchor point, drawn just above it; returns null
    /// when there is no manager, no effect name or no target.
    /// </summary>
    public GameObject PlayHitEffect_SkillAttack(Creature attacker, Creature target, GlobalDefines.eCreatureSpecialPositionType hit, string effectName, float scale, float removeTime = 0.0f)
    {
        if (MonoSingleton<BattleManager>.GetInstance() == null)
            return null;

        // An empty name becomes "Hit" only when no remove time is given; with a remove time an
        // empty name returns null.
        if (string.IsNullOrEmpty(effectName) && removeTime == 0.0f)
            effectName = "Hit";

        if (string.IsNullOrEmpty(effectName))
            return null;

        if (target == null)
            return null;

        Vector3 pos = target.GetSpecialPos(hit);
        Vector3 rot = target.transform.eulerAngles;

        // Effects are parented under BattleObj, so StartBattle or StartLobbyBattle must have set
        // it.
        Transform transform = MonoSingleton<ObjectPools>.Instance.SpawnEffect(effectName, MonoSingleton<BattleManager>.Instance.BattleObj.transform, pos, rot, true, scale);
        if (transform != null)
        {
            var sortGroup = transform.GetComponentInChildren<SortingGroup>();
            if (sortGroup == null)
            {
                sortGroup = transform.gameObject.AddComponent<SortingGroup>();
            }
            // One above the target's order so the effect draws in front of it.
            sortGroup.sortingOrder = target.GetSortingOrder() + 1;

            // With a positive remove time the pooled object despawns itself; the component is
            // reused if the object already has one.
            if (removeTime > 0.0f)
            {
                AutoDespawnAfterEffect autoDestroy = transform.gameObject.GetComponent<AutoDespawnAfterEffect>();
                    if(autoDestroy == null)
                    autoDestroy = transform.gameObject.AddComponent<AutoDespawnAfterEffect>();
                autoDestroy.DoAutoDespawn(removeTime);
            }
            // Tells an effect animator, if present, where it hit and who was involved.
            FxAnimator projecttile = transform.GetComponentInChildren<FxAnimator>();
            if(projecttile != null)
            {
                projecttile.HitPos = hit;
                projecttile.SetOwner(attacker, target);
            }
        }

        return transform != null ? transform.gameObject : null;
    }

    /// <summary>
    /// Same as PlayHitEffect_SkillAttack, but the target is not checked for null.
    /// </summary>
    public GameObject ExplosionEffectTarget(Creature attacker, Creature target, GlobalDefines.eCreatureSpecialPositionType hit, string effectName, float scale, float removeTime = 0.0f)
    {
        if (MonoSingleton<BattleManager>.GetInstance() == null)
            return null;

        if (string.IsNullOrEmpty(effectName) && removeTime == 0.0f)
            effectName = "Hit";

        if (string.IsNullOrEmpty(effectName))
            return null;

        Vector3 pos = target.GetSpecialPos(hit);
        Vector3 rot = target.transform.eulerAngles;

        Transform transform = MonoSingleton<ObjectPools>.Instance.SpawnEffect(effectName, MonoSingleton<BattleManager>.Instance.BattleObj.transform, pos, rot, true, scale);
        if (transform != null)
        {
            var sortGroup = transform.GetComponentInChildren<SortingGroup>();
            if(sortGroup == null)
            {
                sortGroup = transform.gameObject.AddComponent<SortingGroup>();
            }
            sortGroup.sortingOrder = target.GetSortingOrder() + 1;
            if (removeTime > 0.0f)
            {
                AutoDespawnAfterEffect autoDestroy = transform.gameObject.GetComponent<AutoDespawnAfterEffect>();
                if (autoDestroy == null)
                    autoDestroy = transform.gameObject.AddComponent<AutoDespawnAfterEffect>();
                autoDestroy.DoAutoDespawn(removeTime);
            }
            FxAnimator projecttile = transform.GetComponentInChildren<FxAnimator>();
            if (projecttile != null)
            {
                projecttile.HitPos = hit;
                projecttile.SetOwner(attacker, target);
            }

        }
        return transform != null ? transform.gameObject : null;
    }

    /// <summary>
    /// Spawns an effect at a transform's position with zero rotation; callers set any sorting order
    /// themselves.
    /// </summary>
    public GameObject ExplosionEffect(Creature attacker, Transform target, GlobalDefines.eCreatureSpecialPositionType hit, string effectName, float scale, float removeTime = 0.0f)
    {
        if (MonoSingleton<BattleManager>.GetInstance() == null)
            return null;


        Vector3 pos = target.transform.position;
        Vector3 rot = target.transform.eulerAngles;
        // The target's rotation is discarded, so explosions always spawn unrotated.
        rot = Vector3.zero;

        Transform transform = MonoSingleton<ObjectPools>.Instance.SpawnEffect(effectName, MonoSingleton<BattleManager>.Instance.BattleObj.transform, pos, rot, true, scale);
        if (transform != null)
        {
            if (removeTime > 0.0f)
            {
                AutoDespawnAfterEffect autoDestroy = transform.gameObject.GetComponent<AutoDespawnAfterEffect>();
                if (autoDestroy == null)
                    autoDestroy = transform.gameObject.AddComponent<AutoDespawnAfterEffect>();
                autoDestroy.DoAutoDespawn(removeTime);
            }
            FxAnimator projecttile = transform.GetComponentInChildren<FxAnimator>();
            if (projecttile != null)
            {
                projecttile.HitPos = hit;
                projecttile.SetOwner(attacker, null);
            }

            return transform.gameObject;
        }
        return null;
    }



    /// <summary>
    /// First character whose PC table key matches; null if none does.
    /// </summary>
    public Character GetCharacter(string key)
    {
        Character target = null;
        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        target = listChar.Find(c => c.TablePC.Key == key);

        if (target == null)
        {
            target = listChar.Find(c => c.TablePC.Key == key);
        }

        return target;
    }

    public List<Creature> GetCreatureKey(string key)
    {
        return _listCreature.FindAll(c => c.GetTableKey() == key);
    }

    public List<Character> GetCharacter()
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        return listChar;
    }

    /// <summary>
    /// Converts one-based LineSpot values back to grid indices, in list order.
    /// </summary>
    public List<int> GetCharacterGridIndex()
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        return listChar.Select(p => p.LineSpot - 1).ToList();
    }


    /// <summary>
    /// First character with this PC id, or null.
    /// </summary>
    public Character GetCharacter(UInt64 pcid)
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        return listChar.Find(c => c.GetPcID() == pcid);
    }

    /// <summary>
    /// Matches on the one-based LineSpot, not the grid index.
    /// </summary>
    public Character GetCharacterLineSpot(int lineSpot)
    {

        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        return listChar.Find(c => c.LineSpot== lineSpot);
    }


    /// <summary>
    /// Linear search by actor id; null when no creature matches.
    /// </summary>
    public Creature GetCreature(UInt64 aid)
    {
        return _listCreature.Find(c => c.GetAid() == aid);
    }

    /// <summary>
    /// Zero aids are skipped; an unknown aid yields a null entry, so the result has one entry per
    /// non-zero aid.
    /// </summary>
    public List<Enemy> GetMonster(List<UInt64> TargetAidList)
    {
        List<Enemy> listChar = _listCreature.OfType<Enemy>().ToList();
        List<Enemy> listAid = TargetAidList.Where(p => p != 0).Select(p => listChar.Find(l => l.GetAid() == p)).ToList();
        return listAid;
    }

    /// <summary>
    /// Same rules as GetMonster, over every creature type.
    /// </summary>
    public List<Creature> GetCreature(List<UInt64> TargetAidList)
    {
        List<Creature> listAid = TargetAidList.Where(p => p != 0).Select(p => _listCreature.Find(l => l.GetAid() == p)).ToList();
        return listAid;
    }

    /// <summary>
    /// Keeps zero aids too, so the result matches the input length entry for entry, with null where
    /// nothing matches.
    /// </summary>
    public List<Creature> GetTarget(List<UInt64> TargetAidList)
    {
        List<Creature> listChar = _listCreature;
        List<Creature> listAid = TargetAidList.Select(p => listChar.Find(l => l != null && l.GetAid() == p)).ToList();
        return listAid;
    }


    /// <summary>
    /// One entry per input aid, null for aids that are not characters.
    /// </summary>
    public List<Character> GetCharacter(List<UInt64> TargetAidList)
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        List<Character> listAid = TargetAidList.Select(p => listChar.Find(l => l.GetAid() == p)).ToList();
        return listAid;
    }

    /// <summary>
    /// First enemy whose monster table key matches; null if none does.
    /// </summary>
    public Enemy GetMonsterAid(string key)
    {
        Enemy target = null;
        List<Enemy> listChar = _listCreature.OfType<Enemy>().ToList();

        target = listChar.Find(c => c.TableMonster.Key == key);

        if (target == null)
        {
            target = listChar.Find(c => c.TableMonster.Key == key);
        }

        return target;
    }

    /// <summary>
    /// Counts creatures sharing a table key; GenerateMonster uses this count to pick letter tags.
    /// </summary>
    public int GetCreatureSameIndex(string key)
    {
        return _listCreature.FindAll(c => c.GetTableKey() == key).Count;
    }

    /// <summary>
    /// Collects enemies, plus enemy summons of SummonType 2, whose distance |targetCell + cell + 1|
    /// is within skillDist; cell 0 against target cell 1 gives 2.
    /// </summary>
    public List<Creature> GetMonsterCellDist(int cell, int skillDist)
    {
        List<Creature> resultList = new List<Creature>();

        List<Enemy> listChar = _listCreature.OfType<Enemy>().ToList();

        List<Summon> listSummon = _listCreature.OfType<Summon>().Where(l => l.SummonGroup == SUMMON_GROUP.ENMEY_SUMMON && l.TableSummon.SummonType == 2).ToList();

        foreach (Enemy charTarget in listChar)
        {
            var targetSpot = charTarget.Cell;

            var castCellDist = Mathf.Abs(targetSpot + cell + 1);
            if (castCellDist <= skillDist)
            {
                resultList.Add(charTarget);
            }
        }

        foreach (Summon summon in listSummon)
        {
            var targetSpot = summon.Cell;

            var castCellDist = Mathf.Abs(targetSpot + cell + 1);
            if (castCellDist <= skillDist)
            {
                if(summon.SummonGroup == SUMMON_GROUP.ENMEY_SUMMON && summon.TableSummon.SummonType != 1)
                {
                    resultList.Add(summon as Creature);
                }
            }
        }

        return resultList;
    }

    /// <summary>
    /// Same distance rule over characters only.
    /// </summary>
    public List<Creature> GetPcCellDist(int cell, int skillDist)
    {
        List<Creature> resultList = new List<Creature>();

        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        foreach (Character charTarget in listChar)
        {
            var targetSpot = charTarget.Cell;

            var castCellDist = Mathf.Abs(targetSpot + cell + 1);
            if (castCellDist <= skillDist)
            {

                resultList.Add(charTarget);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Characters inside a square around the caster: caster at cell 1, row 0 and target at cell 2,
    /// row 1 with skillDist 1 qualifies.
    /// </summary>
    public List<Creature> GetPcBuffDist(Creature Caster, int skillDist)
    {
        List<Creature> resultList = new List<Creature>();

        List<Character> listChar = _listCreature.OfType<Character>().ToList();

        foreach (Character charTarget in listChar)
        {
            var targetSpot = charTarget.Cell;
            var targetRow = charTarget.Row;
            var castCellDist = Mathf.Abs(Caster.Cell - targetSpot);
            var castRowDist = Mathf.Abs(Caster.Row - targetRow);
            if (castCellDist <= skillDist && castRowDist <= skillDist)
            {
                resultList.Add(charTarget);
            }
        }

        return resultList;
    }

    /// <summary>
    /// Sends each listed creature its turn and displayed-turn info, then removes every non-summon
    /// creature missing from the turn list.
    /// </summary>
    public void SetTurnInfo(List<TurnInfo> turninfo, List<TurnInfo> viewTurninfo)
    {
        for (int i = 0; i < turninfo.Count; ++i)
        {
            Creature target = _listCreature.Find(c => c.GetAid() == turninfo[i].Aid);
            if (target != null)
            {
                target.SetTurnInfo(turninfo[i]);
            }
        }

        for (int i = 0; i < viewTurninfo.Count; ++i)
        {
            Creature target = _listCreature.Find(c => c.GetAid() == viewTurninfo[i].Aid);
            if (target != null)
            {
                target.SetViewTurnInfo(viewTurninfo[i]);
            }
        }

        // Walks backwards because RemoveCreature shrinks _listCreature.
        for (int i = _listCreature.Count - 1; i >= 0; i--)
        {
           Creature target = _listCreature[i];

            if(target != null)
            {
                TurnInfo findTurnInfo = turninfo.Find(p => p.Aid == target.GetAid());
                if (findTurnInfo == null && target.CreatureType != eCreatureType.SUMMON)
                {
                    RemoveCreature(target);
                }
            }
        }
    }

    /// <summary>
    /// Starts execution: each character's turn value takes the server value, the list is re-sorted
    /// by round value, selection is cleared and the acting creatures are queued in the order given.
    /// </summary>
    public void PlayGame(UIBattleCreature[] actionCreature)
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        foreach (Character character in listChar)
        {
            character.CurrentTurnValue = character.NetTurnValue;
        }
        // The sort reorders _listCreature in place, which changes the order of every later lookup
        // and iteration.
        _listCreature.Sort(Common.SortRoundValue);
        MonoSingleton<BattleManager>.Instance.AllCharacterNonSelect();

        foreach (UIBattleCreature battleTarget in actionCreature)
        {
            actionQueue.Enqueue(battleTarget);
        }
    }

    /// <summary>
    /// Removes a listed creature: summons are also taken off both player and monster grid lines, a
    /// delete is broadcast, and its GameObject is destroyed.
    /// </summary>
    public void RemoveCreature(Creature creature)
    {
        if (_listCreature.Contains(creature) == true)
        {
            if(creature != null && creature.CreatureType == eCreatureType.SUMMON)
            {
                // Summons may sit on either side, so both line tables are checked at LineSpot
                // minus one.
                LineData findLine = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot - 1);

                if(findLine != null)
                {
                    if (findLine.ListLineSummon.Contains(creature as Summon))
                    {
                        findLine.ListLineSummon.Remove(creature as Summon);
                    }
                }
                LineData monsterLine = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot - 1);
                if (monsterLine != null && monsterLine.ListLineSummon.Contains(creature as Summon))
                {
                    monsterLine.ListLineSummon.Remove(creature as Summon);
                }
            }

            EventSystem.Handler.Broadcast(new EventSystem.Msg.DeleteCreature(creature.GetAid()));

            // Destroy is deferred to the end of the frame, but the list entry is removed now.
            Destroy(creature.gameObject);
            _listCreature.Remove(creature);
        }
    }

    /// <summary>
    /// Acts only when the aid belongs to a Summon; any other creature with that aid is left alone.
    /// </summary>
    public void RemoveCreature(UInt64 aid)
    {
        Summon findCreature = _listCreature.Find(c => c.GetAid() == aid) as Summon;
        if (findCreature != null)
        {
            LineData findLine = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(findCreature.LineSpot - 1);

            if(findLine != null)
            {
                if (findLine.ListLineSummon.Contains(findCreature))
                {
                    findLine.ListLineSummon.Remove(findCreature);
                }
            }
            LineData monsterLine = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(findCreature.LineSpot - 1);
            if (monsterLine != null && monsterLine.ListLineSummon.Contains(findCreature))
            {
                monsterLine.ListLineSummon.Remove(findCreature);
            }
            EventSystem.Handler.Broadcast(new EventSystem.Msg.DeleteCreature(findCreature.GetAid()));

            Destroy(findCreature.gameObject);
            _listCreature.Remove(findCreature);
        }
    }


    /// <summary>
    /// Pending results in which this creature is the doer.
    /// </summary>
    internal List<S2C_HP> GetTargetFromAidDamage(Creature target)
    {
        return TargetResult.FindAll(r => r.Aid_Doer == target.GetAid());
    }

    /// <summary>
    /// First pending result whose target is this creature; null if none.
    /// </summary>
    internal S2C_HP GetTargetDamage(Creature target)
    {
        return TargetResult.Find(r => r.Aid == target.GetAid());
    }

    internal S2C_HP GetTargetDamage(ulong aid)
    {
        return TargetResult.Find(r => r.Aid == aid);
    }

    internal S2C_HP GetTargetMissCheckDamage(Creature target)
    {
        return TargetResult.Find(r => r.Aid == target.GetAid());
    }

    /// <summary>
    /// True only for the eight listed BuffEffectType values.
    /// </summary>
    private bool RealLast(S2C_HP s2cHP)
    {
        switch (s2cHP.BuffEffectType)
        {
            case 65:
            case 66:
            case 67:
            case 68:
            case 70:
            case 71:
            case 72:
            case 73:
                return true;
            default:
                return false;
        }
    }

    public List<S2C_HP> GetAidDoerDamage(Creature Doer)
    {
        return TargetResult.FindAll(r => r.Aid_Doer == Doer.GetAid());
    }

    /// <summary>
    /// Replaces the pending result with the same Trid, or adds the new one.
    /// </summary>
    internal void AddTargetResult(S2C_HP s2cHp)
    {
        int index = TargetResult.FindIndex(r => r.Trid == s2cHp.Trid);
        if (index >= 0)
        {
            TargetResult[index] = s2cHp;
        }
        else
        {
            TargetResult.Add(s2cHp);
        }
    }

    public void RemoveAllTargetResult()
    {
        TargetResult.Clear();
    }

    /// <summary>
    /// Clears the action queue and runs every pending result whose target is still present through
    /// DamageCalcAttackHit, last to first; results are not removed here.
    /// </summary>
    public void EndRound()
    {
        actionQueue.Clear();

        for (int i = TargetResult.Count - 1; i >= 0; i--)
        {
            S2C_HP s2cHp = TargetResult[i];
            Creature target = _listCreature.Find(c => c.GetAid() == s2cHp.Aid);
            if (target == null)
            {
                continue;
            }

            // Targets already removed are skipped above, so their results are neither applied nor
            // cleared.
            MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new EventSystem.Msg.AttackHited(target, null, string.Empty, 1f, 0f, eCreatureSpecialPositionType._hit_1));
        }
    }

    /// <summary>
    /// Broadcasts a touch with allRemove set, which clears every creature's touch state.
    /// </summary>
    public void AllMonsertNonSelect()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(null, false, false, null) { allRemove = true });
    }

    public void OneMonsertNonSelect(Creature creature)
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(creature, false, false, null) { allRemove = true });
    }

    /// <summary>
    /// Same clear as AllMonsertNonSelect, followed by a grid-off message.
    /// </summary>
    public void AllMonsertGridOff()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(null, false, false, null) { allRemove = true });
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOff());
    }

    /// <summary>
    /// Puts every Enemy in the DIE state; characters and summons are untouched.
    /// </summary>
    public void AllMonsterDie()
    {
        List<Enemy> listEnemy = _listCreature.OfType<Enemy>().ToList();
        foreach (Enemy enemy in listEnemy)
        {
            enemy.Fsm.ChangeState(eFSM_Creature_State.DIE);
        }
    }

    /// <summary>
    /// Makes each creature selectable as an attack target, wiring its OnTargetCreature callback.
    /// </summary>
    public void SetCreatureTargetPossible(List<Creature> targetSelect)
    {
        foreach (Creature target in targetSelect)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(target, true, false, target.OnTargetCreature) { IsAttackeSelect = true });
        }
    }

    public void AllCharacterNonSelect()
    {
        List<Character> listChar = _listCreature.OfType<Character>().ToList();
        foreach (Character character in listChar)
        {
            EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(character, false, false, null));
        }
    }

    /// <summary>
    /// Makes one character selectable, with its OnSelectCreature as the callback.
    /// </summary>
    public void SetCharacterSelectPossible(Character targetSelect)
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(targetSelect, true, false, targetSelect.OnSelectCreature));
    }

    /// <summary>
    /// True while any projectile of this round is in flight or any creature is in a state other
    /// than IDLE or CHARGEIDLE; false for an empty field.
    /// </summary>
    public bool IsDirecting()
    {
        if (MonoSingleton<BattleManager>.Instance.ProjecTileManager.NumOfProjectilesInCurRound() > 0)
        {
            return true;
        }

        for (int i = 0; i < _listCreature.Count; i++)
        {
            Creature creature = _listCreature[i];
            if (creature != null
                && creature.Fsm.GetCurrentStateID() != eFSM_Creature_State.IDLE
                && creature.Fsm.GetCurrentStateID() != eFSM_Creature_State.CHARGEIDLE)
            {
                return true;
            }
        }

        return false;
    }

    public void AllCreatureFadeIn()
    {
        _listCreature.ForEach(p => p.FadeIn(0.5f));
    }

    /// <summary>
    /// After the frame ends, finds the CreateObject actions in initialized states of these
    /// PlayMaker FSMs and pools one instance of each prefab they create.
    /// </summary>
    private IEnumerator PreloadFx(PlayMakerFSM[] playMaker)
    {
        yield return new WaitForEndOfFrame();

        if (playMaker == null || playMaker.Length == 0)
        {
            yield break;
        }

        foreach (PlayMakerFSM maker in playMaker)
        {
            if (maker == null)
            {
                continue;
            }

            foreach (HutongGames.PlayMaker.FsmState state in maker.FsmStates)
            {
                // States that are not initialized are skipped, and their actions are not
                // preloaded.
                if (!state.IsInitialized)
                {
                    continue;
                }

                foreach (HutongGames.PlayMaker.FsmStateAction action in state.Actions)
                {
                    HutongGames.PlayMaker.Actions.CreateObject create = action as HutongGames.PlayMaker.Actions.CreateObject;
                    if (create == null || create.gameObject == null || create.gameObject.Value == null)
                    {
                        continue;
                    }

                    GameObject fxObject = create.gameObject.Value;
                    AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync("fxeffect", fxObject.name, typeof(GameObject));
                    // A null request ends the whole scan.
                    if (request == null)
                        yield break;
                    yield return StartCoroutine(request);
                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(fxObject.name, 1, request.GetAsset<GameObject>());
                }
            }
        }
    }

    /// <summary>
    /// Pools one instance of each prefab listed on the creature's effect component, without loading
    /// from a bundle; null entries are skipped.
    /// </summary>
    private void PreloadFx(CreatureFxEffect fxEffect)
    {
        if (fxEffect == null || fxEffect.ListFxEffect.Count == 0)
        {
            return;
        }

        for (int i = 0; i < fxEffect.ListFxEffect.Count; i++)
        {
            GameObject fx = fxEffect.ListFxEffect[i];
            if (fx != null)
            {
                MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(fx.name, 1, fx);
            }
        }
    }
}
