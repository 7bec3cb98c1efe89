/*
 * Builds a tutorial dialogue scene from table rows. Start routes three character cameras and a
 * static image camera into render textures, creates the novel scene and actor managers, and adds
 * the tutorial panel. It then turns every Table_TutorialDialog row of the chosen dialog into node
 * components under the conversation manager. Each node carries its row's Key, and the last node of
 * a row receives NextDialogScript as NextKey, which chains the rows. A TutorialDialogStop event
 * hides the UI root, and OnDestroy clears the singleton, listener and time-scale state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using NodeEditorFramework;

public class Scene_Tutorial : Scene_DialogNovel
{
    Panel_TutorialDialogNovel _panelTutorialDialogNovel = null;

    [SerializeField]
    GameObject _goUiRoot = null;

    public Scene_Tutorial()
    {
    }

    public override void Start()
    {
        // This reference is set first and is cleared again in OnDestroy.
        DialogNovelInst = this;

        // 카메라 타겟을 텍스쳐로 바꿉니다.
        pcRenderTexture = new RenderTexture[4];
        // The first three textures go to pcCamera 0 to 2, so pcCamera must hold at least three
        // cameras. The fourth texture goes to StaticImageCamera.
        pcRenderTexture[0] = Resources.Load( "Texture/CharacterRenderTexture_NovelLeft", typeof( RenderTexture ) ) as RenderTexture;
        pcRenderTexture[1] = Resources.Load( "Texture/CharacterRenderTexture_NovelRight", typeof( RenderTexture ) ) as RenderTexture;
        pcRenderTexture[2] = Resources.Load( "Texture/CharacterRenderTexture_NovelCenter", typeof( RenderTexture ) ) as RenderTexture;
        pcRenderTexture[3] = Resources.Load( "Texture/StaticRenderTexture", typeof( RenderTexture ) ) as RenderTexture;

        pcCamera[0].targetTexture = pcRenderTexture[0];
        pcCamera[1].targetTexture = pcRenderTexture[1];
        pcCamera[2].targetTexture = pcRenderTexture[2];

        StaticImageCamera.GetComponent<Camera>().targetTexture = pcRenderTexture[3];

        // The new manager object receives VNSceneManager and ActorManager. The actor manager is
        // given this scene's offscreen bounds and its left and right destinations.
        GameObject goVNSceneManager = new GameObject( "NovelSceneManager" );
        goVNSceneManager.AddComponent<VNSceneManager>();

        ActorManager newbehavior = goVNSceneManager.AddComponent<ActorManager>();
        newbehavior.offscreen_left = offscreen_left;
        newbehavior.offscreen_right = offscreen_right;
        newbehavior.offscreen_top = offscreen_top;
        newbehavior.offscreen_bottom = offscreen_bottom;
        newbehavior._leftDest = _leftActorPos;
        newbehavior._righDest = _righActorPos;


        Node ViewNode = null;

        // The panel is added under the last UIRoot in UIRoot.list, unlike the workbench and world
        // scenes, which use the first.
        _panelTutorialDialogNovel = NGUITools.AddChild( UIRoot.list.Last().gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_TutorialDialogNovel" ) ).GetComponent<Panel_TutorialDialogNovel>();

        string dialogName = SingleTon<TutorialManager>.Instance.GetDialogName();
        // A null or empty dialog name from TutorialManager falls back to the DG_Ch01Stage01_1
        // dialog.
        List<Table_TutorialDialog> vecDialogScript = SingleTon<DataManager>.Instance.GetTutorialDialog( string.IsNullOrEmpty( dialogName ) ? "DG_Ch01Stage01_1" : dialogName );

        VNSceneManager.Instance.starting_conversation = ConversationManager.Instance;

        // Both managers become children of this scene, so destroying the scene object destroys
        // them too.
        VNSceneManager.Instance.transform.parent = transform;
        ConversationManager.Instance.transform.parent = transform;

        Node pcPrevNode = null;

        // pcPrevNode stays null, so each row starts without a previous node. Rows are linked only
        // through Key and NextKey.
        foreach( Table_TutorialDialog pcScript in vecDialogScript )
        {
            CreateNode( ConversationManager.Instance.gameObject, pcScript, pcPrevNode, ref ViewNode );
        }

        // This registration routes TutorialDialogStop to OnEvent, and OnDestroy removes it.
        EventSystem.Handler.RegListner( this, EventSystem.eType.TutorialDialogStop );
    }

    /// <summary>
    /// Undoes the global state set in Start and by the dialogue: both singleton references, both
    /// event registrations and the time scale.
    /// </summary>
    public override void OnDestroy()
    {
        // 싱글톤 초기화 해주기
        MonoSingleton<SceneBase>._instance = null;
        DialogNovelInst = null;

        pcRenderTexture = null;

        // UI 제거
        _panelTutorialDialogNovel = null;

        EventSystem.Handler.RemoveListner( this );

        EventManager.StopListening( this );

        // 타임스케일 다시 원상태로 되돌림
        Time.timeScale = 1.0f;

        // 비정상 종료, Scene 삭제 시 모든 코루틴 정지시키기 위함
        StopAllCoroutines();
    }

    /// <summary>
    /// Turns one table row into node components added as children of startSonversation, in the
    /// order of the sections below. The sections are: enter, face change, static image, activation,
    /// dialogue, choice, exit, screen effect and extra effect. lastNode is a local copy updated as
    /// each node is created, so only the row's final node gets NextKey at the end. If the row
    /// creates no node, NextDialogScript is not stored anywhere.
    /// </summary>
    private void CreateNode( GameObject startSonversation, Table_TutorialDialog script, Node lastNode, ref NodeEditorFramework.Node viewNode )
    {
        script.BG_ImageName = string.Empty;

        // BG/BGName
        if( !string.IsNullOrEmpty( script.BG_ImageName ) )
        {
            GameObject setBackground = null;
            setBackground = NGUITools.AddChild( startSonversation, "Set Background" );
            SetBackground setBackgroundNode = setBackground.AddComponent<SetBackground>();
            setBackgroundNode.SetBGName( script.BG_ImageName );
            setBackgroundNode.key = script.Key;

            lastNode = setBackgroundNode;
        }

        script.BG_Name = string.Empty;

        if( !string.IsNullOrEmpty( script.BG_Name ) )
        {
            GameObject bgNode = null;
            bgNode = NGUITools.AddChild( startSonversation, "BgNameNode" );
            BgNameNode bgNameNode = bgNode.AddComponent<BgNameNode>();
            bgNameNode.key = script.Key;
            bgNameNode.bgName = script.BG_Name;
            bgNameNode.bgDesc = script.BG_Description;

            lastNode = bgNameNode;
        }

        //Enter
        DIALOG_SPEAKER speaker_Left = (DIALOG_SPEAKER)script.Dialog_Speaker;

        // Left entry. When Char_Name_L is empty, the actor name is looked up from the image name.
        // An appear effect of NONE or __MAX__ means no enter node for this slot.
        string pcDialog_Character_imageName_Left = script.Char_ImageName_L;
        if( !string.IsNullOrEmpty( pcDialog_Character_imageName_Left ) )
        {
            string pcDialog_Name_Left           = script.Char_Name_L;
            APPEAR_EFFECT pcAppearEffect_Left   = (APPEAR_EFFECT)script.Char_AppearEffect_L;
            OFF_EFFECT pcOffEffect_Left         = (OFF_EFFECT)script.Char_OffEffect_L;

            if (string.IsNullOrEmpty(pcDialog_Name_Left))
                pcDialog_Name_Left              = SingleTon<ResourceManager>.Instance.LoadNovelActorName(pcDialog_Character_imageName_Left);

            if( pcAppearEffect_Left == APPEAR_EFFECT.NONE || pcAppearEffect_Left == APPEAR_EFFECT.__MAX__ )
            {
            }
            else
            {
                string pcDialog_Character_new_face_Left = script.Char_ImageVarName_L;
                string pcDialog_Character_animation_add_Left = script.Char_AnimationAdd_L;
                SCG_ACTIVATION scg_activation_Left = (SCG_ACTIVATION)script.Char_SCGActivation_L;

                GameObject enterActorNode = null;
                enterActorNode = NGUITools.AddChild( startSonversation, "Enter Actor" );
                // The enter node starts with the face variant. A separate ChangeActorFaceNode for
                // the same variant is still added further down.
                EnterActorNode enterActor = enterActorNode.AddComponent<EnterActorNode>();
                enterActor.actor_name = pcDialog_Name_Left;
                enterActor.actor_prefab_name = pcDialog_Character_imageName_Left;
                enterActor.destination = Actor_Positions.LEFT;
                enterActor.startPosition = pcAppearEffect_Left;
                enterActor.key = script.Key;
                enterActor.new_faceimage = pcDialog_Character_new_face_Left;
                lastNode = enterActor;

                APPEAR_EFFECT appearEffect_Right = ( APPEAR_EFFECT )script.Char_AppearEffect_R;
                APPEAR_EFFECT appearEffect_Center = ( APPEAR_EFFECT )script.Char_AppearEffect_C;

                // The left enter node keeps its nowFinish unless neither the right nor the center
                // appear effect is set. The test reads only the effect values, not whether those
                // slots have image names. For example, a row with left and right appear effects
                // keeps nowFinish on the left node and clears it on the right.
                if( appearEffect_Right == APPEAR_EFFECT.NONE || appearEffect_Right == APPEAR_EFFECT.__MAX__ )
                {
                    if( appearEffect_Center == APPEAR_EFFECT.NONE || appearEffect_Center == APPEAR_EFFECT.__MAX__ )
                    {
                        enterActor.nowFinish = false;
                    }
                }
            }
        }

        DIALOG_SPEAKER speaker_Right = (DIALOG_SPEAKER)script.Dialog_Speaker;

        string pcDialog_Character_imageName_Right = script.Char_ImageName_R;
        // Right entry follows the same pattern as left, but its nowFinish depends only on the
        // center appear effect, since only the center slot follows it.
        if( !string.IsNullOrEmpty( pcDialog_Character_imageName_Right ) )
        {
            string pcDialog_Name_Right              = script.Char_Name_R;
            APPEAR_EFFECT pcAppearEffect_Right      = (APPEAR_EFFECT)script.Char_AppearEffect_R;
            OFF_EFFECT pcOffEffect_Right            = (OFF_EFFECT)script.Char_OffEffect_R;

            if (string.IsNullOrEmpty(pcDialog_Name_Right))
                pcDialog_Name_Right                 = SingleTon<ResourceManager>.Instance.LoadNovelActorName(pcDialog_Character_imageName_Right);

            if( pcAppearEffect_Right == APPEAR_EFFECT.NONE || pcAppearEffect_Right == APPEAR_EFFECT.__MAX__ )
            {
            }
            else
            {
                string pcDialog_Character_animation_add_Right = script.Char_AnimationAdd_R;
                string pcDialog_Character_new_face_Right = script.Char_ImageVarName_R;
                SCG_ACTIVATION scg_activation_Right = (SCG_ACTIVATION)script.Char_SCGActivation_R;

                GameObject enterActorNode = null;
                enterActorNode = NGUITools.AddChild( startSonversation, "Enter Actor" );
                EnterActorNode enterActor = enterActorNode.AddComponent<EnterActorNode>();
                enterActor.actor_name = pcDialog_Name_Right;
                enterActor.actor_prefab_name = pcDialog_Character_imageName_Right;
                enterActor.destination = Actor_Positions.RIGHT;
                enterActor.startPosition = pcAppearEffect_Right;
                enterActor.key = script.Key;
                enterActor.new_faceimage = pcDialog_Character_new_face_Right;

                APPEAR_EFFECT appearEffect_Center = ( APPEAR_EFFECT )script.Char_AppearEffect_C;

                if( appearEffect_Center == APPEAR_EFFECT.NONE || appearEffect_Center == APPEAR_EFFECT.__MAX__ )
                {
                    enterActor.nowFinish = false;
                }

                lastNode = enterActor;
            }
        }

        DIALOG_SPEAKER speaker_Center = (DIALOG_SPEAKER)script.Dialog_Speaker;

        string pcDialog_Character_imageName_Center= script.Char_ImageName_C;
        if( !string.IsNullOrEmpty( pcDialog_Character_imageName_Center ) )
        {
            string pcDialog_Name_Center              = script.Char_Name_C;
            APPEAR_EFFECT pcAppearEffect_Center      = (APPEAR_EFFECT)script.Char_AppearEffect_C;
            OFF_EFFECT pcOffEffect_Center            = (OFF_EFFECT)script.Char_OffEffect_C;

            if (string.IsNullOrEmpty(pcDialog_Name_Center))
                pcDialog_Name_Center                 = SingleTon<ResourceManager>.Instance.LoadNovelActorName(pcDialog_Character_imageName_Center);

            if( pcAppearEffect_Center == APPEAR_EFFECT.NONE || pcAppearEffect_Center == APPEAR_EFFECT.__MAX__ )
            {
            }
            else
            {
                string pcDialog_Character_animation_add_Left = script.Char_AnimationAdd_C;
                string pcDialog_Character_new_face_Center = script.Char_ImageVarName_C;
                SCG_ACTIVATION scg_activation_Center = (SCG_ACTIVATION)script.Char_SCGActivation_C;

                GameObject enterActorNode = null;
                enterActorNode = NGUITools.AddChild( startSonversation, "Enter Actor" );
                EnterActorNode enterActor = enterActorNode.AddComponent<EnterActorNode>();
                enterActor.actor_name = pcDialog_Name_Center;
                enterActor.actor_prefab_name = pcDialog_Character_imageName_Center;
                enterActor.destination = Actor_Positions.CENTER;
                enterActor.startPosition = pcAppearEffect_Center;
                enterActor.key = script.Key;
                enterActor.new_faceimage = pcDialog_Character_new_face_Center;
                // When a center enter node is created, its nowFinish is always cleared, because no
                // enter node follows it.
                enterActor.nowFinish = false;
                lastNode = enterActor;
            }
        }

        //Activation, Deactivation
        string pcCharacterNewFaceL = script.Char_ImageVarName_L;
        string pcCharImageNameL = script.Char_ImageName_L;
        // A face-change node is added for each slot whose ImageVarName is set, whether or not that
        // slot has an image name or an enter node. The checks run left, right, then center.
        if (!string.IsNullOrEmpty(pcCharacterNewFaceL))
        {
            GameObject changeActorNode = null;
            changeActorNode = NGUITools.AddChild(startSonversation, "Change ActorFace");
            ChangeActorFaceNode changeFace = changeActorNode.AddComponent<ChangeActorFaceNode>();
            changeFace.destPosition = Actor_Positions.LEFT;
            changeFace.new_faceimage = pcCharacterNewFaceL;
            changeFace.key = script.Key;
            lastNode = changeFace;
        }

        string pcCharacterNewFaceR = script.Char_ImageVarName_R;
        string pcCharImageNameR = script.Char_ImageName_R;
        if (!string.IsNullOrEmpty(pcCharacterNewFaceR))
        {
            GameObject changeActorNode = null;
            changeActorNode = NGUITools.AddChild(startSonversation, "Change ActorFace");
            ChangeActorFaceNode changeFace = changeActorNode.AddComponent<ChangeActorFaceNode>();
            changeFace.destPosition = Actor_Positions.RIGHT;
            changeFace.new_faceimage = pcCharacterNewFaceR;
            changeFace.key = script.Key;
            lastNode = changeFace;
        }

        string pcCharacterNewFaceC = script.Char_ImageVarName_C;
        string pcCharImageNameC = script.Char_ImageName_C;
        if (!string.IsNullOrEmpty(pcCharacterNewFaceC))
        {
            GameObject changeActorNode = null;
            changeActorNode = NGUITools.AddChild(startSonversation, "Change ActorFace");
            ChangeActorFaceNode changeFace = changeActorNode.AddComponent<ChangeActorFaceNode>();
            changeFace.destPosition = Actor_Positions.CENTER;
            changeFace.new_faceimage = pcCharacterNewFaceC;
            changeFace.key = script.Key;
            lastNode = changeFace;
        }

        // Add Effect
        string pcAdd_Effect_Text = script.Add_ImageName;

        APPEAR_EFFECT appearEffect = ( APPEAR_EFFECT )script.Add_AppearEffect;
        OFF_EFFECT offEffect = ( OFF_EFFECT )script.Add_OffEffect;

        // 받침 이미지
        if( pcAdd_Effect_Text != null && ( !pcAdd_Effect_Text.Equals( string.Empty ) ) )
        {
            GameObject staticImageNode = null;
            staticImageNode = NGUITools.AddChild( startSonversation, "StaticImageNode" );
            StaticImageNode staticImage = staticImageNode.AddComponent<StaticImageNode>();
            staticImage.SetTexName( pcAdd_Effect_Text );
            staticImage.key = script.Key;
            // The static image always gets a fixed 400 by 400 size.
            staticImage.custom_image_size = new Vector2( 400 , 400 );
            staticImage.appear_effect = appearEffect;
            // When Add_OffEffect is anything other than NONE or __MAX__, the node is set to delete
            // the image named by Add_ImageName. off_effect is stored in either case.
            if( offEffect != OFF_EFFECT.NONE && offEffect != OFF_EFFECT.__MAX__ )
            {
                staticImage.image_action = StaticImageNode.Image_Action.delete_image;
                staticImage.image_to_delete = pcAdd_Effect_Text;
            }
            staticImage.off_effect = offEffect;
            lastNode = staticImage;
        }

        // These values feed the activation nodes. A slot with an image name gets an activation
        // node only when its off effect is NONE or __MAX__. This is exactly the case where
        // ExitActor below creates no exit node for that slot.
        SCG_ACTIVATION character_scg_activation_Left = ( SCG_ACTIVATION )script.Char_SCGActivation_L;
        SCG_ACTIVATION character_scg_activation_Right = ( SCG_ACTIVATION )script.Char_SCGActivation_R;
        SCG_ACTIVATION character_scg_activation_Center = ( SCG_ACTIVATION )script.Char_SCGActivation_C;

        OFF_EFFECT character_scg_offffect_Left = ( OFF_EFFECT )script.Char_OffEffect_L;
        OFF_EFFECT character_scg_offffect_Right = ( OFF_EFFECT )script.Char_OffEffect_R;
        OFF_EFFECT character_scg_offffect_Center = ( OFF_EFFECT )script.Char_OffEffect_C;

        string dialog_Name_Left = script.Char_Name_L;
        string dialog_Name_Right = script.Char_Name_R;
        string dialog_Name_Center = script.Char_Name_C;

        string pcCharacterImageNameL = script.Char_ImageName_L;
        if( pcCharacterImageNameL != null && !pcCharacterImageNameL.Equals( string.Empty ) )
        {
            if( character_scg_offffect_Left == OFF_EFFECT.NONE || character_scg_offffect_Left == OFF_EFFECT.__MAX__ )
            {
                GameObject activationNode = null;
                activationNode = NGUITools.AddChild( startSonversation, "ActivationActorNode(activeL)" );
                ActivationActorNode activation = activationNode.AddComponent<ActivationActorNode>();
                // The actor is named by Char_Name_L, or by the name looked up from the image when
                // that is empty. This is the same fallback the enter node used.
                if( !string.IsNullOrEmpty( dialog_Name_Left ) )
                {
                    activation.actor = dialog_Name_Left;
                }
                else
                {
                    activation.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_L );
                }

                activation.activation = character_scg_activation_Left;
                activation.key = script.Key;
                activation.actor_pos = Actor_Positions.LEFT;
                lastNode = activation;
            }
        }

        string pcCharacterImageNameR = script.Char_ImageName_R;
        if( pcCharacterImageNameR != null && !pcCharacterImageNameR.Equals( string.Empty ) )
        {
            if( character_scg_offffect_Right == OFF_EFFECT.NONE || character_scg_offffect_Right == OFF_EFFECT.__MAX__ )
            {
                GameObject activationNode = null;
                activationNode = NGUITools.AddChild( startSonversation, "ActivationActorNode(activeR)" );
                ActivationActorNode activation = activationNode.AddComponent<ActivationActorNode>();

                if( !string.IsNullOrEmpty( dialog_Name_Right ) )
                {
                    activation.actor = dialog_Name_Right;
                }
                else
                {
                    activation.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_R );
                }
                activation.activation = character_scg_activation_Right;
                activation.key = script.Key;
                activation.actor_pos = Actor_Positions.RIGHT;
                lastNode = activation;
            }
        }
        string pcCharacterImageNameC = script.Char_ImageName_C;
        if( pcCharacterImageNameC != null && !pcCharacterImageNameC.Equals( string.Empty ) )
        {
            if( character_scg_offffect_Center == OFF_EFFECT.NONE || character_scg_offffect_Center == OFF_EFFECT.__MAX__ )
            {
                GameObject activationNode = null;
                activationNode = NGUITools.AddChild( startSonversation, "ActivationActorNode(activeC)" );
                ActivationActorNode activation = activationNode.AddComponent<ActivationActorNode>();
                if( !string.IsNullOrEmpty( dialog_Name_Center ) )
                {
                    activation.actor = dialog_Name_Center;
                }
                else
                {
                    activation.actor = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_C );
                }
                activation.activation = character_scg_activation_Center;
                activation.key = script.Key;
                activation.actor_pos = Actor_Positions.CENTER;
                lastNode = activation;
            }
        }

        //Dialog

        string pcDialogScript = script.Script;
        // Only rows with non-empty Script get a dialogue node.
        if( pcDialogScript != null && !pcDialogScript.Equals( string.Empty ) )
        {
            DIALOG_SPEAKER eSpeaker = ( DIALOG_SPEAKER )script.Dialog_Speaker;

            string pcDialog_Name_Left = script.Char_Name_L;
            string pcDialog_Name_Right = script.Char_Name_R;
            string pcDialog_Name_Center = script.Char_Name_C;

            SCG_ACTIVATION dialog_scg_activation_Left = ( SCG_ACTIVATION )script.Char_SCGActivation_L;
            SCG_ACTIVATION dialog_scg_activation_Right = ( SCG_ACTIVATION )script.Char_SCGActivation_R;
            SCG_ACTIVATION dialog_scg_activation_Center = ( SCG_ACTIVATION )script.Char_SCGActivation_C;


            GameObject dialogueNode = null;
            dialogueNode = NGUITools.AddChild( startSonversation, "DialogueNode" );
            DialogueNode dialogue = dialogueNode.AddComponent<DialogueNode>();

            dialogue.text = pcDialogScript;

            // The speaker title comes from the speaking slot's name, or else from a lookup of its
            // image name. If both are empty, or the speaker is not LEFT, RIGHT or CENTER,
            // speaker_title keeps the node's default.
            if( eSpeaker == DIALOG_SPEAKER.LEFT )
            {
                if( !string.IsNullOrEmpty( pcDialog_Name_Left ) )
                {
                    dialogue.speaker_title = pcDialog_Name_Left;
                }
                else if( !string.IsNullOrEmpty( script.Char_ImageName_L ) )
                {
                    dialogue.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_L );
                }
            }
            else if( eSpeaker == DIALOG_SPEAKER.RIGHT )
            {
                if( !string.IsNullOrEmpty( pcDialog_Name_Right ) )
                {
                    dialogue.speaker_title = pcDialog_Name_Right;
                }
                else if( !string.IsNullOrEmpty( script.Char_ImageName_R ) )
                {
                    dialogue.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_R );
                }
            }
            else if( eSpeaker == DIALOG_SPEAKER.CENTER )
            {
                if( !string.IsNullOrEmpty( pcDialog_Name_Center ) )
                {
                    dialogue.speaker_title = pcDialog_Name_Center;
                }
                else if( !string.IsNullOrEmpty( script.Char_ImageName_C ) )
                {
                    dialogue.speaker_title = SingleTon<ResourceManager>.Instance.LoadNovelActorName( script.Char_ImageName_C );
                }
            }


            // position is a numeric cast of the speaker value, so DIALOG_SPEAKER and
            // Actor_Positions must keep matching numbers for LEFT, RIGHT and CENTER.
            dialogue.position = ( Actor_Positions )( eSpeaker );
            dialogue.actor = dialogue.speaker_title;

            dialogue.key = script.Key;

            // The callback is null unless TalkAction is GUIDE_UI_SHOW. In that case it carries
            // this row's GuideUi_Index.
            dialogue.callBack = GetTalkAction( (DIALOG_TALK_ACTION)script.TalkAction, script.GuideUi_Index );

            lastNode = dialogue;
        }

        // Selection
        if( script.SelectionIndex.Count > 0 )
        {
            GameObject choiceNode = null;
            choiceNode = NGUITools.AddChild( startSonversation, "NovelChoiceNode" );
            NovelChoiceNode choice = choiceNode.AddComponent<NovelChoiceNode>();
            // Both selection lists are passed to the node as whole lists. The end-action list is
            // assigned only when it has entries; otherwise the node keeps its own value.
            choice.choiceName = script.SelectionIndex;
            choice.choiceDest = script.SelectionIndex_Next;
            choice.key = script.Key;
            if( script.SelectionIndex_EndAction.Count > 0 )
            {
                choice.choiceEndAction = script.SelectionIndex_EndAction;
            }
            lastNode = choice;
        }


        // Exit nodes are created after the dialogue and choice, in the order left, right, center.
        // ExitActor creates nothing for a slot whose off effect is NONE or __MAX__.
        OFF_EFFECT pcCharOffEffectL = (OFF_EFFECT)script.Char_OffEffect_L;
        OFF_EFFECT pcCharOffEffectR = (OFF_EFFECT)script.Char_OffEffect_R;
        OFF_EFFECT pcCharOffEffectC = (OFF_EFFECT)script.Char_OffEffect_C;

        // Exit Left
        string pcCharacterImageNameExitL = script.Char_ImageName_L;
        if (!string.IsNullOrEmpty (pcCharacterImageNameExitL)) {
            string dialog_Name_ExitLeft = script.Char_Name_L;
            if( string.IsNullOrEmpty( dialog_Name_ExitLeft ) )
            {
                dialog_Name_ExitLeft = SingleTon<ResourceManager>.Instance.LoadNovelActorName( pcCharacterImageNameExitL );
            }
            ExitActorNode exitActorNode_Left = ExitActor( startSonversation, script, ref lastNode, ref viewNode, dialog_Name_ExitLeft, pcCharOffEffectL, Actor_Positions.LEFT );

            // As with entry, the left exit node's nowFinish is cleared only when neither the right
            // nor the center off effect is set. That way the flag falls on whichever exit node is
            // last in the row.
            if( pcCharOffEffectR == OFF_EFFECT.NONE || pcCharOffEffectR == OFF_EFFECT.__MAX__ )
            {
                if( pcCharOffEffectC == OFF_EFFECT.NONE || pcCharOffEffectC == OFF_EFFECT.__MAX__ )
                {
                    if( exitActorNode_Left != null )
                    {
                        exitActorNode_Left.nowFinish = false;
                    }
                }
            }
        }

        // Exit Right
        string pcCharacterImageNameExitR = script.Char_ImageName_R;
        if (!string.IsNullOrEmpty (pcCharacterImageNameExitR)) {
            string pcDialog_Name_ExitRight = script.Char_Name_R;
            if( string.IsNullOrEmpty( pcDialog_Name_ExitRight ) )
            {
                pcDialog_Name_ExitRight = SingleTon<ResourceManager>.Instance.LoadNovelActorName( pcCharacterImageNameExitR );
            }
            ExitActorNode exitActorNode_Right = ExitActor( startSonversation, script, ref lastNode, ref viewNode, pcDialog_Name_ExitRight, pcCharOffEffectR, Actor_Positions.RIGHT );

            if( pcCharOffEffectC == OFF_EFFECT.NONE || pcCharOffEffectC == OFF_EFFECT.__MAX__ )
            {
                if( exitActorNode_Right != null )
                {
                    exitActorNode_Right.nowFinish = false;
                }
            }
        }

        // Exit Center
        string pcCharacterImageNameExitC = script.Char_ImageName_C;
        if (!string.IsNullOrEmpty (pcCharacterImageNameExitC)) {
            string dialog_Name_ExitCenter = script.Char_Name_C;
            if( string.IsNullOrEmpty( dialog_Name_ExitCenter ) )
            {
                dialog_Name_ExitCenter = SingleTon<ResourceManager>.Instance.LoadNovelActorName( pcCharacterImageNameExitC );
            }
            ExitActorNode exitActorNode_Center = ExitActor( startSonversation, script, ref lastNode, ref viewNode, dialog_Name_ExitCenter, pcCharOffEffectC, Actor_Positions.CENTER );

            // A center exit node is always the last exit node, so its flag is cleared whenever it
            // exists.
            if( exitActorNode_Center != null )
            {
                exitActorNode_Center.nowFinish = false;
            }
        }

        // Effect
        SCREEN_EFFECT effect = (SCREEN_EFFECT)script.Screen_Effect;

        // A camera effect node is added for any SCREEN_EFFECT other than NONE and __MAX__.
        if( effect != SCREEN_EFFECT.NONE && effect != SCREEN_EFFECT.__MAX__ )
        {
            GameObject goCamEffectNode = null;
            goCamEffectNode = NGUITools.AddChild( startSonversation, "CamEffectNode" );
            CamEffectNode camEffect = goCamEffectNode.AddComponent<CamEffectNode>();
            camEffect.key = script.Key;
            camEffect.ScreenEffect = effect;

            lastNode = camEffect;
        }


        string pcAddEffect = script.Add_Effect;
        // The extra effect is a prefab loaded by name and added as a child named after it. Its
        // NodeEditorFramework.Node component takes the row's Key and becomes lastNode. If the load
        // returns null, no node is added.
        if (!string.IsNullOrEmpty (pcAddEffect)) {
            // 이펙트
            

            if( SingleTon<ResourceManager>.Instance.LoadNovelAddEffect( pcAddEffect ) != null )
            {
                GameObject Add_Effect = NGUITools.AddChild( startSonversation, SingleTon<ResourceManager>.Instance.LoadNovelAddEffect( pcAddEffect ), "Add Effect(" + pcAddEffect + ")" );

                if( Add_Effect != null )
                {
                    NodeEditorFramework.Node EffectNode = Add_Effect.GetComponent<NodeEditorFramework.Node>();
                    EffectNode.key = script.Key;
                    lastNode = EffectNode;
                }
            }
        }


        string pcNextDialogScript = script.NextDialogScript;

        // NextDialogScript goes only to the row's final node, and it stays unset when the row
        // produced no node.
        if( lastNode != null )
        {
            lastNode.NextKey = pcNextDialogScript;
        }
    }

    /// <summary>
    /// Creates an ExitActorNode for the given position and actor name only when off is an actual
    /// effect. It reports the node through lastNode and returns it. For NONE or __MAX__ it returns
    /// null and leaves lastNode unchanged.
    /// </summary>
    private ExitActorNode ExitActor( GameObject startSonversation, Table_TutorialDialog script, ref NodeEditorFramework.Node lastNode, ref NodeEditorFramework.Node viewNode, string name, OFF_EFFECT off, Actor_Positions exitPosition )
    {
        if( off != OFF_EFFECT.NONE && off != OFF_EFFECT.__MAX__ )
        {
            GameObject GO_EnterActor = null;
            GO_EnterActor = NGUITools.AddChild( startSonversation, "Exit Actor" );
            ExitActorNode exitActorNode = GO_EnterActor.AddComponent<ExitActorNode>();
            exitActorNode.actor_name = name;
            exitActorNode.exitEffect = off;
            exitActorNode.key = script.Key;
            exitActorNode.exitPosition = exitPosition;
            lastNode = exitActorNode;

            return exitActorNode;
        }

        return null;
    }

    /// <summary>
    /// Maps a table talk action to a callback. GUIDE_UI_SHOW yields a closure that, when invoked,
    /// broadcasts TutorialGuideUiShow with the captured guideIndex. NONE and every other value give
    /// null.
    /// </summary>
    private Action GetTalkAction( DIALOG_TALK_ACTION action, int guideIndex )
    {
        switch( action )
        {
            case DIALOG_TALK_ACTION.NONE:
                return null;

            case DIALOG_TALK_ACTION.GUIDE_UI_SHOW:
                return () => EventSystem.Handler.Broadcast( new EventSystem.Msg.TutorialGuideUiShow( guideIndex ) );
        }

        return null;
    }

    /// <summary>
    /// Only TutorialDialogStop is handled: it deactivates _goUiRoot, which has to be assigned in
    /// the inspector. Other event types are ignored.
    /// </summary>
    public override void OnEvent( EventSystem.Msg.Base msg )
    {
        switch( msg.Type )
        {
            case EventSystem.eType.TutorialDialogStop:
                {
                    _goUiRoot.SetActive( false );
                }
                break;
        }
    }
}
