/*
 * Holds one attack: the attacker's aid and skill key string, special-skill entries, target aids
 * and target grid numbers.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class AttackTargetInfo
    {
        public ulong AttackerAid;
        public string AttackerSkillKeyString;
        public List<SpecialSkillInfo> SsInfoList;
        public List<ulong> TargetAidList;
        public List<int> TargetGridList;
    }
}
