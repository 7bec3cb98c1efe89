/*
 * Before and after values of exp, HP and level for one PC, with OffsetExp carried as its own uint.
 */
namespace LO_ClientNetwork
{
    public class PCExpAndLevelupInfo
    {
        public uint AfterExp;
        public ushort AfterHP;
        public int AfterLevel;
        public uint BeforeExp;
        public ushort BeforeHP;
        public int BeforeLevel;
        public uint OffsetExp;
        public ulong PCID;
    }
}
