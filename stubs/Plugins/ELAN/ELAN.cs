// Stand-in for ELAN (Easy Local Android Notifications): scheduled notifications are kept (title, message,
// fire date) in ELANManager.Scheduled; CancelAllNotifications clears them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ELAN
{
	public static class ELANManager
	{
		// Host hook: the notifications scheduled and not cancelled, in order.
		public static readonly List<(string title, string message, DateTime fireDate)> Scheduled = new List<(string, string, DateTime)>();

		public static void CancelAllNotifications()
		{
			Scheduled.Clear();
			Debug.Log("ELAN: all notifications cancelled");
		}
	}

	public class ELANNotification
	{
		public string title;
		public string message;
		DateTime fireDate;

		public void setFireDate(DateTime fireDate) => this.fireDate = fireDate;

		public void send()
		{
			ELANManager.Scheduled.Add((title, message, fireDate));
			Debug.Log("ELAN: notification \"" + title + "\" scheduled for " + fireDate.ToString("yyyy-MM-dd HH:mm:ss"));
		}
	}
}
