// Stands in for the Parse SDK's push notifications (Parse.ParseClient, ParseInitializeBehaviour,
// ParsePush). No push service is reached here: initializing is only logged, and no notification
// ever arrives.
using System;
using UnityEngine;

namespace Parse
{
    public class ParseInitializeBehaviour : MonoBehaviour
    {
        public string applicationID;
        public string dotnetKey;
    }

    public static class ParseClient
    {
        public static void Initialize(string applicationId, string dotnetKey)
        {
            Debug.Log("[Parse] initialized for application " + applicationId);
        }
    }

    public class ParsePushNotificationEventArgs : EventArgs
    {
        /// <summary>The notification's payload as JSON text.</summary>
        public string StringPayload { get; private set; }

        public ParsePushNotificationEventArgs(string stringPayload)
        {
            StringPayload = stringPayload;
        }
    }

    public static class ParsePush
    {
        public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;
    }
}
