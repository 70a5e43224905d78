/*
 * Initializes the Parse client and hands each received push payload, as a string, to a Java helper
 * class along with the current Unity activity.
 */
using Parse;
using UnityEngine;

public class ParsePushBehaviour : Singleton<ParsePushBehaviour> {

	
	private GameObject obj = null;
    private string applicationID = "YOUR_PARSE_APPLICATION_ID";
    private string dotnetKey = "YOUR_PARSE_DOTNET_KEY";
    private static bool pushHandlerAdded = false;
    public void InitParsePushBehaviour()
    {
        // The callback GameObject carrying ParseInitializeBehaviour is built once per instance,
        // but ParseClient.Initialize runs on every call.
        if (obj == null)
        {
            obj = new GameObject("PluginCallback");
            obj.AddComponent<Parse.ParseInitializeBehaviour>();
            ParseInitializeBehaviour ib = obj.GetComponent<ParseInitializeBehaviour>();
            ib.applicationID = applicationID;
            ib.dotnetKey = dotnetKey;
        }

        ParseClient.Initialize(applicationID, dotnetKey);
        // The handler is added to this static event on the first call only.
        if (pushHandlerAdded)
        {
            return;
        }
        pushHandlerAdded = true;
        ParsePush.ParsePushNotificationReceived += (sender, args) =>
        {
            // Each push calls the static Java method handleParsePushNotificationReceived with the
            // current activity and args.StringPayload.
            AndroidJavaClass ajc = new AndroidJavaClass("com.parse.ParsePushUnityHelper");
            AndroidJavaClass ajc1 = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = ajc1.GetStatic<AndroidJavaObject>("currentActivity");
            ajc.CallStatic("handleParsePushNotificationReceived", activity, args.StringPayload);

        };
    }
}
