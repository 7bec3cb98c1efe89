/*
 * Result listing updated SquadInfo entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class SetPCToSquadResult : DefaultResult
    {
        public List<SquadInfo> UpdateSquadInfo;
    }
}
