/*
 * Each _RESULT constant holds the number of the matching C2W request member, cast to uint. As a
 * result, a request and its result share one value.
 */
namespace LO_ClientNetwork
{
    public static class ePacketType
    {
        public const uint W2C_ATTENDANCE_LIST_RESULT = (uint)C2W.C2W_ATTENDANCE_LIST;
        public const uint W2C_FRIEND_LIST_RESULT = (uint)C2W.C2W_FRIEND_LIST;
        public const uint W2C_FRIEND_RECVLIST_RESULT = (uint)C2W.C2W_FRIEND_RECVLIST;
        public const uint W2C_SET_MASTER_PC_RESULT = (uint)C2W.C2W_SET_MASTER_PC;
    }
}
