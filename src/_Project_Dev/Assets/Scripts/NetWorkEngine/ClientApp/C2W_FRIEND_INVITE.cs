/*
 * Holds AccessToken, WID and TargetWID, both ids unsigned 64-bit.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_FRIEND_INVITE
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetWID { get; set; }
    }
}
