/*
 * Caches GameObject prefabs by name in a static dictionary. GetPrefab falls back to Resources
 * under mainui/ and stores whatever it finds there, null included.
 */
using System.Collections.Generic;
using UnityEngine;

public static class PrefabLoader
{
    private static Dictionary<string, GameObject> _dicPrefab = new Dictionary<string, GameObject>();

    public static void AddPrefab(string name, GameObject prefab)
    {
        _dicPrefab[name] = prefab;
    }

    public static GameObject GetPrefab(string name)
    {
        GameObject prefab;
        // A null entry is reloaded on each call; this covers a name never found and a destroyed
        // prefab, since Unity's == treats a destroyed object as null.
        if (!_dicPrefab.TryGetValue(name, out prefab) || prefab == null)
        {
            prefab = Resources.Load("mainui/" + name, typeof(GameObject)) as GameObject;
            _dicPrefab[name] = prefab;
        }
        return prefab;
    }

    public static void GetPreLoadUI(string name)
    {
        GetPrefab(name);
    }
}
