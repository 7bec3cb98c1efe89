/*
 * Swaps the squad on the field. The incoming squad (or the friend list) is generated and placed
 * 100 units left of its spawn points one spot back, then walked in. At the same time the current
 * characters walk to spawn points two spots back and are removed. Every move's end callback bumps
 * _endCount. Once the count equals the number of moving creatures, the spot is restored, the wait
 * message is hidden, the machine moves to STATEMOVE and the creature info UI is rebuilt for the
 * new squad.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageBattleSpot_ChangeSquad : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
#region Transition

    /// <summary>
    /// Set from param1; byte.MaxValue (255) selects the friend list instead of a squad. If param1
    /// is null, it keeps the value from the previous entry.
    /// </summary>
    int _enterSquadIndex;
    /// <summary>
    /// Counts finished moves from both the incoming and the outgoing groups.
    /// </summary>
    int _endCount;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);

        // Reset before any move is broadcast, so only this entry's callbacks are counted.
        _endCount = 0;

        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraStart(false));
        // Pauses spot movement for the whole swap.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SpotMovePause(true));

        if (param1 != null)
        {
            _enterSquadIndex = (int) param1;
        }

        StartCoroutine(coAnUnitMove());
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
        EventManager.StopListening(this);
    }

    #endregion

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
    }

    IEnumerator coAnUnitMove()
    {
        var Character = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();

        // 등장할 군단
        List<Creature> enterChr = new List<Creature>();

        // 친구전트로 돌입
        if (_enterSquadIndex == byte.MaxValue)
        {
            enterChr = MonoSingleton<BattleManager>.Instance.GenerateAllCharacter(SingleTon<GameManager>.Instance.PCEnterFriendList);
        }

        // 군단으로 돌입
        else
        {
            enterChr = MonoSingleton<BattleManager>.Instance.GenerateAllCharacter(_enterSquadIndex, false);
        }

        // First step back: incoming spawn transforms are read from the previous spot.
        MonoSingleton<StageMapData>.Instance.PrevSpot();

        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true, true, false);

        for (int i = 0, nMax = enterChr.Count; i < nMax; i++)
        {
            Creature creature = enterChr[i];

            Transform swapPoint = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1);

            Vector3 defPos = swapPoint.position;
            creature.SetMovePos(swapPoint);
            Vector3 startPos = creature.transform.position;
            // Shifted 100 units along -x from where the creature stands after SetMovePos, so it
            // walks in from the left.
            startPos.x -= 100f;
            creature.transform.position = startPos;
            
            EventSystem.Msg.NextSpotMove msg = new EventSystem.Msg.NextSpotMove(creature, i * GlobalDefines.Const.DELAY_SPOT_MOVE, () =>
            {
                ++_endCount;
            });

            msg.moveSpeed = MonoSingleton<BattleManager>.Instance.PullBackSpeed;
            EventSystem.Handler.Broadcast(msg);
        }

        // Second step back: outgoing characters head for spawn points two spots behind the entry
        // spot.
        MonoSingleton<StageMapData>.Instance.PrevSpot();

        for (int i = 0, nMax = Character.Count; i < nMax; i++)
        {
            Creature creature = Character[i];

            Transform swapPoint = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1);

            Vector3 defPos = swapPoint.position;
            swapPoint.position = defPos;

            creature.SetMovePos(swapPoint);

            EventSystem.Msg.NextSpotMove msg = new EventSystem.Msg.NextSpotMove(creature, i * GlobalDefines.Const.DELAY_SPOT_MOVE, () =>
            {
                // The creature variable is declared inside the loop, so each closure removes its
                // own character.
                MonoSingleton<BattleManager>.Instance.RemoveCreature(creature);
                ++_endCount;
            });
            msg.moveSpeed = MonoSingleton<BattleManager>.Instance.PullBackSpeed;
            EventSystem.Handler.Broadcast(msg);
        }

        // Waits for every move's callback: 3 outgoing plus 4 incoming needs _endCount 7. A move
        // that never calls back keeps this loop running.
        while (_endCount < Character.Count + enterChr.Count)
        {
            yield return null;
        }
        
        for (int i = 0; i < Character.Count; i++)
        {
            // Called for every outgoing character after the wait, in addition to the removal in
            // each move's callback.
            MonoSingleton<BattleManager>.Instance.RemoveCreature(Character[i]);
        }

        
        // Two PrevSpot calls and one NextSpot leave the map one spot back. STATEMOVE's entry then
        // advances a spot when spots and wave monsters remain.
        MonoSingleton<StageMapData>.Instance.NextSpot();

        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);

        // The extra arguments go to STATEMOVE's Enter as param1 = true and param2 = false. In
        // manual mode this takes the new-stage cutscene branch without opening the squad panel.
        MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEMOVE, true, false);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.DeleteAllCreature());
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreateCreatureInfo(enterChr));
        EventSystem.Handler.Broadcast(new EventSystem.Msg.AllCreatureShowSelect());
    }

    IEnumerator coCamMove()
    {
        // Moves the battle camera straight toward the spot's camera point at SPOT_CAM_MOVE_SPEED
        // per second, and snaps it there once IsCollision reports arrival.
        Transform camTrans = MonoSingleton<BattleCamera>.Instance.transform;
        Transform target = MonoSingleton<StageMapData>.Instance.GetCamPositon();

        Vector3 vStart = camTrans.position;
        Vector3 moveDir = (target.position - camTrans.position).normalized;
        while (true)
        {
            camTrans.position += moveDir * (float) GlobalDefines.Const.SPOT_CAM_MOVE_SPEED * Time.deltaTime;
            if (IsCollision(target, camTrans, vStart))
            {
                camTrans.position = target.position;
                break;
            }
            yield return null;
        }
    }

    bool IsCollision(Transform target, Transform camTrans, Vector3 startPos)
    {
        // Reports arrival when the camera is farther from startPos than the target is, or within 1
        // unit of the target. With the start at 0 and the target at 10, a camera at 10.3 gives
        // 10.3 > 10, which is true, so overshoot also counts.
        float camMag = Mathf.Abs((camTrans.position - startPos).magnitude);
        float targetMag = Mathf.Abs((target.transform.position - startPos).magnitude);
        if (camMag > targetMag)
        {
            return true;
        }

        float tempMag = Mathf.Abs((camTrans.transform.position - target.transform.position).magnitude);
        const float tempThis = 1.0f;
        if (tempMag < tempThis)
        {
            return true;
        }

        return false;
    }
}
