/*
 * Once started, polls every frame until no creature in the battle manager's creature list has a
 * turn value at or above ACTIVE_ROUND and every creature's animator reports idle01 or idle02, then
 * broadcasts RoundEnded once.
 */
using EventSystem;
using EventSystem.Msg;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class BattleRoundEndChecker : MonoBehaviour
{
    List<Creature> _CreatureList = new List<Creature>();

    public void Init()
    {
        _CreatureList = MonoSingleton<BattleManager>.Instance.ListCreature;
    }

    public void CheckingStart()
    {
        // A restart cancels any earlier loop, so at most one RoundEnded broadcast is pending.
        StopAllCoroutines();
        StartCoroutine(CheckLoop_Normal());
    }

    IEnumerator CheckLoop_Normal()
    {
        while (true)
        {
            if (_CreatureList.Find(c => c.CurrentTurnValue >= GlobalDefines.Const.ACTIVE_ROUND) == null)
                if (_CreatureList.Find(c => c.Animator.GetCurrentAnimType() != GlobalDefines.eAndroidAnimationType.idle01 && c.Animator.GetCurrentAnimType() != GlobalDefines.eAndroidAnimationType.idle02) == null)
                    break;

            yield return null;
        }

        Handler.Broadcast(new RoundEnded());
    }
}
