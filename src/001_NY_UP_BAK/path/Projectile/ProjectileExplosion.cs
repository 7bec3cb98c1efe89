/*
 * Flies one projectile from its current position to a goal point and then hands the hit to the
 * battle manager for damage. Init records the thrower, targets and damage, works out the goal from
 * a line slot or from the first target creature, and starts one of four movement coroutines. Every
 * route broadcasts a ProjectileMissCheck for each target shortly before arrival, then calls
 * DamageCalcProjectileHit and may shake the camera. The straight route moves the transform itself;
 * the curve, howitzer and cannon routes hand movement to LeanTween and only keep time.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using EventSystem.Msg;

public class ProjectileExplosion : ProjectileBase
{
    /// <summary>
    /// Line slot index of the main target; -1 means the goal comes from the target creature list
    /// instead.
    /// </summary>
    private int _CenterTargetIdx;
    /// <summary>
    /// Line data of the main target; stays null when no slot index was given.
    /// </summary>
    private LineData _target;
    private List<Creature> _targetCreature;
    private Transform _transFire;
    /// <summary>
    /// Bezier path built by the curve and howitzer routes and drawn by OnDrawGizmos.
    /// </summary>
    private LTBezierPath _cr;
    /// <summary>
    /// Spline built only by the cannon route.
    /// </summary>
    private LTSpline _crSpline;
    /// <summary>
    /// Points of the last built path, kept so OnDrawGizmos can draw them.
    /// </summary>
    private List<Vector3> trs;
    /// <summary>
    /// World position the projectile travels to, set in Init and read by all movement routines.
    /// </summary>
    private Vector3 _goal;
    private Vector3 _start;

    /// <summary>
    /// Exposes the main target's line data, which is null unless Init got a slot index other than
    /// -1.
    /// </summary>
    public LineData Target
    {
        get 
        {
            return _target;
        }
    }

    /// <summary>
    /// Sets up the projectile and starts its flight, so it must be called once per launch. The
    /// loops in the movement routines read targetCreature.Count without a null test, so the list
    /// must not be null. When there is no slot index and the list is empty, _goal is not set here
    /// and keeps its earlier value.
    /// </summary>
    public void Init(Creature thrower, int CenterTargetIdx, List<Creature> targetCreature, string effectName, int damage, bool isDamage = true, Transform fire = null)
    {
        InitTrail();

        _target = null;

        _transFire = fire;

        MultiAttackType = Multi_Attack_Type.MULTIPLE;

        // Points each auto-despawn helper back at this projectile.
        if (this.AutoDespawn != null)
        {
            foreach (var item in this.AutoDespawn)
            {
                item.pProjectile = this;
            }
        }

        // Registers the projectile once with the map camera's tracked list, so repeated Init calls
        // add no duplicate entry.
        if (_addCamera)
        {
            if (!MonoSingleton<MapCameraControl>.Instance.m_TargetsProjectile.Contains(this))
                MonoSingleton<MapCameraControl>.Instance.m_TargetsProjectile.Add(this);

            MonoSingleton<MapCameraControl>.Instance.m_DampTime = DampTimeCamera;
        }

        _thrower = thrower;
        
        _CenterTargetIdx = CenterTargetIdx;
        _targetCreature = targetCreature;
        _damage = damage;

        // Advances the animator by one frame's delta right away.
        if (_animator != null && _animator.enabled)
        {
            _animator.Update(Time.deltaTime);
        }

        // Starts from the thrower's facing; the movement routines then set their own rotation.
        transform.eulerAngles = _thrower.transform.eulerAngles;
        _isDamage = isDamage;

        // Picks one of the three hit positions at random: shuffles the array and takes its first
        // entry.
        System.Enum[] sp = new System.Enum[] { GlobalDefines.eCreatureSpecialPositionType._hit_1, GlobalDefines.eCreatureSpecialPositionType._hit_2, GlobalDefines.eCreatureSpecialPositionType._hit_3 };
        Common.Shuffle(sp);
        _hit = (GlobalDefines.eCreatureSpecialPositionType)sp[0];

        // A monster thrower aims at a character line slot, and any other thrower aims at a monster
        // line slot.
        if (_CenterTargetIdx != -1)
        {
            if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                _target = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_CenterTargetIdx);

                _goal = _target.transform.position;
            }
            else
            {
                _target = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_CenterTargetIdx);

                _goal = _target.transform.position;
            }
        }
        else if (targetCreature != null && targetCreature.Count > 0)
        {
            _goal = targetCreature[0].GetSpecialPos(_hit);
        }

        // Without a fire transform the projectile always flies straight. The howitzer and cannon
        // routes read _transFire's angle, so they need it. A projectile type not listed in the
        // switch starts no movement at all.
        if (_transFire == null)
        {
            StartCoroutine(doMove(_projectileEndTime));
        }
        else
        {
            switch (_eProJectileType)
            {
                case PROJECTILE_TYPE.PROJECTILE_TYPE_LINE:
                    {
                        StartCoroutine(doMove(_projectileEndTime));
                    }
                    break;
                case PROJECTILE_TYPE.PROJECTILE_TYPE_CURVE:
                    {
                        StartCoroutine(coCurveMove());
                    }
                    break;
                case PROJECTILE_TYPE.PROJECTILE_TYPE_HOWITZER:
                    {
                        StartCoroutine(coHowitzerMove());
                    }
                    break;
                case PROJECTILE_TYPE.PROJECTILE_TYPE_CANNON:
                    {
                        StartCoroutine(coCannonMove());
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Moves the projectile in a straight line from its current position to _goal over the given
    /// time, eased by animationCurve.
    /// </summary>
    IEnumerator doMove(float time)
    {
        bool monster = true;
        // For a monster thrower the sprite is mirrored on x and the direction is reversed, so the
        // Atan2 angle still points the sprite at the goal.
        if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            monster = false;

            Vector3 tempLocalScale = transform.localScale;
            tempLocalScale.x = -tempLocalScale.x;
            transform.localScale = tempLocalScale;
        }
        else
        {
            monster = true;
        }

        Vector3 start = transform.position;

        Vector3 v3Dir = monster ? _goal - start : start - _goal;
        var angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0f, 0f, angle);

        float timer = 0.0f;
        bool missCheck = false;

        // Sample trace: with time 1.0 the miss checks go out on the first frame where timer
        // reaches 0.8. When time is below 0.2, that happens on the first frame.
        while (timer <= time)
        {
            timer += Time.deltaTime;
            transform.position = Vector3.Lerp(start, _goal, animationCurve.Evaluate(timer / time));

            if (timer + 0.2f >= time && !missCheck)
            {
                for (int i = 0; i < _targetCreature.Count; i++)
                {
                    ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                    EventSystem.Handler.Broadcast(pc);
                }
                missCheck = true;
            }

            yield return null;
        }

        // Makes sure the miss checks still go out if the loop never ran, which happens when time
        // is negative.
        if (!missCheck)
        {
            for (int i = 0; i < _targetCreature.Count; i++)
            {
                ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                EventSystem.Handler.Broadcast(pc);
            }
            missCheck = true;
        }


        // Damage is computed only after every miss check has been broadcast.
        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, _targetCreature, _target));

        

        if (_isShake)
        {
            EventCameraShake();
        }
    }

    /// <summary>
    /// Flies along an arc that rises above the midpoint between start and goal; LeanTween moves the
    /// object while this coroutine times the miss checks.
    /// </summary>
    IEnumerator coCurveMove()
    {
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        if (_targetCreature != null && _targetCreature.Count > 0)
        {
            etargetCreatureType = _targetCreature[0].CreatureType;
        }

        bool monster = false;
        if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        // Distance uses only x and y. The z of the end point is replaced with the start's z, so
        // the flight stays on one plane.
        float deltaX = _goal.x - transform.position.x;
        float deltaY = _goal.y - transform.position.y;
        double dist = System.Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        trs = new List<Vector3>();

        Vector3 first = transform.position;
        Vector3 end = _goal;
        end.z = first.z;
        // Arc height is a random 10 to 40 percent of the distance. Sample trace: start (0,0), goal
        // (10,0) and range 0.25 give both control points at (5,2.5).
        float range = Random.Range(0.1f, 0.4f);
        Vector3 mid = (end + first) / 2;
        mid.y += (float)dist * range;

        Vector3 mid2 = (end + first) / 2;
        mid2.y += (float)dist * range;

        trs.Add(first);
        trs.Add(mid);
        trs.Add(mid2);
        trs.Add(end);


        _cr = new LTBezierPath(new Vector3[]
        {
            trs[0],
            trs[1],
            trs[2],
            trs[3],
        });

        // The path is followed with the sprite turned along its tangent, and timing is shaped by
        // animationCurve.
        LTDescr lt = LeanTween.move(gameObject, _cr.pts, _projectileEndTime).setOrientToPath2d(true);
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;

        Vector3 v3Dir = monster ? _goal - start : start - _goal;
        var angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0f, 0f, angle);

        float timer = 0.0f;
        bool missCheck = false;

        // This loop only keeps time for the miss checks; the position comes from the LeanTween
        // move.
        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && !missCheck)
            {
                for (int i = 0; i < _targetCreature.Count; i++)
                {
                    ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                    EventSystem.Handler.Broadcast(pc);
                }
                missCheck = true;
            }

            yield return null;
        }

        if (!missCheck)
        {
            for (int i = 0; i < _targetCreature.Count; i++)
            {
                ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                EventSystem.Handler.Broadcast(pc);
            }
            missCheck = true;
        }


        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, _targetCreature, _target));



        if (_isShake)
        {
            EventCameraShake();
        }
    }

    /// <summary>
    /// Flies a Bezier arc whose control point lies along the fire transform's direction, half the
    /// distance away from the start.
    /// </summary>
    IEnumerator coHowitzerMove()
    {
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        if (_targetCreature != null && _targetCreature.Count > 0)
        {
            etargetCreatureType = _targetCreature[0].CreatureType;
        }

        bool monster = false;
        if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        float deltaX = _goal.x - transform.position.x;
        float deltaY = _goal.y - transform.position.y;
        double dist = System.Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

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

        // The results overwrite the midpoint values set above. The sign changes cancel, so the
        // control point is first plus dist*0.5*(cos a, sin a). Sample trace: dist 10 and fire
        // angle 90 degrees give a control point 5 units straight above the start.
        float x = (float)dist * range * Mathf.Cos(-valueangle);
        float y = -(float)dist * range * Mathf.Sin(-valueangle);
        mid.x = first.x + x;
        mid.y = first.y + y;
        // Both inner Bezier points are the same point, so the curve bends toward one spot.
        mid2 = mid;

        trs.Add(first);
        trs.Add(mid);
        trs.Add(mid2);
        trs.Add(end);


        _cr = new LTBezierPath(new Vector3[]
        {
            trs[0],
            trs[1],
            trs[2],
            trs[3],
        });

        Vector3[] pts = new Vector3[]{ trs[0], trs[3] };

        LTDescr lt = LeanTween.move(gameObject, _cr.pts, _projectileEndTime).setOrientToPath2d(true);
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;

        Vector3 v3Dir = monster ? _goal - start : start - _goal;
        var angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0f, 0f, angle);

        float timer = 0.0f;
        bool missCheck = false;

        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && !missCheck)
            {
                for (int i = 0; i < _targetCreature.Count; i++)
                {
                    ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                    EventSystem.Handler.Broadcast(pc);
                }
                missCheck = true;
            }

            yield return null;
        }

        if (!missCheck)
        {
            for (int i = 0; i < _targetCreature.Count; i++)
            {
                ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                EventSystem.Handler.Broadcast(pc);
            }
            missCheck = true;
        }


        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, _targetCreature, _target));



        if (_isShake)
        {
            EventCameraShake();
        }
    }

    /// <summary>
    /// Flies a seven-point LTSpline that leaves along the fire direction, crosses a raised middle
    /// and comes down at the goal.
    /// </summary>
    IEnumerator coCannonMove()
    {
        GlobalDefines.eCreatureType etargetCreatureType = GlobalDefines.eCreatureType.CHARACTER;
        if (_targetCreature != null && _targetCreature.Count > 0)
        {
            etargetCreatureType = _targetCreature[0].CreatureType;
        }

        bool monster = false;
        if (_thrower.CreatureType == GlobalDefines.eCreatureType.MONSTER)
        {
            monster = false;
        }
        else
        {
            monster = true;
        }

        float deltaX = _goal.x - transform.position.x;
        float deltaY = _goal.y - transform.position.y;
        double dist = System.Math.Sqrt((deltaX * deltaX) + (deltaY * deltaY));

        trs = new List<Vector3>();

        Vector3 first = transform.position;
        Vector3 end = _goal;
        end.z = first.z;
        float valueangle = 0.017453292f * _transFire.eulerAngles.z;

        // Sample trace: start (0,0), goal (10,0) and fire angle 90 degrees give dist 10, x about 0
        // and y 3. That makes mid (0,3), mid2 (10,3), the peak point (5,4.5) and the point behind
        // the start (0,-3).
        float range = 0.3f;
        Vector3 mid = (end + first) / 2;
        mid.y += (float)dist * range;

        Vector3 mid2 = (end + first) / 2;
        mid2.y += (float)dist * range;

        float x = (float)dist * range * Mathf.Cos(-valueangle);
        float y = -(float)dist * range * Mathf.Sin(-valueangle);
        mid.x = first.x + x;
        mid.y = first.y + y;
        mid2.x = end.x - x;
        mid2.y = mid.y;

        // In order, the points are: one behind the start, opposite the fire direction; the start;
        // mid; a peak above the midpoint, raised by half of y; mid2; and the goal. One more point
        // past the goal is added below.
        trs.Add(new Vector3(first.x - x, first.y - y, first.z));
        trs.Add(first);
        trs.Add(mid);
        trs.Add(new Vector3(((end + first) / 2).x, mid.y + y * 0.5f, first.z));
        trs.Add(mid2);
        trs.Add(end);


        // Gives x and y new values, computed from the fire angle plus 40 passed straight to Cos
        // and Sin, and uses them to offset the last point from the goal.
        x = (float)dist * range * Mathf.Cos(_transFire.eulerAngles.z + 40f);
        y = -(float)dist * range * Mathf.Sin(_transFire.eulerAngles.z + 40f);
        trs.Add(new Vector3(end.x + x, end.y + y, first.z));

        _crSpline = new LTSpline(trs.ToArray());
        

        LTDescr lt = LeanTween.move(gameObject, _crSpline, _projectileEndTime).setOrientToPath2d(true);
        lt.animationCurve = animationCurve;

        Vector3 start = transform.position;

        Vector3 v3Dir = monster ? _goal - start : start - _goal;
        var angle = Mathf.Atan2(v3Dir.y, v3Dir.x) * Mathf.Rad2Deg;
        transform.eulerAngles = new Vector3(0f, 0f, angle);

        float timer = 0.0f;
        bool missCheck = false;

        while (timer <= _projectileEndTime)
        {
            timer += Time.deltaTime;

            if (timer + 0.2f >= _projectileEndTime && !missCheck)
            {
                for (int i = 0; i < _targetCreature.Count; i++)
                {
                    ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                    EventSystem.Handler.Broadcast(pc);
                }
                missCheck = true;
            }

            yield return null;
        }

        if (!missCheck)
        {
            for (int i = 0; i < _targetCreature.Count; i++)
            {
                ProjectileMissCheck pc = new ProjectileMissCheck(this, _targetCreature[i]);
                EventSystem.Handler.Broadcast(pc);
            }
            missCheck = true;
        }


        MonoSingleton<BattleManager>.Instance.DamageCalcProjectileHit(new ProjectileHited(this, _targetCreature, _target));



        if (_isShake)
        {
            EventCameraShake();
        }
    }

    /// <summary>
    /// Returns the unsigned angle in degrees between the right axis and the line joining the two
    /// points. The difference is taken so that its x is never negative, which keeps the result
    /// between 0 and 90. Points with equal x give 90.
    /// </summary>
    float AngleTo(Vector2 pos, Vector2 target)
    {
        Vector2 diff = Vector2.zero;

        if (target.x > pos.x)
        {
            diff = target - pos;
        }
        else
        {
            diff = pos - target;
        }

        return Vector2.Angle(Vector2.right, diff);
    }

    void OnTriggerEnter(Collider other)
    {
    }

    /// <summary>
    /// Returns the last entry of the target list, or null when the list is null or empty.
    /// </summary>
    public override Creature GetLastCreature()
    {
        if (_targetCreature == null || _targetCreature.Count == 0) return null;
        return _targetCreature.Last();
    }

    /// <summary>
    /// Draws the current Bezier path or spline in the editor, plus a sphere of radius 1 at each
    /// stored path point.
    /// </summary>
    void OnDrawGizmos()
    {
        if (_cr != null)
            _cr.gizmoDraw();

        if (_crSpline != null)
            _crSpline.gizmoDraw();

        if (trs != null && trs.Count > 0)
        {
            foreach (var item in trs)
            {
                Gizmos.DrawSphere(item, 1.0f);
            }
        }
    }
}
