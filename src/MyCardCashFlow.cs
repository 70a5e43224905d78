using UnityEngine;
using System;

public class MyCardCashFlow : MonoBehaviour, IMyCardCashFlow
{
    private AndroidJavaClass MyCardSDKClass;
    private bool isInit = false;
    private GameObject MyCardInstance;
    private string Game_ID = string.Empty;
    private string Realm_ID = string.Empty;
    private string Realm_Name = string.Empty;
    private string Character_ID = string.Empty;
    private string Character_Name = string.Empty;
    private string CompanySecurityKey = string.Empty;
    private string send_showDebugger = true.ToString().ToLower(); 
    private string send_isTestServer = false.ToString().ToLower(); 
    private string CP_TXid = string.Empty;


    private void Start()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

#if UNITY_ANDROID && !UNITY_EDITOR
        MyCardSDKClass = new AndroidJavaClass("tw.com.mycard.mycardsdk_unity.MainActivity");
        if (MyCardSDKClass == null)
        {
            Debug.Log("MyCardSDKClass is null");
        }
#endif
    }

    public void Init(string securitykey, int game_id, int gametype, int db_id, string db_name, int gs_id, int accountType, string account, string character_name, bool test_server)
    {

        CompanySecurityKey = securitykey;
        Game_ID = game_id.ToString();
        Realm_ID = db_id.ToString();
        Realm_Name = db_name.ToString();
        Character_ID = account;
        Character_Name = character_name;
        send_isTestServer = test_server.ToString().ToLower();

        CP_TXid = string.Format("{0:000}", gametype) + string.Format("{0:000}", db_id) + string.Format("{0:000}", gs_id) + string.Format("{0:00}", accountType);
        isInit = true;
    }

    public void PurchaseMyCard(string NTD, string Product_Desc, string ServerName)
    {
        if (MyCardSDKClass == null)
            return;

        if (!isInit)
            return ;

        string cp_TXid = CP_TXid + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        Realm_Name = ServerName;

#if UNITY_ANDROID && !UNITY_EDITOR
        Debug.Log("[MyCard] cp_TXid : " + cp_TXid);
        Debug.Log("[MyCard] Product_Desc : " + Product_Desc);
        Debug.Log("[MyCard] NTD : " + NTD);
        Debug.Log("[MyCard] Game_ID : " + Game_ID);
        Debug.Log("[MyCard] Realm_ID : " + Realm_ID);
        Debug.Log("[MyCard] Realm_Name : " + Realm_Name);
        Debug.Log("[MyCard] Character_ID : " + Character_ID);
        Debug.Log("[MyCard] Character_Name : " + Character_Name);
        Debug.Log("[MyCard] send_showDebugger : " + send_showDebugger);
        Debug.Log("[MyCard] send_isTestServer : " + send_isTestServer);

        MyCardSDKClass.CallStatic(
            "StartWebView",
            cp_TXid, // CP transaction
            Product_Desc,
            NTD,
            Game_ID,
            Realm_ID,
            Realm_Name,
            Character_ID,
            Character_Name,
            "1",
            CompanySecurityKey,
            send_showDebugger,
            send_isTestServer);
#endif
    }
}
