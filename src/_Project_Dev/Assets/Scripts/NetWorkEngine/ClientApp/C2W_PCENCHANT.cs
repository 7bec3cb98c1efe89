/*
 * Holds an access token, WID, a TargetPCID and NeedPCIDList, which stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_PCENCHANT
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
        public List<ulong> NeedPCIDList { get; set; }
    }
}
