/*
 * Drives the game through its menus from a started run, by clicking buttons at hierarchy paths and
 * stepping frames. After each step it reads the current screen and dialog names and the saved
 * player state. StartPackScreen seeds a player who has passed the tutorial and practice levels and
 * lands on PackScreen. FirstDailyDoneEarlier optionally adds a daily mode begun three days ago
 * with its first level won. The tests cover the daily and bonus flow, locked packs, the shop,
 * settings, redeem codes, sign-in, and the practice screens. Every view prefab the code opens must
 * also load with an AY_View.
 */
using System;
using System.IO;
using RalbeVex.Public;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Shares the "Game" collection, so xUnit never runs these tests at the same time as the other game
/// tests over the same static state.
/// </summary>
[Collection("Game")]
public class MenuTests : GameFixture
{
	/// <summary>
	/// A new run of a player who finished the tutorial and the practice levels; the game opens
	/// PackScreen. beforeStart runs after GameApp.Awake (data loaded), before its Start.
	/// </summary>
	static void StartPackScreen(Action beforeStart = null, bool newModeShown = true)
	{
		StartGame(() =>
		{
			player.SetMeData("prac_proc_recorder", "tutor_top_level", 2);
			GameCheat.ExecuteCheatCode("gotolevel999", false);
			// With false, NewModeDialog is the first thing shown over PackScreen, as the new-user
			// test expects.
			player.SetMeData("app_recorder", "new_mode_shown", newModeShown);
			if (beforeStart != null) beforeStart();
		});
		Assert.Equal("PackScreen", Screen);
	}

	/// <summary>Saved progress: the daily mode began on an earlier day and its first level is won.</summary>
	static void FirstDailyDoneEarlier()
	{
		// Three days back makes today a later day than the begin date, so the pack opens on today
		// rather than on the first date.
		player.SetMeData("app_recorder", "daily_begin_date", DateTime.Today.AddDays(-3).ToString("yyyy-MM-dd"));
		player.SaveProcessState(player.GetFirstDate(), 1, ProcState.Finished);
	}

	[Fact]
	public void EveryViewTheCodeOpensLoads()
	{
		// CreatePuzzleScreen is left out: NewVersionDialog opens it only for m_GoItem CreatePuzzle, and its prefab says None.
		string[] names = { "PlayScreen", "PackScreen", "GroupScreen", "PracPackScreen", "PracLevelScreen", "UnlockScreen",
			"LeaderBoardScreen", "InviteDialog", "LogoutDialog", "HowToPlayDialog", "HowToPlayDialog1", "HowToPlayDialog2",
			"StuckDialog", "SizeMentionDialog", "WelcomeDialog", "TextDialog", "SettingDialog", "CheatDialog", "RedeemDialog",
			"ShopDialog", "ShopFailedDialog", "SubscribeDialog", "UnlockPackDialog", "FBDialog", "FBFailedDialog",
			"LevelOutOfRangeDialog", "RateAppDialog", "SendEmailDialog", "NewVersionDialog", "NewModeDialog", "LoadingHud",
			"WinLevelDialog", "WarmUpBeginDialog", "LevelPassedDialog", "RateDialog", "QuestionnaireDialog",
			"NotificationRequestDialog", "FinishDailyDialog", "DailyFailedDialog", "MoreHintDialog", "SolutionDialog",
			"HelpDialog", "ReplayDialog" };
		// Each prefab is built from its JSON by Resources.Load, so a missing file, an unknown
		// component type or a bad reference shows up here.
		foreach (string name in names)
		{
			GameObject prefab = Resources.Load<GameObject>("Views/" + name);
			Assert.True(prefab != null, name);
			Assert.True(prefab.GetComponent<AY_View>() != null, name);
		}
	}

	[Fact]
	public void DailyPathPlaysTodaysLevelAndRecordsItsWin()
	{
		StartPackScreen(FirstDailyDoneEarlier);
		Click("PackScreen/PackList/FreeWorkoutItem/BtnPlay");
		Assert.Equal("GroupScreen", Screen);
		Assert.Equal(DateTime.Today, player.selectedDate);
		Assert.Equal(1, player.selectedPack);

		Click("GroupScreen/Grid/GroupItemView0");
		Assert.Equal("PlayScreen", Screen);
		Assert.Equal(GameModule.Daily, player.currModule);
		Assert.Equal(1, player.selectedGroup);

		// With this flag set, one hint click followed by 150 frames is expected to finish today's
		// level and open FinishDailyDialog.
		player._one_key_test = true;
		Click("PlayScreen/BtnHint");
		Steps(150);
		Assert.Equal(ProcState.Finished, player.ReadProcessState(DateTime.Today, 1));
		Assert.Equal("FinishDailyDialog", Dialog);
		Click("FinishDailyDialog/BtnAfterFinishDaily");
		Assert.Equal("GroupScreen", Screen);
	}

	[Fact]
	public void NewUserSeesNewModeOnceThenTheFirstDailyWithItsBonusAfterTheWin()
	{
		// A fresh daily start: the begin date is today, so the pack is marked NEW and the first
		// date is selected.
		StartPackScreen(null, false);
		Assert.Equal("NewModeDialog", Dialog);
		Click("NewModeDialog/BtnOK");
		Assert.Equal("", Dialog);
		Assert.Equal("NEW", Find("PackScreen/PackList/FreeWorkoutItem/Progress").GetComponent<Text>().text);

		Click("PackScreen/PackList/FreeWorkoutItem/BtnPlay");
		Assert.Equal("GroupScreen", Screen);
		Assert.Equal(player.GetFirstDate(), player.selectedDate);
		Assert.True(player.IsTodayBeginDate());

		GameCheat.ExecuteCheatCode("videosuccess", false);
		Click("GroupScreen/Grid/GroupItemView1/BonusBottom/BtnWatchVideo");
		Click("UnlockScreen/BtnOK");
		// Even after the rewarded video, the bonus group stays closed until the daily level is
		// solved, and clicking it leaves the player on GroupScreen.
		Assert.Equal("SOLVE THE DAILY PUZZLE FIRST", Find("GroupScreen/Grid/GroupItemView1/BonusBottom/Desc").GetComponent<Text>().text);
		Click("GroupScreen/Grid/GroupItemView1");
		Assert.Equal("GroupScreen", Screen);

		Click("GroupScreen/BtnBack");
		Assert.Equal("PackScreen", Screen);
		Assert.Equal("", Dialog);
	}

	[Fact]
	public void ADateWithoutDailyLevelsShowsLevelOutOfRangeAndStaysOnPackScreen()
	{
		StartPackScreen(() =>
		{
			// Moving every pack's begin date 200 days back puts today past the 100 days of daily
			// levels, so PLAY shows LevelOutOfRangeDialog instead of GroupScreen.
			foreach (PackInfo pack in GameApp.levelMgr.packs) pack.beginDate = DateTime.Today.AddDays(-200);
			FirstDailyDoneEarlier();
		});
		Click("PackScreen/PackList/FreeWorkoutItem/BtnPlay");
		Assert.Equal("LevelOutOfRangeDialog", Dialog);
		Click("LevelOutOfRangeDialog/BtnOK");
		Assert.Equal("", Dialog);
		Assert.Equal("PackScreen", Screen);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void BonusGroupOpensAfterARewardedVideoOrTheVideoCheat(bool cheat)
	{
		StartPackScreen(() =>
		{
			FirstDailyDoneEarlier();
			// Today's daily level is already won, so the pack shows Complete and the bonus group
			// is what remains.
			player.SaveProcessState(DateTime.Today, 1, ProcState.Finished);
		});
		Assert.True(Find("PackScreen/PackList/FreeWorkoutItem/Complete").activeSelf);
		Click("PackScreen/PackList/FreeWorkoutItem/BtnPlay");
		Assert.Equal("GroupScreen", Screen);
		Click("GroupScreen/Grid/GroupItemView1");
		Assert.Equal("GroupScreen", Screen);
		if (cheat) GameCheat.ExecuteCheatCode("videosuccess", false);

		// Both with and without the cheat, 30 frames must reach UnlockScreen, record the video for
		// today, and leave _video_test false.
		Click("GroupScreen/Grid/GroupItemView1/BonusBottom/BtnWatchVideo");
		Steps(30);
		Assert.Equal("UnlockScreen", Screen);
		Assert.True(player.IsBonusVideoWatched(DateTime.Today, 1));
		Assert.False(player._video_test);

		Click("UnlockScreen/BtnOK");
		Assert.Equal("GroupScreen", Screen);
		Assert.False(Find("GroupScreen/Grid/GroupItemView1/BonusBottom/BtnWatchVideo").activeSelf);
		Click("GroupScreen/Grid/GroupItemView1");
		Assert.Equal("PlayScreen", Screen);
		Assert.Equal(LevelMgr.BONUS_GROUP_ID, player.selectedGroup);

		// Once the bonus is marked finished, PackScreen hides PLAY and shows the time left.
		player.SaveProcessState(DateTime.Today, 1, ProcState.BonusFinished);
		Click("PlayScreen/BtnBack");
		Click("GroupScreen/BtnBack");
		Assert.False(Find("PackScreen/PackList/FreeWorkoutItem/BtnPlay").activeSelf);
		Assert.True(Find("PackScreen/PackList/FreeWorkoutItem/LeftTime").activeSelf);
	}

	[Fact]
	public void LockedPackOffersPurchaseThatFailsUnpaidAndATrialThatShowsItsDaysLeftAndOpensIt()
	{
		StartPackScreen();
		Assert.Equal("LOCKED", Find("PackScreen/PackList/Pack2/Info").GetComponent<Text>().text);
		Click("PackScreen/PackList/Pack2/BtnItem");
		Assert.Equal("SubscribeDialog", Dialog);

		// No purchase can succeed here, so the attempt ends in ShopFailedDialog. Closing it
		// returns to SubscribeDialog, with nothing bought and the trial value still -1.
		Click("SubscribeDialog/BtnUnlock");
		Steps(10);
		Assert.Equal("ShopFailedDialog", Dialog);
		Click("ShopFailedDialog/BtnClose");
		Assert.Equal("SubscribeDialog", Dialog);
		bool purchased;
		int trialBegin;
		player.GetPackUnlocked(2, out purchased, out trialBegin);
		Assert.False(purchased);
		Assert.Equal(-1, trialBegin);

		Click("SubscribeDialog/BtnFreeTrial");
		Assert.Equal("UnlockPackDialog", Dialog);
		Click("UnlockPackDialog/BtnOK");
		Steps(5);
		Assert.Equal("", Dialog);
		Assert.Equal("GroupScreen", Screen);
		Assert.Equal(2, player.selectedPack);
		Assert.Equal(DateTime.Today, player.selectedDate);

		Click("GroupScreen/BtnBack");
		Assert.Equal("OPEN", Find("PackScreen/PackList/Pack2/Info").GetComponent<Text>().text);

		// In its trial the pack shows the days left, and PLAY opens it.
		Click("PackScreen/PackList/Pack2/BtnItem");
		Assert.Equal("SubscribeDialog", Dialog);
		// The three days match the paid pack's freeTrialDays in the shipped data. Once the trial
		// is taken, the same button reads PLAY and opens the pack directly.
		Assert.Equal("3 days of free trial left", Find("SubscribeDialog/TrialInfo").GetComponent<Text>().text);
		Assert.Equal("PLAY", Find("SubscribeDialog/BtnFreeTrial/Text").GetComponent<Text>().text);
		Click("SubscribeDialog/BtnFreeTrial");
		Steps(5);
		Assert.Equal("", Dialog);
		Assert.Equal("GroupScreen", Screen);
	}

	[Fact]
	public void ShopPurchaseFailsUnpaidThenTryAgainAndCancel()
	{
		StartPackScreen();
		int hints = AY_ItemMgr.GetItemCount("hint");
		Click("PackScreen/BtnShop");
		Assert.Equal("ShopDialog", Dialog);
		Click("ShopDialog/BtnBuy1");
		Steps(10);
		Assert.Equal("ShopFailedDialog", Dialog);

		Click("ShopFailedDialog/BtnTryAgain");
		Steps(10);
		Assert.Equal("ShopFailedDialog", Dialog);
		// Trying again must replace the failed dialog rather than stack a second one, and the hint
		// count must not change.
		Assert.Single(Array.FindAll(vm.GetCurrViews(), v => v.viewName == "ShopFailedDialog"));

		Click("ShopFailedDialog/BtnClose");
		Assert.Equal("ShopDialog", Dialog);
		Assert.Equal(hints, AY_ItemMgr.GetItemCount("hint"));
		Click("ShopDialog/BtnHome");
		Assert.Equal("", Dialog);
	}

	[Fact]
	public void SettingsSaveSoundAndShowCheatAfterThirtyQuickTaps()
	{
		StartPackScreen();
		Click("PackScreen/BtnSetting");
		Assert.Equal("SettingDialog", Dialog);
		Assert.Equal("SOUND ON", Find("SettingDialog/SoundToggle/Text").GetComponent<Text>().text);
		Click("SettingDialog/SoundToggle");
		Assert.True(AY_AudioMgr.soundMute);
		Assert.Equal("SOUND OFF", Find("SettingDialog/SoundToggle/Text").GetComponent<Text>().text);
		// Muting must be written to a file under persistentDataPath, not only held in memory.
		Assert.Contains("sound_mute", string.Concat(Array.ConvertAll(Directory.GetFiles(Application.persistentDataPath), File.ReadAllText)));
		Click("SettingDialog/SoundToggle");
		Assert.False(AY_AudioMgr.soundMute);

		// Two runs of 20 taps split by Engine.Step(16f) do not reveal the cheat button, while 30
		// taps in a row do, so the pause breaks the run.
		for (int i = 0; i < 20; i++) Click("SettingDialog/BtnCheat");
		Engine.Step(16f);
		for (int i = 0; i < 20; i++) Click("SettingDialog/BtnCheat");
		Assert.False(Find("SettingDialog/BtnCheatDialog").activeSelf);
		for (int i = 0; i < 30; i++) Click("SettingDialog/BtnCheat");
		Assert.True(Find("SettingDialog/BtnCheatDialog").activeSelf);

		int hints = AY_ItemMgr.GetItemCount("hint");
		Click("SettingDialog/BtnCheatDialog");
		Assert.Equal("CheatDialog", Dialog);
		// Setting text goes through the InputField setter, so onValueChanged fires as if typed.
		// The "rich" code adds 999 hints and the field is cleared afterwards.
		Find("CheatDialog/Input").GetComponent<InputField>().text = "rich";
		Click("CheatDialog/BtnDoCheat");
		Assert.Equal(hints + 999, AY_ItemMgr.GetItemCount("hint"));
		Assert.Equal("", Find("CheatDialog/Input").GetComponent<InputField>().text);
	}

	[Fact]
	public void RedeemCodeIsFilteredAndRestoresALevel()
	{
		StartPackScreen();
		Click("PackScreen/BtnSetting");
		Click("SettingDialog/BtnRedeem");
		Assert.Equal("RedeemDialog", Dialog);
		InputField input = Find("RedeemDialog/Input").GetComponent<InputField>();
		player.SetTopPracLevel(5);

		// With the field still empty, redeeming changes nothing and the dialog stays open.
		Click("RedeemDialog/BtnExcuteRedeem");
		Assert.Equal(5, player.topPracLevel);
		Assert.Equal("RedeemDialog", Dialog);

		input.text = "le-vel 1.2";
		// The field filters what is typed: the dash, space and dot are dropped and the letters are
		// upper-cased.
		Assert.Equal("LEVEL12", input.text);
		Click("RedeemDialog/BtnExcuteRedeem");
		// The accepted code moves the top practice level one past the last practice level, and the
		// dialog stays usable.
		Assert.Equal(GameApp.levelMgr.pracLevelCount + 1, player.topPracLevel);
		Assert.True(vm.GetDialog("RedeemDialog").IsInteractable());
	}

	[Fact]
	public void InviteConnectsFirstThenOpensInviteDialogAndLogoutSignsOut()
	{
		StartPackScreen();
		Click("PackScreen/BtnSetting");
		// Logout is hidden until an account is connected.
		Assert.False(Find("SettingDialog/BtnLogout").activeSelf);
		Click("SettingDialog/BtnInvite");
		Assert.Equal("FBDialog", Dialog);
		Click("FBDialog/BtnConnectFB");
		Assert.Equal("InviteDialog", Dialog);
		Assert.True(AY_Facebook.IsConnectedAndUpdate());
		Assert.True(Find("SettingDialog/BtnLogout").activeSelf);
		Click("InviteDialog/BtnInvite");
		Assert.Equal("The invitations were not sent.", Find("InviteDialog/Info").GetComponent<Text>().text);
		Click("InviteDialog/BtnClose");

		// With the noninvitable cheat, InviteDialog opens without its invite button.
		GameCheat.ExecuteCheatCode("noninvitable", false);
		Click("SettingDialog/BtnInvite");
		Assert.Equal("InviteDialog", Dialog);
		Assert.False(Find("InviteDialog/BtnInvite").activeSelf);
		Click("InviteDialog/BtnClose");

		Click("SettingDialog/BtnLogout");
		Assert.Equal("LogoutDialog", Dialog);
		Click("LogoutDialog/BtnOK");
		Assert.Equal("SettingDialog", Dialog);
		Assert.False(AY_Facebook.IsConnectedAndUpdate());
		Assert.False(Find("SettingDialog/BtnLogout").activeSelf);
	}

	[Fact]
	public void LeaderBoardNeedsSignInAndListsTheUser()
	{
		StartPackScreen();
		Click("PackScreen/BtnLeaderBoard");
		Assert.Equal("FBDialog", Dialog);
		Click("FBDialog/BtnConnectFB");
		Assert.Equal("LeaderBoardScreen", Screen);
		// The list shows the user alone, at a top level equal to the practice level count.
		Assert.Equal("1. You  " + GameApp.levelMgr.pracLevelCount, Find("LeaderBoardScreen/List").GetComponent<Text>().text);
		Click("LeaderBoardScreen/BtnBack");
		Assert.Equal("PackScreen", Screen);
		// Signs out at the end, so the connection made here does not carry into other tests that
		// share the game state.
		FBHelper.DisConnectFB();
	}

	[Fact]
	public void PracticePackLeadsToItsLevelsAndALevel()
	{
		StartPackScreen();
		Click("PackScreen/BtnPractice");
		Assert.Equal("PracPackScreen", Screen);
		// The seeded player has finished the practice levels, so pack 1 shows all three done.
		Assert.Equal("3/3", Find("PracPackScreen/PackList/PracPack1/Info").GetComponent<Text>().text);

		Click("PracPackScreen/PackList/PracPack2/BtnItem");
		// Pack 2 has a different size (4, per the data tests), so SizeMentionDialog comes before
		// its level screen. Pack 1 below goes straight to its levels.
		Assert.Equal("SizeMentionDialog", Dialog);
		Click("SizeMentionDialog/BtnClose");
		Steps(15);
		Assert.Equal("PracLevelScreen", Screen);
		Assert.Equal(2, player.selectPracPack);
		Click("PracLevelScreen/BtnBack");
		Steps(5);
		Assert.Equal("PracPackScreen", Screen);

		Click("PracPackScreen/PackList/PracPack1/BtnItem");
		Steps(15);
		Assert.Equal("PracLevelScreen", Screen);
		// LevelItemView1 is the second item, so practice sub-level 2 of pack 1 is selected.
		Click("PracLevelScreen/Grid/LevelItemView1");
		Assert.Equal("PlayScreen", Screen);
		Assert.Equal(GameModule.Practice, player.currModule);
		Assert.Equal(1, player.selectPracPack);
		Assert.Equal(2, player.selectPracSubLevel);
	}
}
