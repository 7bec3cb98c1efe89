/*
 * Result wrapping one FriendInfo record under AcceptFriendInfo.
 */
namespace LO_ClientNetwork
{
    public class FriendAcceptResult : DefaultResult
    {
        public FriendInfo AcceptFriendInfo;
    }
}
