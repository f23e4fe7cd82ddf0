/*
 * Shows a two-button banner whose Korean or English art is chosen once at setup. Each button logs
 * a labelled click event for this device and then opens a store page. Setup runs from the base
 * class's Awake hook and gathers the tween references that the base close animation needs. It
 * picks Scale2, so closing plays both the scale and the alpha tweens.
 */
using System;
using UnityEngine;
using LanviRex;
using HDTextLanguage;
using HDDefine;
using HDPopup;

/// <summary>
/// 배너 팝업
/// </summary>
public class BannerPopup: PopupBase 
{
    public GameObject[] Korean;
    public GameObject[] English;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = GetComponentInChildren<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();

        SetAppearAnimationType(PopupAnimationType.Scale2);

        // The country string wins when it is set, and the enum code decides only when the string
        // is null or empty. A lower-case "kr" counts as not Korean, since Equals is
        // case-sensitive.
        bool isKorean = false;

        if (!string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().mCountryCodeString))
        {
            isKorean = Unity_Singleton<DataManager>.GetInstance().mCountryCodeString.Equals("KR");
        }
        else
        {
            isKorean = Unity_Singleton<DataManager>.GetInstance().CountryCode == HDCountryCode.KR;
        }

        // Only indices 0 and 1 are toggled, so both arrays need at least two elements or this
        // throws. Any further elements keep their editor state.
        for (int i = 0; i < 2; i++)
        {
            Korean[i].SetActive(isKorean);
            English[i].SetActive(!isKorean);
        }
    }

    protected override void StartPopup()
    {

    }

    protected override void EnablePopup()
    {

    }

    protected override void DisablePopup()
    {

    }

    protected override void UpdatePopup()
    {
    }

    protected override void LateUpdatePopup()
    {
    }

    //-------------------------------------------------------------------------------------------
    public void ExitButton()
    {
        ClosePopup();
    }

    //-------------------------------------------------------------------------------------------
    public void ClickBannerButton1()
    {
        // The device ID is spliced between the braces of the query, and the logging request is
        // issued before the store page opens.
        string url = "http://logs.example:8080/logger/event?appName=tapraid&deviceId={";

        url += Unity_Singleton<DataManager>.GetInstance().UniqueID;

        url += "}&osType={and}&label=bigbanner_herostores";


        Unity_Singleton<NetworkManager>.GetInstance().Web_DirectRequest(url);

        Application.OpenURL("market://details?id=com.example.herostores");
    }

    //-------------------------------------------------------------------------------------------
    public void ClickBannerButton2()
    {
        string url = "http://logs.example:8080/logger/event?appName=tapraid&deviceId={";

        url += Unity_Singleton<DataManager>.GetInstance().UniqueID;

        url += "}&osType={and}&label=bigbanner_heroassassin";

        Unity_Singleton<NetworkManager>.GetInstance().Web_DirectRequest(url);

        Application.OpenURL("market://details?id=com.example.heroassassin");
    }
}
