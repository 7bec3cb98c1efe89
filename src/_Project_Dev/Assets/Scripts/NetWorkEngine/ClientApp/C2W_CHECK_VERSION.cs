/*
 * Holds two Int32 versions, the DeviceID and the FrontAccessToken, with no behavior.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_CHECK_VERSION
    {
        public Int32 PacketVersion { get; set; }
        public Int32 DataVersion { get; set; }
        public string DeviceID { get; set; }
        public string FrontAccessToken { get; set; }
    }
}
