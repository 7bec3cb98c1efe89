/*
 * Summon record: Aid, grade, grid position, HP and MaxHP, skill list, index, level and team ID; HP
 * is int here, not ushort as in MonsterEnterInfo.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class SummonEnterInfo
    {
        public ulong Aid;
        public byte Grade;
        public int GridPosIndex;
        public int HP;
        public List<SkillInfo> HaveSkillList;
        public string Index;
        public int Level;
        public int MaxHP;
        public int TeamId;
    }
}
