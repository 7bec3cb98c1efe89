/*
 * Result holding a list of FriendInfo records under FindFriendList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FriendFindListResult : DefaultResult
    {
        public List<FriendInfo> FindFriendList;
    }
}
