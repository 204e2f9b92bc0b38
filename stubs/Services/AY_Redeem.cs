// Stands in for the redeem server and its client: a shipped code table, each code's action JSON.
using System;
using System.Collections.Generic;
using SimpleJSON;

namespace RalbeVex.Public
{
	public static class AY_Redeem
	{
		static readonly Dictionary<string, string> s_Codes = new Dictionary<string, string>
		{
			{ "LEVEL12", "{\"action\":\"restore_level\",\"value\":\"\\\"12\\\"\"}" },
			{ "HINTS5", "{\"action\":\"add_item\",\"value\":\"hint|5\"}" },
		};

		// callback(0) when the game handled the code's action, (1) for an unknown code or a refused action.
		public static void FetchRedeem(string code, Action<int> callback)
		{
			string action;
			bool handled = s_Codes.TryGetValue(code, out action) && AY_BaseGameApp.main != null
				&& AY_BaseGameApp.main.HandleRedeemAction(JSONNode.Parse(action));
			if (!handled)
			{
				AY_Utils.OpenAlertDialog(AY_Localization.GetText("RedeemTitle"),
					string.Format(AY_Localization.GetText(action == null ? "RedeemUnknown" : "RedeemRefused"), code), "OK");
			}
			callback(handled ? 0 : 1);
		}
	}
}
