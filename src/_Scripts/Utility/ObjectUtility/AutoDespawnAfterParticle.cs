/*
 * Watches the particle systems under an object and, once they finish or a time limit passes,
 * despawns the object to the pool or destroys it, then sets ParticleEnd. Awake caches the child
 * systems and takes the first one's loop setting as bLoop. Every enable restores that setting and
 * starts a new check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using EventSystem.Msg;

public class AutoDespawnAfterParticle : MonoBehaviour
{
    public ProjectileBase pProjectile { get; set; }

    public bool ObjectPool { get; set; }

    public bool ObjectDestroy { get; set; }

    public bool ParticleEnd { get; set; }

    public Transform transParent { get; set; }

    public bool AutoDelete { get; set; }
    
    public bool bLoop;

    Vector3 _vOriPos;

    public Vector3 GetOriPos
    {
        get { return _vOriPos; }
    }

    private ParticleSystem[] particles;

    void Awake()
    {
        _vOriPos = transform.localPosition;
        particles = GetComponentsInChildren<ParticleSystem>();

        // With no child systems, bLoop keeps its serialized value.
        if (particles.Length > 0)
            bLoop = particles[0].main.loop;
    }

    public void Reset()
    {
        ParticleEnd = false;

        for (int i = 0; i < particles.Length; i++)
        {
            if (particles[i] != null)
            {
                ParticleSystem.MainModule _pMain = particles[i].main;

                _pMain.loop = bLoop;
            }
        }
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnEnable()
    {
        DoAutoDespawn();
    }

    public void DoAutoDespawn()
    {
        // Setting AutoDelete makes Checking stop after about one second unless ParticleLoopOff
        // clears it first.
        AutoDelete = true;

        if (gameObject.activeSelf)
        {
            if (particles != null)
            {
                for (int i = 0; i < particles.Length; i++)
                {
                    if (particles[i] != null)
                    {
                        particles[i].loop = bLoop;
                    }
                }

                StartCoroutine(Checking());
            }
        }
    }

    /// <summary>
    /// Turns looping off on every system and clears AutoDelete, so Checking waits for the particles
    /// to die out, up to the 20 second cap.
    /// </summary>
    public void ParticleLoopOff()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            var _pMain = particles[i].main;

            _pMain.loop = false;
            AutoDelete = false;
        }
    }

    IEnumerator Checking()
    {
        float time = 0;

        while (true)
        {

            if (!gameObject.activeSelf)
            {
                break;
            }

            time += Time.deltaTime;

            if (time > 20)
                break;

            if (AutoDelete && time > 1.0f)
                break;

            bool isAlive = false;

            int particleCount = 0;

            if (particles == null)
            {
                break;
            }

            // A system counts as alive while IsAlive is true or while it still loops. The check
            // ends only when no system is alive and no particles remain.
            for (int i = 0; i < particles.Length; i++)
            {
                particleCount += particles[i].particleCount;

                if (particles[i].IsAlive(true) == false)
                {
                    if (particles[i].main.loop == false)
                    {
                        // 시스템 자체가 loop가 false 로 되있으면 체크하지 않는다.
                        continue;
                    }
                }
                isAlive = true;
                break;
            }
            if (isAlive == false && particleCount == 0)
            {
                break;
            }

            yield return null;
        }

            
        // ParticleEnd is set even when neither ObjectPool nor ObjectDestroy is on.
        if (gameObject.activeSelf)
        {
            if(ObjectPool)
                MonoSingleton<ObjectPools>.Instance.Despawn(transform);
            else if(ObjectDestroy)
                Destroy(gameObject); 
                
            ParticleEnd = true;
        }
    }
}
