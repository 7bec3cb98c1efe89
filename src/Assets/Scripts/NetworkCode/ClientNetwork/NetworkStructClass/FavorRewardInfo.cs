/*
 * Pairs a ulong PC ID with a uint favor point amount.
 */
namespace LO_ClientNetwork
{
    public class FavorRewardInfo
    {
        public ulong PCID;
        public uint GiveFavorPoint;
    }
}
