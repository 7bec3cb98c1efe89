/*
 * Result with a PC ID, spelled Pcid here, and a byte lock state.
 */
namespace LO_ClientNetwork
{
    public class PCLockStateResult : DefaultResult
    {
        public ulong Pcid;
        public byte State;
    }
}
