/*
 * Research record: effect value as a string, ulong start and end, a key string, result and status
 * bytes, and a UID.
 */
namespace LO_ClientNetwork
{
    public class ResearchInfo
    {
        public string EffectValue;
        public ulong EndTime;
        public string ResearchKeyString;
        public byte ResultType;
        public ulong StartTime;
        public byte Status;
        public ulong UID;
    }
}
