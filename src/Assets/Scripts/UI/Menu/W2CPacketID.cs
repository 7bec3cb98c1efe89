/*
 * Each constant is the matching C2W enum member cast to uint, so it follows that enum.
 */
namespace LO_ClientNetwork
{
    public static class W2CPacketID
    {
        public const uint C2W_SET_EQUIPITEM = (uint)C2W.C2W_SET_EQUIPITEM;
        public const uint C2W_UNSET_EQUIPITEM = (uint)C2W.C2W_UNSET_EQUIPITEM;
    }
}
