/*
 * Result pairing an EquipMakingIngInfo record with a reward payload.
 */
namespace LO_ClientNetwork
{
    public class EquipMakingCreateResult : DefaultResult
    {
        public EquipMakingIngInfo IngInfo;
        public WebGiveRewardInfo RewardInfo;
    }
}
