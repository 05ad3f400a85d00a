// Stand-in for the legacy GameAnalytics Unity SDK (GA.API.Design.NewEvent, GA.SettingsGA.Build): events are
// logged through Debug.Log and kept in GA.LoggedEvents.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class GA
{
	// Host hook for tests: every design event in order, as "name" or "name value".
	public static readonly List<string> LoggedEvents = new List<string>();

	static readonly GA_API api = new GA_API();
	static readonly GA_Settings settings = new GA_Settings();

	public static GA_API API { get { return api; } }
	public static GA_Settings SettingsGA { get { return settings; } }

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
	}

	public class GA_Design
	{
		public void NewEvent(string eventName) => Record(eventName);

		public void NewEvent(string eventName, float eventValue) => Record(eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));

		static void Record(string entry)
		{
			LoggedEvents.Add(entry);
			Debug.Log("GA event: " + entry);
		}
	}

	public class GA_Settings
	{
		public string Build;
	}
}
