/*
 * Record of two ulong times, a uint squad index, a stage key and an int status;
 * ExplorationRewardResult holds its squad index as byte instead.
 */
namespace LO_ClientNetwork
{
    public class ExplorationInfo
    {
        public ulong EndTime;
        public ulong EnterTime;
        public uint SquadIndex;
        public string StageKeyString;
        public int Status;
    }
}
