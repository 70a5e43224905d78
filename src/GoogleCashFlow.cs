/*
 * Drives Google Play in-app billing through the Prime31 GoogleIAB plugin and reports outcomes to a
 * game web service and the UI. Init starts the plugin with the public key, and Start subscribes to
 * GoogleIABManager events. Only billingSupportedEvent sets IsInit, so BuyProduct does nothing
 * until billing is confirmed. Each purchase to verify goes through VerificationPurchase, which
 * saves the receipt and posts an order to CashFlowWebService; consuming the product afterward
 * triggers a new inventory query. Listeners added with LinkEvent get an event name and payload,
 * and the "UIVIP" object receives SendMessage calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class GoogleCashFlow : AbstractCashFlow
{
    /// <summary>
    /// Gates BuyProduct; it is true only from billingSupportedEvent until the next Init or
    /// billingNotSupportedEvent.
    /// </summary>
    protected bool IsInit = false;

    public string Publickey;

    //監聽 
    private event Action<string> WebServiceResult;
    /// <summary>
    /// Receives the event name plus its payload, which is null, an error string, a sku list or a
    /// purchase depending on the event.
    /// </summary>
    private event Action<string, object> MobileCashFlowResult;

    //緩存與 UI 互動的介面
    private GameObject uiVip;
    /// <summary>
    /// Looks the object up by name on first use and caches it. GameObject.Find returns null when no
    /// active object has that name, so the lookup is tried again on the next access.
    /// </summary>
    private GameObject UIVip
    {
        get
        {
            if (uiVip == null)
            {
                uiVip = GameObject.Find("UIVIP");
            }

            return uiVip;
        }
    }

    /// <summary>
    /// Handlers are added, never replaced, so calling this twice with the same delegates fires each
    /// one twice.
    /// </summary>
    public override void LinkEvent(Action<string> webServiceResult, Action<string, object> mobileCashFlowResult)
    {
        WebServiceResult += webServiceResult;
        MobileCashFlowResult += mobileCashFlowResult;
    }

    //為了IOS專用補單而制定, 請改用 BuyProduct 購買
    public override void ReTransaction(string originalJson, string signature, int dbid, int gsid, string account)
    {

        Debug.Log("[googleIAB] OriginalJson:" + originalJson);
        Debug.Log("[googleIAB] Signature:" + signature);

        // The digest covers the signature as received, while the order carries it with every "+"
        // turned into "_", so the two differ whenever the signature contains "+".
        string order = string.Format(GOOGLE_ORDER,
            account,
            dbid,
            gsid,
            signature.Replace("+", "_"),
            originalJson,
            StringUtil.ToMD5(account + dbid + gsid + signature + Gametype).ToLower()
            );

        // Uses the same web-service path and callbacks as VerificationPurchase but skips the local
        // receipt save.
        StartCoroutine(CashFlowWebService(order, callbackBuySuccess, callbackWebServiceResult));
    }

    /// <summary>
    /// Initializes the specified Chargeid. && InitCharge
    /// </summary>
    /// <param name="productIDs">Chargeid.</param>
    /// <param name="account">Account.</param>
    /// <param name="db_id">Db identifier.</param>
    /// <param name="gs_id">Gs identifier.</param>
    /// <param name="gametype">Gametype.</param>
    /// <param name="test">If set to <c>true</c> test.</param>
    /// <param name="paramS">產值1 : Publickey.</param>
    public override void Init(List<string> productIDs, string account, int db_id, int gs_id, string gametype, bool test, params object[] paramS)
    {
        // GooglePlay Billing version 3 不支援avd模擬器, 如要模擬購買須使用手機測試.
        IsInit = false;
        // Base state is set before the key check, so an empty paramS still updates the base fields
        // before the exception is thrown.
        base.Init(productIDs, account, db_id, gs_id, gametype, test, paramS);

        if (paramS.Length > 0)
        {
            // A first element that is not a string becomes a null key rather than an exception.
            Publickey = paramS[0] as string;
        }
        else
        {
            throw new Exception("[googleIAB] Publickey is empty");
        }

        Debug.Log("PublicKey = " + Publickey);
        Debug.Log("============================================================");

        GoogleIAB.init(Publickey);
        Debug.Log("[googleIAB] Initialize GoogleIAB");
    }

    /// <summary>
    /// The purchase starts only if the plugin reports subscription support; otherwise the request
    /// is only logged.
    /// </summary>
    public override void BuyProduct(string productID)
    {
        if (!IsInit)
        {
            Debug.Log("[googleIAB] isInit = false");
            return;
        }

        if (GoogleIAB.areSubscriptionsSupported())
        {
            Debug.Log("[googleIAB] BuyProduct:" + productID);
            GoogleIAB.purchaseProduct(productID);
        }
        else
        {
            Debug.Log("[googleIAB] areSubscriptionsSupported = false");
        }
    }

    #region 接收事件
    void Start()
    {
        // unity3d components need to do this to listen for Google IAB events. Do it right after you initialize the plugin.
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    #region GoogleIAB
    protected virtual void billingSupportedEvent()
    {
        IsInit = true;
        Debug.Log("[googleIAB] billingSupportedEvent, " + ProductIDs.Count);
        // Querying inventory at startup brings back purchases still owned, which
        // queryInventorySucceededEvent then sends for verification.
        if (ProductIDs.Count > 0)
        {
            Debug.Log("ProductIDs.Item[0] = " + ProductIDs[0]);
            // App 啟動之後立即詢問 Google Play Server 應用內商品是否已經於用戶的名下
            GoogleIAB.queryInventory(ProductIDs.ToArray());
        }
        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("billingSupportedEvent", null);
        }

    }

    protected virtual void billingNotSupportedEvent(string error)
    {
        IsInit = false;
        Debug.Log("[googleIAB] billingNotSupportedEvent: " + error);

        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("billingNotSupportedEvent", error);
        }
    }

    protected virtual void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("[googleIAB] queryInventorySucceededEvent");
        Debug.Log("[googleIAB] purchases:" + purchases.toJson());
        Debug.Log("[googleIAB] skus" + skus.toJson());
        // Prices are rebuilt from this query's sku list, keyed by product id.
        ProductPrice.Clear();
        foreach (GoogleSkuInfo sku in skus)
        {
            ProductPrice.Add(sku.productId, sku.price);
        }

        // When purchases are owned, only the first is verified and the handler returns before
        // notifying listeners. The others come back on the inventory query that follows that
        // purchase's consumption.
        if (purchases.Count > 0)
        {
            foreach (GooglePurchase pchase in purchases)
            {
                VerificationPurchase(pchase);
		        Debug.Log("[googleIAB] ReVerificationPurchase:" + pchase.productId);
                return;
            }
        }

        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("queryInventorySucceededEvent", skus);
        }
    }

    protected virtual void queryInventoryFailedEvent(string error)
    {
        Debug.Log("[googleIAB] queryInventoryFailedEvent: " + error);

        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("queryInventoryFailedEvent", error);
        }
    }

    /// <summary>
    /// Only the purchase data is forwarded; the signature is logged but not passed on.
    /// </summary>
    protected virtual void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        // buyProduct
        Debug.Log("[googleIAB] purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);

        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("purchaseCompleteAwaitingVerificationEvent", purchaseData);
        }
    }

    protected virtual void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("[googleIAB] purchaseSucceededEvent: " + purchase);
        // Verification starts whether or not a listener is linked, but the "BeginSavePoint"
        // message to the UI and the listener event are sent only when one is.
        VerificationPurchase(purchase);
        if (MobileCashFlowResult != null)
        {
            UIVip.SendMessage("BeginSavePoint",purchase);
            MobileCashFlowResult("purchaseSucceededEvent", purchase);
        }

    }

    /// <summary>
    /// Closes the UI wait indicator and queries inventory again, so a product owned despite the
    /// error still reaches verification.
    /// </summary>
    protected virtual void purchaseFailedEvent(string error, int response)
    {
        // 應用內購買失敗, 重新 queryInventory()
        Debug.Log("[googleIAB] purchaseFailedEvent: " + error);
        Debug.Log("[googleIAB] purchaseFailedEvent response: " + response);
        if (uiVip == null)
        {
            uiVip = GameObject.Find("UIVIP");
            uiVip.SendMessage("CloseWait");
        }
        else
        {
            uiVip.SendMessage("CloseWait");
        }


        GoogleIAB.queryInventory(ProductIDs.ToArray());
        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("purchaseFailedEvent", error);
        }

    }

    protected virtual void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("[googleIAB] consumePurchaseSucceededEvent: " + purchase);
        // Querying again after consumption picks up the next owned purchase, if there is one, for
        // verification.
        GoogleIAB.queryInventory(ProductIDs.ToArray());

        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("consumePurchaseSucceededEvent", purchase);
        }
    }

    protected virtual void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("[googleIAB] consumePurchaseFailedEvent: " + error);
        // The unconsumed product is still owned, so this query returns it, and it is verified and
        // sent to the web service again.
        GoogleIAB.queryInventory(ProductIDs.ToArray());
        if (uiVip == null)
        {
            uiVip = GameObject.Find("UIVIP");
            uiVip.SendMessage("CloseWait");
        }
        else
        {
            uiVip.SendMessage("CloseWait");
        }


        if (MobileCashFlowResult != null)
        {
            MobileCashFlowResult("consumePurchaseFailedEvent", error);
        }

    }

    #endregion

    // 向googleplay 認證用的
    protected GooglePurchase Purchase;
    protected virtual void VerificationPurchase(GooglePurchase ipurchase)
    {
        // Callbacks read this field to consume the product, so it holds whichever purchase was
        // verified last.
        Purchase = ipurchase;
        Debug.Log("[googleIAB] productId:" + Purchase.productId);
        Debug.Log("[googleIAB] OriginalJson:" + Purchase.originalJson);
        Debug.Log("[googleIAB] Signature:" + Purchase.signature);

        // The receipt is stored before the request and cleared in callbackBuySuccess, so it stays
        // stored until that callback runs.
        Singleton<PluginManager>.Inst.SaveAndroidReceiptData(ipurchase, DB_id, GS_id, Account);

        StartCoroutine(CashFlowWebService(CreateGoogleOrder(Purchase.originalJson, Purchase.signature), callbackBuySuccess, callbackWebServiceResult));
    }

    protected virtual void callbackBuySuccess()
    {
        Debug.Log("[googleIAB] callbackBuySuccess");
        if (UIVip != null)
        {
            UIVip.SendMessage("TalkingDataSaveSucess");
        }
        // Consuming leads to consumePurchaseSucceededEvent, which queries inventory again.
        GoogleIAB.consumeProduct(Purchase.productId);
        Singleton<PluginManager>.Inst.ClearAndroidReceiptData();
    }

    protected virtual void callbackWebServiceResult(string text)
    {
        // A null result ends the method without notifying the UI or WebServiceResult.
        if (text == null)
            return;
        Debug.Log("[googleIAB] callbackWebServiceResult:" + text);
        if (uiVip == null)
        {
            uiVip = GameObject.Find("UIVIP");
        }

        if (uiVip != null)
        {
            // Every non-null result is passed to the UI, whatever its value.
            uiVip.SendMessage("PrepaidErrorCallBack",text);
        }

        // Only "2" acts here, consuming the last verified product; every other value just goes on
        // to the listener notification.
        switch (text)
        {
            case "0":
                break;
            case "1":
                break;
            case "2":
                GoogleIAB.consumeProduct(Purchase.productId);
                break;
            case "3":
                break;
            case "4":
                break;
            case "8":
                break;
            case "9":
                break;
            default:
                break;
        }


        if (WebServiceResult != null)
        {
            WebServiceResult(text);
        }
    }
    #endregion
}
