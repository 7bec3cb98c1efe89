/*
 * Result wrapping a list of PCRestoreSlotInfo entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCRestoreSlotListResult : DefaultResult
    {
        public List<PCRestoreSlotInfo> SlotList;
    }
}
