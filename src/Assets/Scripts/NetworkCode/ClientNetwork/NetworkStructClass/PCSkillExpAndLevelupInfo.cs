/*
 * Pairs a PC ID with a list of SkillLevelupInfo entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCSkillExpAndLevelupInfo
    {
        public ulong PCID;
        public List<SkillLevelupInfo> SkillInfo;
    }
}
