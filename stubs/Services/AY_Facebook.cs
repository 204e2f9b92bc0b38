// Stands in for the Facebook sign-in service: a local user "You" with no friends.
using System;
using UnityEngine;

namespace RalbeVex.Public
{
	public static class AY_Facebook
	{
		static bool s_Connected;

		public static string userName { get { return "You"; } }
		public static string[] friendNames { get { return new string[0]; } }

		public static void Init(Action callback)
		{
			if (callback != null) callback();
		}

		public static void Connect(Action<bool> callback)
		{
			s_Connected = true;
			Debug.Log("Facebook: connected as " + userName);
			if (callback != null) callback(true);
		}

		public static void DisConnect(Action callback)
		{
			s_Connected = false;
			Debug.Log("Facebook: disconnected");
			if (callback != null) callback();
		}

		public static bool IsConnectedAndUpdate()
		{
			return s_Connected;
		}

		public static void Invite(Action<bool> callback)
		{
			Debug.Log("Facebook: no friends to invite");
			if (callback != null) callback(false);
		}
	}
}
