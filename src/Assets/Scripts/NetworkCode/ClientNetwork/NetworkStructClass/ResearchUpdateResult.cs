/*
 * Result wrapping a list of ResearchInfo under UpdateResearchList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class ResearchUpdateResult : DefaultResult
    {
        public List<ResearchInfo> UpdateResearchList;
    }
}
