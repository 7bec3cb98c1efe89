/*
 * Result pairing a reward payload with a ulong target PC ID.
 */
namespace LO_ClientNetwork
{
    public class GiftResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public ulong TargetPCID;
    }
}
