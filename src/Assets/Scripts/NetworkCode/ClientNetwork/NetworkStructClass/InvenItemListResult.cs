/*
 * Result listing ItemInfo items under Result and InvenMaxSlotInfo entries under SlotInfo.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class InvenItemListResult : DefaultResult
    {
        public List<ItemInfo> Result;
        public List<InvenMaxSlotInfo> SlotInfo;
    }
}
