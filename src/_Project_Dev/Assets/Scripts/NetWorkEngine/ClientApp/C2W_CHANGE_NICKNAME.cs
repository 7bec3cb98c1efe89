/*
 * Plain property holder for AccessToken, WID and NickName, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_CHANGE_NICKNAME
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string NickName { get; set; }
    }
}
