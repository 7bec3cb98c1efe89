/*
 * Spawns NGUI prefabs through a SpawnPool named ObjectPoolsUI, created on first use. Prefabs come
 * from ResourceManager. Spawned transforms are tracked in a set, so Despawn returns pooled
 * instances to the pool and destroys anything else. PreLoadUIObject spawns and then despawns count
 * instances so later spawns can reuse them.
 */
using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;

/// <summary>
/// 전투 UI 오브젝트 풀 (PoolManager 의 SpawnPool 사용)
/// </summary>
public class ObjectPoolsUI : MonoSingleton<ObjectPoolsUI>
{
    private SpawnPool _pool;
    private HashSet<Transform> _spawned = new HashSet<Transform>();

    private SpawnPool Pool
    {
        get
        {
            if (_pool == null)
                _pool = PoolManager.Pools.Create("ObjectPoolsUI");
            return _pool;
        }
    }

    /// <summary>
    /// 풀을 씬 오브젝트 아래에 두어 씬과 함께 지워지게 합니다.
    /// </summary>
    public void Init(Transform parent)
    {
        transform.parent = parent;
        // Puts the pool under this object, which Init has just placed under parent.
        Pool.transform.parent = transform;
    }

    public void PreLoadUIObject(string name, int count)
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < count; ++i)
            list.Add(SpawnUIObject(name, Pool.transform));
        foreach (Transform trans in list)
            Despawn(trans);
    }

    public Transform SpawnUIObject(string name, Transform parent)
    {
        GameObject prefab = SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct(name);
        if (prefab == null)
            return null;

        Transform trans = Pool.Spawn(prefab);
        _spawned.Add(trans);

        // SetParent with false keeps local values; the resets below then put the object at the
        // parent's origin at unit scale.
        trans.SetParent(parent, false);
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
        // Sets the layer on the whole spawned hierarchy to match the parent.
        NGUITools.SetLayer(trans.gameObject, parent.gameObject.layer);
        return trans;
    }

    public void Despawn(Transform trans)
    {
        if (trans == null)
            return;

        // Remove returns false for transforms this class didn't spawn or has already despawned,
        // and those are destroyed instead.
        if (_spawned.Remove(trans))
            Pool.Despawn(trans);
        else
            Destroy(trans.gameObject);
    }
}
