using RalbeVex.Public;
using UnityEngine;

namespace RalbeVex.Private
{
    /// <summary>
    /// Holds the caller's callback while a rewarded video plays and hands it the provider's result.
    /// </summary>
    public static class AY_RewardAds
    {
        private static System.Action<int> pendingCallback;

        /// <summary>
        /// The reward of the last completed video, null when the provider approved none.
        /// </summary>
        public static AdsReward lastReward { get; private set; }

        public static void Show(AY_BaseRewardAds ads, System.Action<int> callback)
        {
            pendingCallback = callback;
            ads.ShowRewardAd();
        }

        /// <summary>
        /// ret is 0 for a video watched to the end, 1 otherwise. The next video starts loading.
        /// </summary>
        public static void OnRewardAdComplete(int ret, AdsReward reward)
        {
            lastReward = reward;
            Debug.Log("Rewarded video result " + ret + (reward != null ? ", reward " + reward.Amount + " " + reward.Type : string.Empty));
            System.Action<int> callback = pendingCallback;
            pendingCallback = null;
            AY_AppLovin.GetInstance().LoadRewardAds();
            if (callback != null)
            {
                callback(ret);
            }
        }
    }
}
