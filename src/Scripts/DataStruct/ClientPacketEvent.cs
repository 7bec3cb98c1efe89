/*
 * C2S_ENTER_STAGE holds the value of S2C_BATTLE_LOGIN_SUCCESS.
 */
namespace LO_ClientNetwork
{
    public enum ClientPacketEvent
    {
        C2S_ENTER_STAGE = (int)S2C.S2C_BATTLE_LOGIN_SUCCESS,
    }
}
