/*
 * Record with two ulong times, an int making type, a slot byte and an int status.
 */
namespace LO_ClientNetwork
{
    public class PCMakingIngInfo
    {
        public ulong EndTime;
        public int MakingType;
        public byte SlotNo;
        public ulong StartTime;
        public int Status;
    }
}
