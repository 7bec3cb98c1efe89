/*
 * Result with an int HP, a PC ID, a reward payload and a slot byte.
 */
namespace LO_ClientNetwork
{
    public class PCRestoreSlotResult : DefaultResult
    {
        public int HP;
        public ulong PCID;
        public WebGiveRewardInfo RewardInfo;
        public byte SlotNo;
    }
}
