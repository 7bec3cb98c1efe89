/*
 * Holds an access token, WID and StoryIndexList of ints, which stays null until it is set.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_STORY_COMPLETE
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public List<int> StoryIndexList { get; set; }
    }
}
