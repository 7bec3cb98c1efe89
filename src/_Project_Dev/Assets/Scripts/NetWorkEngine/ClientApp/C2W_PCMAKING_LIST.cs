/*
 * Holds only an access token and WID as settable properties.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_PCMAKING_LIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    }
}
