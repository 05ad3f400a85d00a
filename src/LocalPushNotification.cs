/*
 * Thin static wrapper over the ELAN plugin for local notifications.
 */
using UnityEngine;
using ELAN;
using System;

public class LocalPushNotification
{

    public static void CancelAllNotifications()
    {
        ELANManager.CancelAllNotifications();
    }

    /// <summary>
    /// Schedules one notification a given number of seconds after local now, first cancelling all
    /// pending ones if asked.
    /// </summary>
    public static void RegisterNotification(string title, string message, int seconds, bool cancelNotifications = false)
    {
        if(cancelNotifications)
        {
            LocalPushNotification.CancelAllNotifications();
        }

        ELANNotification notice = new ELANNotification();
        notice.message = message;
        notice.title = title;
        notice.setFireDate(System.DateTime.Now.AddSeconds(seconds));
        notice.send();
    }
}
