/*
 * Checks player progress and its persistence through the shared fixture. It covers start-up
 * routing from saved top levels, cheat codes that move or reset progress, redeem and purchase
 * results, pack trial timing, first-daily rules and reloading a level record. Tests write state
 * through AY_Data, Player setters or cheat codes, then read it back through Player, LevelMgr,
 * BuyHelper and AY_ItemMgr. Listeners on the static BuyHelper events are removed in finally blocks
 * so they cannot outlive their test.
 */
using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PlayerTests : GameFixture
{
	static LevelMgr levelMgr
	{
		get { return GameApp.levelMgr; }
	}

	[Theory]
	[InlineData(1, 1, "PlayScreen", GameModule.Tutorial)]
	[InlineData(2, 2, "PlayScreen", GameModule.Practice)]
	[InlineData(2, 100000, "PackScreen", GameModule.None)]
	public void StartOpensTheScreenOfTheProgress(int tutorTop, int pracTop, string screen, GameModule module)
	{
		// Progress is written straight into the store before StartGame, which reads it to choose
		// the opening screen.
		AY_Data.SetInt(Player.PRAC_PROC, "tutor_top_level", tutorTop, true);
		AY_Data.SetInt(Player.PRAC_PROC, "prac_top_level", pracTop, true);

		StartGame();

		// Tutor top 1 opens the tutorial. Tutor 2 with practice 2 opens practice pack 1, sub-level
		// 2. A practice top beyond every level opens PackScreen with no module.
		Assert.Equal(screen, Screen);
		Assert.Equal(module, player.currModule);
		if (module == GameModule.Practice)
		{
			Assert.Equal(1, player.selectPracPack);
			Assert.Equal(2, player.selectPracSubLevel);
		}
	}

	[Fact]
	public void GotoLevelMovesOnlyForwardAndClampsAndResetPackClearsThePack()
	{
		levelMgr.Init();
		GameCheat.ExecuteCheatCode("gotolevel3", false);
		Assert.Equal(3, player.topPracLevel);
		// A lower number, no number and a non-number all leave the top level at 3. The mixed-case
		// code below still works, and its large value is clamped to pracLevelCount + 1.
		GameCheat.ExecuteCheatCode("gotolevel2", false);
		GameCheat.ExecuteCheatCode("gotolevel", false);
		GameCheat.ExecuteCheatCode("gotolevelx", false);
		Assert.Equal(3, player.topPracLevel);
		GameCheat.ExecuteCheatCode("GotoLevel99999", false);
		Assert.Equal(levelMgr.pracLevelCount + 1, player.topPracLevel);

		DateTime date = player.GetFirstDate();
		player.SaveProcessState(date, 1, ProcState.Finished);
		player.SaveProcessState(date, 2, ProcState.Finished);
		player.SaveLevelRecord(levelMgr.GetLevelInfo(1, 1, date).id, new LevelRecord { hinted = new int[1], revealed = new bool[2] });
		// resetpack1 clears pack 1's process state and level record but leaves pack 2 finished.
		// ResetPackRecord reports false for pack 77.
		GameCheat.ExecuteCheatCode("resetpack1", false);
		Assert.Equal(ProcState.NoPlay, player.ReadProcessState(date, 1));
		Assert.Equal(ProcState.Finished, player.ReadProcessState(date, 2));
		Assert.Null(player.GetLevelRecord(levelMgr.GetLevelInfo(1, 1, date).id));
		Assert.False(player.ResetPackRecord(77));
	}

	[Fact]
	public void RedeemRestoreLevelSetsTheTopPracticeLevel()
	{
		GameApp app = new GameObject("GameApp").AddComponent<GameApp>();

		// The value is a JSON string that holds a quoted "2". Restore_level sets the top practice
		// level from it, and an action with no handler returns false.
		Assert.True(app.HandleRedeemAction(JSONNode.Parse("{\"action\":\"restore_level\",\"value\":\"\\\"2\\\"\"}")));
		Assert.Equal(2, player.topPracLevel);
		Assert.False(app.HandleRedeemAction(JSONNode.Parse("{\"action\":\"other\"}")));
	}

	[Fact]
	public void TrialStatusAndDaysLeft()
	{
		DateTime now = new DateTime(2026, 12, 14, 12, 0, 0, DateTimeKind.Utc);
		// nowSec counts seconds since the Unix epoch; day is the number of seconds in one day.
		int nowSec = (int)(now - DateTime.UnixEpoch).TotalSeconds;
		int day = 86400;

		// For a three-day trial, a start half a day ago leaves 2.5 days, reported as 3. A start 2
		// days and 1 s ago reports 1, so partial days round up. A start exactly 3 days ago is out
		// of trial with 0 left. A start 60 s in the future is a TimeError with 0 left.
		Assert.Equal(PackTrialStatus.TimeInTrial, player.GetPackTrialStatus(3, now, nowSec - day / 2));
		Assert.Equal(3, player.GetPackFreeDaysLeft(3, now, nowSec - day / 2));
		Assert.Equal(1, player.GetPackFreeDaysLeft(3, now, nowSec - 2 * day - 1));
		Assert.Equal(PackTrialStatus.TimeOutOfTrial, player.GetPackTrialStatus(3, now, nowSec - 3 * day));
		Assert.Equal(0, player.GetPackFreeDaysLeft(3, now, nowSec - 3 * day));
		Assert.Equal(PackTrialStatus.TimeError, player.GetPackTrialStatus(3, now, nowSec + 60));
		Assert.Equal(0, player.GetPackFreeDaysLeft(3, now, nowSec + 60));
	}

	[Fact]
	public void APackStaysClosedWithoutPurchaseOrTrial()
	{
		levelMgr.Init();
		PackInfo pack = Array.Find(levelMgr.packs, p => !p.free);
		GameCheat.ExecuteCheatCode("buyfree", false);
		GameCheat.ExecuteCheatCode("unlockall", false);
		BuyHelper.BuyPack("pack_" + pack.id, "0|0");
		GameCheat.ExecuteCheatCode("buyfreeclose", false);
		// The cheat codes and a purchase made while buyfree was on do not leave the pack playable
		// once buyfreeclose runs.
		Assert.False(PackScreen.IsPackPlayable(pack));

		int started = AY_Utils.GetUtcDtSec() - (pack.freeTrialDays * 86400 + 1);
		player.SetPackTrialBegin(pack.id, started);
		// The first begin time lies one second past the trial length. Setting it again to now
		// still leaves the pack closed.
		player.SetPackTrialBegin(pack.id, AY_Utils.GetUtcDtSec());
		Assert.False(PackScreen.IsPackPlayable(pack));

		player.SetPackUnlocked(pack.id, true);
		// Only the explicit unlock makes the pack playable.
		Assert.True(PackScreen.IsPackPlayable(pack));
	}

	[Fact]
	public void AFailedHintPurchaseCanBeTriedAgainOrCancelled()
	{
		var results = new List<int[]>();
		UnityEngine.Events.UnityAction<int, int> listener = (feedback, id) => results.Add(new[] { feedback, id });
		BuyHelper.onBuyResult.AddListener(listener);
		try
		{
			int hints = AY_ItemMgr.GetItemCount("hint");
			GameCheat.ExecuteCheatCode("buyfree", false);
			// With buyfree on, the purchase reports feedback 1 and a buy id, and changes neither
			// hints nor ads.
			BuyHelper.BuyHint("hint_1");
			Assert.Single(results);
			Assert.Equal(1, results[0][0]);
			int buyId = results[0][1];
			Assert.Equal(hints, AY_ItemMgr.GetItemCount("hint"));
			Assert.False(AY_AdsUtils.IsRemoveAds());

			// Test answer 0 makes the retry report 0 for the same id. It adds the product's
			// configured count of hints and removes ads.
			AY_IAPMgr.SetTestAnswer(0);
			BuyHelper.TryBuyAgain(buyId);
			Assert.Equal(new[] { 0, buyId }, results[1]);
			Assert.Equal(hints + int.Parse(AY_IAPMgr.GetIapData("hint_1", "count")), AY_ItemMgr.GetItemCount("hint"));
			Assert.True(AY_AdsUtils.IsRemoveAds());

			BuyHelper.BuyHint("hint_2");
			int secondId = results[2][1];
			Assert.NotEqual(buyId, secondId);
			BuyHelper.CancelBuy(secondId);
			BuyHelper.TryBuyAgain(secondId);
			// After CancelBuy, retrying the second id raises no further result.
			Assert.Equal(3, results.Count);
		}
		finally
		{
			GameCheat.ExecuteCheatCode("buyfreeclose", false);
			BuyHelper.onBuyResult.RemoveListener(listener);
		}
	}

	[Fact]
	public void RichAndPoorChangeTheHintsAndRaiseTheEvent()
	{
		int raised = -1;
		UnityEngine.Events.UnityAction<int> listener = count => raised = count;
		BuyHelper.onHintIncrease.AddListener(listener);
		try
		{
			// rich sets hints to 999 and passes the new count to onHintIncrease. poor then sets
			// them to 0.
			GameCheat.ExecuteCheatCode("rich", false);
			Assert.Equal(999, AY_ItemMgr.GetItemCount("hint"));
			Assert.Equal(999, raised);
		}
		finally
		{
			BuyHelper.onHintIncrease.RemoveListener(listener);
		}
		GameCheat.ExecuteCheatCode("poor", false);
		Assert.Equal(0, AY_ItemMgr.GetItemCount("hint"));
	}

	[Fact]
	public void FirstDailyRules()
	{
		levelMgr.Init();
		DateTime first = player.GetFirstDate();
		// The first daily date is the day after pack 1's begin date, and it maps to level id 1.
		Assert.Equal(levelMgr.GetPack(1).beginDate.AddDays(1), first);
		Assert.Equal(1, levelMgr.GetLevelId(1, first));

		Assert.False(player.IsFirstDailyComplete());
		player.SaveProcessState(first, 1, ProcState.Finished);
		Assert.True(player.IsFirstDailyComplete());

		Assert.False(player.IsTodayBeginDate());
		player.SetCurrModule(GameModule.Daily);
		// Entering Daily mode makes today the begin date. A begin date moved back to yesterday is
		// kept when Daily is entered again, until InitNewVersion lets the next entry set today.
		Assert.True(player.IsTodayBeginDate());
		player.SetMeData(Player.APP, "daily_begin_date", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
		player.SetCurrModule(GameModule.Daily);
		Assert.False(player.IsTodayBeginDate());
		player.InitNewVersion();
		player.SetCurrModule(GameModule.Daily);
		Assert.True(player.IsTodayBeginDate());
	}

	[Fact]
	public void ALevelRecordSurvivesASaveAndReload()
	{
		string dir = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
		var record = new LevelRecord { hinted = new[] { 2, 0, 1 }, revealed = new[] { true, true, false, false, true }, isSolved = true };
		player.SaveLevelRecord(42, record);

		// An empty save directory shows the record is not held only in memory. Restoring the path
		// and building a new Player reloads it.
		NewSaveDir();
		Assert.Null(player.GetLevelRecord(42));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
		GameApp.player = new Player();

		LevelRecord loaded = player.GetLevelRecord(42);
		Assert.Equal(record.ToString(), loaded.ToString());
		Assert.Equal(record.hinted, loaded.hinted);
		Assert.Equal(record.revealed, loaded.revealed);
		Assert.True(loaded.isSolved);
		// isHintSolved was never set, so it loads as false.
		Assert.False(loaded.isHintSolved);
	}

	[Fact]
	public void NextPuzzleCountsDownToTheRefreshTime()
	{
		AY_RalbeVex.Init();
		// The refresh time comes from the app params, falling back to 22:00.
		TimeSpan refresh = TimeSpan.Parse(AY_Data.GetString("appparams", ParamsUtils.DAILY_REFRESH_TIME, "22:00"));
		DateTime at = new DateTime(2026, 12, 14) + refresh;

		// One second before refresh leaves 1. At refresh the count restarts at a full 86400, not
		// 0. One second after gives 86399, and an hour before gives 3600.
		Assert.Equal(1, TimeManager.GetNextPuzzleSecLeft(at.AddSeconds(-1)));
		Assert.Equal(86400, TimeManager.GetNextPuzzleSecLeft(at));
		Assert.Equal(86399, TimeManager.GetNextPuzzleSecLeft(at.AddSeconds(1)));
		Assert.Equal(3600, TimeManager.GetNextPuzzleSecLeft(at.AddHours(-1)));
	}
}
