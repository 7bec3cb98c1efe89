/*
 * Result wrapping a list of SquadInfo under Result.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class SquadListResult : DefaultResult
    {
        public List<SquadInfo> Result;
    }
}
