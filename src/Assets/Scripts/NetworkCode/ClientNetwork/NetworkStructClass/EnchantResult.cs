/*
 * Result with an enchant level and point, an item serial and a reward payload.
 */
namespace LO_ClientNetwork
{
    public class EnchantResult : DefaultResult
    {
        public int EnchantLevel;
        public uint EnchantPoint;
        public ulong ItemSN;
        public WebGiveRewardInfo RewardInfo;
    }
}
