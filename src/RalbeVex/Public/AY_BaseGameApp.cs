using SimpleJSON;
using SYVORIX.UIFrame;
using UnityEngine;

namespace RalbeVex.Public
{
    /// <summary>
    /// Base of the game's app object: creates the canvas root when the scene has none, tells the
    /// game about a version update, and passes redeem actions and banner taps to the game.
    /// </summary>
    public class AY_BaseGameApp : MonoBehaviour
    {
        public static AY_BaseGameApp main;

        protected virtual void Awake()
        {
            main = this;
            if (AY_ViewManager.main == null)
            {
                new GameObject("Canvas").AddComponent<AY_ViewManager>();
            }
            if (AY_RalbeVex.IsJustUpdated())
            {
                OnVersionUpdate();
            }
        }

        protected virtual void OnVersionUpdate()
        {
        }

        protected virtual void OnADBannerButtonClick()
        {
        }

        /// <summary>
        /// Called by the ad banner's button.
        /// </summary>
        public void ADBannerClicked()
        {
            OnADBannerButtonClick();
        }

        /// <summary>
        /// Called by the redeem client with a known code's action; true when the game handled it.
        /// </summary>
        public bool HandleRedeemAction(JSONNode actionJson)
        {
            return DealRedeemAction(actionJson);
        }

        protected virtual bool DealRedeemAction(JSONNode actionJson)
        {
            Debug.Log("Redeem action not handled: " + (actionJson == null ? "null" : actionJson.ToString()));
            return false;
        }
    }
}
