/*
 * Result listing SquadInfo entries under FreeSetList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FreesetListResult : DefaultResult
    {
        public List<SquadInfo> FreeSetList;
    }
}
