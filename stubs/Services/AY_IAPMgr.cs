// Stands in for the billing service: a shipped product table, and purchases that answer unpaid.
using System;
using UnityEngine;

namespace RalbeVex.Public
{
	public static class AY_IAPMgr
	{
		// id, title, price, hints in the product (none for a pack)
		static readonly string[][] s_Products =
		{
			new[] { "hint_1", "10 Hints", "$0.99", "10" },
			new[] { "hint_2", "25 Hints", "$1.99", "25" },
			new[] { "hint_3", "60 Hints", "$3.99", "60" },
			new[] { "hint_4", "150 Hints", "$7.99", "150" },
			new[] { "hint_5", "400 Hints", "$17.99", "400" },
			new[] { "pack_2", "Pack 2", "$2.99", "" },
			new[] { "pack_3", "Pack 3", "$2.99", "" },
			new[] { "pack_4", "Pack 4", "$2.99", "" },
			new[] { "pack_5", "Pack 5", "$2.99", "" },
		};

		const int FEEDBACK_FAILED = 1;
		static int? s_TestAnswer;

		// Kept for the cheat codes; a purchase answers unpaid whatever it is.
		public static bool isTestMode { get; set; }

		// field: "title", "localized_price" or "count"; null for an unknown product.
		public static string GetIapData(string productId, string field)
		{
			foreach (string[] p in s_Products)
			{
				if (p[0] != productId) continue;
				switch (field)
				{
					case "title": return p[1];
					case "localized_price": return p[2];
					case "count": return p[3];
				}
			}
			return null;
		}

		// Answers 1 (failed: nothing was paid) unless a test set its answer for this purchase.
		public static void Purchase(string productId, string payload, Action<int, string> callback)
		{
			int feedback = s_TestAnswer ?? FEEDBACK_FAILED;
			s_TestAnswer = null;
			Debug.Log("IAP: purchase " + productId + " answers " + feedback);
			callback(feedback, productId);
		}

		// For tests only: the answer (0 paid, 1 failed, 2 cancelled) of the next purchase.
		public static void SetTestAnswer(int feedback)
		{
			s_TestAnswer = feedback;
		}
	}
}
