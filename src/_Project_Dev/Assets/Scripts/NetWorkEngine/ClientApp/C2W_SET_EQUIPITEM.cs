/*
 * Holds an access token and WID, the item as ItemSN, InvenCategory, InvenPos and ItemKeyString,
 * and the target as TargetPCID, TargetPCKeyString and a byte TargetEquipSlotNo, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_SET_EQUIPITEM
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 ItemSN { get; set; }
        public byte InvenCategory { get; set; }
        public Int32 InvenPos { get; set; }
        public string ItemKeyString { get; set; }
        public UInt64 TargetPCID { get; set; }
        public string TargetPCKeyString { get; set; }
        public byte TargetEquipSlotNo { get; set; }
    }
}
