/*
 * Holds Platform, ClientVersionCode, PatchType, FastWaiting and DeviceID, and carries no
 * AccessToken or WID.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_GET_SERVER_LIST
    {
        public Int32 Platform { get; set; }
        public string ClientVersionCode { get; set; }
        public string PatchType { get; set; }
        public Int32 FastWaiting { get; set; }
        public string DeviceID { get; set; }
    }
}
