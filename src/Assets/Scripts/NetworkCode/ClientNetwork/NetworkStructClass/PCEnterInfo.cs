/*
 * Record with Aid, grid position, ushort HP and MaxHP, and a ulong PC ID.
 */
namespace LO_ClientNetwork
{
    public class PCEnterInfo
    {
        public ulong Aid;
        public int GridPosIndex;
        public ushort HP;
        public ushort MaxHP;
        public ulong PCID;
    }
}
