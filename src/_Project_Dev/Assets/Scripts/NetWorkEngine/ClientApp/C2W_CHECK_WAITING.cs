/*
 * Holds DeviceID, a 64-bit WaitingIndex and FrontAccessToken, with no logic.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_CHECK_WAITING
    {
        public string DeviceID { get; set; }
        public UInt64 WaitingIndex { get; set; }
        public string FrontAccessToken { get; set; }
    }
}
