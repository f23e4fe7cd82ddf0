/*
 * A minimal PopupBase subclass. It only gathers its tweens, panel and BackgroundPanel child during
 * Awake and picks the Scale2 animation, leaving every other hook empty. It has no button handler,
 * so no code shown in this file closes it.
 */
using UnityEngine;
using LanviRex;
using HDTextLanguage;
using HDDefine;
using HDPopup;

/// <summary>
/// 예제 팝업
/// </summary>
public class ExamplePopup : PopupBase
{
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = GetComponentInChildren<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
        BackgroundObject = transform.FindChild("BackgroundPanel").gameObject;


        SetAppearAnimationType(PopupAnimationType.Scale2);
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
}
