/*
 * Drives one creature model's Unity Animator in battle and lobby scenes, and receives the
 * animation events placed in its clips. Awake builds two lookups keyed by animation type: one
 * gives the trigger and state name, the other gives the clip assigned in the inspector. Playback,
 * event-time queries and hit counting all go through GetClip, so a type with no clip is treated as
 * absent. Most event handlers read timings from the clip of the owning creature's ready skill.
 * They then call the battle manager or broadcast messages to apply hits, fire projectiles, move
 * creatures, steer the camera or scale time. SetCreature must run before those handlers fire, and
 * while enabled the component also toggles per-buff effect objects from buff packets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using LO_ClientNetwork;
using System.Linq;
using GlobalDefines;
using EventSystem.Msg;
using AssetBundles;



public class CreatureAnimator : MonoBehaviour
{
    /// <summary>
    /// Groups the objects that are shown while one buff effect is active. On an apply packet, index
    /// is matched against the buff effect table key and the packet's buff id is stored in buffId. A
    /// remove packet finds the group by that id, hides its objects and sets buffId back to 0.
    /// </summary>
    [System.Serializable]
    public class SelfEffect
    {
        public string index = default(string);
        public ulong buffId = 0;
        public List<GameObject> ListSelfEffect = new List<GameObject>();
    }

    /// <summary>
    /// Fetched in Awake. The editor helpers at the end fetch it themselves when it is still null,
    /// so they also work before Awake.
    /// </summary>
    Animator _animator;
    /// <summary>
    /// InitAnimClips maps each serialized clip to one eAndroidAnimationType. An unassigned clip is
    /// left out of _clips, so GetClip returns null for that type and PlayAnimation does nothing for
    /// it.
    /// </summary>
    [SerializeField] AnimationClip _clipIdle1;
    [SerializeField] AnimationClip _clipIdle2;
    [SerializeField] AnimationClip _clipMove;

    [SerializeField] AnimationClip _clipVictory;
    [SerializeField] AnimationClip _clipVictory_Loop;

    [SerializeField] AnimationClip _clipDie;

    [SerializeField] AnimationClip _clipSkill1;
    [SerializeField] AnimationClip _clipSkill2;
    [SerializeField] AnimationClip _clipMissSkill1;
    [SerializeField] AnimationClip _clipMissSkill2;
    
    [SerializeField] AnimationClip _clipSkill1_nodelay;
    [SerializeField] AnimationClip _clipSkill2_nodelay;

    [SerializeField] AnimationClip _clipSkill2_In;
    [SerializeField] AnimationClip _clipSkill2_Loop;
    [SerializeField] AnimationClip _clipSkill2_Out;

    [SerializeField] AnimationClip _clipHit1;
    [SerializeField] AnimationClip _clipHit2;

    [SerializeField] AnimationClip _clipfrontStep;
    [SerializeField] AnimationClip _clipbackStep;

    [SerializeField] AnimationClip _clipGrabbed;

    [SerializeField] AnimationClip _clipWait;
    
    /// <summary>
    /// Bullet effect that coFireCount fires on every shot; PreLoadBulletHit also pools it.
    /// </summary>
    [SerializeField] string _fireEffectName;

    /// <summary>
    /// Seconds that coFireCount waits after each shot.
    /// </summary>
    [SerializeField] float _firetTime = 0;

    /// <summary>
    /// Maps each animation type to a string that is used in two ways: as the animator trigger name,
    /// and, behind "Base Layer.", as the state path that IsCurrentPlay and IsNextPlay hash and
    /// compare.
    /// </summary>
    Dictionary<eAndroidAnimationType, string> _animNameList = new Dictionary<eAndroidAnimationType, string>();
    /// <summary>
    /// Holds only the types whose serialized clip was assigned when Awake ran.
    /// </summary>
    Dictionary<eAndroidAnimationType, AnimationClip> _clips = new Dictionary<eAndroidAnimationType, AnimationClip>();

    /// <summary>
    /// General self effects. EventSelfEffect shows them, and only in the battle stage.
    /// HideSelfEffect hides them, which also happens when a buff this creature cast on itself is
    /// removed.
    /// </summary>
    [SerializeField] List<GameObject> _selfEffect = new List<GameObject>();
    public List<SelfEffect> _ListselfEffect = new List<SelfEffect>();

    /// <summary>
    /// If the inspector list is empty, Awake fills it from the parent's hierarchy.
    /// EventHitFxParamString looks up entries here by GameObject name.
    /// </summary>
    [SerializeField] List<FxParam> _listFxParam = new List<FxParam>();
    /// <summary>
    /// Cached once in Awake. GetComponentsInChildren without the includeInactive flag collects only
    /// the DynamicBones that are active at that moment.
    /// </summary>
    List<DynamicBone> _listDynamicBone = new List<DynamicBone>();

    /// <summary>
    /// Exposed only through the read-only properties below; nothing else in this class reads these
    /// two fields.
    /// </summary>
    [SerializeField] bool _colliderArt = false;
    [SerializeField] BoxCollider _boxCollider = default(BoxCollider);
    
    /// <summary>
    /// The owning creature, set by SetCreature. Nearly every event handler reads its ready skill,
    /// its targets or its aid from here. Many handlers dereference it without a check, so it must
    /// be set before those clip events fire.
    /// </summary>
    Creature _AndroidCreature = null;

    public bool ColliderArt
    {
        get { return _colliderArt; }
    }

    public BoxCollider BoxCollider
    {
        get { return _boxCollider; }
    }

    /// <summary>
    /// Animation event receiver that plays a sound by name through the game sound manager.
    /// </summary>
    public void EventSoundPlaySFX(string soundName)
    {
        GameSoundManager.Instance.PlaySFXAniamtor(soundName);
    }

    /// <summary>
    /// Animation event receiver that takes an object parameter. The explicit cast requires the
    /// object to be an AudioClip or null; a null parameter skips playback.
    /// </summary>
    public void EventSoundPlaySFXPrefab(UnityEngine.Object obj)
    {
        AudioClip clip = (AudioClip)obj;
        if (clip != null)
        {
            GameSoundManager.Instance.PlaySFXAniamtor(clip, 1f, 0f, true);
        }
    }

    /// <summary>
    /// Same as EventSoundPlaySFXPrefab, but sends the clip to the voice channel instead of the
    /// effects channel.
    /// </summary>
    public void EventSoundPlayVoiceSFXPrefab(UnityEngine.Object obj)
    {
        AudioClip clip = (AudioClip)obj;
        if (clip != null)
        {
            GameSoundManager.Instance.PlayVoiceSFX(clip, 1f, 0f, true);
        }
    }

    public Animator Animator
    {
        get { return _animator; }
    }

    public void SetCreature(Creature AndroidCreature)
    {
        _AndroidCreature = AndroidCreature;
    }

    /// <summary>
    /// Both lookups must be built before any playback call, and Dictionary.Add throws on a
    /// duplicate key. Awake is the only caller, and Unity runs it once per instance.
    /// </summary>
    void Awake()
    {
        _animator = GetComponent<Animator>();
        InitAnimNameList();
        InitAnimClips();

        // The fallback searches from transform.parent, including inactive objects. It therefore
        // needs a parent, and it also collects FxParam components that sit beside this object, not
        // only those under it.
        if (_listFxParam == null || _listFxParam.Count == 0)
        {
            _listFxParam = transform.parent.GetComponentsInChildren<FxParam>(true).ToList<FxParam>();
        }

        _listDynamicBone = this.gameObject.GetComponentsInChildren<DynamicBone>().ToList();
    }

    /// <summary>
    /// Returns the list object itself, so changes made by a caller affect later
    /// EventHitFxParamString lookups.
    /// </summary>
    public List<FxParam> GetListFxParam()
    {
        return _listFxParam;
    }

    void Start()
    {
    }

    /// <summary>
    /// Subscribes to the battle events that the buff apply and buff remove handlers consume.
    /// OnDisable removes every subscription this component holds, so each time the object is
    /// enabled again, the handlers are registered again.
    /// </summary>
    void OnEnable()
    {
        EventManager.BattleStartListening(this, 11, HandlerPacketApplyBuff);
        EventManager.BattleStartListening(this, 13, HandlerPacketRemoveBuff);
    }

    void OnDisable()
    {
        EventManager.StopListening(this);
    }

    void OnDestroy()
    {

    }

    /// <summary>
    /// In a Unity Object's boolean test, a null or destroyed reference is false, so only clips that
    /// are really assigned are added.
    /// </summary>
    void InitAnimClips()
    {
        if (_clipIdle1)
        {
            _clips.Add(eAndroidAnimationType.idle01, _clipIdle1);
        }

        if (_clipIdle2)
        {
            _clips.Add(eAndroidAnimationType.idle02, _clipIdle2);
        }

        if (_clipMove)
        {
            _clips.Add(eAndroidAnimationType.move, _clipMove);
        }

        if (_clipVictory)
        {
            _clips.Add(eAndroidAnimationType.victory, _clipVictory);
        }

        if (_clipVictory_Loop)
        {
            _clips.Add(eAndroidAnimationType.victory_idle, _clipVictory_Loop);
        }

        if (_clipDie)
        {
            _clips.Add (eAndroidAnimationType.die, _clipDie);
        }

        if (_clipSkill1)
        {
            _clips.Add (eAndroidAnimationType.skill1, _clipSkill1);
        }

        if (_clipSkill2)
        {
            _clips.Add(eAndroidAnimationType.skill2, _clipSkill2);
        }

        if (_clipMissSkill1)
        {
            _clips.Add(eAndroidAnimationType.missskill1, _clipMissSkill1);
        }

        if (_clipMissSkill2)
        {
            _clips.Add(eAndroidAnimationType.missskill2, _clipMissSkill2);
        }

        if (_clipSkill1_nodelay)
        {
            _clips.Add(eAndroidAnimationType.skill1_nodelay, _clipSkill1_nodelay);
        }

        if (_clipSkill2_nodelay)
        {
            _clips.Add(eAndroidAnimationType.skill2_nodelay, _clipSkill2_nodelay);
        }

        if (_clipSkill2_In)
        {
            _clips.Add(eAndroidAnimationType.skill2_in, _clipSkill2_In);
        }

        if (_clipSkill2_Loop)
        {
            _clips.Add(eAndroidAnimationType.skill2_loop, _clipSkill2_Loop);
        }

        if (_clipSkill2_Out)
        {
            _clips.Add(eAndroidAnimationType.skill2_out, _clipSkill2_Out);
        }

        if (_clipHit1)
        {
            _clips.Add(eAndroidAnimationType.hit01, _clipHit1);
        }

        if (_clipHit2)
        {
            _clips.Add(eAndroidAnimationType.hit02, _clipHit2);
        }

        if (_clipfrontStep)
        {
            _clips.Add(eAndroidAnimationType.frontstep, _clipfrontStep);
        }

        if (_clipbackStep)
        {
            _clips.Add(eAndroidAnimationType.backstep, _clipbackStep);
        }
        
        if (_clipGrabbed)
        {
            _clips.Add(eAndroidAnimationType.grabbed, _clipGrabbed);
        }

        if (_clipWait)
        {
            _clips.Add(eAndroidAnimationType.wait, _clipWait);
        }
    }

    /// <summary>
    /// All 21 types get a name whether or not a clip exists. The strings must match the
    /// controller's trigger parameters and Base Layer state names exactly, character for character,
    /// because SetTrigger and the hash checks use them as they are. For example, frontstep resolves
    /// to "anim_fowardstep", and skill2_loop resolves to "anim_skill2_idle".
    /// </summary>
    void InitAnimNameList()
    {
        _animNameList.Add(eAndroidAnimationType.idle01, "anim_idle1");
        _animNameList.Add(eAndroidAnimationType.idle02, "anim_idle2");
        _animNameList.Add(eAndroidAnimationType.move, "anim_move");
        _animNameList.Add(eAndroidAnimationType.victory, "anim_victory");
        _animNameList.Add(eAndroidAnimationType.victory_idle, "anim_victory_to_idle");
        _animNameList.Add(eAndroidAnimationType.die, "anim_die");
        _animNameList.Add(eAndroidAnimationType.skill1, "anim_skill1");
        _animNameList.Add(eAndroidAnimationType.skill1_nodelay, "anim_skill1_nodelay");
        _animNameList.Add(eAndroidAnimationType.skill2, "anim_skill2");
        _animNameList.Add(eAndroidAnimationType.skill2_nodelay, "anim_skill2_nodelay");
        _animNameList.Add(eAndroidAnimationType.skill2_in, "anim_skill2_in");
        _animNameList.Add(eAndroidAnimationType.skill2_loop, "anim_skill2_idle");
        _animNameList.Add(eAndroidAnimationType.skill2_out, "anim_skill2_out");
        _animNameList.Add(eAndroidAnimationType.missskill1, "anim_missskill1");
        _animNameList.Add(eAndroidAnimationType.missskill2, "anim_missskill2");
        _animNameList.Add(eAndroidAnimationType.hit01, "anim_hit1");
        _animNameList.Add(eAndroidAnimationType.hit02, "anim_hit2");
        _animNameList.Add(eAndroidAnimationType.frontstep, "anim_fowardstep");
        _animNameList.Add(eAndroidAnimationType.backstep, "anim_backstep");
        _animNameList.Add(eAndroidAnimationType.grabbed, "anim_grabbed");
        _animNameList.Add(eAndroidAnimationType.wait, "anim_wait");
    }

    /// <summary>
    /// Returns an empty string for a type that has no entry, such as NONE. Callers then pass that
    /// empty name to SetTrigger or to the hash.
    /// </summary>
    string GetAnimName(eAndroidAnimationType aniType)
    {
        if (_animNameList.ContainsKey(aniType) == false)
        {
            return string.Empty;
        }
        return _animNameList[aniType];
    }

    /// <summary>
    /// Returns null when no clip is mapped. For wait, it also returns null while the creature is
    /// transformed. In that case PlayAnimation skips wait, and every event query on wait returns
    /// its default. Asking for wait therefore requires that SetCreature has run.
    /// </summary>
    public AnimationClip GetClip(eAndroidAnimationType aniType)
    {
        if (_clips.ContainsKey(aniType) == false)
        {
            return null;
        }

        if (aniType == eAndroidAnimationType.wait)
        {
            if (_AndroidCreature.IsChangeTransform == true)
            {
                return null;
            }
        }

        return _clips[aniType];
    }

    /// <summary>
    /// Walks the enum in declaration order and returns the first type whose Base Layer state
    /// matches the current state on layer 0. If nothing matches, it returns NONE. Each call hashes
    /// one formatted string per enum value.
    /// </summary>
    public eAndroidAnimationType GetCurrentAnimType()
    {
        var values = Enum.GetValues(typeof(eAndroidAnimationType));
        foreach (eAndroidAnimationType type in values)
        {
            if (IsCurrentPlay(type))
                return type;
        }
        return eAndroidAnimationType.NONE;
    }

    /// <summary>
    /// Returns the clip asset's length in seconds, which does not change with animator speed.
    /// Returns 0 when GetClip gives null, including wait while the creature is transformed.
    /// </summary>
    public float GetAnimLength(eAndroidAnimationType aniType)
    {
        AnimationClip clip = GetClip(aniType);
        if (clip != null)
        {
            return clip.length;
        }

        return 0.0f;
    }

    public float GetCurAnimLength()
    {
        return _animator.GetCurrentAnimatorStateInfo(0).length;
    }

    public float GetNextAnimLength()
    {
        return _animator.GetNextAnimatorStateInfo(0).length;
    }

    /// <summary>
    /// During a transition, this reports the length of the target state. When the next state
    /// reports no positive length, it falls back to the current state on layer 0.
    /// </summary>
    public float GetNextCurAnimLength()
    {
        return GetNextAnimLength() > 0 ? GetNextAnimLength() : GetCurAnimLength();
    }

    /// <summary>
    /// normalizedTime counts loops. For example, a looping 2-second state at normalizedTime 2.5
    /// gives 5 seconds since the state was entered, not 1 second into the current loop.
    /// </summary>
    public double GetCurAnimCurrentTime()
    {
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime * GetCurAnimLength();
    }

    /// <summary>
    /// Becomes true once 99% of the state has played. For a 2-second clip that is about 1.98
    /// seconds. For a looping state it stays true after the first pass.
    /// </summary>
    internal bool EndAnimationDone()
    {
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f;
    }

    /// <summary>
    /// The state must sit on the base layer with exactly the name from the lookup. A state with
    /// that name on another layer or in a sub-state machine has a different full-path hash and
    /// never matches.
    /// </summary>
    public bool IsCurrentPlay(eAndroidAnimationType aniType)
    {
        int state = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
        if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == state)
        {
            return true;
        }

        AnimatorClipInfo[] cinfo = _animator.GetCurrentAnimatorClipInfo(0);

        return false;
    }

    /// <summary>
    /// Despite its name, this returns the raw layer 0 state info and does not test anything.
    /// </summary>
    public AnimatorStateInfo IsCurrentPlayStateInfo()
    {
        return _animator.GetCurrentAnimatorStateInfo(0);
    }

    /// <summary>
    /// Compares the transition target on layer 0 with the type's Base Layer state, so it is true
    /// only while a transition into that state is in progress.
    /// </summary>
    public bool IsNextPlay(eAndroidAnimationType aniType)
    {
        int state = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
        if (_animator.GetNextAnimatorStateInfo(0).fullPathHash == state)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans backward, so the last event with that function name wins. For example, EventHit events
    /// at 0.3 s and 0.8 s give 0.8 here, while GetEventTimeFirst gives 0.3. Because 0 is returned
    /// both for a missing clip and for a missing event, callers cannot tell these cases apart from
    /// an event placed at time 0.
    /// </summary>
    public float GetEventTime(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0f;

        for (int ie = clip.events.Length - 1; ie >= 0; --ie)
        {
            AnimationEvent ev = clip.events[ie];
            if (ev.functionName.Equals(eventName))
            {
                return ev.time;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Returns the floatParameter of the last matching event, or 0 when none is found.
    /// EventTimeScaleSlowly uses it to get the duration of the slow-motion ramp.
    /// </summary>
    public float GetEventTimeParmaFloat(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0f;

        for (int ie = clip.events.Length - 1; ie >= 0; --ie)
        {
            AnimationEvent ev = clip.events[ie];
            if (ev.functionName.Equals(eventName))
            {
                return ev.floatParameter;
            }
        }
        return 0f;
    }

    /// <summary>
    /// Asks the creature which animation type belongs to the skill key, then searches that clip
    /// just like the overload below. It returns the string parameter of the last matching event.
    /// </summary>
    public string GetEventString(string skillKey, string eventName)
    {
        eAndroidAnimationType animType = _AndroidCreature.GetSkillAnim(skillKey, null);
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return string.Empty;

        for (int ie = clip.events.Length - 1; ie >= 0; --ie)
        {
            AnimationEvent ev = clip.events[ie];
            if (ev.functionName.Equals(eventName))
            {
                return ev.stringParameter;
            }
        }
        return string.Empty;
    }

    public string GetEventString(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return string.Empty;

        for (int ie = clip.events.Length - 1; ie >= 0; --ie)
        {
            AnimationEvent ev = clip.events[ie];
            if (ev.functionName.Equals(eventName))
            {
                return ev.stringParameter;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Scans forward, so the earliest event in the clip's event array wins. The event handlers
    /// subtract this time from the end-marker times to get effect durations.
    /// </summary>
    public float GetEventTimeFirst(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0f;

        for (int ie = 0; ie < clip.events.Length; ++ie)
        {
            AnimationEvent ev = clip.events[ie];
            if (ev.functionName.Equals(eventName))
            {
                return ev.time;
            }
        }
        return 0f;
    }

    public int GetEventCount(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0;

        int Cnt = 0;

        for (int ie = 0; ie < clip.events.Length; ++ie)
        {
            if (string.Equals(clip.events[ie].functionName, eventName))
            {
                Cnt++;
            }
        }
        return Cnt;
    }

    /// <summary>
    /// Adds up the intParameter of every matching event instead of counting them. For example, two
    /// EventThrowProjectileFire events with parameters 3 and 2 give 5.
    /// </summary>
    public int GetEventCountParmeterInt(eAndroidAnimationType animType, string eventName)
    {
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0;

        int Cnt = 0;

        for (int ie = 0; ie < clip.events.Length; ++ie)
        {
            if (string.Equals(clip.events[ie].functionName, eventName))
            {
                Cnt += clip.events[ie].intParameter;
            }
        }
        return Cnt;
    }

    /// <summary>
    /// Counts hits that come from effect prefabs. For each matching event with a non-empty string,
    /// it loads that effect prefab through the ResourceManager, one load per event. It then adds
    /// the number of EventHit and EventHitFxParamString events on the prefab's FxAnimator. A prefab
    /// without an FxAnimator adds nothing.
    /// </summary>
    public int GetEventCountParmeterEffect(eAndroidAnimationType animType, string eventName)
	{
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0;

        int Cnt = 0;

		for (int ie = 0; ie < clip.events.Length; ++ie)
		{
			if (string.Equals(clip.events[ie].functionName, eventName) == true)
			{
				if(string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
				{
                    GameObject prefab = (GameObject)SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab(clip.events[ie].stringParameter);
					if (prefab != null)
					{
						FxAnimator fxAnimator = prefab.GetComponentInChildren<FxAnimator>();
						if (fxAnimator != null)
						{
							Cnt += fxAnimator.GetEventCount("EventHit");
							Cnt += fxAnimator.GetEventCount("EventHitFxParamString");
						}
					}
				}
			}
		}
        return Cnt;
	}

	/// <summary>
	/// Follows one more step than the method above. Each matching event names a bullet prefab, and
	/// that bullet's Projectile.HitEffectName names the effect prefab whose hit events are counted.
	/// The bullet prefab must carry a Projectile somewhere in its hierarchy, because p is used
	/// without a null check.
	/// </summary>
	public int GetEventCountParmeterFireHitEffect(eAndroidAnimationType animType, string eventName)
	{
        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0;

        int Cnt = 0;

		for (int ie = 0; ie < clip.events.Length; ++ie)
		{
			if (string.Equals(clip.events[ie].functionName, eventName) == true)
			{
				if(string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
				{
					GameObject prefab = (GameObject)SingleTon<ResourceManager>.Instance.LoadBulletEffectPrefab(clip.events[ie].stringParameter);
					if (prefab != null)
					{
                        Projectile p = prefab.GetComponentInChildren<Projectile>();
						if(string.IsNullOrEmpty(p.HitEffectName) == false)
						{
							GameObject prefabHit = (GameObject)SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab(p.HitEffectName);
							
							FxAnimator fxAnimator = prefabHit.GetComponentInChildren<FxAnimator>();
							if (fxAnimator != null)
							{
								Cnt += fxAnimator.GetEventCount("EventHit");
								Cnt += fxAnimator.GetEventCount("EventHitFxParamString");
							}
						}
					}
				}
			}
		}
        return Cnt;
	}

    /// <summary>
    /// Clears every trigger that was set but not yet consumed, so an older trigger cannot start a
    /// second transition after the new one. It resets every controller parameter by name, whatever
    /// its type.
    /// </summary>
    void ResetTriggers()
    {
        if(_animator != null)
        {
            AnimatorControllerParameter[] acp = _animator.parameters;

            foreach (AnimatorControllerParameter p in acp)
            {
                _animator.ResetTrigger(p.name);
            }
        }
    }

    /// <summary>
    /// When reset is true, pending triggers are cleared before the new trigger is set. Passing
    /// false lets an earlier trigger stay queued next to this one.
    /// </summary>
    public void SetTrigger(string trigger_name, bool reset = true)
    {
        if(reset == true)
            ResetTriggers();
        _animator.SetTrigger(trigger_name);
    }

    /// <summary>
    /// Always plays the victory animation; there is no random choice.
    /// </summary>
    public void PlayRandomInLobby()
    {
        PlayAnimation(eAndroidAnimationType.victory);
    }

    /// <summary>
    /// Moves the animator forward by the frame's delta time at once, so a trigger set just before
    /// this call is evaluated now and not at the animator's next regular update.
    /// </summary>
    public void UpdateAnim()
    {
        Animator.Update(Time.deltaTime);
    }

    /// <summary>
    /// Returns without doing anything when GetClip is null. It also makes sure the clip carries an
    /// evade check before it is triggered.
    /// </summary>
    public void PlayAnimation(eAndroidAnimationType aniType, bool reset = true)
    {
        if (GetClip(aniType) == null)
            return;

        // The evade check is added only when the clip has none. After AddEvent the clip contains
        // it, so later calls on the same clip find a count of one and add nothing more.
        int eventCnt = GetEventCount(aniType, "EventEvadeCheck");
        
        if (eventCnt == 0)
        {
            // Takes the earliest time of each of the three hit event kinds. A time of 0 means the
            // event is absent, so a hit event placed exactly at 0 is ignored here.
            float hitTime = GetEventTimeFirst(aniType, "EventHit");
            float hitEffectTime = GetEventTimeFirst(aniType, "EventHitFxParam");
			float hitEffectStringTime = GetEventTimeFirst(aniType, "EventHitFxParamString");
            if (hitTime != 0f || hitEffectTime != 0f || hitEffectStringTime !=0f)
            {
                // An absent kind is set to 1000 so it cannot win the minimum.
                if (hitTime == 0f)
                    hitTime = 1000f;
                if (hitEffectTime == 0f)
                    hitEffectTime = 1000f;
				if (hitEffectStringTime == 0f)
					hitEffectStringTime = 1000f;

				// Example: EventHit at 1.2 s, no EventHitFxParam, and EventHitFxParamString at 0.9
				// s. The minimum is 0.9, so the evade check lands at 0.4 s. A minimum below 0.5 s
				// is clamped to time 0.
				float minTime = Mathf.Min(hitTime, hitEffectTime, hitEffectStringTime);

                AnimationEvent ev = new AnimationEvent();
                ev.functionName = "EventEvadeCheck";
                ev.time = Mathf.Max(0f, minTime - 0.5f);
                AnimationClip clip = GetClip(aniType);
                clip.AddEvent(ev);
            }
        }

        SetTrigger(GetAnimName(aniType), reset);

        // These two types get an immediate animator update, so the transition starts this frame.
        if (aniType == eAndroidAnimationType.idle01 || aniType == eAndroidAnimationType.skill2_loop)
        {
            UpdateAnim();
        }
    }

    /// <summary>
    /// Lobby playback only sets the trigger. It skips the clip check and the evade-check step, so
    /// it fires even for types that have no clip.
    /// </summary>
    public void PlayAnimationLobby(eAndroidAnimationType aniType)
    {
        SetTrigger(GetAnimName(aniType), true);
    }

    public void StopAnimation()
    {
        _animator.StopPlayback();
    }

    /// <summary>
    /// Multiplies the playback rate of every state. Clip lengths returned by GetAnimLength do not
    /// change with it.
    /// </summary>
    public void SetAnimSpeed( float speed )
    {
        _animator.speed = speed;
    }

    /// <summary>
    /// Applies one melee hit to each enemy target, using the named hit effect at scale 1. The
    /// effect lasts from the first EventHit to the last EventHitEffectEndTime in the ready skill
    /// clip. For example, with the end marker at 1.5 s and the first hit at 0.6 s, the effect lasts
    /// 0.9 s. Without an end marker it stays 0.
    /// </summary>
    public void EventHit( string hitEffectName )
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        float hitEffectEndTime = GetEventTime(_AndroidCreature.ReadySkill, "EventHitEffectEndTime");
        float effectDurationTime = 0f;
        if(hitEffectEndTime != 0f)
        {
            effectDurationTime = hitEffectEndTime - GetEventTimeFirst(_AndroidCreature.ReadySkill, "EventHit");
        }

        if (_AndroidCreature.MultiTargetEnemy != null)
        {
            bool got_damage = false;
            
            foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
            {
                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new AttackHited(creature, _AndroidCreature, hitEffectName, 1f, effectDurationTime));
                
                S2C_HP hp = MonoSingleton<BattleManager>.Instance.GetTargetDamage(creature);
                if(!got_damage)
                {
                    if(hp != null && hp.Damage != 0 || MonoSingleton<BattleManager>.Instance.TestBattle)
                    {
                        got_damage = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same as EventHit, but the hit effect name and scale come from the FxParam passed as the
    /// event's object parameter. The duration is measured from the first EventHitFxParam. The
    /// creature is dereferenced without a null check.
    /// </summary>
    public void EventHitFxParam(FxParam hitEffect)
    {
        float hitEffectEndTime = GetEventTime(_AndroidCreature.ReadySkill, "EventHitEffectEndTime");
        float effectDurationTime = 0f;
        if (hitEffectEndTime != 0f)
        {
            effectDurationTime = hitEffectEndTime - GetEventTimeFirst(_AndroidCreature.ReadySkill, "EventHitFxParam");
        }

        if (_AndroidCreature.MultiTargetEnemy != null)
        {
            foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
            {
                 MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new AttackHited(creature, _AndroidCreature, hitEffect.hitEffet, hitEffect.scale, effectDurationTime));
            }
        }
    }

    /// <summary>
    /// The event's string picks an FxParam from _listFxParam by GameObject name. If no entry has
    /// that name, no hit is dealt at all.
    /// </summary>
    public void EventHitFxParamString(string fxparam)
    {
        float hitEffectEndTime = GetEventTime(_AndroidCreature.ReadySkill, "EventHitEffectEndTime");
        float effectDurationTime = 0f;
        if (hitEffectEndTime != 0f)
        {
            effectDurationTime = hitEffectEndTime - GetEventTimeFirst(_AndroidCreature.ReadySkill, "EventHitFxParamString");
        }
        FxParam fx = _listFxParam.Find(p => p.name == fxparam);

        if (_AndroidCreature.MultiTargetEnemy != null && fx != null)
        {
            foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
            {
                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new AttackHited(creature, _AndroidCreature, fx.hitEffet, fx.scale, effectDurationTime));
            }
        }
    }

    /// <summary>
    /// Asks the battle manager to spawn the buff effects for this creature's aid.
    /// </summary>
    public void EventApplyBuff()
    {
        MonoSingleton<BattleManager>.Instance.AnimatorSpwanBuffect(_AndroidCreature.GetAid());
    }

    /// <summary>
    /// Resets every cached DynamicBone whose GameObject name equals the argument. Bones that were
    /// inactive during Awake are not cached, so they are never reset.
    /// </summary>
    public void EventDynamicBone(string dynamicBoneName)
    {
        List<DynamicBone> listDynamic = _listDynamicBone.FindAll(p => string.Equals(p.name, dynamicBoneName));
        if (listDynamic != null)
        {
            for (int ii = 0; ii < listDynamic.Count; ii++)
            {
                listDynamic[ii].EventReset();
            }
        }
    }

    public bool IsDynamicBone(string dynamicBoneName)
    {
        List<DynamicBone> listDynamic = _listDynamicBone.FindAll(p => string.Equals(p.name, dynamicBoneName));
        if (listDynamic != null && listDynamic.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs only in the battle stage or squad formation scenes, and only when a game manager
    /// exists. The charge lasts from the last EventMoveMotionStart to the last EventMoveMotionEnd
    /// in the ready skill clip; for example, 0.2 s and 0.7 s give 0.5 s. The range comes from the
    /// event, and the flag false marks a forward move.
    /// </summary>
    public void EventMoveMotionStart(float range)
    {
        if(SingleTon<GameManager>.GetInstance() != null)
            if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE || SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.SQUADFORM)
            {
                if (_AndroidCreature != null)
                {
                    float startEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventMoveMotionStart");
                    float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventMoveMotionEnd") - startEffectTime;

                    EventSystem.Handler.Broadcast(new EventSystem.Msg.ChargeAttackStarted(_AndroidCreature, range, endEffectTime, false));
                }
            }
    }

    /// <summary>
    /// Empty receiver. The clip event needs a method to call, and the start handler reads its time
    /// to compute the move duration.
    /// </summary>
    public void EventMoveMotionEnd()
    {

    }

    /// <summary>
    /// Resets the battle camera with a fixed damping time of 0.5.
    /// </summary>
    public void EventCameraControlStop()
    {
        if(MonoSingleton<MapCameraControl>.GetInstance() != null)
        {
            EventSystem.Handler.Broadcast(new BattleMapCameraInit(0.5f));
        }
    }

	public void EventCameraControlStopDampTime(float DampTime)
	{
		if( MonoSingleton<MapCameraControl>.GetInstance() != null )
		{
			EventSystem.Handler.Broadcast(new BattleMapCameraInit( DampTime ));
        }
	}

    /// <summary>
    /// Backward version of the charge move. It sends range 0 and the flag true, with the duration
    /// taken from the two back-move markers. Unlike the forward version, it reads the game manager
    /// instance without checking it for null first.
    /// </summary>
    public void EventMoveMotionBackStart()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE || SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.SQUADFORM)
        {
            if (_AndroidCreature != null)
            {
                float startEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventMoveMotionBackStart");
                float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventMoveMotionBackEnd") - startEffectTime;

                EventSystem.Handler.Broadcast(new EventSystem.Msg.ChargeAttackStarted(_AndroidCreature, 0, endEffectTime,true));
            }
        }
    }

    public void EventMoveMotionBackEnd()
    {

    }

    /// <summary>
    /// Reads its timings from the frontstep clip rather than from the ready skill, so the markers
    /// must be placed on that clip.
    /// </summary>
    public void EventJumpMoveStart()
    {
        float startEffectTime = GetEventTime(eAndroidAnimationType.frontstep, "EventJumpMoveStart");
        float endEffectTime = GetEventTime(eAndroidAnimationType.frontstep, "EventJumpMoveEnd") - startEffectTime;

        EventSystem.Handler.Broadcast(new EventSystem.Msg.JumpMove(_AndroidCreature, endEffectTime, false));
    }

    public void EventJumpMoveEnd()
    {

    }

    /// <summary>
    /// For each enemy target, applies a hit anchored at the _Breast special position. The duration
    /// runs from the first EventGrabHit to the last EventHitEffectEndTime, and is 0 when there is
    /// no end marker.
    /// </summary>
    public void EventGrabHit( string hitEffectName )
    {
        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            float hitEffectEndTime = GetEventTime(_AndroidCreature.ReadySkill, "EventHitEffectEndTime");
            float effectDurationTime = 0f;
            if (hitEffectEndTime != 0f)
            {
                effectDurationTime = hitEffectEndTime - GetEventTimeFirst(_AndroidCreature.ReadySkill, "EventGrabHit");
            }

            MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit( new AttackHited( creature, _AndroidCreature, hitEffectName, 1f, effectDurationTime, eCreatureSpecialPositionType._Breast ) );
        }
    }

    /// <summary>
    /// Plays the named effect on each enemy target at _Breast. It only shows the effect; no damage
    /// calculation is triggered.
    /// </summary>
    public void EventEffect(string effectName)
    {
        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            MonoSingleton<BattleManager>.Instance.PlayHitEffect_SkillAttack(_AndroidCreature, creature, eCreatureSpecialPositionType._Breast, effectName, 1f);
        }
    }

    /// <summary>
    /// Like EventEffect, but also gives the spawned effect's FxAnimator its owner and target. The
    /// returned effect must be non-null, because it is dereferenced directly.
    /// </summary>
    public void EventThrowEffect(string effectName)
    {
        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            GameObject effect = MonoSingleton<BattleManager>.Instance.PlayHitEffect_SkillAttack(_AndroidCreature, creature, eCreatureSpecialPositionType._Breast, effectName, 1f);
            FxAnimator fxAnimator = effect.GetComponentInChildren<FxAnimator>();
            if(fxAnimator != null)
            {
                fxAnimator.SetOwner(_AndroidCreature, creature);
            }
        }
    }

    /// <summary>
    /// Shows the general self effects, but only in the battle stage. Entries must not be destroyed,
    /// because unlike HideSelfEffect this loop does not skip null entries.
    /// </summary>
    public void EventSelfEffect()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType != eSceneType.BATTLESTAGE)
            return;
        foreach (GameObject p in _selfEffect)
        {
            p.SetActive(true);
        }
    }

    /// <summary>
    /// Skips null or destroyed entries, so it can be called while objects are being torn down.
    /// </summary>
    public void HideSelfEffect()
    {
        foreach (GameObject p in _selfEffect)
        {
            if (p != null)
            {
                p.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Empty receiver so the clip event has a method to call.
    /// </summary>
    public void EventGrabEnemy()
    {

    }

    /// <summary>
    /// Broadcasts one weapon-throw message per enemy target, naming this creature as the thrower.
    /// </summary>
    public void EventGrabWeaponThrow()
    {
        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new GrabWeaponThrow(creature, _AndroidCreature));
        }
    }

    /// <summary>
    /// The throw lasts from the last EventGrabEnemyThrowStart to the last EventGrabEnemyThrowEnd in
    /// the ready skill clip. Each target gets its own message, with the duration and -1 as the
    /// final argument.
    /// </summary>
    public void EventGrabEnemyThrowStart()
    {
        float effectDurationTime = GetEventTime(_AndroidCreature.ReadySkill, "EventGrabEnemyThrowEnd");
        effectDurationTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventGrabEnemyThrowStart");

        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new GrabThrow(creature, effectDurationTime, -1));
        }
    }

    /// <summary>
    /// Ends the grabbed state of each target by broadcasting AnimSkillEnded for it.
    /// </summary>
    public void EventGrabEnemyThrowEnd()
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new AnimSkillEnded(creature));
        }
    }

    /// <summary>
    /// Tells each enemy target that the skill animation has ended. Returns without sending anything
    /// if no creature is set.
    /// </summary>
    public void EventSkillEnd()
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new AnimSkillEnded(creature));
        }
    }

    public void EventChargeIdleChange()
    {
        EventSystem.Handler.Broadcast(new ChargeIdleChange(_AndroidCreature));
    }

    /// <summary>
    /// Totals the hits the ready skill is expected to deal. Each numbered projectile fire,
    /// EventHit, EventHitFxParam, EventHitFxParamString and EventGrabHit counts 1. Each generic
    /// EventThrowProjectileFire adds its intParameter. EventThrowEffect and
    /// EventThrowProjectileNoDamageFire1 add the hit events found on the effect prefabs they load.
    /// For example, two EventHit events plus one generic fire with parameter 3 give 5.
    /// </summary>
    public int EventThrowCount()
    {
        eAndroidAnimationType animType = _AndroidCreature.ReadySkill;

        AnimationClip clip = GetClip(animType);
        if (clip == null)
            return 0;

        int Cnt = 0;

        for (int ie = 0; ie < clip.events.Length; ++ie)
        {
            if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire1") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire2") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire3") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire4") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire") == true)
            {
                Cnt += clip.events[ie].intParameter;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventHit") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventHitFxParam") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventHitFxParamString") == true)
            {
                Cnt++;
            }
            else if(string.Equals(clip.events[ie].functionName, "EventGrabHit") == true)
            {
                Cnt++;
            }
			else if (string.Equals(clip.events[ie].functionName, "EventThrowEffect") == true)
			{
				// An event with an empty string adds nothing, because no prefab can be loaded for
				// it.
				if (string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
				{
					GameObject prefab = (GameObject)SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab(clip.events[ie].stringParameter);
					if (prefab != null)
					{
						FxAnimator fxAnimator = prefab.GetComponentInChildren<FxAnimator>();
						if (fxAnimator != null)
						{
							Cnt += fxAnimator.GetEventCount("EventHit");
							Cnt += fxAnimator.GetEventCount("EventHitFxParamString");
						}
					}
				}
			}
			else if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileNoDamageFire1") == true)
			{
				if (string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
				{
					GameObject prefab = (GameObject)SingleTon<ResourceManager>.Instance.LoadBulletEffectPrefab(clip.events[ie].stringParameter);
					if (prefab != null)
					{
                        Projectile p = prefab.GetComponentInChildren<Projectile>();
						// The bullet prefab must carry a Projectile, because p is dereferenced
						// directly, the same rule as in GetEventCountParmeterFireHitEffect.
						if(string.IsNullOrEmpty(p.HitEffectName) == false)
						{
							GameObject prefabHit = (GameObject)SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab(p.HitEffectName);
							
							FxAnimator fxAnimator = prefabHit.GetComponentInChildren<FxAnimator>();
							if (fxAnimator != null)
							{
								Cnt += fxAnimator.GetEventCount("EventHit");
								Cnt += fxAnimator.GetEventCount("EventHitFxParamString");
							}
						}
					}
				}
			}
        }
        return Cnt;
    }
    
    /// <summary>
    /// Coroutine that loads, from asset bundles, the bullet and effect prefabs named by a skill
    /// clip's events and warms the object pools with them. It waits for each load before moving on,
    /// so the loads happen one after another in event order.
    /// </summary>
    public IEnumerator PreLoadFxBullet(eAndroidAnimationType skill)
    {
        AnimationClip clip = GetClip(skill);
        // Before Awake, _clips is still empty. In that case the serialized skill1 or skill2 clip
        // is used directly. After Awake, an assigned clip is already in _clips, so this fallback
        // only applies before Awake.
        if (clip == null)
        {
            if( skill == eAndroidAnimationType.skill1)
            {
                clip = _clipSkill1;
            }
            else if( skill == eAndroidAnimationType.skill2)
            {
                clip = _clipSkill2;
            }
        }

        if (clip == null)
        {
            yield break;
        }

        int eventCount = 0;
        AssetBundleLoadAssetOperation request;
        for (int ie = 0; ie < clip.events.Length; ++ie)
        {
            // The four numbered fire branches work the same way. Each one pools the bullet named
            // by the event, reads HitEffectName from the Projectile on the bullet prefab's root
            // (GetComponent, not a child search), and pools that hit effect as well.
            if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire1") == true)
            {
                request = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[ie].stringParameter, typeof(GameObject));
                // If AssetBundleManager returns no request, the whole coroutine stops, and the
                // events after this one are not preloaded.
                if (request == null)
                    yield break;

                // Waiting for the request is required; the asset can only be read after the load
                // has finished.
                yield return StartCoroutine(request);
                GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                var go = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[ie].stringParameter, 9, prefab).gameObject;
				if (go != null)
				{
					Projectile tile = prefab.GetComponent<Projectile>();
                    if (tile != null && string.IsNullOrEmpty(tile.HitEffectName) == false)
                    {
                        request = AssetBundleManager.LoadAssetAsync("fxeffect", tile.HitEffectName, typeof(GameObject));
                        if (request == null)
                            yield break;

                        yield return StartCoroutine(request);
                        GameObject prefabFx = request.GetAsset<GameObject>() as GameObject;
                        MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(tile.HitEffectName, 9, prefabFx);
                    }
                }
            }
            else if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire2") == true)
            {
                request = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[ie].stringParameter, typeof(GameObject));
                if (request == null)
                    yield break;

                yield return StartCoroutine(request);
                GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                var go = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[ie].stringParameter, 9, prefab).gameObject;
				if (go != null)
				{
					Projectile tile = prefab.GetComponent<Projectile>();
					if (tile != null && string.IsNullOrEmpty(tile.HitEffectName) == false)
					{
                        request = AssetBundleManager.LoadAssetAsync("fxeffect", tile.HitEffectName, typeof(GameObject));
                        if (request == null)
                            yield break;

                        yield return StartCoroutine(request);
                        GameObject prefabFx = request.GetAsset<GameObject>() as GameObject;
                        MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(tile.HitEffectName, 9, prefabFx);
                    }
				}
			}
            else if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire3") == true)
            {
                request = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[ie].stringParameter, typeof(GameObject));
                if (request == null)
                    yield break;

                yield return StartCoroutine(request);
                GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                var go = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[ie].stringParameter, 9, prefab).gameObject;
				if (go != null)
				{
                    Projectile tile = prefab.GetComponent<Projectile>();
					if (tile != null && string.IsNullOrEmpty(tile.HitEffectName) == false)
					{
                        request = AssetBundleManager.LoadAssetAsync("fxeffect", tile.HitEffectName, typeof(GameObject));
                        if (request == null)
                            yield break;

                        yield return StartCoroutine(request);
                        GameObject prefabFx = request.GetAsset<GameObject>() as GameObject;
                        MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(tile.HitEffectName, 9, prefabFx);
                    }
				}
			}
            else if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire4") == true)
            {
                request = AssetBundleManager.LoadAssetAsync("bulleteffect", clip.events[ie].stringParameter, typeof(GameObject));
                if (request == null)
                    yield break;

                yield return StartCoroutine(request);
                GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                var go = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectExPrefab(clip.events[ie].stringParameter, 9, prefab).gameObject;
				if (go != null)
				{
					Projectile tile = prefab.GetComponent<Projectile>();
					if (tile != null && string.IsNullOrEmpty(tile.HitEffectName) == false)
					{
                        request = AssetBundleManager.LoadAssetAsync("fxeffect", tile.HitEffectName, typeof(GameObject));
                        if (request == null)
                            yield break;

                        yield return StartCoroutine(request);
                        GameObject prefabFx = request.GetAsset<GameObject>() as GameObject;
                        MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(tile.HitEffectName, 9, prefabFx);
                    }
				}
			}
            else if (string.Equals(clip.events[ie].functionName, "EventThrowProjectileFire") == true)
            {
                // eventCount is only added to and is never returned from the coroutine.
                eventCount += clip.events[ie].intParameter;
            }
            else if (string.Equals(clip.events[ie].functionName, "EventHit") == true)
            {
                // The EventHit, EventHitFxParam and EventThrowEffect branches each pool the effect
                // named by the event's string when it is non-empty.
                // EventThrowProjectileNoDamageFire1 has no branch here, so its bullets are not
                // preloaded by this coroutine.
                if (string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
                {
                    request = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[ie].stringParameter, typeof(GameObject));
                    if (request == null)
                        yield break;

                    yield return StartCoroutine(request);
                    GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[ie].stringParameter, 9, prefab);
                }
                eventCount++;
            }
            else if (string.Equals(clip.events[ie].functionName, "EventHitFxParam") == true)
            {
                if (string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
                {
                    request = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[ie].stringParameter, typeof(GameObject));
                    if (request == null)
                        yield break;

                    yield return StartCoroutine(request);
                    GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[ie].stringParameter, 9, prefab);
                }
            }
            else if (string.Equals(clip.events[ie].functionName, "EventHitFxParamString") == true)
            {
                eventCount++;
            }
            else if (string.Equals(clip.events[ie].functionName, "EventGrabHit") == true)
            {
                eventCount++;
            }
			else if (string.Equals(clip.events[ie].functionName, "EventThrowEffect") == true)
			{
				if (string.IsNullOrEmpty(clip.events[ie].stringParameter) == false)
				{
                    request = AssetBundleManager.LoadAssetAsync("fxeffect", clip.events[ie].stringParameter, typeof(GameObject));
                    if (request == null)
                        yield break;

                    yield return StartCoroutine(request);
                    GameObject prefab = request.GetAsset<GameObject>() as GameObject;
                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectExPrefab(clip.events[ie].stringParameter, 9, prefab);
                }
            }
        }
    }

    /// <summary>
    /// Sums the intParameter of every generic fire event in the ready skill clip, which is the
    /// number of shots coFireCount will fire.
    /// </summary>
    public int ThrowCount()
    {
        return GetEventCountParmeterInt(_AndroidCreature.ReadySkill, "EventThrowProjectileFire");
    }

    /// <summary>
    /// Counts the three melee hit event kinds in the ready skill clip. Projectile and grab hits are
    /// not included.
    /// </summary>
    public int MeleeAttackCount()
    {
        return GetEventCount(_AndroidCreature.ReadySkill, "EventHit") + GetEventCount(_AndroidCreature.ReadySkill, "EventHitFxParam") + GetEventCount(_AndroidCreature.ReadySkill, "EventHitFxParamString");
    }

    /// <summary>
    /// Fires count shots of _fireEffectName over time, one every _firetTime seconds. The event does
    /// not choose the effect.
    /// </summary>
    public void EventThrowProjectileFire ( int count )
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        StartCoroutine(coFireCount(count));
    }

    /// <summary>
    /// Fires a damaging bullet from the _fire_1 special position. Fire2 to Fire4 differ only in the
    /// position they use.
    /// </summary>
    public void EventThrowProjectileFire1(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, true);
    }

    /// <summary>
    /// When the creature's miss check passes, the hit counts on the targets are reduced before a
    /// bullet is fired with damage. Otherwise the bullet is fired with damage turned off.
    /// </summary>
    public void EventThrowProjectileNoDamageFire1(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        if (_AndroidCreature.MissCheck() == true)
        {
            // Each target's hitCount is lowered by the number of hit events on the bullet's hit
            // effect, then raised by 1. For example, a hit effect with 3 hit events changes
            // hitCount by -2. MultiTarget must be non-null, and every line in it must hold a
            // creature.
            foreach (LineData line in _AndroidCreature.MultiTarget)
            {
                line.LineCreature.hitCount -= GetEventCountParmeterFireHitEffect(_AndroidCreature.ReadySkill, "EventThrowProjectileNoDamageFire1");
                line.LineCreature.hitCount++;
            }

            if (_AndroidCreature.MultiTargetEnemy != null)
            {
                foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
                {
                    creature.hitCount -= GetEventCountParmeterFireHitEffect(_AndroidCreature.ReadySkill, "EventThrowProjectileNoDamageFire1");
                    creature.hitCount++;
                }
            }

            PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, true);
        }
        else
        {
            PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, false);
        }
    }

    public void EventThrowProjectileFire2(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_2, true);
    }

    public void EventThrowProjectileFire3(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_3, true);
    }

    public void EventThrowProjectileFire4(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_4, true);
    }

    /// <summary>
    /// Empty receiver. The effect-duration calculations read this marker's time.
    /// </summary>
    public void EventHitEffectEndTime()
    {

    }

    /// <summary>
    /// For each damage record that the battle manager returns for this creature, finds the creature
    /// with the record's aid and applies a hit with no attacker and no effect at the _hit_1
    /// position. Aids that no longer resolve to a creature are skipped. The returned list must be
    /// non-null.
    /// </summary>
    public void EventDie()
    {
        if( MonoSingleton<BattleManager>.GetInstance() != null )
        {
            List<S2C_HP> p_hps = MonoSingleton<BattleManager>.Instance.GetAidDoerDamage(_AndroidCreature);
        
            foreach(S2C_HP hp in p_hps)
            {
                Creature p_creature = MonoSingleton<BattleManager>.Instance.GetCreature(hp.Aid);
                if( p_creature == null )
                {
                    continue;
                }

                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(new AttackHited(p_creature, null, string.Empty, 1f, 0, eCreatureSpecialPositionType._hit_1));
            }
        }
    }

    /// <summary>
    /// Acts only when the first damage record for this creature shows HP 0. It switches the round
    /// state machine back to Battle, hides the creature's info panel and removes the creature from
    /// the battle. The removal uses the Creature component on this GameObject, not the stored
    /// creature.
    /// </summary>
    public void EventSelfDie()
    {
        if (MonoSingleton<BattleManager>.GetInstance() != null)
        {
            S2C_HP frist_hp = MonoSingleton<BattleManager>.Instance.GetTargetDamage(_AndroidCreature);
            if( frist_hp != null && frist_hp.HP == 0 )
            {
                MonoSingleton<BattleManager>.Instance.RoundManager.Fsm.ChangeState(eFSM_BattleRound_State.Battle);
                EventSystem.Handler.Broadcast(new HideCreatureInfo(_AndroidCreature));
                MonoSingleton<BattleManager>.Instance.RemoveCreature(GetComponent<Creature>());
            }
        }
    }

    /// <summary>
    /// This is the receiver for the check that PlayAnimation adds half a second before the first
    /// hit. Each enemy target runs its miss check after the motion.
    /// </summary>
    public void EventEvadeCheck()
    {
        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            creature.MissCheckAfterMotion();
        }
    }

    /// <summary>
    /// With intParameter 0 the camera always shakes. Otherwise it shakes only when some damage
    /// record from this creature has non-zero damage. The stringParameter is read with float.Parse,
    /// which throws on text that is not a number, so it must hold a plain number. Each shake adds a
    /// new CameraShake component to the main camera.
    /// </summary>
    public void EventCameraShake (AnimationEvent multiParam)
    {
        if( MonoSingleton<MapCameraControl>.GetInstance() != null )
        {
            List<S2C_HP> frist_hp = MonoSingleton<BattleManager>.Instance.GetTargetFromAidDamage(_AndroidCreature);
            if (multiParam.intParameter == 0 || frist_hp.Find(p => p.Damage != 0) != null)
            {
                CameraShake camerShake = MonoSingleton<MapCameraControl>.Instance.GetMainCamera().gameObject.AddComponent<CameraShake>();
                camerShake.Shake(multiParam.floatParameter, float.Parse(multiParam.stringParameter), 1);
            }
        }
    }

    /// <summary>
    /// Resets the camera with the event's damping time, then adds this creature and every enemy
    /// target to the framed set.
    /// </summary>
    public void EventCameraControlStart( float DampTime )
    {
        if( MonoSingleton<MapCameraControl>.GetInstance() != null )
        {
			EventSystem.Handler.Broadcast( new BattleMapCameraInit( DampTime ) );
			EventSystem.Handler.Broadcast(new BattleMapCameraAddCreature(_AndroidCreature));
            foreach(Creature creature in _AndroidCreature.MultiTargetEnemy)
            {
				EventSystem.Handler.Broadcast( new BattleMapCameraAddCreature( creature ) );
			}
		}
    }

    /// <summary>
    /// Frames only this creature, with the given damping time.
    /// </summary>
    public void EventCameraControlSelf(float DampTime)
    {
        if (MonoSingleton<MapCameraControl>.GetInstance() != null)
        {
            EventSystem.Handler.Broadcast(new BattleMapCameraInit(DampTime));
            EventSystem.Handler.Broadcast(new BattleMapCameraAddCreature(_AndroidCreature));
        }
    }

	/// <summary>
	/// The parameter must have exactly four comma-separated fields: damp time, offset x, offset y
	/// and screen-edge buffer. Any other count does nothing. A field that does not parse keeps its
	/// default: 0.5, a zero offset, or the constant buffer. The offset changes only when both x and
	/// y parse. For example, "0.3,1,2,x" gives damp 0.3, offset (1, 2, 0) and the default buffer.
	/// float.TryParse uses the current culture, so the decimal separator depends on it.
	/// </summary>
	public void EventCameraControlSelfMultiParam(string strParams)
	{
		string[] Params = strParams.Split(',');

		if (Params.Length != 4)
			return;

		float DampTime = 0.5f;
		Vector3 Offset = Vector3.zero;
		float OneTargetScreenEdgeBuffer = GlobalDefines.Const.MapCameraControlOneTargetScreenEdgeBuffer;

		float tempValue = 0f;
		if (float.TryParse(Params[0], out tempValue))
		{
			DampTime = tempValue;
		}

		float tempX = 0f;
		float tempY = 0f;
		if (float.TryParse(Params[1], out tempX) && float.TryParse(Params[2], out tempY))
		{
			Offset.x = tempX;
			Offset.y = tempY;
		}

		float tempScreenEdgeBuffer = 0f;
		if (float.TryParse(Params[3], out tempScreenEdgeBuffer))
		{
			OneTargetScreenEdgeBuffer = tempScreenEdgeBuffer;
		}

		if (MonoSingleton<MapCameraControl>.GetInstance() != null)
		{
			EventSystem.Handler.Broadcast(new BattleMapCameraInit(DampTime));
			EventSystem.Handler.Broadcast(new BattleMapCameraAddCreature(_AndroidCreature));

			MonoSingleton<MapCameraControl>.Instance.Offset = Offset;
			MonoSingleton<MapCameraControl>.Instance.m_OneTargetScreenEdgeBuffer = OneTargetScreenEdgeBuffer;
		}
	}

    /// <summary>
    /// Battle stage only. Takes the first queued summon entry. Team 0 uses the player spawn point
    /// for its grid index, and any other team uses the monster spawn point. That spawn point's
    /// LineData becomes the jump target for a move that lasts from the start marker to the end
    /// marker.
    /// </summary>
    public void EventSummonJumpMoveStart()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            float startEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventSummonJumpMoveStart");
            float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventSummonJumpMoveEnd") - startEffectTime;
            
            if (MonoSingleton<BattleManager>.Instance.SummonEnterInfoList != null && MonoSingleton<BattleManager>.Instance.SummonEnterInfoList.Count > 0)
            {
                SummonEnterInfo info = MonoSingleton<BattleManager>.Instance.SummonEnterInfoList[0];
                LineData target = null;

                if (info.TeamId == 0)
                {
                    Transform t = MonoSingleton<StageMapData>.Instance.GetSwapnTransform((int)info.GridPosIndex);
                    target = t.GetComponent<LineData>();
                }
                else
                {
                    Transform t = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(info.GridPosIndex);
                    target = t.GetComponent<LineData>();
                }

                EventSystem.Handler.Broadcast(new EventSystem.Msg.SummonLineMove(_AndroidCreature, target, endEffectTime, false));
            }
        }
    }

    public void EventSummonJumpMoveEnd()
    {

    }

    /// <summary>
    /// Backward version of the summon jump. It has no target line, the flag is true, and it also
    /// runs in the squad formation scene.
    /// </summary>
    public void EventSummonBackJumpMoveStart()
    {
		if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE || SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.SQUADFORM)
        {
            float startEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventSummonBackJumpMoveStart");
            float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventSummonBackJumpMoveEnd") - startEffectTime;

            EventSystem.Handler.Broadcast(new EventSystem.Msg.SummonLineMove(_AndroidCreature, null, endEffectTime, true));
        }
    }

    public void EventSummonBackJumpMoveEnd()
    {

    }

    /// <summary>
    /// Battle stage only. Asks the battle manager to create the summons and writes one battle log
    /// line per created creature, with the creature's name inserted into the localized text.
    /// </summary>
    public void EventSummonCreate()
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
			List<Creature> creatures = MonoSingleton<BattleManager>.Instance.GenerateSummon();
			if (creatures != null)
			{
				for (int ii = 0; ii < creatures.Count; ++ii)
				{
					EventSystem.Handler.Broadcast(new BattleLogText(Localization.Format("649", creatures[ii].GetName())));
				}
			}
			creatures = null;
        }
    }

    public void EventDelaySkillBullet(string bulletName)
    {
    }

    /// <summary>
    /// Battle stage only. Time.timeScale becomes the event's factor multiplied by the entry in
    /// Common.GameSpeedArray for the current game speed; for example, a factor 0.5 with an entry of
    /// 2 gives 1.0. TimeScaler then holds the factor for the window between this marker and the
    /// last EventTimeScaleEnd.
    /// </summary>
    public void EventTimeScale(float time)
    {

        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventTimeScaleEnd");
            endEffectTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventTimeScale");

            Time.timeScale = time * Common.GameSpeedArray[MonoSingleton<BattleManager>.Instance.GameSpeed];
            SingleTon<TimeScaler>.Instance.Set_ForDuration(time, endEffectTime);
        }
    }

    public void EventTimeScaleEnd()
    {

    }

    /// <summary>
    /// Same as EventTimeScale, but the ramp duration for TimeScaler comes from the floatParameter
    /// of the last EventTimeScaleSlowly event. The window is measured up to the last
    /// EventTimeScaleEndSlowly marker.
    /// </summary>
    public void EventTimeScaleSlowly(float time)
    {
        if (SingleTon<GameManager>.Instance.CurrentSceneType == eSceneType.BATTLESTAGE)
        {
            float endEffectTime = GetEventTime(_AndroidCreature.ReadySkill, "EventTimeScaleEndSlowly");
            endEffectTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventTimeScaleSlowly");

            float duration = GetEventTimeParmaFloat(_AndroidCreature.ReadySkill, "EventTimeScaleSlowly");

            Time.timeScale = time * Common.GameSpeedArray[MonoSingleton<BattleManager>.Instance.GameSpeed];
            SingleTon<TimeScaler>.Instance.Set_ForDuration_Slowly(time, duration, endEffectTime);
        }
    }

    public void EventTimeScaleEndSlowly(float duration)
    {
    }

    /// <summary>
    /// Moves each grabbed target along with this creature. The move lasts from the last
    /// EventGrabMoveStart to the last EventGrabMoveEnd marker.
    /// </summary>
    public void EventGrabMoveStart()
    {
        float effectDurationTime = GetEventTime(_AndroidCreature.ReadySkill, "EventGrabMoveEnd");
        effectDurationTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventGrabMoveStart");

        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new GrabWeaponMoveThrow(creature, _AndroidCreature, effectDurationTime));
        }
    }

    public void EventGrabMoveEnd()
    {

    }

    /// <summary>
    /// Return version of the grab move. It uses the two back-move markers and broadcasts one
    /// message per target.
    /// </summary>
    public void EventGrabMoveBackStart()
    {
        float effectDurationTime = GetEventTime(_AndroidCreature.ReadySkill, "EventGrabMoveBackEnd");
        effectDurationTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventGrabMoveBackStart");

        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new GrabWeaponMoveThrowBack(creature, _AndroidCreature, effectDurationTime));
        }
    }

    /// <summary>
    /// Tells each grabbed target that the skill animation has ended, just as EventSkillEnd does.
    /// </summary>
    public void EventGrabMoveBackEnd()
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
        {
            EventSystem.Handler.Broadcast(new AnimSkillEnded(creature));
        }
    }

    /// <summary>
    /// Fires a laser-type projectile from _fire_1. The duration computed here is not passed on, so
    /// PlayBullet runs with its default laser time of 0. The attack type passed here may be
    /// replaced by the skill table inside PlayBullet.
    /// </summary>
    public void EventLineStartTime( string effectName)
    {
        float effectDurationTime = GetEventTime(_AndroidCreature.ReadySkill, "EventLineEnd");
        effectDurationTime -= GetEventTime(_AndroidCreature.ReadySkill, "EventLineStart");

        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, true, Multi_Attack_Type.MULTIPLE, true);
    }

    public void EventLineEndTime()
    {

    }

    /// <summary>
    /// Asks the projectile manager to destroy the active laser after the given time.
    /// </summary>
    public void EventLineDestory(float time)
    {
        MonoSingleton<BattleManager>.Instance.ProjecTileManager.RazerDestory(time);
    }

    /// <summary>
    /// In test battles, builds a single placeholder apply-buff record from this creature to the
    /// test target. Otherwise it takes the buff records the battle manager reports as coming from
    /// this creature. Each record is broadcast together with the prefab name so that its buff
    /// effect is shown.
    /// </summary>
    public void EventSpawnSFXEffect( string prefabName )
    {
        if( MonoSingleton<BattleManager>.Instance.TestBattle == true )
        {
            List<Enemy> enemies = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Enemy>().ToList();

            List<S2C_APPLY_BUFF> buffs = new List<S2C_APPLY_BUFF>();
            S2C_APPLY_BUFF temp = new S2C_APPLY_BUFF();
            temp.FromAid = _AndroidCreature.GetAid();
            temp.BuffID = 100;
            temp.Aid = MonoSingleton<BattleManager>.Instance.testTarget.GetAid();
            buffs.Add( temp );
            foreach (S2C_APPLY_BUFF buff in buffs)
            {
                EventSystem.Handler.Broadcast(new AddBuffEffectFx( buff, prefabName ));
            }
        }
        else
        {
            List<S2C_APPLY_BUFF> buffs = MonoSingleton<BattleManager>.Instance.AnimatorSpwanBuffectFromMe(_AndroidCreature.GetAid());
            foreach (S2C_APPLY_BUFF buff in buffs)
            {
                EventSystem.Handler.Broadcast(new AddBuffEffectFx(buff, prefabName ));
            }
        }
    }

    /// <summary>
    /// Works exactly like EventSpawnSFXEffect, including the test-battle branch.
    /// </summary>
    public void EventSpawnSummonSFXEffect(string prefabName)
    {
        if (MonoSingleton<BattleManager>.Instance.TestBattle == true)
        {
            List<Enemy> enemies = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Enemy>().ToList();

            List<S2C_APPLY_BUFF> buffs = new List<S2C_APPLY_BUFF>();
            S2C_APPLY_BUFF temp = new S2C_APPLY_BUFF();
            temp.FromAid = _AndroidCreature.GetAid();
            temp.BuffID = 100;
            temp.Aid = MonoSingleton<BattleManager>.Instance.testTarget.GetAid();
            buffs.Add(temp);
            foreach (S2C_APPLY_BUFF buff in buffs)
            {
                EventSystem.Handler.Broadcast(new AddBuffEffectFx(buff, prefabName));
            }
        }
        else
        {
            List<S2C_APPLY_BUFF> buffs = MonoSingleton<BattleManager>.Instance.AnimatorSpwanBuffectFromMe(_AndroidCreature.GetAid());
            foreach (S2C_APPLY_BUFF buff in buffs)
            {
                EventSystem.Handler.Broadcast(new AddBuffEffectFx(buff, prefabName));
            }
        }
    }

    public void EventCutin()
    {
        _AndroidCreature.OnBattleCutinAnimEvent();
    }

    /// <summary>
    /// Plays the named effect on each enemy target at a random special position, with no damage and
    /// a duration of 0. The integer Random.Range excludes its upper bound, so the position index is
    /// 4, 5 or 6.
    /// </summary>
    public void EventBuffeffect(string hitEffectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        float effectDurationTime = 0f;

        if (_AndroidCreature.MultiTargetEnemy != null)
        {
            foreach (Creature creature in _AndroidCreature.MultiTargetEnemy)
            {
                eCreatureSpecialPositionType hitSelect = (eCreatureSpecialPositionType)UnityEngine.Random.Range(4, 7);
                MonoSingleton<BattleManager>.Instance.PlayHitEffect_SkillAttack(_AndroidCreature, creature, hitSelect, hitEffectName, 1f, effectDurationTime);
            }
        }
    }

    /// <summary>
    /// Spawns projectiles toward the targets. When the ready skill has a table entry, its attack
    /// type replaces the attackType argument. MULTIPLE may first rebuild MultiTarget from the
    /// skill's grid pattern. PIERCING sends a single projectile through several targets. EXPLOSION
    /// sends one projectile aimed at the center grid.
    /// </summary>
    void PlayBullet(string effectName, eCreatureSpecialPositionType posType, bool isDamage, Multi_Attack_Type attackType = Multi_Attack_Type.MULTIPLE, bool razer = false, float razerTime = 0f)
    {
        if (_AndroidCreature.ReadySkillTable != null)
        {
            attackType = (Multi_Attack_Type)_AndroidCreature.ReadySkillTable.MultiAttackType;
        }

        if (attackType == Multi_Attack_Type.MULTIPLE)
        {
            // A center grid of -1 means there is no center cell, and the existing MultiTarget is
            // kept.
            if (_AndroidCreature.CenterTargetGrid != -1)
            {
                List<LineData> list = new List<LineData>();

                Table_Skill _skill = _AndroidCreature.ReadySkillTable;

                // Starts from the level-1 skill row. For a character, it switches to the matching
                // row in the character's own skill level list; if several rows match, the last one
                // wins.
                Table_SkillLevel _skilllv = SingleTon<DataManager>.Instance.GetTableSkillLevel(_skill.Key, 1);
                if (_AndroidCreature.CreatureType == eCreatureType.CHARACTER)
                {
                    Character _characher = _AndroidCreature as Character;
                    if (_characher != null)
                    {
                        List<Table_SkillLevel> _tableSkillLevels = _characher.TableSkillLevel;
                        for (int i = 0; i < _tableSkillLevels.Count; i++)
                        {
                            Table_SkillLevel skilllv = _tableSkillLevels[i];
                            if (skilllv.SkillIndex.Equals(_skill.Key))
                            {
                                _skilllv = skilllv;
                            }
                        }
                    }
                }

                // The skill level's grid index selects the area pattern, given as a list of
                // 1-based cell positions.
                Table_Grid _grid = SingleTon<DataManager>.Instance.GetTableGrid(_skilllv.GridIndex);
                List<Common.TargetGridData> data = SingleTon<DataManager>.Instance.GetTargetGridData(_grid);

                LineData centerlineData = null;
                // Monsters aim at the character side of the map and everyone else aims at the
                // monster side, both for the center cell and for the area cells.
                if (_AndroidCreature.CreatureType == eCreatureType.MONSTER)
                {
                    centerlineData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_AndroidCreature.CenterTargetGrid);
                }
                else
                {
                    centerlineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_AndroidCreature.CenterTargetGrid);
                }

                foreach (Common.TargetGridData d in data)
                {
                    // Only target type 4 adds area cells. For any other type the list stays empty,
                    // so MultiTarget becomes empty.
                    if (_skill.TargetType == 4)
                    {
                        // Moves the pattern so that its standard point lands on the center cell of
                        // a 3x3 grid, with rows 1-3 and cells 0-2. Example: standard point 4 is
                        // row 2, cell 1. With the center at row 1, cell 0, the shift is (-1, -1).
                        // Pattern position 9 (row 3, cell 2) then maps to row 2, cell 1, which is
                        // grid index 4. Cells shifted off the grid are dropped.
                        int standPoint_row = (_grid.StandardPoint / 3) + 1;
                        int standPoint_cell = (_grid.StandardPoint % 3);
                        int relative_row = centerlineData.Row() - standPoint_row;
                        int relative_cell = centerlineData.Cell() - standPoint_cell;

                        int point_row = (d.pos - 1) / 3 + 1;
                        int point_cell = (d.pos - 1) % 3;
                        int row = point_row + relative_row;
                        int cell = point_cell + relative_cell;
                        if (cell >= 0 && cell <= 2 && row >= 1 && row <= 3)
                        {
                            int _grid_index = ((row - 1) * 3) + (cell % 3);
                            if (_AndroidCreature.CreatureType == eCreatureType.MONSTER)
                            {
                                LineData line = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_grid_index);
                                if (line)
                                {
                                    if (line.LineCreature != this)
                                    {
                                        list.Add(line);
                                    }
                                }
                            }
                            else
                            {
                                LineData line = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_grid_index);
                                if (line)
                                {
                                    if (line.LineCreature != this)
                                    {
                                        list.Add(line);
                                    }
                                }
                            }
                        }
                    }
                }

                // Overwrites the creature's multi-target list with the cells that were just
                // computed.
                _AndroidCreature.MultiTarget = list;
            }

            // 멀티 타겟이 있을 경우 타겟하나당 1개씩 불릿을 생성시키고
            // 멀티 타겟이 있을 경우 단일 타겟에게도 1개의 불릿을 생성시킨다. 
            if (_AndroidCreature.MultiTarget.Count > 0)
            {
                // Fires one bullet (or laser) at the line of each enemy creature, with 10 as the
                // fixed numeric argument.
                if (_AndroidCreature.MultiTargetEnemy != null)
                {
                    foreach (Creature ac in _AndroidCreature.MultiTargetEnemy)
                    {
                        if (razer)
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, ac.LineData, null, 10, effectName, posType, razerTime);
                        }
                        else
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectile(_AndroidCreature, ac.LineData, null, 10, effectName, posType, isDamage);
                        }
                    }
                }

                // Also fires at area cells that hold no creature, so empty cells in the pattern
                // still get a bullet. Cells with a creature are skipped here.
                foreach (LineData line in _AndroidCreature.MultiTarget)
                {
                    if (line.LineCreature == null)
                    {
                        if (razer)
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, line, null, 10, effectName, posType, razerTime);
                        }
                        else
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectile(_AndroidCreature, line, null, 10, effectName, posType, isDamage);
                        }
                    }
                }
            }
            else
            {
                // With no area cells, each enemy creature is aimed at directly, without going
                // through its line.
                if (_AndroidCreature.MultiTargetEnemy != null)
                {
                    foreach (Creature ac in _AndroidCreature.MultiTargetEnemy)
                    {
                        if (razer)
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, null, ac, 10, effectName, posType, razerTime);
                        }
                        else
                        {
                            MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectile(_AndroidCreature, null, ac, 10, effectName, posType, isDamage);
                        }
                    }
                }
            }
        }
        else if (attackType == Multi_Attack_Type.PIERCING)
        {
            // When there are area cells, one piercing projectile passes through them all.
            // Otherwise it passes through the enemy list. A laser aims only at the last enemy in
            // that list.
            if (_AndroidCreature.MultiTarget != null && _AndroidCreature.MultiTarget.Count > 0)
            {
                MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectilePiercing(_AndroidCreature, _AndroidCreature.MultiTarget, null, 10, effectName, posType, isDamage);
            }
            else
            {
                if (_AndroidCreature.MultiTargetEnemy != null)
                {
                    if (razer)
                    {
                        MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, null, _AndroidCreature.MultiTargetEnemy.Last(), 10, effectName, posType, razerTime);
                    }
                    else
                    {
                        MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectilePiercing(_AndroidCreature, null, _AndroidCreature.MultiTargetEnemy, 10, effectName, posType, isDamage);
                    }
                }
            }
        }
        else if (attackType == Multi_Attack_Type.EXPLOSION)
        {
            if (_AndroidCreature.MultiTargetEnemy != null)
            {
                List<LineData> list = new List<LineData>();

                // For a laser with a center cell, it fires only when the first enemy is a monster
                // and a monster line exists at the center. Without a center cell, it aims at the
                // last enemy.
                if (razer)
                {
					if (_AndroidCreature.CenterTargetGrid != -1)
					{
						if (_AndroidCreature.MultiTargetEnemy[0].CreatureType == eCreatureType.MONSTER)
						{
							LineData line = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_AndroidCreature.CenterTargetGrid);
							if (line != null)
							{
								MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, line, _AndroidCreature.MultiTargetEnemy.Last(), 10, effectName, posType, razerTime);
							}
						}
					}
					else
					{
						MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileRazer(_AndroidCreature, null, _AndroidCreature.MultiTargetEnemy.Last(), 10, effectName, posType, razerTime);
					}
                }
                else
                {
					// A non-laser explosion fires when there is a center cell or a non-null first
					// enemy. It receives the center index and the whole enemy list.
					if (_AndroidCreature.CenterTargetGrid != -1 || (_AndroidCreature.MultiTargetEnemy.Count > 0 && _AndroidCreature.MultiTargetEnemy[0] != null))
					{
						MonoSingleton<BattleManager>.Instance.ProjecTileManager.ThrowProjectileExplosion(_AndroidCreature, _AndroidCreature.CenterTargetGrid, _AndroidCreature.MultiTargetEnemy, 10, effectName, posType, isDamage);
					}
                }
            }
        }
    }

    /// <summary>
    /// Fires first and then waits, so for count 3 the shots happen at 0, 1x and 2x _firetTime, and
    /// the coroutine ends one more wait later. A count of 0 or less fires nothing.
    /// </summary>
    IEnumerator coFireCount(int count)
    {
        int fireCount = count;

        while (fireCount > 0)
        {
            PlayBullet(_fireEffectName, eCreatureSpecialPositionType._fire_1, true);

            fireCount--;
            yield return new WaitForSeconds(_firetTime);
        }
    }

    /// <summary>
    /// Looks up the buff effect row by the packet's table key string. If a SelfEffect group has the
    /// same index, its objects are shown and the packet's buff id is stored so the matching remove
    /// packet can find the group.
    /// </summary>
    void HandlerPacketApplyBuff(IPacketHandler obj)
    {
        S2C_APPLY_BUFF packet = obj as S2C_APPLY_BUFF;

        Table_BuffEffect buffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(packet.BuffTableKeyString);

        if (buffect != null)
        {
            SelfEffect selfEffect = _ListselfEffect.Find(p => p.index.Equals(buffect.Key) == true);

            if (selfEffect != null)
            {
                foreach (GameObject g in selfEffect.ListSelfEffect)
                {
                    g.SetActive(true);
                }
                selfEffect.buffId = packet.BuffID;
            }
        }
    }

    /// <summary>
    /// If the removed buff was cast by this creature on itself, the general self effects are hidden
    /// first. Then the group bound to the removed buff id is hidden and its buffId is set back to
    /// 0.
    /// </summary>
    void HandlerPacketRemoveBuff(IPacketHandler obj)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        S2C_REMOVE_BUFF res = obj as S2C_REMOVE_BUFF;

        if (res.FromAid == _AndroidCreature.GetAid() && res.FromAid == res.Aid)
        {
            HideSelfEffect();
        }

        SelfEffect selfEffect = _ListselfEffect.Find(p => p.buffId == res.BuffID);
        if (selfEffect != null)
        {
            foreach (GameObject g in selfEffect.ListSelfEffect)
            {
                g.SetActive(false);
            }
            selfEffect.buffId = 0;
        }
    }
    /// <summary>
    /// Checks the eight required clips in a fixed order and returns the short name of the first one
    /// that is missing, or an empty string when all are assigned.
    /// </summary>
    public string AnimEssentialCheck()
    {
        if (_clipIdle1 == null) return "idle1";
        if (_clipMove == null) return "move";
        if (_clipDie == null) return "die";
        if (_clipSkill1 == null) return "skill1";
        if (_clipSkill2 == null) return "skill2";
        if (_clipHit1 == null) return "hit1";
        if (_clipfrontStep == null) return "frontStep";
        if (_clipbackStep == null) return "backStep";
        return string.Empty;
    }

    /// <summary>
    /// Returns the serialized field directly, without going through _clips or the rule for the wait
    /// clip.
    /// </summary>
    public AnimationClip GetSkillAnimClip1()
    {
        return _clipSkill1;
    }

    public AnimationClip GetSkillAnimClip2()
    {
        return _clipSkill2;
    }

    /// <summary>
    /// Returns every assigned clip that the animator's runtime controller does not contain. The
    /// skill2 in, loop and out clips are not checked.
    /// </summary>
    public List<AnimationClip> AnimControlCheckInEditor()
    {
        if (_animator == null)
            _animator = GetComponent<Animator>();

        List<AnimationClip> invalidAnimList = new List<AnimationClip>();
        RuntimeAnimatorController rac = _animator.runtimeAnimatorController;
        if (_clipIdle1 != null && rac.animationClips.Where(p => p == _clipIdle1).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipIdle1);
        }

        if (_clipIdle2 != null && rac.animationClips.Where(p => p == _clipIdle2).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipIdle2);
        }

        if (_clipMove != null && rac.animationClips.Where(p => p == _clipMove).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipMove);
        }

        if (_clipVictory != null && rac.animationClips.Where(p => p == _clipVictory).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipVictory);
        }

        if (_clipVictory_Loop != null && rac.animationClips.Where(p => p == _clipVictory_Loop).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipVictory_Loop);
        }

        if (_clipDie != null && rac.animationClips.Where(p => p == _clipDie).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipDie);
        }

        if (_clipSkill1 != null && rac.animationClips.Where(p => p == _clipSkill1).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipSkill1);
        }

        if (_clipSkill2 != null && rac.animationClips.Where(p => p == _clipSkill2).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipSkill2);
        }

        if (_clipMissSkill1 != null && rac.animationClips.Where(p => p == _clipMissSkill1).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipMissSkill1);
        }

        if (_clipMissSkill2 != null && rac.animationClips.Where(p => p == _clipMissSkill2).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipMissSkill2);
        }

        if (_clipSkill1_nodelay != null && rac.animationClips.Where(p => p == _clipSkill1_nodelay).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipSkill1_nodelay);
        }

        if (_clipSkill2_nodelay != null && rac.animationClips.Where(p => p == _clipSkill2_nodelay).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipSkill2_nodelay);
        }

        if (_clipHit1 != null && rac.animationClips.Where(p => p == _clipHit1).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipHit1);
        }

        if (_clipHit2 != null && rac.animationClips.Where(p => p == _clipHit2).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipHit2);
        }

        if (_clipfrontStep != null && rac.animationClips.Where(p => p == _clipfrontStep).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipfrontStep);
        }

        if (_clipbackStep != null && rac.animationClips.Where(p => p == _clipbackStep).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipbackStep);
        }

        if (_clipGrabbed != null && rac.animationClips.Where(p => p == _clipGrabbed).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipGrabbed);
        }

        if (_clipWait != null && rac.animationClips.Where(p => p == _clipWait).ToList().Count == 0)
        {
            invalidAnimList.Add(_clipWait);
        }

        return invalidAnimList;
    }

    /// <summary>
    /// True when an assigned miss-skill clip is missing from the runtime controller.
    /// </summary>
    public bool IsMissSkillcheck()
    {
        if (_animator == null)
            _animator = GetComponent<Animator>();

        RuntimeAnimatorController rac = _animator.runtimeAnimatorController;
        if (_clipMissSkill1 != null && rac.animationClips.Where(p => p == _clipMissSkill1).ToList().Count == 0)
        {
            return true;
        }

        if (_clipMissSkill2 != null && rac.animationClips.Where(p => p == _clipMissSkill2).ToList().Count == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Resolves the type straight from the serialized fields. It bypasses _clips and the rule for
    /// the wait clip, so it works before Awake. It returns null for NONE and for any type without a
    /// case.
    /// </summary>
    public AnimationClip GetClipInEditor(eAndroidAnimationType animType)
    {
        AnimationClip clip = null;
        switch (animType) 
        {
            case eAndroidAnimationType.idle01:
                clip = _clipIdle1;
                break;
            case eAndroidAnimationType.idle02:
                clip = _clipIdle2;
                break;
            case eAndroidAnimationType.move:
                clip = _clipMove;
                break;
            case eAndroidAnimationType.skill1:
                clip = _clipSkill1;
                break;
            case eAndroidAnimationType.skill2:
                clip = _clipSkill2;
                break;
            case eAndroidAnimationType.missskill1:
                clip = _clipMissSkill1;
                break;
            case eAndroidAnimationType.missskill2:
                clip = _clipMissSkill2;
                break;
            case eAndroidAnimationType.skill1_nodelay:
                clip = _clipSkill1_nodelay;
                break;
            case eAndroidAnimationType.skill2_nodelay:
                clip = _clipSkill2_nodelay;
                break;
            case eAndroidAnimationType.skill2_in:
                clip = _clipSkill2_In;
                break;
            case eAndroidAnimationType.skill2_loop:
                clip = _clipSkill2_Loop;
                break;
            case eAndroidAnimationType.skill2_out:
                clip = _clipSkill2_Out;
                break;
            case eAndroidAnimationType.victory:
                clip = _clipVictory;
                break;
            case eAndroidAnimationType.victory_idle:
                clip = _clipVictory_Loop;
                break;
            case eAndroidAnimationType.hit01:
                clip = _clipHit1;
                break;
            case eAndroidAnimationType.hit02:
                clip = _clipHit2;
                break;
            case eAndroidAnimationType.backstep:
                clip = _clipbackStep;
                break;
            case eAndroidAnimationType.frontstep:
                clip = _clipfrontStep;
                break;
            case eAndroidAnimationType.die:
                clip = _clipDie;
                break;
            case eAndroidAnimationType.grabbed:
                clip = _clipGrabbed;
                break;
            case eAndroidAnimationType.wait:
                clip = _clipWait;
                break;
        }

        if (_animator == null)
            _animator = GetComponent<Animator>();

        RuntimeAnimatorController rac = _animator.runtimeAnimatorController;
        return clip;
    }

    /// <summary>
    /// Pools the projectile named by _fireEffectName and the hit effect named by its Projectile,
    /// three of each. Nothing happens when no fire effect name is set.
    /// </summary>
    public void PreLoadBulletHit()
    {
        if (string.IsNullOrEmpty(_fireEffectName) == false)
        {
            Transform tr = MonoSingleton<ObjectPools>.Instance.PreLoadBulletEffectEx(_fireEffectName, 3);
            if (tr != null)
            {
                Projectile p = tr.GetComponent<Projectile>();
                if (p != null && string.IsNullOrEmpty(p.HitEffectName) == false)
                {
                    MonoSingleton<ObjectPools>.Instance.PreLoadFxEffectEx(p.HitEffectName, 3);
                }
            }
        }
    }
}
