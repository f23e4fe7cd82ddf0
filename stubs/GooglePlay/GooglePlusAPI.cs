// Stand-in for Android Native Plugin's GooglePlusAPI: ClearDefaultAccount signs the player out.
using UnityEngine;
using SA.Common.Pattern;

public class GooglePlusAPI : Singleton<GooglePlusAPI>
{
    public void ClearDefaultAccount()
    {
        Debug.Log("GooglePlusAPI: default account cleared, signed out");
    }
}
