/*
 * Checks whether the player's selected date has a daily level, in any pack or in one given pack,
 * and when none exists pops up the level-out-of-range dialog, optionally going back to the pack
 * screen once it closes.
 */
using System.Collections;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.Events;

public class DailyViewHelper {

	static UnityAction<int> gs;

	private static void PopupLevelOutDlg(bool backHoumOnClose = true)
	{
        AY_ViewManager.main.PopupDialogByDef("LevelOutOfRangeDialog", null);
        if (backHoumOnClose)
		{
            // On close this goes to PackScreen with a name of screenBack, skipped when PackScreen
            // is already current so it is not entered twice.
            AY_ViewManager.main.GetDialog("LevelOutOfRangeDialog").onClose.AddListener(detail =>
            {
                var paras = new Hashtable();
				paras["name"] = "screenBack";
				if (AY_ViewManager.main.GetCurrScreen().name != "PackScreen")
				{
					AY_ViewManager.main.GotoScreen("PackScreen", paras);
				}
            });
        }
	}
	/// <summary>
	/// Returns true when no pack has a level on the selected date, and in that case the dialog has
	/// already been shown.
	/// </summary>
	public static bool DetectLevelOut(bool backHome = true)
	{
        bool result = false;
        var levelMgr = GameApp.levelMgr;
        var player = GameApp.player;
        if (!levelMgr.HasDailyLevel(player.selectedDate))
		{
            result = true;
            PopupLevelOutDlg(backHome);
        }
        return result;
	}

    public static bool DetectLevelOut(int packId, bool backHome = true)
    {
        bool result = false;
        var levelMgr = GameApp.levelMgr;
        var player = GameApp.player;
        if (!levelMgr.HasDailyLevel(packId, player.selectedDate))
        {
            result = true;
            PopupLevelOutDlg(backHome);
        }
        return result;
    }
}
