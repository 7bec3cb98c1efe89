/*
 * Result with a new QuestInfo list, a reward payload and a list of rewarded quest indexes.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class QuestRewardResult : DefaultResult
    {
        public List<QuestInfo> NewQuestList;
        public WebGiveRewardInfo RewardInfo;
        public List<ulong> RewardQuestIdxList;
    }
}
