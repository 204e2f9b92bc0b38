/*
 * Builds the group list of the selected pack and date. Each group becomes a grid item whose args
 * carry its grade, the pack id and completion flags, plus the level info for groups other than the
 * bonus group. A click stores the grade as the selected group and moves to PlayScreen, and back
 * returns to PackScreen. The static CountGroups gives the progress shown on PackScreen.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using RalbeVex.Public.UnityCS;
using SYVORIX.UIFrame;

/// <summary>
/// The groups of the selected pack for the selected date; the bonus group opens after a rewarded video.
/// </summary>
public class GroupScreen : AY_ScreenView
{
	[SerializeField]private AY_GridView m_GridView;
	[SerializeField]private Text m_TitleText;

	private Player player{ get { return GameApp.player; } }
	private LevelMgr levelMgr{ get { return GameApp.levelMgr; } }

	/// <summary>A pack's groups of a date, the bonus group left out, and how many of them are won.</summary>
	public static void CountGroups(PackInfo pack, DateTime date, out int done, out int all)
	{
		ProcState state = GameApp.player.ReadProcessState(date, pack.id);
		all = 0;
		foreach (LevelGroupInfo g in pack.groups)
			if (g.grade != LevelMgr.BONUS_GROUP_ID) all++;
		// Progress is all or nothing: with three regular groups, NoFinished gives 0/3 and Finished
		// gives 3/3.
		done = state >= ProcState.Finished ? all : 0;
	}

	public override void OnInit()
	{
		base.OnInit();
		m_GridView.Init();
	}

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		PackInfo pack = levelMgr.GetPack(player.selectedPack);
		DateTime date = player.selectedDate;
		ProcState state = player.ReadProcessState(date, pack.id);
		bool watched = player.IsBonusVideoWatched(date, pack.id);
		m_TitleText.text = pack.caption;
		foreach (LevelGroupInfo g in pack.groups)
		{
			bool bonus = g.grade == LevelMgr.BONUS_GROUP_ID;
			// Regular groups count as completed from Finished on, but the bonus group only at
			// BonusFinished.
			bool completed = bonus ? state == ProcState.BonusFinished : state >= ProcState.Finished;
			Hashtable itemArgs = new Hashtable();
			itemArgs["grade"] = g.grade;
			itemArgs["id"] = pack.id;
			itemArgs["levelCompleted"] = completed;
			itemArgs["bonusCompleted"] = bonus && completed;
			itemArgs["bonusVideoWatched"] = watched;
			if (!bonus)
				itemArgs["level"] = levelMgr.GetLevelInfo(pack.id, g.grade, date);
			// The states go NoPlay, NoFinished, Finished, BonusFinished: the bonus comes after the day's groups.
			bool open = !bonus || (watched && state >= ProcState.Finished);
			// Completed wins; otherwise a regular group says Play, an open bonus says BonusOpen,
			// and a locked one BonusAfterDaily.
			string desc = AY_Localization.GetViewText(viewName, completed ? "Completed" : !bonus ? "Play" : open ? "BonusOpen" : "BonusAfterDaily");
			m_GridView.AddItem(g.caption, desc, null, open, itemArgs);
		}
		// Added on every load and removed in OnUnload, so one click never runs the handler twice.
		m_GridView.onItemPointerClick.AddListener(OnGridItemClick);
	}

	public override void OnUnload()
	{
		base.OnUnload();
		m_GridView.onItemPointerClick.RemoveListener(OnGridItemClick);
	}

	private void OnGridItemClick(AY_GridView.GridItem item)
	{
		AY_AudioMgr.PlaySound("OnButtonClick");
		// Reads back the grade stored in the item's args at load.
		player.selectedGroup = (int)((Hashtable)item.args)["grade"];
		viewManager.GotoScreen("PlayScreen", GetEffectParam("PlayScreen", viewName, SCREEN_FORWARD), null);
	}

	private void OnAndroidBackClick()
	{
		OnBtnBackClick();
	}

	private void OnBtnBackClick()
	{
		viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_BACK), null);
	}
}
