/*
 * Returns an effect to the object pool a given number of seconds after DoAutoDespawn and
 * broadcasts that it did.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDespawnAfterEffect : MonoBehaviour
{
    /// <summary>
    /// Disabling the object cancels any pending timer.
    /// </summary>
    void OnDisable()
    {
        StopAllCoroutines();
    }

    public void DoAutoDespawn(float despawnTime)
    {
        if (gameObject.activeSelf)
        {
            StartCoroutine(Checking(despawnTime));
        }
    }

    IEnumerator Checking(float despawnTime)
    {
        yield return new WaitForSeconds(despawnTime);
        if (gameObject.activeSelf)
        {
            MonoSingleton<ObjectPools>.Instance.Despawn(transform);
            EventSystem.Handler.Broadcast(new EventSystem.Msg.EffectDespawnedAutomatically(transform, null));
        }
    }
}
