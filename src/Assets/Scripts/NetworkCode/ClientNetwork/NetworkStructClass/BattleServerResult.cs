/*
 * Carries a key string, a server IP string and an int port beside the inherited error code.
 */
namespace LO_ClientNetwork
{
    public class BattleServerResult : DefaultResult
    {
        public string InstantKey;
        public string ServerIP;
        public int ServerPort;
    }
}
