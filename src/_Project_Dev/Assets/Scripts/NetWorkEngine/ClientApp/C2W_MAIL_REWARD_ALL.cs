/*
 * Holds an access token, WID, MainCategory, StartMailIndex and a byte Offset as settable
 * properties, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_MAIL_REWARD_ALL
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte MainCategory { get; set; }
        public UInt64 StartMailIndex { get; set; }
        public byte Offset { get; set; }
    }
}
