/*
 * Holds an access token, WID and one Int32 ReadStoryIndex, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_STORY_READ
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public Int32 ReadStoryIndex { get; set; }
    }
}
