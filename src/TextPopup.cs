/*
 * Sets up a text popup that only records its own game object and picks the Scale2 appear
 * animation; PopupStyleSetting and every other hook are empty, so nothing here writes to the three
 * labels.
 */
using HDDefine;
using HDPopup;
using HDTextLanguage;
using UnityEngine;

public class TextPopup : PopupBase
{
    public UILabel TextLabel = null;
    public UILabel OKLabel = null;
    public UILabel CancelLabel = null;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;// 관리할 게임 오브젝트 설정 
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


    public void PopupStyleSetting(PopupStyle Style)
    {
    }
}
