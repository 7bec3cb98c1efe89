/*
 * Result with a leader PC ID and a uint target squad index.
 */
namespace LO_ClientNetwork
{
    public class SetLeaderResult : DefaultResult
    {
        public ulong LeaderPCID;
        public uint TargetSquadIndex;
    }
}
