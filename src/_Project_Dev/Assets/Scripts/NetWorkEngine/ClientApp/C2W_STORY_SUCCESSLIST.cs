/*
 * Holds an access token, WID, an IsFirst byte, an Int32 LastStoryIndex and a byte Offset, with no
 * logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_STORY_SUCCESSLIST
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsFirst { get; set; }
        public Int32 LastStoryIndex { get; set; }
        public byte Offset { get; set; }
    }
}
