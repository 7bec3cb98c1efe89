/*
 * Result naming a PC ID and skin key under ApplyPCID and ApplySkinKeyString.
 */
namespace LO_ClientNetwork
{
    public class SetSkinResult : DefaultResult
    {
        public ulong ApplyPCID;
        public string ApplySkinKeyString;
    }
}
