using UnityEngine;

/// <summary>
/// Stands in for the platform sign-in SDKs. On a device these calls open the SDK's own login, which
/// answers through PluginCallback; no such SDK exists here, so a login request is only logged and
/// never answered, and the player logs in with an account instead.
/// </summary>
public class SDKManger : Singleton<SDKManger>
{
    /// <summary>
    /// Set by whoever starts a share; PluginCallback calls it when the share is published.
    /// </summary>
    public FBs.FBCallback FBShareCallBack;

    public void Login()
    {
        Debug.Log("SDKManger.Login: no sign-in SDK on this platform");
    }

    public void CN_TENCENTQQLogin()
    {
        Debug.Log("SDKManger.CN_TENCENTQQLogin: no sign-in SDK on this platform");
    }

    public void CN_TENCENTWXLogin()
    {
        Debug.Log("SDKManger.CN_TENCENTWXLogin: no sign-in SDK on this platform");
    }
}
