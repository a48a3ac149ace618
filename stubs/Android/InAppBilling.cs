// Stand-in for Plugin.InAppBilling: CrossInAppBilling.Current answers as an unpaid device does: it connects, finds
// no purchase and no purchase succeeds (PurchaseAsync throws InAppBillingPurchaseException BillingUnavailable).
// Only a test's own call to the InAppBillingImplementation.*ForTest hooks sets owned purchases or a purchase outcome.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Plugin.InAppBilling
{
    /// <summary>
    /// Owned purchases and the purchase outcome live in static fields under one lock, so every
    /// InAppBillingImplementation instance and CrossInAppBilling.Current share that state until
    /// ResetForTest clears it.
    /// </summary>
    public enum ItemType
    {
        InAppPurchase,
        Subscription,
    }

    public enum PurchaseState
    {
        Purchased,
        Restored,
        PaymentPending,
    }

    public enum PurchaseError
    {
        BillingUnavailable,
        AppStoreUnavailable,
        PaymentNotAllowed,
        PaymentInvalid,
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public DateTime TransactionDateUtc { get; set; }
        public PurchaseState State { get; set; }

        public override string ToString() => $"ProductId:{ProductId} | State:{State} | TransactionDateUtc:{TransactionDateUtc:u}";
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error, string message) : base(message) { PurchaseError = error; }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling : IDisposable
    {
        Task<bool> ConnectAsync(bool enablePendingPurchases = true);
        Task DisconnectAsync();
        Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType);
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null);
    }

    public static class CrossInAppBilling
    {
        static readonly Lazy<IInAppBilling> implementation = new Lazy<IInAppBilling>(() => new InAppBillingImplementation());

        public static IInAppBilling Current => implementation.Value;
    }

    public class InAppBillingImplementation : IInAppBilling
    {
        static readonly object gate = new object();
        static readonly Dictionary<ItemType, List<InAppBillingPurchase>> owned = new Dictionary<ItemType, List<InAppBillingPurchase>>();
        static Func<string, ItemType, InAppBillingPurchase> purchaseResult;

        // Test hook: the purchases the store reports as owned for that item type (replacing earlier ones).
        public static void SetPurchasesForTest(ItemType itemType, params InAppBillingPurchase[] purchases)
        {
            lock (gate) owned[itemType] = purchases?.ToList() ?? new List<InAppBillingPurchase>();
        }

        // Test hook: what PurchaseAsync answers (it may return null or throw InAppBillingPurchaseException); a purchase
        // returned with State Purchased is then owned.
        public static void SetPurchaseResultForTest(Func<string, ItemType, InAppBillingPurchase> result)
        {
            lock (gate) purchaseResult = result;
        }

        // Test hook: back to the unpaid device.
        public static void ResetForTest()
        {
            lock (gate) { owned.Clear(); purchaseResult = null; }
        }

        public Task<bool> ConnectAsync(bool enablePendingPurchases = true) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType)
        {
            lock (gate)
            {
                IEnumerable<InAppBillingPurchase> list = owned.TryGetValue(itemType, out var l) ? l.ToList() : new List<InAppBillingPurchase>();
                return Task.FromResult(list);
            }
        }

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string obfuscatedAccountId = null, string obfuscatedProfileId = null)
        {
            Func<string, ItemType, InAppBillingPurchase> result;
            lock (gate) result = purchaseResult;
            if (result == null)
                return Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.BillingUnavailable,
                    "Billing is not available on this device."));
            try
            {
                var purchase = result(productId, itemType);
                if (purchase != null && purchase.State == PurchaseState.Purchased)
                    lock (gate)
                    {
                        if (!owned.TryGetValue(itemType, out var list)) owned[itemType] = list = new List<InAppBillingPurchase>();
                        list.Add(purchase);
                    }
                return Task.FromResult(purchase);
            }
            catch (Exception ex)
            {
                return Task.FromException<InAppBillingPurchase>(ex);
            }
        }

        public void Dispose() { }
    }
}
