/*
 * Each W2C_ constant takes the uint value of the C2W member with the same suffix, so it shares
 * that number.
 */
namespace LO_ClientNetwork
{
    public static class PACKET_ID
    {
        public const uint W2C_ATTENDANCE_LIST = (uint)C2W.C2W_ATTENDANCE_LIST;
        public const uint W2C_RESEARCH_UPDATE = (uint)C2W.C2W_RESEARCH_UPDATE;
        public const uint W2C_RESEARCH_USEITEM = (uint)C2W.C2W_RESEARCH_USEITEM;
    }
}
