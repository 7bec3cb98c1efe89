/*
 * Result carrying one ulong friend ID under RemoveFriendWID.
 */
namespace LO_ClientNetwork
{
    public class FriendRemoveResult : DefaultResult
    {
        public ulong RemoveFriendWID;
    }
}
