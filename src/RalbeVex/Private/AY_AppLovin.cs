/*
 * Provides AppLovin rewarded video and interstitial ads behind the AY_BaseRewardAds interface, as
 * a lazily created singleton. Init reads the SDK key from the app parameters, creates a persistent
 * listener object and registers it by name so the plugin can send event strings to it. After a
 * displayed-rewarded event the listener collects events for half a second, then derives a result
 * code and an optional reward and passes them to OnRewardAdComplete. Showing an interstitial
 * pauses the game, and the hidden event resumes it and preloads the next one.
 */
using System.Collections.Generic;
using System.Globalization;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;

namespace RalbeVex.Private
{
    public class AY_AppLovin : AY_BaseRewardAds
    {
        public static AY_BaseRewardAds instance;

        private AY_AppLovinListener listener;
        internal System.Action<int> rewardShowCallback;

        public override string adProvider
        {
            get
            {
                return "applovin";
            }
        }


        /// <summary>
        /// Creates the single AY_AppLovin on the first call. instance is typed as the base class,
        /// so callers reach the provider through its virtual members.
        /// </summary>
        public static AY_BaseRewardAds GetInstance()
        {
            if (instance == null)
            {
                instance = new AY_AppLovin();
            }
            return instance;
        }

        /// <summary>
        /// Shows an interstitial only if one is already preloaded, recording it with adData and
        /// pausing the game until the hidden event arrives. If none is ready it only starts a
        /// preload and shows nothing, so a later call can succeed.
        /// </summary>
        public static void ShowInterstitial(JSONNode adData)
        {
            if (AppLovin.HasPreloadedInterstitial())
            {
                AppLovin.ShowInterstitial();
                AY_AdsUtils.RecordScreenAdShowed(adData, GetInstance().adProvider);
                AY_AdsUtils.PauseGame();
            }
            else
            {
                AppLovin.PreloadInterstitial();
            }
        }

        /// <summary>
        /// An empty or missing ad_applovin_id makes Init return before anything is created, so no
        /// listener exists and the SDK is not initialized. Otherwise the steps run in order:
        /// register the listener name, set the key, initialize, then preload the first
        /// interstitial.
        /// </summary>
        public override void Init()
        {
            string sdkKey = AY_Data.GetString("appparams", "ad_applovin_id", string.Empty);
            if (string.IsNullOrEmpty(sdkKey))
            {
                return;
            }

            if (listener == null)
            {
                listener = new GameObject("AY_AppLovinListener", typeof(AY_AppLovinListener)).GetComponent<AY_AppLovinListener>();
            }
            AppLovin.SetUnityAdListener(listener.name);
            AppLovin.SetSdkKey(sdkKey);
            AppLovin.InitializeSdk();
            AppLovin.PreloadInterstitial();
        }

        public override void LoadRewardAds()
        {
            AppLovin.LoadRewardedInterstitial();
        }

        public override bool IsRewardAdLoaded()
        {
            return AppLovin.IsIncentInterstitialReady();
        }

        public override void ShowRewardAd()
        {
            AppLovin.ShowRewardedInterstitial();
        }


        private class AY_AppLovinListener : MonoBehaviour
        {
            public const string unityReceiver = "AY_AppLovinListener";

            const string EVENT_DISPLAYED_REWARDED = "DISPLAYEDREWARDED";
            const string EVENT_USER_CLOSED_EARLY = "USERCLOSEDEARLY";
            const string EVENT_REWARD_APPROVED_INFO = "REWARDAPPROVEDINFO";
            const string EVENT_CLICKED = "CLICKED";
            const string EVENT_VIDEO_STOPPED = "VIDEOSTOPPED";
            const string EVENT_HIDDEN_REWARDED = "HIDDENREWARDED";
            const string EVENT_DISPLAYED_INTER = "DISPLAYEDINTER";
            const string EVENT_HIDDEN_INTER = "HIDDENINTER";

            List<string> eventList = new List<string>();
            static AY_AppLovinListener instance;

            int lastEventTime;
            bool waitingForEvent;

            /// <summary>
            /// Only the first listener stays, and any later one removes its own component. The
            /// survivor is renamed to unityReceiver and kept across scene loads, because the plugin
            /// addresses it by that name.
            /// </summary>
            void Awake()
            {
                if (instance != null)
                {
                    Destroy(this);
                    return;
                }

                instance = this;
                name = unityReceiver;
                DontDestroyOnLoad(gameObject);
            }

            /// <summary>
            /// While a wait is running, every event is collected. Otherwise only a
            /// displayed-rewarded event is kept; it clears old events and starts the wait, and any
            /// other event arriving outside a wait is dropped.
            /// </summary>
            private void AddAppLovinEventAndroid(string adsEvent)
            {
                if (waitingForEvent)
                {
                    eventList.Add(adsEvent);
                    return;
                }
                else if (adsEvent.Contains(EVENT_DISPLAYED_REWARDED))
                {
                    eventList.Clear();
                    eventList.Add(adsEvent);
                    StartCoroutine(OnAppLovinEventCompleteE());
                }
            }

            /// <summary>
            /// Example: events DISPLAYEDREWARDED, VIDEOSTOPPED and HIDDENREWARDED give 0; adding
            /// USERCLOSEDEARLY gives 1 unless CLICKED is also present; missing VIDEOSTOPPED or
            /// HIDDENREWARDED gives 1. These checks need exact event strings, while the displayed
            /// and reward-info checks only test whether the text contains the constant.
            /// </summary>
            System.Collections.IEnumerator OnAppLovinEventCompleteE()
            {
                waitingForEvent = true;
                yield return new WaitForSeconds(0.5f);

                int ret = 1;
                if (eventList.Contains(EVENT_VIDEO_STOPPED) && eventList.Contains(EVENT_HIDDEN_REWARDED))
                {
                    if (!eventList.Contains(EVENT_USER_CLOSED_EARLY) || eventList.Contains(EVENT_CLICKED))
                    {
                        ret = 0;
                    }
                }

                AY_AppLovin.GetInstance().OnRewardAdComplete(ret, GetRewardFromEventList());
                waitingForEvent = false;
            }

            /// <summary>
            /// Takes the first event containing REWARDAPPROVEDINFO that has at least three
            /// |-separated parts; for example, REWARDAPPROVEDINFO|10|coins gives Amount 10 and Type
            /// coins. Returns null when no event matches, and a non-numeric amount makes
            /// double.Parse throw.
            /// </summary>
            private AdsReward GetRewardFromEventList()
            {
                AdsReward adsReward = null;
                foreach (string adsEvent in eventList)
                {
                    if (adsEvent.Contains(EVENT_REWARD_APPROVED_INFO))
                    {
                        char[] delimiterChars = { '|' };
                        string[] rewardStrs = adsEvent.Split(delimiterChars);
                        if (rewardStrs.Length >= 3)
                        {
                            double amount = double.Parse(rewardStrs[1], CultureInfo.InvariantCulture);
                            string type = rewardStrs[2];

                            adsReward = new AdsReward();
                            adsReward.Amount = amount;
                            adsReward.Type = type;
                            break;
                        }
                    }
                }
                return adsReward;
            }

            /// <summary>
            /// Entry point for the plugin's event strings: every event is logged and fed to reward
            /// tracking before the interstitial check below.
            /// </summary>
            void onAppLovinEventReceived(string adsEvent)
            {
                Debug.LogFormat("onAppLovinEventReceived: {0}", adsEvent);
                AddAppLovinEventAndroid(adsEvent);

                // ShowInterstitial paused the game. It resumes when the hidden event arrives, and
                // the next interstitial is preloaded.
                if (adsEvent.Contains(EVENT_HIDDEN_INTER))
                {
                    AY_AdsUtils.ResumeGame();
                    AppLovin.PreloadInterstitial();
                }
            }
        }
    }
}
