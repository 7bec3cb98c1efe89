/*
 * Holds an access token, WID, a UInt32 TargetSquadIndex and LeaderPCID, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_SET_LEADER
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt32 TargetSquadIndex { get; set; }
        public UInt64 LeaderPCID { get; set; }
    }
}
