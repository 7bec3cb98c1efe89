/*
 * Result carrying one byte slot number.
 */
namespace LO_ClientNetwork
{
    public class PCRestoreOpenSlotResult : DefaultResult
    {
        public byte SlotNo;
    }
}
