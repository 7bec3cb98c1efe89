/*
 * Holds an access token, WID and a byte SlotNo, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PCRESTORE_OPENSLOT
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte SlotNo { get; set; }
    }
}
