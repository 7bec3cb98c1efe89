/*
 * Holds an access token, WID and TargetPCID, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PCENCHANT_RESET
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
    }
}
