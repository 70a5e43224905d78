// Stands in for the publisher's cash-flow library (CashFlowManage, AbstractCashFlow,
// IMyCardCashFlow, CashFlow and its log): the front that the game's shop calls to set up payments
// and to buy. As the library does, it runs the game's own payment classes (the AbstractCashFlow
// subclass for the mobile store, the IMyCardCashFlow component for MyCard), made on one kept
// object. No payment server is reached here: a receipt is never confirmed (unpaid) unless a test
// has set AbstractCashFlow.testReceiptsConfirmed, and the payment kinds with no class in the game
// answer the shop screen as not paid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>The library's log of the payment steps it took (shown by the device-info screen).</summary>
public class CashFlow
{
    public static readonly CashFlow Inst = new CashFlow();

    public StringBuilder _Log = new StringBuilder();

    internal static void Log(string line)
    {
        Inst._Log.AppendLine(line);
        Debug.Log("[CashFlow] " + line);
    }
}

public interface IMyCardCashFlow
{
    void Init(string securitykey, int game_id, int gametype, int db_id, string db_name, int gs_id, int accountType, string account, string character_name, bool test_server);

    void PurchaseMyCard(string NTD, string Product_Desc, string ServerName);
}

public abstract class AbstractCashFlow : MonoBehaviour
{
    /// <summary>Only a test sets this: the payment server then confirms receipts.</summary>
    public static bool testReceiptsConfirmed;

    /// <summary>The query that sends a store receipt to the payment server: account, db id, gs id,
    /// signature, receipt, check.</summary>
    protected const string GOOGLE_ORDER = "account={0}&dbid={1}&gsid={2}&signature={3}&receipt={4}&check={5}";

    protected List<string> ProductIDs = new List<string>();
    protected Dictionary<string, string> ProductPrice = new Dictionary<string, string>();
    protected string Account;
    protected int DB_id;
    protected int GS_id;
    protected string Gametype;
    protected bool Test;

    public abstract void LinkEvent(Action<string> webServiceResult, Action<string, object> mobileCashFlowResult);

    public abstract void ReTransaction(string originalJson, string signature, int dbid, int gsid, string account);

    public virtual void Init(List<string> productIDs, string account, int db_id, int gs_id, string gametype, bool test, params object[] paramS)
    {
        ProductIDs = new List<string>(productIDs);
        Account = account;
        DB_id = db_id;
        GS_id = gs_id;
        Gametype = gametype;
        Test = test;
    }

    public abstract void BuyProduct(string productID);

    protected string CreateGoogleOrder(string originalJson, string signature)
    {
        return string.Format(GOOGLE_ORDER, Account, DB_id, GS_id, signature.Replace("+", "_"), originalJson,
            Md5(Account + DB_id + GS_id + signature + Gametype));
    }

    /// <summary>Sends order to the payment server and, a frame later, calls success when it
    /// confirms; no server answers here (result gets null) unless a test confirms receipts.</summary>
    protected IEnumerator CashFlowWebService(string order, Action success, Action<string> result)
    {
        yield return null;
        if (testReceiptsConfirmed)
        {
            CashFlow.Log("receipt confirmed");
            success();
        }
        else
        {
            CashFlow.Log("receipt not confirmed: no payment server here");
            result(null);
        }
    }

    private static string Md5(string text)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}

public static class CashFlowManage
{
    private static GameObject holder;
    private static AbstractCashFlow mobile;
    private static IMyCardCashFlow myCard;

    public static void Mobile_LoginAndInit(List<string> productIDs, string account, int db_id, int gs_id, string gametype, bool test, params object[] paramS)
    {
        if (mobile == null)
        {
            mobile = (AbstractCashFlow)Holder().AddComponent(FindGameType(typeof(AbstractCashFlow)));
        }
        CashFlow.Log("mobile store set up: " + productIDs.Count + " products, account " + account);
        mobile.Init(productIDs, account, db_id, gs_id, gametype, test, paramS);
    }

    public static void MyCard_LoginAndInit(string securitykey, int game_id, int gametype, int db_id, string db_name, int gs_id, int accountType, string account, string character_name, bool test_server)
    {
        if (myCard == null || !(Component)myCard)
        {
            myCard = (IMyCardCashFlow)Holder().AddComponent(FindGameType(typeof(IMyCardCashFlow)));
        }
        CashFlow.Log("MyCard set up: account " + account);
        myCard.Init(securitykey, game_id, gametype, db_id, db_name, gs_id, accountType, account, character_name, test_server);
    }

    public static void ReTransaction(string originalJson, string signature, int dbid, int gsid, string account)
    {
        CashFlow.Log("pending receipt sent again, account " + account);
        if (mobile != null)
        {
            mobile.ReTransaction(originalJson, signature, dbid, gsid, account);
        }
    }

    public static void BuyMobileItem(string productID)
    {
        CashFlow.Log("buy " + productID);
        if (mobile != null)
        {
            mobile.BuyProduct(productID);
        }
        else
        {
            NotPaid("mobile store not set up");
        }
    }

    public static void BuyMyCardItem(string NTD, string Product_Desc, string ServerName)
    {
        CashFlow.Log("buy with MyCard: " + Product_Desc + " for " + NTD);
        if (myCard != null && (Component)myCard)
        {
            myCard.PurchaseMyCard(NTD, Product_Desc, ServerName);
        }
    }

    public static void BuyWeixinItem(string amount, string Product_Desc)
    {
        NotPaid("no Weixin pay here");
    }

    /// <summary>Tells the shop screen that the purchase was not paid, as the payment classes do.</summary>
    private static void NotPaid(string why)
    {
        CashFlow.Log("not paid: " + why);
        GameObject shop = GameObject.Find("UIVIP");
        if (shop != null)
        {
            shop.SendMessage("CloseWait");
        }
    }

    private static GameObject Holder()
    {
        if (holder == null)
        {
            holder = new GameObject("CashFlow");
            UnityEngine.Object.DontDestroyOnLoad(holder);
            mobile = null;
            myCard = null;
        }
        return holder;
    }

    /// <summary>The game's class that implements the library's type (a component).</summary>
    private static Type FindGameType(Type baseType)
    {
        foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                types = e.Types;
            }
            foreach (Type type in types)
            {
                if (type != null && !type.IsAbstract && baseType.IsAssignableFrom(type) && typeof(Component).IsAssignableFrom(type))
                {
                    return type;
                }
            }
        }
        throw new InvalidOperationException("no class of the game implements " + baseType.Name);
    }
}
