/*
 * Moves a battle projectile from its thrower toward either a line target or a single creature,
 * then reports the hit to the battle manager. Init stores the thrower, targets, damage and a
 * random hit spot, computes the goal point, and starts one of four flight coroutines chosen by the
 * serialized projectile type: a straight lerp, a Bezier arc, a howitzer arc bent along the fire
 * transform's angle, or a spline cannon path. Each flight broadcasts a ProjectileMissCheck shortly
 * before arrival and then calls DamageCalcProjectileHit. Most flights then keep drifting in a
 * straight line until a trigger hit on a "Line" object stops the coroutine. ProjectileBase holds
 * the serialized tuning, camera-shake and hit-effect settings, plus trail reset and pool return.
 */
using EventSystem;
using EventSystem.Msg;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 발사체에 관한 스크립트.
/// </summary>
public class Projectile : ProjectileBase {
    /// 라인의 타겟라인.
    private LineData _target;

    /// 타겟의 크리쳐.
    private Creature _targetCreature;

    /// <summary>
    /// 발사 이팩트.
    /// </summary>
    private Transform _transFire;

    /// <summary>
    /// 커브 클래스.
    /// </summary>
    private LTBezierPath _cr;

    /// <summary>
    /// 스플라인 클래스.
    /// </summary>
    private LTSpline _crSpline;
    /// <summary>
    /// Control points of the last curved path, kept so OnDrawGizmos can show them; each curved
    /// flight rebuilds the list.
    /// </summary>
    private List<Vector3> trs;

    /// 목표위치.
    private Vector3 _goal;

    /// <summary>
    /// 이동경로.
    /// </summary>
    public override Vector3 GetGoal() {
        // Returns the point computed in Init: a jittered line position for line targets, or the
        // creature's chosen hit position otherwise; Init leaves it unchanged when both targets are
        // null.
        return _goal;
    }

    /// <summary>
    /// 초기화함수.
    /// </summary>
    /// <param name="thrower">던진 캐릭터.</param>
    /// <param name="Target">타겟라인.</param>
    /// <param name="targetCreature">타겟.</param>
    /// <param name="effectName">이펙트명.</param>
    /// <param name="damage">데미지.</param>
    /// <param name="isDamage">댐지 여부.</param>
    /// <param name="fire">발사 이펙트.</param>
    public void Init(Creature thrower, LineData Target, Creature targetCreature, string effectName, int damage, bool isDamage = true, Transform fire = null) {
        // Trails are cleared first, so any points recorded from an earlier use are removed before
        // the projectile moves.
        InitTrail();

        // 발사이팩트
        _transFire = fire;

        // Every projectile set up by Init reports the MULTIPLE attack type.
        MultiAttackType = Multi_Attack_Type.MULTIPLE;

        // 삭제시간
        if (AutoDespawn != null)
        {
            // Gives each auto-despawn component a back-reference to this projectile.
            foreach (AutoDespawnAfterParticle item in AutoDespawn)
            {
                item.pProjectile = this;
            }
        }

        // These fields are read by the flight coroutines and by GetLastCreature, Thrower and
        // Damage, so they must be set before a coroutine starts.
        _thrower = thrower;
        _target = Target;
        _targetCreature = targetCreature;
        _damage = damage;

        if (_animator != null && _animator.enabled)
        {
            // Advances an enabled animator by one frame's delta right away, before the first
            // movement frame.
            _animator.Update(Time.deltaTime);
        }

        // 던진 캐릭터랑 방향을 맞춘다.
        transform.eulerAngles = _thrower.transform.eulerAngles;
        // Exposed through IsDamage; nothing else in this class reads it.
        _isDamage = isDamage;

        var keys = new GlobalDefines.eCreatureSpecialPositionType[] { GlobalDefines.eCreatureSpecialPositionType._hit_1, GlobalDefines.eCreatureSpecialPositionType._hit_2, GlobalDefines.eCreatureSpecialPositionType._hit_3 };
        // Shuffling the three hit keys and taking the first picks one hit spot at random; _hit
        // then sets the creature goal and is exposed through Hit.
        Common.Shuffle(keys);
        _hit = keys[0];

        // 타겟 위치로 던진다.
        if (_target != null)
        {
            _goal = _target.transform.position;

            // The line position is offset by up to 3 units on x and 2 on y, with z kept; e.g., a
            // line at (10, 0, 5) gives a goal between (7, -2, 5) and (13, 2, 5).
            _goal += new Vector3(UnityEngine.Random.Range(-3.0f, 3.0f), UnityEngine.Random.Range(-2.0f, 2.0f));

            // Replaces the passed creature with the creature on the line, so GetLastCreature and
            // the hit message report that one.
            _targetCreature = _target.LineCreature;
        }
        else if (_targetCreature != null)
        {
            // Without a line, the goal is the exact special position of the chosen hit spot on the
            // target creature.
            _goal = _targetCreature.GetSpecialPos(_hit);
        }

        // 이펙트 타입에 따른다.
        switch (_eProJectileType)
        {
            // Only the straight type gets the end time as an argument; the other three read
            // _projectileEndTime directly. Howitzer and cannon also read _transFire, so the fire
            // argument must be given for those types.
            case PROJECTILE_TYPE.PROJECTILE_TYPE_LINE:
                StartCoroutine(doMove(_projectileEndTime));
                break;
            case PROJECTILE_TYPE.PROJECTILE_TYPE_CURVE:
                StartCoroutine(coCurveMove());
                break;
            case PROJECTILE_TYPE.PROJECTILE_TYPE_HOWITZER:
                StartCoroutine(coHowitzerMove());
                break;
            case PROJECTILE_TYPE.PROJECTILE_TYPE_CANNON:
                StartCoroutine(coCannonMove());
                break;
        }
    }

    /// <summary>
    /// 일직선형 이펙트.
    /// </summary>
    /// <param name="time">총 진행시간</param>
    /// <returns></returns>
    private IEnumerator doMove(float time) {
        DateTime startSpinTime = DateTime.Now;
        // monster sets orientation: with a line target it is false only when a monster throws;
        // with a creature target it is false only when that creature is a character.
        bool monster = true;

        if (_target != null)
        {
            if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                monster = false;
            }
            else
            {
                monster = true;
            }

            _targetCreature = _target.LineCreature;
        }
        else if(_targetCreature != null)
        {
            if (_targetCreature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
            {
                monster = false;

                // For a character target, the projectile is also mirrored on x by negating its
                // local scale.
                var tmpScale = transform.localScale;
                tmpScale.x = -tmpScale.x;
                transform.localScale = tmpScale;
            }
            else
            {
                monster = true;
            }
        }

        // start is captured once; the flight, its rotation and the later drift direction are all
        // measured from it.
        var start = transform.position;

        // When monster is false the vector is reversed, so the z rotation differs by 180 degrees;
        // e.g., a goal straight right of start gives 0 degrees when true and 180 when false.
        Vector3 v3Dir = (monster ? _goal - start : start - _goal);
        float angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);

        float timer = 0;
        bool missCheck = false;
        // One message object is broadcast, and its miss flag is read back afterward, so handlers
        // report through that same object.
        var msg = new ProjectileMissCheck(this, _targetCreature);
        // timer is advanced after positioning, so the first frame places the projectile exactly at
        // start.
        while (timer <= time)
        {
            // Progress timer/time passes through animationCurve; with the default linear curve,
            // 0.5 s into a 1 s flight puts it halfway.
            transform.position = Vector3.Lerp(start, _goal, animationCurve.Evaluate(timer / time));

            timer += Time.deltaTime;

            // Sends the miss check once, about 0.2 s before arrival; e.g., with time 1.0 it goes
            // out on the first frame where the advanced timer reaches 0.8.
            if (timer + 0.2f >= time && missCheck == false)
            {
                Handler.Broadcast(msg);
                missCheck = true;
            }
            yield return null;
        }

        // Makes sure the miss check is broadcast before damage even when the loop body never ran,
        // as with a negative time. Damage is then reported with both the creature and the line.
        if(missCheck == false)
        {
            Handler.Broadcast(msg);
            missCheck = true;
        }

        // 데미지 계산 전파.
        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, new List<Creature>() { _targetCreature }, _target));

        // Only creature-targeted straight shots go on past the goal; line-targeted ones end the
        // coroutine here.
        if (_target == null)
        {
            // 타겟 크리쳐 없이 years 벽에 부딪치면 목표방향 * 총 회전이동 시간동안 계속 이동한다.
            float dist = Vector3.Distance(_goal, start);
            // Drift speed equals the average flight speed; e.g., 12 units in 0.6 s gives 20 units
            // per second.
            float speed = Vector3.Distance(_goal, start) / time;

            float end = 0;

            v3Dir = _goal - start;
            Vector3 dir = v3Dir.normalized;

            // If the miss check marked a miss, the collider becomes a trigger, so OnTriggerEnter
            // can catch a "Line" object while drifting.
            if(_boxCollider != null && msg.miss)
            {
                _boxCollider.isTrigger = true;
            }

            // This loop has no exit of its own; it runs until the coroutine is stopped, as
            // StopAllCoroutines in OnTriggerEnter does.
            while (true)
            {
                transform.position += dir * speed * Time.deltaTime;

                end += Time.deltaTime;

                // From 0.5 s of drifting on, every frame triggers anim_hit when the animator has
                // that parameter and broadcasts ProjectileDelete.
                if (end >= 0.5f)
                {
                    if (_animator != null && _animator.IsAnimatorParameter("anim_hit"))
                    {
                        _animator.SetTrigger("anim_hit");
                    }

                    Handler.Broadcast(new ProjectileDelete(this));
                }
                yield return null;
            }
        }
    }

    /// <summary>
    /// 포물선형 이펙트.
    /// </summary>
    /// <returns></returns>
    private IEnumerator coCurveMove() {
        // Same orientation rule as doMove, expressed through the target's type; this path does not
        // flip the scale.
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.MONSTER;

        if (_target != null)
        {
            if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
            }
        }
        else if(_targetCreature != null)
        {
            etargetCreatureType = _targetCreature.CreatureType;
        }

        bool monster = false;
        if (etargetCreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        // dist is the start-to-goal distance on x and y only, and it scales the arc height.
        float deltaX = _goal.x - this.transform.position.x;
        float deltaY = _goal.y - this.transform.position.y;
        double dist = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        trs = new List<Vector3>();

        Vector3 first = transform.position;
        Vector3 end = _goal;
        // The end takes the start's z, so the arc stays in the projectile's plane.
        end.z = first.z;

        // Both inner Bezier points sit at the midpoint raised by 10% to 40% of dist; e.g., dist 10
        // and range 0.25 lift them 2.5 units.
        float range = UnityEngine.Random.Range(0.1f, 0.4f);
        Vector3 mid = (end + first) / 2;
        mid.y += (float)dist * range;
        Vector3 mid2 = (end + first) / 2;
        mid2.y += (float)dist * range;

        trs.Add(first);
        trs.Add(mid);
        trs.Add(mid2);
        trs.Add(end);

        // Four points form one cubic Bezier; LeanTween moves the object along it over
        // _projectileEndTime and turns it to face the path.
        _cr = new LTBezierPath(new Vector3[] { trs[0], trs[1], trs[2], trs[3] });

        LTDescr lt = LeanTween.move(gameObject, _cr.pts, _projectileEndTime).setOrientToPath2d(true);
        // The same easing curve that doMove samples shapes this tween's timing.
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;
        // Sets only the starting rotation; once the tween runs, orientation follows the path.
        Vector3 v3Dir = (monster ? _goal - start : start - _goal);
        float angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);

        float timer = 0;
        bool missCheck = false;
        var msg = new ProjectileMissCheck(this, _targetCreature);
        // This loop only counts time while the tween moves the object, and it sends the miss check
        // just as doMove does.
        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && missCheck == false)
            {
                Handler.Broadcast(msg);
                missCheck = true;
            }
            yield return null;
        }

        // After the miss check, damage is reported with the target creature and no line, even when
        // a line target was given.
        if (missCheck == false)
        {
            Handler.Broadcast(msg);
            missCheck = true;
        }

        // 데미지 계산 전파.
        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, new List<Creature>() { _targetCreature }, null));

        // 시간안에 충돌안했다면 계속 움직인다.
        {
            // 타겟 크리쳐 없이 years 벽에 부딪치면 목표방향 * 총 회전이동 시간동안 계속 이동한다.
            float speed = Vector3.Distance(_goal, start) / _projectileEndTime;

            // Unlike doMove, curved shots always drift on after damage, in the start-to-goal
            // direction from wherever the tween left them.
            float addtime = 0;

            v3Dir = _goal - start;
            Vector3 dir = v3Dir.normalized;

            if (_boxCollider != null && msg.miss)
            {
                _boxCollider.isTrigger = true;
            }

            // Same open-ended loop as doMove: after 0.5 s it triggers anim_hit and broadcasts
            // ProjectileDelete each frame until the coroutine is stopped.
            while (true)
            {
                transform.position += dir * speed * Time.deltaTime;

                addtime += Time.deltaTime;

                if(addtime >= 0.5f)
                {
                    if (_animator != null && _animator.IsAnimatorParameter("anim_hit"))
                    {
                        _animator.SetTrigger("anim_hit");
                    }

                    Handler.Broadcast(new ProjectileDelete(this));
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// 곡사포 이펙트.
    /// </summary>
    /// <returns></returns>
    private IEnumerator coHowitzerMove() {
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.MONSTER;

        if (_target != null)
        {
            if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
            }
        }
        else if(_targetCreature != null)
        {
            etargetCreatureType = _targetCreature.CreatureType;
        }

        bool monster = false;
        if (etargetCreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        float deltaX = _goal.x - this.transform.position.x;
        float deltaY = _goal.y - this.transform.position.y;
        double dist = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        trs = new List<Vector3>();

        Vector3 first = transform.position;
        Vector3 end = _goal;
        end.z = first.z;

        // Converts the fire transform's z angle from degrees to radians.
        float valueangle = 0.017453292f * _transFire.eulerAngles.z;

        float range = 0.5f;
        Vector3 mid = (end + first) / 2;
        mid.y += (float)dist * range;
        Vector3 mid2 = (end + first) / 2;
        mid2.y += (float)dist * range;

        // The control point is placed half the distance from start along the fire direction; e.g.,
        // dist 10 at a 90-degree fire angle gives x 0 and y 5, so the point is 5 units above
        // start.
        var x = (float)dist * range * Mathf.Cos(-valueangle);
        var y = -(float)dist * range * Mathf.Sin(-valueangle);

        mid.x = first.x + x;
        mid.y = first.y + y;
        // Both inner points are the same, so the arc leaves along the launch direction and then
        // falls onto the goal.
        mid2 = mid;

        trs.Add(first);
        trs.Add(mid);
        trs.Add(mid2);
        trs.Add(end);

        _cr = new LTBezierPath(new Vector3[] { trs[0], trs[1], trs[2], trs[3] });
        Vector3[] pts = new Vector3[] { trs[0], trs[3] };

        LTDescr lt = LeanTween.move(gameObject, _cr.pts, _projectileEndTime).setOrientToPath2d(true);
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;
        Vector3 v3Dir = (monster ? _goal - start : start - _goal);
        float angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);

        float timer = 0;
        bool missCheck = false;
        var msg = new ProjectileMissCheck(this, _targetCreature);
        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && missCheck == false)
            {
                Handler.Broadcast(msg);
                missCheck = true;
            }
            yield return null;
        }

        if (missCheck == false)
        {
            Handler.Broadcast(msg);
            missCheck = true;
        }

        // 데미지 계산 전파.
        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, new List<Creature>() { _targetCreature }, null));

        // 시간안에 충돌안했다면 계속 움직인다.
        {
            // 타겟 크리쳐 없이 years 벽에 부딪치면 목표방향 * 총 회전이동 시간동안 계속 이동한다.
            float speed = Vector3.Distance(_goal, start) / _projectileEndTime;

            float addtime = 0;

            v3Dir = _goal - start;
            Vector3 dir = v3Dir.normalized;

            if (_boxCollider != null && msg.miss)
            {
                _boxCollider.isTrigger = true;
            }

            while (true)
            {
                transform.position += dir * speed * Time.deltaTime;

                addtime += Time.deltaTime;

                if (addtime >= 0.5f)
                {
                    if (_animator != null && _animator.IsAnimatorParameter("anim_hit"))
                    {
                        _animator.SetTrigger("anim_hit");
                    }

                    Handler.Broadcast(new ProjectileDelete(this));
                }

                yield return null;
            }
        }
    }


    /// <summary>
    /// 대포 이펙트.
    /// </summary>
    /// <returns></returns>
    private IEnumerator coCannonMove() {
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.MONSTER;

        if (_target != null)
        {
            if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
            }
        }
        else if(_targetCreature != null)
        {
            etargetCreatureType = _targetCreature.CreatureType;
        }

        bool monster = false;
        if (etargetCreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        float deltaX = _goal.x - this.transform.position.x;
        float deltaY = _goal.y - this.transform.position.y;
        double dist = Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        trs = new List<Vector3>();

        Vector3 first = transform.position;
        Vector3 end = _goal;
        end.z = first.z;

        // Same launch angle as the howitzer, but with range 0.3 the offsets are 30% of dist.
        float valueangle = 0.017453292f * _transFire.eulerAngles.z;

        float range = 0.3f;
        Vector3 mid = (end + first) / 2;
        mid.y += (float)dist * range;
        Vector3 mid2 = (end + first) / 2;
        mid2.y += (float)dist * range;

        var x = (float)dist * range * Mathf.Cos(-valueangle);
        var y = -(float)dist * range * Mathf.Sin(-valueangle);

        // mid sits along the fire direction from start; mid2 mirrors its x offset back from end at
        // the same height.
        mid.x = first.x + x;
        mid.y = first.y + y;

        mid2.x = end.x - x;
        mid2.y = mid.y;

        // The spline's first point lies behind start, opposite the fire direction.
        trs.Add(new Vector3(first.x - x, first.y - y, first.z));
        trs.Add(first);
        trs.Add(mid);
        // A middle point sits above the midpoint by half the y offset, lifting the top of the
        // path.
        trs.Add(new Vector3(((end + first) / 2).x, mid.y + (y * 0.5f), first.z));
        trs.Add(mid2);
        trs.Add(end);

        // One more point is placed past the end, offset using the fire transform's z angle plus
        // 40.
        x = (float)dist * range * Mathf.Cos(_transFire.eulerAngles.z + 40.0f);
        y = -(float)dist * range * Mathf.Sin(_transFire.eulerAngles.z + 40.0f);
        trs.Add(new Vector3(end.x + x, end.y + y, first.z));

        // Seven points in order: behind start, start, launch point, raised middle, mid2, end, past
        // end.
        _crSpline = new LTSpline(trs.ToArray());
        // LeanTween moves along this spline instead of a Bezier; the timing, miss check and drift
        // below match the other curved paths.
        LTDescr lt = LeanTween.move(gameObject, _crSpline, _projectileEndTime).setOrientToPath2d(true);
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;
        Vector3 v3Dir = (monster ? _goal - start : start - _goal);
        float angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0, 0, angle);

        float timer = 0;
        bool missCheck = false;
        var msg = new ProjectileMissCheck(this, _targetCreature);
        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && missCheck == false)
            {
                Handler.Broadcast(msg);
                missCheck = true;
            }
            yield return null;
        }

        if (missCheck == false)
        {
            Handler.Broadcast(msg);
            missCheck = true;
        }

        // 데미지 계산 전파.
        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, new List<Creature>() { _targetCreature }, null));

        // 시간안에 충돌안했다면 계속 움직인다.
        {
            // 타겟 크리쳐 없이 years 벽에 부딪치면 목표방향 * 총 회전이동 시간동안 계속 이동한다.
            float speed = Vector3.Distance(_goal, start) / _projectileEndTime;

            float addtime = 0;

            v3Dir = _goal - start;
            Vector3 dir = v3Dir.normalized;

            if (_boxCollider != null && msg.miss)
            {
                _boxCollider.isTrigger = true;
            }

            while (true)
            {
                transform.position += dir * speed * Time.deltaTime;

                addtime += Time.deltaTime;

                if (addtime >= 0.5f)
                {
                    if (_animator != null && _animator.IsAnimatorParameter("anim_hit"))
                    {
                        _animator.SetTrigger("anim_hit");
                    }

                    Handler.Broadcast(new ProjectileDelete(this));
                }

                yield return null;
            }
        }
    }

    /// <summary>
    /// 각도환산.
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    private float AngleTo(Vector2 pos, Vector2 target) {
        // The vector is flipped to point toward positive x, so the result is the unsigned angle to
        // +x, between 0 and 90 degrees; e.g., pos (0,0) and target (-1,1) give (1,-1) and 45.
        Vector2 angle = Vector2.zero;
        if (target.x > pos.x)
        {
            angle = target - pos;
        }
        else
        {
            angle = pos - target;
        }

        return Vector2.Angle(Vector2.right, angle);
    }

    /// <summary>
    /// 충돌.
    /// </summary>
    /// <param name="other"></param>
    private void OnTriggerEnter(Collider other) {

        // 타겟 캐릭터군요 패스
        if (_target != null)
        {
            // Line-targeted projectiles ignore triggers; only creature-targeted ones react.
            return;
        }

        // 라인 박스 부딪히면 사라진다
        if (other.gameObject.tag.Equals("Line"))
        {
            // Spawns the hit effect under the battle object at the collider's center with the
            // configured scale.
            Transform ef = MonoSingleton<ObjectPools>.Instance.SpawnEffect(_hitEffectName, MonoSingleton<BattleManager>.Instance.BattleObj.transform, _boxCollider.bounds.center, Vector3.zero, true, ScaleHitEffect, true, false);
            if (ef != null)
            {
                Creature creature;

                // After the early return _target is null here, so the target creature is used.
                if (_target != null)
                {
                    creature = _target.LineCreature;
                }
                else
                {
                    creature = _targetCreature;
                }

                // A SortingGroup is found or added so the effect can draw one order above the
                // creature.
                var sortingGroup = ef.GetComponentInChildren<UnityEngine.Rendering.SortingGroup>();
                
                if (sortingGroup == null)
                {
                    sortingGroup = ef.gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();
                }

                sortingGroup.sortingOrder = creature.GetSortingOrder() + 1;
            }


            if (_animator != null)
            {
                _animator.SetTrigger("anim_hit");
            }

            // Stops the flight coroutine, including its endless drift loop, before asking for
            // deletion.
            StopAllCoroutines();
            Handler.Broadcast(new ProjectileDelete(this));
        }
    }

    /// <summary>
    /// Returns the aimed creature; for line shots, Init set it to the creature on the line.
    /// </summary>
    public override Creature GetLastCreature() {
        return _targetCreature;
    }

    /// <summary>
    /// In the editor, draws the last Bezier or spline and a radius-1 sphere at each control point.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_cr != null)
        {
            _cr.gizmoDraw(-1f);
        }
        if (_crSpline != null)
        {
            _crSpline.gizmoDraw(-1f);
        }

        if (trs != null && trs.Count > 0)
        {
            foreach (var item in trs)
            {
                Gizmos.DrawSphere(item, 1.0f);
            }
        }
    }
}

/// <summary>
/// 발사체 base 클래스.
/// </summary>
public class ProjectileBase : MonoBehaviour
{ 
    /// <summary>
    /// 던지는 캐릭터.
    /// </summary>
    protected Creature _thrower;

    /// <summary>
    /// 발사체 타입.
    /// </summary>
    [SerializeField]
    protected PROJECTILE_TYPE _eProJectileType;
    /// <summary>
    /// 발사물 부딪치는 콜라이더.
    /// </summary>
    [SerializeField]
    protected BoxCollider _boxCollider;

    /// <summary>
    /// 이펜터트.
    /// </summary>
    protected Transform _effect;

    /// <summary>
    /// 이펙트 프리팹.
    /// </summary>
    protected GameObject _effectPrefab;

    /// <summary>
    /// 발사체 부딪히는 에니메이션.
    /// </summary>
    [SerializeField]
    protected Animator _animator;

    /// <summary>
    /// 이펙트 이름.
    /// </summary>
    protected string _effectName;

    /// <summary>
    /// 이펙트 끝 시간.
    /// </summary>
    [SerializeField]
    protected float _projectileEndTime;

    /// <summary>
    ///  타격 여부.
    /// </summary>
    protected bool _isDamage;

    /// <summary>
    /// 타격 부위.
    /// </summary>
    protected GlobalDefines.eCreatureSpecialPositionType _hit;

    /// <summary>
    /// 경계벽 체크용 콜백 
    /// </summary>
    private System.Action<Projectile> _outBoundaryDelegate;

    // 발사체에 카메라 흔들림 관련 
    [SerializeField]
    protected bool _isShake;

    /// <summary>
    /// Shake speed, the first argument EventCameraShake passes to CameraShake.Shake.
    /// </summary>
    [SerializeField]
    protected float _shake;

    /// <summary>
    /// Shake amount, the second argument to CameraShake.Shake.
    /// </summary>
    [SerializeField]
    protected float _shakeAmount;

    //발사체에 카메라 댐핑 관련 
    [SerializeField]
    protected bool _addCamera;

    /// <summary>
    /// Serialized damping time, exposed only through DampTimeCamera.
    /// </summary>
    [SerializeField]
    protected float _dampTimeCamera;

    /// <summary>
    ///  타격 데미지
    /// </summary>
    protected int _damage;

    /// 발사체 타입.
    public enum PROJECTILE_TYPE : byte
    {
        /// <summary> 직선 발사체. </summary>
        PROJECTILE_TYPE_LINE,
        /// <summary> 커브 발사체. </summary>
        PROJECTILE_TYPE_CURVE,
        /// <summary> 곡사포 발사체. </summary>
        PROJECTILE_TYPE_HOWITZER,
        /// <summary> 대포형 발사체. </summary>
        PROJECTILE_TYPE_CANNON,
    }

    /// <summary>
    /// 히트 이펙트 이름.
    /// </summary>
    [SerializeField]
    protected string _hitEffectName = "Hit";

    /// <summary>
    /// 히트 이펙트 스케일.
    /// </summary>
    [SerializeField]
    protected float _scaleHitEffect = 1.0f;

    /// <summary>
    /// The default curve rises linearly from 0 to 1, with tangents of 1 at both keys; doMove
    /// samples it for lerp progress, and curved flights hand it to LeanTween.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0, 0.0f, 1f), new Keyframe(1, 1, 1f, 0.0f));

    /// <summary>
    /// Set to MULTIPLE by Projectile.Init and reached only through the protected property.
    /// </summary>
    Multi_Attack_Type _multiAttackType;

    /// <summary>
    /// 던지는 캐릭터 정보.
    /// </summary>
    public Creature Thrower
    {
        get { return _thrower; }
    }

    /// <summary>
    /// 타겟방향 타입.
    /// </summary>
    public PROJECTILE_TYPE eProJectileType { get { return _eProJectileType; } set { _eProJectileType = value; } }

    /// <summary>
    /// 히트 이펙트 이름.
    /// </summary>
    public string HitEffectName { get { return _hitEffectName; } set { _hitEffectName = value; } }

    /// <summary>
    /// 히트 이펙트 스케일.
    /// </summary>
    public float ScaleHitEffect { get { return _scaleHitEffect; } set { _scaleHitEffect = value; } }

    /// <summary>
    /// 투사체 끝나는 시간.
    /// </summary>
    public float ProjectileEndTime
    {
        get { return _projectileEndTime; }
        set { _projectileEndTime = value; }
    }

    /// <summary>
    /// 투사체가 부딪히면 폭발하는 에니메이션.
    /// </summary>
    public Animator Animator
    {
        get { return _animator; }
        set { _animator = value; }
    }

    /// <summary>
    /// 콜라이더.
    /// </summary>
    public BoxCollider BoxCollider
    {
        get { return _boxCollider; }
        set { _boxCollider = value; }
    }

    /// <summary>
    /// 데미지 유무.
    /// </summary>
    public bool IsDamage
    {
        get { return _isDamage; }
    }

    /// <summary>
    /// 데미지 스팟.
    /// </summary>
    public GlobalDefines.eCreatureSpecialPositionType Hit
    {
        get { return _hit; }
    }

    /// <summary>
    /// 흔들림.
    /// </summary>
    public bool IsShake { get { return _isShake; } set { _isShake = value; } }

    /// <summary>
    /// 흔들림 속도.
    /// </summary>
    public float Shake { get { return _shake; } set { _shake = value; } }

    /// <summary>
    /// 흔들림 양.
    /// </summary>
    public float ShakeAmount { get { return _shakeAmount; } set { _shakeAmount = value; } }

    /// <summary>
    /// 카메라 댐핑 이펙트.
    /// </summary>
    public bool AddCamera { get { return _addCamera; } set { _addCamera = value; } }

    /// <summary>
    /// 카메라 댐핑 속도.
    /// </summary>
    public float DampTimeCamera { get { return _dampTimeCamera; } set { _dampTimeCamera = value; } }

    /// <summary>
    /// 데미지.
    /// </summary>
    public int Damage
    {
        get { return _damage; }
    }

    /// <summary>
    /// 자동 삭제 컴포넌트.
    /// </summary>
    public List<AutoDespawnAfterParticle> AutoDespawn { get; set; }

    /// <summary>
    /// 트레일 컴포넌트.
    /// </summary>
    public List<TrailRenderer> ListTrail { get; set; }

    protected Multi_Attack_Type MultiAttackType { get { return _multiAttackType; } set { _multiAttackType = value; } }

    /// <summary>
    /// Serialized particle list, exposed through Particles.
    /// </summary>
    [SerializeField]
    List<ParticleSystem> particles = new List<ParticleSystem>();

    public List<ParticleSystem> Particles { get { return particles; } set { particles = value; } }

    /// <summary> 풀에 다시 반환. </summary>
    public void DespawnEffect()
    {
        // Hands this transform back to the object pool.
        MonoSingleton<ObjectPools>.Instance.Despawn(transform);
    }

    /// <summary>
    /// 트레일 초기화.
    /// </summary>
    protected void InitTrail()
    {
        // Trail renderers are gathered from children only when the list is null or empty, so later
        // calls reuse the same list.
        if (ListTrail == null || ListTrail.Count == 0)
            ListTrail = gameObject.GetComponentsInChildren<TrailRenderer>().ToList();

        if (ListTrail != null && ListTrail.Count > 0)
        {
            for (int i = 0; i < ListTrail.Count; i++)
            {
                // Clear removes every point the trail has recorded so far.
                ListTrail[i].Clear();
            }
        }
    }

    /// <summary>
    /// 마지막 타겟 라인.
    /// </summary>
    /// <returns></returns>
    public virtual Creature GetLastCreature()
    {
        // Base default with no creature; Projectile overrides it.
        return null;
    }

    /// <summary>
    /// 타겟 목표 지점
    /// </summary>
    /// <returns>목표 지점</returns>
    public virtual Vector3 GetGoal()
    {
        // Base default of Vector3.zero; Projectile overrides it with its goal.
        return Vector3.zero;
    }

    // 일자 멀티 케스팅 카메라 제어
    public void EventCameraShake()
    {
        // Does nothing when no MapCameraControl instance exists.
        if (MonoSingleton<MapCameraControl>.GetInstance() != null)
        {
            // Adds a new CameraShake component to the main camera on every call, shaking with
            // _shake, _shakeAmount and a third argument of 1.
            CameraShake shake = MonoSingleton<MapCameraControl>.Instance.GetMainCamera().gameObject.AddComponent<CameraShake>();
            shake.Shake(_shake, _shakeAmount, 1f);
        }
    }
}
