/*
 * Sends a coupon code to the server and applies the rewards it returns. Request builds a JSON body
 * with fixed app, os and version fields, the device ID and couponText, which must be set before
 * the request is sent. Receive parses the reply and adds each positive reward to DataManager's
 * currencies or buffs. It then shows a CouponTextPopup listing them, or a toast when the code is
 * rejected.
 */
using UnityEngine;
using System;
using System.Text;

using LitJson;
using LanviRex;

public class Web_Coupon : NetworkBase
{
    LanviRex.NetworkCallBack	callback;

	public int nScore;
	public string couponText;

    bool resetFlag;
	
    public Web_Coupon(LanviRex.NetworkCallBack del)
	{
		callback = del;
	}
	
	
	public override  string GetURL()
	{
		return Unity_Singleton<LanviRex.NetworkManager>.GetInstance().DefaultURL + "sign/coupon";
	}
	
	public override string Request()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriter jw = new JsonWriter(sb);
		jw.WriteObjectStart();
		jw.WritePropertyName("app");	
        jw.Write("tapraid");
        jw.WritePropertyName("os");
        jw.Write("and");
        jw.WritePropertyName("AppVersion");
        jw.Write("1");

        // The uuid key is always written, as an empty string when no ID is known yet. AppVersion
        // goes out as the string "1", unlike the number that Web_RegistPushToken sends.
        jw.WritePropertyName("uuid");
        if (!string.IsNullOrEmpty(Unity_Singleton<DataManager>.GetInstance().UniqueID))
        {
            jw.Write(Unity_Singleton<DataManager>.GetInstance().UniqueID);
        }
        else
        {
            jw.Write(string.Empty);
        }

        jw.WritePropertyName("CouponCode");
        // couponText is written as it is, and CouponPopup uppercases it first.
        jw.Write(couponText);


		jw.WriteObjectEnd();
		
		return sb.ToString();
	}
	
	public override void Receive(int nResultCode, string strResult, string strError)
	{
		// A result code of -1 ends handling with no message or popup.
		if(nResultCode == -1)
		{
			return;
		}
        JsonData data = JsonMapper.ToObject(strResult);

        // Indexing throws on a missing result key, and int.Parse throws on a non-integer value, so
        // a malformed reply aborts before any reward is granted.
        int result = int.Parse(data["result"].ToString());
		
        // Only 1 grants rewards and only -2 shows the invalid-code toast; any other result does
        // nothing.
        if (result == 1)
        {
            StringBuilder rewardText = new StringBuilder();

            // Each reward key is optional and defaults to 0. Only values above 0 are granted or
            // listed, so an absent or zero key adds no line, and a non-numeric value throws in
            // Parse.
            long getGold = 0;
            if(data.Keys.Contains("Gold"))
            {
                getGold = long.Parse(data["Gold"].ToString());
            }

            int getSoulStone = 0;
            if(data.Keys.Contains("SoulStone"))
            {
                getSoulStone = int.Parse(data["SoulStone"].ToString());
            }

            int getUpgradeStone = 0;
            if(data.Keys.Contains("UpgradeStone"))
            {
                getUpgradeStone = int.Parse(data["UpgradeStone"].ToString());
            }

            int getBuffUpStone = 0;
            if(data.Keys.Contains("BuffUpStone"))
            {
                getBuffUpStone = int.Parse(data["BuffUpStone"].ToString());
            }

            int getBuffGold = 0;
            if(data.Keys.Contains("BuffGold"))
            {
                getBuffGold = int.Parse(data["BuffGold"].ToString());
            }

            int getBuffTouch2x = 0;
            if(data.Keys.Contains("BuffTouch2x"))
            {
                getBuffTouch2x = int.Parse(data["BuffTouch2x"].ToString());
            }

            //골드 보상
            if (getGold > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Gold, (int)getGold);

                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_GoldText"), getGold));
                rewardText.Append("\n");
            }

            //젬 보상
            if (getSoulStone > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Soul, getSoulStone);

                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_GemText"), getSoulStone));
                rewardText.Append("\n");
            }

            //강화석
            if (getUpgradeStone > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.UpgradeStone, getUpgradeStone);

                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_UpgradeStoneText"), getUpgradeStone));
                rewardText.Append("\n");
            }

            //강화석 획득량 증가 버프
            if (getBuffUpStone > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().publicBuff.AddBuff(HDDefine.BuffType.Buff_GetUpgradeStone, getBuffUpStone);

                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_BuffUpStoneText"), getBuffUpStone));
                rewardText.Append("\n");
            }

            //골드 획득량 증가 버프
            if (getBuffGold > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().publicBuff.AddBuff(HDDefine.BuffType.Buff_GetGold, getBuffGold);

                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_BuffGoldText"), getBuffGold));
                rewardText.Append("\n");
            }

            //2배 데미지 증가 버프
            if (getBuffTouch2x > 0)
            {
                Unity_Singleton<DataManager>.GetInstance().publicBuff.AddBuff(HDDefine.BuffType.Buff_AddDemage, getBuffTouch2x);
                rewardText.Append(string.Format(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_BuffTouch2xText"), getBuffTouch2x));
                rewardText.Append("\n");
            }
            // For example, Gold 500 and SoulStone 3 give the gold line, the gem line, a blank line
            // and then the closing text. A success with no positive rewards shows just a blank
            // line and that text.
            rewardText.Append("\n");
            rewardText.Append(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_GetText"));

            // The label is filled in right after CreatePopup returns, because CouponTextPopup
            // never sets its own text.
            UnityEngine.GameObject popup = Unity_Singleton<HDPopup.PopupManager>.GetInstance().CreatePopup(HDDefine.PopupType.CouponTextPopup, HDDefine.PopupAddType.Overlap);
			popup.GetComponent<CouponTextPopup>().TextLabel.text = rewardText.ToString();

            // The user info is refreshed last, after all rewards have been added to DataManager,
            // so it shows the updated totals.
            Unity_Singleton<DataManager>.GetInstance().gameMain.RefreshUserInfo();
		}
        else if (result == -2)
        {
            Unity_Singleton<HDPopup.PopupManager>.GetInstance().CreateToast(Unity_Singleton<HDTextLanguage.TextManager>.GetInstance().GetText("Coupon_NotCouponText"));
        }
	}
}
