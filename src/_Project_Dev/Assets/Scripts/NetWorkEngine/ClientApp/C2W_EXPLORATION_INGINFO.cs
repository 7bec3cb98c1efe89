/*
 * Holds only AccessToken and WID as settable properties.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_EXPLORATION_INGINFO
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    }
}
