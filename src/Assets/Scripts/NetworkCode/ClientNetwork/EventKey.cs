/*
 * Names the uint event keys for friend responses. Each key equals a protocol enum member's numeric
 * value, so a response can be matched by the code its message carries.
 */
namespace LO_ClientNetwork
{
    public static class EventKey
    {
        public const uint NET_RESPONSE_FRIEND_ACCEPT = (uint)C2W.C2W_FRIEND_ACCEPT;
        public const uint NET_RESPONSE_FRIEND_ACCEPTALL = (uint)C2W.C2W_FRIEND_ACCEPT_ALL;
        /// <summary>
        /// Unlike its neighbours, this key takes its value from the CH2C enum rather than C2W.
        /// </summary>
        public const uint NET_RESPONSE_FRIEND_CREATEROOM = (uint)CH2C.CH2C_FRIEND_CREATE_ROOM;
        public const uint NET_RESPONSE_FRIEND_DENYALL = (uint)C2W.C2W_FRIEND_DENY_ALL;
        public const uint NET_RESPONSE_FRIEND_FINDLIST = (uint)C2W.C2W_FRIEND_FINDLIST;
        public const uint NET_RESPONSE_FRIEND_INVITE = (uint)C2W.C2W_FRIEND_INVITE;
        public const uint NET_RESPONSE_FRIEND_LIST = (uint)C2W.C2W_FRIEND_LIST;
        public const uint NET_RESPONSE_FRIEND_RECVLIST = (uint)C2W.C2W_FRIEND_RECVLIST;
        public const uint NET_RESPONSE_FRIEND_REMOVE = (uint)C2W.C2W_FRIEND_REMOVE;
        public const uint NET_RESPONSE_FRIEND_SEARCH = (uint)C2W.C2W_FRIEND_SEARCH;
    }
}
