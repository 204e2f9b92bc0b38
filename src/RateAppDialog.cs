/// <summary>
/// Rating prompt that logs a view event when opened; its button closes it and passes "btn_ToAppWin"
/// to RateHelper's rate handling.
/// </summary>
public class RateAppDialog : SYVORIX.UIFrame.AY_DialogView
{
    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        RalbeVex.Public.AY_GTA.TrackeventRateView();
    }

    private void OnBtnToAppWinClick()
    {
        SYVORIX.UIFrame.AY_ViewManager.main.CloseCurrDialogByDef();
        RateHelper.HandleRateBtnClicked("btn_ToAppWin");
    }
}
