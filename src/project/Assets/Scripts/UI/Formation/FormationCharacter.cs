/*
 * Places one squad character on the formation screen. LoadModel attaches a Character or Enemy
 * component and starts its formation init coroutine. InitEnemyLobby loads a model asynchronously
 * and fits a BoxCollider to its mesh bounds so it can be hit by raycasts. FormationLineSpot stores
 * the slot and derives Coll from it. The paired FormationCharacterPick reads ClientPcInfo and
 * FormationLineSpot from here, and LoadModel's completion callback can call its Pick. PlaySkill
 * hands a prepared skill to the battle round state machine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LO_ClientNetwork;
using EventSystem;

public class FormationCharacter : BehaviourState
{
    private BoxCollider _collier;
    private int _lineSpot;

    private Bounds bound = new Bounds();

    private ClientPcInfo _clientPcInfo = null;
    public bool IsModelLoad { get; set; }

    public ClientPcInfo ClientPcInfo
    {
        get { return _clientPcInfo; }
    }

    public int FormationLineSpot
    {
        get { return _lineSpot; }
        set
        {
            _lineSpot = value;
            // Coll is the spot modulo 3, so spot 7 gives Coll 1, and spots 0, 3 and 6 all give 0.
            Coll = _lineSpot % 3;
        }
    }
    public int Coll { get; set; }
    public CreatureAnimator Animator { get; set; }
    private CreatureSpecialPosition SpecialPosition;
    private Character chr;
    private UIExplorationing _goExplorationing;

    public FormationCharacterPick FormationCharacterPick
    {
        get { return _formationCharacterPick; }
        set { _formationCharacterPick = value; }
    }

    private FormationCharacterPick _formationCharacterPick;
    void Awake()
    {
        IsModelLoad = false;
    }

     public Vector3 GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
     {
        // Works only after the ClientPcInfo overload of LoadModel has added a Character; chr is
        // null otherwise.
        return chr.GetSpecialPos(posType);
     }
    // Use this for initialization
    void Start()
    {
        // A SortingGroup is added once at Start so the model's renderers are sorted as one unit.
        this.gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();

    }

    public void LoadModel(string modelID, bool reset_Scale = false)
    {
        // Each call adds another Enemy component and runs its formation init as a coroutine owned
        // by this component.
        Enemy e = gameObject.AddComponent<Enemy>();
        StartCoroutine(e.InitEnemyFormation(modelID, reset_Scale));
        
        
    }
    /// <summary>
    /// 캐릭터 모델을 로드한다.
    /// </summary>
    /// <param name="client">일반 정보 </param>
    /// <param name="selectCharacter">특정정보 - Stamina 표시시 사용한다.</param>
    public void LoadModel(ClientPcInfo client, ClientPcInfo selectCharacter, bool reset_Scale = false)
    {
        _clientPcInfo = client;

        chr = gameObject.AddComponent<Character>();
        // Runs when the character's formation init finishes. It shows the exploration marker set
        // through SetExplorationing, and it picks this character automatically when squad position
        // changing is on and this is the selected character.
        StartCoroutine(chr.InitCharacterFormation(client, reset_Scale, () =>
        {
            if (_goExplorationing != null)
                _goExplorationing.gameObject.SetActive(true);
            
            if(SingleTon<GameManager>.Instance.IsSquadPosChangeButton && client == selectCharacter)
            {
                FormationCharacterPick.Pick();
            }
        }));
    }

    public IEnumerator InitEnemyLobby(string modelID, bool reset_Scale = false)
    {
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", modelID, transform, reset_Scale));

        IsModelLoad = true;

        // The collider is fitted to the largest mesh bounds. The centre becomes an offset from
        // this transform's position, and the depth is fixed at 1.
        bound = Common.GetMaxBoundMesh(gameObject);

        _collier = gameObject.AddComponent<BoxCollider>();

        _collier.center = bound.center - gameObject.transform.position;
        _collier.size = new Vector3(bound.size.x, bound.size.y, 1);
        
        Animator = GetComponentInChildren<CreatureAnimator>();

        if (chr != null)
            chr.InitRendererObjects();
    }

    public void PlaySkill(GlobalDefines.eAndroidAnimationType skillType, List<Enemy> enemys,  Table_Skill t)
    {
        AttackTargetInfo ap = new AttackTargetInfo();
        Creature c = this.GetComponent<Character>();

        c.ReadySkill = skillType;
        c.ActionType = GlobalDefines.eActionType.TARGETATTACk;
        c.TargetAidList = new List<ulong>();

        // Targets are collected only when the skill's animation has no EventSelfEffect event;
        // self-effect skills go in with an empty target list.
        if(c.Animator.GetEventCount(c.ReadySkill, "EventSelfEffect") == 0)
        {
            foreach (Enemy e in enemys)
            {
                c.TargetAidList.Add(e.GetAid());
            }
        }

        c.ReadySkillTable = t;
        // The Character is handed to the round state machine's character-turn state together with
        // a fresh, empty AttackTargetInfo.
        MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.ChangeState(GlobalDefines.eFSM_BattleRound_State.RoundCharacterTurn, c, ap, null);
    }

    public void SetExplorationing(UIExplorationing go)
    {
        _goExplorationing = go;
    }


    IEnumerator coAction(BehaviourNode bt)
    {
        while (true)
        {
            yield return null;
            // Ticks the tree once per frame, starting the frame after the call, and stops once
            // Behave returns the status whose numeric value is 0.
            if ((int)bt.Behave(this) == 0)
            {
                yield break;
            }
        }
    }

    BehaviourNode CreateBehaviourTree(GlobalDefines.eAndroidAnimationType skillType)
    {
        // The tree repeats forever: check the action, delay, then attack with the given skill
        // type.
        Sequence seqAttack = new Sequence("attackEnemy", new BTEnemyAttack(skillType));

        Sequence seqAIUserBattle = new Sequence("aiUserBattle",
            new BTActionCheck(),
            new BTDelay(),
            seqAttack);

        Repeater loop = new Repeater(seqAIUserBattle);

        return loop;
    }
}
