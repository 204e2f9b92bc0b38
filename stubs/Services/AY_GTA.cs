// Stands in for the analytics service: prints each event it would send.
using UnityEngine;

namespace RalbeVex.Public
{
	public static class AY_GTA
	{
		public static void TrackeventRateView() { Send("rate_view"); }
		public static void TrackeventShopView(string source) { Send("shop_view " + source); }
		public static void TrackeventShopClick(string button) { Send("shop_click " + button); }
		public static void TrackeventTutorialView(string tutorial, string button) { Send("tutorial_view " + tutorial + " " + button); }
		public static void TrackEvent(string name, string value) { Send(name + " " + value); }

		static void Send(string text) { Debug.Log("GTA: " + text); }
	}
}
