/*
 * Result listing removed item serial numbers alongside a reward payload.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class DisassembleItemResult : DefaultResult
    {
        public List<ulong> RemoveItemSNList;
        public WebGiveRewardInfo RewardInfo;
    }
}
