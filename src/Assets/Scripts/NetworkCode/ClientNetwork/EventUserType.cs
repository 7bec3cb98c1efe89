/*
 * Gives uint names to three profile-setting message codes, each cast from its C2W enum member.
 */
namespace LO_ClientNetwork
{
    public static class EventUserType
    {
        public const uint TELL_W2C_SET_PROFILE_TEXT = (uint)C2W.C2W_SET_PROFILE_TEXT;
        public const uint TELL_W2C_SET_MASTER_PC = (uint)C2W.C2W_SET_MASTER_PC;
        public const uint TELL_W2C_SET_MASTER_SQUAD = (uint)C2W.C2W_SET_MASTER_SQUAD;
    }
}
