/*
 * A coupon entry popup. Setup fills its four labels with localized text, and the OK handler sends
 * the label's current text as the coupon code, whose reply Web_Coupon.Receive handles.
 */
using System;
using UnityEngine;
using LanviRex;
using HDTextLanguage;
using HDDefine;
using HDPopup;

/// <summary>
/// 쿠폰 팝업
/// </summary>
public class CouponPopup : PopupBase
{
    public UILabel CouponLabel;
    public UILabel CouponTitleLabel;
    public UILabel CancelLabel;
    public UILabel OkLabel;

    protected override void InitializePopup()
    {
        m_MeObject = gameObject;
        
        SetAppearAnimationType(PopupAnimationType.Scale2);


        OkLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Coupon_CompleteButtontText");
        CancelLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Coupon_Cancel");

        CouponLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Popup_Coupon_NumberText");
        CouponTitleLabel.text = Unity_Singleton<TextManager>.GetInstance().GetText("Common_Coupon");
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
    public void CouponOkClick()
    {
        // The callback is null, so Web_Coupon.Receive shows the result itself. ToUpper sends the
        // code in upper case whatever case the player typed.
        Web_Coupon web_Coupon = new Web_Coupon(null);
        web_Coupon.couponText = CouponLabel.text.ToUpper();
        
        Unity_Singleton<NetworkManager>.GetInstance().Web_Request(web_Coupon, false);
    }
}
