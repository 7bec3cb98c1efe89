/*
 * Result with two int lists, IngStoryIdxList and ReadYNList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class StoryIngListResult : DefaultResult
    {
        public List<int> IngStoryIdxList;
        public List<int> ReadYNList;
    }
}
