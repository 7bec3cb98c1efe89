/*
 * Result pairing a PCMakingIngInfo record with a reward payload.
 */
namespace LO_ClientNetwork
{
    public class PCMakingCreateResult : DefaultResult
    {
        public PCMakingIngInfo IngInfo;
        public WebGiveRewardInfo RewardInfo;
    }
}
