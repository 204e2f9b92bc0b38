/*
 * Builds one list entry per practice pack on load, labelled either as locked or with progress
 * against the pack's level count. A click on an unlocked entry sets the practice module, selects
 * the pack and moves on to the level list. When the pack's grid area is larger than the previous
 * pack's, a size notice dialog opens first and the pack opens once it closes.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

/// <summary>
/// The practice packs with the player's progress in each; an open pack leads to its level list.
/// </summary>
public class PracPackScreen : AY_ScreenView
{
	[SerializeField]private Transform m_PackList;
	[SerializeField]private GameObject m_PackItemPrefab;

	private LevelMgr levelMgr{ get { return GameApp.levelMgr; } }

	public override void OnLoad(object args)
	{
		base.OnLoad(args);
		// Pack ids run from 1 to pracPacks.Length inclusive, so they are one-based.
		for (int i = 1; i <= levelMgr.pracPacks.Length; i++)
		{
			PracPackInfo pack = levelMgr.GetPracPack(i);
			int process = levelMgr.GetPracPackProcess(i, GameApp.player.topPracLevel);
			// -1 marks a locked pack; -2 passes the level count as the progress number, and any
			// other value passes itself.
			string info = process == -1 ? AY_Localization.GetViewText(viewName, "Locked")
				: string.Format(AY_Localization.GetViewText(viewName, "Progress"), process == -2 ? pack.levelCount : process, pack.levelCount);
			// The lambda needs its own copy, because capturing the loop variable i would give
			// every entry the value i has after the loop.
			int id = i;
			PackScreen.AddEntry(m_PackItemPrefab, m_PackList, pack.title, pack.desc, info, b => OnPackClick(id, process)).name = "PracPack" + i;
		}
	}

	private void OnPackClick(int packId, int process)
	{
		if (process == -1) return;
		AY_AudioMgr.PlaySound("OnButtonClick");
		Vector2 size = levelMgr.GetPracPack(packId).size;
		PracPackInfo before = levelMgr.GetPracPack(packId - 1);
		// Example: a 5x5 pack after a 4x4 one (25 > 16) shows the dialog; pack 1 skips the check
		// when GetPracPack(0) gives null.
		if (before != null && size.x * size.y > before.size.x * before.size.y)
		{
			viewManager.PopupDialogByDef("SizeMentionDialog", null);
			viewManager.GetDialog("SizeMentionDialog").onClose.AddListener(detail => OpenPack(packId));
			return;
		}
		OpenPack(packId);
	}

	private void OpenPack(int packId)
	{
		GameApp.player.SetCurrModule(GameModule.Practice);
		GameApp.player.SelectPracPack(packId);
		viewManager.GotoScreen("PracLevelScreen", GetEffectParam("PracLevelScreen", viewName, SCREEN_FORWARD), null);
	}

	private void OnAndroidBackClick()
	{
		OnBtnBackClick();
	}

	/// <summary>
	/// AY_View.Setup binds this handler by name to a button called BtnBack.
	/// </summary>
	private void OnBtnBackClick()
	{
		viewManager.GotoScreen("PackScreen", GetEffectParam("PackScreen", viewName, SCREEN_BACK), null);
	}
}
