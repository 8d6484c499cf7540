// Stand-in for Prime31's IAP Combo and Google In-App Billing plug-in (global-namespace copy): a store that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public class IAPProduct
{
    public string productId;
    public string title;
    public string price;
    public string description;
    public string currencyCode;
    public string formattedPrice;
}

public class GooglePurchase
{
    public string productId;
    public string originalJson;
    public string signature;
}

public class GoogleSkuInfo
{
}

public static class GoogleIABManager
{
    public static event Action<GooglePurchase> purchaseSucceededEvent;

    public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;

    internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
    {
        Action<GooglePurchase> handler = purchaseSucceededEvent;
        if (handler != null)
        {
            handler(purchase);
        }
    }

    internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
        if (handler != null)
        {
            handler(purchases, skus);
        }
    }
}

// Nothing is owned and every purchase fails, unless a test has called TestSetBought.
// Answers (callbacks and events) arrive on a later frame, as the store's do.
public static class IAP
{
    private static readonly HashSet<string> s_Bought = new HashSet<string>();

    public static void init(string androidPublicKey)
    {
        Debug.Log("[IAP stand-in] init");
    }

    // Every requested id comes back as a product titled with its id, priced 0.99 USD; the
    // inventory query that goes with it reports the owned products.
    public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
    {
        List<IAPProduct> products = new List<IAPProduct>();
        if (androidSkus != null)
        {
            foreach (string id in androidSkus)
            {
                products.Add(new IAPProduct
                {
                    productId = id,
                    title = id,
                    price = "0.99",
                    description = string.Empty,
                    currencyCode = "USD",
                    formattedPrice = "$0.99"
                });
            }
        }
        Debug.Log("[IAP stand-in] requestProductData: " + products.Count + " products");
        List<GooglePurchase> owned = OwnedPurchases(androidSkus);
        IAPCallbackRunner.Post(() =>
        {
            GoogleIABManager.RaiseQueryInventorySucceeded(owned, new List<GoogleSkuInfo>());
            if (completionHandler != null)
            {
                completionHandler(products);
            }
        });
    }

    public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
    {
        bool bought = productId != null && s_Bought.Contains(productId);
        Debug.Log("[IAP stand-in] purchase " + productId + (bought ? ": succeeded (set bought by a test)" : ": failed (no payment is taken)"));
        IAPCallbackRunner.Post(() =>
        {
            if (bought)
            {
                GoogleIABManager.RaisePurchaseSucceeded(MakePurchase(productId));
                if (completionHandler != null)
                {
                    completionHandler(true, null);
                }
            }
            else if (completionHandler != null)
            {
                completionHandler(false, "Purchase failed: the store stand-in takes no payment");
            }
        });
    }

    // Queries the inventory and calls completionHandler once per owned product (none unless a
    // test set one bought).
    public static void restoreCompletedTransactions(Action<string> completionHandler)
    {
        List<GooglePurchase> owned = OwnedPurchases(null);
        Debug.Log("[IAP stand-in] restoreCompletedTransactions: " + owned.Count + " owned");
        IAPCallbackRunner.Post(() =>
        {
            GoogleIABManager.RaiseQueryInventorySucceeded(owned, new List<GoogleSkuInfo>());
            if (completionHandler != null)
            {
                foreach (GooglePurchase purchase in owned)
                {
                    completionHandler(purchase.productId);
                }
            }
        });
    }

    // TEST-ONLY: marks a product as bought, so purchasing it succeeds and restore and the
    // inventory query return it.
    public static void TestSetBought(string productId)
    {
        s_Bought.Add(productId);
    }

    // TEST-ONLY: nothing bought again, and answers not yet delivered are dropped.
    public static void TestReset()
    {
        s_Bought.Clear();
        IAPCallbackRunner.Clear();
    }

    // Owned products, limited to the given ids when there are some.
    private static List<GooglePurchase> OwnedPurchases(string[] limitTo)
    {
        List<GooglePurchase> owned = new List<GooglePurchase>();
        foreach (string id in s_Bought)
        {
            if (limitTo == null || Array.IndexOf(limitTo, id) >= 0)
            {
                owned.Add(MakePurchase(id));
            }
        }
        return owned;
    }

    private static GooglePurchase MakePurchase(string productId)
    {
        return new GooglePurchase
        {
            productId = productId,
            originalJson = "{\"productId\":\"" + productId + "\",\"purchaseState\":0}",
            signature = string.Empty
        };
    }
}

// Hidden helper: runs the store's answers on its next Update, from a DontDestroyOnLoad object.
internal sealed class IAPCallbackRunner : MonoBehaviour
{
    private static readonly Queue<Action> s_Pending = new Queue<Action>();
    private static IAPCallbackRunner s_Runner;

    internal static void Post(Action action)
    {
        s_Pending.Enqueue(action);
        if (s_Runner == null)
        {
            GameObject go = new GameObject("IAP stand-in callbacks");
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<IAPCallbackRunner>();
        }
    }

    internal static void Clear()
    {
        s_Pending.Clear();
    }

    private void Update()
    {
        // What was queued before this Update began; answers queued by a handler wait for the next.
        int count = s_Pending.Count;
        for (int i = 0; i < count && s_Pending.Count > 0; i++)
        {
            s_Pending.Dequeue()();
        }
    }
}
