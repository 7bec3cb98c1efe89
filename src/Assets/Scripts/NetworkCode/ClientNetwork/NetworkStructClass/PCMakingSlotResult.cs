/*
 * Result pairing a reward payload with a byte slot number.
 */
namespace LO_ClientNetwork
{
    public class PCMakingSlotResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public byte SlotNo;
    }
}
