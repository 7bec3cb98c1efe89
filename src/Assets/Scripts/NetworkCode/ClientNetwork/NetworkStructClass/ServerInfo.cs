/*
 * Server entry with gate and login addresses and a name; both ports are strings, not ints.
 */
namespace LO_ClientNetwork
{
    public class ServerInfo
    {
        public string GateServerIP;
        public string GateServerPort;
        public string LoginServerIP;
        public string LoginServerPort;
        public string ServerName;
    }
}
