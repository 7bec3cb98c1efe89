/*
 * Result carrying a ulong friend ID plus a server IP string and an int port.
 */
namespace LO_ClientNetwork
{
    public class FriendChatServerInfoResult : DefaultResult
    {
        public ulong FriendWID;
        public string ServerIP;
        public int ServerPort;
    }
}
