/*
 * Result wrapping a list of EquipMakingIngInfo; W2C_EQUIPMAKING_LIST deserializes it.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class EquipMakingListResult : DefaultResult
    {
        public List<EquipMakingIngInfo> IngInfoList;
    }
}
