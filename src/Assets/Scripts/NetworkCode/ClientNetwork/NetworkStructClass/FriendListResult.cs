/*
 * Result holding a list of FriendInfo records under FriendList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FriendListResult : DefaultResult
    {
        public List<FriendInfo> FriendList;
    }
}
