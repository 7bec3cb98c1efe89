/*
 * Holds AccessToken, WID, StageKeyString and a one-byte SquadIndex as plain settable properties
 * only.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_EXPLORATION_ENTER
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string StageKeyString { get; set; }
        public byte SquadIndex { get; set; }
    }
}
