/*
 * Result listing ulong IDs; W2C_FRIEND_ACCEPT_ALL reads it from JSON.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FriendAcceptAllResult : DefaultResult
    {
        public List<ulong> FriendWidList;
    }
}
