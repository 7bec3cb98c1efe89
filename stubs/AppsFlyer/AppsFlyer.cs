// Stand-in for the AppsFlyer SDK's AppsFlyer: analytics, which do nothing here.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void initSDK(string devKey, string appID) { }
    public static void sendEvent(string eventName, Dictionary<string, string> eventValues) { }
}
