/*
 * Pairs an equipped ItemInfo with its byte slot number.
 */
namespace LO_ClientNetwork
{
    public class PCEquipSlotInfo
    {
        public ItemInfo EquippedItemInfo;
        public byte SlotNo;
    }
}
