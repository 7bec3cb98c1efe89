/*
 * Result carrying only a reward payload beside the inherited ErrorCode.
 */
namespace LO_ClientNetwork
{
    public class UseCouponResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
    }
}
