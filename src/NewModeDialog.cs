/// <summary>
/// Shows an information dialog whose main text depends on the player's begin date; OK closes it
/// through the normal close path.
/// </summary>
public class NewModeDialog : SYVORIX.UIFrame.AY_DialogView
{
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_MainInfoTxt;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // When today is not the begin date, "MainInfoBeginDay" is used; on the begin date,
        // "MainInfo" is used.
        if (!GameApp.player.IsTodayBeginDate())
        {
            this.m_MainInfoTxt.text = RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "MainInfoBeginDay", null);
        }
        else
        {
            this.m_MainInfoTxt.text = RalbeVex.Public.AY_Localization.GetViewText(base.viewName, "MainInfo", null);
        }
    }

    private void OnBtnOKClick()
    {
        base.NormalClose();
    }
}
