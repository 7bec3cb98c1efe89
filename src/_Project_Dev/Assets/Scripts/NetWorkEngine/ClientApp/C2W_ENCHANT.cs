/*
 * Holds AccessToken, WID, one TargetItem and a NeedItems list; both item fields start null.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_ENCHANT
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public ItemInfo TargetItem { get; set; }
        public List<ItemInfo> NeedItems { get; set; }
    }
}
