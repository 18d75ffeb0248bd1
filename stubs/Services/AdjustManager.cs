// Stand-in for the analytics service: prints the event it would log.
using UnityEngine;

public static class AdjustManager
{
    public static void LogEvent(string eventName)
    {
        Debug.Log("analytics: " + eventName);
    }
}
