/*
 * Builds order and tracking strings for payment channels by joining caller-supplied user, server
 * and database ids with a fixed game-type code. Most methods also append a fresh trade number: the
 * current UTC time shifted by eight hours and written as digits, followed by random characters
 * from sRanSeed. Every generator overwrites the shared tradeNo field, so it holds the value from
 * the latest call. Separators and field order differ per method and must match whatever parses
 * each string.
 */
using System;
using System.Collections.Generic;
using Prime31;


public class CustomerPlugin : Singleton<CustomerPlugin>
{

    private const string gameType = "51";
    private string tradeNo = string.Empty;
    /// <summary>
    /// Thirty-six single-character entries; ran.Next(0, 36) can pick any of them.
    /// </summary>
    private string[] sRanSeed = new string[]{
            "0","A","B","C","1","D","E","2","F","G",
            "H","3","I","J","4","K","L","M","5","X",
            "Y","Z","6","R","S","T","8","N","O","7",
            "P","Q","9","U","V","W"};

    /// <summary>
    /// Gives the part of userId before any "@", then "51", serverId, dbId and chargeId, then an
    /// 18-character trade number (14 timestamp digits plus 4 random characters), all joined with
    /// underscores. Example: "abc@def", "1", "2", "3" gives "abc_51_1_2_3_" followed by the trade
    /// number.
    /// </summary>
    public string GetTrackId(string userId, string serverId, string dbId, string chargeId)
    {
        //eg. userId_51_1_1_charge_tradeno
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        string user;
        if(userId.Contains("@")){
            user = userId.Split('@')[0];
        }else{
            user = userId;
        }
        string iosTrackId = user + "_" + gameType + "_" + serverId + "_" + dbId + "_" + chargeId + "_" + tradeNo;
        return iosTrackId;
    }

    //泛遊tid generator
    public string GetPubgameTrackId(string userId, string serverId, string dbId, string chargeId) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // The new Random is seeded from a fresh GUID's hash rather than the clock, so two
        // generators created in the same tick still give different suffixes.
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, sRanSeed.Length)];
        }

        dict.Clear();
        dict.Add("userId", userId);
        dict.Add("gameType", gameType);
        dict.Add("serverId", serverId);
        dict.Add("dbId", dbId);
        dict.Add("tradeno", tradeNo);
        dict.Add("chargeid", chargeId);

        // Returns the six fields as a JSON object through the Prime31 toJson extension; userId is
        // kept whole here, "@" included.
        return dict.toJson();
    }
    /// <summary>
    /// Same JSON shape without trade number or charge id, and with game type "72".
    /// </summary>
    public string GetCNTrackId(string userId, string serverId, string dbId) {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Clear();
        dict.Add("userId", userId);
        dict.Add("gameType", "72");
        dict.Add("serverId", serverId);
        dict.Add("dbId", dbId);
        return dict.toJson();
    }
    //海外華為
    public string GetHuaweiTrackId() {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        return tradeNo;
    }
    //extReserved參數
    public string GetHuaweiExtReserved(string userId, string serverId, string dbId)
    {
        // Comma-joined with the code first, then userId, dbId, serverId; GetUCTrackId uses the
        // same pieces but puts userId first.
        return "72" + "," + userId + "," + dbId + "," + serverId;
    }
    

    //UC
    public string GetUCTrackId(string userId, string serverId, string dbId)
    {
        return userId + "," + "72" + "," + dbId + "," + serverId;
    }
    #region 冠銘SDK
    public string GetCNISTrackId(string serverId, string dbId) {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        // Order is code, dbId, serverId, trade number, with no user id.
        return "72" + "_"+dbId+"_" + serverId + "_" + tradeNo;
    }
    //恩宝自訂格式
    public string GetCNEGAMETrackId(string userId, ushort serverId, int amount, ushort dbId) {
        if (userId.Contains("@")) {
            string[] userIdArr = userId.Split('@');
            userId = userIdArr[0];
        }
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        // The trade number is shorter here: month and day digits plus three random characters,
        // seven characters in all.
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("MMdd");
        for (int i = 1; i <= 3; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        // D2 and D3 pad to a minimum width but never truncate. Example: dbId 5, serverId 12,
        // amount 30, userId "abc" gives "0512030", then the seven-character trade number, then
        // "abc". An amount of 1000 would add a fourth digit and shift every later field.
        string dbid = dbId.ToString("D2");
        string serverid = serverId.ToString("D2");
        string amountid = amount.ToString("D3");
        string enfull_Userid = dbid + serverid + amountid + tradeNo + userId;//分區id+伺服IDid+金額+訂單號+帳號ID
        
        return enfull_Userid;
    }
    #endregion
    #region 安豐SDK
    public string GetCNAFTrackId(string serverId, string dbId, string ucid)
    {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        // Joined with underscores as code, dbId, serverId, ucid, trade number; GetOPPOTrackId,
        // GetLongyuTrackId and GetBaiduOrderSerial build the same layout.
        return "72" + "_" + dbId + "_" + serverId + "_" + ucid +"_"+ tradeNo;
    }
#endregion

    #region OPPO
    public string GetOPPOTrackId(string serverId, string dbId, string ucid)
    {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        return "72" + "_" + dbId + "_" + serverId + "_" + ucid + "_" + tradeNo;
    }
    #endregion
    #region 龍渝
    /// <summary>
    /// Returns only the trade number, as GetHuaweiTrackId does.
    /// </summary>
    public string GetLongYuToken()
    {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        return tradeNo;
    }
    #endregion
    #region 百度
    public string GetBaiduOrderSerial(string serverId, string dbId, string ucid)
    {
        // Replace removes every occurrence of the suffix, not only a trailing one.
        if (ucid.Contains("@baidu")) {
            ucid = ucid.Replace("@baidu", String.Empty);
        }
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        return "72" + "_" + dbId + "_" + serverId + "_" + ucid + "_" + tradeNo;
    }
    /// <summary>
    /// Has no trade number, so the same arguments always give the same string.
    /// </summary>
    public string GetBaiduTrackId(string serverId, string dbId, string uid) {
        string track_id = "72"+"_"+dbId+"_"+serverId+"_"+uid;
        return track_id;
    }
    #endregion
    #region 龍渝
    public string GetLongyuTrackId(string serverId, string dbId, string uid)
    {
        Random ran = new Random(Guid.NewGuid().GetHashCode());
        tradeNo = DateTime.UtcNow.AddHours(8.0).ToString("yyyyMMddHHmmss");
        for (int i = 1; i <= 4; ++i)
        {
            tradeNo += sRanSeed[ran.Next(0, 36)];
        }
        return "72" + "_" + dbId + "_" + serverId + "_" + uid + "_" + tradeNo;
    }
    #endregion
    #region 騰訊
    /// <summary>
    /// Joined with asterisks as code, uid, dbId, serverId, then a last field chosen by the account
    /// kind.
    /// </summary>
    public string GetTencentTrackId(string serverId,string dbId,string uid) {
        string tak_id = "72" + "*" + uid + "*" + dbId + "*" + serverId;
        // "*22" is appended only when accountKind equals the EAccount value checked here; any
        // other kind gets "*23".
        if(Role.Inst.accountKind == EAccount.Tencent_Wx)
        {
            tak_id += "*22";
        }
        else
            tak_id += "*23";


        return tak_id;
    }
    #endregion
}
