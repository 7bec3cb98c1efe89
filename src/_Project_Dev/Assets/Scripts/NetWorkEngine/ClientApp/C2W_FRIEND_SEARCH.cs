/*
 * Holds AccessToken, WID, a SearchType byte, and both a TargetWid and a TargetNickName, each set
 * independently.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_FRIEND_SEARCH
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte SearchType { get; set; }
        public UInt64 TargetWid { get; set; }
        public string TargetNickName { get; set; }
    }
}
