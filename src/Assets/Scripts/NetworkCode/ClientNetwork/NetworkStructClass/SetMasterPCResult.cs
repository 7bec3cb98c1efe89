/*
 * Result carrying one ulong master PC ID.
 */
namespace LO_ClientNetwork
{
    public class SetMasterPCResult : DefaultResult
    {
        public ulong MasterPCID;
    }
}
