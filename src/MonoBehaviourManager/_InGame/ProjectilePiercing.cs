/*
 * A projectile that flies to each target in turn, broadcasting a miss check shortly before
 * reaching it and applying hit damage on arrival. After the last target it flies on in a straight
 * line until it is deleted. Targets come either from LineData, converted to their creatures, or
 * directly as creatures. Deletion follows 1.2 seconds of the straight flight or a touch on a
 * collider tagged "Line".
 */
using EventSystem.Msg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class ProjectilePiercing : ProjectileBase
{

    /// <summary>
    /// When set, _target takes priority: doMove rebuilds _targetCreature from it.
    /// </summary>
    List<LineData> _target = null;
    List<Creature> _targetCreature = null;

    /// <summary>
    /// Init links each auto-despawn particle back to this projectile, stores the targets and
    /// damage, aligns the rotation with the thrower and starts doMove with _projectileEndTime as
    /// the time for each target.
    /// </summary>
    public void Init(Creature thrower, List<LineData> Target, List<Creature> targetCreature, string effectName, int damage, bool isDamage = true)
    {
        InitTrail();
        MultiAttackType = Multi_Attack_Type.PIERCING;

        if (AutoDespawn != null)
        {
            foreach (var item in AutoDespawn)
            {
                item.pProjectile = this;
            }
        }

        _thrower = thrower;
        _target = Target;
        _targetCreature = targetCreature;
        _damage = damage;


        // Deactivating stops any coroutine still running from an earlier use of this pooled object
        // before doMove starts again.
        gameObject.SetActive(false);

        transform.eulerAngles = _thrower.transform.eulerAngles;

        gameObject.SetActive(true);

        _isDamage = isDamage;


        StartCoroutine(doMove(_projectileEndTime));
    }

    IEnumerator doMove(float time)
    {
        var hit = new GlobalDefines.eCreatureSpecialPositionType[]
        {
            GlobalDefines.eCreatureSpecialPositionType._hit_1,
            GlobalDefines.eCreatureSpecialPositionType._hit_2,
            GlobalDefines.eCreatureSpecialPositionType._hit_3
        };

        // A random hit point is picked once and used for every target.
        Common.Shuffle(hit);

        _hit = hit[0];


        DateTime startSpinTime = DateTime.Now;

        Vector3 goal = new Vector3();

        // Records whether the first target is not a CHARACTER; this decides the aiming direction
        // below, and a CHARACTER in the creature list also mirrors the x scale.
        var monster = true;
        if (_target != null)
        {
            goal = _target[0].LineCreature.GetSpecialPos(hit[0]);
            if (_target[0].LineCreature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
            {
                monster = false;
            }
            else
            {
                monster = true;
            }
            _targetCreature = _target.Select(t => t.LineCreature).ToList();
        }
        else if (_targetCreature != null)
        {
            goal = _targetCreature[0].GetSpecialPos(hit[0]);
            if (_targetCreature[0].CreatureType == GlobalDefines.eCreatureType.CHARACTER)
            {
                monster = false;
                var vec = transform.localScale;
                vec.x = -vec.x;
                transform.localScale = vec;
            }
            else
            {
                monster = true;
            }
        }

        Vector3 start = transform.position;

        // Character targets are aimed with the reversed vector; e.g. start (0,0) and goal (-5,0)
        // give angle 180 for a monster but 0 for a character.
        Vector3 v3Dir = monster ? goal - start : start - goal;
        float angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);

        float timer = 0.0f;

        var missCheck = false;
        // Each leg starts from the current position, so the projectile hops from target to target;
        // _targetCreature must be non-null here.
        for (int i = 0; i < _targetCreature.Count; i++)
        {
            EventSystem.Msg.ProjectileMissCheck msg = new EventSystem.Msg.ProjectileMissCheck(this, _targetCreature[i]);

            goal = _targetCreature[i].GetSpecialPos(hit[0]);
            // The goal is kept at the starting height, so every leg is horizontal.
            goal.y = start.y;
            Vector3 segStart = transform.position;

            timer = 0f;
             missCheck = false;

            while (timer <= time)
            {
                transform.position = Vector3.Lerp(segStart, goal, animationCurve.Evaluate(timer / time));
                timer += Time.deltaTime;
                // The miss check fires once, on the first frame within 0.2 s of the leg's end;
                // e.g. with time 1.0 it fires once timer reaches 0.8, and with time 0.2 or less it
                // fires on the first frame.
                if (timer + 0.2f >= time)
                {
                    if (!missCheck)
                    {
                        EventSystem.Handler.Broadcast(msg);
                        missCheck = true;
                    }
                }
                yield return null;
            }
            // Covers a leg where nothing was broadcast, such as a negative time that skips the
            // loop body.
            if (!missCheck)
            {
                EventSystem.Handler.Broadcast(msg);
                missCheck = true;
            }

            // Damage is applied directly for each target, with a single-creature hit list.
            BattleManager.Instance.DamageCalcProjectileHit(new EventSystem.Msg.ProjectileHited(this, new List<Creature>() { _targetCreature[i] }, null));
        }


        float dist = Vector3.Distance(goal, start);
        // Speed is the distance from the start to the last goal divided by the time of one leg.
        float speed = Vector3.Distance(goal, start) / time;
        var end = 0f;

        v3Dir = goal - start;
        Vector3 dir = v3Dir.normalized;

        if (_boxCollider != null)
        {
            // The collider becomes a trigger only for the straight flight after the last target.
            _boxCollider.isTrigger = true;
        }


        while (true)
        {
            transform.position += dir * speed * Time.deltaTime;
            end += Time.deltaTime;

            // Once 1.2 s have passed the condition stays true, so anim_hit and ProjectileDelete
            // repeat every frame until the coroutine stops; ProjectileManager ignores a projectile
            // it no longer lists.
            if(end >= 1.2f)
            {
                if (_animator != null)
                {
                    _animator.SetTrigger("anim_hit");
                }


                EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileDelete(this));
            }
            yield return null;
        }

    }


    /// <summary>
    /// Unsigned angle between the x axis and the vector from the left point to the right one; e.g.
    /// pos (0,0), target (-1,1) gives (1,-1), which is 45 degrees.
    /// </summary>
    float AngleTo(Vector2 pos, Vector2 target)
    {
        Vector2 targetpos = Vector2.zero;
        if (target.x > pos.x)
        {
            targetpos = target - pos;
        }
        else
        {
            targetpos = pos - target;
        }
        return Vector2.Angle(Vector2.right, targetpos);
    }


    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag.Equals("Line"))
        {
            // Spawns the hit effect at the collider's centre under the battle object, then stops
            // the flight and asks for deletion.
            Transform effect = ObjectPools.Instance.SpawnEffect(_hitEffectName, BattleManager.Instance.BattleObj.transform, _boxCollider.bounds.center, Vector3.zero, true, ScaleHitEffect);
            if (_animator != null)
            {
                _animator.SetTrigger("anim_hit");
            }
            StopAllCoroutines();
            EventSystem.Handler.Broadcast(new EventSystem.Msg.ProjectileDelete(this));

        }
    }

    public override Creature GetLastCreature()
    {
        // ProjectileManager compares this with the hit list to choose its teardown path; the list
        // must be non-empty.
        return _targetCreature.Last();
}

}
