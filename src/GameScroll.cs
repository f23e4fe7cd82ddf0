using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the inspector list of tab types paired with their GameTap; nothing reads it here.
/// </summary>
public class GameScroll : MonoBehaviour
{
    public List<TapInfo> GameTapList;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    [System.Serializable]
    public class TapInfo
    {
        public HDDefine.CategoryTapButtonType TapType;
        public GameTap Tap;
    }
}
