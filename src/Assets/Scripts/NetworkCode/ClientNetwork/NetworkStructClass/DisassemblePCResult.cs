/*
 * Result listing removed PC IDs alongside a reward payload.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class DisassemblePCResult : DefaultResult
    {
        public List<ulong> RemovePCIDList;
        public WebGiveRewardInfo RewardInfo;
    }
}
