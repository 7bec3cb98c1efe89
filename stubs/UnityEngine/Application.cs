// Stand-in for Unity's Application (UnityEngine is not here): version, paths; Quit ends the host's loop; genuine answers false.
using System;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
    public static class Application
    {
        public static string version => Environment.GetEnvironmentVariable("APP_VERSION") ?? "1.0.0";
        public static string identifier => "com.stand.in";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool genuine => false;
        public static int targetFrameRate { get; set; } = 60;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA") ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        public static void Quit() => Engine.QuitRequested = true;
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    public enum NetworkReachability { ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
}
