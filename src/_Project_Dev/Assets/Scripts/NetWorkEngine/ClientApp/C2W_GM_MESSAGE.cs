/*
 * Holds AccessToken, WID and a Msg string, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_GM_MESSAGE
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string Msg { get; set; }
    }
}
