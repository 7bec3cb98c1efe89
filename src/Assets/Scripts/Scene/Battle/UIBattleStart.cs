/*
 * A battle-start animation that returns itself to the UI pool instead of being destroyed.
 */
using UnityEngine;

public class UIBattleStart : UIAnimatorAni
{
    public override void DestroySelf()
    {   
        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(this.transform);
    }
}
