/*
 * Receives string callbacks from platform login and payment plugins, parses each payload into
 * account fields on Role.Inst, and then opens the server connection with
 * ClientSocket.Inst.Connect(true). Each login handler splits its payload by a fixed layout (comma,
 * colon or key=value pairs) and picks an EAccount kind, so the field order inside each payload
 * must match what the handler indexes. The Tencent payment path chains calls: a balance query runs
 * first through the Poster coroutine, and its JSON reply decides whether an add-point request
 * follows or the UIVIP purchase flow starts. The character table and the two query URLs are shared
 * by both request builders.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class PluginCallback : MonoBehaviour
{
	/// <summary>
	/// Lookup table of 62 single-character strings. Both order-id builders pick entries with
	/// rnd.Next(0, 62), which returns 0 to 61, so every entry can be chosen.
	/// </summary>
	string[] sRanSeed = new string []{
		"0","a","b","c","d","e","1","f","g","h","i","j","2","k","l","m","n","o","3","p",
		"q","r","s","t","4","u","v","w","x","y","z","5","A","B","C","D","E","6","F","G",
		"H","I","J","8","K","L","M","N","O","7","P","Q","R","S","T","9","U","V","W","X","Y","Z"};
	
	/// <summary>
	/// Poster compares its url argument against these two fields with string equality to choose how
	/// to handle the reply, so callers must pass one of these two values.
	/// </summary>
	string addPointUrl = "http://payment.example/GTT/AddPoint.aspx?";
	string getBalanceUrl = "http://payment.example/GTT/GetBalance.aspx?";
	
	/// <summary>
	/// Keeps this GameObject alive across scene loads, so the callback methods below still have a
	/// receiver after the scene changes.
	/// </summary>
	void Start()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void ReceivedLogin(string loginInfo)
	{
	}
	
	public void ReceivedTrackID(string trackId)
	{
	}
	
	public void ReceivedCheckTrackID(string chargeId)
	{
	}
	
	/// <summary>
	/// Finds the gold entry whose prePaidId equals chargeId and returns its price divided by 100,
	/// so a price of 499 gives 4.99f. It returns 0 when nothing matches, and int.Parse throws
	/// FormatException if chargeId is not an integer.
	/// </summary>
	float GetUSD(string chargeId)
	{
		foreach( KeyValuePair<byte,MCGoldData> pair in Data.Inst.mcGoldData )
		{
			var goldData = pair.Value;
			if(goldData.prePaidId == int.Parse(chargeId))
			{
				var goldData_1 = pair.Value;
				return goldData_1.price / 100f;
			}
		}
		return 0;
	}
	
    public void SMLogout()
    {
    }

    /// <summary>
    /// Expects a payload wrapped in one leading and one trailing character, with comma-separated
    /// key=value pairs inside. Only the token decides whether a connection is attempted.
    /// </summary>
    void SMLogin(string loginInfo)
    {
        loginInfo.Trim();
        // Drops the first and last character. For "{Token=abc,GameID=sm_42,MemberIDN=7}" this
        // leaves the inner pair list.
        string player = loginInfo.Substring(1, loginInfo.Length - 2);
        string token = getSMSymbolData(player, "Token");
        string accountId = getSMSymbolData(player, "GameID");
        string memberId = getSMSymbolData(player, "MemberIDN");
		
		// The GameID value must contain '_' because strs[1] is read unconditionally. "sm_42"
		// becomes "42", and a value with no underscore throws before the token check runs.
		string[] strs = accountId.Split('_');
		
		accountId = strs[1];
        //if string is empty or not contain any words , can't login
        if (string.IsNullOrEmpty(token))
		{
            return;
        }
        D.Log("accountId : {0}",accountId);
        D.Log("token : {0}","***");
        D.Log("memberId : {0}",memberId);

        Role.Inst.accountKind		= EAccount.SM;
        Role.Inst.loginAccount		= accountId;
        Role.Inst.loginPassword	= token;
		Role.Inst.loginKind 		= ELogin.ServerList;
        Role.Inst.loginCheckCode 	= 0;
        Role.Inst.gameviewId		= memberId;

        ClientSocket.Inst.Connect(true);
    }
	
	/// <summary>
	/// The comma test only ensures there are two parts, but strs[2] is read. A payload must have at
	/// least three comma fields (PA token, token, account id) or indexing throws.
	/// </summary>
	public void SM2Login(string loginInfo)
    {
		if(!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("SM2Login error: " + loginInfo);
            return;
        }
                
		loginInfo.Trim();
		string[] strs = loginInfo.Split(new char[]{','});

		string PAToken = strs[0];
		string token = strs[1];
		string accountId = strs[2];

        Role.Inst.accountKind		= EAccount.SM;
        Role.Inst.loginAccount		= accountId; 
        Role.Inst.loginPassword	= token;
		Role.Inst.loginKind 		= ELogin.ServerList;
        Role.Inst.loginCheckCode 	= 0;
        // The account id is also used as the gameview id for this kind.
        Role.Inst.gameviewId		= accountId;

        ClientSocket.Inst.Connect(true);
    }
	
    /// <summary>
    /// Returns the trimmed text after the first '=' in the first comma-separated part that contains
    /// symbol, or an empty string if no part matches. For "Token=abc }" the split on '=' and '}'
    /// gives ["Token","abc ",""], and the result is "abc".
    /// </summary>
    private string getSMSymbolData(string loginInfo, string symbol)
    {
        string temp = string.Empty;
        string[] tempInfo = loginInfo.Split(new char[] { ',' });
        for (int value = 0; value < tempInfo.Length; value++)
        {
            // Matching is by substring, so the first part whose text merely contains symbol wins,
            // even if symbol appears inside another key or a value.
            if (tempInfo[value].Contains(symbol))
            {
                string[] temname = tempInfo[value].Split(new char[] { '=', '}' });
                temp = temname[1];
                temp = temp.Trim();
                break;
            }
        }
        return temp;
    }

    /// <summary>
    /// Reads Id and Token with getVNsymbol, but only the MD5 of the account id is sent as the
    /// password; checkToken is read and not stored.
    /// </summary>
    public void VNLogin(string loginInfo)
    {
        loginInfo.Trim();
        string account = getVNsymbol(loginInfo, "Id");
        string checkToken = getVNsymbol(loginInfo, "Token");
        string accountMD5 = StringUtil.ToMD5(account);
        Role.Inst.accountKind = EAccount.VN;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = accountMD5;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }

    /// <summary>
    /// Payload order is loginId, userId, token. At least three comma fields are needed, and the
    /// user id goes to otherUserId.
    /// </summary>
    public void GO2PLAYLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("GO2PLAYLogin error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string loginId = strs[0];
        string userId = strs[1];
        string token = strs[2];

        Role.Inst.accountKind = EAccount.GO2PLAY;
        Role.Inst.loginAccount = loginId;
        Role.Inst.loginPassword = token;
        Role.Inst.otherUserId = userId;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }

    /// <summary>
    /// Payload order is loginId, token. A single comma is enough for the two indexes read here.
    /// </summary>
    public void PubgameLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Pubgame Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string loginId = strs[0];
        string token = strs[1];

        Role.Inst.accountKind = EAccount.Pubgame;
        Role.Inst.loginAccount = loginId;
        Role.Inst.loginPassword = token;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }

    /// <summary>
    /// Payload order is account, password. The same two-field layout is used by the DL, 360 and
    /// 07073 handlers, and only the EAccount kind differs.
    /// </summary>
    public void CNLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string password = strs[1];

        Role.Inst.accountKind = EAccount.ChineseMi;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
	
	/// <summary>
	/// Uses ':' as the separator instead of a comma. "user:pw" gives account "user" and password
	/// "pw". Any extra colons produce more parts, which are ignored.
	/// </summary>
	public void CNISLogin(string msg)
    {
        if (!msg.Contains(":"))
        {
            UnityEngine.Debug.LogError("Chinese IS Login error: " + msg);
            return;
        }
                
        msg.Trim();
        string[] strs = msg.Split(':');
		string account = strs[0];
        string password = strs[1];

        Role.Inst.accountKind = EAccount.ChineseIS;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
	
	public void CNDLLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string password = strs[1];

        Role.Inst.accountKind = EAccount.ChineseDL;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    public void CN360Login(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string password = strs[1];
        Debug.Log("CN360 Token : ***");
        Role.Inst.accountKind = EAccount.Chinese360;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Stores the whole payload as both account and password. Unlike the other handlers, this one
    /// only fills Role fields and opens no connection.
    /// </summary>
    public void TYSXLogin(string loginInfo)
    {
        string account = loginInfo;
        string password = loginInfo;

        Role.Inst.accountKind = EAccount.Chinese_TYSX;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
    }
    
	/// <summary>
	/// Uses the fixed account "000000" and sends the payload itself as the password.
	/// </summary>
	public void CN_EGAMELogin(string loginInfo)
    {
        var account = "000000";
        var password = loginInfo;

        Role.Inst.accountKind = EAccount.Chinese_EGAME;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Payload order is username, token, memberId. All three fields are required, and memberId goes
    /// to otherUserId.
    /// </summary>
    public void ANFENGLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string username = strs[0];
        string token = strs[1];
        string memberId = strs[2];

        Role.Inst.accountKind = EAccount.Chinese_ANFENG;
        Role.Inst.loginAccount = username;
        Role.Inst.loginPassword = token;
        Role.Inst.otherUserId = memberId;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Payload order is accessToken, uid. The access token is stored as the login account and the
    /// uid as the password.
    /// </summary>
    public void BAIDULogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string accessToken = strs[0];
        string uid = strs[1];

        Role.Inst.accountKind = EAccount.Chinese_Baidu;
        Role.Inst.loginAccount = accessToken;
        Role.Inst.loginPassword = uid;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Payload order is token, kind, openId. A fixed "000000" account is sent, the token goes in
    /// the password field and openId goes to otherUserId.
    /// </summary>
    public void TENCENTLogin(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string token = strs[0];
		string kind = strs[1];
		string openId = strs[2];
		
		D.LogError("rrr token : ***");
		D.LogError("rrr kind : " + kind);
		D.LogError("rrr openId : " + openId);

		// "QQ" selects Chinese_TENCENT. "WX" and any other value both fall through to Chinese_WX,
		// and the comparison is case-sensitive.
		if(kind.Equals("QQ"))
			Role.Inst.accountKind = EAccount.Chinese_TENCENT;
		else if(kind.Equals("WX"))
			Role.Inst.accountKind = EAccount.Chinese_WX;
		else
		    Role.Inst.accountKind = EAccount.Chinese_WX;
		Role.Inst.loginAccount = "000000";
        Role.Inst.loginPassword = token;
		Role.Inst.otherUserId = openId;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
	public void CN07073Login(string loginInfo)
    {
        if (!loginInfo.Contains(","))
        {
            UnityEngine.Debug.LogError("Chinese Login error: " + loginInfo);
            return;
        }
                
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string password = strs[1];

        Role.Inst.accountKind = EAccount.Chinese_07073;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
	/// <summary>
	/// Has no comma check, so a payload without a comma throws on strs[1]. The password is taken
	/// from CustomerPlugin rather than from the payload.
	/// </summary>
	public void CN_LONGYULogin(string loginInfo)
    {
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string accountKind = strs[1];
		
		Debug.Log("----accountKind : " + accountKind);
		int temAccountKind = 0;
        string password = Singleton<CustomerPlugin>.Inst.GetLongYuToken();
		var tempIndex = int.TryParse(accountKind , out temAccountKind);
		// The second field is used as the sub-kind only if it parses as an int strictly between 0
		// and the number of EAccount names. For example, "5" becomes (EAccount)5, while "abc", "0"
		// or a too-large number falls back to Chinese_LONGYU. The main accountKind is
		// Chinese_LONGYU either way.
		var accountIndex = tempIndex && (temAccountKind > 0 && temAccountKind < System.Enum.GetNames(typeof(EAccount)).Length )?(byte)int.Parse(accountKind) : (byte)EAccount.Chinese_LONGYU;
		EAccount accountType = (EAccount)accountIndex;
		
		Debug.Log("--------temp : "+accountType);
        Role.Inst.accountKind = EAccount.Chinese_LONGYU;
        Role.Inst.soldarexAccountKind = accountType;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
	
    /// <summary>
    /// Only the first comma field is used as the account; the password comes from the same
    /// CustomerPlugin token getter used by LONGYU.
    /// </summary>
    public void CN_HUAWEILogin(string loginInfo)
    {
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string account = strs[0];
        string password = Singleton<CustomerPlugin>.Inst.GetLongYuToken();

        Role.Inst.accountKind = EAccount.Huawei;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// The whole payload is the account, and the token from CustomerPlugin is the password.
    /// </summary>
    public void CN_910Login(string loginInfo)
    {
        loginInfo.Trim();
        string account = loginInfo;
        string password = Singleton<CustomerPlugin>.Inst.GetLongYuToken();

        Role.Inst.accountKind = EAccount.ChineseSDK_Test;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Payload order is uid, token, and a comma is required since strs[1] is read without a check.
    /// </summary>
    public void CN_OPPOLogin(string loginInfo)
    {
        loginInfo.Trim();
        string[] strs = loginInfo.Split(new char[]{','});

        string uid = strs[0];
        string token = strs[1];
		D.LogError("uid : " + uid);
		D.LogError("token : ***");

        Role.Inst.accountKind = EAccount.Chinese_OPPO;
        Role.Inst.loginAccount = uid;
        Role.Inst.loginPassword = token;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
     
    public void CN_LENOVOLogin(string loginInfo)
    {
        loginInfo.Trim();
        string account = loginInfo;
        string password = Singleton<CustomerPlugin>.Inst.GetLongYuToken();

        Role.Inst.accountKind = EAccount.Chinese_LENOVO;
        Role.Inst.loginAccount = account;
        Role.Inst.loginPassword = password;
        Role.Inst.loginKind = ELogin.ServerList;
        Role.Inst.loginCheckCode = 0;
        ClientSocket.Inst.Connect(true);
    }
    
    /// <summary>
    /// Expects seven ';'-separated fields: idkind, openid, openkey, pf, pfkey, payment index and
    /// payment kind. Fewer fields throw on indexing.
    /// </summary>
    public void CN_TENCENT_Received_GetUserInfo(string userInfo) 
	{
		userInfo.Trim();
		string[] strs = userInfo.Split(new char[]{';'});

		string idkind = strs[0];
        string openid = strs[1];
        string openkey = strs[2];
        string pf = strs[3];
        string pfkey = strs[4];
		string doPayemntIndex = strs[5];
		string doPayemntKind = strs[6];
		var gameType = "N1";
        // Builds the balance query. Poster later reuses this exact string as the start of the
        // add-point query.
        string url2 = "openid=" + openid + "&openkey=" + openkey + "&pf=" + pf + "&pfkey=" + pfkey + "&zoneid=1";
		string poststring = "idkind="+idkind+"&gametype="+gameType+"&"+url2;
		UnityEngine.Debug.Log("CN_TENCENT_Received_GetUserInfo : idkind="+idkind+" openid="+openid+" index : "+doPayemntIndex+" kind : "+doPayemntKind);
		
		int temp;
		// A payment kind that is not an integer becomes 0. In Poster, a kind of 0 stops the
		// purchase flow from starting when the balance reply is "0".
		StartCoroutine( Poster(getBalanceUrl, poststring, idkind, doPayemntIndex, int.TryParse(doPayemntKind , out temp) ? temp : 0));
    }
    
    /// <summary>
    /// Expects seven ';'-separated fields. tradeId is only logged, and doPayemntIndex chooses the
    /// amount through UIVIP.GetMCGoldPrice.
    /// </summary>
    public void CN_TENCENT_Received_Recharge(string payString) 
	{
		payString.Trim();
		string[] strs = payString.Split(new char[]{';'});

		string idkind = strs[0];
        string openid = strs[1];
        string openkey = strs[2];
        string pf = strs[3];
        string pfkey = strs[4];
        string tradeId = strs[5];
		string doPayemntIndex = strs[6];
		
		string gameType = "72";
        string poststring = "idkind="+idkind+"&gametype="+gameType+
							"&openid="+openid+"&openkey="+openkey+"&pf="+pf+"&pfkey="+pfkey+"&zoneid=1"
		    				+"&dbno="+Role.Inst.loginServerGroup+"&flowno="+Role.Inst.loginServerId+"&amt="+UIs.GetUI<UIVIP>().GetMCGoldPrice(doPayemntIndex);
		// Order id layout is idkind_72_ followed by the local date as yyyyMMdd; the loop below
		// then appends eight random characters. Because str_order_id is the last parameter, those
		// characters become part of its value.
		poststring += "&str_order_id="+idkind+
					  "_"+gameType+
					  "_"+System.DateTime.Now.ToString("yyyyMMdd");
		
        // Seeding from a new Guid hash gives each call its own seed, so two orders built in quick
        // succession do not repeat the same suffix.
        System.Random rnd = new System.Random(System.Guid.NewGuid().GetHashCode());
        for (int value = 1; value <= 8; value++)
		{
            poststring += sRanSeed[rnd.Next(0, 62)];
        }

		StartCoroutine( Poster(addPointUrl, poststring, idkind));
		Debug.Log("-----------idKind : "+idkind+" openId : "+openid+" openKey : ***"+" pf : "+pf+" pfKey : ***"+" tradeId : "+tradeId);
	}
	
	/// <summary>
	/// Coroutine that sends a GET request to url+strParm and waits for it with yield. The optional
	/// payment index and kind are used only on the balance branch.
	/// </summary>
	public IEnumerator Poster(string url , string strParm , string idKind , string doPayemntIndex = "" , int doPayemntKind = 0)
	{
		Debug.Log("------Poster : "+doPayemntIndex+" "+doPayemntKind);
		var aWWW = new WWW(url+strParm);
		yield return aWWW;
		// A non-null but empty error string is treated as failure and logged as nothing; the reply
		// branches below are skipped.
		if (aWWW.error != null)
		{
				if(!aWWW.error.Equals(string.Empty))
				{
					Debug.Log( aWWW.error );
				}
		}
        else
        {
			Debug.Log( "aWWW.url : "+url);
			
			if(url == addPointUrl)
			{
				var dict = aWWW.text.dictionaryFromJson();
            	if (dict != null && dict.ContainsKey("ret"))
				{
					// Any "ret" other than "0" from the add-point call triggers exactly one repeat
					// of the same request. The repeat's reply is only logged and never checked
					// again.
					if(!dict["ret"].ToString().Equals("0"))
					{
						var cWWW = new WWW(url+strParm);
						yield return cWWW;
						if (cWWW.error != null)
						{
								if(!cWWW.error.Equals(string.Empty))
								{
									Debug.Log( cWWW.error );
								}
						}
						else
						{
							Debug.Log( "cWWW.text : "+cWWW.text);		
						}
					}
				}
			}
			else if(url == getBalanceUrl)
			{
				var dict = aWWW.text.dictionaryFromJson();
            	// A balance reply without "ret" equal to "0", including a null parse, goes to the
            	// final else and is only logged.
            	if (dict != null && dict.ContainsKey("ret") && dict["ret"].ToString().Equals("0"))
				{
            		// A non-zero "msg" is passed to GetMCGoldPrice to set the amount, and that
            		// amount is then credited through the add-point URL.
            		if(dict.ContainsKey("msg") && !dict["msg"].ToString().Equals("0"))
					{
						// Appends server group, server id, amount and an order id of idKind_72_
						// plus the yyyyMMdd date to the balance query. The gametype already inside
						// strParm is left as it was.
						var tempParm = string.Format("{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}{11}{12}",
													strParm,
													"&dbno=",Role.Inst.loginServerGroup,
													"&flowno=",Role.Inst.loginServerId,
													"&amt=",UIs.GetUI<UIVIP>().GetMCGoldPrice(dict["msg"].ToString()).ToString(),
													"&str_order_id=",idKind,"_","72","_", System.DateTime.Now.ToString("yyyyMMdd")
													);
				        System.Random rnd = new System.Random(System.Guid.NewGuid().GetHashCode());
				        for (int value = 1; value <= 8; value++)
						{
				            tempParm += sRanSeed[rnd.Next(0, 62)];
				        }
						
						var bWWW = new WWW(addPointUrl+tempParm);
						Debug.Log( "bWWW.url : "+addPointUrl);
						yield return bWWW;
						if (bWWW.error != null)
						{
								if(!bWWW.error.Equals(string.Empty))
								{
									Debug.Log( bWWW.error );
								}
						}
						else
						{
							Debug.Log( "bWWW.text : "+bWWW.text);		
						}
					}
					else if(dict.ContainsKey("msg") && dict["msg"].ToString().Equals("0") && doPayemntKind != 0)
					{
						// Reached only when the balance "msg" is "0" and a non-zero kind was
						// given. int.Parse throws if the payment index is not numeric, which
						// includes the default empty string.
						UIs.GetUI<UIVIP>().CN_TENCENTPurchase(doPayemntKind, int.Parse(doPayemntIndex));
					}
				}
				else
				{
					Debug.Log( "dict.ToString() : "+dict);
				}
			}
			// Runs for every successful first response, after whichever branch ran.
			Debug.Log( "aWWW.text : "+aWWW.text);		
		}
	}
	
	/// <summary>
	/// Validates and splits the order pair, but only logs it; no Role or UI state is changed.
	/// CNDLPayment does the same.
	/// </summary>
	public void CNMiPayment(string payString)
	{
        if (!payString.Contains(","))
        {
            UnityEngine.Debug.LogError("CNMiPayment string error: " + payString);
            return;
        }
                
        payString.Trim();
        string[] strs = payString.Split(new char[]{','});

        string cpOderId = strs[0];
        string orderId = strs[1];

		D.Log(cpOderId+orderId);
		
    }
	
	public void CNDLPayment(string payString)
	{
        if (!payString.Contains(","))
        {
            UnityEngine.Debug.LogError("CNDLPayment string error: " + payString);
            return;
        }
                
        payString.Trim();
        string[] strs = payString.Split(new char[]{','});

        string cpOderId = strs[0];
        string orderId = strs[1];

		D.Log(cpOderId+orderId);
		
    }
    
    /// <summary>
    /// Same lookup as getSMSymbolData: it returns the trimmed value after '=' in the first comma
    /// part containing symbol, or an empty string.
    /// </summary>
    private string getVNsymbol(string loginInfo, string symbol)
    {
        string temp = string.Empty;
        string[] tempInfo = loginInfo.Split(new char[] { ',' });
        for (int value = 0; value < tempInfo.Length; value++)
        {
            if (tempInfo[value].Contains(symbol))
            {
                string[] temname = tempInfo[value].Split(new char[] { '=', '}' });
                temp = temname[1];
                temp = temp.Trim();
                break;
            }
        }
        return temp;
    }

    /******************unity plugin lisener******************/
	
	// Called when interaction success.
	public void ReceivedIAPSuccess (string IAPinfo)
	{
		// Success and failure both only close the VIP wait indicator, and only when GetUI returns
		// an instance.
		D.Log("ReceivedIAPSuccess : {0}",IAPinfo);
		var vip = UIs.GetUI<UIVIP>();
		if (vip){vip.CloseWait();}
	}
	
	// Called when interaction fail.
	public void ReceivedIAPFail (string IAPinfo)
	{
		D.Log("ReceivedIAPFail : {0}",IAPinfo);
		var vip = UIs.GetUI<UIVIP>();
		if (vip){vip.CloseWait();}
	}
	
	// Called when receive the FB Publish messge.
	public void ReceivedPublishSuccess ()
	{
		// Screen orientation is reset before the share callback runs, and the callback gets true
		// only when one is registered.
		Singleton<Setting>.Inst.ReSetScreenOrientation();
		D.Log("ReceivedPublishSuccess");
		if (Singleton<SDKManger>.Inst.FBShareCallBack != null) {
			Singleton<SDKManger>.Inst.FBShareCallBack (true);
		}
	}
	
    public void SM2ReceivedPublish(string rewardId)
    {
        Singleton<Setting>.Inst.ReSetScreenOrientation();
        D.Log("SM2 ReceivedPublishSuccess");
        // ushort.Parse throws if the reward id is not numeric or falls outside 0 to 65535, and
        // this happens before the shared send buffer is touched.
        var tempId = ushort.Parse(rewardId);
        // sendPacket is a shared static buffer, so it is cleared before the id and the flag are
        // added in the order Send expects.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(tempId);
        ClientSocket.sendPacket.Add(true);
        ClientSocket.Send(17, 2, ClientSocket.sendPacket, true);
    }

	// Called when receive the FB Publish messge fail.
	public void ReceivedPublishFail ()
	{
		Singleton<Setting>.Inst.ReSetScreenOrientation();
		D.Log("ReceivedPublishFail");
	}
	
	// Called when receive the FB Invite messge Success.
	public void ReceivedFBInviteSuccess (string count)
	{
		D.Log("ReceivedFBInviteSuccess");
		D.Log("InviteCount : "+count);
		var social = UIs.GetUI<UISocial>();
		// The invite count is converted with StringUtil.ToInt and forwarded only if the social UI
		// exists.
		if (social){social.SendFBInvite(StringUtil.ToInt(count));}
	}
	
	public void OnInitSuccess()
	{
		D.Log("OnInitSuccess");
	}

	public void OnSM2Destory (string exitgame)
	{
		D.Log(exitgame);
		// Any exit message from the plugin quits the application right after it is logged.
		Application.Quit();
	}

	public void CloseWaitUI (string msg)
	{
		D.Log(msg);
	}

	public void OnIsLogined(string msg)
	{
		
	}
	
	public void OnUserID(string msg)
	{
		D.Log("OnUserID : "+msg);
	}
	
	public void OnUserName(string msg)
	{
		D.Log("OnUserName : "+msg);
	}
	
	public void OnVerifyingUpdate(string msg)
	{
		// Logs under the "OnUserName" label even though this is the verifying-update callback.
		D.Log("OnUserName : "+msg);
	}
	
	public void OnLoginFailed(string msg)
	{
		D.Log("OnLoginFailed"+msg);
	}
	
	public void OnLogOff(string msg)
	{
		D.Log("OnLogOff"+msg);
	}
	
	public void OnCloseLoginView(string msg)
	{
		D.Log("OnCloseLoginView : "+msg);
	}

	public void OnCloseRegisterView(string msg)
	{
		D.Log("OnCloseRegisterView : "+msg);
	}
}
