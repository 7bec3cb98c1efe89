/*
 * Spawns projectiles and "razer" line effects from the object pool, keeps them in _projectiles and
 * _razers, and tears them down when event messages arrive. Each throw method takes a pooled
 * effect, reuses or adds the right projectile component, copies prefab settings onto piercing or
 * explosion subclasses, calls Init and registers the result. ProjectileHited, ProjectileDelete and
 * RazerDelete messages drive removal. A projectile with lingering particles or trails goes through
 * coWaitParticleEndDestory, which detaches them, waits for them to finish and restores them. Every
 * removal path ends in DestroyProjectile2, which despawns the projectile, unregisters it and
 * resets the map camera if that camera was following it.
 */
using Assets.Plugins.Smart2DWaypoints.Scripts;
using EventSystem.Msg;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ProjectileManager : MonoBehaviour, EventSystem.Listener
{
    /// <summary>
    /// Live projectiles; entries are removed one at a time by DestroyProjectile2 or
    /// DestroyProjectile, or all at once by removeAllProjectile.
    /// </summary>
    public List<ProjectileBase> _projectiles = new List<ProjectileBase>();

    List<Path> _paths = new List<Path>();
    /// <summary>
    /// Root objects of razer effects; ThrowProjectileRazer adds the same root once per
    /// AnimatedLineRenderer found in it.
    /// </summary>
    public List<GameObject> _razers = new List<GameObject>();

    void Awake()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);
        EventSystem.Handler.FirstRegListner(this, EventSystem.eType.ProjectileHited);
        EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileDelete);
        EventSystem.Handler.RegListner(this, EventSystem.eType.RazerDelete);
        EventSystem.Handler.RegListner(this, EventSystem.eType.EffectDespawnedAutomatically);
    }

    void OnDestroy()
    {
        // Unregisters from every event type so the handler stops delivering messages to this
        // destroyed component.
        EventSystem.Handler.RemoveListner(this);
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (msg.Type == EventSystem.eType.ProjectileHited)
        {
            var m = (EventSystem.Msg.ProjectileHited)msg;

            var projectileExplosion = m.pProjectile as ProjectileExplosion;
            var misslist = m.DicMisss.Select(p =>
            {
                var Boolean = true;
                return (p.Value == Boolean);
            }).ToList();
            // counts is the number of DicMisss entries whose value is true; the trailing Select
            // maps each survivor to true and leaves the count unchanged, e.g. {a:true, b:false,
            // c:true} gives 2.
            var counts = m.DicMisss.Where(p => {
                var Boolean = true;
                return (p.Value == Boolean);
            }).Select(p =>
            {
                var Boolean = true;
                return (p.Value == Boolean);
            }).ToList().Count;


            // Teardown happens only for explosions, for hits where no entry is true, or for grid
            // hits; in any other case this message leaves the projectile registered.
            if ( projectileExplosion != null || counts == 0  || m.TargetGrid != null)
            {
                // If the hit includes the projectile's last creature (its final target), or it is
                // a grid hit, the projectile may linger for its effects; a hit on an earlier
                // target removes it at once.
                if (m.Target.Contains(m.pProjectile.GetLastCreature()) || m.TargetGrid != null)
                {
                    // Projectiles with auto-despawn particles or trails are routed through the
                    // coroutine so those effects can finish playing instead of vanishing with the
                    // projectile.
                    if (( m.pProjectile.AutoDespawn != null && m.pProjectile.AutoDespawn.Count > 0) ||
                        (m.pProjectile.ListTrail != null && m.pProjectile.ListTrail.Count > 0))
                    {
                        StartCoroutine(coWaitParticleEndDestory(m.pProjectile));

                    }
                    else
                    {

                        DestroyProjectile2(m.pProjectile);

                    }
                }
                else
                {
                    DestroyProjectile2(m.pProjectile);
                }
           
            }
        }
        else if (msg.Type == EventSystem.eType.ProjectileDelete)
        {
            var m = msg as EventSystem.Msg.ProjectileDelete;
            // Only AutoDespawn particles select the delayed path here; a projectile that has
            // trails but no such particles is destroyed immediately.
            if (m.pProjectile.AutoDespawn != null && m.pProjectile.AutoDespawn.Count > 0)
            {
                StartCoroutine(coWaitParticleEndDestory(m.pProjectile));

            }
            else
            {
                DestroyProjectile2(m.pProjectile);
            }
        }
        else if (msg.Type == EventSystem.eType.EffectDespawnedAutomatically)
        {
        }
        else if (msg.Type == EventSystem.eType.RazerDelete)
        {
            var m = msg as EventSystem.Msg.RazerDelete;
            // Only an object still tracked in _razers is removed and destroyed; List.Remove drops
            // just its first occurrence.
            if (_razers.Contains(m.Razer))
            {
                _razers.Remove(m.Razer);
                Destroy(m.Razer);
            }
        }
    }

    public int NumOfProjectilesInCurRound()
    {
        // Counts non-null entries whose GameObject is active, across both lists; e.g. 2 active
        // projectiles, 1 hidden one and 1 razer give 3. Projectiles hidden by
        // coWaitParticleEndDestory are still listed but not counted here.
        return _projectiles.FindAll(p => p != null && p.gameObject.activeSelf == true).Count + _razers.FindAll(p => p != null && p.gameObject.activeSelf == true).Count;
    }
    /// <summary>
    /// Counts every listed projectile from this thrower, active or not, so a projectile hidden
    /// while its particles fade out is still included.
    /// </summary>
    public int NumOfProjectilesInCurRound(Creature thrower)
    {
        int ret = 0;

        for (int i = 0; i < _projectiles.Count; ++i)
        {
            if (_projectiles[i].Thrower == thrower)
                ++ret;
        }

        return ret;
    }

    /// <summary>
    /// Only schedules each razer's line renderers to reset after time seconds; nothing is removed
    /// from _razers here.
    /// </summary>
    public void RazerDestory(float time)
    {
        for (int i = 0; i < _razers.Count; i++)
        {
            if (_razers[i] != null)
            {
                var linerenders = _razers[i].GetComponentsInChildren<AnimatedLineRenderer>();
                foreach (var item in linerenders)
                {
                    item.ResetAfterSeconds(time);
                }
            }
        }
    }

    public void ThrowProjectileRazer(Creature thrower, LineData target, Creature taget2, int damage, string effectName, GlobalDefines.eCreatureSpecialPositionType eSpecialPos, float time)
    {
        List<AutoDespawnAfterParticle> listParticle = new List<AutoDespawnAfterParticle>();

        // BulletSpawnEffect fills listParticle through ref; this method does not use the list.
        Transform effect = ObjectPools.Instance.BulletSpawnEffect(ref listParticle, effectName, transform, thrower.GetSpecialPos(eSpecialPos), transform.eulerAngles, true);

        var line = effect.GetComponentsInChildren<AnimatedLineRenderer>();
        for (int i = 0; i < line.Length; i++)
        {
            // Each line starts at the thrower's special position and ends at the target line's
            // position, or else at a random hit point on taget2; with both null only the start
            // point is queued.
            line[i].Enqueue(thrower.GetSpecialPos(eSpecialPos));

            if (target != null)
                line[i].Enqueue(target.transform.position);
            else if (taget2 != null)
            {
                var hit = new GlobalDefines.eCreatureSpecialPositionType[]
                {
                        GlobalDefines.eCreatureSpecialPositionType._hit_1,
                        GlobalDefines.eCreatureSpecialPositionType._hit_2,
                        GlobalDefines.eCreatureSpecialPositionType._hit_3
                };
                // Shuffling and taking the first element picks one of the three hit points at
                // random.
                Common.Shuffle(hit);
                line[i].Enqueue(taget2.GetSpecialPos(hit[0]));
            }

            line[i].SecondsPerLine = time;
            // This sits inside the loop, so an effect with three line renderers is added to
            // _razers three times.
            _razers.Add(effect.gameObject);
        }

    }

    public Projectile ThrowProjectile(Creature thrower, LineData target, Creature taget2, int damage, string effectName, GlobalDefines.eCreatureSpecialPositionType eSpecialPos, bool isDamage = true)
    {
        List<AutoDespawnAfterParticle> listParticle = new List<AutoDespawnAfterParticle>();

        // The effect is parented under this manager at the thrower's special position, with the
        // manager's rotation.
        Transform effect = ObjectPools.Instance.BulletSpawnEffect(ref listParticle, effectName, transform, thrower.GetSpecialPos(eSpecialPos), transform.eulerAngles, true);

        Projectile p = effect.GetComponent<Projectile>();
        if (p == null)
        {
            p = effect.gameObject.AddComponent<Projectile>();
        }

        // The particle list filled by BulletSpawnEffect is kept on the projectile so the removal
        // paths can wait for these particles.
        p.AutoDespawn = listParticle;
        p.Init(thrower, target, taget2, effectName, damage, isDamage, thrower.GetSpecialTransform(eSpecialPos));
        // Copies the thrower's scale, including the sign of any mirrored axis.
        p.transform.localScale = thrower.transform.localScale;
        _projectiles.Add(p);

        return p;
    }

    public ProjectilePiercing ThrowProjectilePiercing(Creature thrower, List<LineData> target, List<Creature> taget2, int damage, string effectName, GlobalDefines.eCreatureSpecialPositionType eSpecialPos,  bool isDamage = true)
    {
        List<AutoDespawnAfterParticle> listParticle = new List<AutoDespawnAfterParticle>();

        Transform effect = ObjectPools.Instance.BulletSpawnEffect(ref listParticle, effectName, transform, thrower.GetSpecialPos(eSpecialPos), transform.eulerAngles, true);

        // The prefab must carry a Projectile component: p is used without a null check, because
        // its serialized settings are copied onto the ProjectilePiercing below.
        Projectile p = effect.GetComponent<Projectile>();
        ProjectilePiercing pp = effect.GetComponent<ProjectilePiercing>();


        if (pp == null)
        {
            pp = effect.gameObject.AddComponent<ProjectilePiercing>();
        }


        pp.HitEffectName = p.HitEffectName;
        pp.ScaleHitEffect = p.ScaleHitEffect;
        pp.ProjectileEndTime = p.ProjectileEndTime;
        pp.BoxCollider = p.BoxCollider;
        pp.Animator = p.Animator;
        pp.animationCurve = p.animationCurve;
        pp.Particles = p.Particles;
        pp.Shake = p.Shake;
        pp.IsShake = p.IsShake;
        pp.ShakeAmount = p.ShakeAmount;
        pp.ListTrail = p.ListTrail;


        // Unlike the other throw methods, Init gets no special transform, and AutoDespawn keeps
        // whatever value the component already holds.
        pp.Init(thrower, target, taget2, effectName, damage, isDamage);
        // Only the ProjectilePiercing is registered, even though the object may also carry the
        // Projectile component it was copied from.
        _projectiles.Add(pp);

        return pp;
    }

    /// <summary>
    /// Same pattern as ThrowProjectilePiercing, with a Projectile component required on the prefab,
    /// plus projectile type and camera settings; Init gets an index for the centre target instead
    /// of line data.
    /// </summary>
    public ProjectileExplosion ThrowProjectileExplosion(Creature thrower, int CenterTargetIdx, List<Creature> taget2, int damage, string effectName, GlobalDefines.eCreatureSpecialPositionType eSpecialPos, bool isDamage = true)
    {
        List<AutoDespawnAfterParticle> listParticle = new List<AutoDespawnAfterParticle>();

        Transform effect = ObjectPools.Instance.BulletSpawnEffect(ref listParticle, effectName, transform, thrower.GetSpecialPos(eSpecialPos), transform.eulerAngles, true);//생성되는 위치 초기화.

        Projectile p = effect.GetComponent<Projectile>();
        ProjectileExplosion pe = effect.GetComponent<ProjectileExplosion>();

        if (pe == null)
        {
            pe = effect.gameObject.AddComponent<ProjectileExplosion>();
        }
        pe.HitEffectName = p.HitEffectName;
        pe.ScaleHitEffect = p.ScaleHitEffect;
        pe.ProjectileEndTime = p.ProjectileEndTime;
        pe.BoxCollider = p.BoxCollider;
        pe.Animator = p.Animator;
        pe.animationCurve = p.animationCurve;
        pe.eProJectileType = p.eProJectileType;
        pe.Particles = p.Particles;
        pe.Shake = p.Shake;
        pe.IsShake = p.IsShake;
        pe.ShakeAmount = p.ShakeAmount;
        pe.ListTrail = p.ListTrail;
        pe.AddCamera = p.AddCamera;
        pe.DampTimeCamera = p.DampTimeCamera;


        pe.Init(thrower, CenterTargetIdx, taget2, effectName, damage, isDamage, thrower.GetSpecialTransform(eSpecialPos));


        _projectiles.Add(pe);

        return pe;
    }

    /// <summary>
    /// Empties the list without despawning or destroying any projectile object.
    /// </summary>
    public void removeAllProjectile()
    {
        _projectiles.RemoveAll(e => true);
    }

    /// <summary>
    /// Unregisters immediately, then a coroutine despawns and DestroyImmediate-s the object one
    /// frame later.
    /// </summary>
    void DestroyProjectile(Projectile projectile)
    {
        for (int i = 0; i < _projectiles.Count; ++i)
        {
            if (_projectiles[i] == projectile)
            {
                StartCoroutine(DestroyProjectileDelayOneFrame(projectile));
                _projectiles.RemoveAt(i);
                break;
            }
        }
    }
    /// <summary>
    /// Does nothing if the projectile is not in the list, so a second call for the same projectile
    /// is ignored.
    /// </summary>
    void DestroyProjectile2(ProjectileBase projectile)
    {
        for (int i = 0; i < _projectiles.Count; ++i)
        {
            if ( _projectiles[i] == projectile)
            {
                projectile.DespawnEffect();

                _projectiles.RemoveAt(i);
                
                // The camera is told to return, via BattleMapCameraInit with 0.5, only if a
                // MapCameraControl exists and was following this projectile.
                if (MapCameraControl.GetInstance() != null)
                {
                    if ( MapCameraControl.Instance.m_TargetsProjectile.Contains(projectile) )
                    {
                        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraInit(0.5f));
                        MapCameraControl.Instance.m_TargetsProjectile.Remove(projectile);
                    }
                }

                break;
            }
        }

    }

    IEnumerator DestroyProjectileDelayOneFrame(Projectile projectile)
    {
        // Waits one frame before despawning and destroying.
        yield return null;

        projectile.DespawnEffect();

        DestroyImmediate(projectile.gameObject);
    }

    /// <summary>
    /// Keeps a projectile's particles and trails visible after the projectile is hidden. It
    /// detaches them and polls every frame until each particle reports ParticleEnd. It then waits
    /// for the longest trail, puts everything back under its old parent and removes the projectile.
    /// </summary>
    IEnumerator coWaitParticleEndDestory(ProjectileBase projectile)
    {
        if (projectile.AutoDespawn != null)
        {
            foreach (var item in projectile.AutoDespawn)
            {
                item.ParticleLoopOff();
                item.transParent = item.transform.parent;
                // Detaching must happen before SetActive(false) below; deactivating a parent also
                // deactivates its children, which would cut the effects off.
                item.transform.parent = null;

            }
        }

        // Parallel to ListTrail: index i stores trail i's original parent and local position.
        var trailParent = new List<Transform>();
        var trailOriPos = new List<Vector3>();
        if (projectile.ListTrail != null && projectile.ListTrail.Count > 0)
        {
            for (int i = 0; i < projectile.ListTrail.Count; i++)
            {
                var item = projectile.ListTrail[i];
                trailParent.Add(item.transform.parent);
                trailOriPos.Add(item.transform.localPosition);

                item.transform.parent = null;

            }
        }

        projectile.gameObject.SetActive(false);
       
        while (true)
        {
           // With AutoDespawn null or empty, allEnd stays true on the first pass.
           var allEnd = true;
            if (projectile.AutoDespawn != null)
            {
                foreach (var item in projectile.AutoDespawn)
                {
                    if (!item.ParticleEnd)
                    {
                        allEnd = false;
                        break;
                    }
                }
            }

            // The trail wait runs only once, on the pass where particles have ended, because that
            // pass then exits; e.g. trails with time 0.3 and 0.5 wait 0.5 seconds.
            if (projectile.ListTrail != null && projectile.ListTrail.Count > 0 && allEnd)
            {
                var maxTime = 0f;
                foreach (var item in projectile.ListTrail)
                {
                    maxTime = Mathf.Max(item.time, maxTime);
                }
                yield return new WaitForSeconds(maxTime);
            }


            if (allEnd)
            {
                if (projectile.AutoDespawn != null)
                {
                    foreach (var item in projectile.AutoDespawn)
                    {
                        // Restores the original hierarchy and local offsets so the effect object
                        // has its original layout for its next use.
                        item.transform.parent = item.transParent;
                        item.transform.localPosition = item.GetOriPos;
                        item.Reset();
                    }
                }
          
                if (projectile.ListTrail != null && projectile.ListTrail.Count > 0)
                {
                    for (int i = 0; i < projectile.ListTrail.Count; i++)
                    {
                        projectile.ListTrail[i].transform.parent = trailParent[i];
                        projectile.ListTrail[i].transform.localPosition = trailOriPos[i];

                    } 
                }

                DestroyProjectile2(projectile);

                yield break;
            }
            // Particles still playing: check again next frame.
            yield return null;
        }
    }
}
