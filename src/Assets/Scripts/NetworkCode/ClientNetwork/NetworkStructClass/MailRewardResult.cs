/*
 * Result pairing a reward payload with a list of ulong mail indexes.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class MailRewardResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public List<ulong> RewardMailIndexList;
    }
}
