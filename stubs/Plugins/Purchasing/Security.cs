// Plain stand-in, written for this project, for UnityEngine.Purchasing.Security (Unity IAP receipt validation) and
// the generated store-key classes GooglePlayTangle / AppleTangle. There are no store keys here: the key data is
// empty and Validate rejects every receipt, except the ones a test approved through UnityPurchasing.TestApprove.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        internal GooglePlayReceipt(string productID, string transactionID, string purchaseToken, DateTime purchaseDate)
        {
            this.productID = productID;
            this.transactionID = transactionID;
            this.purchaseToken = purchaseToken;
            this.purchaseDate = purchaseDate;
        }

        public string productID { get; private set; }
        public DateTime purchaseDate { get; private set; }
        public string transactionID { get; private set; }
        public string purchaseToken { get; private set; }
    }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException()
        {
        }

        public IAPSecurityException(string message) : base(message)
        {
        }
    }

    public class InvalidReceiptDataException : IAPSecurityException
    {
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
        }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            var receipt = TestReceipts.Find(unityIAPReceipt);
            if (receipt == null)
            {
                throw new IAPSecurityException("no store keys in this stand-in: the receipt is not trusted");
            }
            return new[] { receipt };
        }
    }

    /// <summary>Generated store-key class in a real build; here the key data is empty.</summary>
    public static class GooglePlayTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    /// <summary>Generated store-key class in a real build; here the key data is empty.</summary>
    public static class AppleTangle
    {
        public static byte[] Data()
        {
            return new byte[0];
        }
    }

    // Receipts made by UnityPurchasing.TestApprove (tests only).
    static class TestReceipts
    {
        static readonly Dictionary<string, IPurchaseReceipt> s_approved = new Dictionary<string, IPurchaseReceipt>();

        internal static void Approve(string receipt, IPurchaseReceipt parsed)
        {
            lock (s_approved)
            {
                s_approved[receipt] = parsed;
            }
        }

        internal static IPurchaseReceipt Find(string receipt)
        {
            lock (s_approved)
            {
                IPurchaseReceipt parsed;
                return receipt != null && s_approved.TryGetValue(receipt, out parsed) ? parsed : null;
            }
        }
    }
}
