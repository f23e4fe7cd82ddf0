// Stand-in for Android Native Plugin's GooglePlayConnection and GooglePlayConnectionResult:
// Connect signs the local player in at once and reports success.
using System;
using UnityEngine;
using SA.Common.Pattern;

public class GooglePlayConnection : Singleton<GooglePlayConnection>
{
    public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

    public void Connect()
    {
        Debug.Log("GooglePlayConnection: local player signed in");
        if (ActionConnectionResultReceived != null)
            ActionConnectionResultReceived(new GooglePlayConnectionResult(true));
    }
}

public class GooglePlayConnectionResult
{
    public GooglePlayConnectionResult(bool isSuccess)
    {
        IsSuccess = isSuccess;
    }

    public bool IsSuccess { get; private set; }
}
