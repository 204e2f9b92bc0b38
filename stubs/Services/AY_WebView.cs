// Stands in for the in-app web view: prints the address it would open.
using UnityEngine;

namespace RalbeVex.Public
{
	public static class AY_WebView
	{
		public static void ShowSupport()
		{
			Debug.Log("WebView: open " + AY_Data.GetString("appcfg", "support_url", ""));
		}
	}
}
