/*
 * Result with an item serial and its int stack count.
 */
namespace LO_ClientNetwork
{
    public class RemoveConsumableItemResult : DefaultResult
    {
        public ulong ItemSN;
        public int StackCount;
    }
}
