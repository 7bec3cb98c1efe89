/*
 * Pairs a byte grade with a PC key string.
 */
namespace LO_ClientNetwork
{
    public class GiveRewardPCInfo
    {
        public byte Grade;
        public string PCKeyString;
    }
}
