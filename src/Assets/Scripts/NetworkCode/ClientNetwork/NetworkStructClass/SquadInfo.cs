/*
 * Squad record of a leader PC ID, a byte index and a list of SquadSlotInfo slots.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class SquadInfo
    {
        public ulong LeaderPCID;
        public byte SquadIndex;
        public List<SquadSlotInfo> SquadSlotList;
    }
}
