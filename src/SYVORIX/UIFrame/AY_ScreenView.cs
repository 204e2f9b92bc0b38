using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RalbeVex.Public;

namespace SYVORIX.UIFrame
{
    /// <summary>
    /// The one screen shown at a time. It reports back from Update once it has been initialised
    /// (onInitUpdated, after which the manager loads it) and loaded (onLoadUpdated, after which it
    /// enters); a screen may hold that back by overriding Update.
    /// </summary>
    public class AY_ScreenView : AY_View
    {
        [SerializeField]
        private ADBannerMode m_AdBannerMode = ADBannerMode.hide;

        protected internal bool onInitInvoked;
        protected internal bool onLoadInvoked;
        protected internal Action<AY_View> onInitUpdated;
        protected internal Action<AY_View> onLoadUpdated;

        /// <summary>Dialogs added over this screen by AddView, last on top.</summary>
        internal readonly List<AY_View> subViews = new List<AY_View>();
        private bool _bannerShown;

        protected virtual void Update()
        {
            if (onInitInvoked)
            {
                onInitInvoked = false;
                onInitUpdated(this);
            }
            if (onLoadInvoked)
            {
                onLoadInvoked = false;
                onLoadUpdated(this);
            }
        }

        protected AY_View AddView(AY_ViewType type, string viewName, Hashtable effectParam, object args)
        {
            return viewManager.AddSubView(this, viewName, args);
        }

        protected void CloseView(AY_View view, bool destroyView, Hashtable effectParam)
        {
            viewManager.CloseSubView(this, view, destroyView);
        }

        protected ADBannerMode GetAdBannerMode()
        {
            return m_AdBannerMode;
        }

        /// <summary>
        /// Lifts the screen's bottom edge above the banner while this screen shows it.
        /// </summary>
        protected void FitAdBanner(bool animated)
        {
            RectTransform rt = rectTransform;
            rt.offsetMin = new Vector2(rt.offsetMin.x, _bannerShown ? AY_AdsUtils.GetADBannerHeight() : 0f);
        }

        protected virtual void OnAdBannerHide()
        {
            FitAdBanner(false);
        }

        protected virtual void OnAdBannerShow()
        {
            FitAdBanner(false);
        }

        public virtual float GetAdBannerMaxHeight()
        {
            return float.MaxValue;
        }

        /// <summary>
        /// On enter: the banner shows when the mode is show and it fits, else it is hidden.
        /// </summary>
        internal void UpdateAdBanner()
        {
            _bannerShown = m_AdBannerMode == ADBannerMode.show && !AY_AdsUtils.IsRemoveAds()
                && GetAdBannerMaxHeight() >= AY_AdsUtils.GetADBannerHeight();
            if (_bannerShown)
            {
                AY_AdsUtils.ShowADBanner(false, viewName);
                OnAdBannerShow();
            }
            else
            {
                AY_AdsUtils.HideADBanner(false);
                OnAdBannerHide();
            }
        }
    }
}
