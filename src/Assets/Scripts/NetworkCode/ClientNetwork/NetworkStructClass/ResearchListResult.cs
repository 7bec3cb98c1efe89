/*
 * Result wrapping a list of ResearchInfo records.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class ResearchListResult : DefaultResult
    {
        public List<ResearchInfo> ResearchList;
    }
}
