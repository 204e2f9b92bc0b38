/*
 * Defines the reward-ad provider interface with default behavior: a default provider name, no-op
 * initialization, loading and showing, and an ad that is never loaded. OnRewardAdComplete forwards
 * a result code and an optional reward to AY_RewardAds, and AdsReward carries the reward type and
 * amount.
 */
using UnityEngine;
using RalbeVex.Public;
using SimpleJSON;


namespace RalbeVex.Private
{
    public class AY_BaseRewardAds
    {

        System.Action<int> rewardShowCallback;

        public virtual string adProvider
        {
            get
            {
                return "admob";
            }
        }
        

        public virtual void Init()
        {

        }

        public virtual void LoadRewardAds()
        {

        }

        public virtual bool IsRewardAdLoaded()
        {
            return false;
        }

        public virtual void ShowRewardAd()
        {
        }

        public void OnRewardAdComplete(int ret, AdsReward args)
        {
            AY_RewardAds.OnRewardAdComplete(ret, args);
        }
    }


    public class AdsReward : System.EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }
}
