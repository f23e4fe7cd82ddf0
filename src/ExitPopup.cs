/*
 * A quit confirmation popup. Cancel closes it through the base scale-and-fade close path, while OK
 * clears the default account held by GooglePlusAPI and then quits the application.
 */
using UnityEngine;
using LanviRex;
using HDTextLanguage;
using HDDefine;
using HDPopup;

/// <summary>
/// 종료 팝업
/// </summary>
public class ExitPopup : PopupBase
{
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = GetComponentInChildren<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();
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

    //--------------------------------------------------------------------------------
    public void CancelButtonClick()
    {
        ClosePopup();
    }

    //--------------------------------------------------------------------------------
    public void OKButtonClick()
    {
        // The account is cleared before Application.Quit, which does nothing inside the Unity
        // editor, so in the editor the account is cleared but the popup stays open.
        SA.Common.Pattern.Singleton<GooglePlusAPI>.Instance.ClearDefaultAccount();
        Application.Quit();
    }
}
