/*
 * Result with a ulong item serial and a byte state.
 */
namespace LO_ClientNetwork
{
    public class ItemLockStateResult : DefaultResult
    {
        public ulong ItemSN;
        public byte State;
    }
}
