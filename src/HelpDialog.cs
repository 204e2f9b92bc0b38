/*
 * Help dialog with buttons that open support in a web view, open the stuck dialog, or open a
 * how-to-play dialog. The last two also log a tracking event.
 */
using UnityEngine;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class HelpDialog : AY_DialogView
{
    void OnBtnSendEmailConfigClick()
    {
        AY_WebView.ShowSupport();
    }

    void OnBtnStackClick()
    {
        AY_GTA.TrackeventTutorialView("iamstuck", "btn_stuckHelp");
        AY_ViewManager.main.PopupDialogByDef("StuckDialog");
    }

    void OnBtnHTPHelpClick()
    {
        Player player = GameApp.player;
        AY_GTA.TrackeventTutorialView("howtoplay", "btn_HTPHelp");
        // In the daily module with a selected pack, the dialog name ends in the pack number, e.g.
        // HowToPlayDialog2 for pack 2. Otherwise HowToPlayDialog1 opens.
        if (player.currModule == GameModule.Daily && player.selectedPack > -1) {

            AY_ViewManager.main.PopupDialogByDef("HowToPlayDialog" + player.selectedPack);
        }
        else {
            AY_ViewManager.main.PopupDialogByDef("HowToPlayDialog" + 1);
        }
    }
}
