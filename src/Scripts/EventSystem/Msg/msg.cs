/*
 * Declares the event messages. Each class derives from Base and passes one fixed eType value to
 * the base constructor, and Handler.Broadcast uses that Type to choose which registered listeners
 * receive the object. A message is built once with its payload, then the same instance goes to
 * every listener in registration order. Any property with a public setter can therefore be changed
 * by one listener and seen by the listeners called after it. Creatures, lists and delegates are
 * stored as references, not copies, so receivers act on objects the sender still holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LO_ClientNetwork;

namespace EventSystem.Msg
{
    /// <summary>
    /// Root of every message. Type has a private setter and is set only in the constructor, so a
    /// message keeps the eType its subclass chose and always reaches that type's listener list.
    /// </summary>
    public class Base
    {
        public Base(eType type) { Type = type; }
        public eType Type { get; private set; }
    }
    public class GotoLoading : Base
    {
        /// <summary>
        /// The string is stored as passed and is never checked, so a null or empty message reaches
        /// receivers unchanged.
        /// </summary>
        public GotoLoading(string message) : base(eType.GotoLoading) { this.message = message; }
        public string message { get; private set; }
    }
    public class ShowBattleResult : Base
    {
        public ShowBattleResult() : base(eType.ShowBattleResult)
        {
        }
    }
    public class Show_Panel : Base
    {
        /// <summary>
        /// instant defaults to true. For example, new Show_Panel(true, name) yields show = true,
        /// panel_name = name and instant = true, and all three are read-only once built.
        /// </summary>
        public Show_Panel(bool show, string panel_name, bool instant = true) : base(eType.Show_Panel)
        { this.show = show; this.panel_name = panel_name; this.instant = instant; }
        public bool show { get; private set; }
        public string panel_name { get; private set; }
        public bool instant { get; private set; }
    }
    public class ChangedTimeScale : Base
    {
        /// <summary>
        /// Stores an index, not a scale value, and unlike Show_Panel its setter is public, so a
        /// listener can rewrite it for the listeners that follow.
        /// </summary>
        public ChangedTimeScale(int indexTimeScale) : base(eType.ChangedTimeScale) { this.indexTimeScale = indexTimeScale; }
        public int indexTimeScale { get; set; }
    }
    public class ChangedNextTimeScale : Base
    {
        /// <summary>
        /// Carries no payload beyond its Type, so a receiver learns everything from the eType tag
        /// alone. The same holds for every other parameterless message here.
        /// </summary>
        public ChangedNextTimeScale():base(eType.ChangedNextTimeScale) { }
    }
    public class BattleStarted : Base
    {
        public BattleStarted() : base(eType.BattleStarted) { }
    }
    public class BattleFinished : Base
    {
        public BattleFinished() : base(eType.BattleFinished) { }
    }
    public class RoundStarted : Base
    {
        /// <summary>
        /// turnInfo is kept as the caller's list reference, so later edits to that list show
        /// through this message, and the property itself can be replaced. roundNum and
        /// endedDelegate are fixed after construction. Nothing here calls the delegate, and a null
        /// delegate is accepted.
        /// </summary>
        public RoundStarted(int roundNum, List<LO_ClientNetwork.TurnInfo> turnInfo, Action endedDelegate) : base(eType.RoundStarted)
        {
            this.turnInfo = turnInfo;
            pRoundNum = roundNum;
            pEndedDelegate = endedDelegate;
        }
        public int pRoundNum { get; private set; }
        public List<LO_ClientNetwork.TurnInfo> turnInfo { get; set; }
        public Action pEndedDelegate { get; private set; }
    }
    public class RoundEnded : Base
    {
        public RoundEnded():base(eType.RoundEnded) { }
    }

    public class ChargeAttackStarted : Base
    {
        /// <summary>
        /// The Creature argument, named playerType, is stored as pCreature. range, moveTime and
        /// moveBack are stored as passed with no checks, so a zero or negative moveTime reaches
        /// receivers unchanged.
        /// </summary>
        public ChargeAttackStarted(Creature playerType, float range, float moveTime, bool moveBack):base(eType.ChargeAttackStarted)
        {
            pCreature = playerType;
            this.moveTime = moveTime;
            this.moveBack = moveBack;
            this.range = range;
        }

        public Creature pCreature { get; private set; }
        public float moveTime { get; set; }
        public bool moveBack { get; set; }
        public float range { get; set; }
    }
    public class SummonLineMove : Base
    {
        /// <summary>
        /// Same shape as ChargeAttackStarted, except that it carries a LineData destination in
        /// place of a numeric range. Only pCreature is fixed after construction.
        /// </summary>
        public SummonLineMove(Creature playerType, LineData moveLine, float moveTime, bool moveBack) : base(eType.SummonLineMove)
        {
            pCreature = playerType;
            this.moveTime = moveTime;
            this.moveBack = moveBack;
            this.moveLine = moveLine;
        }

        public Creature pCreature { get; private set; }
        public float moveTime { get; set; }
        public bool moveBack { get; set; }
        public LineData moveLine { get; set; }
    }
    public class CreatureHpChanged : Base
    {
        /// <summary>
        /// Both the before and after values are kept, so a receiver can work out the change itself.
        /// For example, maxHp 100, beforeHp 80 and afterHp 55 give a drop of 25. The values are not
        /// clamped or compared here, so afterHp above maxHp or below zero passes through as given.
        /// </summary>
        public CreatureHpChanged(Creature playerType, int maxHp, int beforeHp, int afterHp) : base(eType.CreatureHpChanged)
        {
            pPlayerType = playerType;
            pMaxHp = maxHp;
            pBeforeHp = beforeHp;
            pAfterHp = afterHp;
        }

        public Creature pPlayerType { get; private set; }
        public int pMaxHp { get; private set; }
        public int pBeforeHp { get; private set; }
        public int pAfterHp { get; private set; }
    }
    public class AttackHited : Base
    {
        /// <summary>
        /// hitPos defaults to _None and miss always starts false. miss has a public setter, so it
        /// becomes true only if code holding this message sets it. Because Broadcast passes one
        /// instance to each listener in order, a value set by an earlier listener is what later
        /// listeners read.
        /// </summary>
        public AttackHited(Creature target, Creature attacker,string hitEffectName, float hitScale, float hitEffettTime, GlobalDefines.eCreatureSpecialPositionType hitPos = GlobalDefines.eCreatureSpecialPositionType._None) : base(eType.AttackHited)
        {
            pTarget = target;
            pAttacker = attacker;
            this.hitEffectName = hitEffectName;
            this.hitPos = hitPos;
            this.hitEffettTime = hitEffettTime;
            this.hitScale = hitScale;
            this.miss = false;
        }

        public Creature pTarget { get; private set; }
        public Creature pAttacker { get; private set; }
        public GlobalDefines.eCreatureSpecialPositionType hitPos { get; set; }
        public string hitEffectName { get; set; }
        public float hitEffettTime { get; set; }
        public bool miss { get; set; }
        public float hitScale { get; set; }
    }

    public class EffectDespawnedAutomatically : Base
    {
        /// <summary>
        /// pEffect is fixed after construction, while pAutoDespawn can still be reassigned by a
        /// receiver.
        /// </summary>
        public EffectDespawnedAutomatically(Transform effect, AutoDespawnAfterParticle pAutoDespawn) : base(eType.EffectDespawnedAutomatically)
        {
            pEffect = effect;
            this.pAutoDespawn = pAutoDespawn;
        }

        public Transform pEffect { get; private set; }
        public AutoDespawnAfterParticle pAutoDespawn { get; set; }
    }

    public class AnimSkillEnded : Base
    {
        /// <summary>
        /// The argument named playerType is a Creature and is stored as pPlayerType, fixed after
        /// construction.
        /// </summary>
        public AnimSkillEnded(Creature playerType) : base(eType.AnimSkillEnded)
        {
            pPlayerType = playerType;
        }

        public Creature pPlayerType { get; private set; }
    }

    public class ChargeIdleChange : Base
    {
        /// <summary>
        /// Holds only the creature reference, and its setter is public.
        /// </summary>
        public ChargeIdleChange(Creature creature) : base(eType.ChargeIdleChange)
        {
            this.creature = creature;

        }

        public Creature creature {get;set;}
    }

    /// <summary>
    /// dir and time are public fields, while creature is a property. Note the constructor order:
    /// dir first, then time, then creature.
    /// </summary>
    public class AnimSkillMove : Base
    {
        public float time;
        public float dir;
        public AnimSkillMove(float dir,float time,Creature creature):base(eType.AnimSkillMove)
        {
            this.dir = dir;
            this.time = time;
            this.creature = creature;
        }
        public Creature creature {get;set;}
    }

    public class BattleUIShow : Base
    {
        /// <summary>
        /// The single flag is passed through as given. Its public setter lets a listener flip it
        /// for those called later.
        /// </summary>
        public BattleUIShow(bool Show):base(eType.BattleUIShow)
        {
            this.Show = Show;
        }

        public bool Show { get; set; }
    }

    public class BattleLogLink : Base
    {
        /// <summary>
        /// LogIndex is stored without any range check, so negative or out-of-range indices reach
        /// receivers unchanged.
        /// </summary>
        public BattleLogLink(int LogIndex) : base(eType.BattleLogLink)
        {
            this.LogIndex = LogIndex;
        }

        public int LogIndex { get; set; }
    }

    public class BattleLogText : Base
    {
        public BattleLogText(string logText) : base(eType.BattleLogText)
        {
            this.logText = logText;
        }

        public string logText { get; set; }
    }
    public class BattleSelectCreature : Base
    {
        /// <summary>
        /// selectUI defaults to null, so this message can arrive with a selected Character and no
        /// UI element. Receivers that read selectUI need to allow for that.
        /// </summary>
        public BattleSelectCreature(Character selectCreature,UIBattleCreature selectUI = null) : base(eType.BattleSelectCreature)
        {
            this.selectCreature = selectCreature;
            this.selectUI = selectUI;
        }

        public Character selectCreature { get; set; }
        public UIBattleCreature selectUI { get; set; }
    }

    public class BattleRoundCreature : Base
    {
        /// <summary>
        /// Same payload as BattleTurnPosView and RoundStarted's turnInfo. Only the Type decides
        /// which listeners receive it.
        /// </summary>
        public BattleRoundCreature(List<LO_ClientNetwork.TurnInfo> turnInfo) : base(eType.BattleRoundCreature)
        {
            this.turnInfo = turnInfo;
        }

        public List<LO_ClientNetwork.TurnInfo> turnInfo { get; set; }
    }

    public class BattleTurnPosView : Base
    {
        /// <summary>
        /// Holds the caller's turn list by reference. Only the eType value separates it from
        /// BattleRoundCreature.
        /// </summary>
        public BattleTurnPosView(List<LO_ClientNetwork.TurnInfo> turnInfo) : base(eType.BattleTurnPosView)
        {
            this.turnInfo = turnInfo;
        }

        public List<LO_ClientNetwork.TurnInfo> turnInfo { get; set; }
    }

    public class ReadyToGame : Base
    {
        /// <summary>
        /// turnInfo is a public field while CurrentRound is a property. CurrentRound is a byte, so
        /// it holds 0 to 255. An int round number needs an explicit cast, which in an unchecked
        /// context wraps, for example 256 becomes 0.
        /// </summary>
        public List<LO_ClientNetwork.TurnInfo> turnInfo;
        public ReadyToGame(List<LO_ClientNetwork.TurnInfo> turnInfo,byte CurrentRound) : base(eType.ReadyToGame)
        {
            this.turnInfo = turnInfo;
            this.CurrentRound = CurrentRound;
        }

        public byte CurrentRound { get; set; }
    }

    public class SetPlay : Base
    {
        public bool setPlay;
        /// <summary>
        /// setPlay is a public field, not a property, and is the message's only payload.
        /// </summary>
        public SetPlay(bool setPlay) : base(eType.SetPlay)
        {
            this.setPlay = setPlay;
        }
    }

    public class NextSpotMove : Base
    {
        /// <summary>
        /// moveSpeed is forced to 0 and Pause starts false whatever the arguments are. Both have
        /// public setters, so they change only through later assignment. delay is stored as passed,
        /// and the delegate may be null.
        /// </summary>
        public NextSpotMove(Creature creature,float delay,Action pEndedDelegate) : base(eType.NextSpotMove)
        {
            this.creature = creature;
            this.delay = delay;
            this.pEndedDelegate = pEndedDelegate;
            moveSpeed = 0;
        }

        public Creature creature { get; set; }
        public Action pEndedDelegate { get; set; }
        public float delay { get; set; }
        public float moveSpeed { get; set; }
        public bool Pause { get; set; }
    }

    public class NextSpotWaveUIMove : Base
    {
        /// <summary>
        /// Carries only a speed value, with no creature, unlike NextSpotMove.
        /// </summary>
        public NextSpotWaveUIMove(float moveSpeed) : base(eType.NextSpotWaveUIMove)
        {
            this.moveSpeed = moveSpeed;
        }

        public float moveSpeed { get; set; }
    }

    public class SpotMovePause : Base
    {
        /// <summary>
        /// The pause flag is stored as given and can be rewritten by a listener.
        /// </summary>
        public SpotMovePause(bool pause) : base(eType.SpotMovePause)
        {
            this.pause = pause;
        }

        public bool pause { get; set; }
    }
    public class SpecialAction : Base
    {
        /// <summary>
        /// Desc is optional; the other two arguments are always required. All three properties are
        /// settable after construction.
        /// </summary>
        public SpecialAction(Creature targetCreature, string skillKeyString,string Desc = "") : base(eType.SpecialAction)
        {
            this.targetCreature = targetCreature;
            this.skillKeyString = skillKeyString;
            this.Desc = Desc;
        }

        public Creature targetCreature { get; set; }
        public string skillKeyString { get; set; }
        public string Desc { get; set; }
    }

    public class RoundCreatureMove : Base
    {
        /// <summary>
        /// Carries a single start flag; the creature is not part of this message.
        /// </summary>
        public RoundCreatureMove(bool moveStart) : base(eType.RoundCreatureMove)
        {
            this.moveStart = moveStart;
        }

        public bool moveStart { get; set; }
    }
    public class AllCreatureShowSelect : Base
    {
        public AllCreatureShowSelect() : base(eType.AllCreatureShowSelect)
        {
        }
    }

    public class RoundActionEndCreateure : Base
    {
        /// <summary>
        /// IsNotRemoveCreature is a byte, not a bool. This class stores the value only and gives no
        /// meaning to particular values.
        /// </summary>
        public RoundActionEndCreateure(Creature endCreature,byte IsNotRemoveCreature) : base(eType.RoundActionEndCreateure)
        {
            this.endCreature = endCreature;
            this.IsNotRemoveCreature = IsNotRemoveCreature;
        }

        public Creature endCreature { get; set; }
        public byte IsNotRemoveCreature { get; set; }
    }

    public class ActionDirectingFinish : Base
    {
        /// <summary>
        /// Aid is a 64-bit unsigned id carried alongside the creature reference. DeleteCreature
        /// carries an Aid of the same type.
        /// </summary>
        public ActionDirectingFinish(Creature directingCreature,ulong Aid) : base(eType.ActionDirectingFinish)
        {
            this.directingCreature = directingCreature;
            this.Aid = Aid;
        }

        public Creature directingCreature { get; set; }
        public ulong Aid { get; set; }
    }

    public class PCRecovery : Base
    {
        /// <summary>
        /// Holds the ClientPcInfo reference only, so receivers see the caller's live object.
        /// </summary>
        public PCRecovery(ClientPcInfo ClientPcInfo) : base(eType.PCRecovery)
        {
            this.ClientPcInfo = ClientPcInfo;
        }

        public ClientPcInfo ClientPcInfo { get; set; }
    }

    public class PCRecoveryFinish : Base
    {
        /// <summary>
        /// The pc argument is stored in the PCRestoreSlotInfo property and inst in Inst.
        /// </summary>
        public PCRecoveryFinish(ClientPcInfo ClientPcInfo, LO_ClientNetwork.PCRestoreSlotInfo pc, bool inst) : base(eType.PCRecoveryFinish)
        {
            this.ClientPcInfo = ClientPcInfo;
            PCRestoreSlotInfo = pc;
            Inst = inst;
        }

        public ClientPcInfo ClientPcInfo { get; set; }
        public LO_ClientNetwork.PCRestoreSlotInfo PCRestoreSlotInfo { get; set; }
        public bool Inst { get; set; }
    }

    public class NextRoundTurnCalc : Base
    {
        public NextRoundTurnCalc():base(eType.NextRoundTurnCalc)
        {
        }
    }

    public class ProjectileHited : Base
    {
        /// <summary>
        /// Builds DicMisss with one false entry for each distinct non-null target, while Target
        /// keeps the list exactly as given. For example, targets [A, null, A, B] leave Target with
        /// four items and DicMisss with keys A and B, both false. A null list leaves DicMisss empty
        /// but not null. callbackDestroy is not taken from any argument and stays null until
        /// assigned.
        /// </summary>
        public ProjectileHited(ProjectileBase projectile, List<Creature> target, LineData TargetGrid = null) : base(eType.ProjectileHited)
        {
            pProjectile = projectile;
            this.DicMisss = new Dictionary<Creature, bool>();
            this.Target = target;
            this.callbackDestroy = callbackDestroy;
            this.TargetGrid = TargetGrid;

            if (target != null)
            {
                for(int i = 0; i < target.Count; i++)
                {
                    // The null test is needed because Dictionary throws ArgumentNullException for
                    // a null key. The ContainsKey test keeps a repeated creature to one entry.
                    if (target[i] != null&& !DicMisss.ContainsKey(target[i]))
                        this.DicMisss[target[i]] = false;
                }    
            }
        }

        public ProjectileBase pProjectile { get; private set; }
        public List<Creature> Target { get; set; }
        public Dictionary<Creature, bool> DicMisss { get; set; }
        public Action callbackDestroy { get; set; }
        public LineData TargetGrid { get; set; }
    }

    public class ProjectileMissCheck : Base
    {
        /// <summary>
        /// miss starts false and, like AttackHited.miss, can be set by any code holding the
        /// message. callbackDestroy is not taken from an argument.
        /// </summary>
        public ProjectileMissCheck(ProjectileBase projectile, Creature target) : base(eType.ProjectileMissCheck)
        {
            pProjectile = projectile;
            this.miss = false;
            this.Target = target;
            this.callbackDestroy = callbackDestroy;
        }

        public ProjectileBase pProjectile { get; private set; }
        public Creature Target { get; set; }
        public bool miss { get; set; }
        public Action callbackDestroy { get; set; }
    }
    public class RemoveUIBuff : Base
    {
        /// <summary>
        /// Carries the UIBuffEffect reference to be acted on; the message itself does nothing with
        /// it.
        /// </summary>
        public RemoveUIBuff(UIBuffEffect uiBuffEffect) : base(eType.RemoveUIBuff)
        {
            this.uiBuffEffect = uiBuffEffect;
        }

        public UIBuffEffect uiBuffEffect { get; set; }

    }

    public class ProjectileDelete : Base
    {
        /// <summary>
        /// pProjectile is fixed after construction, as in ProjectileHited and ProjectileMissCheck.
        /// </summary>
        public ProjectileDelete(ProjectileBase projectile) : base(eType.ProjectileDelete)
        {
            pProjectile = projectile;
        }

        public ProjectileBase pProjectile { get; private set; }
    }

    public class RazerDelete : Base
    {
        /// <summary>
        /// Carries a bare GameObject reference rather than a projectile type.
        /// </summary>
        public RazerDelete(GameObject razer) : base(eType.RazerDelete)
        {
            this.Razer = razer;
        }

        public GameObject Razer { get; set; }
    }

    public class SKillConfirm : Base
    {
        /// <summary>
        /// targetLine defaults to null, so a confirm can name only a creature.
        /// </summary>
        public SKillConfirm(Creature targetCreature,LineData targetLine = null) : base(eType.SKillConfirm)
        {
            this.targetCreature = targetCreature;
            this.targetLine = targetLine;
        }
        public Creature targetCreature { get; set; }
        public LineData targetLine { get; set; }
    }
    public class SKillConfirmOn : Base
    {
        public SKillConfirmOn():base(eType.SKillConfirmOn)
        {
        }
    }
    public class SKillConfirmOff : Base
    {
        public SKillConfirmOff() : base(eType.SKillConfirmOff)
        {
        }
    }

    public class CreatureTouch : Base
    {
        /// <summary>
        /// Only targetCreature, create, gridTarget and EventSelect come from the arguments.
        /// targetLine starts null, and allRemove and IsAttackeSelect start false. Those three can
        /// be changed afterwards through their public setters.
        /// </summary>
        public CreatureTouch(Creature targetCreature,bool create, bool gridTarget, System.Action EventSelect = null) : base(eType.CreatureTouch)
        {
            this.targetCreature = targetCreature;
            this.create = create;
            this.EventSelect = EventSelect;
            this.targetLine = null;
            this.allRemove = false;
            this.gridTarget = gridTarget;
            this.IsAttackeSelect = false;
        }
        public Creature targetCreature { get; set; }
        public LineData targetLine { get; set; }
        public bool create { get; set; }
        public bool allRemove { get; set; }
        public System.Action EventSelect { get; set; }
        public bool gridTarget { get; set; }
        public bool IsAttackeSelect { get; set; }
    }
    public class CreatureGridOn : Base
    {
        /// <summary>
        /// destroy defaults to false. hit always starts false and changes only through its setter,
        /// so a listener can mark it for those called after it.
        /// </summary>
        public CreatureGridOn(List<LineData> gridIndex, GlobalDefines.eCreatureType creatureType, bool destroy = false, bool createAttack = false, System.Action EventSelect = null) : base(eType.CreatureGridOn)
        {
            this.gridIndex = gridIndex;
            this.destroy = destroy;
            this.creatureType = creatureType;
            this.EventSelect = EventSelect;
            hit = false;
        }

        public List<LineData> gridIndex { get; set; }
        public bool destroy { get; set; }

        public GlobalDefines.eCreatureType creatureType { get; set; }
        public System.Action EventSelect { get; set; }

        public bool hit { get; set; }
    }
    public class CreatureGridViewOn : Base
    {
        /// <summary>
        /// Carries only the creature type and no grid list.
        /// </summary>
        public CreatureGridViewOn(GlobalDefines.eCreatureType creatureType) : base(eType.CreatureGridViewOn)
        {
            this.creatureType = creatureType;
        }
        public GlobalDefines.eCreatureType creatureType { get; set; }
    }
    public class CreatureGridMove : Base
    {
        /// <summary>
        /// Grid positions here are plain int indices, unlike CreatureGridOn, which carries
        /// LineData.
        /// </summary>
        public CreatureGridMove(List<int> gridIndex) : base(eType.CreatureGridMove)
        {
            this.gridIndex = gridIndex;
        }

        public List<int> gridIndex { get; set; }
    }
    public class CreatureGridChange : Base
    {
        /// <summary>
        /// Same payload as CreatureGridMove; only the Type differs.
        /// </summary>
        public CreatureGridChange(List<int> gridIndex) : base(eType.CreatureGridChange)
        {
            this.gridIndex = gridIndex;
        }

        public List<int> gridIndex { get; set; }
    }
    public class CreatureGridMoveCreate : Base
    {
        /// <summary>
        /// One grid index plus the Character and a create flag; nothing is validated here.
        /// </summary>
        public CreatureGridMoveCreate(int gridIndex, Character character, bool create) : base(eType.CreatureGridMoveCreate)
        {
            this.gridIndex = gridIndex;
            this.create = create;
            this.character = character;
        }

        public int gridIndex { get; set; }
        public bool create { get; set; }
        public Character character { get; set; }
    }
    public class GridSummonCreate : Base
    {
        /// <summary>
        /// Same shape as CreatureGridMoveCreate, but with a Table_Summon row in place of a
        /// Character.
        /// </summary>
        public GridSummonCreate(int gridIndex, Table_Summon tSummon, bool create) : base(eType.GridSummonCreate)
        {
            this.gridIndex = gridIndex;
            this.create = create;
            this.tSummon = tSummon;
        }

        public int gridIndex { get; set; }
        public bool create { get; set; }
        public Table_Summon tSummon { get; set; }
    }
    public class CreatureGridOff : Base
    {
        public CreatureGridOff() : base(eType.CreatureGridOff)
        {
        }
    }

    public class CreatureTouchHit : Base
    {
        /// <summary>
        /// slot and delayTime are stored as given, so a zero delay passes through unchanged.
        /// </summary>
        public CreatureTouchHit(int slot, float delayTime) : base(eType.CreatureTouchHit)
        {
            this.slot = slot;
            this.delayTime = delayTime;
        }
        public float delayTime { get; set; }
        public int slot { get; set; }
    }
    public class CreatureTouchHitOff : Base
    {
        public CreatureTouchHitOff() : base(eType.CreatureTouchHitOff)
        {
        }
    }
    public class CreatureTouchHitRangeOn : Base
    {
        public CreatureTouchHitRangeOn() : base(eType.CreatureTouchHitRangeOn)
        {
        }
    }

    public class UIBattleDel : Base
    {
        /// <summary>
        /// Pairs the creature with a finish flag; both are settable afterwards.
        /// </summary>
        public UIBattleDel(Creature targetCreature, bool actionfinish) : base(eType.UIBattleDel)
        {
            this.targetCreature = targetCreature;
            this.actionfinish = actionfinish;
        }

        public Creature targetCreature { get; set; }
        public bool actionfinish { get; set; }
    }

    public class UIChaterInfo : Base
    {
        /// <summary>
        /// Holds a Panel_Chapter.ChapterInfo value as passed.
        /// </summary>
        public UIChaterInfo(Panel_Chapter.ChapterInfo chapterInfo) : base(eType.UIChaterInfo)
        {
            this.chapterInfo = chapterInfo;
        }

        public Panel_Chapter.ChapterInfo chapterInfo { get; set; }
    }

    public class UIShowExploration : Base
    {
        /// <summary>
        /// The flag is named hide, so true here means hide, unlike the show flags of other UI
        /// messages.
        /// </summary>
        public UIShowExploration(bool hide) : base(eType.UIShowExploration)
        {
            this.hide = hide;
        }

        public bool hide { get; set; }
    }

    public class SceneChange : Base
    {
        /// <summary>
        /// isHistory and isAsync both default to false, so new SceneChange(name) sets only the
        /// scene name.
        /// </summary>
        public SceneChange(string sceneName, bool isHistory = false, bool isAsync = false) : base(eType.SceneChange)
        {
            this.sceneName = sceneName;
            this.isHistory = isHistory;
            this.isAsync = isAsync;
        }

        public string sceneName { get; set; }
        public bool isHistory { get; set; }
        public bool isAsync { get; set; }
    }

    public class UIDefaultCreature : Base
    {
        public UIDefaultCreature() : base(eType.UIDefaultCreature)
        {
        }
    }

    public class WaveEnd : Base
    {
        /// <summary>
        /// Holds the S2C_CHANGE_WAVE_BEGIN object as passed, together with a delegate. eventEnd may
        /// be null, and nothing here calls it.
        /// </summary>
        public WaveEnd(S2C_CHANGE_WAVE_BEGIN waveEndData, Action eventEnd) : base(eType.WaveEnd)
        {
            this.waveEndData = waveEndData;
            this.eventEnd = eventEnd;
        }

        public S2C_CHANGE_WAVE_BEGIN waveEndData { get; set; }
        public Action eventEnd { get; set; }
    }

    public class DeleteCreature : Base
    {
        /// <summary>
        /// Identifies the creature only by its 64-bit Aid, not by reference.
        /// </summary>
        public DeleteCreature(ulong Aid) : base(eType.DeleteCreature)
        {
            this.Aid = Aid;
        }

        public ulong Aid { get; set; }
    }
    public class DeleteAllCreature : Base
    {
        public DeleteAllCreature() : base(eType.DeleteAllCreature)
        {
        }
    }
    public class HideAllCreatureInfo : Base
    {
        /// <summary>
        /// hide defaults to true, so a bare HideAllCreatureInfo() asks for hiding; pass false for
        /// the opposite.
        /// </summary>
        public HideAllCreatureInfo(bool hide = true) : base(eType.HideAllCreatureInfo)
        {
            this.hide = hide;
        }

        public bool hide { get; set; }
    }
    public class CreateCreatureInfo : Base
    {
        /// <summary>
        /// Holds the caller's creature list by reference; a null or empty list is accepted.
        /// </summary>
        public CreateCreatureInfo(List<Creature> createCreautre) : base(eType.CreateCreatureInfo)
        {
            this.createCreautre = createCreautre;
        }

        public List<Creature> createCreautre { get; set; }
    }
    public class CreatureInfoUpdate : Base
    {
        public CreatureInfoUpdate(Creature creature) : base(eType.CreatureInfoUpdate)
        {
            this.creature = creature;
        }

        public Creature creature { get; set; }
    }
    public class EnemyCreatureInfoShow : Base
    {
        /// <summary>
        /// The flag is named show; compare HideAllCreatureInfo, whose flag is named hide.
        /// </summary>
        public EnemyCreatureInfoShow(bool show) : base(eType.EnemyCreatureInfoShow)
        {
            this.show = show;
        }

        public bool show { get; set; }
    }
    public class HideCreatureInfo : Base
    {
        /// <summary>
        /// hide defaults to true, the same as HideAllCreatureInfo, but this message targets one
        /// creature.
        /// </summary>
        public HideCreatureInfo(Creature creature, bool hide = true) : base(eType.HideCreatureInfo)
        {
            this.creature = creature;
            this.hide = hide;
        }

        public Creature creature { get; set; }
        public bool hide { get; set; }
    }
    public class ShowCreatureWait : Base
    {
        public ShowCreatureWait(Creature creature) : base(eType.ShowCreatureWait)
        {
            this.creature = creature;
        }

        public Creature creature { get; set; }
    }
    public class GrabWeaponThrow : Base
    {
        /// <summary>
        /// Carries two creatures, target and owner, with no timing value, unlike the Move variants
        /// below.
        /// </summary>
        public GrabWeaponThrow(Creature target, Creature owner) : base(eType.GrabWeaponThrow)
        {
            this.target = target;
            this.owner = owner;
        }
        public Creature target { get; set; }
        public Creature owner { get; set; }
    }
    public class GrabThrow : Base
    {
        /// <summary>
        /// gridIndex is stored as an int without a range check.
        /// </summary>
        public GrabThrow(Creature target, float time, int gridIndex) : base(eType.GrabThrow)
        {
            this.target = target;
            this.time = time;
            this.gridIndex = gridIndex;
        }

        public Creature target { get; set; }
        public float time { get; set; }
        public int gridIndex { get; set; }
    }
    public class GrabWeaponMoveThrow : Base
    {
        /// <summary>
        /// Same fields as GrabWeaponMoveThrowBack; only the Type differs.
        /// </summary>
        public GrabWeaponMoveThrow(Creature target, Creature owner, float time) : base(eType.GrabWeaponMoveThrow)
        {
            this.target = target;
            this.owner = owner;
            this.time = time;
        }
        public Creature target { get; set; }
        public Creature owner { get; set; }
        public float time { get; set; }
    }
    public class GrabWeaponMoveThrowBack : Base
    {
        /// <summary>
        /// Identical payload to GrabWeaponMoveThrow, so receivers tell the two apart only by Type.
        /// </summary>
        public GrabWeaponMoveThrowBack(Creature target, Creature owner, float time) : base(eType.GrabWeaponMoveThrowBack)
        {
            this.target = target;
            this.owner = owner;
            this.time = time;
        }
        public Creature target { get; set; }
        public Creature owner { get; set; }
        public float time { get; set; }
    }
    public class PullBack : Base
    {
        public PullBack() : base(eType.PullBack)
        {
        }
    }
    public class ReduceBuffTurns :Base
    {
        public ReduceBuffTurns() : base(eType.ReduceBuffTurns)
        { }
    }
    public class AddBuff : Base
    {
        /// <summary>
        /// Wraps the S2C_APPLY_BUFF object as passed.
        /// </summary>
        public AddBuff(S2C_APPLY_BUFF applyBuff) : base(eType.AddBuff)
        {
            this.ApplyBuff = applyBuff;
        }

        public S2C_APPLY_BUFF ApplyBuff { get; set; }
    }
    public class AddBuffEffectFx : Base
    {
        /// <summary>
        /// Carries the same buff object as AddBuff plus a prefab name string.
        /// </summary>
        public AddBuffEffectFx(S2C_APPLY_BUFF ApplyBuff, string prefabName) : base(eType.AddBuffEffectFx)
        {
            this.ApplyBuff = ApplyBuff;
            this.prefabName = prefabName;
        }

        public S2C_APPLY_BUFF ApplyBuff { get; set; }
        public string prefabName { get; set; }
    }
    public class JumpMove : Base
    {
        /// <summary>
        /// Like ChargeAttackStarted without range; pCreature is fixed after construction.
        /// </summary>
        public JumpMove(Creature playerType, float moveTime, bool moveBack) : base(eType.JumpMove)

        {
            pCreature = playerType;
            this.moveTime = moveTime;
            this.moveBack = moveBack;
        }

        public Creature pCreature { get; private set; }
        public float moveTime { get; set; }
        public bool moveBack { get; set; }
    }
    public class OriginalPositionEvade : Base
    {
        /// <summary>
        /// Holds only the creature reference, and its setter is public.
        /// </summary>
        public OriginalPositionEvade(Creature creature) : base(eType.OriginalPositionEvade)
        {
            this.pCreature = creature;

        }

        public Creature pCreature {get;set;}
    }
    
    public class CreatureToolTip : Base
    {
        public CreatureToolTip(Creature creature) : base(eType.CreatureToolTip)
        {
            this.creature = creature;
        }

        public Creature creature { get; set; }
    }
    
    public class ResourceRefresh : Base
    {
        public ResourceRefresh() : base(eType.ResourceRefresh)
        {
        }
    }
    public class SendPacketSetSquad : Base
    {
        public SendPacketSetSquad() : base(eType.SendPacketSetSquad)
        {
        }
    }
    public class ClickPress : Base
    {
        public ClickPress() : base(eType.ClickPress)
        {
        }
    }
    public class ShowMessageBox : Base
    {
        public ShowMessageBox(bool show) : base(eType.ShowMessageBox)
        {
            this.show = show;
        }
        public bool show { get; set; }
    }
    public class BattleMapCameraInit : Base
    {
        public float DampTime { get; set; }
        /// <summary>
        /// DampTime defaults to 0.5f when the caller omits it, and no bounds are checked.
        /// </summary>
        public BattleMapCameraInit(float DampTime = 0.5f) : base(eType.BattleMapCameraInit)
        {
            this.DampTime = DampTime;

        }
    }
    public class BattleMapCameraAddCreature : Base
    {
        public Creature CamcontrolCreature { get; set; }
        /// <summary>
        /// Carries one creature reference for the camera message.
        /// </summary>
        public BattleMapCameraAddCreature(Creature CamcontrolCreature) : base(eType.BattleMapCameraAddCreature)
        {
            this.CamcontrolCreature = CamcontrolCreature;

        }

    }
    public class AttackingDamageEnd : Base
    {
        public AttackingDamageEnd() : base(eType.AttackingDamageEnd)
        {

        }
    }
    public class JumpMoveEnd : Base
    {
        public JumpMoveEnd() : base(eType.JumpMoveEnd)
        {

        }
    }
    public class BattleMapCameraStart : Base
    {
        /// <summary>
        /// A single flag, stored as passed.
        /// </summary>
        public BattleMapCameraStart(bool battleMapCamStart) : base(eType.BattleMapCameraStart)
        {
            this.battleMapCamStart = battleMapCamStart;

        }
        public bool battleMapCamStart { get; set; }

    }
    public class BattleSquadChange : Base
    {
        /// <summary>
        /// Carries a Character, not a Creature, as does TransformationChr.
        /// </summary>
        public BattleSquadChange(Character creature) : base(eType.BattleSquadChange)
        {
            this.creature = creature;
        }

        public Character creature { get; set; }
    }
    public class TransformationChr : Base
    {
        public TransformationChr(Character creature) : base(eType.TransformationChr)
        {
            this.creature = creature;
        }

        public Character creature { get; set; }
    }
    public class AccountLevelUp : Base
    {
        /// <summary>
        /// AccountLevel is stored as an int with no range check.
        /// </summary>
        public AccountLevelUp(int AccountLevel) : base(eType.AccountLevelUp)
        {
            this.AccountLevel = AccountLevel;
        }

        public int AccountLevel { get; set; }
    }
    public class GameMainUIShow : Base
    {
        public GameMainUIShow(bool show) : base(eType.GameMainUIShow)
        {
            this.show = show;
        }

        public bool show { get; set; }
    }
    public class CharacterGift : Base
    {
        /// <summary>
        /// The only constructor here that reaches outside its arguments. When itemInfoGift is not
        /// null, it looks up the consumable row through the DataManager singleton by ItemKeyString.
        /// When itemInfoGift is null, the lookup is skipped and TableItemConsumable stays null, so
        /// receivers can see a null row for either reason.
        /// </summary>
        public CharacterGift(LO_ClientNetwork.ItemInfo itemInfoGift) : base(eType.CharacterGift)
        {
            this.TableItemConsumable = null;
            this.itemInfoGift = itemInfoGift;
            if(itemInfoGift != null)
                this.TableItemConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(itemInfoGift.ItemKeyString);
        }
        public LO_ClientNetwork.ItemInfo itemInfoGift { get; set; }
        public Table_ItemConsumable TableItemConsumable { get; set; }
    }

    public class CharacterGiftExp : Base
    {
        /// <summary>
        /// ChangeExp is a uint, so only non-negative amounts fit. Same fields as
        /// CharacterGiftSkillExp; only the Type differs.
        /// </summary>
        public CharacterGiftExp(ClientPcInfo pc,uint changeExp) : base(eType.CharacterGiftExp)
        {
            this.PcInfo = pc;
            this.ChangeExp = changeExp;
        }
        public ClientPcInfo PcInfo { get; set; }
        public uint ChangeExp { get; set; }            
    }

    public class CharacterGiftSkillExp : Base
    {
        public CharacterGiftSkillExp(ClientPcInfo pc,uint changeExp) : base(eType.CharacterGiftSkillExp)
        {
            this.PcInfo = pc;
            this.ChangeExp = changeExp;
        }
        public ClientPcInfo PcInfo { get; set; }
        public uint ChangeExp { get; set; }
    }
}
