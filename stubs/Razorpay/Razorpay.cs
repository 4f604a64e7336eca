// Stand-in for the Razorpay payment gateway client (Digifin.Razorpay), a billing service that
// cannot be had here. No network: it answers unpaid, holding no payment until a test's own call
// to Payment.Add puts one in. Capture turns an authorized payment captured.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Digifin.Razorpay
{
    public class RazorpayClient
    {
        public RazorpayClient(string key, string secret)
        {
            Payment = new PaymentClient();
        }

        public PaymentClient Payment { get; }
    }

    public class PaymentClient
    {
        public Payment Fetch(string paymentId)
        {
            if (paymentId == null || !Payment.Store.TryGetValue(paymentId, out JObject attributes))
                throw new InvalidOperationException("The id provided does not exist");
            return new Payment((JObject)attributes.DeepClone());
        }

        /// <summary>Payments created at or after "from" (unix seconds), oldest first, paged by skip and count.</summary>
        public List<Payment> All(Dictionary<string, object> options)
        {
            long from = Convert.ToInt64(options["from"]);
            return Payment.Store.Values
                .Where(p => (long)p["created_at"] >= from)
                .OrderBy(p => (long)p["created_at"])
                .Skip(Convert.ToInt32(options["skip"]))
                .Take(Convert.ToInt32(options["count"]))
                .Select(p => new Payment((JObject)p.DeepClone()))
                .ToList();
        }
    }

    public class Payment
    {
        internal static readonly ConcurrentDictionary<string, JObject> Store = new ConcurrentDictionary<string, JObject>();

        public Payment(JObject attributes)
        {
            Attributes = attributes;
        }

        public dynamic Attributes { get; }

        /// <summary>Puts a payment in, as the gateway would hold it after a customer paid (tests only).</summary>
        public static void Add(JObject attributes)
        {
            if (attributes["created_at"] == null)
                attributes["created_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Store[(string)attributes["id"]] = attributes;
        }

        public Payment Capture(Dictionary<string, object> options)
        {
            JObject stored = Store[(string)Attributes["id"]];
            if ((string)stored["status"] != "authorized" || Convert.ToInt64(options["amount"]) != (long)stored["amount"])
                throw new InvalidOperationException("This payment could not be captured");
            stored["status"] = "captured";
            return new Payment((JObject)stored.DeepClone());
        }
    }
}
