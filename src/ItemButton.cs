/*
 * Shows one shop item and handles its purchase. Items with ItemType 5 or above are rewarded ads:
 * clicking plays an ad through Unity Ads, and AdCallbackhandler grants a buff, chosen by ItemType,
 * only when the ad finishes. Items below 5 are bought with Soul and the price is deducted. Then
 * ItemType -1 adds Gold, and any other type is cast to a BuffType and added with the item's Value.
 * After a Soul purchase the user info is refreshed and the game is saved.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using HDPopup;
using HDTextLanguage;

public class ItemButton : MonoBehaviour
{
    public UISprite Image;
    public UILabel Title;
    public UILabel Description;
    public UILabel Price;
    public GameObject ButtonProductSprite;
    public GameObject AdsLabelObject;
    ItemData itemData;

    public void Initialize(ItemData itemData)
    {

        this.itemData = itemData;

        RefreshInfo();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ClickBuyButton()
    {
        if (itemData.ItemType >= 5)
        {
            // The ads SDK is started on first use. IsReady can still be false right after that,
            // and then the "no ads" toast is shown.
            if (!Advertisement.isInitialized)
                Advertisement.Initialize("YOUR_ADS_GAME_ID", false);

            if (Advertisement.IsReady())
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = AdCallbackhandler;

                Advertisement.Show(null, options);
            }
            else
                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("LessAdsText"));
        }
        else
        {
            if (Util.PriceCheck(HDDefine.PriceType.Soul, itemData.ItemPrice))
            {
                DataManager.GetInstance().MinusPrice(HDDefine.PriceType.Soul, itemData.ItemPrice);

                // For these types the number itself is used as the BuffType value, so the enum
                // order has to match the item types.
                if (itemData.ItemType != -1)
                    DataManager.GetInstance().publicBuff.AddBuff((HDDefine.BuffType)itemData.ItemType, itemData.Value);
                else
                    DataManager.GetInstance().PlusPrice(HDDefine.PriceType.Gold, itemData.Value);

                DataManager.GetInstance().gameMain.RefreshUserInfo();
                DataManager.GetInstance().SaveDataFile();
            }
            else
                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("SoulLessText"));
        }
    }

    void RefreshInfo()
    {
        Image.spriteName = itemData.ImageName;
        Util.UpdateText(Title, itemData.Name);
        Description.text = itemData.Value.ToString();
        Price.text = itemData.ItemPrice.ToString();

        // Ad items hide the price sprite and show an ads label in its place.
        if (itemData.ItemType >= 5)
        {
            ButtonProductSprite.SetActive(false);
            AdsLabelObject.SetActive(true);
        }
    }

    void AdCallbackhandler(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                // BuffType.Max stays when ItemType is not 5, 6 or 7.
                HDDefine.BuffType bufftype = HDDefine.BuffType.Max;

                switch(itemData.ItemType)
                {
                    case 5:
                        bufftype = HDDefine.BuffType.Buff_GetUpgradeStone;
                        break;
                    case 6:
                        bufftype = HDDefine.BuffType.Buff_GetGold;
                        break;
                    case 7:
                        bufftype = HDDefine.BuffType.Buff_AddDemage;
                        break;
                }

                DataManager.GetInstance().publicBuff.AddBuff(bufftype, itemData.Value);
                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("AdsCompleteGetBuff"));
                break;
            // A skipped or failed ad grants nothing; each only shows its own toast.
            case ShowResult.Skipped:
                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("SkipAdsText"));
                break;
            case ShowResult.Failed:
                PopupManager.GetInstance().CreateToast(TextManager.GetInstance().GetText("FailedAdsText"));
                break;
        }
    }

}
