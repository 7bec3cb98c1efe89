// Stand-in for Unity's SystemInfo and Screen (UnityEngine is not here): a fixed device; the device id comes from the setting DEVICE_ID.
using System;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => Environment.GetEnvironmentVariable("DEVICE_ID") ?? "standin-device-0001";
        public static string deviceModel => "StandIn";
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }
}
