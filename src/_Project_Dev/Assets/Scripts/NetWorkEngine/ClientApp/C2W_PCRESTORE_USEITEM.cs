/*
 * Holds an access token, WID, a PCID, a byte TargetSlotNo and a UInt16 MaxHP, whose range is 0 to
 * 65535.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PCRESTORE_USEITEM
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 PCID { get; set; }
        public byte TargetSlotNo { get; set; }
        public UInt16 MaxHP { get; set; }
    }
}
