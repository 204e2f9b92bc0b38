using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// The hub: today's date, the free daily pack, one entry per other pack, practice, settings and shop.
/// </summary>
public class PackScreen : AY_ScreenView
{
	[SerializeField]private CalendarBar m_CalendarBar;
	[SerializeField]private Transform m_PackList;
	[SerializeField]private GameObject m_FreeWorkoutItemPrefab;
	[SerializeField]private GameObject m_FirstDayCompleteItemPrefab;
	[SerializeField]private GameObject m_PackItemPrefab;

	private static bool newVersionShown;

	private Player player{ get { return GameApp.player; } }
	private LevelMgr levelMgr{ get { return GameApp.levelMgr; } }

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		m_CalendarBar.OnLoad();

		// The same date the free pack's play button picks: the first daily until it is done and on the begin day.
		if (!player.IsFirstDailyComplete() || player.IsTodayBeginDate())
			player.InitFirstDaily();
		else
			player.InitDaily();

		PackInfo free = levelMgr.GetPack(LevelMgr.FREE_WORKOUT_ID);
		DateTime date = player.selectedDate;
		Hashtable itemArgs = new Hashtable();
		int done, all;
		GroupScreen.CountGroups(free, date, out done, out all);
		itemArgs["error"] = !levelMgr.HasDailyLevel(free.id, date);
		itemArgs["progress"] = done + "/" + all;
		// The countdown takes the play button's place once the bonus group is won too, so the bonus stays reachable.
		itemArgs["hasTimeText"] = !(bool)itemArgs["error"] && player.ReadProcessState(date, free.id) == ProcState.BonusFinished;
		AddItem(m_FreeWorkoutItemPrefab).GetComponent<FreeWorkoutItem>().OnLoad(free.caption, free.desc, itemArgs);

		if (player.IsTodayBeginDate() && player.IsFirstDailyComplete())
			AddItem(m_FirstDayCompleteItemPrefab).GetComponent<FirstDayCompleteItem>().OnLoad(free.caption);

		foreach (PackInfo pack in levelMgr.packs)
		{
			if (pack.id == LevelMgr.FREE_WORKOUT_ID) continue;
			int id = pack.id;
			string state = AY_Localization.GetViewText(viewName, IsPackPlayable(pack) ? "PackOpen" : "PackLocked");
			AddEntry(m_PackItemPrefab, m_PackList, pack.caption, pack.desc, state, b => OnPackClick(id)).name = "Pack" + id;
		}
	}

	public override void OnEnterEnd()
	{
		base.OnEnterEnd();
		if (GameApp.NewVersionFirstRun && !newVersionShown)
		{
			newVersionShown = true;
			viewManager.PopupDialogByDef("NewVersionDialog", null);
		}
		if (!player.GetMeData<bool>(Player.APP, "new_mode_shown"))
		{
			player.SetMeData(Player.APP, "new_mode_shown", true);
			viewManager.PopupDialogByDef("NewModeDialog", null);
		}
	}

	private GameObject AddItem(GameObject prefab)
	{
		GameObject go = Instantiate(prefab);
		go.name = prefab.name;
		go.transform.SetParent(m_PackList, false);
		return go;
	}

	/// <summary>A list entry (Caption, Desc, Info texts and a BtnItem button) for this screen or PracPackScreen.</summary>
	public static GameObject AddEntry(GameObject prefab, Transform parent, string caption, string desc, string info, UnityAction<SYVORIX.AY_Button> onClick)
	{
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(parent, false);
		go.transform.Find("Caption").GetComponent<Text>().text = caption;
		go.transform.Find("Desc").GetComponent<Text>().text = desc;
		go.transform.Find("Info").GetComponent<Text>().text = info;
		go.transform.Find("BtnItem").GetComponent<SYVORIX.AY_Button>().onClick.AddListener(onClick);
		return go;
	}

	/// <summary>Free, bought, or within its free trial; nothing else opens a pack.</summary>
	public static bool IsPackPlayable(PackInfo pack)
	{
		if (pack.free) return true;
		bool purchased;
		int trialBegin;
		GameApp.player.GetPackUnlocked(pack.id, out purchased, out trialBegin);
		if (purchased) return true;
		return trialBegin != -1 && GameApp.player.GetPackTrialStatus(pack.freeTrialDays, DateTime.UtcNow, trialBegin) == PackTrialStatus.TimeInTrial;
	}

	private void OnPackClick(int packId)
	{
		AY_AudioMgr.PlaySound("OnButtonClick");
		player.SelectPack(packId);
		bool purchased;
		int trialBegin;
		player.GetPackUnlocked(packId, out purchased, out trialBegin);
		if (!levelMgr.GetPack(packId).free && !purchased)
		{
			viewManager.PopupDialogByDef("SubscribeDialog", null);
			// 1 = PLAY in the trial (started now or before), 2 = bought: the pack opens now.
			viewManager.GetDialog("SubscribeDialog").onClose.AddListener(detail => { if (detail > 0 && IsPackPlayable(levelMgr.GetPack(packId))) OpenPack(packId); });
			return;
		}
		OpenPack(packId);
	}

	private void OpenPack(int packId)
	{
		player.SetCurrModule(GameModule.Daily);
		player.InitDaily();
		if (!DailyViewHelper.DetectLevelOut(packId, true))
			viewManager.GotoScreen("GroupScreen", GetEffectParam("GroupScreen", viewName, SCREEN_FORWARD));
	}

	private void OnBtnPracticeClick()
	{
		viewManager.GotoScreen("PracPackScreen", GetEffectParam("PracPackScreen", viewName, SCREEN_FORWARD));
	}

	private void OnBtnSettingClick()
	{
		viewManager.PopupDialogByDef("SettingDialog", null);
	}

	private void OnBtnShopClick()
	{
		viewManager.PopupDialogByDef("ShopDialog", null);
	}

	private void OnBtnLeaderBoardClick()
	{
		FBHelper.ShowLeaderBoard();
	}
}
