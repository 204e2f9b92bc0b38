/*
 * Schedules the localized daily-puzzle notification under the fixed id 99, each time with a
 * message picked at random from the language's "Others" data. Init reads the notify time from the
 * "appparams" data, with a default of "22:00" from ParamsUtils, and stores the hour and minute in
 * static fields. ModifyDailyNotificationOnPlayBtnClicked reuses those fields. If Init has not run
 * first, it uses 18:00. The two methods re-register the same id and differ only in the 0 or 1 they
 * pass after it.
 */
using System;
using RalbeVex.Public;
using SimpleJSON;
using UnityEngine;
using Random = UnityEngine.Random;

public static class NotificationMgr
{
    private const int dailyPuzzleNotificationId = 99;

    private static int notifyMinute;

    private static int notifyHour = 18;

    public static void Init()
    {
        ModifyDailyNotificationOnRun();
    }

    public static JSONArray GetNotifacationMessages()
    {
        return AY_Data.GetJsonNode(AY_Localization.Language, "Others") ["NotifacationMessages"].AsArray;
    }

    private static void ModifyDailyNotificationOnRun()
    {
        // The value is split on ':', so "22:00" sets the hour to 22 and the minute to 0.
        string timeStr = AY_Data.GetString("appparams", ParamsUtils.DP_NT_T, ParamsUtils.GetDefault<string>(ParamsUtils.DP_NT_T));
        var strs = timeStr.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
        // TryParse writes 0 when it fails, so a bad hour becomes 0 rather than keeping the default
        // of 18.
        int.TryParse(strs[0], out notifyHour);
        int.TryParse(strs[1], out notifyMinute);

        string title = AY_Localization.GetViewText("Others", "NotifacationAndroidTitle");
        string ticker = AY_Localization.GetViewText("Others", "NotifacationAndroidTicker");

        var messages = GetNotifacationMessages();

        // The int overload of Random.Range excludes the maximum, so any valid index can be picked.
        string text = (string) messages[Random.Range(0, messages.Count)];
        bool bPersist = true;

        AY_Notification.AddNotification(title, text, ticker, text, dailyPuzzleNotificationId,
            0, notifyHour, notifyMinute, bPersist);
    }

    public static void ModifyDailyNotificationOnPlayBtnClicked()
    {
        string title = AY_Localization.GetViewText("Others", "NotifacationAndroidTitle");
        string ticker = AY_Localization.GetViewText("Others", "NotifacationAndroidTicker");

        var messages = GetNotifacationMessages();

        string text = (string) messages[Random.Range(0, messages.Count)];

        bool bPersist = true;

        AY_Notification.AddNotification(title, text, ticker, text, dailyPuzzleNotificationId,
            1, notifyHour, notifyMinute, bPersist);
    }
}
