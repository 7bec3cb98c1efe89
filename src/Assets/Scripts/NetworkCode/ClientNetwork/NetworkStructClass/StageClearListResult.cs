/*
 * Result wrapping a list of StageClearInfo under Result.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class StageClearListResult : DefaultResult
    {
        public List<StageClearInfo> Result;
    }
}
