/*
 * Holds AccessToken, WID and StageKeyString as plain settable properties.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_EXPLORATION_REWARD
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string StageKeyString { get; set; }
    }
}
