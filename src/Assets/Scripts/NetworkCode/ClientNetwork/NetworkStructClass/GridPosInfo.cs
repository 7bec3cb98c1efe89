/*
 * Record tying a ulong Aid to an int grid position and an int team ID.
 */
namespace LO_ClientNetwork
{
    public class GridPosInfo
    {
        public ulong Aid;
        public int GridPosIndex;
        public int TeamId;
    }
}
