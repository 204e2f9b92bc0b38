/*
 * Application entry component that holds the shared level manager and player as statics and stores
 * itself in Instance. Awake disables multi-touch and schedules the frame rate cap. It then
 * registers the game parameters resource and initializes the level manager, RalbeVex, purchases,
 * localization, ads and time, in that order. Start loads player data and picks the first screen
 * from the player's progress before initializing the view manager and notifications. It also
 * handles the ad banner button and level-restore redeem actions.
 */
using UnityEngine;
using System.Collections;
using System;
using RalbeVex.Public;
using SimpleJSON;
using SYVORIX.UIFrame;

public class GameApp : AY_BaseGameApp
{
    /// <summary>
    /// Static, so the level manager and the player are reachable through the class from anywhere,
    /// even before any GameApp instance has woken.
    /// </summary>
    public static LevelMgr levelMgr = new LevelMgr();
    public static Player player = new Player();
    public static GameApp Instance;
    public DateTime AppStartTime;

    public static bool NewVersionFirstRun
    {
        get
        {
            return AY_RalbeVex.IsJustUpdated();
        }
    }

    protected override void OnVersionUpdate()
    {
        // 版本更新的時候，timestamp 會被覆蓋，所以當作新玩家
        player.InitNewVersion();
    }

    private bool appAwakened = false;
    public int TargetFPS = 60;
    private void Awake()
    {
        base.Awake();
        // Instance stays null until this Awake has run.
        GameApp.Instance = this;
        Input.multiTouchEnabled = false;

        // The frame rate cap is applied by this coroutine 5 seconds after Awake, not immediately.
        StartCoroutine(SetTargetFrameRate());

        AppStartTime = DateTime.Now;

        AY_Data.AddResourceCategory("gameparams", "Data/gameparams");

        levelMgr.Init();
        AY_RalbeVex.Init();

        BuyHelper.Init();

        AY_Localization.InitLanguage();

        ADHelper.Init();

        TimeManager.instance.Init();

        appAwakened = true;
    }

    private IEnumerator SetTargetFrameRate()
    {
        yield return new WaitForSeconds(5f);
        Application.targetFrameRate = TargetFPS;
    }

    protected override void OnADBannerButtonClick()
    {
        // Ignores the banner click while any dialog is open, judged by a non-empty current dialog
        // name.
        if (!string.IsNullOrEmpty(AY_ViewManager.main.GetCurrDialogName()))
        {
            return;
        }

        AY_AudioMgr.PlaySound("OnButtonClick");
        AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);
    }

    void Start()
    {
        InitGameForMobile();
    }

    private void InitGameForMobile()
    {
        AY_Facebook.Init(null);

        player.InitData();

        AY_ViewManager viewMgr = AY_ViewManager.main;

        // Chooses the first screen in three cases. A top tutorial level of 1 or less starts the
        // tutorial in PlayScreen. Otherwise, while topPracLevel is at most pracLevelCount, pack 1
        // resumes at that practice level in PlayScreen. Otherwise PackScreen opens.
        if (player.topTutorLevel <= 1)
        {
            player.SetCurrModule(GameModule.Tutorial);
            viewMgr.defaultViewName = "PlayScreen";
        }
        else if (player.topPracLevel <= levelMgr.pracLevelCount)
        {
            player.SetCurrModule(GameModule.Practice);
            player.SelectPracPack(1);
            player.SelectPracSubLevel(player.topPracLevel);
            viewMgr.defaultViewName = "PlayScreen";
        }
        else
        {
            viewMgr.defaultViewName = "PackScreen";
        }

        AY_ViewManager.main.Init();

        NotificationMgr.Init();

    }


    /// <summary>
    /// Handles redeem JSON whose action is restore_level and which has a value. For example, a
    /// value of "12" has any surrounding quote characters trimmed and runs the cheat code
    /// gotolevel12.
    /// </summary>
    protected override bool DealRedeemAction(JSONNode actionJson)
    {
        bool processed = false;
        if (actionJson != null)
        {

            if (actionJson["action"] != null)
            {
                string redeemAction = actionJson["action"].Value;

                if (redeemAction == "restore_level")
                {
                    if (actionJson["value"] != null)
                    {
                        string levelString = actionJson["value"].Value.Trim(new char[] { '"' });
                        GameCheat.ExecuteCheatCode("gotolevel" + levelString, false);
                        processed = true;
                    }
                }
            }
        }

        // Falls back to the base handler whenever nothing was processed: null JSON, a missing
        // action or value, or any other action name.
        if (!processed)
        {
            return base.DealRedeemAction(actionJson);
        }
        else
        {
            return processed;
        }
    }

}
