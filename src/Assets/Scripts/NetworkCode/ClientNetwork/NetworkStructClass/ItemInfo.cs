/*
 * Item record: stack and enchant values, equip slot and equipped PC ID, inventory category and
 * position, a lock byte, a key string, a serial and a UID.
 */
namespace LO_ClientNetwork
{
    public class ItemInfo
    {
        public int StackCount;
        public int EnchantLevel;
        public uint EnchantPoint;
        public byte EquipSlot;
        public ulong EquippedPCID;
        public byte InvenCategory;
        public int InvenPos;
        public byte IsLock;
        public string ItemKeyString;
        public ulong ItemSN;
        public byte ItemType;
        public ulong ItemUID;

        /// <summary>
        /// Names only SS; other integers cast to this enum are still legal values, just unnamed.
        /// </summary>
        public enum EquipItemGrade
        {
            SS = 5,
        }
    }
}
