// Stands in for the device's local notifications: prints what it would schedule.
using UnityEngine;

namespace RalbeVex.Public
{
	public static class AY_Notification
	{
		public static void AddNotification(string title, string text, string ticker, string bigText, int id, int dayOffset, int hour, int minute, bool persist)
		{
			Debug.Log(string.Format("Notification {0}: \"{1}\" \"{2}\" in {3} day(s) at {4:00}:{5:00}{6}",
				id, title, text, dayOffset, hour, minute, persist ? ", persistent" : ""));
		}

		public static void RegisterLocal()
		{
			Debug.Log("Notification: local notifications registered");
		}
	}
}
