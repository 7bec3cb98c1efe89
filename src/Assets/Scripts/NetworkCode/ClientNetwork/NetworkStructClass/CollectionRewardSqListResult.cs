/*
 * Result holding a list of int indexes; W2C_COLLECTION_REWARD_SQLIST reads it from JSON.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class CollectionRewardSqListResult : DefaultResult
    {
        public List<int> SqIdxList;
    }
}
