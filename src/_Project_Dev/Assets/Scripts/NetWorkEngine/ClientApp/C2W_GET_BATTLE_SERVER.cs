/*
 * Holds AccessToken, WID and a BattleServerResult in NotConnectedServer.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_GET_BATTLE_SERVER
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public BattleServerResult NotConnectedServer { get; set; }
    }
}
