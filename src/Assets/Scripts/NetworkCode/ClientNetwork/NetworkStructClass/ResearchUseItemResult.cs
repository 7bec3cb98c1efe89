/*
 * Result pairing a reward payload with a ResearchInfo under SuccessInfo.
 */
namespace LO_ClientNetwork
{
    public class ResearchUseItemResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public ResearchInfo SuccessInfo;
    }
}
