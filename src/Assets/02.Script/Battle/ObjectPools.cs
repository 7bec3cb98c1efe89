/*
 * Hands out pooled effects, bullets, creature models and stage objects through one SpawnPool, made
 * on first use. Each kind keeps a prefab cache by name: Spawn takes the cached prefab or loads it
 * once, spawns from the pool and records the result. Despawn returns recorded objects to the pool
 * and destroys any others. PreLoad registers a given prefab and warms the pool by spawning and
 * then despawning count copies. Init puts the service and its pool under a scene object.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 전투 이펙트, 총알, 크리쳐 모델 풀 (PoolManager 의 SpawnPool 사용)
/// </summary>
public class ObjectPools : MonoSingleton<ObjectPools>
{
    private SpawnPool _pool;
    /// <summary>
    /// Objects handed out by Spawn and not yet returned; Despawn uses it to choose between the pool
    /// and Destroy.
    /// </summary>
    private HashSet<Transform> _spawned = new HashSet<Transform>();

    private Dictionary<string, GameObject> _dicFxEffect = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> _dicBulletEffect = new Dictionary<string, GameObject>();
    private Dictionary<string, GameObject> _dicCreature = new Dictionary<string, GameObject>();
    /// <summary>
    /// SpawnGameObject and SpawnGameSkinObject both use this cache, so a name cached through either
    /// loader is reused by both.
    /// </summary>
    private Dictionary<string, GameObject> _dicGameObject = new Dictionary<string, GameObject>();

    private SpawnPool Pool
    {
        get
        {
            // Later calls reuse the same pool.
            if (_pool == null)
                _pool = PoolManager.Pools.Create("ObjectPools");
            return _pool;
        }
    }

    /// <summary>
    /// 풀을 씬 오브젝트 아래에 두어 씬과 함께 지워지게 합니다.
    /// </summary>
    public void Init(Transform parent)
    {
        transform.parent = parent;
        // Reading Pool makes the pool if it is not there yet, so its object can be reparented
        // here.
        Pool.transform.parent = transform;
    }

    #region Spawn / Despawn
    private Transform Spawn(Dictionary<string, GameObject> dic, string name, Func<string, GameObject> load)
    {
        // A null or empty name spawns nothing.
        if (string.IsNullOrEmpty(name))
            return null;

        GameObject prefab;
        // A cached prefab that has since been destroyed compares equal to null and is loaded
        // again.
        if (!dic.TryGetValue(name, out prefab) || prefab == null)
        {
            prefab = load(name);
            // A failed load caches nothing, so the next call tries to load again.
            if (prefab == null)
                return null;
            dic[name] = prefab;
        }

        Transform trans = Pool.Spawn(prefab);
        _spawned.Add(trans);
        return trans;
    }

    private Transform SpawnChild(Dictionary<string, GameObject> dic, string name, Transform parent, Func<string, GameObject> load)
    {
        Transform trans = Spawn(dic, name, load);
        if (trans == null)
            return null;

        // With worldPositionStays false and zero local position and rotation, the child sits
        // exactly at its parent's origin.
        trans.SetParent(parent, false);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        return trans;
    }

    public void Despawn(Transform trans)
    {
        if (trans == null)
            return;

        // Remove is true only for objects spawned here; any other transform is destroyed outright.
        if (_spawned.Remove(trans))
            Pool.Despawn(trans);
        else
            Destroy(trans.gameObject);
    }

    public void DespawnAll()
    {
        foreach (Transform trans in new List<Transform>(_spawned))
        {
            // Entries that were destroyed meanwhile are skipped; the set is then emptied all at
            // once.
            if (trans != null)
                Pool.Despawn(trans);
        }
        _spawned.Clear();
    }

    private void SetAutoDespawn(Transform trans, Transform parent, bool objectPool, bool objectDestroy, List<AutoDespawnAfterParticle> list)
    {
        // The true argument includes components on inactive children.
        foreach (AutoDespawnAfterParticle auto in trans.GetComponentsInChildren<AutoDespawnAfterParticle>(true))
        {
            auto.ObjectPool = objectPool;
            auto.ObjectDestroy = objectDestroy;
            auto.transParent = parent;
            // The caller's list collects these components, as the bullet path needs.
            if (list != null)
                list.Add(auto);
        }
    }

    /// <summary>
    /// autoDespawn 이 false 이면 파티클이 끝나도 남겨 두고 Despawn 을 기다립니다.
    /// </summary>
    public Transform SpawnEffect(string effectName, Transform parent, Vector3 position, Vector3 eulerAngles, bool objectPool, float scale = 1f, bool autoDespawn = true, bool objectDestroy = false)
    {
        Transform trans = Spawn(_dicFxEffect, effectName, SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab);
        if (trans == null)
            return null;

        // SetParent keeps the world position, and position and rotation are then set in world
        // space.
        trans.SetParent(parent);
        trans.position = position;
        trans.eulerAngles = eulerAngles;
        // A uniform scale: 2 gives (2, 2, 2).
        trans.localScale = Vector3.one * scale;
        // Both flags are combined with autoDespawn, so objectPool true with autoDespawn false sets
        // ObjectPool to false.
        SetAutoDespawn(trans, parent, objectPool && autoDespawn, objectDestroy && autoDespawn, null);
        return trans;
    }

    public Transform BulletSpawnEffect(ref List<AutoDespawnAfterParticle> listParticle, string effectName, Transform parent, Vector3 position, Vector3 eulerAngles, bool objectPool)
    {
        Transform trans = Spawn(_dicBulletEffect, effectName, SingleTon<ResourceManager>.Instance.LoadBulletEffectPrefab);
        if (trans == null)
            return null;

        trans.SetParent(parent);
        trans.position = position;
        trans.eulerAngles = eulerAngles;
        // Bullet effects never get ObjectDestroy, and their components are added to the caller's
        // ref list.
        SetAutoDespawn(trans, parent, objectPool, false, listParticle);
        return trans;
    }

    public Transform SpawnCreature(string modelId, Transform parent)
    {
        return SpawnChild(_dicCreature, modelId, parent, LoadCharacter);
    }

    public Transform SpawnGameObject(string name, Transform parent)
    {
        return SpawnChild(_dicGameObject, name, parent, LoadBattleStage);
    }

    public Transform SpawnGameSkinObject(string modelId, Transform parent)
    {
        return SpawnChild(_dicGameObject, modelId, parent, SingleTon<ResourceManager>.Instance.LoadNovelActor);
    }
    #endregion

    #region PreLoad
    private GameObject LoadCharacter(string name)
    {
        return Resources.Load("character/" + name, typeof(GameObject)) as GameObject;
    }

    private GameObject LoadBattleStage(string name)
    {
        return Resources.Load("battlestage/" + name, typeof(GameObject)) as GameObject;
    }

    /// <summary>
    /// 프리팹을 등록하고 count 개를 미리 만들어 둡니다.
    /// </summary>
    private Transform PreLoad(Dictionary<string, GameObject> dic, string name, int count, GameObject prefab)
    {
        if (string.IsNullOrEmpty(name) || prefab == null)
            return null;

        // Replaces any prefab already cached under that name.
        dic[name] = prefab;

        List<Transform> list = new List<Transform>();
        for (int i = 0; i < count; ++i)
            list.Add(Spawn(dic, name, null));
        // All copies are spawned before any is despawned, so count copies exist at once before all
        // go back to the pool.
        foreach (Transform trans in list)
            Despawn(trans);

        // Returns the prefab's own transform, not a spawned copy.
        return prefab.transform;
    }

    public Transform PreLoadFxEffectExPrefab(string name, int count, GameObject prefab)
    {
        return PreLoad(_dicFxEffect, name, count, prefab);
    }

    public Transform PreLoadFxEffectEx(string name, int count)
    {
        // If the loader finds nothing, PreLoad returns null and caches nothing.
        return PreLoad(_dicFxEffect, name, count, SingleTon<ResourceManager>.Instance.LoadFxEffectPrefab(name));
    }

    public Transform PreLoadBulletEffectExPrefab(string name, int count, GameObject prefab)
    {
        return PreLoad(_dicBulletEffect, name, count, prefab);
    }

    public Transform PreLoadBulletEffectEx(string name, int count)
    {
        return PreLoad(_dicBulletEffect, name, count, SingleTon<ResourceManager>.Instance.LoadBulletEffectPrefab(name));
    }

    public Transform PreLoadCreatureObjectPrefab(string name, int count, GameObject prefab)
    {
        return PreLoad(_dicCreature, name, count, prefab);
    }

    public Transform PreLoadGameObject(string name, int count, GameObject prefab)
    {
        return PreLoad(_dicGameObject, name, count, prefab);
    }

    /// <summary>
    /// 미리 그려 둘 렌더 텍스쳐: 그래픽 장치가 없으므로 할 일이 없습니다.
    /// </summary>
    public void OnPreRenderTexture()
    {
    }
    #endregion
}
