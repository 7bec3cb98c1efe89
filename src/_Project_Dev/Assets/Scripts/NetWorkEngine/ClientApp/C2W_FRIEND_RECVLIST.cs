/*
 * Holds AccessToken, WID, an IsFirst byte, LastFriendWid and a byte Offset limited to 0–255.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_FRIEND_RECVLIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsFirst { get; set; }
        public UInt64 LastFriendWid { get; set; }
        public byte Offset { get; set; }
    }
}
