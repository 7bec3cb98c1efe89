/*
 * Settable properties with no logic: access token, WID, an IsFirst byte, MainCategory,
 * LastMailIndex and a byte Offset.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_MAIL_LIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsFirst { get; set; }
        public byte MainCategory { get; set; }
        public UInt64 LastMailIndex { get; set; }
        public byte Offset { get; set; }
    }
}
