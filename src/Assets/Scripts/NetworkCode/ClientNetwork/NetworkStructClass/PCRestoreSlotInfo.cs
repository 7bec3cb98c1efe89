/*
 * Record with ulong expire and register values, a PC ID, a slot byte and a slot state byte.
 */
namespace LO_ClientNetwork
{
    public class PCRestoreSlotInfo
    {
        public ulong ExpireDate;
        public ulong PCID;
        public ulong RegDate;
        public byte SlotNo;
        public byte SlotState;
    }
}
