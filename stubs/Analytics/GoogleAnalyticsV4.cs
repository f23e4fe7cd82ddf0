// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): sessions and events are printed.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void StartSession()
    {
        Debug.Log("GoogleAnalyticsV4: session started");
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalyticsV4: event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
    }
}
