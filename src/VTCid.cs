using System;
using UnityEngine;

/// <summary>
/// Java-side listener passed to the native library; the Java interface name in the base constructor
/// must match the library's class exactly or the proxy cannot be created.
/// </summary>
public class IVTCid : AndroidJavaProxy
{
	public IVTCid () : base ("com.socgame.vtcid.lib.IVTCid")
	{
	}
	/// <summary>
	/// Invoked from Java with one of the request-type constants (LOGIN, PAYMENT, INIT_LIB, ...) as
	/// type; the body is empty, so results reaching here are dropped.
	/// </summary>
	public void requestResult(int type, int resultCode, string result){
	}
}

/// <summary>
/// Thin static bridge to the Java library; every call except init does nothing and returns a
/// default while VTCidClass is null.
/// </summary>
public static class VTCid
{
	/// <summary>
	/// Login modes are bit flags and can be OR'ed, e.g. ID | FACEBOOK = 0x3.
	/// </summary>
	public const int NATIVE_MODE_ID = 0x1;
	public const int NATIVE_MODE_FACEBOOK = 0x2;
	public const int NATIVE_MODE_GOOGLEPLUS = 0x4;
	public const int ENV_LIVE = 0x0;
	public const int ENV_SANDBOX = 0x1;
	public const int PAYMENT_MODE_NORMAL = 0x0;
	public const int PAYMENT_MODE_ONLY_TELCO = 0x1;
	public const int PAYMENT_MODE_GMO = 0x2;
	public const int LOGIN = 0x1;
	public const int PAYMENT = 0x5;
	public const int BALANCE = 0x6;
	public const int SET_BET = 0xd;
	public const int INIT_LIB = 0x10;
	public const int PUBLISH_FACEBOOK = 0x14;
	public const int INVITE_FACEBOOK = 0x12;
	/// <summary>
	/// Set only by init; its being non-null is the sole guard every other method checks.
	/// </summary>
	public static AndroidJavaClass VTCidClass = null;

    /// <summary>
    /// Phải gọi init trước khi có thể sử dụng những phương thức khác
    /// </summary>
    /// <param name="partnerId">The partner identification.</param>
    /// <param name="privateKey">The private key.</param>
    /// <param name="facebookId">The facebook identification.</param>
    /// <param name="env">Environment</param>
    /// <param name="callback">Callback.</param>
    /// <param name="activity">Android Activity.</param>
    public static void init(string partnerId, string privateKey, string facebookId, int env, IVTCid callback, AndroidJavaObject activity) {
		// Order matters: the model is filled in full before initWithAppID, which reads it once;
		// calling init again replaces the class handle.
		VTCidClass = new AndroidJavaClass ("com.socgame.vtcid.lib.VTCid");
		AndroidJavaObject jo = new AndroidJavaObject("com.socgame.vtcid.lib.common.InitModel");
		jo.Call ("setActivity", activity);
		jo.Call ("setPartnerId", partnerId);
		jo.Call ("setPrivateKey", privateKey);
		jo.Call ("setFacebookId", facebookId);
		jo.Call ("setEnvironment", env);
		jo.Call ("setIvtCid", callback);
		VTCidClass.CallStatic ("initWithAppID", jo);
	}

    /// <summary>
    /// Đăng nhập.
    /// </summary>
    /// <param name="callback">Callback method.</param>
    /// <param name="activity">Android Activity.</param>
    /// <param name="mode">Cho phép sử dụng để đăng nhập (xem thêm tham số NATIVE_MODE_xx).</param>
    public static AndroidJavaObject login(IVTCid callback, AndroidJavaObject activity, int mode)
	{
		if (VTCidClass != null) {
			// The singleton is fetched on each call rather than cached, so it reflects whatever
			// state the library holds.
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			return _instance.Call<AndroidJavaObject> ("login", callback, activity, mode);
		}
		return null;
	}


	/// <summary>
	/// Đăng xuất
	/// </summary>
	public static void logout()
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			_instance.Call ("logout");
		}
	}

    /// <summary>
    /// Gets the account.
    /// </summary>
    /// <returns>The account.</returns>
    public static string getAccount() {
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			// Throws if no account is logged in and the library returns null; the null check
			// covers init only, not login.
			AndroidJavaObject _account = _instance.Call<AndroidJavaObject> ("getAccount");
			return _account.Call<string> ("getAccount");
		}
		// Empty string when not initialised, unlike getAccessToken, which returns null in that
		// case.
		return string.Empty;
	}

    /// <summary>
    /// Gets the account identifier.
    /// </summary>
    /// <returns>The account identifier (0 - trường hợp Đăng nhập không thành công).</returns>
    public static int getAccountId()
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			AndroidJavaObject _account = _instance.Call<AndroidJavaObject> ("getAccount");
			return _account.Call<int> ("getAccountId");
		}
		return 0;
	}

    /// <summary>
    /// Gets the access token.
    /// </summary>
    /// <returns>The access token.</returns>
    public static string getAccessToken()
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			AndroidJavaObject _account = _instance.Call<AndroidJavaObject> ("getAccount");
			return _account.Call<string> ("getAccessToken");
		}
		return null;

	}

    /// <summary>
    /// Gets the total vcoin payment.
    /// </summary>
    /// <returns>The total vcoin payment.</returns>
    public static int getTotalVcoinPayment()
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			AndroidJavaObject _account = _instance.Call<AndroidJavaObject> ("getAccount");
			return _account.Call<int> ("getTotalVcoinPayment");
		}
		return 0;
	}

    /// <summary>
    /// Gets the vcoin balance.
    /// </summary>
    /// <returns>The Vcoin balance.</returns>
    public static int getVcoinBalance()
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			// Balance comes from a separate getAccountBalance object, not the account object the
			// other getters use.
			AndroidJavaObject _account = _instance.Call<AndroidJavaObject> ("getAccountBalance");
			return _account.Call<int> ("getVcoinBalance");
		}
		return 0;
	}

    /// <summary>
    /// Thanh toán bằng thẻ cào VTC
    /// </summary>
    /// <param name="callback"> Lắng nghe kết quả trả về</param>
    /// <param name="gameToken">Game token.</param>
    /// <param name="accountId">Mã tài khoản</param>
    /// <param name="activity">Android Activity.</param>
    public static AndroidJavaObject paymentByCard(IVTCid callback, string gameToken, int accountId, AndroidJavaObject activity)
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			// accountId is the value from getAccountId; 0 means login failed.
			return _instance.Call<AndroidJavaObject> ("paymentByCard", callback, gameToken, accountId, activity);
		}
		return null;
	}


	/// <summary>
	/// Dùng Native Facebook Dialog để invite bạn bè
	/// </summary>
	/// <param name="activity">Android Activity.</param>
	/// <param name="Num">Num.</param>
	public static void InviteFB(AndroidJavaObject activity, int Num)
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			_instance.Call ("inviteFacebook",activity,Num);
		}
	}

    /// <summary>
    /// Dùng Native  Facebook Dialog để chia sẽ thông báo
    /// </summary>
    /// <param name="activity">Android Activity.</param>
    /// <param name="description">Description.</param>
    /// <param name="linkpic">Picture link.</param>
    /// <param name="linkname">Link name.</param>
    public static void ShareFB(AndroidJavaObject activity, string description,string linkpic,string linkname)
	{
		if (VTCidClass != null) {
			AndroidJavaObject _instance = VTCidClass.CallStatic<AndroidJavaObject> ("getInstance");
			// Trailing empty string fills a fifth parameter of the Java method that this wrapper
			// does not expose.
			_instance.Call ("publishFacebook", activity, description,linkpic,linkname,string.Empty);
		}
	}
}
