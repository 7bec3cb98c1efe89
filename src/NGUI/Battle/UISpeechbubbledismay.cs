/*
 * Returns the speech bubble to the UI object pool instead of destroying it.
 */
using UnityEngine;

public class UISpeechbubbledismay : UIAnimatorAni {
	public override void DestroySelf()
	{
		MonoSingleton<ObjectPoolsUI>.Instance.Despawn(transform);
	}
}
