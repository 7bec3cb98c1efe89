/*
 * Builds a visual-novel cutscene when the scene starts. It picks the cutscene chosen in
 * GameManager, loads that cutscene's dialog script rows, and turns each row into a run of node
 * components parented under the ConversationManager object. Start points the character and
 * static-image cameras at their render textures, creates the VNSceneManager/ActorManager object
 * and the dialog panel, then calls CreateNode once per row in table order. CreateNode carries
 * state from one row to the next through the _before* fields, so rows must be fed in script order.
 * OnDestroy clears the static DialogNovelInst and undoes the UI and key-listener changes that
 * Start made.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EventSystem.Msg;
using UnityEngine;
using NodeEditorFramework;

public class Scene_DialogNovel : SceneBase
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, and GetClass returns it, so it is null before Start
    /// runs and after the scene is destroyed.
    /// </summary>
    public static Scene_DialogNovel DialogNovelInst;

    /// <summary>
    /// Start replaces this with a new four-slot array: slots 0, 1 and 2 are the left, right and
    /// center character targets, and slot 3 is the static-image target.
    /// </summary>
    public RenderTexture[] pcRenderTexture;

    public GameObject[] modelParent;
    /// <summary>
    /// Needs at least three entries, because Start assigns render texture slots 0 to 2 to cameras 0
    /// to 2 in matching order.
    /// </summary>
    public Camera[] pcCamera;
    public GameObject StaticImageCamera;
    public GameObject actorParent;
    public bool View;
    private Panel_DialogNovel _panelDialogNovel;
    /// <summary>
    /// Start hands the four off-screen transforms to ActorManager; this class does not use them
    /// itself.
    /// </summary>
    [SerializeField] protected Transform offscreen_left;
    [SerializeField] protected Transform offscreen_right;
    [SerializeField] protected Transform offscreen_top;
    [SerializeField] protected Transform offscreen_bottom;
    /// <summary>
    /// Start copies these Vector2 values into ActorManager._leftDest and _righDest, so changing
    /// them after Start does not reach the manager.
    /// </summary>
    [SerializeField] protected Vector2 _leftActorPos;
    [SerializeField] protected Vector2 _righActorPos;
    [SerializeField] private Transform _uiCam;
    
    public Transform CamTrans { get { return _uiCam; } }

    private Panel_DialogNovelView view;
    private bool bSwitch;
    private Vector2 vViewPos = Vector2.zero;

    /// <summary>
    /// Order matters here. _panelDialogNovel must exist before the CreateNode loop, because a
    /// nickname choice row binds the panel's OnNickNameInputShow. The ConversationManager singleton
    /// must also be reachable, because every node is parented under its GameObject.
    /// </summary>
    public override void Start()
    {
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.DIALOGNOVE;
        Panel_GameNotice panelPopup = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();
        // Hides the main game UI for the length of the cutscene and turns on sequence key
        // handling; OnDestroy reverses both.
        EventSystem.Handler.Broadcast(new GameMainUIShow(false));
        DialogNovelInst = this;
        KeyListener.GetClass().isPlaySequence = true;

        // Render textures load from Resources by fixed path. Resources.Load returns null for a
        // missing asset, and the as-cast gives null on a type mismatch.
        pcRenderTexture = new RenderTexture[4];
        pcRenderTexture[0] = Resources.Load("Texture/CharacterRenderTexture_NovelLeft", typeof(RenderTexture)) as RenderTexture;

        pcRenderTexture[1] = Resources.Load("Texture/CharacterRenderTexture_NovelRight", typeof(RenderTexture)) as RenderTexture;

        pcRenderTexture[2] = Resources.Load("Texture/CharacterRenderTexture_NovelCenter", typeof(RenderTexture)) as RenderTexture;

        pcRenderTexture[3] = Resources.Load("Texture/StaticRenderTexture", typeof(RenderTexture)) as RenderTexture;

        pcCamera[0].targetTexture = pcRenderTexture[0];
        pcCamera[1].targetTexture = pcRenderTexture[1];
        pcCamera[2].targetTexture = pcRenderTexture[2];
        StaticImageCamera.GetComponent<Camera>().targetTexture = pcRenderTexture[3];

        // A fresh manager object is created on every Start. ActorManager gets its off-screen
        // anchors and left/right destinations from this scene's inspector fields.
        GameObject vnSceneManager = new GameObject("NovelSceneManager");
        vnSceneManager.AddComponent<VNSceneManager>();
        ActorManager actorManager = vnSceneManager.AddComponent<ActorManager>();
        actorManager.offscreen_left = this.offscreen_left;
        actorManager.offscreen_right = this.offscreen_right;
        actorManager.offscreen_top = this.offscreen_top;
        actorManager.offscreen_bottom = this.offscreen_bottom;
        actorManager._leftDest = _leftActorPos;
        actorManager._righDest = _righActorPos;

        Node viewNode = null;
        // The dialog panel goes under the last UIRoot in the list, while the notice panel above
        // uses the first one.
        _panelDialogNovel = NGUITools.AddChild(UIRoot.list.Last().gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DialogNovel")).GetComponent<Panel_DialogNovel>();

        var cutSceneIndex = SingleTon<GameManager>.Instance.CutsceneIndex;
        var cutscene = SingleTon<DataManager>.Instance.GetCutScene(cutSceneIndex);
        // With no cutscene for the index, Start stops here. Textures, managers and the panel are
        // already set up, but no music plays and no nodes are built.
        if (cutscene == null)
        {
            return;
        }
        var dialog = cutscene.FileName;
        if (!string.IsNullOrEmpty(cutscene.BGMFileName))
        {
            GameSoundManager.Instance.PlayMusic(cutscene.BGMFileName);
        }

        // An empty cutscene file name falls back to a fixed default script key.
        List<Table_DialogScript> dt = SingleTon<DataManager>.Instance.GetDialogScript(string.IsNullOrEmpty(dialog)? "DG_Ch01Stage01_1" : dialog);

        // Both singletons are reparented under this scene object, so destroying the scene object
        // in the hierarchy destroys them too.
        MonoSingleton<VNSceneManager>.Instance.starting_conversation = MonoSingleton<ConversationManager>.Instance;
        MonoSingleton<VNSceneManager>.Instance.transform.parent = this.transform;
        MonoSingleton<ConversationManager>.Instance.transform.parent = this.transform;

        // CreateNode receives lastNode by value, so every row starts with null and chains only its
        // own nodes.
        Node lastNode = null;
        // Rows run in list order. This matters because the background and face-change comparisons
        // in CreateNode look at nodes left by earlier rows.
        foreach (Table_DialogScript script in dt)
        {
            this.CreateNode(MonoSingleton<ConversationManager>.Instance.gameObject, script, lastNode, ref viewNode);
        }

    }

    /// <summary>
    /// Undoes Start: clears the static instance, stops coroutines, turns off sequence key handling
    /// and broadcasts the main UI back on.
    /// </summary>
    public override void OnDestroy()
    {
        DialogNovelInst = null;
        base.OnDestroy();
        base.StopAllCoroutines();
        KeyListener.GetClass().isPlaySequence = false;
        pcRenderTexture = null;
        _panelDialogNovel = null;
        EventSystem.Handler.Broadcast(new GameMainUIShow(true));
    }

    /// <summary>
    /// Holds the most recent background node across rows; a new SetBackground is created only when
    /// the row's image name differs from this node's.
    /// </summary>
    private BgNameNode _beforeBgNameNode;
    private SetBackground _beforeSetBackground;
    /// <summary>
    /// Holds the latest face-change node per slot across rows, so the next row can compare face
    /// image names with it.
    /// </summary>
    private ChangeActorFaceNode _beforeLeftFaceNode;
    private ChangeActorFaceNode _beforeRightFaceNode;
    private ChangeActorFaceNode _beforeCenterFaceNode;

    /// <summary>
    /// Turns one script row into zero or more node children of startSonversation, in a fixed order:
    /// background, place name, actor entrances (L, R, C), face changes, static image, activations,
    /// dialogue, choice, exits, screen effect, extra effect. Every node gets the row's Key.
    /// lastNode follows the most recently created node, and at the end only that node receives
    /// NextDialogScript as NextKey. A row that creates nothing leaves NextKey unset, unless a
    /// non-null lastNode was passed in.
    /// </summary>
    protected void CreateNode(GameObject startSonversation, Table_DialogScript script, Node lastNode, ref NodeEditorFramework.Node viewNode)
    {
        if (!string.IsNullOrEmpty(script.BG_ImageName))
        {
            // Example: rows with background images A, A, B create background nodes only for the
            // first and third rows, because the comparison uses the previous node's
            // BackGroundName, which survives across CreateNode calls.
            if (_beforeSetBackground == null || !_beforeSetBackground.BackGroundName.Equals(script.BG_ImageName))
            {
                var setBackground = NGUITools.AddChild(startSonversation, "Set Background");
                var setBg = setBackground.AddComponent<SetBackground>();
                setBg.SetBGName(script.BG_ImageName);
                setBg.key = script.Key;
                lastNode = setBg;
                EditNodeView("SetBackground", ref viewNode, setBg);

                _beforeSetBackground = setBg;
            }            
        }

        // Place-name nodes are not deduplicated: every row with a BG_Name gets one.
        if (!string.IsNullOrEmpty(script.BG_Name))
        {
            var bgName = NGUITools.AddChild(startSonversation, "BgNameNode");
            var setBgName = bgName.AddComponent<BgNameNode>();
            setBgName.key = script.Key;
            setBgName.bgName = script.BG_Name;
            setBgName.bgDesc = script.BG_Description;
            lastNode = setBgName;
            EditNodeView("BgNameNode", ref viewNode, setBgName);
        }

        DIALOG_SPEAKER dialogSpeakerL = (DIALOG_SPEAKER)script.Dialog_Speaker;
        string actorFaceL = script.Char_ImageName_L;
        if (!string.IsNullOrEmpty(actorFaceL))
        {
            var actorNameL = script.Char_Name_L;
            APPEAR_EFFECT appearEffectL = (APPEAR_EFFECT)script.Char_AppearEffect_L;
            OFF_EFFECT offEffectL = (OFF_EFFECT)script.Char_OffEffect_L;
            // An empty display name falls back to the name ResourceManager resolves from the image
            // name; every slot below repeats this fallback.
            if (string.IsNullOrEmpty(actorNameL))
            {
                actorNameL = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorFaceL);
            }
            // NONE and __MAX__ both mean no entrance, so a row can name a left image without
            // creating an EnterActorNode.
            if (appearEffectL != APPEAR_EFFECT.NONE && appearEffectL != APPEAR_EFFECT.__MAX__)
            {
                string newFace = script.Char_ImageVarName_L;
                string animation = script.Char_AnimationAdd_L;
                SCG_ACTIVATION scg = (SCG_ACTIVATION)script.Char_SCGActivation_L;
                var enterActat = NGUITools.AddChild(startSonversation, "Enter Actor");
                var enterActor = enterActat.AddComponent<EnterActorNode>();
                enterActor.actor_name = actorNameL;
                enterActor.actor_prefab_name = actorFaceL;
                enterActor.destination = Actor_Positions.LEFT;
                enterActor.startPosition = appearEffectL;
                enterActor.key = script.Key;
                enterActor.new_faceimage = newFace;
                var rightAppear = (APPEAR_EFFECT)script.Char_AppearEffect_R;
                var centerAppear = (APPEAR_EFFECT)script.Char_AppearEffect_C;
                // nowFinish is cleared only on the last entrance of the row in L, R, C order, so
                // the left node gets false only when neither right nor center has an entrance
                // effect. Example: with left and center entering, left keeps its default and
                // center gets false. The test reads the appear effect fields, not whether the
                // right or center image names are set.
                if (rightAppear == APPEAR_EFFECT.NONE || rightAppear == APPEAR_EFFECT.__MAX__)
                {
                    if (centerAppear == APPEAR_EFFECT.NONE || centerAppear == APPEAR_EFFECT.__MAX__)
                    {
                        enterActor.nowFinish = false;
                    }
                }
                lastNode = enterActor;
            }
        }

        DIALOG_SPEAKER dialogSpeakerR = (DIALOG_SPEAKER)script.Dialog_Speaker;
        string actorFaceR = script.Char_ImageName_R;
        if (!string.IsNullOrEmpty(actorFaceR))
        {
            var actorNameR = script.Char_Name_R;
            APPEAR_EFFECT appearEffectR = (APPEAR_EFFECT)script.Char_AppearEffect_R;
            OFF_EFFECT offEffectR = (OFF_EFFECT)script.Char_OffEffect_R;
            if (string.IsNullOrEmpty(actorNameR))
            {
                actorNameR = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorFaceR);
            }
            if (appearEffectR != APPEAR_EFFECT.NONE && appearEffectR != APPEAR_EFFECT.__MAX__)
            {
                string animation = script.Char_AnimationAdd_R;
                string newFace = script.Char_ImageVarName_R;
                SCG_ACTIVATION scg = (SCG_ACTIVATION)script.Char_SCGActivation_R;
                var enterActat = NGUITools.AddChild(startSonversation, "Enter Actor");
                var enterActor = enterActat.AddComponent<EnterActorNode>();
                enterActor.actor_name = actorNameR;
                enterActor.actor_prefab_name = actorFaceR;
                enterActor.destination = Actor_Positions.RIGHT;
                enterActor.startPosition = appearEffectR;
                enterActor.key = script.Key;
                enterActor.new_faceimage = newFace;
                var centerAppear = (APPEAR_EFFECT)script.Char_AppearEffect_C;
                // Right clears nowFinish unless a center entrance follows it in this row.
                if (centerAppear == APPEAR_EFFECT.NONE || centerAppear == APPEAR_EFFECT.__MAX__)
                {
                    enterActor.nowFinish = false;
                }
                lastNode = enterActor;

                EditNodeView("EnterActorNode", ref viewNode, enterActor);
            }
        }

        DIALOG_SPEAKER dialogSpeakerC = (DIALOG_SPEAKER)script.Dialog_Speaker;
        string actorFaceC = script.Char_ImageName_C;
        if (!string.IsNullOrEmpty(actorFaceC))
        {
            var actorNameC = script.Char_Name_C;
            APPEAR_EFFECT appearEffectC = (APPEAR_EFFECT)script.Char_AppearEffect_C;
            OFF_EFFECT offEffectC = (OFF_EFFECT)script.Char_OffEffect_C;
            if (string.IsNullOrEmpty(actorNameC))
            {
                actorNameC = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorFaceC);
            }
            if (appearEffectC != APPEAR_EFFECT.NONE && appearEffectC != APPEAR_EFFECT.__MAX__)
            {
                string animation = script.Char_AnimationAdd_C;
                string newFace = script.Char_ImageVarName_C;
                SCG_ACTIVATION scg = (SCG_ACTIVATION)script.Char_SCGActivation_C;
                var enterActat = NGUITools.AddChild(startSonversation, "Enter Actor");
                var enterActor = enterActat.AddComponent<EnterActorNode>();
                enterActor.actor_name = actorNameC;
                enterActor.actor_prefab_name = actorFaceC;
                enterActor.destination = Actor_Positions.CENTER;
                enterActor.startPosition = appearEffectC;
                enterActor.key = script.Key;
                enterActor.new_faceimage = newFace;
                // Center is last in order, so its entrance always clears nowFinish.
                enterActor.nowFinish = false;
                lastNode = enterActor;

                EditNodeView("EnterActorNode", ref viewNode, enterActor);
            }
        }

        string newFaceL = script.Char_ImageVarName_L;
        string actorFaceNameL = script.Char_ImageName_L;
        // A face-change node is built whenever a variant name is present, even in a row that also
        // built an entrance node with the same new_faceimage.
        if (!string.IsNullOrEmpty(newFaceL))
        {
            var changeFaceL = NGUITools.AddChild(startSonversation, "Change ActorFace");
            var changeActorFaceL = changeFaceL.AddComponent<ChangeActorFaceNode>();
            changeActorFaceL.destPosition = Actor_Positions.LEFT;
            changeActorFaceL.new_faceimage = newFaceL;
            changeActorFaceL.key = script.Key;
            lastNode = changeActorFaceL;

            // The previous left face node only decides whether EditNodeView is called. The new
            // node is kept either way and becomes the next comparison point.
            if (_beforeLeftFaceNode != null)
            {
                if (!_beforeLeftFaceNode.new_faceimage.Equals(changeActorFaceL.new_faceimage))
                {
                    EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceL);
                }
            }
            else
            {
                EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceL);
            }
            _beforeLeftFaceNode = changeActorFaceL;            
        }
        string newFaceR = script.Char_ImageVarName_R;
        string actorFaceNameR = script.Char_ImageName_R;
        if (!string.IsNullOrEmpty(newFaceR))
        {
            var changeFaceR = NGUITools.AddChild(startSonversation, "Change ActorFace");
            var changeActorFaceR = changeFaceR.AddComponent<ChangeActorFaceNode>();
            changeActorFaceR.destPosition = Actor_Positions.RIGHT;
            changeActorFaceR.new_faceimage = newFaceR;
            changeActorFaceR.key = script.Key;
            lastNode = changeActorFaceR;

            if (_beforeRightFaceNode != null)
            {
                if (!_beforeRightFaceNode.new_faceimage.Equals(changeActorFaceR.new_faceimage))
                {
                    EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceR);
                }                
            }
            else
            {
                EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceR);
            }
            _beforeRightFaceNode = changeActorFaceR;
        }
        string newFaceC = script.Char_ImageVarName_C;
        string actorFaceNameC = script.Char_ImageName_C;
        if (!string.IsNullOrEmpty(newFaceC))
        {
            var changeFaceC = NGUITools.AddChild(startSonversation, "Change ActorFace");
            var changeActorFaceC = changeFaceC.AddComponent<ChangeActorFaceNode>();
            changeActorFaceC.destPosition = Actor_Positions.CENTER;
            changeActorFaceC.new_faceimage = newFaceC;
            changeActorFaceC.key = script.Key;
            lastNode = changeActorFaceC;

            if (_beforeCenterFaceNode != null)
            {
                if (!_beforeCenterFaceNode.new_faceimage.Equals(changeActorFaceC.new_faceimage))
                {
                    EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceC);
                }
            }
            else
            {
                EditNodeView("ChangeActorFaceNode", ref viewNode, changeActorFaceC);
            }
            _beforeCenterFaceNode = changeActorFaceC;
        }

        string addImage = script.Add_ImageName;
        APPEAR_EFFECT addAppear = (APPEAR_EFFECT)script.Add_AppearEffect;
        OFF_EFFECT addOff = (OFF_EFFECT) script.Add_OffEffect;
        // Static images use a fixed 400 by 400 size. An off effect other than NONE or __MAX__
        // turns the node into a delete action for the same image name.
        if (!string.IsNullOrEmpty(addImage))
        {
            var setStaticImage = NGUITools.AddChild(startSonversation, "StaticImageNode");
            var staticImageNode = setStaticImage.AddComponent<StaticImageNode>();
            staticImageNode.SetTexName(addImage);
            staticImageNode.key = script.Key;
            staticImageNode.custom_image_size = new Vector2(400, 400);
            staticImageNode.appear_effect = addAppear;
            if(addOff != OFF_EFFECT.NONE && addOff != OFF_EFFECT.__MAX__)
            {
                staticImageNode.image_action = StaticImageNode.Image_Action.delete_image;
                staticImageNode.image_to_delete = addImage;
            }
            staticImageNode.off_effect = addOff;
            lastNode = staticImageNode;

            EditNodeView("StaticImageNode", ref viewNode, lastNode);
        }

        SCG_ACTIVATION scgL = (SCG_ACTIVATION)script.Char_SCGActivation_L;
        SCG_ACTIVATION scgR = (SCG_ACTIVATION)script.Char_SCGActivation_R;
        SCG_ACTIVATION scgC = (SCG_ACTIVATION)script.Char_SCGActivation_C;

        OFF_EFFECT offL = (OFF_EFFECT)script.Char_OffEffect_L;
        OFF_EFFECT offR = (OFF_EFFECT)script.Char_OffEffect_R;
        OFF_EFFECT offC = (OFF_EFFECT)script.Char_OffEffect_C;

        string nameL = script.Char_Name_L;
        string nameR = script.Char_Name_R;
        string nameC = script.Char_Name_C;

        // Activation nodes are made only for occupied slots that are not exiting in this row (off
        // effect NONE or __MAX__), so an actor leaving in this row gets no activation node.
        if (!string.IsNullOrEmpty(script.Char_ImageName_L))
        {
            if (offL == OFF_EFFECT.NONE || offL == OFF_EFFECT.__MAX__)
            {
                var activeActorL = NGUITools.AddChild(startSonversation, "ActivationActorNode(activeL)");
                var activeActorNodeL = activeActorL.AddComponent<ActivationActorNode>();
                if (!string.IsNullOrEmpty(nameL))
                {
                    activeActorNodeL.actor = nameL;
                }
                else
                {
                    activeActorNodeL.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_L);
                }

                activeActorNodeL.activation = scgL;
                activeActorNodeL.key = script.Key;
                activeActorNodeL.actor_pos = Actor_Positions.LEFT;
                lastNode = activeActorNodeL;

                EditNodeView("ActivationActorNode", ref viewNode, lastNode);
            }
        }

        if (!string.IsNullOrEmpty(script.Char_ImageName_R))
        {
            if (offR == OFF_EFFECT.NONE || offR == OFF_EFFECT.__MAX__)
            {
                var activeActorR = NGUITools.AddChild(startSonversation, "ActivationActorNode(activeR)");
                var activeActorNodeR = activeActorR.AddComponent<ActivationActorNode>();
                if (!string.IsNullOrEmpty(nameR))
                {
                    activeActorNodeR.actor = nameR;
                }
                else
                {
                    activeActorNodeR.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_R);
                }
                activeActorNodeR.activation = scgR;
                activeActorNodeR.key = script.Key;
                activeActorNodeR.actor_pos = Actor_Positions.RIGHT;
                lastNode = activeActorNodeR;

                EditNodeView("ActivationActorNode", ref viewNode, lastNode);
            }
        }

        if (!string.IsNullOrEmpty(script.Char_ImageName_C))
        {
            if (offC == OFF_EFFECT.NONE || offC == OFF_EFFECT.__MAX__)
            {
                var activeActorC = NGUITools.AddChild(startSonversation, "ActivationActorNode(activeC)");
                var activeActorNodeC = activeActorC.AddComponent<ActivationActorNode>();
                if (!string.IsNullOrEmpty(nameC))
                {
                    activeActorNodeC.actor = nameC;
                }
                else
                {
                    activeActorNodeC.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_C);
                }
                activeActorNodeC.activation = scgC;
                activeActorNodeC.key = script.Key;
                activeActorNodeC.actor_pos = Actor_Positions.CENTER;
                lastNode = activeActorNodeC;
                

                EditNodeView("ActivationActorNode", ref viewNode, lastNode);
            }            
        }

        string dialogue = script.Script;
        // Rows without script text produce no DialogueNode, even when a speaker is set.
        if (!string.IsNullOrEmpty(dialogue))
        {
            DIALOG_SPEAKER dialogSpeaker = (DIALOG_SPEAKER)script.Dialog_Speaker;
            string dialogSpeakerNameL = script.Char_Name_L;
            string dialogSpeakerNameR = script.Char_Name_R;
            string dialogSpeakerNameC = script.Char_Name_C;

            SCG_ACTIVATION scg_L = (SCG_ACTIVATION)script.Char_SCGActivation_L;
            SCG_ACTIVATION scg_R = (SCG_ACTIVATION)script.Char_SCGActivation_R;
            SCG_ACTIVATION scg_C = (SCG_ACTIVATION)script.Char_SCGActivation_C;

            var dialogues = NGUITools.AddChild(startSonversation, "DialogueNode");
            var dialogueNode = dialogues.AddComponent<DialogueNode>();
            dialogueNode.text = dialogue;
            // speaker_title prefers the slot's display name, then the name resolved from its
            // image. If the speaker is not LEFT, RIGHT or CENTER, or both fields are empty,
            // speaker_title keeps the node's default.
            if (dialogSpeaker == DIALOG_SPEAKER.LEFT)
            {
                if (!string.IsNullOrEmpty(dialogSpeakerNameL))
                {
                    dialogueNode.speaker_title = dialogSpeakerNameL;
                }
                else if (!string.IsNullOrEmpty(script.Char_ImageName_L))
                {
                    dialogueNode.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_L);
                }
            }
            else if (dialogSpeaker == DIALOG_SPEAKER.RIGHT)
            {
                if (!string.IsNullOrEmpty(dialogSpeakerNameR))
                {
                    dialogueNode.speaker_title = dialogSpeakerNameR;
                }
                else if (!string.IsNullOrEmpty(script.Char_ImageName_R))
                {
                    dialogueNode.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_R);
                }
            }
            else if (dialogSpeaker == DIALOG_SPEAKER.CENTER)
            {
                if (!string.IsNullOrEmpty(dialogSpeakerNameC))
                {
                    dialogueNode.speaker_title = dialogSpeakerNameC;
                }
                else if (!string.IsNullOrEmpty(script.Char_ImageName_C))
                {
                    dialogueNode.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName(script.Char_ImageName_C);
                }
            }
            

            // The enum cast goes by numeric value, so DIALOG_SPEAKER and Actor_Positions must keep
            // matching numbers for LEFT, RIGHT and CENTER.
            dialogueNode.position = (Actor_Positions)dialogSpeaker;
            dialogueNode.actor = dialogueNode.speaker_title;
            dialogueNode.key = script.Key;
            lastNode = dialogueNode;

            EditNodeView("DialogueNode", ref viewNode, lastNode);
        }

        // SelectionIndex holds the choice labels and SelectionIndex_Next the matching
        // destinations; a row with no labels gets no choice node.
        if (script.SelectionIndex.Count > 0)
        {
            var dialogueChoice = NGUITools.AddChild(startSonversation, "NovelChoiceNode");
            var dialogueChoiceNode = dialogueChoice.AddComponent<NovelChoiceNode>();
            dialogueChoiceNode.choiceName = script.SelectionIndex;
            dialogueChoiceNode.choiceDest = script.SelectionIndex_Next;
            dialogueChoiceNode.key = script.Key;
            lastNode = dialogueChoiceNode;

            EditNodeView("NovelChoiceNode", ref viewNode, lastNode);

            // When the first label equals this fixed text, a PerformActionsNode that opens the
            // panel's nickname input is added after the choice and becomes the row's last node. If
            // the user info flag IsChangeNickName is 1, the choice is also marked DirectFinish.
            if (script.SelectionIndex[0].Equals("내 이름은…"))
            {
                if (SingleTon<DataManager>.Instance.GetUserInfo().IsChangeNickName == 1)
                {
                    dialogueChoiceNode.DirectFinish = true;
                }

                var performActionsOb = NGUITools.AddChild(startSonversation, "Perform Actions");
                var performActionsNode = performActionsOb.AddComponent<PerformActionsNode>();
                performActionsNode.Actions = _panelDialogNovel.OnNickNameInputShow;
                performActionsNode.key = script.Key;
                lastNode = performActionsNode;
            }
        }

        OFF_EFFECT exitEffectL = (OFF_EFFECT)script.Char_OffEffect_L;
        OFF_EFFECT exitEffectR = (OFF_EFFECT)script.Char_OffEffect_R;
        OFF_EFFECT exitEffectC = (OFF_EFFECT)script.Char_OffEffect_C;
        string actorNameExitL = script.Char_ImageName_L;
        // Exits mirror entrances. ExitActor returns null for NONE or __MAX__, and nowFinish is
        // cleared only on the last exit in L, R, C order, judged by the right and center off
        // effects.
        if (!string.IsNullOrEmpty(actorNameExitL))
        {
            var actorName = script.Char_Name_L;
            if (string.IsNullOrEmpty(actorName))
            {
                actorName = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorNameExitL);
            }
            var exitLeftNode = ExitActor(startSonversation, script, ref lastNode, ref viewNode, actorName, exitEffectL, Actor_Positions.LEFT);
            if (exitEffectR == OFF_EFFECT.NONE || exitEffectR == OFF_EFFECT.__MAX__)
            {
                if (exitEffectC == OFF_EFFECT.NONE || exitEffectC == OFF_EFFECT.__MAX__)
                {
                    if (exitLeftNode != null)
                    {
                        exitLeftNode.nowFinish = false;
                    }
                }
            }
        }
        string actorNameExitR = script.Char_ImageName_R;
        if (!string.IsNullOrEmpty(actorNameExitR))
        {
            var actorName = script.Char_Name_R;
            if (string.IsNullOrEmpty(actorName))
            {
                actorName = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorNameExitR);
            }
            var exitRightNode = ExitActor(startSonversation, script, ref lastNode, ref viewNode, actorName, exitEffectR, Actor_Positions.RIGHT);
            if (exitEffectC == OFF_EFFECT.NONE || exitEffectC == OFF_EFFECT.__MAX__)
            {
                if (exitRightNode != null)
                {
                    exitRightNode.nowFinish = false;
                }
            }
        }

        string actorNameExitC = script.Char_ImageName_C;
        if (!string.IsNullOrEmpty(actorNameExitC))
        {
            var actorName = script.Char_Name_C;
            if (string.IsNullOrEmpty(actorName))
            {
                actorName = SingleTon<ResourceManager>.Instance.LoadNovelActorName(actorNameExitC);
            }
            var exitCenterNode = ExitActor(startSonversation, script, ref lastNode, ref viewNode, actorName, exitEffectC, Actor_Positions.CENTER);
            if (exitCenterNode != null)
            {
                exitCenterNode.nowFinish = false;
            }
        }

        SCREEN_EFFECT screenEffect = (SCREEN_EFFECT)script.Screen_Effect;
        // A screen effect of NONE or __MAX__ adds no camera effect node.
        if (screenEffect != SCREEN_EFFECT.NONE && screenEffect != SCREEN_EFFECT.__MAX__)
        {
            var camEffect = NGUITools.AddChild(startSonversation, "CamEffectNode");
            var camEffectNode = camEffect.AddComponent<CamEffectNode>();
            camEffectNode.key = script.Key;
            camEffectNode.ScreenEffect = screenEffect;
            lastNode = camEffectNode;
            EditNodeView("CamEffectNode", ref viewNode, lastNode);
        }

        string add_effect = script.Add_Effect;
        // The extra effect is a prefab looked up by name. It is loaded twice: once to check that
        // it exists, and once to instantiate it as a child named after the effect.
        if (!string.IsNullOrEmpty(add_effect) && SingleTon<ResourceManager>.Instance.LoadNovelAddEffect(add_effect) != null)
        {
            var addEffect = NGUITools.AddChild(
                startSonversation,
                SingleTon<ResourceManager>.Instance.LoadNovelAddEffect(add_effect),
                "Add Effect(" + add_effect + ")");
            if (addEffect != null)
            {
                // The instantiated prefab must carry a Node component, whose key is overwritten
                // with the row's key.
                var effectNode = addEffect.GetComponent<Node>();
                effectNode.key = script.Key;
                lastNode = effectNode;
                string nodeNameKey = string.Empty;
                // nodeNameKey takes the matching type name among the three effect node types; any
                // other effect type leaves it empty.
                var effect = effectNode as TimeEffectNode;
                if (effect != null)
                {
                    nodeNameKey = "TimeEffectNode";
                }
                var sound = effectNode as PlaySoundEffectNode;
                if (sound != null)
                {
                    nodeNameKey = "PlaySoundEffectNode";
                }
                var shake = effectNode as ShakeEffectNode;
                if (shake != null)
                {
                    nodeNameKey = "ShakeEffectNode";
                }
                EditNodeView(nodeNameKey, ref viewNode, lastNode);
            }
        }

        string nextDialog = script.NextDialogScript;
        // Only the final node of the row links to the next script row.
        if (lastNode != null)
        {
            lastNode.NextKey = nextDialog;
        }
    }

    /// <summary>
    /// Creates an ExitActorNode for one slot when the off effect is not NONE or __MAX__, makes it
    /// the caller's lastNode through the ref parameter, and returns it. Otherwise it returns null
    /// and leaves lastNode untouched; the caller checks for null before setting nowFinish.
    /// </summary>
    private ExitActorNode ExitActor(GameObject startSonversation, Table_DialogScript script, ref Node lastNode, ref NodeEditorFramework.Node viewNode, string name, OFF_EFFECT off, Actor_Positions exitPosition)
    {
        if (off != OFF_EFFECT.NONE && off != OFF_EFFECT.__MAX__)
        {
            var exitLeft = NGUITools.AddChild(startSonversation, "Exit Actor");
            var exitLeftActor = exitLeft.AddComponent<ExitActorNode>();
            exitLeftActor.actor_name = name;
            exitLeftActor.exitEffect = off;
            exitLeftActor.key = script.Key;
            exitLeftActor.exitPosition = exitPosition;
            lastNode = exitLeftActor;

            EditNodeView("ExitActorNode", ref viewNode, lastNode);
            return exitLeftActor;
        }
        return null;
    }

    private Node EditNodeView(string nodeId, ref Node viewNode, Node node)
    {
        return null;
    }

    /// <summary>
    /// Returns the live scene instance, or null outside the span between Start and OnDestroy.
    /// </summary>
    public static Scene_DialogNovel GetClass()
    {
        return DialogNovelInst;
    }
}
