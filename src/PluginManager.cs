/*
 * Starts the in-app payment services and keeps one Android purchase receipt in local storage so it
 * can be resubmitted. InitCashFlow passes the product list and the current Role login to two
 * CashFlowManage login calls. The receipt is stored as five UTF-8 files, which
 * SaveAndroidReceiptData writes. Check_PendingTransaction reads them back through
 * LoadAndroidReceiptData and resubmits them with ReTransaction when they match the current login.
 * ClearAndroidReceiptData empties them so later loads report nothing pending.
 */
using System.Collections.Generic;

/* Cash Flow */


public class PluginManager : Singleton<PluginManager>
{
	/* 記錄檔開關 */
	#region LOG_SETTING
	const string ENABLE_LOGGING_IOS = "TJC_OPTION_ENABLE_LOGGING";
	const string ENABLE_LOGGING_ANDROID = "enable_logging";
	#endregion
	
	/* UnitAD */
	#region UNITAD
	const string adUnitId = "YOUR_AD_UNIT_ID";
	#endregion
	
	#region CASHFLOW
	public const int GameCashID = 51;
	/// <summary>
	/// Product identifiers handed, in this order, to Mobile_LoginAndInit by InitCashFlow.
	/// </summary>
	public string[] mCashFlowItem = new string[] { 
		"com.lorletix.heptw.45ruby.new", 
		"com.lorletix.heptw.240ruby.new", 
		"com.lorletix.heptw.495ruby.new", 
		"com.lorletix.heptw.1800ruby.new", 
		"com.lorletix.heptw.3750ruby.new",
		"com.lorletix.heptw.5850ruby.new",
		"com.lorletix.heptw.360ruby.new",
		"com.lorletix.heptw.900ruby.new",
		"com.lorletix.heptw.1780ruby.new"	
	};
	#endregion
	
	#region CashFlow_Transaction
	/// <summary>
	/// Storage file names for the five parts of a saved receipt; SaveAndroidReceiptData writes all
	/// five, and LoadAndroidReceiptData needs all five present and non-empty.
	/// </summary>
	const string mOriginalJson = "mOriginalJson.xml";
	const string mSignature = "mSignature.xml";
	const string mAccountID = "mAccountID.xml";
	const string mDBID = "mDBID.xml";
	const string mGSID = "mGSID.xml";
	#endregion

	private string mHashKey = "YOUR_CASH_FLOW_HASH_KEY";
	/// <summary>
	/// CashServer_Test goes to the mobile login as its test flag, while isTestServer goes
	/// separately to the second login call.
	/// </summary>
	private bool CashServer_Test = false;

	private bool isTestServer = false;

	string AndroidKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	string Game_ID = "YOUR_MYCARD_GAME_ID";
	string CompanySecurityKey = "YOUR_COMPANY_SECURITY_KEY";
	
	/* Cash Flow Plugin */
	public void InitCashFlow()
	{
		List<string> mFinishOrder = new List<string>();
		if(mCashFlowItem == null)
		{
			return;
		}
		foreach(string item in mCashFlowItem)
		{
			mFinishOrder.Add(item);
		}
		UnityEngine.Debug.Log("Fist1 : " + mFinishOrder[0]);
		CashFlowManage.Mobile_LoginAndInit(	mFinishOrder,
											Role.Inst.loginAccount,
											Role.Inst.loginServerGroup,
											Role.Inst.loginServerId,
											mHashKey, CashServer_Test, new object[]
											{
												AndroidKey
											});

		UnityEngine.Debug.Log("[MyCard isTestServer] = " + isTestServer + ", GameID = " + Game_ID);
		// GameCashID is formatted to three digits first, so 51 becomes "051" before
		// StringUtil.ToInt converts it.
		CashFlowManage.MyCard_LoginAndInit(	CompanySecurityKey,
											StringUtil.ToInt(Game_ID),
											StringUtil.ToInt(GameCashID.ToString("000")),
											Role.Inst.loginServerGroup,
											string.Empty,
											Role.Inst.loginServerId,
											1,
											Role.Inst.loginAccount,
											Role.Inst.appearanceData.name,
											isTestServer);
	}
	
	/* Check pending transaction */
	public void Check_PendingTransaction()
	{
		string AccountID = string.Empty;
		int DBID = 0, GSID = 0;
		string originalJson = string.Empty, signature = string.Empty;
		// When nothing usable is stored, the outputs keep their defaults of empty strings and 0.
		bool isCheckReady = LoadAndroidReceiptData(ref originalJson, ref signature, ref DBID, ref GSID, ref AccountID);
		// A receipt is resubmitted only if it was saved under the same server group, server and
		// account as the current login; otherwise it stays stored untouched.
		if(Role.Inst.loginServerGroup == DBID &&
			Role.Inst.loginServerId == GSID &&
			Role.Inst.loginAccount == AccountID &&
			isCheckReady)
		{
			CashFlowManage.ReTransaction(	originalJson, 	// 交易憑證
											signature,		// 交易簽章
											DBID, 			// DBID
											GSID, 			// GSID
											AccountID		// 角色帳號ID
											);
		}
	}
	
	/* For Android to recheck if has Pending Transaction. Recommanded to run savelly . */
	public bool LoadAndroidReceiptData(ref string originalJson, ref string signature, ref int DBID, ref int GSID, ref string AccountID)
	{
		// The null checks run first so the Length checks in the next branch never touch a missing
		// file; an empty file, as left by ClearAndroidReceiptData, also counts as no pending
		// receipt.
		if(RMSGlobal.LoadFile(mOriginalJson) == null ||
		   RMSGlobal.LoadFile(mSignature) == null ||
		   RMSGlobal.LoadFile(mAccountID) == null ||
		   RMSGlobal.LoadFile(mDBID) == null ||
		   RMSGlobal.LoadFile(mGSID) == null)
		{
			return false;
		}
		else if(RMSGlobal.LoadFile(mOriginalJson).Length <= 0 ||
		        RMSGlobal.LoadFile(mSignature).Length <= 0 ||
		        RMSGlobal.LoadFile(mAccountID).Length <= 0||
		        RMSGlobal.LoadFile(mDBID).Length <= 0 ||
		        RMSGlobal.LoadFile(mGSID).Length <= 0)
		{
			return false;
		}
		
		originalJson = GetBytesToString(RMSGlobal.LoadFile(mOriginalJson));
		signature = GetBytesToString(RMSGlobal.LoadFile(mSignature));
		DBID = StringUtil.ToInt(GetBytesToString(RMSGlobal.LoadFile(mDBID)));
		GSID = StringUtil.ToInt(GetBytesToString(RMSGlobal.LoadFile(mGSID)));
		AccountID = GetBytesToString(RMSGlobal.LoadFile(mAccountID));
		return true;
	}
		
	/* For Android to save pending transaction. */
	public void SaveAndroidReceiptData(GooglePurchase transaction, int DBID, int GSID, string AccountID)
	{
		RMSGlobal.SaveFile(GetStringToBytes(transaction.originalJson), mOriginalJson, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(transaction.signature), mSignature, false, false);
		// The IDs are stored as decimal text, e.g. 12 becomes "12", and LoadAndroidReceiptData
		// parses them back with StringUtil.ToInt.
		RMSGlobal.SaveFile(GetStringToBytes(DBID.ToString()), mDBID, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(GSID.ToString()), mGSID, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(AccountID), mAccountID, false, false);
	}
	
	/// <summary>
	/// Overwrites each file with zero bytes instead of removing it; the Length checks in
	/// LoadAndroidReceiptData then report no pending receipt.
	/// </summary>
	public void ClearAndroidReceiptData()
	{
		RMSGlobal.SaveFile(GetStringToBytes(string.Empty), mOriginalJson, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(string.Empty), mSignature, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(string.Empty), mDBID, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(string.Empty), mGSID, false, false);
		RMSGlobal.SaveFile(GetStringToBytes(string.Empty), mAccountID, false, false);
	}
	
	#region ByteToString and StringToByte.
	public static byte[] GetStringToBytes(string bitString)
	{
		return System.Text.Encoding.UTF8.GetBytes(bitString);
	}

	/// <summary>
	/// Decodes the whole array as UTF-8, reversing GetStringToBytes; callers here only pass arrays
	/// already checked non-null.
	/// </summary>
	public static string GetBytesToString(byte[] bytes)
	{
		return System.Text.Encoding.UTF8.GetString(bytes, 0, bytes.Length);
	}
	#endregion
	
	/// <summary>
	/// Independent of InitCashFlow; it only starts the push behaviour singleton.
	/// </summary>
	public void InitPlugin()
	{
		Singleton<ParsePushBehaviour>.Inst.InitParsePushBehaviour();
	}
}
