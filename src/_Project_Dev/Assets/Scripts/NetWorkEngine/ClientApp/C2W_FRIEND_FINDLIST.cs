/*
 * Holds AccessToken, WID and an Int32 AccountLevel, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_FRIEND_FINDLIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public Int32 AccountLevel { get; set; }
    }
}
