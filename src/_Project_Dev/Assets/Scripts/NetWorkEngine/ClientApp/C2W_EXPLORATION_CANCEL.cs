/*
 * Holds AccessToken, WID and a StageKeyString, with no behavior of its own.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_EXPLORATION_CANCEL
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string StageKeyString { get; set; }
    }
}
