/*
 * Result pairing a new ResearchInfo with a reward payload.
 */
namespace LO_ClientNetwork
{
    public class ResearchBeginResult : DefaultResult
    {
        public ResearchInfo NewInfo;
        public WebGiveRewardInfo RewardInfo;
    }
}
