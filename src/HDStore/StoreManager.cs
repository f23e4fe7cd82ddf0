/*
 * Receives in-app purchase results from IAP.Purchaser and turns them into game state and toast
 * messages. SetPurchaseDelegate must be called before a purchase so that PurchaseDelegator and
 * PurchaseFailDelegator receive its outcome. mSoulValue holds the amount of Soul credited on
 * success and must be set before the result arrives. m_bNowBuyFlag is cleared after every result
 * and, while it is set, suppresses the success toast.
 */
using UnityEngine;

namespace HDStore
{
    public class StoreManager : MonoBehaviour
    {
        // Singleton
        private static StoreManager _instance;
        /// <summary>
        /// Finds an existing StoreManager on first use, or creates one on a GameObject that
        /// survives scene loads.
        /// </summary>
        public static StoreManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<StoreManager>();
                    if(_instance == null)
                    {
                        var instanceContainer = new GameObject("StoreManager");
                        DontDestroyOnLoad(instanceContainer);
                        _instance = instanceContainer.AddComponent<StoreManager>();
                    }
                }

                return _instance;
            }
        }

        private void Awake()
        {
            // Caches DataManager in DM; the purchase handlers below still look DataManager up
            // again on each call.
            DM = Unity_Singleton<DataManager>.GetInstance();
        }


        private void Update()
        {

        }

        public void SetPurchaseDelegate()
        {
            IAP.Purchaser.Instance.PurchaseResult = new IAP.Purchaser.PurchaseResultDelegator(PurchaseDelegator);
            IAP.Purchaser.Instance.PurchaseFailedResult = new IAP.Purchaser.PurchaseFailedDelegator(PurchaseFailDelegator);
        }

        /// <summary>
        /// Shows a localized toast for each listed failure reason, with UserCancelled and Unknown
        /// sharing one message; any other reason shows no toast.
        /// </summary>
        public void PurchaseFailDelegator(IAP.Purchaser.IAPProduct product, PurchaseFailureReason failureReason)
        {
            switch (failureReason)
            {
                case PurchaseFailureReason.ExistingPurchasePending:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StoreExistingPurchasePendingText"));
                    break;
                case PurchaseFailureReason.PaymentDeclined:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StorePaymentDeclinedText"));
                    break;
                case PurchaseFailureReason.ProductUnavailable:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StoreProductUnavailableText"));
                    break;
                case PurchaseFailureReason.PurchasingUnavailable:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StorePurchasingUnavailableText"));
                    break;
                case PurchaseFailureReason.SignatureInvalid:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StoreSignatureInvalidText"));
                    break;
                case PurchaseFailureReason.UserCancelled:
                case PurchaseFailureReason.Unknown:
                    HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StoreUserCancelledText"));
                    break;
            }

            m_bNowBuyFlag = false;
        }

        /// <summary>
        /// PurchaseFlag on DataManager is set for both outcomes; only a success credits Soul and
        /// refreshes the user info in gameMain.
        /// </summary>
        public void PurchaseDelegator(IAP.Purchaser.IAPProduct product, bool succeed)
        {
            Unity_Singleton<DataManager>.GetInstance().PurchaseFlag = true;
            if (succeed)
            {
                Unity_Singleton<DataManager>.GetInstance().PlusPrice(HDDefine.PriceType.Soul, mSoulValue);

                if(!m_bNowBuyFlag)
                    HDPopup.PopupManager.GetInstance().CreateToast(string.Format(HDTextLanguage.TextManager.GetInstance().GetText("PurchaseSuccessTest"), mSoulValue));

                Unity_Singleton<DataManager>.GetInstance().gameMain.RefreshUserInfo();
            }
            else
            {
                HDPopup.PopupManager.GetInstance().CreateToast(HDTextLanguage.TextManager.GetInstance().GetText("Popup_StorePurchaseFailedText"));
            }

            m_bNowBuyFlag = false;
        }

        public bool m_bNowBuyFlag;
        public int mSoulValue;
        public DataManager DM;
    }
}
