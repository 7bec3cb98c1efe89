/*
 * A DefaultResult carrying one reward info and attendance entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class AttendanceResult : DefaultResult
    {
        public WebGiveRewardInfo RewardInfo;
        public List<AttendanceInfo> RewardList;
    }
}
