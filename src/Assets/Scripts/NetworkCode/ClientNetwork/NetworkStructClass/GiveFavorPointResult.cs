/*
 * Result with a uint current favor point and a ulong target PC ID.
 */
namespace LO_ClientNetwork
{
    public class GiveFavorPointResult : DefaultResult
    {
        public uint CurrentFavorPoint;
        public ulong TargetPCID;
    }
}
