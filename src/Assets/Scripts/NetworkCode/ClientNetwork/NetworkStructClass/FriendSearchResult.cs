/*
 * Result wrapping one FriendInfo record under Info.
 */
namespace LO_ClientNetwork
{
    public class FriendSearchResult : DefaultResult
    {
        public FriendInfo Info;
    }
}
