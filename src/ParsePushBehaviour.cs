using Parse;
using UnityEngine;

public class ParsePushBehaviour : Singleton<ParsePushBehaviour> {

	
	private GameObject obj = null;
    private string applicationID = "YOUR_PARSE_APPLICATION_ID";
    private string dotnetKey = "YOUR_PARSE_DOTNET_KEY";
    public void InitParsePushBehaviour()
    {
        // The callback object and its initializer are created on the first call only.
        if (obj == null)
        {
            obj = new GameObject("PluginCallback");
            obj.AddComponent<Parse.ParseInitializeBehaviour>();
            ParseInitializeBehaviour ib = obj.GetComponent<ParseInitializeBehaviour>();
            ib.applicationID = applicationID;
            ib.dotnetKey = dotnetKey;
        }

        ParseClient.Initialize(applicationID, dotnetKey);
        // Each call to this method adds another handler to this static event.
        ParsePush.ParsePushNotificationReceived += (sender, args) =>
        {
            // The raw push payload goes to the Android helper together with the current activity.
            AndroidJavaClass ajc = new AndroidJavaClass("com.parse.ParsePushUnityHelper");
            AndroidJavaClass ajc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = ajc1.GetStatic<AndroidJavaObject>("currentActivity");
            ajc.CallStatic("handleParsePushNotificationReceived", activity, args.StringPayload);

        };
    }
}
