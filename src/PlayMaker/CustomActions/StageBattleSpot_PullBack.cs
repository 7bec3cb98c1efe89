/*
 * Battle-spot state for retreating. On entry it steps the map back one spot and walks every
 * character off toward -x. After a wait it asks the server to log out of the battle, and it loads
 * the next scene when the server replies. The scene name arrives as the first Enter parameter and
 * is kept until that reply comes. Exit stops the walk coroutine and drops the packet listener, so
 * leaving before PullBackTime has passed means no logout is sent.
 */
using LO_ClientNetwork;
using System.Collections;
using System.Linq;
using UnityEngine;

public class StageBattleSpot_PullBack : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    private string sceneName;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);
        
        EventSystem.Handler.Broadcast(new EventSystem.Msg.PullBack());
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleMapCameraStart(false));

        MonoSingleton<StageMapData>.Instance.PrevSpot();
        StartCoroutine(coAnUnitMove());

        // A non-string parameter leaves sceneName null; a null parameter keeps the previous value.
        if(param1 != null)
            sceneName = param1 as string;

        // Listening starts after the coroutine begins. Because the coroutine's first yield is a
        // timed wait, the listener is in place before the logout request goes out.
        EventManager.BattleStartListening
            (this, (uint)PACKET_BATTLE.S2C_BATTLE_LOGOUT, HandlerPacketBattleLogOut);

        SquadInfo _pPartyInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();

        ClientPcInfo _pPcInfo = Common.GetLeaderPcInfo(_pPartyInfo);

        if(_pPcInfo != null)
            GameSoundManager.Instance.PlayVoice(_pPcInfo.Index,
                GlobalDefines.VOICETYPE.PULLBACK);
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();

        EventManager.StopListening(this);
    }

    private void HandlerPacketBattleLogOut(IPacketHandler obj)
    {
        S2C_BATTLE_LOGOUT _pResAck = obj as S2C_BATTLE_LOGOUT;

        SceneBase.Instance.ShowWaitMessage(false);

        // Loads the sceneName that was stored in Enter.
        SingleTon<GameManager>.Instance.BattleLoadeScene(sceneName, 
            GlobalDefines.eBattleLoadingType.BattleOutScreen);
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
    }

    private IEnumerator coAnUnitMove()
    {
        var _pCharacters = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Character>().ToList();

        for (int i = 0, count = _pCharacters.Count; i < count; i++)
        {
            var _pUnit = _pCharacters[i];

            // The spawn transform itself, not a copy of its position, is shifted 1000 units toward
            // -x and then used as the move target.
            var _pTrans = MonoSingleton<StageMapData>.Instance.GetSwapnTransform((_pUnit.LineSpot - 1));
            
            var _pPos = _pTrans.position;

            _pPos.x -= 1000f;

            _pTrans.position = _pPos;

            _pUnit.SetMovePos(_pTrans);

            // Each unit's start is staggered by its index: unit 0 moves at once, and unit 2 moves
            // after twice DELAY_SPOT_MOVE.
            EventSystem.Handler.BroadcastLast
                (new EventSystem.Msg.NextSpotMove(_pUnit, i * GlobalDefines.Const.DELAY_SPOT_MOVE, null)
                {
                    moveSpeed = MonoSingleton<BattleManager>.Instance.PullBackSpeed,
                });
        }

        yield return new WaitForSeconds(MonoSingleton<BattleManager>.Instance.PullBackTime);

        // After the retreat time, the wait message is shown and the logout request is sent. The
        // logout flag and the stopped connection check follow the request.
        SceneBase.Instance.ShowWaitMessage();

        var _pSendInfo = new C2S_BATTLE_LOGOUT { };

        SingleTon<Network>.Instance.SendBattle(C2S.C2S_BATTLE_LOGOUT, _pSendInfo);

        SingleTon<GameManager>.Instance.IsSendLogout = true;

        MonoSingleton<BattleManager>.Instance.StopCheckConnect();
    }

    private IEnumerator coCamMove()
    {
        Transform camTrans = BattleCamera.Instance.transform;
        Transform target = MonoSingleton<StageMapData>.Instance.GetCamPositon();

        Vector3 vStart = camTrans.position;
        // Moves the camera at a fixed speed per second along the direction it had at the start,
        // and snaps it onto the target once IsCollision reports arrival.
        Vector3 moveDir = (target.position - camTrans.position).normalized;

        while (true)
        {
            camTrans.position += moveDir * GlobalDefines.Const.SPOT_CAM_MOVE_SPEED * Time.deltaTime;

            if (IsCollision(target, camTrans, vStart))
            {
                camTrans.position = target.position;
                break;
            }

            yield return null;
        }
    }

    private bool IsCollision(Transform target, Transform camTrans, Vector3 startPos)
    {
        // Arrival means either overshooting (being farther from the start than the target is) or
        // coming within 1 unit of the target. Example: with the start at 0, the target at 10 and
        // steps of 3, the camera reaches 3, 6, 9 (1 away, which is not under 1) and then 12, which
        // overshoots.
        float currDistance = Mathf.Abs((camTrans.position - startPos).magnitude);
        float targetDistance = Mathf.Abs((target.transform.position - startPos).magnitude);

        if (currDistance > targetDistance)
            return true;

        float dis = Mathf.Abs((camTrans.transform.position - target.transform.position).magnitude);
        float err = 1.0f;

        if (dis < err)
            return true;

        return false;
    }
}
