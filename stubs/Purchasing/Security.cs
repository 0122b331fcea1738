// Stand-in for the Unity IAP receipt validator: accepts only receipts the stand-in store issued.
using System;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public interface IPurchaseReceipt
    {
        string transactionID { get; }
        string productID { get; }
    }

    public class GooglePlayReceipt : IPurchaseReceipt
    {
        public string transactionID { get; internal set; }
        public string productID { get; internal set; }
        public string purchaseToken { get; internal set; }
    }

    public class CrossPlatformValidator
    {
        /// <summary>
        /// The keys and bundle ID are ignored, and no signature is checked.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, byte[] unityChannelPublicKey, string appBundleId) { }

        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(unityIAPReceipt))
                {
                    JsonElement root = doc.RootElement;
                    if (root.GetProperty("Store").GetString() == AppStore.GooglePlay)
                    {
                        using (JsonDocument payload = JsonDocument.Parse(root.GetProperty("Payload").GetString()))
                        {
                            JsonElement p = payload.RootElement;
                            string token = p.GetProperty("purchaseToken").GetString();
                            if (!string.IsNullOrEmpty(token) && token.StartsWith("standin-token-"))
                                return new IPurchaseReceipt[] { new GooglePlayReceipt { transactionID = p.GetProperty("orderId").GetString(), productID = p.GetProperty("productId").GetString(), purchaseToken = token } };
                        }
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException || e is ArgumentNullException || e is System.Collections.Generic.KeyNotFoundException)
            {
            }
            throw new IAPSecurityException("Invalid receipt");
        }
    }

    public static class GooglePlayTangle { public static byte[] Data() { return new byte[0]; } }
    public static class AppleTangle { public static byte[] Data() { return new byte[0]; } }
    public static class UnityChannelTangle { public static byte[] Data() { return new byte[0]; } }
}
