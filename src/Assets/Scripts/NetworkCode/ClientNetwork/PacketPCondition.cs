/*
 * Packet conditions whose values are the S2C packet ids for HP and attack target.
 */
namespace LO_ClientNetwork
{
    public enum PacketPCondition
    {
        PACKET_P_HP = (int)S2C.S2C_HP,
        PACKET_P_ATTACK_TARGET = (int)S2C.S2C_ATTACK_TARGET,
    }
}
