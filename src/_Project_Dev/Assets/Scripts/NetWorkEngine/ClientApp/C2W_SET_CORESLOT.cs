/*
 * Holds an access token, WID, TargetPCID, a byte TargetCoreSlotNo and CorePCID as settable
 * properties, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_SET_CORESLOT
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
        public byte TargetCoreSlotNo { get; set; }
        public UInt64 CorePCID { get; set; }
    }
}
