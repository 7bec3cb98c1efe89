/*
 * Returns this object's transform to the object pool when OnFinishDestory is called.
 */
using UnityEngine;

public class Char_Action_Text : MonoBehaviour {
    public void OnFinishDestory()
    {
        MonoSingleton<ObjectPools>.Instance.Despawn(transform);
    }

}
