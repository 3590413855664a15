// Plain stand-in, written for this project, for UnityEngine.Analytics (Unity Analytics): nothing is sent.
namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            Debug.Log("[Analytics stand-in] transaction " + productId + " " + amount + " " + currency + " (not sent)");
        }
    }
}
