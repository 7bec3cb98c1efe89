/*
 * Lazy singleton for a MonoBehaviour type. Instance first searches the scene and otherwise builds
 * a new DontDestroyOnLoad object holding the component.
 */
using UnityEngine;

public class SingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
                if (_instance == null)
                {
                    // made inactive first so that Instance is set before its Awake runs
                    GameObject go = new GameObject(typeof(T).Name);
                    go.SetActive(false);
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<T>();
                    go.SetActive(true);
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// Returns the cached instance without searching or creating one, so it can be null.
    /// </summary>
    public static T GetInstance()
    {
        return _instance;
    }

    public virtual void OnDestroy()
    {
        // Clears the cache only when the cached instance is the one being destroyed, so destroying
        // a duplicate does not clear it.
        if (_instance == this)
            _instance = null;
    }
}
