/*
 * Result pairing a PCInfo with a list of removed PC IDs.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCEnchantResult : DefaultResult
    {
        public PCInfo Info;
        public List<ulong> RemovePCIDList;
    }
}
