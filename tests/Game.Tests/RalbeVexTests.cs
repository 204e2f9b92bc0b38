/*
 * Covers the RalbeVex store's save and reload, reward-video decisions made from ad events, and
 * redeem failures. The fixture's engine stepping drives time.
 */
using System;
using RalbeVex.Private;
using RalbeVex.Public;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class RalbeVexTests : GameFixture
{
    [Fact]
    public void SavedValueIsReadBackAfterAReload()
    {
        string first = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
        AY_Data.SetInt("test_recorder", "top", 7, true);
        // The int is written with true and the string with false. After switching save directories
        // and back, only the int is read back, and the string falls back to its default.
        AY_Data.SetString("test_recorder", "name", "unsaved", false);

        NewSaveDir();
        Assert.Equal(0, AY_Data.GetInt("test_recorder", "top", 0));

        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", first);
        Assert.Equal(7, AY_Data.GetInt("test_recorder", "top", 0));
        Assert.Equal("none", AY_Data.GetString("test_recorder", "name", "none"));
    }

    // The listener collects the events of one video for half a second, then decides.
    int RewardResult(params string[] events)
    {
        // Each call starts from a fresh save, engine and ad setup, so events from a previous call
        // cannot carry over.
        NewSaveDir();
        Engine.Reset();
        AY_RalbeVex.Init();
        AY_AppLovin.GetInstance().Init();
        int result = -1;
        AY_RewardAds.Show(new AY_BaseRewardAds(), r => result = r);
        GameObject listener = GameObject.Find("AY_AppLovinListener");
        foreach (string e in events)
        {
            listener.SendMessage("onAppLovinEventReceived", e);
        }
        // The result is still unset after 0.3 s and decided after 0.6 s. A full video, or a click
        // after an early close, gives 0. An early close without a click, or a missing hidden
        // event, gives 1.
        Engine.Step(0.3f);
        Assert.Equal(-1, result);
        Engine.Step(0.3f);
        return result;
    }

    [Fact]
    public void RewardNeedsTheWholeVideoOrAClick()
    {
        Assert.Equal(0, RewardResult("DISPLAYEDREWARDED", "VIDEOSTOPPED", "HIDDENREWARDED"));
        Assert.Equal(1, RewardResult("DISPLAYEDREWARDED", "USERCLOSEDEARLY", "VIDEOSTOPPED", "HIDDENREWARDED"));
        Assert.Equal(0, RewardResult("DISPLAYEDREWARDED", "USERCLOSEDEARLY", "CLICKED", "VIDEOSTOPPED", "HIDDENREWARDED"));
        Assert.Equal(1, RewardResult("DISPLAYEDREWARDED", "VIDEOSTOPPED"));
    }

    [Fact]
    public void AWatchedVideoThroughTheAdSdkGivesItsReward()
    {
        AY_RalbeVex.Init();
        AY_AppLovin.GetInstance().Init();
        int result = -1;
        AY_AdsUtils.ShowRewardAd(r => result = r);
        // Eight 0.1 s steps give the ad time to play and report its reward.
        for (int i = 0; i < 8; i++)
        {
            Engine.Step(0.1f);
        }
        Assert.Equal(0, result);
        Assert.Equal(1.0, AY_RewardAds.lastReward.Amount);
        Assert.Equal("video", AY_RewardAds.lastReward.Type);
    }

    [Fact]
    public void RedeemFailsForAnUnknownCodeAndForAnActionNobodyHandles()
    {
        new GameObject("App").AddComponent<AY_BaseGameApp>();
        int unknown = -1, unhandled = -1;
        AY_Redeem.FetchRedeem("NO-SUCH-CODE", r => unknown = r);
        AY_Redeem.FetchRedeem("HINTS5", r => unhandled = r);
        // Both an unknown code and a known code whose action is not handled report 1.
        Assert.Equal(1, unknown);
        Assert.Equal(1, unhandled);
    }
}
