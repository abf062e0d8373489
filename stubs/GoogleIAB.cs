// Stand-in for Prime31's Google billing plugin and the Play store. The store answers every purchase
// unpaid; only a test's own call (paid, visible to the tests alone) can switch it to paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public class GooglePurchase
    {
        public string productId { get; set; }
    }

    public class GoogleSkuInfo { }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        public static event Action<string, int> purchaseFailedEvent;
        /// <summary>
        /// Nothing here raises the inventory or consume events, since this stub has no
        /// queryInventory or consumeProduct; in Prime31's plugin those calls raise them.
        /// </summary>
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void Billing(string error)
        {
            if (error == null)
                billingSupportedEvent?.Invoke();
            else
                billingNotSupportedEvent?.Invoke(error);
        }

        internal static void Purchased(string productId, string error)
        {
            if (error == null)
                purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = productId });
            else
                purchaseFailedEvent?.Invoke(error, 1);
        }

        internal static void Reset()
        {
            billingSupportedEvent = null;
            billingNotSupportedEvent = null;
            purchaseSucceededEvent = null;
            purchaseFailedEvent = null;
            queryInventoryFailedEvent = null;
            queryInventorySucceededEvent = null;
            consumePurchaseSucceededEvent = null;
            consumePurchaseFailedEvent = null;
        }
    }

    public static class GoogleIAB
    {
        internal static bool paid;
        static bool started;

        internal static void Reset()
        {
            paid = false;
            started = false;
            GoogleIABManager.Reset();
        }

        public static void init(string publicKey)
        {
            Loop.Later(0, () =>
            {
                started = !string.IsNullOrEmpty(publicKey);
                GoogleIABManager.Billing(started ? null : "no public key");
            });
        }

        public static void purchaseProduct(string sku)
        {
            Loop.Later(0, () =>
            {
                string error = !started ? "billing is not started" : !paid ? "unpaid" : null;
                Console.WriteLine("Store: purchase of " + sku + (error == null ? " paid" : " refused: " + error));
                GoogleIABManager.Purchased(sku, error);
            });
        }
    }
}
