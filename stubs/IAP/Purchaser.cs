// Stand-in for the game's Unity IAP wrapper (IAP.Purchaser): the billing service here never takes
// money, so every purchase answers unpaid (PurchasingUnavailable). Only a test may make it answer paid.
namespace IAP
{
    public class Purchaser
    {
        // One product per Shop table row, in row (Idx) order.
        public enum IAPProduct
        {
            Soul_Small,
            Soul_Medium,
            Soul_Large
        }

        public delegate void PurchaseResultDelegator(IAPProduct product, bool succeed);
        public delegate void PurchaseFailedDelegator(IAPProduct product, PurchaseFailureReason reason);

        public static readonly Purchaser Instance = new Purchaser();

        public PurchaseResultDelegator PurchaseResult;
        public PurchaseFailedDelegator PurchaseFailedResult;

        // Set only by tests (no start option, setting or file sets it): the next purchases answer paid.
        public bool TestAnswerPaid;

        public void BuyProduct(IAPProduct product)
        {
            UnityEngine.Debug.Log("Purchaser: buy " + product);
            if (TestAnswerPaid)
            {
                if (PurchaseResult != null)
                    PurchaseResult(product, true);
            }
            else if (PurchaseFailedResult != null)
            {
                PurchaseFailedResult(product, PurchaseFailureReason.PurchasingUnavailable);
            }
        }
    }
}
