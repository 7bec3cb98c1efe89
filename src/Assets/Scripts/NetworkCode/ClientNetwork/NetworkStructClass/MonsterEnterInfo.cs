/*
 * Monster record with Aid, grade, grid position, HP and MaxHP, index string, level and group key;
 * ushort HP caps at 65535.
 */
namespace LO_ClientNetwork
{
    public class MonsterEnterInfo
    {
        public ulong Aid;
        public byte Grade;
        public int GridPosIndex;
        public ushort HP;
        public string Index;
        public int Level;
        public ushort MaxHP;
        public string MobGroupKeyString;
    }
}
