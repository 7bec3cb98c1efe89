/*
 * Settable properties only: access token, WID, an IsFirst byte, LastRecvPCID and a byte Offset.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PC2S_LIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsFirst { get; set; }
        public UInt64 LastRecvPCID { get; set; }
        public byte Offset { get; set; }
    }
}
