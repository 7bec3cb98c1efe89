/*
 * Holds an access token, WID and one MailIndex, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_MAIL_REWARD
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 MailIndex { get; set; }
    }
}
