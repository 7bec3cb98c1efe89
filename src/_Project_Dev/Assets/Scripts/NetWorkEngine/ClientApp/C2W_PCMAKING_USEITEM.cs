/*
 * Holds an access token, WID, a MakingSlot byte, an InvenCategory byte and an Int32 InvenPos, with
 * no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PCMAKING_USEITEM
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte MakingSlot { get; set; }
        public byte InvenCategory { get; set; }
        public Int32 InvenPos { get; set; }
    }
}
