/*
 * Result wrapping a list of PCMakingIngInfo records.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCMakingListResult : DefaultResult
    {
        public List<PCMakingIngInfo> IngInfoList;
    }
}
