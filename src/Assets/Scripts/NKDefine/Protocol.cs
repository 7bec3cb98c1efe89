/*
 * Names C2W packet ids as uint constants and as members of the nested Type enum. UNIT_RESTORE_ADD
 * and Type.PC_RESTORE_ADD carry the same C2W value, as uint and as int.
 */
namespace LO_ClientNetwork
{
    public static class Protocol
    {
        public const uint RESEARCH_BEGIN = (uint)C2W.C2W_RESEARCH_BEGIN;
        public const uint RESEARCH_CANCEL = (uint)C2W.C2W_RESEARCH_CANCEL;
        public const uint RESEARCH_UPDATE = (uint)C2W.C2W_RESEARCH_UPDATE;
        public const uint RESEARCH_USEITEM = (uint)C2W.C2W_RESEARCH_USEITEM;
        public const uint UNIT_RESTORE_ADD = (uint)C2W.C2W_PCRESTORE_ADD;

        public enum Type
        {
            PCWH_SETCORESLOT = (int)C2W.C2W_SET_CORESLOT,
            PC_LOCK_CHANGE_STATE = (int)C2W.C2W_PCLOCK_CHANGE_STATE,
            PC_RESTORE_ADD = (int)C2W.C2W_PCRESTORE_ADD,
        }
    }
}
