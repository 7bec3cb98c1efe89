/*
 * Battle-spot state that spawns the spot's monsters and waits for all of them to settle into IDLE.
 * It then shows a speech bubble and plays the battle-start sound. It moves the FSM to
 * STATEREADYTOPLAY only when the bubble reports its end.
 */
using EventSystem.Msg;
using System.Collections;
using System.Linq;
using UnityEngine;

public class StageBattleSpot_Stop : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        MonoSingleton<BattleManager>.Instance.GenerateMonster();

        StartCoroutine(coMonsterStateCheck());
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {

    }

    public void BattleReady()
    {
        Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEREADYTOPLAY);
    }

    private IEnumerator coMonsterStateCheck()
    {
        // The enemy list is captured once, after GenerateMonster has run in Enter. Enemies added
        // later are not checked, and null entries are skipped.
        var ListMonster = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Enemy>().ToList();

        while (true)
        {
            bool _bEnd = true;

            for (int i = 0, count = ListMonster.Count; i < count; i++)
            {
                var _pMonster = ListMonster[i];

                if(_pMonster == null)
                    continue;

                if(_pMonster.Fsm.GetCurrentStateID() != GlobalDefines.eFSM_Creature_State.IDLE)
                {
                    _bEnd = false;
                    break;
                }
            }

            // With no enemies in the list, the loop ends on its first pass.
            if(_bEnd)
            {
                var _pMoster = ObjectPoolsUI.Instance.SpawnUIObject
                    ("UISpeechbubbledismay", UIRoot.list[0].transform).GetComponent<UISpeechbubbledismay>();

                GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance
                    .LoadAudioClipUI("battle_start"));

                // The state change waits for the bubble's callback, not for this check.
                _pMoster.SetEventEnd(() =>
                {
                    BattleReady();
                });

                yield break;
            }

            yield return null;
        }
    }
}
