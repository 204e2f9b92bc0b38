/// <summary>
/// Asks the player to allow notifications and shows how many gift hints that earns. On OK it
/// records that the prompt was shown, registers local notifications and grants the hints. The hint
/// count is read from "appparams", with the ParamsUtils default as fallback.
/// </summary>
public class NotificationRequestDialog : SYVORIX.UIFrame.AY_DialogView
{
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_InfoText;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        int giftHint = RalbeVex.Public.AY_Data.GetInt("appparams", "nt_gift_hint", ParamsUtils.GetDefault<int>("nt_gift_hint"));
        // Counts above 1 use the plural text; 1 or less, including 0, use the singular text.
        if (giftHint > 1)
        {
            this.m_InfoText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "NotificationRequest_Plural", null), giftHint);
        }
        else
        {
            this.m_InfoText.text = string.Format(RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "NotificationRequest_Single", null), giftHint);
        }
    }

    private void OnBtnOKClick()
    {
        base.viewManager.CloseCurrDialogByDef();
        // The grant runs 0.6 seconds after the close and reads the count again at that moment. The
        // source tag is the count plus "_0", so a count of 3 gives "3_0".
        GameUtils.WaitForSecondsDo(0.6f, () =>
        {
            RalbeVex.Public.AY_Data.SetBool("app_recorder", "nt_confirm_popped", true, true);
            RalbeVex.Public.AY_Notification.RegisterLocal();
            int giftHint = RalbeVex.Public.AY_Data.GetInt("appparams", "nt_gift_hint", ParamsUtils.GetDefault<int>("nt_gift_hint"));
            BuyHelper.IncreaseHint(giftHint, IncOp.Notification, giftHint + "_0", 1f);
        }
        );
    }
}
