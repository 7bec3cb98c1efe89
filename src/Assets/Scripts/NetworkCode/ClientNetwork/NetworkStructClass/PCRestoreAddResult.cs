/*
 * Result pairing a PCRestoreSlotInfo under RegInfo with a reward payload.
 */
namespace LO_ClientNetwork
{
    public class PCRestoreAddResult : DefaultResult
    {
        public PCRestoreSlotInfo RegInfo;
        public WebGiveRewardInfo RewardInfo;
    }
}
