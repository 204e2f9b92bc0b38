/*
 * Plays the level of the player's current module in the shared coreController, shows its pressed
 * letters and the hint count, and leads on after a win. StartLevel picks the level and its record,
 * and the hint and solution buttons spend hint items only when CoreController reports it acted.
 * When the level is won, FinishLevelUp hands out rewards and saves progress, then opens the win
 * dialog; when that closes, FinishWinViewClose goes on to the next level or screen. Dialogs are
 * chained one after another through PopupAndWait. A day-change listener, added in OnLoad and
 * removed in OnUnload, ends a daily level whose day has passed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// Plays the level of the current module (tutorial, practice or daily) and leads on from its win.
/// </summary>
public class PlayScreen : PlayScreenBase
{
	[SerializeField] private Text m_TitleText = null;
	[SerializeField] private TitleMoveAnim m_TitleAnim = null;
	[SerializeField] private Text m_LevelText = null;
	[SerializeField] private Text m_HintCountText = null;
	[SerializeField] private Text m_PressedText = null;

	private LevelInfo _level;
	/// <summary>
	/// The practice level as one running number made from pack and sub-level; rewards and the next
	/// level are counted from it.
	/// </summary>
	private int _pracLevel;
	/// <summary>
	/// Taken once in OnInit, so the title can go back to this place before each "down" play.
	/// </summary>
	private Vector3 _titleRest;

	public LevelInfo level
	{
		get { return _level; }
	}

	/// <summary>
	/// Read from the item store on every use, never cached.
	/// </summary>
	private static int HintCount
	{
		get { return AY_ItemMgr.GetItemCount(BuyHelper.HINT); }
	}

	public override void OnInit()
	{
		base.OnInit();
		_titleRest = m_TitleAnim.transform.localPosition;
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		TimeManager.instance.onSystemDayChange.AddListener(OnSystemDayChange);
		StartLevel();
	}

	public override void OnUnload()
	{
		TimeManager.instance.onSystemDayChange.RemoveListener(OnSystemDayChange);
		base.OnUnload();
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();
		UpdateAdBannerByEnter();
		// The flag is saved before the dialog opens, so the welcome shows only once.
		if (player.currModule == GameModule.Tutorial && !player.GetMeData<bool>(Player.APP, "welcome_shown"))
		{
			player.SetMeData(Player.APP, "welcome_shown", true);
			viewManager.PopupDialogByDef("WelcomeDialog", null);
		}
	}

	public override void OnExitBegin()
	{
		base.OnExitBegin();
		UpdateAdBannerByExit();
	}

	/// <summary>The level of the current module with its saved record (a won level starts clean).</summary>
	private void StartLevel()
	{
		switch (player.currModule)
		{
			case GameModule.Tutorial:
				_level = levelMgr.GetTutorialLevelInfo();
				m_LevelText.text = AY_Localization.GetViewText(viewName, "TutorialTxt");
				break;
			case GameModule.Practice:
				_pracLevel = levelMgr.ConvertToPracLevel(player.selectPracPack, player.selectPracSubLevel);
				_level = levelMgr.GetPracLevelInfo(_pracLevel);
				m_LevelText.text = string.Format(AY_Localization.GetViewText(viewName, "LevelTxt"), _pracLevel);
				break;
			default:
				_level = levelMgr.GetLevelInfo(player.selectedPack, player.selectedGroup, player.selectedDate);
				m_LevelText.text = levelMgr.GetPack(player.selectedPack).caption + " " + levelMgr.GetGroup(player.selectedPack, player.selectedGroup).caption;
				player.CountPackPlay(player.selectedPack);
				break;
		}
		LevelRecord record = player.GetLevelRecord(_level.id);
		// Dropping a solved record makes InitLevel build a fresh one, which the next save writes
		// over the stored record.
		if (record != null && record.isSolved) record = null;
		// Input is turned on again here, as the win flow and the day change turn it off.
		coreController.inputEnabled = true;
		coreController.InitLevel(_level, record);
		m_TitleText.text = levelMgr.GetGameModeTitle(_level);
		m_PressedText.text = string.Empty;
		OnHintCountChanged(HintCount);
		// Any running title tween is stopped and its position reset before "down" plays.
		AY_Tween.Stop(m_TitleAnim.gameObject, true);
		m_TitleAnim.transform.localPosition = _titleRest;
		m_TitleAnim.Play("down");
	}

	protected override void SaveRecordAction(LevelRecord info)
	{
		player.SaveLevelRecord(_level.id, info);
	}

	protected override void OnHintCountChanged(int count)
	{
		m_HintCountText.text = count.ToString();
	}

	protected override void OnPressedStrChanged()
	{
		m_PressedText.text = coreController.pressedStr;
	}

	protected override void OnStuck()
	{
		viewManager.PopupDialogByDef("ReplayDialog", null);
		viewManager.GetDialog("ReplayDialog").onClose.AddListener(detail =>
		{
			// Close detail 1 restarts the level with the current record, so revealed letters and
			// hint counts stay.
			if (detail == 1) coreController.InitLevel(_level, coreController.record);
		});
	}

	#region buttons
	private void OnBtnHintClick()
	{
		if (!coreController.IsInteractable()) return;
		// With this test flag the level is solved outright and no hints are spent.
		if (player._one_key_test)
		{
			coreController.Solve();
		}
		else if (HintCount < 1)
		{
			viewManager.PopupDialogByDef("MoreHintDialog", null);
		}
		else if (coreController.RevealLetter())
		{
			// A hint is spent only when a letter was actually revealed.
			BuyHelper.UseHint(1);
		}
	}

	private void OnBtnSolutionClick()
	{
		if (!coreController.IsInteractable()) return;
		viewManager.PopupDialogByDef("SolutionDialog", null);
		viewManager.GetDialog("SolutionDialog").onClose.AddListener(detail =>
		{
			if (detail != 1) return;
			int cost = AY_Data.GetInt("appparams", ParamsUtils.SOL_COST_HINT, ParamsUtils.GetDefault<int>(ParamsUtils.SOL_COST_HINT));
			// The hint balance is checked only after the dialog closes with detail 1, and the cost
			// is spent only if Solve started.
			if (HintCount < cost)
				viewManager.PopupDialogByDef("MoreHintDialog", null);
			else if (coreController.Solve())
				BuyHelper.UseHint(cost);
		});
	}

	private void OnBtnHelpClick()
	{
		viewManager.PopupDialogByDef("HelpDialog", null);
	}

	protected override void OnScreenBack()
	{
		string screen = player.currModule == GameModule.Practice ? "PracLevelScreen"
			: player.currModule == GameModule.Daily ? "GroupScreen" : "PackScreen";
		viewManager.GotoScreen(screen, GetEffectParam(screen, viewName, SCREEN_BACK), null);
	}
	#endregion

	#region win
	protected override IEnumerator FinishLevelUp()
	{
		coreController.inputEnabled = false;
		m_TitleAnim.Play("up");
		switch (player.currModule)
		{
			case GameModule.Tutorial:
				// The tutorial reward is paid only while topTutorLevel is at most 1.
				int tutorReward = player.topTutorLevel <= 1 ? AY_Data.GetInt("appparams", ParamsUtils.TUTOR_REWARD_HINT, ParamsUtils.GetDefault<int>(ParamsUtils.TUTOR_REWARD_HINT)) : 0;
				player.SetMeData(Player.PRAC_PROC, "tutor_top_level", 2);
				if (tutorReward > 0) BuyHelper.IncreaseHint(tutorReward, IncOp.Tutorial, tutorReward + "_0", 1f);
				player.lastWinInfo = new PracWinInfo { packReward = tutorReward };
				break;
			case GameModule.Practice:
				int reward = 0;
				// Practice rewards come only for a level at or past the top practice level. The
				// setting is split on '|': for "2|5", a level pays 2, and a pack's last level pays
				// 7.
				if (_pracLevel >= player.topPracLevel)
				{
					string[] rewards = AY_Data.GetString("appparams", ParamsUtils.PRAC_REWARD_HINT, ParamsUtils.GetDefault<string>(ParamsUtils.PRAC_REWARD_HINT)).Split('|');
					reward = int.Parse(rewards[0]);
					if (levelMgr.IsLastLevelOfPracPack(_pracLevel)) reward += int.Parse(rewards[1]);
					player.SetTopPracLevel(_pracLevel + 1);
				}
				if (reward > 0) BuyHelper.IncreaseHint(reward, IncOp.Practice, reward + "_0", 1f);
				player.lastWinInfo = new PracWinInfo { packReward = reward };
				break;
			default:
				int pack = player.selectedPack, group = player.selectedGroup;
				bool bonus = group == LevelMgr.BONUS_GROUP_ID;
				ProcState oldState = player.ReadProcessState(player.selectedDate, pack);
				int bonusReward = 0;
				if (bonus && oldState != ProcState.BonusFinished)
				{
					string[] dailyRewards = AY_Data.GetString("appparams", ParamsUtils.DAILY_REWARD_HINT, ParamsUtils.GetDefault<string>(ParamsUtils.DAILY_REWARD_HINT)).Split('|');
					// The bonus reward is looked up by pack, and packs beyond the list take its
					// last entry: pack 5 with 3 entries reads index 2.
					bonusReward = int.Parse(dailyRewards[Mathf.Min(pack, dailyRewards.Length) - 1]);
					if (bonusReward > 0) BuyHelper.IncreaseHint(bonusReward, IncOp.Daily, bonusReward + "_0", 1f);
				}
				// The bonus group always saves BonusFinished; another group saves Finished only
				// when the pack was below Finished. The bonus reward is not paid again once
				// BonusFinished is stored.
				if (bonus || oldState < ProcState.Finished)
					player.SaveProcessState(player.selectedDate, pack, bonus ? ProcState.BonusFinished : ProcState.Finished);
				player.CountPackSolved(pack);
				player.lastWinInfo = new WinInfo { pack = pack, group = group, bonusReward = bonusReward };
				break;
		}
		// The win dialog opens half a second after the rewards.
		yield return new WaitForSeconds(0.5f);
		AddWinView("WinLevelDialog");
	}

	protected override void OnWinViewBeginClose(int detail)
	{
		base.OnWinViewBeginClose(detail);
		CloseWinView(true);
	}

	protected override IEnumerator FinishWinViewClose(int detail)
	{
		SetEnable();
		// Every module but the tutorial shows an interstitial ad here.
		if (player.currModule != GameModule.Tutorial) AY_AdsUtils.ShowInterstitial();
		switch (player.currModule)
		{
			case GameModule.Tutorial:
				// After WarmUpBeginDialog closes, the tutorial hands on to practice pack 1,
				// sub-level 1.
				yield return PopupAndWait("WarmUpBeginDialog", null);
				player.SetCurrModule(GameModule.Practice);
				player.SelectPracPack(1);
				player.SelectPracSubLevel(1);
				StartLevel();
				break;
			case GameModule.Practice:
				yield return NextPracticeStep();
				break;
			default:
				int done, all;
				GroupScreen.CountGroups(levelMgr.GetPack(player.selectedPack), player.selectedDate, out done, out all);
				// FinishDailyDialog shows only when a regular group's win completes every group of
				// the pack.
				if (player.selectedGroup != LevelMgr.BONUS_GROUP_ID && done >= all) yield return PopupAndWait("FinishDailyDialog", player.lastWinInfo);
				viewManager.GotoScreen("GroupScreen", GetEffectParam("GroupScreen", viewName, SCREEN_FORWARD), null);
				break;
		}
	}

	/// <summary>
	/// After a practice win: the pack-passed banner after a pack's last level, then the rate dialog
	/// or the questionnaire when due, the notification request once, then the next level.
	/// </summary>
	private IEnumerator NextPracticeStep()
	{
		int next = _pracLevel + 1;
		// allDone means the level just won was the last practice level, or the test flag is set.
		bool allDone = next > levelMgr.pracLevelCount || player._win_all_panel_test;
		if (levelMgr.IsLastLevelOfPracPack(_pracLevel) || player._win_main_panel_test || allDone)
		{
			viewManager.PopupDialogByDef("LevelPassedDialog", null);
			// LevelPassedDialog stays for 1.5 seconds and closes with no effect.
			yield return new WaitForSeconds(1.5f);
			viewManager.CloseDialog("LevelPassedDialog", AY_EffectType.None);
			int pack, sub;
			levelMgr.ConvertFromPracLevel(_pracLevel, out pack, out sub);
			// A due rate dialog takes the place of the questionnaire; at most one of them shows.
			if (player._rate_test || RateHelper.IsRateDue(pack))
			{
				yield return PopupAndWait("RateDialog", null);
				// Its OK hands on to SendEmailDialog or RateAppDialog: wait for that one too.
				while (viewManager.GetCurrDialogName() != "") yield return null;
			}
			else if (player._qu_test || RateHelper.IsQuestionnaireDue())
				yield return PopupAndWait("QuestionnaireDialog", null);
		}
		int ntLevel = AY_Data.GetInt("appparams", ParamsUtils.REQ_NT_LEVEL, ParamsUtils.GetDefault<int>(ParamsUtils.REQ_NT_LEVEL));
		// The notification request is saved as shown before it opens, so it comes once, at the
		// first practice win at or past the set level.
		if (_pracLevel >= ntLevel && !player.GetMeData<bool>(Player.APP, "nt_request_shown"))
		{
			player.SetMeData(Player.APP, "nt_request_shown", true);
			yield return PopupAndWait("NotificationRequestDialog", null);
		}
		if (allDone)
		{
			// With all practice done, the player goes to PackScreen instead of a next level.
			viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_FORWARD), null);
			yield break;
		}
		int nextPack, nextSub;
		levelMgr.ConvertFromPracLevel(next, out nextPack, out nextSub);
		player.SelectPracPack(nextPack);
		player.SelectPracSubLevel(nextSub);
		StartLevel();
	}

	private IEnumerator PopupAndWait(string dialog, object args)
	{
		bool closed = false;
		viewManager.PopupDialogByDef(dialog, args);
		// The close listener is added right after the popup, and the loop checks its flag once per
		// frame until the dialog closes.
		viewManager.GetDialog(dialog).onClose.AddListener(d => closed = true);
		while (!closed) yield return null;
	}
	#endregion

	/// <summary>A daily level ends with its day: DailyFailedDialog, then the pack screen.</summary>
	private void OnSystemDayChange(DateTime date)
	{
		// Acts only for an unfinished daily level of day D when the day turns to D + 1.
		if (player.currModule != GameModule.Daily || player.selectedDate != date.Date.AddDays(-1) || coreController.IsAllWordRight()) return;
		// An open swipe is dropped and input is locked before the dialog opens.
		coreController.OnFinishSwipe(false);
		coreController.inputEnabled = false;
		viewManager.PopupDialogByDef("DailyFailedDialog", null);
		viewManager.GetDialog("DailyFailedDialog").onClose.AddListener(d =>
			viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_BACK), null));
	}
}
