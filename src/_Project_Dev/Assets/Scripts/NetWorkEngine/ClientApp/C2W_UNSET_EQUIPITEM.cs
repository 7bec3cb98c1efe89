/*
 * Holds an access token, WID, TargetPCID and a byte TargetEquipSlotNo as settable properties.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_UNSET_EQUIPITEM
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
        public byte TargetEquipSlotNo { get; set; }
    }
}
