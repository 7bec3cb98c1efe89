// Stand-in for PathologicalGames' SpawnPool: Spawn hands out a despawned instance of the prefab (or a new one), Despawn puts it back, inactive.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPool : MonoBehaviour
    {
        public string poolName = "";
        readonly List<PrefabPool> prefabPools = new List<PrefabPool>();
        bool keep;

        public bool dontDestroyOnLoad
        {
            get => keep;
            set { keep = value; if (value) DontDestroyOnLoad(gameObject); }
        }

        public PrefabPool CreatePrefabPool(PrefabPool prefabPool)
        {
            prefabPools.Add(prefabPool);
            return prefabPool;
        }

        public Transform Spawn(GameObject prefab)
        {
            var pool = prefabPools.Find(p => p.prefab == prefab.transform) ?? CreatePrefabPool(new PrefabPool(prefab.transform));
            pool.despawned.RemoveAll(t => t == null);
            Transform inst;
            if (pool.despawned.Count > 0)
            {
                inst = pool.despawned[0];
                pool.despawned.RemoveAt(0);
            }
            else
            {
                inst = Instantiate(prefab, transform).transform;
                inst.name = prefab.name;
            }
            pool.spawned.Add(inst);
            inst.gameObject.SetActive(true);
            return inst;
        }

        public void Despawn(Transform instance)
        {
            var pool = prefabPools.Find(p => p.spawned.Contains(instance));
            if (pool == null) return;
            pool.spawned.Remove(instance);
            pool.despawned.Add(instance);
            instance.gameObject.SetActive(false);
            instance.SetParent(transform);
        }

        public void Despawn(Transform instance, float seconds) => StartCoroutine(DespawnLater(instance, seconds));

        IEnumerator DespawnLater(Transform instance, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Despawn(instance);
        }

        void OnDestroy()
        {
            if (PoolManager.Pools.TryGetValue(poolName, out var p) && p == this) PoolManager.Pools.Remove(poolName);
        }
    }
}
