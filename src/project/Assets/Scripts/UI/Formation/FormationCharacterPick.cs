/*
 * Handles tapping and dragging a character on the formation screen. A pick is accepted only when
 * no battle round state is set or the round is in Battle, and only if the character is not on
 * exploration. It reports the PC ID through callbackPick and opens a selection menu. The menu can
 * remove the PC from the squad (handing on leadership first if needed), start a position move,
 * re-pick, or raise recovery events. Dragging moves the object at its starting depth from the
 * camera. On release, a raycast looks for a formation line, and callbackChange decides whether the
 * move stays; otherwise the object snaps back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using LO_ClientNetwork;

public class FormationCharacterPick : PickableObject, IBeginDragHandler,
        IDragHandler, IEndDragHandler
{ 
    /// <summary>
    /// Set to this object when a drag begins and cleared when a drag ends past its checks; it is
    /// shared by all instances.
    /// </summary>
    public static GameObject DraggedInstance;
    /// <summary>
    /// Unlike System.Action, this delegate returns a bool, which OnEndDrag uses to tell whether the
    /// line change was accepted.
    /// </summary>
    public delegate bool Action<T>(T obj);
    
    FormationCharacter _formationCharacter;
    private System.Action<ulong> callbackPick;
    private Action<int> callbackChange;

    /// <summary>
    /// Captured once in Awake; every rejected drop snaps back to this position.
    /// </summary>
    private Vector3 _startPosition;
    private Vector3 _offsetToMouse;
    /// <summary>
    /// The z distance from the start position to the main camera, used as the depth when the mouse
    /// position is converted to world space.
    /// </summary>
    private float _zDistanceToCamera;

    public int Slot
    {
        get;set;
    }
    
    private bool _isDrag = false;

    private UISquadInfoCreatureSelect _uiSelect;

    public ClientPcInfo GetClientPc()
    {
        return _formationCharacter.ClientPcInfo;
    }

    void Awake()
    {   
        _formationCharacter = GetComponent<FormationCharacter>();

        OtherPick = true;
        _startPosition = transform.position;
    }

    void OnDestroy()
    {
        // Stops event listening and drops both callbacks so this destroyed object no longer holds
        // the delegates.
        EventManager.StopListening(this);
        callbackPick = null;
        callbackChange = null;
    }

    public void SetCallback(System.Action<ulong> callbackPick, Action<int> callbackChange)
    {
        this.callbackPick = callbackPick;
        this.callbackChange = callbackChange; 
    }

    public void Pick()
    {
        // Lets other code, such as FormationCharacter's load callback or the selection menu, run
        // the same pick path as a tap.
        OnPick();
    }

    public override bool ActivePick()
    {
        // Whether this can be picked follows the component's enabled flag.
        return enabled;
    }

    protected override void OnPick()
    {
        // Nothing happens without a pick callback or loaded PC info, or while the PC is on
        // exploration.
        if (callbackPick != null && _formationCharacter != null && _formationCharacter.ClientPcInfo != null && SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId) == false)
        {            
            MonoSingleton<FormationSet>.Instance.FormaiontInit();


            // During the SQUAD_EDIT tutorial, only spots the tutorial allows can be picked. A
            // valid pick ends and then restarts that tutorial step, and a disallowed one returns
            // before any callback runs.
            if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() == null ||
                MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_BattleRound_State.Battle)
            {
                // 튜토리얼
                if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
                {
                    if (SingleTon<TutorialManager>.Instance.IsSquadEditEnablePick(_formationCharacter.FormationLineSpot))
                    {
                        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
                        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
                    }
                    else
                        return;
                }

                callbackPick.Invoke(_formationCharacter.ClientPcInfo.PCId);

                // A new root UI menu is created on each pick, and its callback receives the chosen
                // menu entry.
                _uiSelect = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISquadInfoCreatureSelect")).GetComponent<UISquadInfoCreatureSelect>();
                _uiSelect.SetCreatureSelect(_formationCharacter, GetPickList(), (GlobalDefines.SQUADINFOMENU c) =>
                {
                    if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_REMOVE)
                    { 
                        // Removal is refused with a localized message while the PC is on
                        // exploration or is the only member of the master squad.
                        if (SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId))
                        {
                            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK);
                            return;
                        }

                        if (SingleTon<DataManager>.Instance.IsMasterSquadOnlyOneMember(_formationCharacter.ClientPcInfo.PCId))
                        {
                            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("811"), string.Empty, GlobalDefines.MessageType.OK);
                            return;
                        }

                        // 리더 변경해야 하는지 확인한다.
                        LO_ClientNetwork.SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();

                        // If the removed PC leads the squad, leadership goes to the first slot
                        // holding another PC (PCId above 0) before the removal is sent. With no
                        // other member, no leader request is sent.
                        if (squad.LeaderPCID == _formationCharacter.ClientPcInfo.PCId)
                        {
                            var query = squad.SquadSlotList.FindAll(p => p.PCId > 0 && p.PCId != squad.LeaderPCID);

                           var canList = query;

                            if (canList.Count > 0)
                            {
                                LO_ClientNetwork.C2WPacket.Send_C2W_SET_LEADER(SingleTon<DataManager>.Instance.AccessToken
                                       , SingleTon<DataManager>.Instance.WID, squad.SquadIndex, canList[0].PCId);
                            }
                        }


                        // A wait message is shown before the unset request, which carries the PC's
                        // squad number and slot number.
                        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true);

                        LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken
                                                       , SingleTon<DataManager>.Instance.WID, _formationCharacter.ClientPcInfo.PCId, (uint)SingleTon<DataManager>.Instance.GetSquadNumber(_formationCharacter.ClientPcInfo.PCId), SingleTon<DataManager>.Instance.GetSquadSlotNumber(_formationCharacter.ClientPcInfo.PCId));
                    }
                    else if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_POSMOVE)
                    {
                        MonoSingleton<FormationSet>.Instance.ShowMoveCharacter();
                    }
                    else if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_SELECT1)
                    {
                        // Clears the pick list and runs the pick again for this character, which
                        // opens a new menu.
                        ClearPickList();
                        OnPick();
                    }
                    else if(c == GlobalDefines.SQUADINFOMENU.SQUADPC_SELECT2)
                    {
                        ClearPickList();
                        // Picks the character the menu holds at index 1, if there is one.
                        FormationCharacterPick n = _uiSelect.GeFormationCharacter(1);

                        if (n != null)
                            n.Pick();
                    }
                    else if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERY)
                    {
                        // Recovery and both recovery-finish entries are refused during
                        // exploration. The finish events carry the menu's restore slot and differ
                        // only in the last flag: false for the plain entry, true for the item
                        // entry.
                        if (SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId))
                        {
                            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK);
                            return;
                        }

                        EventSystem.Handler.Broadcast(new EventSystem.Msg.PCRecovery(_formationCharacter.ClientPcInfo));
                    }
                    else if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERYFINISH)
                    {
                        if (SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId))
                        {
                            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK);
                            return;
                        }

                        EventSystem.Handler.Broadcast(new EventSystem.Msg.PCRecoveryFinish(_formationCharacter.ClientPcInfo, _uiSelect.GetRestoreSlot(), false));
                    }
                    else if (c == GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERYFINISHITEM)
                    {
                        if (SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId))
                        {
                            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK);
                            return;
                        }

                        EventSystem.Handler.Broadcast(new EventSystem.Msg.PCRecoveryFinish(_formationCharacter.ClientPcInfo, _uiSelect.GetRestoreSlot(), true));
                    }



                });



                
            }
        }


    }

    public ulong GetPCID()
    {
        // Needs loaded PC info, as it reads PCId without a check.
        return _formationCharacter.ClientPcInfo.PCId;
    }

    /// <summary>
    /// 캐릭터 드래그 & 드롭
    /// </summary> 
    protected override void OnLongPress(bool show)
    {
        // StopAllCoroutines ends any earlier loop, and any other coroutine on this component,
        // before a new one starts. The loop waits one frame at a time while _isDrag stays true.
        _isDrag = show;

        StopAllCoroutines();
        StartCoroutine(coDragCharacter());
    }

    IEnumerator coDragCharacter()
    {
        while (_isDrag)
        {
            yield return null;

           
        }
    }

    private bool CheckUICollision()
    {
        // Returns true when NGUI reports that the pointer is over UI. Drags then do not start or
        // move, and a drop there snaps back.
        if (UICamera.uiHasFocus)
        {
            return true;
        }

        if (UICamera.uiHasFocusWithUIPanel || UICamera.uiHasFocusWithUIPanelGameObject != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 캐릭터 드래그 & 드롭 - 시작
    /// </summary> 
    public void OnBeginDrag(PointerEventData eventData)
    {
        // Uses the same round-state and tutorial gating as picking, but with the tutorial's drag
        // check.
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() == null ||
            MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_BattleRound_State.Battle)
        { 
            // 튜토리얼
            if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
            {
                if (SingleTon<TutorialManager>.Instance.IsSquadEditEnableDrag(_formationCharacter.FormationLineSpot) == false)
                {
                    return;
                }
            }


            if (CheckUICollision())
            {
                return;
            }


            DraggedInstance = gameObject;

            // The depth and offset fixed here keep the grab point under the pointer. If the mouse
            // hits 0.5 units right of the start position, the offset keeps the object 0.5 units
            // left of the pointer for the whole drag.
            _zDistanceToCamera = Mathf.Abs(_startPosition.z - Camera.main.transform.position.z);
            _offsetToMouse = _startPosition - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _zDistanceToCamera));
        }
    }

    /// <summary>
    /// 캐릭터 드래그 & 드롭 - 진행중
    /// </summary>
    public void OnDrag(PointerEventData eventData)
    {
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() == null ||
           MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_BattleRound_State.Battle)
        {
              // 튜토리얼
            if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
            {
                if (SingleTon<TutorialManager>.Instance.IsSquadEditEnableDrag(_formationCharacter.FormationLineSpot) == false)
                {
                    return;
                }
            }


            if (CheckUICollision())
            {
                return;
            }

            // Ignored while more than one touch is down.
            if (Input.touchCount > 1)
            {
                return;
            }
            // Moves the object to the pointer's world position at the fixed depth plus the grab
            // offset. The selection menu is closed once a drag moves the object.
            transform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, _zDistanceToCamera)) + _offsetToMouse;


            if(_uiSelect != null)
            {
                Destroy(_uiSelect.gameObject);
                _uiSelect = null;
            }
        }
    }

    private UIFormationLineData GetPickableObject(Vector3 pos)
    {
        Ray cameraRay = Camera.main.ScreenPointToRay(pos);

        RaycastHit[] hits;
        // Casts up to 200 units against all layers and returns the first hit that has
        // UIFormationLineData, in array order. RaycastAll results are not sorted by distance.
        hits = Physics.RaycastAll(cameraRay, 200.0f, -1);

        for (int x = 0; x < hits.Length; ++x)
        {
            RaycastHit h = hits[x];

            UIFormationLineData line = h.collider.gameObject.GetComponent<UIFormationLineData>();
            if (line != null)
            {
                return line;
            }
        }

        return null;
    }

    /// <summary>
    /// 캐릭터 드래그 & 드롭 - 종료
    /// </summary>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentState() == null ||
              MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.GetCurrentStateID() == GlobalDefines.eFSM_BattleRound_State.Battle)
        { 
            // 튜토리얼
            if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
            {
                if (SingleTon<TutorialManager>.Instance.IsSquadEditEnableDrag(_formationCharacter.FormationLineSpot) == false)
                {
                    return;
                }
            }


            if (CheckUICollision())
            {
                transform.position = _startPosition;
                return;
            }

            // The object's current world position is projected back to screen space so the raycast
            // passes through where it was dropped.
            Vector3 endPosScreen = Camera.main.WorldToScreenPoint(transform.position);

            UIFormationLineData line = GetPickableObject(endPosScreen);

            DraggedInstance = null;
            _offsetToMouse = Vector3.zero;

            if (callbackChange != null && line != null)
            {
                // 튜토리얼
                if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT))
                {
                    // During the SQUAD_EDIT tutorial, only the target spot the tutorial allows is
                    // accepted. A valid drop ends and restarts the tutorial step; any other drop
                    // snaps back.
                    if (SingleTon<TutorialManager>.Instance.IsSquadEditEnableDragEnd(line.LineSpot))
                    {
                        SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
                        SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
                    }
                    else
                    {
                        transform.position = _startPosition;
                        return;
                    }
                }


                // A PC on exploration cannot be moved, so a message is shown and the object snaps
                // back.
                if (SingleTon<DataManager>.Instance.IsExploration(_formationCharacter.ClientPcInfo.PCId))
                {
                    MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK);
                    transform.position = _startPosition;
                    return;
                }


                
                // callbackChange receives the target line spot and returns whether the move was
                // taken. False snaps back; true leaves the object where it was dropped.
                bool change = callbackChange.Invoke(line.LineSpot);
                if (!change)
                {
                    transform.position = _startPosition;
                }
            }
            else
            {
                // A drop with no change callback or no line under it also snaps back.
                transform.position = _startPosition;
            }
        }
    }
}
