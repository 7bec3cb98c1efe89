/*
 * Each member takes the int value of the same-named S2C member.
 */
namespace LO_ClientNetwork
{
    public enum PACKET_BATTLE
    {
        S2C_BATTLE_LOGOUT = (int)S2C.S2C_BATTLE_LOGOUT,
        S2C_START_NEW_TURN = (int)S2C.S2C_START_NEW_TURN,
        S2C_CHANGE_ROUND = (int)S2C.S2C_CHANGE_ROUND,
    }
}
