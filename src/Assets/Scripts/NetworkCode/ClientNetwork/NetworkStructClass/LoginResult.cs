/*
 * Login result with block fields, chat server IP and port, a UserInfo under Result, server time
 * and a tutorial index.
 */
namespace LO_ClientNetwork
{
    public class LoginResult : DefaultResult
    {
        public ulong BlockEndTime;
        public int BlockType;
        public string ChatServerIP;
        /// <summary>
        /// The chat port is a string here, unlike the int ports in the battle and friend chat
        /// results.
        /// </summary>
        public string ChatServerPort;
        public byte IsMasterPCGiveToFavorPoint;
        public UserInfo Result;
        public ulong ServerTime;
        public ulong TutorialSqIndex;
    }
}
