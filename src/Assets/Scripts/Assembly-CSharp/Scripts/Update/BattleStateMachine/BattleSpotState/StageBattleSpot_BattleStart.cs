/*
 * Runs the opening of a stage battle. On entry it shows the stage and chapter title, advances to
 * the first spot and walks every character to its spawn point. It then waits until all of them are
 * back in IDLE before running a cutscene whose callback shows the mission-start banner. The banner
 * can also come from a MissionStart event, which Start subscribes to and OnDestroy removes. When
 * the banner ends, the camera is reset and the spot machine switches to STATEMOVE.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class StageBattleSpot_BattleStart : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    void Start()
    {
        // Subscribed in Start rather than Enter, so the subscription lasts for the object's
        // lifetime until OnDestroy.
        EventSystem.Handler.RegListner(this, EventSystem.eType.MissionStart);
    }

    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);
        Table_MapStage table = SingleTon<GameManager>.Instance.MapStage;
        // The title popup is only created when a chapter is set.
        if(SingleTon<GameManager>.Instance.MapChapter != null)
        {
            string chapterName = SingleTon<GameManager>.Instance.MapChapter.ChapterName;

            UIBGtitle bgTitle = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBGtitle")).GetComponent<UIBGtitle>();
            bgTitle.SetLocationText(table.StageName, chapterName);
        }

        // 게임 시작시 Spot 시작
        if (!MonoSingleton<StageMapData>.Instance.isEndSpot())
        {
            // Round is reset before the spot advances. If the map is already at its last spot,
            // nothing moves and no banner is started from here.
            MonoSingleton<BattleManager>.Instance.Round = 0;
            MonoSingleton<StageMapData>.Instance.NextSpot();
            StartCoroutine(coAnUnitMove());
        }
    }

    public override void Exit()
    {
        base.Exit();
        // Stops coAnUnitMove if the state is left before the characters settle, so its cutscene
        // and banner are not started afterwards.
        StopAllCoroutines();
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.MissionStart:
                EventSystem.Msg.MissionStart missionStart = msg as EventSystem.Msg.MissionStart;
                MissionStart();
                break;
        }
    }

    IEnumerator coAnUnitMove()
    {
        // The list is taken once, so creatures added later are neither moved nor waited on.
        var Character = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();
        for (int i = 0, nMax = Character.Count; i < nMax; i++)
        {
            Creature creature = Character[i];
            creature.SetMovePos(MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1));

            // Moves are staggered: the character at i = 2 starts after 2 * DELAY_SPOT_MOVE.
            EventSystem.Msg.NextSpotMove msg = new EventSystem.Msg.NextSpotMove(creature, i * GlobalDefines.Const.DELAY_SPOT_MOVE, null);
            msg.moveSpeed = MonoSingleton<BattleManager>.Instance.StartMoveSpeed;
            EventSystem.Handler.Broadcast(msg);
        }

        // Gives the broadcast moves a frame to take effect before the IDLE polling starts.
        yield return null;

        // 플레이어 이동이 끝나기 까지 기다림
        while (true)
        {
            bool end = true;
            for (int i = 0, nMax = Character.Count; i < nMax; i++)
            {
                Creature creature = Character[i];
                // Any character not in IDLE restarts the check on the next frame.
                if (creature.Fsm.GetCurrentStateID() != GlobalDefines.eFSM_Creature_State.IDLE)
                {
                    end = false;
                    break;
                }
            }
            if (end)
            {
                // If this tutorial starts, the coroutine ends without MissionStart, and the banner
                // then depends on a MissionStart event.
                if (SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.STAGE_BATTLE_1))
                {
                    yield break;
                }

                SingleTon<GameManager>.Instance.FindCutScene(1, 0, () =>
                {
                    MissionStart();
                });


                yield break;
            }
            yield return null;
        }
    }

    bool IsCollision(Transform target, Transform camTrans, Vector3 startPos)
    {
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

    private void MissionStart()
    {
        UIMissionStart missionStart = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIMissionStart")).GetComponent<UIMissionStart>();
        missionStart.SetEventEnd(() =>
        {
            MonoSingleton<MapCameraControl>.Instance.OnStartInit();

            Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEMOVE);
            // The value sent is spot length divided by ChrWaveMoveSpeed, i.e. crossing time:
            // length 20 at speed 5 gives 4.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NextSpotWaveUIMove(MonoSingleton<StageMapData>.Instance.SpotLength() / MonoSingleton<BattleManager>.Instance.ChrWaveMoveSpeed));

            KeyListener.GetClass().isPlaySequence = false;
        });
    }
}
