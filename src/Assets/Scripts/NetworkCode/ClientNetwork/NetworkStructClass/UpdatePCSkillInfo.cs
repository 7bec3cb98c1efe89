/*
 * Pairs a PC ID with its list of SkillInfo entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class UpdatePCSkillInfo
    {
        public List<SkillInfo> HaveSkillList;
        public ulong PCId;
    }
}
