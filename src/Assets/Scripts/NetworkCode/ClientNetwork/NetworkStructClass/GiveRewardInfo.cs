/*
 * Reward bundle of four uint currency amounts plus a list of ItemInfo items and a list of
 * GiveRewardPCInfo entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class GiveRewardInfo
    {
        public uint Cash;
        public List<ItemInfo> ItemRewardList;
        public uint Metal;
        public uint Nutrient;
        public List<GiveRewardPCInfo> PCRewardList;
        public uint Power;
    }
}
