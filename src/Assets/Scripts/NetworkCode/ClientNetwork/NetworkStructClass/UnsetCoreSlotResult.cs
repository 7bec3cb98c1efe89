/*
 * Result with a core PC ID and a target PC ID.
 */
namespace LO_ClientNetwork
{
    public class UnsetCoreSlotResult : DefaultResult
    {
        public ulong CorePCID;
        public ulong TargetPCID;
    }
}
