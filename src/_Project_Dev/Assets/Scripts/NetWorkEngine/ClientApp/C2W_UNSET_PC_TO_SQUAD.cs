/*
 * Holds an access token, WID, TargetPCID, a UInt32 TargetSquadIndex and a byte TargetSlotNo, with
 * no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_UNSET_PC_TO_SQUAD
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
        public UInt32 TargetSquadIndex { get; set; }
        public byte TargetSlotNo { get; set; }
    }
}
