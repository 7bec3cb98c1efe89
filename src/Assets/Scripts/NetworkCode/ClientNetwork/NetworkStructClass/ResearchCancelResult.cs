/*
 * Result carrying one ulong UID.
 */
namespace LO_ClientNetwork
{
    public class ResearchCancelResult : DefaultResult
    {
        public ulong UID;
    }
}
