// Stands in for Prime31's Etcetera plugin for Android (EtceteraAndroid): local notifications. There is no
// device here, so a scheduled notification is only kept in a list until it is cancelled, and logged; none is shown.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
    static int lastId;
    public static readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();

    // Returns the new notification's id, as the plugin does.
    public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
    {
        ++lastId;
        scheduled[lastId] = title;
        Debug.Log("[EtceteraAndroid] notification " + lastId + " in " + secondsFromNow + " s: " + title + " / " + subtitle);
        return lastId;
    }

    public static void cancelNotification(int notificationId)
    {
        scheduled.Remove(notificationId);
    }
}
