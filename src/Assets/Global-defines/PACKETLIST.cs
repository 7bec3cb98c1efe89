/*
 * Each W2C _ACK id takes the same number as its C2W request.
 */
namespace GlobalDefines
{
    public enum PACKETLIST
    {
        W2C_PCMAKING_CREATE_ACK = (int)LO_ClientNetwork.C2W.C2W_PCMAKING_CREATE,
        W2C_PCMAKING_ROBOT_CREATE_ACK = (int)LO_ClientNetwork.C2W.C2W_PCMAKING_ROBOT_CREATE,
    }
}
