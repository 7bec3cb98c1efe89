/*
 * Receives animation events from an effect clip and turns them into battle actions for its owner
 * creature. Awake finds the Animator and its first clip and makes sure an EventEnd event sits at
 * the clip's end. If no EventEvadeCheck exists, Awake inserts one a second before the earliest hit
 * event, and it caches the FxParam components under the parent. SetOwner selects either one target
 * or, when the target is null, the owner's MultiTargetEnemy list. Hit events send AttackHited to
 * BattleManager for that selection, and EventEvadeCheck calls MissCheckAfterMotion on the same
 * selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GlobalDefines;

public class FxAnimator : MonoBehaviour
{
    [SerializeField] private Animator _animator;
    Creature _ownerCreature;
    Creature _targetCreautre;
    /// <summary>
    /// When left empty, this defaults to the first clip in the controller, and only that clip
    /// receives the added events.
    /// </summary>
    [SerializeField] private AnimationClip _animClip;
    private eCreatureSpecialPositionType _hitPos;

    public eCreatureSpecialPositionType HitPos
    {
        get { return _hitPos; }
        set { _hitPos = value; }
    }

    /// <summary>
    /// FxParams from the parent's hierarchy, including inactive ones; EventHitFxParamString looks
    /// them up by GameObject name.
    /// </summary>
    private List<FxParam> _listFxParam = new List<FxParam>();
    
    // Use this for initialization
    void Awake()
    {
        if(_animator == null)
        {
            _animator = GetComponent<Animator>();
        }

        if(_animClip == null && _animator != null)
        {
            var clips = _animator.runtimeAnimatorController.animationClips;
            if( clips.Length > 0 )
            {
                _animClip = clips[0];
            }
        }

        if(_animClip != null )
        {
            var findEvent = false;
            for(int i = 0; i < _animClip.events.Length; ++i)
            {
                // EventEnd is added only when no event of that name exists yet, so it never
                // appears twice on the clip.
                if(string.Equals(_animClip.events[i].functionName, "EventEnd"))
                {
                    findEvent = true;
                    break;
                }
            }

            if(!findEvent)
            {
                var animEvent = new AnimationEvent();
                animEvent.functionName = "EventEnd";
                animEvent.time = _animClip.length;
                _animClip.AddEvent(animEvent);
            }
        }

        // inspector에 EventEvadeCheck이 있나?
        var evadeCount = GetEventCount("EventEvadeCheck");
        // 이벤트가 하나도 없다 - 자동으로 추가 해준다. 
        if(evadeCount == 0)
        {
            // A return of 0 means the event is missing, so an event that really sits at time 0 is
            // treated as missing too.
            var eventHitTime = GetEventTimeFirst("EventHit");
            var eventHitFxParamTime = GetEventTimeFirst("EventHitFxParam");
            var eventHitFxParamStringTime = GetEventTimeFirst("EventHitFxParamString");

            if (eventHitTime != 0f || eventHitFxParamTime != 0f || eventHitFxParamStringTime != 0f)
            {
                // Missing events become 1000 so they never win the Min; for example, EventHit at
                // 1.5 with the other two missing gives an evade check at 0.5, and a hit at 0.8
                // clamps it to 0.
                if (eventHitTime == 0)
                    eventHitTime = 1000f;
                if (eventHitFxParamTime == 0)
                    eventHitFxParamTime = 1000f;
                if (eventHitFxParamStringTime == 0)
                    eventHitFxParamStringTime = 1000f;

                var minHit = Mathf.Min(eventHitTime, eventHitFxParamTime, eventHitFxParamStringTime);

                var animEvent = new AnimationEvent();
                animEvent.functionName = "EventEvadeCheck";
                animEvent.time = Mathf.Max(0, minHit -1 );
                // Reaching this point implies _animClip is set, because GetEventTimeFirst returns
                // 0 without a clip.
                _animClip.AddEvent(animEvent);
            }
        }

        // Without a parent the list stays empty, and EventHitFxParamString then never finds a
        // match.
        if (transform.parent != null)
            _listFxParam = transform.parent.GetComponentsInChildren<FxParam>(true).ToList();
    }

    void OnEnable()
    {
    }

    public void EventHit(string hitEffectName)
    {
        // Does nothing until SetOwner has set an owner; the hit uses a fixed scale of 1.0.
        if (_ownerCreature != null)
        {
            if (_targetCreautre == null)
            {
                foreach(var target in _ownerCreature.MultiTargetEnemy)
                {
                    MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(
                                new EventSystem.Msg.AttackHited(target, _ownerCreature, hitEffectName, 1.0f, 0.0f, _hitPos));
                }
            }
            else
            {
                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(
                            new EventSystem.Msg.AttackHited(_targetCreautre, _ownerCreature, hitEffectName, 1.0f, 0.0f, _hitPos));
            }


        }
    }

    public void EventCameraShake(AnimationEvent multiParam)
    {
        if(MonoSingleton<MapCameraControl>.GetInstance() != null)
        {
            // Each event call adds a new CameraShake component; stringParameter goes through
            // float.Parse, which throws FormatException on non-numeric text.
            var cameraShake = MonoSingleton<MapCameraControl>.Instance.GetMainCamera().gameObject.AddComponent<CameraShake>();
            cameraShake.Shake(multiParam.floatParameter, float.Parse(multiParam.stringParameter), 1.0f);

        }
    }

    public void EventHitFxParamString(string fxparam)
    {
        // Takes the first FxParam whose name matches; when there is no match, no hit is sent.
        var find = _listFxParam.Find(p => p.name == fxparam);

        if (_ownerCreature != null && find != null)
        {
            if (_targetCreautre == null)
            {
                foreach (var target in _ownerCreature.MultiTargetEnemy)
                {
                    MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(
                                new EventSystem.Msg.AttackHited(target, _ownerCreature, find.hitEffet, find.scale, 0.0f, _hitPos));
                }
            }
            else
            {
                MonoSingleton<BattleManager>.Instance.DamageCalcAttackHit(
                            new EventSystem.Msg.AttackHited(_targetCreautre, _ownerCreature, find.hitEffet, find.scale, 0.0f, _hitPos));
            }

        }
    }

    public void EventEvadeCheck()
    {
        // Uses the same target choice as the hit events; Awake places this event before the first
        // hit.
        if (_targetCreautre != null)
        {
            _targetCreautre.MissCheckAfterMotion();
        }
        else
        {
            foreach(var target in _ownerCreature.MultiTargetEnemy)
            {
                target.MissCheckAfterMotion();
            }
        }

    }

    /// <summary>
    /// Empty receiver, so the EventEnd event that Awake adds has a method to call.
    /// </summary>
    public void EventEnd()
    {
    }

    public void SetOwner(Creature owner, Creature target = null)
    {
        _ownerCreature = owner;
        // Passing no target switches every event to the owner's MultiTargetEnemy list.
        _targetCreautre = target;
    }


    /// <summary>
    /// 해당 이벤트가 몇개 설정되어 있는지
    /// </summary>
    public int GetEventCount(string eventName)
    {
        // Resolves the clip the same way Awake does, so the method works even before a clip has
        // been cached; it returns 0 when no clip can be found.
        if (_animClip == null)
        {
            if (_animClip == null && _animator != null)
            {
                var clips = _animator.runtimeAnimatorController.animationClips;
                if (clips.Length > 0)
                {
                    _animClip = clips[0];
                }
            }

            if (_animClip == null)
                return 0;
        }

        int count = 0;
        for (int i = 0; i < _animClip.events.Length; ++i)
        {
            if (string.Equals(_animClip.events[i].functionName, eventName))
            {
                count += 1;
            }
        }

        return count;
    }

    /// <summary>
    /// Returns the time of the first matching event in the clip's event order, or 0 when there is
    /// no clip or no match.
    /// </summary>
    public float GetEventTimeFirst(string eventName)
    {
        if (_animClip == null)
            return 0f;

        for(int i = 0; i < _animClip.events.Length; ++i)
        {
            var aniEvent = _animClip.events[i];
            if (aniEvent.functionName.Equals(eventName))
            {
                return aniEvent.time;
            }
        }

        return 0f;
    }
}
