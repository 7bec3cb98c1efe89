/*
 * Keeps one UICreatureInfo bar per battle creature as children of this panel and drives those bars
 * from game events and two battle packets. Start registers fifteen event types, each handled by a
 * case in OnEvent, plus packet ids 13 and 12. OnDestroy removes both kinds of registration. Most
 * handlers find the right bar in _listCreatureInfo, by creature reference or by Aid, and forward
 * the call to it. Two fields remember which ally bar and which enemy bar show their selection
 * marker, so that at most one of each is highlighted at a time.
 */
using LO_ClientNetwork;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Creature의 정보 panel
/// </summary>
public class Panel_CreatureInfo : Panel_Base, EventSystem.Listener
{
    /// <summary>
    /// Bar highlighted by BattleSelectCreature. A new selection replaces it. A null selection only
    /// hides its marker and leaves the reference set, so the next selection turns it off again
    /// without harm.
    /// </summary>
    private UICreatureInfo _SelectCharacter;
    /// <summary>
    /// Bar highlighted as the skill target. It is set only for MONSTER targets in SKillConfirm and
    /// cleared by BattleSelectCreature or by a skill aimed at a line.
    /// </summary>
    private UICreatureInfo _SelectEnemy;
    /// <summary>
    /// CreateCreatureInfo skips creatures that already have a bar, so a lookup by creature
    /// reference finds that creature's single bar.
    /// </summary>
    private List<UICreatureInfo> _listCreatureInfo = new List<UICreatureInfo>();
    
    // Use this for initialization
    void Start () {
        Show(true, false, false);

        EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.HideAllCreatureInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreateCreatureInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSelectCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundCreatureMove);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SKillConfirm);
        EventSystem.Handler.RegListner(this, EventSystem.eType.CreatureInfoUpdate);
        EventSystem.Handler.RegListner(this, EventSystem.eType.HideCreatureInfo);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ShowCreatureWait);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ReduceBuffTurns);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AddBuff);
        EventSystem.Handler.RegListner(this, EventSystem.eType.AllCreatureShowSelect);
        EventSystem.Handler.RegListner(this, EventSystem.eType.DeleteAllCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.PullBack);
        EventSystem.Handler.RegListner(this, EventSystem.eType.EnemyCreatureInfoShow);

        // Id 13 goes to buff removal and id 12 to the update handler. Both are registered against
        // this panel, so StopListening(this) in OnDestroy drops both.
        EventManager.BattleStartListening(this, 13u, HandlerPacketRemoveBuff);
        EventManager.BattleStartListening(this, 12u, HandlerPacketUpdateBuff);
    }

    /// <summary>
    /// Both event sources hold a reference to this panel, so both must be unregistered before it
    /// goes away.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }

    /// <summary>
    /// The packet's Aid is resolved through BattleManager, and the bar is then matched by creature
    /// reference. If no bar exists for that creature, the buff is dropped without a log.
    /// </summary>
    private void AddBuff(S2C_APPLY_BUFF addbuff)
    {
        Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(addbuff.BuffTableKeyString);
        var type = (ACTOR_ATTR_TYPE)addbuff.AttrType;
        var creature = MonoSingleton<BattleManager>.Instance.GetCreature(addbuff.Aid);
        var ci = _listCreatureInfo.Find(c => c.GetCreature() == creature);
        if(ci != null)
        {
            ci.AddBuff(addbuff);
        }
    }

    private void HandlerPacketUpdateBuff(IPacketHandler obj)
    {
        var res = obj as S2C_UPDATE_BUFF;

    }

    /// <summary>
    /// This handler matches on Aid directly, unlike AddBuff, and logs an error when no bar is
    /// found.
    /// </summary>
    private void HandlerPacketRemoveBuff(IPacketHandler obj)
    {
        var res = obj as S2C_REMOVE_BUFF;
        var ci = _listCreatureInfo.Find(c => c.GetCreature().GetAid() == res.Aid);
        if (ci != null)
        {
            ci.RemoveBuff(res);
        }
        else
        {
            Debuger.LogErrorForce("Invalid Creature Info");
        }
    }

    /// <summary>
    /// Switches on the message type and casts the message to the matching Msg class before reading
    /// its fields.
    /// </summary>
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.DeleteCreature:
                {
                    var del = msg as EventSystem.Msg.DeleteCreature;

                    // DestroyImmediate removes the bar's object at once, and the entry is then
                    // taken out of the list so later lookups cannot reach it.
                    var ci = _listCreatureInfo.Find(b => b.GetCreature().GetAid() == del.Aid);
                    if (ci != null)
                    {
                        GameObject.DestroyImmediate(ci.gameObject);
                        _listCreatureInfo.Remove(ci);
                    }
                }
                break;
            case EventSystem.eType.DeleteAllCreature:
                {
                    var del = msg as EventSystem.Msg.DeleteAllCreature;

                    // Destroy takes effect at the end of the frame. Replacing the list with a new
                    // one drops every reference in a single step instead of removing entries one
                    // by one.
                    for (int i = 0; i < _listCreatureInfo.Count; ++i)
                    {
                        UICreatureInfo ci = _listCreatureInfo[i];
                        GameObject.Destroy(ci.gameObject);
                    }
                    _listCreatureInfo = new List<UICreatureInfo>();
                }
                break;
            case EventSystem.eType.HideAllCreatureInfo:
                {
                    var info = msg as EventSystem.Msg.HideAllCreatureInfo;
                    // Every bar first loses its selection marker, then receives the same hide flag
                    // from the message.
                    foreach (var ci in _listCreatureInfo)
                    {
                        ci.ShowSelectCreatureInfo(false);
                        ci.Hide(info.hide);
                    }
                }
                break;
            case EventSystem.eType.CreateCreatureInfo:
                {
                    var info = msg as EventSystem.Msg.CreateCreatureInfo;
                    var creatures = info.createCreautre;
                    foreach (var creature in creatures)
                    {
                        // Creates bars only for creatures without one. For example, if the message
                        // lists A and B and A already has a bar, only B's bar is created.
                        var cinfo = _listCreatureInfo.Find(c => c.GetCreature() == creature);

                        if (cinfo == null)
                        {
                            // The UICreatureInfo prefab is instantiated as a child of this panel,
                            // and its UICreatureInfo component is kept.
                            var ci = NGUITools.AddChild(gameObject, (SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICreatureInfo"))).GetComponent<UICreatureInfo>();
                            ci.SetCreatureInfoBar(creature, creature.NameTag);
                            _listCreatureInfo.Add(ci);
                        }
                    }
                }
                break;
            case EventSystem.eType.BattleSelectCreature:
                {
                    var battle = msg as EventSystem.Msg.BattleSelectCreature;
                    var select = battle.selectCreature;
                    if (select != null)
                    {
                        var find = _listCreatureInfo.Find(c => c.GetCreature() == select );
                        if (find != null )
                        {
                            // The old marker is turned off only when the selection changes.
                            // Selecting the same creature again leaves its marker on.
                            if(_SelectCharacter != null && _SelectCharacter != find)
                            {
                                _SelectCharacter.ShowSelectCreatureInfo(false);
                            }
                            _SelectCharacter = find;
                            find.ShowSelectCreatureInfo(true);
                        }
                    }
                    else
                    {
                        if (_SelectCharacter != null)
                        {
                            _SelectCharacter.ShowSelectCreatureInfo(false);
                        }
                    }
                    
                    // Any selection event, including a null one, clears the enemy highlight.
                    if (_SelectEnemy != null)
                    {
                        _SelectEnemy.ShowSelectCreatureInfo(false);
                        _SelectEnemy = null;
                    }
                }
                break;
            case EventSystem.eType.RoundCreatureMove:
                {
                    var move = msg as EventSystem.Msg.RoundCreatureMove;
                    // Selection markers are hidden only when movement starts. The end of a move
                    // changes nothing here.
                    if (move.moveStart)
                    {
                        foreach (var ci in _listCreatureInfo)
                        {
                            ci.ShowSelectCreatureInfo(false);
                        }
                    }  
                }
                break;
            case EventSystem.eType.AllCreatureShowSelect:
                {
                    foreach (var ci in _listCreatureInfo)
                    {
                        ci.ShowSelectCreatureInfo(true);
                    }
                }
                break;
            case EventSystem.eType.SKillConfirm:
                {
                    var skillConfirm = msg as EventSystem.Msg.SKillConfirm;
                    // Only a MONSTER target gets highlighted. A skill aimed at a line clears the
                    // enemy highlight. Any other target, such as a non-monster creature, leaves
                    // the highlight as it is.
                    if (skillConfirm.targetCreature != null && skillConfirm.targetCreature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
                    {
                        var find = _listCreatureInfo.Find(c => c.GetCreature() == skillConfirm.targetCreature);
                        if (find != null )
                        {
                            if (_SelectEnemy != null && _SelectEnemy != find)
                            {
                                _SelectEnemy.ShowSelectCreatureInfo(false);
                            }
                            _SelectEnemy = find;
                            _SelectEnemy.ShowSelectCreatureInfo(true);
                        }
                    }
                    else if(skillConfirm.targetLine != null)
                    {
                        if (_SelectEnemy != null)
                        {
                            _SelectEnemy.ShowSelectCreatureInfo(false);
                            _SelectEnemy = null;
                        }
                    }
                }
                break;
            case EventSystem.eType.CreatureInfoUpdate:
                {
                    var update = msg as EventSystem.Msg.CreatureInfoUpdate;
                    // Only the bar of the named creature refreshes. If it has no bar, the update
                    // is ignored.
                    var find = _listCreatureInfo.Find(c => c.GetCreature() == update.creature);
                    if (find != null)
                    {
                        find.UpdateInfo();
                    }
                }
                break;
            case EventSystem.eType.HideCreatureInfo:
                {
                    var hideInfo = msg as EventSystem.Msg.HideCreatureInfo;
                    var ci = _listCreatureInfo.Find(c => c.GetCreature() == hideInfo.creature);
                    if (ci != null)
                    {
                        ci.Hide(hideInfo.hide);
                    }
                }
                break;
            case EventSystem.eType.ShowCreatureWait:
                {
                    var wait = msg as EventSystem.Msg.ShowCreatureWait;
                    // ShowWait is called only on the named creature's bar, if one exists.
                    var ci = _listCreatureInfo.Find(c => c.GetCreature() == wait.creature);
                    if (ci != null)
                    {
                        ci.ShowWait();
                    }
                }
                break;
            case EventSystem.eType.ReduceBuffTurns:
                {
                    var reduce = msg as EventSystem.Msg.ReduceBuffTurns;
                    // Every bar counts down its own buff turns. No field of the message is read.
                    foreach(var ci in _listCreatureInfo)
                    {
                        ci.ReduceBuffTurns();
                    }
                }
                break;
            case EventSystem.eType.AddBuff:
                {
                    var addbuff = msg as EventSystem.Msg.AddBuff;
                    // The wrapped packet goes through the same AddBuff path as the one described
                    // above.
                    AddBuff(addbuff.ApplyBuff);
                }
                break;
            case EventSystem.eType.PullBack:
                {
                    // Deactivating the panel's object hides all bars at once. They stay in the
                    // list, and their selection fields keep their values.
                    gameObject.SetActive(false);
                }
                break;
            case EventSystem.eType.EnemyCreatureInfoShow:
                {
                    // Hides the enemy marker but keeps _SelectEnemy set, so a later
                    // BattleSelectCreature or line-target skill can still clear it.
                    if (_SelectEnemy != null)
                    {
                        _SelectEnemy.ShowSelectCreatureInfo(false);
                    }
                }
                break;
        }
    }
}
