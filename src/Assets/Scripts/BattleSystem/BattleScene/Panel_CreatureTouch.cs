/*
 * Shows battle-scene selection markers and the player's grid cells, driven by the events
 * registered in Start and handled in OnEvent. Touch events spawn or remove marker prefabs over
 * creatures or enemy grid lines, tracked in parallel lists so each marker can be found again by
 * its creature or line. Grid events play staggered LastOneAnimator triggers on enemy or player
 * cells, bind attackable cells' UIChaSelect to a line's select callback, and enable or disable the
 * per-cell buttons built in Start. Move and summon events place a UICreatureMove preview under a
 * player cell and lock every cell button until the preview is removed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Receives every registered event through OnEvent, the EventSystem.Listener callback; Unity calls
/// Start and OnDestroy to add and drop the registrations.
/// </summary>
public class Panel_CreatureTouch : MonoBehaviour , EventSystem.Listener
{
    /// <summary>
    /// Move previews per player cell, indexed like _listPcGird; an entry stays null until a
    /// CreatureGridMoveCreate event with create set fills it.
    /// </summary>
    UICreatureMove[] _arrayPCMove;
    /// <summary>
    /// Summon previews per player cell, filled by GridSummonCreate in the same way.
    /// </summary>
    UICreatureMove[] _arraySummon;

    /// <summary>
    /// Every spawned marker object; each carries a UIChaSelect whose SelectCreature or
    /// SelectLineData links it back to an entry in _listTouchChr or _listTouchLine.
    /// </summary>
    List<GameObject> _listTouchUI = new List<GameObject>();
    /// <summary>
    /// Creatures that currently have a marker. Checked before spawning to avoid a second marker,
    /// except when an attack-select marker is requested for a creature whose existing marker is not
    /// an attack-select one.
    /// </summary>
    List<Creature> _listTouchChr = new List<Creature>();
    /// <summary>
    /// Enemy lines that currently have a marker.
    /// </summary>
    List<LineData> _listTouchLine = new List<LineData>();

    /// <summary>
    /// Enemy cells set in the Inspector; a line with LineSlot n maps to element n - 1.
    /// </summary>
    [SerializeField]
    List<GameObject> _listEnemyGird = new List<GameObject>();
    /// <summary>
    /// Player cells set in the Inspector; their list position is the cell index used by every grid
    /// event and by OnBtnPosition.
    /// </summary>
    [SerializeField]
    List<GameObject> _listPcGird = new List<GameObject>();

    /// <summary>
    /// Button of each player cell, in the same order as _listPcGird, filled in Start.
    /// </summary>
    List<UIButton> _listPcGirdButton = new List<UIButton>();


    void Start()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureTouch);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridOn);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridViewOn);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridMove);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridChange);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridMoveCreate);
        EventSystem.Handler.RegListner(this, EventSystem.eType.GridSummonCreate);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSelectCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureGridOff);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureTouchHitOff);
        EventSystem.Handler.RegListner(this, EventSystem.eType.PullBack);

        int index = 0;
        // Makes sure each cell has a button and a collider for clicks; a missing collider is added
        // as a 256 x 160 box, while an existing one keeps its own size.
        foreach (var item in _listPcGird)
        {
            UIButton button = item.GetComponent<UIButton>();
            BoxCollider col = item.GetComponent<BoxCollider>();
            if (button == null)
                button = item.gameObject.AddComponent<UIButton>();
            if (col == null)
            {
                col = item.gameObject.AddComponent<BoxCollider>();
                col.size = new Vector3(256, 160, 0);
            }

            // Cells start unclickable; only CreatureGridMove, CreatureGridChange or the removal
            // branch of a create event turn them on.
            button.isEnabled = false;
            // The delegate calls OnBtnPosition by its name, so renaming that method breaks every
            // cell's click. The first parameter is fixed to the cell index, e.g. the third cell
            // always reports 2.
            EventDelegate del = new EventDelegate(this, "OnBtnPosition");
            del.parameters[0] = Common.MakeParameter(index, typeof(int));
            EventDelegate.Add(button.onClick, del);

            _listPcGirdButton.Add(button);

            ++index;
        }

        // Both preview arrays have one slot per player cell, so a gridIndex from a message must be
        // below _listPcGird.Count.
        _arrayPCMove = new UICreatureMove[_listPcGird.Count];        
        _arraySummon = new UICreatureMove[_listPcGird.Count];
    }

    void OnBtnPosition(int index)
    {
        // Forwards the clicked cell index to StageMapData.OnBtnPosition.
        MonoSingleton<StageMapData>.Instance.OnBtnPosition(index);
    }

    void OnBtnAttackGrid(int index)
    {

    }

    void OnDestroy()
    {
        // Drops every registration made in Start.
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.CreatureTouch:
                {
                    EventSystem.Msg.CreatureTouch CreatureTouch = msg as EventSystem.Msg.CreatureTouch;

                    Creature chr = CreatureTouch.targetCreature;
                    // With allRemove set, only markers flagged IsAttackeSelect that still link to
                    // a creature or line are destroyed, and the rest of the message is ignored.
                    // The loop runs backward so removing from _listTouchUI does not skip the next
                    // element.
                    if (CreatureTouch.allRemove)
                    {
                        for(int i = _listTouchUI.Count - 1; i >= 0; i--)
                        {
                            GameObject obj = _listTouchUI[i];
                            UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                            if (chaSelect.SelectCreature != null || chaSelect.SelectLineData != null)
                            {
                                if (chaSelect.IsAttackeSelect)
                                {
                                    Destroy(obj);
                                    _listTouchUI.Remove(obj);
                                    _listTouchChr.Remove(chaSelect.SelectCreature);
                                }
                            }
                        }
                        return;
                    }

                    if (chr != null)
                    {
                        if (CreatureTouch.create)
                        {
                            // Spawns when the creature has no marker yet, or when this is an
                            // attack-select request and the creature's existing marker is not an
                            // attack-select one. Because && binds tighter than ||, the Find only
                            // runs for creatures already in _listTouchChr.
                            if (!_listTouchChr.Contains(chr) ||
                                !_listTouchUI.Find((l) => l.GetComponent<UIChaSelect>().SelectCreature == chr).
                                GetComponent<UIChaSelect>().IsAttackeSelect && CreatureTouch.IsAttackeSelect)
                            {
                                GameObject addObj = null;
                                // Player characters get the player2 prefab for attack selection
                                // and the plain player prefab otherwise; every other creature type
                                // gets the enemy prefab.
                                if (chr.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
                                {
                                    if (CreatureTouch.IsAttackeSelect)
                                    {
                                        addObj = NGUITools.AddChild(gameObject,
                             SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UI_Cha_select_icon_player2"));
                                    }
                                    else {
                                        addObj = NGUITools.AddChild(gameObject,
                             SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UI_Cha_select_icon_player"));
                                    }
                                }
                                else
                                    addObj = NGUITools.AddChild(gameObject,
                             SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UI_Cha_select_icon_Enemy"));
                                // Projects the creature's buff anchor from world space through the
                                // main and UI cameras into the marker's local space, then flattens
                                // z so the marker lies on the UI plane.
                                Vector3 pos = NGUIMath.WorldToLocalPoint(chr.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._buff),
                                    Camera.main, UICamera.mainCamera, addObj.transform);
                                pos.z = 0;
                                addObj.transform.localPosition = pos;
                                // The marker keeps the callback, creature and attack flag so that
                                // later removal and the allRemove pass can identify it.
                                UIChaSelect chaSelect = addObj.GetComponent<UIChaSelect>();
                                chaSelect.EventSelect = CreatureTouch.EventSelect;
                                chaSelect.SelectCreature = chr;
                                chaSelect.IsAttackeSelect = CreatureTouch.IsAttackeSelect;

                                _listTouchUI.Add(addObj);
                                _listTouchChr.Add(chr);
                            }
                        }
                        else
                        {
                            // Without create, the creature's entry and its marker are both
                            // removed.
                            int idx = _listTouchChr.FindIndex((c) => { return c == chr; });
                            if (idx >= 0)
                                _listTouchChr.Remove(chr);

                            GameObject obj = _listTouchUI.Find((l) => { return l.GetComponent<UIChaSelect>().SelectCreature == chr; });
                            Destroy(obj);
                            _listTouchUI.Remove(obj);
                        }

                    }
                    else if (CreatureTouch.targetLine != null)
                    {
                        // Line markers always use the enemy prefab.
                        if (CreatureTouch.create)
                        {
                            GameObject addObj = null;
                                addObj =
                            NGUITools.AddChild(gameObject,
                            SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UI_Cha_select_icon_Enemy"));
                            // LineSlot is one-based, e.g. LineSlot 3 places the marker on
                            // _listEnemyGird[2].
                            addObj.transform.localPosition = _listEnemyGird[CreatureTouch.targetLine.LineSlot - 1].transform.localPosition;
                            UIChaSelect chaSelect = addObj.GetComponent<UIChaSelect>();
                            chaSelect.EventSelect = CreatureTouch.EventSelect;
                            chaSelect.SelectLineData = CreatureTouch.targetLine;

                            _listTouchUI.Add(addObj);
                            _listTouchLine.Add(CreatureTouch.targetLine);
                        }
                        else
                        {

                            int idx = CreatureTouch.targetLine.LineSlot - 1;
                            int chridx = _listTouchLine.FindIndex((c) => { return c == CreatureTouch.targetLine; });

                            if (chridx >= 0)
                                _listTouchLine.Remove(CreatureTouch.targetLine);

                            // The marker is found by SelectLineData and destroyed only when one
                            // exists.
                            GameObject obj = _listTouchUI.Find((l) => { return l.GetComponent<UIChaSelect>().SelectLineData == CreatureTouch.targetLine; });
                            if (obj != null)
                            {
                                Destroy(obj);
                                _listTouchUI.Remove(obj);
                            }
                        }
                    }
                }
                break;
            case EventSystem.eType.CreatureGridViewOn:
                {
                    EventSystem.Msg.CreatureGridViewOn gridOn = msg as EventSystem.Msg.CreatureGridViewOn;
                    // index and i rise together here, so each cell's trigger gets its own position
                    // as index.
                    int index = 0;

                    // Only the side named by creatureType is lit; any non-monster type lights the
                    // player cells.
                    if (gridOn.creatureType == GlobalDefines.eCreatureType.MONSTER)
                    {
                        for (int i = 0; i < _listEnemyGird.Count; ++i)
                        {
                            GameObject obj = _listEnemyGird[i];
                            LastOneAnimator anim = obj.AddComponent<LastOneAnimator>();
                            // Delays cycle with the cell position: cells 0, 1, 2, 3 and 4 get 0,
                            // 0.1, 0.2, 0 and 0.1.
                            anim.SetLastOneTrigger(index, "UI_Grid_on", (i % 3) * 0.1f);
                            ++index;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < _listPcGird.Count; ++i)
                        {
                            GameObject obj = _listPcGird[i];
                            LastOneAnimator anim = obj.AddComponent<LastOneAnimator>();
                            anim.SetLastOneTrigger(index, "UI_Grid_on", (i % 3) * 0.1f);
                            ++index;
                        }
                    }
                }
                break;
            case EventSystem.eType.BattleSelectCreature:
                {
                    // Selecting a creature locks every player cell button.
                    foreach(var item in _listPcGirdButton)
                    {
                        item.isEnabled = false;
                    }
                }
                break;
            case EventSystem.eType.CreatureTouchHitOff:
                {
                    // Unbinds the selector of every enemy and player cell and turns off its
                    // collider, so no cell stays clickable as a target; cells without a
                    // UIChaSelect are skipped.
                    for (int i = 0; i < _listEnemyGird.Count; ++i)
                    {
                        GameObject obj = _listEnemyGird[i];
                        UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                        if(chaSelect != null)
                        {
                            chaSelect.SelectLineData = null;
                            chaSelect.EventSelect = null;
                            if(chaSelect.Collider != null)
                                chaSelect.Collider.enabled = false;
                        }
                    }
                    for (int i = _listPcGird.Count - 1; i >= 0; --i)
                    {
                        GameObject obj = _listPcGird[i];
                        UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                        if (chaSelect != null)
                        {
                            chaSelect.SelectLineData = null;
                            chaSelect.EventSelect = null;
                            if (chaSelect.Collider != null)
                                chaSelect.Collider.enabled = false;
                        }
                    }
                }
                break;
            case EventSystem.eType.CreatureGridOff:
                {

                    // Clears the selectors the same way as CreatureTouchHitOff.
                    for (int i = 0; i < _listEnemyGird.Count; ++i)
                    {
                        GameObject obj = _listEnemyGird[i];
                        UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                        if (chaSelect != null)
                        {
                            chaSelect.SelectLineData = null;
                            chaSelect.EventSelect = null;
                            if (chaSelect.Collider != null)
                                chaSelect.Collider.enabled = false;
                        }
                    }

                    for (int i = _listPcGird.Count - 1; i >= 0; --i)
                    {
                        GameObject obj = _listPcGird[i];
                        UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                        if (chaSelect != null)
                        {
                            chaSelect.SelectLineData = null;
                            chaSelect.EventSelect = null;
                            if (chaSelect.Collider != null)
                                chaSelect.Collider.enabled = false;
                        }
                    }
                }break;
            case EventSystem.eType.CreatureGridOn:
                {
                    EventSystem.Msg.CreatureGridOn gridOn = msg as EventSystem.Msg.CreatureGridOn;
                    int index = 0;
                    if (gridOn.creatureType == GlobalDefines.eCreatureType.MONSTER)
                    {
                        for (int i = 0; i < _listEnemyGird.Count; ++i)
                        {
                            GameObject obj = _listEnemyGird[i];
                            int gridOnIndex = gridOn.gridIndex.FindIndex((p) => { return p.LineSlot - 1 == i; });
                            LastOneAnimator anim = null;
                            // Without hit, every enemy cell animates. With hit, only cells whose
                            // line appears in gridIndex animate, so anim stays null for the
                            // others.
                            if (!gridOn.hit || gridOnIndex != -1)
                            {
                                anim = obj.AddComponent<LastOneAnimator>();
                                anim.SetLastOneTrigger(index, "UI_Grid_on", (i % 3) * 0.1f);
                            }
                            // anim is never null here, since the branch above also runs whenever
                            // gridOnIndex is not -1.
                            if (gridOnIndex != -1)
                            {
                                // The attack-range trigger follows the on trigger by 0.3; e.g.
                                // cell 4 gets 0.1 and then 0.4.
                                anim.AddTrigger("UI_Grid_ATK_Range", 0.3f + (i % 3) * 0.1f);
                                UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                                if(chaSelect != null)
                                {
                                    // Binds the cell to that line, so clicking it calls the line's
                                    // OnGridSelectTarget. Enabling the collider keeps the cell
                                    // hittable until GridOff or TouchHitOff clears it.
                                    chaSelect.SelectLineData = gridOn.gridIndex[gridOnIndex];
                                    chaSelect.EventSelect = gridOn.gridIndex[gridOnIndex].OnGridSelectTarget;
                                    if(chaSelect.Collider != null)
                                        chaSelect.Collider.enabled = true;
                                }
                            }

                            // InitAnim runs after all triggers are queued, and only for cells that
                            // got an animator.
                            if(anim != null)
                                anim.InitAnim();

                            ++index;
                        }
                    }
                    else
                    {
                        index = 0;
                        // Player cells are walked from last to first while index counts up, so
                        // delays follow walk order: with six cells, cells 5, 4, 3 and 2 get 0,
                        // 0.1, 0.2 and 0.
                        for (int i = _listPcGird.Count - 1; i >= 0; --i)
                        {
                            GameObject obj = _listPcGird[i];
                            LastOneAnimator anim = obj.AddComponent<LastOneAnimator>();
                            // Every player cell animates regardless of hit; here the trigger's
                            // first argument is the cell index i, not the walk counter.
                            anim.SetLastOneTrigger(i, "UI_Grid_on", (index % 3) * 0.1f);

                            // Cells whose index equals a line's LineSlot - 1 also get the
                            // attack-range trigger and a bound selector, as enemy cells do.
                            int gridOnIndex = gridOn.gridIndex.FindIndex((p) => { return p.LineSlot - 1 == i; });
                            if (gridOnIndex != -1)
                            {
                                anim.AddTrigger("UI_Grid_ATK_Range", 0.3f + (index % 3) * 0.1f);
                                UIChaSelect chaSelect = obj.GetComponent<UIChaSelect>();
                                if (chaSelect != null)
                                {
                                    chaSelect.SelectLineData = gridOn.gridIndex[gridOnIndex];
                                    chaSelect.EventSelect = gridOn.gridIndex[gridOnIndex].OnGridSelectTarget;
                                    if (chaSelect.Collider != null)
                                        chaSelect.Collider.enabled = true;
                                }
                            }
                            ++index;
                        }
                    }
                }
                break;
            case EventSystem.eType.CreatureGridMove:
                {
                    EventSystem.Msg.CreatureGridMove gridMove = msg as EventSystem.Msg.CreatureGridMove;
                    int index = 0;
                    // gridIndex lists the cells a creature may move to: only those animate and get
                    // enabled buttons, and every other cell is disabled. The walk starts from the
                    // last cell, so delays follow reverse order.
                    for (int i = _listPcGird.Count - 1; i >= 0; --i)
                    {
                        if (gridMove.gridIndex.Contains(i))
                        {
                            GameObject obj = _listPcGird[i];
                            LastOneAnimator anim = obj.AddComponent<LastOneAnimator>();
                            anim.SetLastOneTrigger(i, "UI_Grid_on", (index % 3) * 0.1f);
                            anim.InitAnim();

                            _listPcGirdButton[i].enabled = true;
                            _listPcGirdButton[i].isEnabled = true;
                        }
                        else
                        {
                            _listPcGirdButton[i].isEnabled = false;
                        }
                        ++index;
                    }
                }
                break;
            case EventSystem.eType.CreatureGridChange:
                {
                    EventSystem.Msg.CreatureGridChange gridChange = msg as EventSystem.Msg.CreatureGridChange;
                    int index = 0;
                    // Uses the same selection as CreatureGridMove, but does not call InitAnim.
                    for (int i = _listPcGird.Count - 1; i >= 0; --i)
                    {
                        if (gridChange.gridIndex.Contains(i))
                        {
                            GameObject obj = _listPcGird[i];
                            LastOneAnimator anim = obj.AddComponent<LastOneAnimator>();
                            anim.SetLastOneTrigger(i, "UI_Grid_on", (index % 3) * 0.1f);
                            _listPcGirdButton[i].isEnabled = true;
                        }
                        else
                        {
                            _listPcGirdButton[i].isEnabled = false;
                        }
                        ++index;
                    }
                }
                break;
            case EventSystem.eType.CreatureGridMoveCreate:
                {
                    EventSystem.Msg.CreatureGridMoveCreate create = msg as EventSystem.Msg.CreatureGridMoveCreate;
                    // Creating a preview parents a UICreatureMove under the cell, shows the
                    // character's battle image, and locks all cell buttons so no second cell can
                    // be chosen. Removing it re-enables only that cell's button.
                    if (create.create)
                    {
                        _arrayPCMove[create.gridIndex] = 
                             NGUITools.AddChild(_listPcGird[create.gridIndex].gameObject,
                             SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICreatureMove")).GetComponent<UICreatureMove>();
                        _arrayPCMove[create.gridIndex].SetCreatureMoveTex(create.character.GetBattleImg());

                        foreach (var button in _listPcGirdButton)
                        {
                            button.isEnabled = false;
                        }

                    }
                    else
                    {
                        // The preview is removed only if one was created for that cell.
                        if (_arrayPCMove[create.gridIndex] != null)
                            _arrayPCMove[create.gridIndex].Remove();
                        // This is the same UIButton stored in _listPcGirdButton, since Start added
                        // one to any cell that lacked it.
                        _listPcGird[create.gridIndex].GetComponent<UIButton>().isEnabled = true;
                    }
                }
                break;
            case EventSystem.eType.GridSummonCreate:
                {
                    EventSystem.Msg.GridSummonCreate create = msg as EventSystem.Msg.GridSummonCreate;
                    // Follows the same flow as CreatureGridMoveCreate, but uses the summon's icon
                    // ID and the separate _arraySummon slots, so a cell can hold a move preview
                    // and a summon preview at once.
                    if (create.create)
                    {
                        _arraySummon[create.gridIndex] = 
                             NGUITools.AddChild(_listPcGird[create.gridIndex].gameObject,
                             SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICreatureMove")).GetComponent<UICreatureMove>();
                        _arraySummon[create.gridIndex].SetCreatureMoveTex(create.tSummon.SummonTbarIconID);
                        foreach (var button in _listPcGirdButton)
                        {
                            button.isEnabled = false;
                        }

                    }
                    else
                    {
                        if (_arraySummon[create.gridIndex] != null)
                            _arraySummon[create.gridIndex].Remove();
                        _listPcGird[create.gridIndex].GetComponent<UIButton>().isEnabled = true;
                    }
                }
                break;
            case EventSystem.eType.PullBack:
                {
                    // Deactivation does not run OnDestroy, so the registrations from Start remain.
                    gameObject.SetActive(false);
                }
                break;
        }
    }
}
