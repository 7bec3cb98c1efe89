/*
 * Result with an access token string, a ServerInfo list, and a wait index and count;
 * W2C_GET_SERVER_LIST fills it.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class ServerListResult : DefaultResult
    {
        public string FrontAccessToken;
        public List<ServerInfo> Result;
        public ulong WaitingIndex;
        public int WaitingPeopleCount;
    }
}
