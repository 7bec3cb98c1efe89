/*
 * Result naming a core PC ID, a target slot byte and a target PC ID.
 */
namespace LO_ClientNetwork
{
    public class CoreSetEquipResult : DefaultResult
    {
        public ulong CorePCID;
        public byte TargetCoreSlotNo;
        public ulong TargetPCID;
    }
}
