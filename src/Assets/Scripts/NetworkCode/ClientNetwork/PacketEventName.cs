/*
 * Maps web response events to ids: each constant is the numeric value of the C2W request it
 * answers. WebManager stores the request id of each received packet and fires
 * EventManager.TriggerWebEvent with it, so a listener registered under one of these constants
 * receives the response to that request. Because these are const, their values are copied into the
 * calling code at compile time, so a change to C2W requires rebuilding that code.
 */
namespace LO_ClientNetwork
{
    public static class PacketEventName
    {
        public const uint E_W2C_ACCEPT_TERMS = (uint)C2W.C2W_ACCEPT_TERMS;
        public const uint E_W2C_ACHIEVEMENT_COMPLETE_LIST = (uint)C2W.C2W_ACHIEVEMENT_COMPLETE_LIST;
        public const uint E_W2C_ACHIEVEMENT_ING_LIST = (uint)C2W.C2W_ACHIEVEMENT_ING_LIST;
        public const uint E_W2C_CHECK_VERSION = (uint)C2W.C2W_CHECK_VERSION;
        public const uint E_W2C_CHECK_WAITING = (uint)C2W.C2W_CHECK_WAITING;
        public const uint E_W2C_COLLECTION_LIST = (uint)C2W.C2W_COLLECTION_LIST;
        public const uint E_W2C_COLLECTION_REWARD_SQLIST = (uint)C2W.C2W_COLLECTION_REWARD_SQLIST;
        public const uint E_W2C_CURRENCY_INFO = (uint)C2W.C2W_CURRENCY_INFO;
        public const uint E_W2C_EQUIPMAKING_LIST = (uint)C2W.C2W_EQUIPMAKING_LIST;
        public const uint E_W2C_EXPLORATION_INGINFO = (uint)C2W.C2W_EXPLORATION_INGINFO;
        public const uint E_W2C_FRIEND_LIST = (uint)C2W.C2W_FRIEND_LIST;
        public const uint E_W2C_FRIEND_RECVLIST = (uint)C2W.C2W_FRIEND_RECVLIST;
        public const uint E_W2C_GET_SERVER_LIST = (uint)C2W.C2W_GET_SERVER_LIST;
        public const uint E_W2C_INVEN_ITEMLIST = (uint)C2W.C2W_INVEN_ITEMLIST;
        /// <summary>
        /// For example, a login reply is delivered under (uint)C2W.C2W_LOGIN, so a listener for
        /// E_W2C_LOGIN receives the W2C_LOGIN packet.
        /// </summary>
        public const uint E_W2C_LOGIN = (uint)C2W.C2W_LOGIN;
        public const uint E_W2C_MAIL_INFO = (uint)C2W.C2W_MAIL_INFO;
        /// <summary>
        /// The response to this request is parsed by W2C_PCLIST rather than by a class named after
        /// the constant, because WebManager maps this id by hand.
        /// </summary>
        public const uint E_W2C_PC2S_LIST = (uint)C2W.C2W_PC2S_LIST;
        public const uint E_W2C_PCMAKING_LIST = (uint)C2W.C2W_PCMAKING_LIST;
        public const uint E_W2C_PCRESTORE_SLOTLIST = (uint)C2W.C2W_PCRESTORE_SLOTLIST;
        public const uint E_W2C_RESEARCHQUEST_LIST = (uint)C2W.C2W_RESEARCHQUEST_LIST;
        public const uint E_W2C_RESEARCH_LIST = (uint)C2W.C2W_RESEARCH_LIST;
        public const uint E_W2C_SET_MASTER_SQUAD = (uint)C2W.C2W_SET_MASTER_SQUAD;
        public const uint E_W2C_SET_PC_TO_SQUAD = (uint)C2W.C2W_SET_PC_TO_SQUAD;
        public const uint E_W2C_SHOP_BUY_INFO = (uint)C2W.C2W_SHOP_BUY_INFO;
        public const uint E_W2C_SHOP_DATA = (uint)C2W.C2W_SHOP_DATA;
        public const uint E_W2C_SQUAD_LIST = (uint)C2W.C2W_SQUAD_LIST;
        public const uint E_W2C_STAGECLEAR_LIST = (uint)C2W.C2W_STAGECLEAR_LIST;
        public const uint E_W2C_STORY_INGLIST = (uint)C2W.C2W_STORY_INGLIST;
        public const uint E_W2C_STORY_SUCCESSLIST = (uint)C2W.C2W_STORY_SUCCESSLIST;
        public const uint E_W2C_TIMEQUEST_LIST = (uint)C2W.C2W_TIMEQUEST_LIST;
        public const uint E_W2C_UNSET_PC_TO_SQUAD = (uint)C2W.C2W_UNSET_PC_TO_SQUAD;
    }
}
