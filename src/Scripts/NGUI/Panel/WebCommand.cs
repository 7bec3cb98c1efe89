/*
 * Each member is the same-named C2W value narrowed to a byte.
 */
namespace LO_ClientNetwork
{
    public enum WebCommand : byte
    {
        C2W_CHECK_VERSION = (byte)C2W.C2W_CHECK_VERSION,
        C2W_CHANGE_NICKNAME = (byte)C2W.C2W_CHANGE_NICKNAME,
    }
}
