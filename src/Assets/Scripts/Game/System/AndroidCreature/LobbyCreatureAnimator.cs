/*
 * Drives a creature's Animator by firing triggers named after animation types, and keeps per-type
 * clip and name lookups that Awake builds. It also receives animation events that launch
 * projectiles at the creature's targets through the battle manager's projectile manager, toggle
 * attached self effects and broadcast skill-end messages. SetCreature must be called before these
 * events act; each event returns early while no creature is set. The same name string serves as
 * the trigger name and, prefixed with "Base Layer.", as the state path used to query what is
 * playing.
 */
using UnityEngine;
using GlobalDefines;
using LO_ClientNetwork;
using System.Collections.Generic;
using EventSystem;
using Msg = EventSystem.Msg;
using System.Linq;
using System.Collections;

public partial class LobbyCreatureAnimator : MonoBehaviour
{
    private Animator _animator;
    /// <summary>
    /// Clips are assigned in the inspector; any may be left empty, and the lookup and check methods
    /// treat an empty slot as absent.
    /// </summary>
    [SerializeField] private AnimationClip _clipIdle1;
    [SerializeField] private AnimationClip _clipIdle2;
    [SerializeField] private AnimationClip _clipMove;
    [SerializeField] private AnimationClip _clipVictory;
    [SerializeField] private AnimationClip _clipVictory_Loop;
    [SerializeField] private AnimationClip _clipDie;
    [SerializeField] private AnimationClip _clipSkill1;
    [SerializeField] private AnimationClip _clipSkill2;
    [SerializeField] private AnimationClip _clipSkill2_In;
    [SerializeField] private AnimationClip _clipSkill2_Loop;
    [SerializeField] private AnimationClip _clipSkill2_Out;
    [SerializeField] private AnimationClip _clipHit1;
    [SerializeField] private AnimationClip _clipHit2;
    [SerializeField] private AnimationClip _clipfrontStep;
    [SerializeField] private AnimationClip _clipbackStep;
    [SerializeField] private AnimationClip _clipGrabbed;

    /// <summary>
    /// Used only by the timed burst started from EventThrowProjectileFire: one effect name for
    /// every shot and the delay in seconds between shots.
    /// </summary>
    [SerializeField]
    private string _fireEffectName;
    [SerializeField]
    private float _firetTime;

    private Creature _AndroidCreature;

    /// <summary>
    /// _animNameList holds one trigger/state name per animation type. _clips holds only the clips
    /// that were actually assigned, so GetClip returns null for the rest.
    /// </summary>
    private Dictionary<eAndroidAnimationType, string> _animNameList = new Dictionary<eAndroidAnimationType, string>();
    private Dictionary<eAndroidAnimationType, AnimationClip> _clips = new Dictionary<eAndroidAnimationType, AnimationClip>();

    [SerializeField]
    private List<GameObject> _selfEffect = new List<GameObject>();

    /// <summary>
    /// Collected from the parent's whole hierarchy, including inactive objects, so Awake needs this
    /// object to have a parent.
    /// </summary>
    private List<FxParam> _listFxParam = new List<FxParam>();

    /// <summary>
    /// The lookups are filled with Dictionary.Add, which throws on a duplicate key. They must
    /// therefore be built only once, here.
    /// </summary>
    void Awake()
    {
        _animator = GetComponent<Animator>();

        InitAnimNameList();
        InitAnimClips();

        _listFxParam = transform.parent.GetComponentsInChildren<FxParam>(true).ToList();
    }

    public void SetCreature(Creature AndroidCreature)
    {
        _AndroidCreature = AndroidCreature;
    }

    void OnDestroy()
    {
    }


    #region 클립 초기화
    /// <summary>
    /// Adds an entry only for clips assigned in the inspector.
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
            _clips.Add(eAndroidAnimationType.die, _clipDie);
        }

        if (_clipSkill1)
        {
            _clips.Add(eAndroidAnimationType.skill1, _clipSkill1);
        }

        if (_clipSkill2)
        {
            _clips.Add(eAndroidAnimationType.skill2, _clipSkill2);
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
    }
    #endregion

    #region 애니메이션 이름 초기화
    /// <summary>
    /// Each name must exist in the controller both as a trigger parameter and as a state on the
    /// layer named "Base Layer". Note the victory_idle and skill2_loop entries, which do not follow
    /// the type names.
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
        _animNameList.Add(eAndroidAnimationType.skill2, "anim_skill2");
        _animNameList.Add(eAndroidAnimationType.skill2_in, "anim_skill2_in");
        _animNameList.Add(eAndroidAnimationType.skill2_loop, "anim_skill2_idle");
        _animNameList.Add(eAndroidAnimationType.skill2_out, "anim_skill2_out");
        _animNameList.Add(eAndroidAnimationType.hit01, "anim_hit1");
        _animNameList.Add(eAndroidAnimationType.hit02, "anim_hit2");
        _animNameList.Add(eAndroidAnimationType.frontstep, "anim_fowardstep");
        _animNameList.Add(eAndroidAnimationType.backstep, "anim_backstep");
        _animNameList.Add(eAndroidAnimationType.grabbed, "anim_grabbed");
    }

    /// <summary>
    /// Returns an empty string for types that have no entry, such as NONE.
    /// </summary>
    string GetAnimName(eAndroidAnimationType aniType)
    {
        if (!_animNameList.ContainsKey(aniType))
        {
            return string.Empty;
        }

        return _animNameList[aniType];
    }
    #endregion

    #region 클립 접근 메서드
    public AnimationClip GetClip(eAndroidAnimationType aniType)
    {
        if (!_clips.ContainsKey(aniType))
        {
            return null;
        }

        return _clips[aniType];
    }

    /// <summary>
    /// Tests enum values in declaration order and returns the first one whose state is current on
    /// layer 0. It returns NONE when no named state matches, for example while a state outside this
    /// list plays.
    /// </summary>
    public eAndroidAnimationType GetCurrentAnimType()
    {
        foreach (eAndroidAnimationType animType in System.Enum.GetValues(typeof(eAndroidAnimationType)))
        {
            if (IsCurrentPlay(animType))
            {
                return animType;
            }
        }

        return eAndroidAnimationType.NONE;
    }

    /// <summary>
    /// Returns 0 when no clip was assigned for that type.
    /// </summary>
    public float GetAnimLength(eAndroidAnimationType aniType)
    {
        var clip = GetClip(aniType);
        if (clip != null)
        {
            return clip.length;
        }

        return 0f;
    }

    public float GetCurAnimLength()
    {
        return _animator.GetCurrentAnimatorStateInfo(0).length;
    }

    /// <summary>
    /// normalizedTime keeps counting past 1 on looping states, so the result is total elapsed time.
    /// For example, 1.5 on a 2-second state gives 3 seconds.
    /// </summary>
    public double GetCurAnimCurrentTime()
    {
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime * GetCurAnimLength();
    }

    private bool EndAnimationDone()
    {
        // Treats 99% progress as finished. On a 2-second state this becomes true after 1.98
        // seconds.
        return _animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.99f;
    }
    #endregion

    #region 애니메이션 컨트롤 제어
    /// <summary>
    /// Compares the full-path hash of "Base Layer.&lt;name&gt;" with layer 0's current state.
    /// During a transition the current state is still the source, and IsNextPlay reports the
    /// destination.
    /// </summary>
    public bool IsCurrentPlay(eAndroidAnimationType aniType)
    {        
        var param = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
        if (_animator.GetCurrentAnimatorStateInfo(0).fullPathHash == param)
        {
            return true;
        }
        var test = _animator.GetCurrentAnimatorClipInfo(0);

        return false;
    }

    public bool IsNextPlay(eAndroidAnimationType aniType)
    {
        var param = Animator.StringToHash(string.Format("Base Layer.{0}", GetAnimName(aniType)));
        if(_animator.GetNextAnimatorStateInfo(0).fullPathHash == param)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Clears every parameter by name so that a trigger set earlier but not yet consumed cannot
    /// start a transition after the new one.
    /// </summary>
    void ResetTriggers()
    {
        var paramList = _animator.parameters;

        foreach (var param in paramList)
        {
            _animator.ResetTrigger(param.name);
        }
    }

    /// <summary>
    /// By default, pending triggers are cleared before the new trigger is set. Pass reset false to
    /// let triggers stack.
    /// </summary>
    void SetTrigger(string trigger_name, bool reset = true)
    {
        if (reset)
        {
            ResetTriggers();
        }
        _animator.SetTrigger(trigger_name);
    }

    /// <summary>
    /// Always fires the victory trigger.
    /// </summary>
    public void PlayRandomInLobby()
    {
        PlayAnimation(eAndroidAnimationType.victory);
    }

    public void PlayAnimation(eAndroidAnimationType aniType, bool reset = true)
    {
        SetTrigger(GetAnimName(aniType), reset);
    }

    public void PlayAnimationLobby(eAndroidAnimationType aniType)
    {
        SetTrigger(GetAnimName(aniType));
    }

    public void StopAnimation()
    {
        _animator.StopPlayback();
    }

    /// <summary>
    /// Scales playback of every layer: 1 is normal, 0.5 is half speed and 0 freezes the pose.
    /// </summary>
    public void SetAnimSpeed(float speed)
    {
        _animator.speed = speed;
    }

    public void EventSelfEffect()
    {
        foreach (var obj in _selfEffect)
        {
            obj.SetActive(true);
        }
    }

    /// <summary>
    /// Skips entries that are null, for example objects destroyed since they were assigned.
    /// </summary>
    public void HideSelfEffect()
    {
        foreach (var obj in _selfEffect)
        {
            if (obj != null)
            {
                obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Broadcasts one AnimSkillEnded message per creature in the creature's enemy target list.
    /// </summary>
    public void EventSkillEnd()
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        foreach (var target in _AndroidCreature.MultiTargetEnemy)
        {
            Handler.Broadcast(new Msg.AnimSkillEnded(target));
        }
    }

    /// <summary>
    /// Starts a burst of count shots of the serialized effect from fire point 1. A count of zero or
    /// less fires nothing.
    /// </summary>
    public void EventThrowProjectileFire(int count)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        StartCoroutine(coFireCount(count));
    }

    /// <summary>
    /// The numbered fire events differ only in fire point: they launch the given effect from
    /// _fire_1 through _fire_4 with damage. The NoDamage variant passes false instead.
    /// </summary>
    public void EventThrowProjectileFire1(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, true);
    }

    public void EventThrowProjectileNoDamageFire1(string effectName)
    {
        if (_AndroidCreature == null)
        {
            return;
        }

        PlayBullet(effectName, eCreatureSpecialPositionType._fire_1, false);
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

    public void EventHitEffectEndTime()
    {
    }

    /// <summary>
    /// Every caller here uses the default MULTIPLE mode. That mode throws one projectile per target
    /// grid and one per enemy creature. PIERCING makes a single call with the grid list, or with
    /// the enemy list when there are no grids. EXPLOSION makes one call centred on CenterTargetGrid
    /// carrying all enemies. The value 10 is passed unchanged in every call.
    /// </summary>
    void PlayBullet(string effectName, eCreatureSpecialPositionType posType, bool isDamage, Multi_Attack_Type attackType = Multi_Attack_Type.MULTIPLE)
    {
        if (attackType == Multi_Attack_Type.MULTIPLE)
        {
            foreach (var grid in _AndroidCreature.MultiTarget)
            {
                BattleManager.Instance.ProjecTileManager.ThrowProjectile(_AndroidCreature, grid, null, 10, effectName, posType, isDamage);
            }

            if (_AndroidCreature.MultiTargetEnemy != null)
            {
                foreach (var creature in _AndroidCreature.MultiTargetEnemy)
                {
                    BattleManager.Instance.ProjecTileManager.ThrowProjectile(_AndroidCreature, null, creature, 10, effectName, posType, isDamage);
                }
            }
        }
        else if (attackType == Multi_Attack_Type.PIERCING)
        {
            if (_AndroidCreature.MultiTarget != null && _AndroidCreature.MultiTarget.Count > 0)
            {
                BattleManager.Instance.ProjecTileManager.ThrowProjectilePiercing(_AndroidCreature, _AndroidCreature.MultiTarget, null, 10, effectName, posType, isDamage);
            }
            else if (_AndroidCreature.MultiTargetEnemy != null)
            {
                BattleManager.Instance.ProjecTileManager.ThrowProjectilePiercing(_AndroidCreature, null, _AndroidCreature.MultiTargetEnemy, 10, effectName, posType, isDamage);
            }
        }
        else if (attackType == Multi_Attack_Type.EXPLOSION)
        {
            if (_AndroidCreature.MultiTargetEnemy != null)
            {
                BattleManager.Instance.ProjecTileManager.ThrowProjectileExplosion(_AndroidCreature, _AndroidCreature.CenterTargetGrid, _AndroidCreature.MultiTargetEnemy, 10, effectName, posType, isDamage);
            }
        }
    }

    /// <summary>
    /// Fires, then waits _firetTime, until count shots are done. With count 3 and 0.2 seconds,
    /// shots land at 0, 0.2 and 0.4, and the coroutine ends at 0.6.
    /// </summary>
    IEnumerator coFireCount(int count)
    {
        int fireCount = count;

        while (fireCount > 0)
        {
            PlayBullet(_fireEffectName, eCreatureSpecialPositionType._fire_1, true);

            fireCount -= 1;
            yield return new WaitForSeconds(_firetTime);
        }
    }

    /// <summary>
    /// Hides self effects only when this creature both removed the buff and was its target, meaning
    /// FromAid equals Aid and also equals the creature's own aid.
    /// </summary>
    void HandlerPacketRemoveBuff(IPacketHandler obj)
    {
        var packet = obj as S2C_REMOVE_BUFF;
        if (packet.FromAid == _AndroidCreature.GetAid() && packet.FromAid == packet.Aid)
        {
            HideSelfEffect();
        }
    }
    #endregion
}
