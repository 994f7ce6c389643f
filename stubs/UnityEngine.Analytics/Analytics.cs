// Unity Analytics stand-in (plain stand-in): records each event it is given, for a test to read.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        NotInitialized
    }

    public static class Analytics
    {
        static Analytics()
        {
            EngineLoop.OnReset += Recorded.Clear;
        }

        /// <summary>Each event as (name, values); a transaction is named "Transaction".</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> Recorded = new List<KeyValuePair<string, IDictionary<string, object>>>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Recorded.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, new Dictionary<string, object>(eventData ?? new Dictionary<string, object>())));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
        {
            return Transaction(productId, amount, currency, null, null);
        }

        /// <summary>
        /// The receipt and signature are dropped here, where Unity passes them on to verify the
        /// purchase.
        /// </summary>
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
        {
            return CustomEvent("Transaction", new Dictionary<string, object> { { "productId", productId }, { "amount", amount }, { "currency", currency } });
        }
    }
}
