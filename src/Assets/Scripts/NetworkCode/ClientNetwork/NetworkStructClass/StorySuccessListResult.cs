/*
 * Result carrying a list of int story indexes.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class StorySuccessListResult : DefaultResult
    {
        public List<int> SuccessStoryIdxList;
    }
}
