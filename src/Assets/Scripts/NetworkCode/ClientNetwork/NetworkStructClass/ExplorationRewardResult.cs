/*
 * Result with a reward payload, a byte squad index and a stage key; W2C_EXPLORATION_REWARD fills
 * it.
 */
namespace LO_ClientNetwork
{
    public class ExplorationRewardResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public byte SquadIndex;
        public string StageKeyString;
    }
}
