/*
 * Result with a PCInfo list, a ulong favor list and a uint max slot count.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCListResult : DefaultResult
    {
        public List<ulong> FavorPCList;
        public uint MaxHavePCSlot;
        public List<PCInfo> Result;
    }
}
