using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using RalbeVex.Public;
using RalbeVex.Private;

/// <summary>
/// Why hints were given (IncreaseHint's op).
/// </summary>
public static class IncOp
{
	public const int Notification = 0;
	public const int Tutorial = 1;
	public const int Practice = 2;
	public const int Daily = 3;
	public const int Purchase = 4;
	public const int Cheat = 5;
	public const int Questionnaire = 6;
}

/// <summary>
/// Hints (the AY_ItemMgr item "hint") and purchases through AY_IAPMgr. A purchase is kept under a
/// buy id until it is paid, cancelled or dropped, so a failed one can be tried again.
/// onBuyResult gives (feedback 0 paid / 1 failed / 2 cancelled, buy id).
/// </summary>
public static class BuyHelper
{
	public const string HINT = "hint";

	private static readonly UnityEvent<int, int> _onBuyResult = new UnityEvent<int, int>();
	private static readonly UnityEvent<int> _onHintIncrease = new UnityEvent<int>();
	private static readonly UnityEvent<int> _onHintDecrease = new UnityEvent<int>();
	private static readonly Dictionary<int, string[]> _buys = new Dictionary<int, string[]>();
	private static int _lastBuyId;

	public static UnityEvent<int, int> onBuyResult
	{
		get { return _onBuyResult; }
	}

	public static UnityEvent<int> onHintIncrease
	{
		get { return _onHintIncrease; }
	}

	public static UnityEvent<int> onHintDecrease
	{
		get { return _onHintDecrease; }
	}

	public static void Init()
	{
		_buys.Clear();
	}

	public static void IncreaseHint(int count, int op, string tag, float value)
	{
		AY_ItemMgr.AddItem(HINT, count);
		onHintIncrease.Invoke(AY_ItemMgr.GetItemCount(HINT));
	}

	public static void UseHint(int count)
	{
		AY_ItemMgr.ConsumeItem(HINT, count);
		onHintDecrease.Invoke(AY_ItemMgr.GetItemCount(HINT));
	}

	public static void ShowHintIncMessage(int count)
	{
		if (count <= 0)
		{
			return;
		}
		string message = string.Format(AY_Localization.GetText(count > 1 ? "HintInc_Plural" : "HintInc_Single"), count);
		if (AY_Utils.IsDevice())
		{
			AY_Android.ShowToastText(message);
		}
		else
		{
			Debug.Log("Toast: " + message);
		}
	}

	public static void BuyHint(string goodsId)
	{
		Buy(goodsId, string.Empty);
	}

	/// <summary>A paid pack is unlocked by the caller (SubscribeDialog).</summary>
	public static void BuyPack(string goodsId, string payload)
	{
		Buy(goodsId, payload);
	}

	private static void Buy(string goodsId, string payload)
	{
		int buyId = ++_lastBuyId;
		_buys[buyId] = new[] { goodsId, payload };
		Purchase(buyId);
	}

	public static void TryBuyAgain(int buyId)
	{
		if (_buys.ContainsKey(buyId))
		{
			Purchase(buyId);
		}
	}

	public static void CancelBuy(int buyId)
	{
		_buys.Remove(buyId);
	}

	private static void Purchase(int buyId)
	{
		string goodsId = _buys[buyId][0];
		AY_IAPMgr.Purchase(goodsId, _buys[buyId][1], (int feedback, string message) =>
		{
			if (feedback != 1)
			{
				_buys.Remove(buyId);
			}
			if (feedback == 0)
			{
				AY_AdsUtils.SetRemoveAds(true);
			}
			if (feedback == 0 && goodsId.StartsWith("hint_"))
			{
				IncreaseHint(int.Parse(AY_IAPMgr.GetIapData(goodsId, "count")), IncOp.Purchase, goodsId, 1f);
			}
			onBuyResult.Invoke(feedback, buyId);
		});
	}
}
