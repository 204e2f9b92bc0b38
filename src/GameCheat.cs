/*
 * A developer command handler. Each code goes first to AY_Backdoor; if that does not handle it,
 * the code is lowercased and checked against a "gotolevel" or "resetpack" prefix, then against
 * exact commands. Those commands change the hint count, switch IAP test mode, set test flags on
 * the player, or open diagnostic dialogs. GotoLevel parses the level number and raises the top
 * practice level. The player and levelMgr properties read GameApp on each access, so they always
 * use the current instances.
 */
using System;
using RalbeVex.Public;

public class GameCheat
{
    private static Player player
    {
        get { return GameApp.player; }
    }

    private static LevelMgr levelMgr
    {
        get { return GameApp.levelMgr; }
    }

    public static void ExecuteCheatCode(string code, bool showAlert = true)
    {
        // This runs before lowercasing, so AY_Backdoor sees the code exactly as typed.
        if (AY_Backdoor.DealCommand(code))
        {
            return;
        }

        // Makes matching case-insensitive; success alerts show the lowercased code.
        code = code.ToLower();
        bool success = false;

        if (code.StartsWith("gotolevel"))
        {
            // Returns whether or not GotoLevel succeeded; the alert appears only on success with
            // showAlert set.
            if (GotoLevel(code) && showAlert)
            {
                AY_Utils.OpenAlertDialog("Backdoor", code + " success.", "OK");
            }
            return;
        }

        // This branch does not return. It falls through to the switch, which matches no case, so
        // success stays false and only the alert below can appear; that alert ignores showAlert.
        // For example, "resetpack3" gives packIdx 3, and a suffix that is not a number gives 0.
        if (code.StartsWith("resetpack"))
        {
            string packStr = code.Replace("resetpack", string.Empty);
            int packIdx;
            int.TryParse(packStr, out packIdx);
            if (player.ResetPackRecord(packIdx))
            {
                AY_Utils.OpenAlertDialog("Backdoor", code + " success.", "OK");
            }
        }

        switch (code)
        {
            case "rich":
                // Asks the backdoor again with the exact word "rich". The 999 hints are added here
                // only when the backdoor does not handle it.
                if (!AY_Backdoor.DealCommand("rich"))
                {
                    BuyHelper.IncreaseHint(999, IncOp.Cheat, "999_0", 0.017f);
                    success = true;
                }
                break;

            case "poor":
                // Consumes the full current count, which leaves zero hints.
                AY_ItemMgr.ConsumeItem("hint", AY_ItemMgr.GetItemCount("hint"));
                success = true;
                break;

            case "buyfree":
                AY_IAPMgr.isTestMode = true;
                success = true;
                break;

            case "buyfreeclose":
                AY_IAPMgr.isTestMode = false;
                success = true;
                break;

            case "unlockall":
                // Setting the top level to the level count unlocks every practice level.
                player.SetTopPracLevel(GameApp.levelMgr.pracLevelCount);
                success = true;
                break;

            case "showcmpl":
                player._win_all_panel_test = true;
                success = true;
                break;

            case "showpack":
                player._win_main_panel_test = true;
                success = true;
                break;

            case "showrate":
                player._win_main_panel_test = true;
                player._rate_test = true;
                success = true;
                break;

            case "showqu":
                player._win_main_panel_test = true;
                player._qu_test = true;
                success = true;
                break;

            case "noninvitable":
                player._non_invitable_friends_test = true;
                success = true;
                break;

            case "resumeinvitable":
                player._non_invitable_friends_test = false;
                success = true;
                break;
            case "showdpbegin":
                success = true;
                // This command shows its own dialog, so the generic success alert is turned off.
                showAlert = false;
                AY_Utils.OpenAlertDialog("dp_begin:", levelMgr.GetDpBeginString(), "OK");
                break;
            case "onekey":
                player._one_key_test = true;
                success = true;
                break;
            case "resettoday":
                player.ResetDailyRecord(player.selectedDate);
                success = true;
                break;
            case "resettutor":
                player.SetMeData("prac_proc_recorder", "tutor_top_level", 1);
                success = true;
                break;
            case "showachv":
                TextDialog.Show("Achievement", player.GetAchvString());
                showAlert = false;
                success = true;
                break;
            case "showproc":
                AY_Utils.OpenAlertDialog("Process", player.GetProcessStateString(), "OK");
                showAlert = false;
                success = true;
                break;
            case "videosuccess":
                player._video_test = true;
                success = true;
                break;
        }

        // One shared success alert for the switch commands that leave showAlert true.
        if (success && showAlert)
        {
            AY_Utils.OpenAlertDialog("Backdoor", code + " success.", "OK");
        }
    }

    /// <summary>
    /// Code format: gotolevel123
    /// </summary>
    static bool GotoLevel(string code)
    {
        // Nine characters is the bare "gotolevel" prefix with no number after it.
        if (code.Length <= 9)
        {
            return false;
        }

        if (code.Substring(0, 9) != "gotolevel")
        {
            return false;
        }

        int num;
        if (!int.TryParse(code.Substring(9), out num))
        {
            return false;
        }

        // Only raises progress. If topPracLevel is 50, "gotolevel30" fails, while "gotolevel50" is
        // accepted.
        if (num < player.topPracLevel)
        {
            return false;
        }

        // Clamps past the last level. With 200 levels, "gotolevel999" sets the top level to 201.
        if (num > levelMgr.pracLevelCount)
        {
            num = levelMgr.pracLevelCount + 1;
        }

        player.SetTopPracLevel(num);
        return true;
    }
}
