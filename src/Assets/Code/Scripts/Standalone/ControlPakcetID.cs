/*
 * Gives client-side names to server packet ids. Each constant is a uint cast of a member of the
 * S2C or CH2C enum. Because the constants are const, they can serve as switch case labels. A
 * member whose value doesn't fit in uint makes that constant fail to compile. The numbers are
 * fixed into any code that reads them at the time that code is compiled.
 */
namespace LO_ClientNetwork
{
    public static class ControlPakcetID
    {
        /// <summary>
        /// Names don't always match the member they alias; for example, S2C_LOGIN_OK is
        /// S2C_BATTLE_LOGIN_SUCCESS. Follow the right-hand side when tracing a packet.
        /// </summary>
        public const uint S2C_BATTLE_QUEST_UPDATE_NTF = (uint)S2C.S2C_QUEST_UPDATE_NTF;
        /// <summary>
        /// The chat-side constants from here through S2C_CHAT_SYSTEM_NOTICE come from CH2C rather
        /// than S2C.
        /// </summary>
        public const uint S2C_CHAT_INSTANT_NOTICE = (uint)CH2C.CH2C_INSTANT_NOTICE;
        public const uint S2C_CHAT_PRIVATE_ROOM_CREATE = (uint)CH2C.CH2C_FRIEND_CREATE_ROOM;
        public const uint S2C_CHAT_PRIVATE_ROOM_ENTER = (uint)CH2C.CH2C_FRIEND_ROOM_ENTER_NTF;
        public const uint S2C_CHAT_PRIVATE_ROOM_INVIT = (uint)CH2C.CH2C_FRIEND_CREATE_ROOM_NTF;
        public const uint S2C_CHAT_PRIVATE_ROOM_LEAVE = (uint)CH2C.CH2C_FRIEND_ROOM_LEAVE_NTF;
        public const uint S2C_CHAT_PRIVATE_ROOM_LEAVE_OK = (uint)CH2C.CH2C_FRIEND_ROOM_LEAVE;
        public const uint S2C_CHAT_SYSTEM_NOTICE = (uint)CH2C.CH2C_SYSTEM_NOTICE;
        public const uint S2C_EXP_UPDATE_NTF = (uint)S2C.S2C_ACCOUNT_EXP;
        public const uint S2C_GAME_BATTLE_END = (uint)S2C.S2C_BATTLE_LOGOUT;
        public const uint S2C_GAME_GM_CONTENTS_ACK = (uint)S2C.S2C_GM_MESSAGE;
        public const uint S2C_GAME_ITEMTABLE_UPDATE_NTF = (uint)S2C.S2C_ITEM_UPDATE;
        public const uint S2C_GAME_WAVE_BEGIN = (uint)S2C.S2C_CHANGE_WAVE_BEGIN;
        public const uint S2C_LOGIN_FAIL = (uint)S2C.S2C_BATTLE_LOGIN_FAIL;
        public const uint S2C_LOGIN_OK = (uint)S2C.S2C_BATTLE_LOGIN_SUCCESS;
        public const uint S2C_PCBASE_HP_NTF = (uint)S2C.S2C_HP;
        public const uint S2C_PCINFO_CREATE_OK = (uint)S2C.S2C_CREATEPC_SUCCESS;
        public const uint S2C_PCINFO_EXP_NTF = (uint)S2C.S2C_PCINFO;
        public const uint S2C_PCINFO_LEVEL_NTF = (uint)S2C.S2C_PC_LEVEL;
        public const uint S2C_RECONNECT = (uint)S2C.S2C_RECONNECT;
        public const uint S2C_RESTORE_ADD_OK = (uint)S2C.S2C_FAST_PCRESTORE;
        public const uint S2C_SKILL_LEVELUP_OK = (uint)S2C.S2C_SKILL_LEVELUP;
        public const uint S2C_SKILL_SELECT_FAIL = (uint)S2C.S2C_SKILL_SELECT_FAIL;
        public const uint S2C_STAGEINFO_CLEAR_NTF = (uint)S2C.S2C_STAGECLEAR_UPDATE;
        public const uint S2C_STAGE_CLEAR = (uint)S2C.S2C_ENTER_STAGE_FAIL;
        public const uint S2C_STAGE_RESOURCE_SYNC = (uint)S2C.S2C_LOAD_STAGE_RESOURCE;
        public const uint S2C_SYNC_ACTORINFO_NTF = (uint)S2C.S2C_SYNC_ACTORINFO_NTF;
        public const uint S2C_SYNC_END_NTF = (uint)S2C.S2C_SYNC_END_NTF;
        public const uint S2C_VERSION_CHECK_FAIL = (uint)S2C.S2C_PACKET_VERSION_FAIL;
        public const uint S2C_VERSION_CHECK_OK = (uint)S2C.S2C_PACKET_VERSION_SUCCESS;
    }
}
