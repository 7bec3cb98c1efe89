/*
 * Holds login fields as settable properties with no logic: RuntimePlatform and Market are single
 * bytes, and the other eight, from ID to FrontAccessToken, are strings.
 */
using System;

namespace LO_ClientNetwork
{
    public class C2W_LOGIN
    {
        public string ID { get; set; }
        public string NPSN { get; set; }
        public string NPToken { get; set; }
        public string CountryCode { get; set; }
        public byte RuntimePlatform { get; set; }
        public byte Market { get; set; }
        public string NPLocale { get; set; }
        public string DeviceName { get; set; }
        public string DeviceID { get; set; }
        public string FrontAccessToken { get; set; }
    }
}
