/*
 * Result holding a list of FriendInfo records under FriendRecvList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FriendRecvListResult : DefaultResult
    {
        public List<FriendInfo> FriendRecvList;
    }
}
