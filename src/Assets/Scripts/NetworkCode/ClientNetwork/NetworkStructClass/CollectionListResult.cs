/*
 * Result holding a list of key strings and a separate list of ulong IDs; W2C_COLLECTION_LIST fills
 * it.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class CollectionListResult : DefaultResult
    {
        public List<string> CollectPCKeyString;
        public List<ulong> UIDList;
    }
}
