using UnityEngine;

// leaving a battle: when the server confirms the logout, back to the lobby
public class BattleLogOut : MonoBehaviour
{
    void Awake()
    {
        EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.S2C.S2C_BATTLE_LOGOUT, HandlerPacketBattleLogOut);
    }

    void OnDestroy()
    {
        EventManager.StopListening(this);
    }

    private void HandlerPacketBattleLogOut(LO_ClientNetwork.IPacketHandler obj)
    {
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false);
        SingleTon<GameManager>.Instance.BattleLoadeScene("Scene_Lobby", GlobalDefines.eBattleLoadingType.BattleOutScreen);
    }
}
