/*
 * Wraps a pool named Creature that survives scene loads, and spawns and despawns creature prefabs
 * through it. When no pool by that name exists, it falls back to plain Instantiate and Destroy.
 */
using PathologicalGames;
using UnityEngine;

public class CreaturePool : SingleTon<CreaturePool>
{
    private PathologicalGames.SpawnPool _creaturePool;

    public void Awake()
    {
        _creaturePool = PoolManager.Pools.Create("Creature");
        _creaturePool.dontDestroyOnLoad = true;
    }

    public void AddPool(GameObject go)
    {
        _creaturePool.CreatePrefabPool(new PrefabPool(go.transform));

        // Spawning and then despawning once leaves an idle instance waiting in the new prefab
        // pool.
        DeSpawn(Spawn(go));
    }

    public GameObject Spawn(GameObject prefab)
    {
        if (PoolManager.Pools.ContainsKey("Creature"))
        {
            return PoolManager.Pools["Creature"].Spawn(prefab).gameObject;
        }

        return GameObject.Instantiate(prefab);
    }

    public void DeSpawn(GameObject go)
    {
        if (PoolManager.Pools.ContainsKey("Creature"))
        {
            PoolManager.Pools["Creature"].Despawn(go.transform);
        }
        else
        {
            GameObject.Destroy(go);
        }
    }
}
