/*
 * Holds AccessToken, WID, a MakingSlot byte, and Metal, Nutrient and Power as UInt16, each from 0
 * to 65535.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_EQUIPMAKING_CREATE
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte MakingSlot { get; set; }
        public UInt16 Metal { get; set; }
        public UInt16 Nutrient { get; set; }
        public UInt16 Power { get; set; }
    }
}
