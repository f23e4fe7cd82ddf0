/*
 * A result popup for coupon rewards. Its label text is filled in by Web_Coupon.Receive right after
 * PopupManager creates it, and OK plays the reverse Scale2 tweens and then asks PopupManager to
 * delete it.
 */
using UnityEngine;
using LanviRex;
using HDTextLanguage;
using HDDefine;
using HDPopup;

/// <summary>
/// 쿠폰 결과 팝업
/// </summary>
public class CouponTextPopup: PopupBase 
{
    public UILabel TextLabel;

    public bool ResetFlag =false;
    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        m_TweenPosition = GetComponentInChildren<TweenPosition>();
        m_TweenRotation = GetComponentInChildren<TweenRotation>();
        m_TweenScale = GetComponentInChildren<TweenScale>();
        m_TweenAlpha = GetComponentInChildren<TweenAlpha>();
        m_Panel = GetComponent<UIPanel>();

        // FindChild returns null when no child is named BackgroundPanel, and .gameObject then
        // throws, so the prefab needs that child.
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

    //-------------------------------------------------------------------------------------------
    public void OkButton()
    {
         
        ClosePopup();
    }




}
