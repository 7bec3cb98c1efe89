/*
 * Record of two ulong times, a byte slot number and an int status.
 */
namespace LO_ClientNetwork
{
    public class EquipMakingIngInfo
    {
        public ulong EndTime;
        public ulong StartTime;
        public byte SlotNo;
        public int Status;
    }
}
