// Stand-in for Android Native Plugin's AndroidNotificationManager (local notifications).
using UnityEngine;
using SA.Common.Pattern;

public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    public void CancelAllLocalNotifications()
    {
        Debug.Log("AndroidNotificationManager: all local notifications cancelled");
    }
}
