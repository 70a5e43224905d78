// Stands in for Prime31's Google Play billing plugin (GoogleIAB, GoogleIABManager, GooglePurchase,
// GoogleSkuInfo). No store is reached here: the store lists no products, and a purchase answers
// failed (unpaid) unless a test has set GoogleIAB.testPurchasesSucceed. Answers come as the
// GoogleIABManager events on the next frame, as the plugin's come back from the device.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase
{
    public string productId;
    public string orderId;
    public string originalJson;
    public string signature;
}

public class GoogleSkuInfo
{
    public string productId;
    public string price;
}

public static class GoogleIAB
{
    /// <summary>Only a test sets this: purchases then succeed.</summary>
    public static bool testPurchasesSucceed;

    /// <summary>Bought and not yet consumed.</summary>
    private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

    /// <summary>
    /// The key is ignored in this stub, while the plugin uses it to check each purchase's signature
    /// against its originalJson.
    /// </summary>
    public static void init(string publicKey)
    {
        GoogleIABManager.Answer(() =>
        {
            if (GoogleIABManager.billingSupportedEvent != null)
            {
                GoogleIABManager.billingSupportedEvent();
            }
        });
    }

    public static bool areSubscriptionsSupported()
    {
        // This stub always answers true, while the plugin asks the device's billing service.
        return true;
    }

    public static void queryInventory(string[] skus)
    {
        List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
        GoogleIABManager.Answer(() =>
        {
            if (GoogleIABManager.queryInventorySucceededEvent != null)
            {
                GoogleIABManager.queryInventorySucceededEvent(purchases, new List<GoogleSkuInfo>());
            }
        });
    }

    public static void purchaseProduct(string sku)
    {
        if (!testPurchasesSucceed)
        {
            GoogleIABManager.Answer(() =>
            {
                if (GoogleIABManager.purchaseFailedEvent != null)
                {
                    // 1: the purchase was not made.
                    GoogleIABManager.purchaseFailedEvent("not paid: no store here", 1);
                }
            });
            return;
        }
        GooglePurchase purchase = new GooglePurchase();
        purchase.productId = sku;
        purchase.orderId = Guid.NewGuid().ToString("N");
        purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + sku + "\"}";
        // The signature is left empty, unlike a store purchase, which carries one to verify
        // originalJson against.
        purchase.signature = string.Empty;
        owned.Add(purchase);
        GoogleIABManager.Answer(() =>
        {
            if (GoogleIABManager.purchaseSucceededEvent != null)
            {
                GoogleIABManager.purchaseSucceededEvent(purchase);
            }
        });
    }

    public static void consumeProduct(string sku)
    {
        GooglePurchase purchase = owned.Find(p => p.productId == sku);
        if (purchase != null)
        {
            owned.Remove(purchase);
        }
        GoogleIABManager.Answer(() =>
        {
            if (purchase != null)
            {
                if (GoogleIABManager.consumePurchaseSucceededEvent != null)
                {
                    GoogleIABManager.consumePurchaseSucceededEvent(purchase);
                }
            }
            else if (GoogleIABManager.consumePurchaseFailedEvent != null)
            {
                GoogleIABManager.consumePurchaseFailedEvent("not owned: " + sku);
            }
        });
    }
}

/// <summary>The plugin's object that raises its answers, a frame after each request.</summary>
public class GoogleIABManager : MonoBehaviour
{
    public static Action billingSupportedEvent;
    public static Action<string> billingNotSupportedEvent;
    public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
    public static Action<string> queryInventoryFailedEvent;
    public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
    public static Action<GooglePurchase> purchaseSucceededEvent;
    public static Action<string, int> purchaseFailedEvent;
    public static Action<GooglePurchase> consumePurchaseSucceededEvent;
    public static Action<string> consumePurchaseFailedEvent;

    private static GoogleIABManager instance;
    private readonly List<Action> answers = new List<Action>();

    internal static void Answer(Action answer)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("GoogleIABManager");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<GoogleIABManager>();
        }
        instance.answers.Add(answer);
    }

    private void Update()
    {
        List<Action> due = new List<Action>(answers);
        answers.Clear();
        foreach (Action answer in due)
        {
            answer();
        }
    }
}
