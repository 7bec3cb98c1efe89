/*
 * Result with an item serial, a target equip slot byte and a target PC ID.
 */
namespace LO_ClientNetwork
{
    public class ItemSetEquipResult : DefaultResult
    {
        public ulong ItemSN;
        public byte TargetEquipSlotNo;
        public ulong TargetPCID;
    }
}
