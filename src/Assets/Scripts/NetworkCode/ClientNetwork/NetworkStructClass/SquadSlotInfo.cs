/*
 * Wraps a single ulong PC ID for one squad slot.
 */
namespace LO_ClientNetwork
{
    public class SquadSlotInfo
    {
        public ulong PCId;
    }
}
