/*
 * Result pairing a WebGiveRewardInfo payload with a troop key string.
 */
namespace LO_ClientNetwork
{
    public class CollectionRewardResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public string TroopKeyString;
    }
}
