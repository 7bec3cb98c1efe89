/*
 * Runs one character in the lodging scene. It loads the character's model under itself, sizes
 * colliders from the model's bounds, attaches its UI, and ticks a repeating behaviour tree once
 * per fixed update. Walking goes through a PolyNavAgent, whose events switch between move and
 * idle01 animations and turn the DirectionChecker on or off. Listeners for favor-point, gift and
 * skin-change responses are registered in Start, after the model has loaded. A skin change stops
 * the tree and rebuilds everything through RefreshSkin, which restarts the tree. SetClientPc must
 * run before Start, because Start reads the current skin's model ID.
 */
using EventSystem.Msg;
using HighlightingSystem;
using LO_ClientNetwork;
using PolyNav;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class LodgingCharacter : BehaviourState
{
    /// <summary>
    /// Renderers whose shared material has a _Color property with nonzero alpha. Each one lines up
    /// by index with _listRendererBlock.
    /// </summary>
    protected Renderer[] rendererObjects;
    /// <summary>
    /// Holds one property block per entry in rendererObjects, at the same index. Each block is
    /// filled from its renderer, so existing overrides are kept.
    /// </summary>
    protected List<MaterialPropertyBlock> _listRendererBlock = new List<MaterialPropertyBlock>();
    /// <summary>
    /// In the shown code only DIR_NONE is ever assigned: in Awake and when coMove arrives.
    /// </summary>
    public enum COLLSIONDIR : byte
    {
        DIR_NONE,
        DIR_LEFT,
        DIR_RIGHT,
    }

    /// <summary>
    /// A thin box as wide as the model and 0.1 high. It gets trigger contacts with NavObstacle
    /// objects, and GetDirVec reads its leading edge.
    /// </summary>
    BoxCollider2D _collier2D;
    /// <summary>
    /// A box on the pick child that covers the model's full width and height.
    /// </summary>
    BoxCollider _colliderPick;
    ClientPcInfo _clientPcInfo;
    LodgingCharacterPick _characterPick;
    Vector3 _myStartPos = Vector3.zero;
    Vector3 _myFirstPos = Vector3.zero;
    /// <summary>
    /// The destination of the last Move or coMove. IsCollision and GetDirVec measure against it.
    /// </summary>
    Vector3 _targetPos = Vector3.zero;
    Vector3 _moveDir = Vector3.zero;
    Transform _trans= null;
    bool _joypadMove = false;
    float _moveAngle = 0;
    /// <summary>
    /// The model bounds that both colliders are sized from.
    /// </summary>
    Bounds bound = new Bounds();
    /// <summary>
    /// Stories still attached to this character. IsDelete removes entries from it, and
    /// OnBtnClickStory picks the first unread one.
    /// </summary>
    List<Table_PCStory> _listGetPcStory = new List<Table_PCStory>();
    PolyNavAgent _naveAgent;
    DirectionChecker _goDir = null;
    HUDText _hudText;
    /// <summary>
    /// Set by OnBlink. The coBlink loop keeps running only while this is true.
    /// </summary>
    bool _blink = false;
    UILogdingfavorSelect _favorSelect;
    SortingGroup _sGroup;
    HighlightingSystem.Highlighter h;
    /// <summary>
    /// Root of the behaviour tree. It is kept so RefreshSkin can restart coAction with the same
    /// tree.
    /// </summary>
    BehaviourNode _bt;
    public bool IsModelLoad { get; set; }
    public COLLSIONDIR IsCollsionDir { get; set; }
    /// <summary>
    /// Defaults to -1. Start copies it to the pick component once, so it must be set before Start
    /// runs.
    /// </summary>
    public int Depth { get; set; }

    public ClientPcInfo ClientPcInfo 
    { 
        get 
        { 
            return _clientPcInfo;
        }
    }

    public CreatureAnimator Animator { get; set; }
    public CreatureSpecialPosition SpecialPosition { get; set; }
    public Table_PC TablePC { get; set; }
    public Vector3 FirstPos { get { return _myFirstPos; } }
    public Transform Trans { get { return _trans; } }
    public HUDText HUDText { get { return _hudText; } }

    /// <summary>
    /// Awake creates the agent before OnEnable subscribes to the agent's events. Unity runs Awake
    /// first for the same component.
    /// </summary>
    void Awake()
    {
        IsModelLoad = false;
        IsCollsionDir = LodgingCharacter.COLLSIONDIR.DIR_NONE;

        _naveAgent = gameObject.AddComponent<PolyNavAgent>();
        _naveAgent.maxSpeed = 6;
        _naveAgent.mass = 2;
        _naveAgent.slowingDistance = 0;
        _goDir = gameObject.AddComponent<DirectionChecker>();
        // Stays disabled until OnNavigationStarted turns it on. Reaching the destination or an
        // invalid destination turns it off again.
        _goDir.enabled = false;
        Depth = -1;
    }
    public void SetNavMap(PolyNav2D map)
    {
        _naveAgent.map = map;
    }

    void OnDestroy()
    {
        // Drops the listeners that Start registered with this object as their owner.
        EventManager.StopListening(this);
    }




    void OnEnable()
    {
        // These handlers call Animator, which Start assigns only after the model has loaded.
        _naveAgent.OnDestinationInvalid += OnDestinationInvalid;
        _naveAgent.OnDestinationReached += OnDestinationReached;
        _naveAgent.OnNavigationStarted += OnNavigationStarted;
    }
    void OnDisable()
    {
        _naveAgent.OnDestinationInvalid -= OnDestinationInvalid;
        _naveAgent.OnDestinationReached -= OnDestinationReached;
        _naveAgent.OnNavigationStarted -= OnNavigationStarted;
    }

    /// <summary>
    /// Waits for the model to be instantiated, then one more frame, before using the children. The
    /// packet listeners are registered only after that, so their handlers can rely on
    /// SpecialPosition.
    /// </summary>
    IEnumerator Start()
    {
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _clientPcInfo.CurrentSkin.PCModelID, transform, true));

        yield return new WaitForEndOfFrame();
        EventManager.StartListening(this, 66u, HandlePakcetGiveFavorpoint);
        EventManager.StartListening(this, 86u, HandlePakcetGift);
        EventManager.StartListening(this, 87u, HandlePakcetSetSkin);
        _myFirstPos = transform.localPosition;
        _sGroup = gameObject.AddComponent<SortingGroup>();
        _trans = transform;
        // Takes the first child as the loaded model and makes it the pick target.
        _characterPick = transform.GetChild(0).gameObject.AddComponent<LodgingCharacterPick>();
        _characterPick.SetCharacter(this);
        _characterPick.Depth = Depth;
        Animator = GetComponentInChildren<CreatureAnimator>();
        SpecialPosition = this.GetComponentInChildren<CreatureSpecialPosition>();

        // Example: bounds 2.4 wide give a floor box of 2.4 by 0.1, centred on the pivot.
        bound = Common.GetMaxBoundMesh(this.gameObject);
        _collier2D = gameObject.AddComponent<BoxCollider2D>();
        _collier2D.offset = Vector2.zero;
        _collier2D.size = new Vector3(bound.size.x, 0.1f, 1);

        _colliderPick = _characterPick.gameObject.AddComponent<BoxCollider>();
        // Turns the world-space bounds centre into an offset from the character. For example, a
        // bound centre of (3,1.5,0) with the character at (3,0,0) gives a centre of (0,1.5,0).
        _colliderPick.center = bound.center - transform.position;
        _colliderPick.size = new Vector3(bound.size.x, bound.size.y, 1);

        // A kinematic body with no gravity and frozen rotation. It lets the trigger callbacks fire
        // while the agent and transform drive the movement.
        var rb = gameObject.AddComponent<Rigidbody2D>();
        rb.gravityScale = 0.0f;
        rb.constraints = RigidbodyConstraints2D.FreezeRotation;
        _sGroup.sortingOrder = 5;
        rb.isKinematic = true;
       
        // The tree starts only after the Animator and colliders exist.
        CreateAction();

        // The overlap UI is added only when DataManager reports this PC as an overlap with the
        // squad.
        if (SingleTon<DataManager>.Instance.IsOverlapIsSquadPc(_clientPcInfo))
        {
            UILogdingOverlap pc = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingOverlap")).GetComponent<UILogdingOverlap>();
            pc.SetLodgingCharacter(this);
        }



        rendererObjects = this.gameObject.GetComponentsInChildren<Renderer>(true);
        // Keeps only renderers whose material has a _Color property with nonzero alpha, the same
        // filter RefreshSkin uses.
        rendererObjects = Array.FindAll(rendererObjects, r => r.sharedMaterial && r.sharedMaterial.HasProperty("_Color") && r.sharedMaterial.color.a != 0);
        for (int i = 0; i < rendererObjects.Length; ++i)
        {
            _listRendererBlock.Add(new MaterialPropertyBlock());
            // Copies the renderer's current overrides into the new block.
            rendererObjects[i].GetPropertyBlock(_listRendererBlock[i]);
        }


        // HUD text follows the bubble point and shows at most 2 entries.
        _hudText = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("HUDText")).GetComponent<HUDText>();
        _hudText.gameObject.AddComponent<UIFollowTarget>().target = GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._bubble);
        _hudText.max_count = 2;

        // The favor-select UI appears only for PCs in the favor list whose ActorBodyType is not 1.
        if(SingleTon<DataManager>.Instance.GetFavorPCList().Contains(_clientPcInfo.PCId)
            && _clientPcInfo.PCTable.ActorBodyType != 1)
        {
            _favorSelect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingfavorSelect")).GetComponent<UILogdingfavorSelect>();
            _favorSelect.SetLodgingCharacter(this);
        }
    }
    /// <summary>
    /// Editor helper that resizes both colliders from GetMaxBoundMesh. It needs Start to have run,
    /// because it fetches the existing BoxCollider2D and uses _characterPick.
    /// </summary>
    [ContextMenu("UpdateBoundBox Mesh")]
    public void UpdateBoundBoxMesh()
    {
        bound = Common.GetMaxBoundMesh(this.gameObject);
        _collier2D = gameObject.GetComponent<BoxCollider2D>();
        _collier2D.offset = Vector2.zero;
        _collier2D.size = new Vector3(bound.size.x, 0.1f, 1);

        _colliderPick = _characterPick.gameObject.GetComponent<BoxCollider>();
        if (_colliderPick == null)
        {
            _colliderPick = _characterPick.gameObject.AddComponent<BoxCollider>();
        }
        _colliderPick.center = bound.center - transform.position;
        _colliderPick.size = new Vector3(bound.size.x, bound.size.y, 1);
    }
    /// <summary>
    /// Same as UpdateBoundBoxMesh, but the bounds come from Common.GetMaxBound.
    /// </summary>
    [ContextMenu("UpdateBoundBox")]
    public void UpdateBoundBox()
    {
        bound = Common.GetMaxBound(this.gameObject);
        _collier2D = gameObject.GetComponent<BoxCollider2D>();
        _collier2D.offset = Vector2.zero;
        _collier2D.size = new Vector3(bound.size.x, 0.1f, 1);

        _colliderPick = _characterPick.gameObject.GetComponent<BoxCollider>();
        if (_colliderPick == null)
        {
            _colliderPick = _characterPick.gameObject.AddComponent<BoxCollider>();
        }
        _colliderPick.center = bound.center - transform.position;
        _colliderPick.size = new Vector3(bound.size.x, bound.size.y, 1);
    }



    /// <summary>
    /// Removes the pick child, the favor UI and all model children, then reloads the model for the
    /// current skin. The BoxCollider2D, SortingGroup and Rigidbody2D on the root survive and are
    /// reused. The pick collider, renderer lists, HUD and favor UI are rebuilt, and coAction
    /// restarts with the same tree.
    /// </summary>
    IEnumerator RefreshSkin()
    {
        Destroy(_characterPick.gameObject);
        if (_favorSelect != null)
        {
            Destroy(_favorSelect.gameObject);
        }
        // This also removes the old model, so the new model loads into an empty transform.
        NGUITools.DestroyChildren(transform);

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("character", _clientPcInfo.CurrentSkin.PCModelID, transform, true));

        yield return new WaitForEndOfFrame();
        // As in Start, the child lookups happen one frame after the model load finishes.
        _characterPick = transform.GetChild(0).gameObject.AddComponent<LodgingCharacterPick>();
        _characterPick.SetCharacter(this);


        Animator = GetComponentInChildren<CreatureAnimator>();
        SpecialPosition = this.GetComponentInChildren<CreatureSpecialPosition>();

        bound = Common.GetMaxBoundMesh(this.gameObject);

        _collier2D = gameObject.GetComponent<BoxCollider2D>();
        _collier2D.offset = Vector2.zero;
        _collier2D.size = new Vector3(bound.size.x, 0.1f, 1);


        // The pick child is new, so its collider is added rather than fetched.
        _colliderPick = _characterPick.gameObject.AddComponent<BoxCollider>();
        _colliderPick.center = bound.center - transform.position;
        _colliderPick.size = new Vector3(bound.size.x, bound.size.y, 1);
        _sGroup.sortingOrder = 5;

        // The old renderers were destroyed along with the old model, so both lists are rebuilt
        // from the new model.
        rendererObjects = null;
        _listRendererBlock = null;
        _listRendererBlock = new List<MaterialPropertyBlock>();

        rendererObjects = this.gameObject.GetComponentsInChildren<Renderer>(true);
        rendererObjects = Array.FindAll(rendererObjects, r => r.sharedMaterial && r.sharedMaterial.HasProperty("_Color") && r.sharedMaterial.color.a != 0);
        for (int i = 0; i < rendererObjects.Length; ++i)
        {
            _listRendererBlock.Add(new MaterialPropertyBlock());
            rendererObjects[i].GetPropertyBlock(_listRendererBlock[i]);
        }


        if (_hudText != null)
        {
            Destroy(_hudText);
        }
        _hudText = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("HUDText")).GetComponent<HUDText>();
        _hudText.gameObject.AddComponent<UIFollowTarget>().target = GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._bubble);
        _hudText.max_count = 2;

        if (SingleTon<DataManager>.Instance.GetFavorPCList().Contains(_clientPcInfo.PCId)
            && _clientPcInfo.PCTable.ActorBodyType != 1)
        {
            _favorSelect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingfavorSelect")).GetComponent<UILogdingfavorSelect>();
            _favorSelect.SetLodgingCharacter(this);
        }
        // Started by name so that HandlePakcetSetSkin can stop it with StopCoroutine("coAction").
        StartCoroutine("coAction", _bt);
    }

    /// <summary>
    /// Blinking raises the sorting order from 5 to 10, so this character draws above the ones at 5.
    /// The Highlighter is looked up or added once, then a blue-to-cyan flash runs at frequency 1.
    /// </summary>
    public void OnBlink(bool blink)
    {

        if(blink)
        {
            _sGroup.sortingOrder = 10;
        }
        else
        {
            _sGroup.sortingOrder = 5;
        }
        _blink = blink;


        if (h == null)
        {
            h = GetComponent<HighlightingSystem.Highlighter>();
            if (h == null)
            {
                h = gameObject.AddComponent<HighlightingSystem.Highlighter>();
            }
        }

        if (blink)
        {
            h.OccluderOn();
            h.FlashingOn(Color.blue, Color.cyan, 1f);
        }
        else
        {
            h.OccluderOff();
            h.FlashingOff();
        }
    }
    /// <summary>
    /// Moves each renderer's _Color back and forth between its material colour and gray. time rises
    /// by deltaTime until it reaches 1, then inver flips and time falls back toward 0. Each leg
    /// takes about one second, whatever the frame rate. Color.Lerp clamps t, so overshooting past 1
    /// or below 0 shows as the end colour. After the first frame where _blink is false, every
    /// original colour is restored.
    /// </summary>
    IEnumerator coBlink()
    {
        float time = 0;
        float inver = 1;
        Color[] colors = null;
        if (colors == null)
        {
            colors = new Color[rendererObjects.Length];
            for (int i = 0; i < rendererObjects.Length; i++)
            {
                colors[i] = rendererObjects[i].sharedMaterial.color;
                var _myMaterialPropertyBlock = _listRendererBlock[i];
                _myMaterialPropertyBlock.SetColor("_Color", colors[i]);
            }
        }
        while (true)
        {           

            time += Time.deltaTime * inver;
            for (int i = 0; i < rendererObjects.Length; i++)
            {
                Color c = (Color)_listRendererBlock[i].GetVector("_Color");
                c = Color.Lerp(colors[i], Color.gray, time);
                _listRendererBlock[i].SetColor("_Color", c);
                rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
            }
            if (time >= 1 || time <= 0)
            {
                inver *= -1;
            }
            if (!_blink)
            {
                break;
            }
            yield return null;
        }
        for (int i = 0; i < rendererObjects.Length; i++)
        {
            _listRendererBlock[i].SetColor("_Color", colors[i]);
            rendererObjects[i].SetPropertyBlock(_listRendererBlock[i]);
        }
    }

    /// <summary>
    /// Acts only on success for this PC. It shows the add-favor popup with a value of 1, spawns
    /// hearts at the breast point, and removes the favor-select UI and clears its field.
    /// </summary>
    private void HandlePakcetGiveFavorpoint(LO_ClientNetwork.WebResponseState obj)
    {
        var response = obj as W2C_GIVE_FAVORPOINT;
       
        if (response.result.ErrorCode == 0 && _clientPcInfo != null && response.result.TargetPCID == _clientPcInfo.PCId)
        {
            var favorObject = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingAddFovor")).GetComponent<UILogdingAddFovor>();
            favorObject.SetLodgingCharacter(this, 1);

            Transform spawnTrans = SpecialPosition.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast);
            Vector3 angle = this.transform.eulerAngles;
            MonoSingleton<ObjectPools>.Instance.SpawnEffect("FavorpointHearts", spawnTrans, spawnTrans.position, angle, true, 1.0f);

            if(_favorSelect != null)
            {
                Destroy(_favorSelect.gameObject);
                _favorSelect = null;
            }
        }
    }

    /// <summary>
    /// Acts only on success for this PC. Any running coAction or RefreshSkin is stopped before the
    /// rebuild starts, so two rebuilds never run at once. Message "736" is then shown with the PC
    /// name and skin name.
    /// </summary>
    private void HandlePakcetSetSkin(LO_ClientNetwork.WebResponseState obj)
    {
        var response = obj as W2C_SET_SKIN;

        if (response.result.ErrorCode == 0 && response.result.ApplyPCID == _clientPcInfo.PCId)
        {
            StopCoroutine("coAction");
            StopCoroutine("RefreshSkin");
            StartCoroutine("RefreshSkin");

            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Format("736", Common.GetPCName(_clientPcInfo), _clientPcInfo.CurrentSkin.SkinName));
        }
    }
    /// <summary>
    /// Adds up GiveFavorPoint over the reward entries for this PC, then divides by 100 with integer
    /// division. For example, 150 and 250 give 400, shown as 4, while 150 alone shows as 1. If skin
    /// keys are present, it sends a set-skin request for the first key only.
    /// </summary>
    void HandlePakcetGift(LO_ClientNetwork.WebResponseState obj)
    {
        var response = obj as W2C_GIFT;
        if (response.result.ErrorCode == 0 && response.result.TargetPCID == _clientPcInfo.PCId)
        {
            if (response.result.RewardInfo.FavorRewardList != null)
            {
                var favorObject = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UILogdingAddFovor")).GetComponent<UILogdingAddFovor>();

                uint favorPoint = 0;

                foreach (var item in response.result.RewardInfo.FavorRewardList)
                {
                    if (item.PCID == _clientPcInfo.PCId)
                    {
                        favorPoint += item.GiveFavorPoint;
                    }
                }
               
                favorObject.SetLodgingCharacter(this, (uint)(favorPoint/100));
                Transform spawnTrans = SpecialPosition.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast);
                Vector3 angle = this.transform.eulerAngles;
                MonoSingleton<ObjectPools>.Instance.SpawnEffect("FavorpointHearts", spawnTrans, spawnTrans.position, angle, true, 1.0f);
            }

            if(response.result.RewardInfo.PCSkinKeyList != null)
            {
                for (int i = 0; i < response.result.RewardInfo.PCSkinKeyList.Count; i++)
                {
                    LO_ClientNetwork.C2WPacket.Send_C2W_SET_SKIN(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, response.result.TargetPCID, response.result.RewardInfo.PCSkinKeyList[0]);
                    break;
                }               
            }           
        }
    }
    /// <summary>
    /// Works only after Start or RefreshSkin has assigned SpecialPosition.
    /// </summary>
    public Transform GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType posType)
    {
        return SpecialPosition.GetSpecialTransform(posType);
    }

    public Vector3 GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType posType)
    {
        return SpecialPosition.GetSpecialPos(posType);
    }

    /// <summary>
    /// Each call builds a new tree and starts another coAction for it.
    /// </summary>
    public void CreateAction()
    {
       _bt = CreateBehaviourTree();
        StartCoroutine("coAction", _bt);
    }

    public void SetPcStory(List<Table_PCStory> listStory)
    {
        _listGetPcStory = listStory;
    }

    public void SetClientPc(ClientPcInfo pc)
    {
        _clientPcInfo = pc;
    }
    /// <summary>
    /// Removes every story whose StoryNo appears in storyNo. It returns true only when that leaves
    /// the list empty, and false when the list was already empty on entry. For example, with
    /// stories {3,5}, passing [3] leaves {5} and returns false, then passing [5] returns true.
    /// </summary>
    public bool IsDelete(List<int> storyNo)
    {
        if (_listGetPcStory.Count == 0)
            return false;

        foreach(var index in storyNo)
        {
            _listGetPcStory.RemoveAll(l => l.StoryNo == index);
        }

        if(_listGetPcStory.Count == 0)
        {
            return true;
        }

        return false;
      
    }

    /// <summary>
    /// Touching a NavObstacle trigger calls the agent's OnInvalid.
    /// </summary>
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (string.Equals(collision.gameObject.tag, "NavObstacle"))
        {
            _naveAgent.OnInvalid();
        }
    }

    public ClientPcInfo GetClient()
    {
        return _clientPcInfo;
    }

    /// <summary>
    /// Opens the first unread story: it sets the story and its start dialog on GameManager, then
    /// switches to the dialog scene. With no stories, it stores this character on GameManager
    /// instead. If every story has been read, nothing happens.
    /// </summary>
    public void OnBtnClickStory()
    {
        if (_listGetPcStory.Count > 0)
        {
            for (int i = 0; i < _listGetPcStory.Count; i++)
            {
                Table_PCStory pcstory = _listGetPcStory[i];
                if (!SingleTon<DataManager>.Instance.IsPCStoryRead(pcstory.StoryNo))
                {
                    SingleTon<GameManager>.Instance.CurrentPCStory = _listGetPcStory[i];
                    SingleTon<GameManager>.Instance.CutsceneIndex = _listGetPcStory[i].StartStoryDialog;
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_DialogNovel", true, false));
                    break;
                }
            }
        }
        else
        {
            SingleTon<GameManager>.Instance.LodgingCharacter = this;
        }
    }
    /// <summary>
    /// Converts degrees into a unit step. x = cos(-r) = cos r and y = -sin(-r) = sin r, so 90 gives
    /// (0,1) and 180 gives (-1,0). An angle of 0 clears _joypadMove but still moves one unit along
    /// (1,0).
    /// </summary>
    public void SetDirection(float dir)
    {
        _moveAngle = dir;
        _joypadMove = true;
        if (dir == 0)
        { _joypadMove = false; }
        float radian = Mathf.Deg2Rad * _moveAngle;
        float dirx = 1.0f * Mathf.Cos(-radian);
        float diry = -1.0f * Mathf.Sin(-radian);

        Vector3 vdir = new Vector3(dirx, diry);

        Move(vdir);
    }

    /// <summary>
    /// Ticks the tree once per fixed update with no end. Only StopCoroutine by name ends it.
    /// </summary>
    IEnumerator coAction(BehaviourNode bt)
    {
        while (true)
        {
            yield return new WaitForFixedUpdate();
            bt.Behave(this);
        }
    }

    /// <summary>
    /// dest is an offset from the current local position. The resulting local-space point becomes
    /// the agent's destination, and the method returns whether the agent accepted it.
    /// </summary>
    public bool Move(Vector3 dest)
    {        
        _myStartPos = _trans.localPosition;

        Bounds bound = _collier2D.bounds;
       
        _targetPos = _myStartPos + dest;
        return MoveNave(_myStartPos + dest);
    }

    /// <summary>
    /// Returns true only while idle01 is the current animation.
    /// </summary>
    public bool IsAction()
    {
        if(Animator.GetCurrentAnimType() == GlobalDefines.eAndroidAnimationType.idle01)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Moves in a straight line without navigation. A positive x direction faces yaw 0 and anything
    /// else faces yaw 180. It gives up after 5 seconds, and snaps exactly to the destination when
    /// IsCollision reports arrival.
    /// </summary>
    IEnumerator coMove(Vector3 dest)
    {
        Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.move, true);
        Vector3 vOri = _trans.localPosition;
        Vector3 vDest = vOri + dest;
        _targetPos = vDest;
        _moveDir = (vDest - vOri).normalized;

        if (_moveDir.x > 0)
            _trans.localEulerAngles = new Vector3(this.transform.rotation.eulerAngles.x, 0, this.transform.rotation.eulerAngles.z);
        else
            _trans.localEulerAngles = new Vector3(this.transform.rotation.eulerAngles.x, 180, this.transform.rotation.eulerAngles.z);

        float limitTime = 5;
        float time = 0;
        while (true)
        {
            time += Time.deltaTime;
            if (time >= limitTime)
            {
                yield break;
            }
            _trans.localPosition += _moveDir * GlobalDefines.Const.SPOT_MOVE_SPEED * Time.deltaTime;
            if (IsCollision())
            {
                _trans.localPosition = vDest;
                Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                IsCollsionDir = LodgingCharacter.COLLSIONDIR.DIR_NONE;
                yield break;
            }
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Points _moveDir at the target, then returns the collider's leading edge on x with the
    /// current y. The max side is used for x &gt; 0, and the min side for zero or negative x.
    /// </summary>
    public Vector2 GetDirVec()
    {
        Vector3 loca = _trans.localPosition;
        _moveDir = (_targetPos - loca).normalized;

        if (_moveDir.x >0)
            return new Vector2(_collier2D.bounds.max.x, loca.y);
        else
            return new Vector2(_collier2D.bounds.min.x, loca.y);
    }

    public bool MoveNave(Vector3 dest)
    {
        return _naveAgent.SetDestination(dest);
    }

   
    void OnNavigationStarted()
    {
        Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.move, true);
        _goDir.enabled = true;
    }
    void OnDestinationReached()
    {
        Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
        _goDir.enabled = false;
    }
    void OnDestinationInvalid()
    {
        Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
        _goDir.enabled = false;
    }

    /// <summary>
    /// Arrival test: true once the character has travelled farther than the start-to-target
    /// distance, or is within 1 unit of the target. For example, going from (0,0) to (3,0), the
    /// position (2.2,0) is 0.8 away, so it counts as arrived.
    /// </summary>
    bool IsCollision()
    {
        float curDis = Mathf.Abs((_trans.localPosition - _myStartPos).magnitude);
        float desDis = Mathf.Abs((_targetPos - _myStartPos).magnitude);
        if (curDis > desDis)
        { return true; }

        float lastDis = Mathf.Abs((_trans.localPosition - _targetPos).magnitude);
        float limitLength = 1.0f;
        if (lastDis < limitLength)
        {
            return true;
        }

        return false;
    }

    void OnTriggerEnter(Collider other)
    {

    }

   /// <summary>
   /// A Repeater around a Sequence that runs BTRandomPointMove, BTDelay(2), BTRandomValue(15) and
   /// BTVictoryMotion in that order.
   /// </summary>
   BehaviourNode CreateBehaviourTree()
    {
        Sequence rMove = new Sequence("rMove", new BehaviourNode[]{
            new BTRandomPointMove(),
            new BTDelay(2),
            new BTRandomValue(15),
            new BTVictoryMotion()
        });

        var repeater = new Repeater(rMove);
        return repeater;
    }
    /// <summary>
    /// Reports the agent's pathPending flag.
    /// </summary>
    public bool IsMove()
    {
        return _naveAgent.pathPending;
    }

    /// <summary>
    /// Destroys the favor-select UI object if one exists.
    /// </summary>
    public void DestroyFavor()
    {
        if (_favorSelect != null)
        {
            Destroy(_favorSelect.gameObject);
        }
    }
}
