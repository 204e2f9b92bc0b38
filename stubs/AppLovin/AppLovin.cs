// Stands in for the AppLovin ad SDK (its Unity plugin facade): ads are ready once the SDK has a key
// and is initialised, and showing one sends the listener the events of an ad seen to the end.
using System.Collections.Generic;
using UnityEngine;

public static class AppLovin
{
	const string REWARD_AMOUNT = "1";
	const string REWARD_CURRENCY = "video";

	static string s_SdkKey;
	static string s_ListenerName;
	static bool s_Initialized;
	static bool s_InterstitialReady;
	static bool s_RewardedReady;

	public static void SetSdkKey(string sdkKey) { s_SdkKey = sdkKey; }
	public static void SetUnityAdListener(string gameObjectName) { s_ListenerName = gameObjectName; }
	public static void InitializeSdk() { s_Initialized = !string.IsNullOrEmpty(s_SdkKey); }

	public static void PreloadInterstitial() { s_InterstitialReady |= s_Initialized; }
	public static bool HasPreloadedInterstitial() { return s_InterstitialReady; }
	public static void LoadRewardedInterstitial() { s_RewardedReady |= s_Initialized; }
	public static bool IsIncentInterstitialReady() { return s_RewardedReady; }

	public static void ShowInterstitial()
	{
		if (!s_InterstitialReady) return;
		s_InterstitialReady = false;
		Send("DISPLAYEDINTER", "HIDDENINTER");
	}

	public static void ShowRewardedInterstitial()
	{
		if (!s_RewardedReady) return;
		s_RewardedReady = false;
		Send("DISPLAYEDREWARDED", "VIDEOBEGAN", "REWARDAPPROVEDINFO|" + REWARD_AMOUNT + "|" + REWARD_CURRENCY,
			"VIDEOSTOPPED", "HIDDENREWARDED");
	}

	// As from a native SDK, the events arrive on a later frame, not inside the Show call.
	static void Send(params string[] events)
	{
		GameObject listener = s_ListenerName == null ? null : GameObject.Find(s_ListenerName);
		if (listener == null) return;
		AppLovinEventQueue queue = listener.GetComponent<AppLovinEventQueue>();
		if (queue == null) queue = listener.AddComponent<AppLovinEventQueue>();
		queue.events.AddRange(events);
	}
}

public class AppLovinEventQueue : MonoBehaviour
{
	internal readonly List<string> events = new List<string>();

	void Update()
	{
		string[] pending = events.ToArray();
		events.Clear();
		foreach (string e in pending) SendMessage("onAppLovinEventReceived", e);
	}
}
