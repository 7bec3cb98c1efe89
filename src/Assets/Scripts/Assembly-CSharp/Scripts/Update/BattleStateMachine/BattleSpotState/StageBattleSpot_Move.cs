/*
 * Carries the party and camera from the current spot to the next. Enter advances the spot and
 * pauses spot movement. Movement then resumes at once for wave 0, or after a cutscene for later
 * waves. On a new stage in manual mode it stays paused while the squad panel opens. The character
 * moves and the camera coroutine both read _pause, which OnEvent updates from SpotMovePause
 * broadcasts. The last character's arrival switches to STATESTOP and restarts connection checks.
 * When no spot or wave group remains, every character enters VICTORY instead.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class StageBattleSpot_Move : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    /// <summary>
    /// Set when the walk completes or the victory branch runs; Exit then snaps the camera to the
    /// spot's camera point.
    /// </summary>
    bool _stateStop;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);
        // The state object is reused, so every flag is reset on each Enter.
        _pause = false;
        _stateStop = false;
        _nextStage = false;

        // Registered before the pause broadcast below, so this state receives its own
        // SpotMovePause(true).
        EventSystem.Handler.RegListner(this, EventSystem.eType.SpotMovePause);

        EventSystem.Handler.Broadcast(new EventSystem.Msg.HideAllCreatureInfo(true));


        if (param1 != null)
        {
            // When given, param1 must be a bool; true selects the cutscene and squad-panel branch.
            _nextStage = (bool)param1;
        }

        // 게임 시작시 Spot 시작
        if (!MonoSingleton<StageMapData>.Instance.isEndSpot() && MonoSingleton<BattleManager>.Instance.WaveMobGroup.Count > 0)
        {
            // Reached only when spots remain and at least one wave monster group is left.
            MonoSingleton<BattleManager>.Instance.Round = 0;
            MonoSingleton<StageMapData>.Instance.NextSpot();
            EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraStart(false));
          // Paired with OnCheckConnect in the last character's end callback.
          MonoSingleton<BattleManager>.Instance.StopCheckConnect();
            // 우선 이동 정지
            EventSystem.Handler.Broadcast(new EventSystem.Msg.SpotMovePause(true));

            if (_nextStage == true)
            {
                // Everything below runs from the wave cutscene's callback.
                SingleTon<GameManager>.Instance.FindCutScene(MonoSingleton<BattleManager>.Instance.CurrentWaveNumber, 1,() =>
                {
                    if (GameOption.BattleAuto == false)
                    {
                        // The panel opens when param2 is absent or true. In this branch nothing
                        // unpauses movement, so it stays paused.
                        if (param2 == null || (bool)param2 == true)
                        {
                            Panel_StageBattleSquad panelSquad = (Panel_StageBattleSquad) MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject(
                                "Panel_StageBattleSquad",
                                ((Component) UIRoot.list[0]).transform).GetComponent<Panel_StageBattleSquad>();

                            if (param3 != null)
                            {
								LO_ClientNetwork.S2C_CHANGE_WAVE_BEGIN waveBegin = param3 as LO_ClientNetwork.S2C_CHANGE_WAVE_BEGIN;
								// param3 may carry S2C_CHANGE_WAVE_BEGIN. With IsApplyOpenUI == 1,
								// the named actor shows a special action and the panel is told the
								// next enemies.
								if (waveBegin != null && waveBegin.IsApplyOpenUI == 1)
								{
									Creature creature = MonoSingleton<BattleManager>.Instance.GetCreature((ulong)waveBegin.OpenUI_ActorID);
									if (creature != null)
									{
										EventSystem.Handler.Broadcast(new EventSystem.Msg.SpecialAction(creature, string.Empty, Localization.Get("342")));
									}
						
									panelSquad.OnNextEnemy(MonoSingleton<BattleManager>.Instance.GetCurrentMonsterEnterInfo());
								}
                            }
                        }
                    }
                    else
                    {
                        // Auto battle skips the panel: the next wave's cutscene runs, and then
                        // movement resumes.
                        SingleTon<GameManager>.Instance.FindCutScene(MonoSingleton<BattleManager>.Instance.CurrentWaveNumber + 1, 0, () =>
                        {
                            _pause = false;
                            EventSystem.Handler.Broadcast(new EventSystem.Msg.SpotMovePause(false));
                        });
                    }
                });
            }
            else if (MonoSingleton<BattleManager>.Instance.CurrentWaveNumber != 0)
            {
                // Later waves that are not a new stage resume after the next wave's cutscene; wave
                // 0 resumes at once below.
                SingleTon<GameManager>.Instance.FindCutScene(MonoSingleton<BattleManager>.Instance.CurrentWaveNumber + 1, 0, () =>
                {
                    EventSystem.Handler.Broadcast(new EventSystem.Msg.SpotMovePause(false));
                });
            }
            else
            {
                // 우선 이동 정지 해제
                EventSystem.Handler.Broadcast(new EventSystem.Msg.SpotMovePause(false));
            }

            // The moves copy _pause when their messages are built here; the camera coroutine reads
            // it every frame.
            coAnUnitMove();
            StartCoroutine(coCamMove());
        }
        else
        {
            var character = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();
            for (int i = 0, nMax = character.Count; i < nMax; i++)
            {
                // Set inside the loop, so with no characters it stays false and Exit does not snap
                // the camera.
                _stateStop = true;
                character[i].Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.VICTORY);
            }
        }
    }

    public override void Exit()
    {
        base.Exit();

        StopAllCoroutines();

        // Snaps only when both singletons still exist and the walk or victory branch finished.
        if(MonoSingleton<BattleCamera>.Instance != null && MonoSingleton<StageMapData>.Instance != null && _stateStop)
        {
            Transform camTrans = MonoSingleton<BattleCamera>.Instance.transform;
            Transform target = MonoSingleton<StageMapData>.Instance.GetCamPositon();
            camTrans.position = target.position;
        }
    }

    bool _pause;
    bool _nextStage;

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.SpotMovePause:
                EventSystem.Msg.SpotMovePause pause = msg as EventSystem.Msg.SpotMovePause;
                _pause = pause.pause;
                break;
        }
    }

    /// <summary>
    /// Sends one staggered move per character toward the next spot's spawn points at
    /// ChrWaveMoveSpeed. Only the last-indexed move gets an end callback, so the state changes when
    /// that character arrives. With no characters, no callback exists and STATESTOP is not reached
    /// from here.
    /// </summary>
    void coAnUnitMove()
    {
        var character = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();

        for (int i = 0, nMax = character.Count; i < nMax; i++)
        {
            var creature = character[i];
            creature.SetMovePos(MonoSingleton<StageMapData>.Instance.GetSwapnTransform(creature.LineSpot - 1));
            var msg = new EventSystem.Msg.NextSpotMove(creature, i * GlobalDefines.Const.DELAY_SPOT_MOVE, null);
            msg.moveSpeed = MonoSingleton<BattleManager>.Instance.ChrWaveMoveSpeed;

            if (i == nMax - 1)
            {
                msg.pEndedDelegate = () =>
                {
                    _stateStop = true;
                    Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATESTOP);
                    MonoSingleton<BattleManager>.Instance.OnCheckConnect();
                };
            }
            msg.Pause = _pause;
            EventSystem.Handler.Broadcast(msg);
        }
    }

    IEnumerator coCamMove()
    {
        Transform camTrans = MonoSingleton<BattleCamera>.Instance.transform;
        Transform target = MonoSingleton<StageMapData>.Instance.GetCamPositon();

        Vector3 vStart = camTrans.position;
        Vector3 moveDir = (target.position - camTrans.position).normalized;
        while (true)
        {
            if (!_pause)
            {
                // Uses the same speed as the characters so the camera keeps pace; paused frames do
                // not move it.
                camTrans.position += moveDir*MonoSingleton<BattleManager>.Instance.ChrWaveMoveSpeed*Time.deltaTime;
                if (IsCollision(target, camTrans, vStart))
                {
                    camTrans.position = target.position;
                    break;
                }
            }
            yield return null;
        }
    }

    bool IsCollision(Transform target,Transform camTrans,Vector3 startPos)
    {
        // Same arrival test as the other spot states: past the target's distance from startPos, or
        // within 1 unit of it.
        float camMag = Mathf.Abs( (camTrans.position - startPos).magnitude);
        float targetMag = Mathf.Abs((target.transform.position - startPos).magnitude);
        if (camMag > targetMag)
        {
            return true;
        }

        float tempMag = Mathf.Abs((camTrans.transform.position - target.transform.position).magnitude);
        const float tempThis = 1.0f;
        if(tempMag < tempThis)
        {
            return true;
        }

        return false;
    }
}
