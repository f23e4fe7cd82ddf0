/*
 * Shows one real-money store product and starts its in-app purchase. BuyClick stores the item's
 * soul amount in StoreManager and sets its purchase delegate, then asks Purchaser to buy the
 * product whose enum value equals shopData.Idx.
 */
using UnityEngine;
using HDStore;
using IAP;
using HDTextLanguage;

public class ShopButton : MonoBehaviour
{
    public UISprite Image;
    public UILabel Title;
    public UILabel Description;
    public UILabel Price;

    ShopData shopData;

    public void Initialize(ShopData shopData)
    {
        this.shopData = shopData;

        RefreshInfo();
    }

    public void BuyClick()
    {
        StoreManager.instance.mSoulValue = shopData.Value;
        StoreManager.instance.SetPurchaseDelegate();
        // The product is chosen by casting Idx, so the shop data order must match the IAPProduct
        // enum.
        Purchaser.Instance.BuyProduct((Purchaser.IAPProduct)shopData.Idx);
    }

    void RefreshInfo()
    {
        Image.spriteName = shopData.ImageName;
        Title.text = TextManager.GetInstance().GetText(shopData.Name);
        Description.text = shopData.Value.ToString();
        // The price label always shows the Android price field.
        Price.text = shopData.Android_Price.ToString();
    }
}
