/*
 * Result with an item serial and a target PC ID.
 */
namespace LO_ClientNetwork
{
    public class UnsetEquipItemResult : DefaultResult
    {
        public ulong ItemSN;
        public ulong TargetPCID;
    }
}
