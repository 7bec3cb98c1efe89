/*
 * Holds an access token and WID, the IsSpecialMaking, MakingSlot and CreateType bytes, a
 * PCMakingResInfo list that stays null until set, and an Int32 SpecialModuleItemCount.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_PCMAKING_CREATE
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsSpecialMaking { get; set; }
        public byte MakingSlot { get; set; }
        public byte CreateType { get; set; }
        public List<PCMakingResInfo> NeedResInfo { get; set; }
        public Int32 SpecialModuleItemCount { get; set; }
    }
}
