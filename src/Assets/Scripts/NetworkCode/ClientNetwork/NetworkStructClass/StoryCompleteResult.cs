/*
 * Result carrying a list of int story indexes.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class StoryCompleteResult : DefaultResult
    {
        public List<int> StoryIdxList;
    }
}
