/*
 * Result wrapping a list of ExplorationInfo records.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class ExplorationIngInfoResult : DefaultResult
    {
        public List<ExplorationInfo> ExplorationList;
    }
}
