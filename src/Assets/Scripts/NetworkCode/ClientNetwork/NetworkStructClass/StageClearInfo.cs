/*
 * Stage record: int clear count, a MissionInfo list, a stage key and a ulong UID.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class StageClearInfo
    {
        public int ClearCount;
        public List<MissionInfo> MissionInfoList;
        public string StageKeyString;
        public ulong UID;
    }
}
