/*
 * Spawns floating damage numbers from a "UIDamage" pool under this object, and each one is
 * despawned after 2 seconds. Start loads the prefab and creates the pool, so Spawn depends on
 * Start having run. The camera properties fetch their default camera on first read when unset.
 */
using UnityEngine;
using PathologicalGames;

public class UIDamageSpawner : MonoSingleton<UIDamageSpawner>
{
    private GameObject prefabUIDamage = null;

    private Camera gameCamera = null;
    private Camera hudCamera = null;

    public Camera GameCamera
    {
        get
        {
            if (gameCamera == null)
            {
                // Falls back to Camera.main when unset and caches the result.
                gameCamera = Camera.main;
            }
            return gameCamera;
        }
        set
        {
            gameCamera = value;
        }
    }

    public Camera HUDCamera
    {
        get
        {
            if (hudCamera == null)
            {
                // Takes the first UICamera registered, so at least one must exist when this is
                // first read.
                hudCamera = UICamera.list[0].GetComponent<Camera>();
            }
            return hudCamera;
        }
        set
        {
            hudCamera = value;
        }
    }


    void Start()
    {
        prefabUIDamage = SingleTon<ResourceManager>.Instance.LoadUIPrefab("UIDamage");
        PoolManager.Pools.Create("UIDamage");
    }

    public void Spawn(Transform target, UIDamage.DamageFontType type, int damage, byte critical, bool following = false)
    {
        Transform cache = PoolManager.Pools["UIDamage"].Spawn(prefabUIDamage);
        // The despawn is scheduled right after spawning, with a 2-second delay.
        PoolManager.Pools["UIDamage"].Despawn(cache, 2.0f);
        cache.SetParent(transform);
        cache.GetComponent<UIDamage>().SetDamage(type, damage, following, target, critical);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Releases the prefab reference after the base singleton cleanup.
        prefabUIDamage = null;
    }
}
