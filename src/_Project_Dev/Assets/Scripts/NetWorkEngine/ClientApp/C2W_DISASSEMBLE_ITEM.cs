/*
 * Holds AccessToken, WID and a list of ItemInfo that starts null.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_DISASSEMBLE_ITEM
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public List<ItemInfo> ItemInfoList { get; set; }
    }
}
