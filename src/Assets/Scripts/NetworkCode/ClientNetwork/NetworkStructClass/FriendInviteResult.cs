/*
 * Result wrapping one FriendInfo record under InviteInfo.
 */
namespace LO_ClientNetwork
{
    public class FriendInviteResult : DefaultResult
    {
        public FriendInfo InviteInfo;
    }
}
