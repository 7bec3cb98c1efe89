/*
 * Keeps one instance of a MonoBehaviour type: Instance finds an existing object of T or makes a
 * new one carrying T, and OnDestroy empties the slot.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T _instance;

    public static T Instance
    {
        get
        {
            if (GetInstance() == null)
            {
                // made inactive first so that Instance is set before its Awake runs
                GameObject go = new GameObject(typeof(T).Name);
                go.SetActive(false);
                _instance = go.AddComponent<T>();
                go.SetActive(true);
            }
            return _instance;
        }
    }

    public static T GetInstance()
    {
        // While none exists, each call searches the scene again.
        if (_instance == null)
            _instance = FindObjectOfType<T>();
        return _instance;
    }

    public virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}
