// Stand-in for Unity IAP's PurchaseFailureReason. Unity keeps it in UnityEngine.Purchasing, which
// HDStore/StoreManager.cs does not import (it has only `using UnityEngine;`), so it lives in the
// global namespace here, where StoreManager sees it.
public enum PurchaseFailureReason
{
    PurchasingUnavailable,
    ExistingPurchasePending,
    ProductUnavailable,
    SignatureInvalid,
    UserCancelled,
    PaymentDeclined,
    Unknown
}
