using System;
using RalbeVex.Private;
using SimpleJSON;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;

namespace RalbeVex.Public
{
    public static class AY_AdsUtils
    {
        private const float BANNER_HEIGHT = 150f;

        private static GameObject banner;

        /// <summary>
        /// True once anything was bought (BuyHelper calls SetRemoveAds); saved under sys.
        /// </summary>
        public static bool IsRemoveAds()
        {
            return AY_Data.GetBool(AY_Const.CATEG_SYS, "remove_ads", false);
        }

        public static void SetRemoveAds(bool removeAds)
        {
            AY_Data.SetBool(AY_Const.CATEG_SYS, "remove_ads", removeAds, true);
            if (removeAds)
            {
                HideADBanner(false);
            }
        }

        public static float GetADBannerHeight()
        {
            return BANNER_HEIGHT;
        }

        /// <summary>
        /// Puts the banner "ADBanner" along the bottom of the canvas, GetADBannerHeight high, with
        /// the button "BtnADBanner" whose click reaches the game app's OnADBannerButtonClick.
        /// Nothing shows when ads are removed or the banner is already there.
        /// </summary>
        public static void ShowADBanner(bool animated, string placement)
        {
            if (banner != null || IsRemoveAds())
            {
                return;
            }
            banner = new GameObject("ADBanner");
            RectTransform rt = (RectTransform)banner.transform;
            rt.SetParent(AY_Utils.GetCanvasRoot().transform, false);
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = new Vector2(1f, 0f);
            rt.pivot = new Vector2(0.5f, 0f);
            rt.sizeDelta = new Vector2(0f, BANNER_HEIGHT);
            rt.anchoredPosition = Vector2.zero;

            GameObject btn = new GameObject("BtnADBanner");
            btn.transform.SetParent(rt, false);
            btn.AddComponent<Button>().onClick.AddListener(() =>
            {
                if (AY_BaseGameApp.main != null)
                {
                    AY_BaseGameApp.main.ADBannerClicked();
                }
            });
        }

        public static void HideADBanner(bool animated)
        {
            if (banner != null)
            {
                UnityEngine.Object.Destroy(banner);
            }
            banner = null;
        }

        /// <summary>
        /// Shows a rewarded video; the callback gets 0 when it was watched, 1 otherwise (also when
        /// no video is ready even after asking the provider to load one).
        /// </summary>
        public static void ShowRewardAd(Action<int> callback)
        {
            AY_BaseRewardAds ads = AY_AppLovin.GetInstance();
            if (!ads.IsRewardAdLoaded())
            {
                ads.LoadRewardAds();
            }
            if (!ads.IsRewardAdLoaded())
            {
                Debug.Log("No rewarded video is ready.");
                if (callback != null)
                {
                    callback(1);
                }
                return;
            }
            AY_RewardAds.Show(ads, callback);
        }

        /// <summary>
        /// Shows an interstitial, which pauses the game until its events arrive; none once ads are
        /// removed.
        /// </summary>
        public static void ShowInterstitial()
        {
            if (!IsRemoveAds())
            {
                AY_AppLovin.ShowInterstitial(null);
            }
        }

        /// <summary>
        /// Counts the interstitials shown, saved under apprecorder.
        /// </summary>
        public static void RecordScreenAdShowed(JSONNode adData, string adProvider)
        {
            int count = AY_Data.GetInt(AY_Const.CATEG_APP_RECORDER, "screen_ad_count", 0) + 1;
            AY_Data.SetInt(AY_Const.CATEG_APP_RECORDER, "screen_ad_count", count, true);
            Debug.Log("Interstitial shown by " + adProvider + ", count " + count);
        }

        /// <summary>
        /// An interstitial covers the game: all input is blocked until ResumeGame.
        /// </summary>
        public static void PauseGame()
        {
            if (AY_ViewManager.main != null)
            {
                AY_ViewManager.main.SetDisable();
            }
        }

        /// <summary>
        /// Restores input and raises "adinterstitial_hide" (PlayScreen drops a half-made swipe).
        /// </summary>
        public static void ResumeGame()
        {
            if (AY_ViewManager.main != null)
            {
                AY_ViewManager.main.SetEnable();
                AY_ViewManager.main.Dispatch("adinterstitial_hide");
            }
        }
    }
}
