/// <summary>
/// Shows a dialog with Facebook and Twitter share buttons, each paired with a mask object that
/// covers it while it is off. On load both buttons are first switched off. Each one is then
/// switched back on only if the player's "app_recorder" data has no share flag set for that
/// service, so a service already shared stays masked. The shop button closes this dialog with no
/// transition effect and then opens the shop dialog.
/// </summary>
public class MoreHintDialog : SYVORIX.UIFrame.AY_DialogView
{
    public UnityEngine.GameObject FBShareMask;
    public UnityEngine.GameObject FBSharebtn;
    public UnityEngine.GameObject TwitterShareMask;
    public UnityEngine.GameObject TwitterSharebtn;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Share_FB_Gift;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Share_TW_Gift;
    [UnityEngine.SerializeField]
    private UnityEngine.UI.Text m_Info;

    private static float setBtnDelay = 1f;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // Both start off so that the masks show until the stored flags have been read just below.
        this.SetTWShareBtnEnable(false);
        this.SetFBShareBtnEnable(false);
        this.UpdateFBShareBtn();
        this.UpdateTWShareBtn();
        this.UpdateView();
    }

    private void OnBtnShopClick()
    {
        SYVORIX.UIFrame.AY_ViewManager.main.CloseCurrDialog(SYVORIX.UIFrame.AY_EffectType.None);
        SYVORIX.UIFrame.AY_ViewManager.main.PopupDialogByDef("ShopDialog", null);
    }

    /// <summary>
    /// Mask and button are always set as an opposite pair: enabled shows the button and hides the
    /// mask, and disabled does the reverse.
    /// </summary>
    private void SetTWShareBtnEnable(bool enabled)
    {
        this.TwitterShareMask.SetActive(!enabled);
        this.TwitterSharebtn.SetActive(enabled);
    }

    private void SetFBShareBtnEnable(bool enabled)
    {
        this.FBShareMask.SetActive(!enabled);
        this.FBSharebtn.SetActive(enabled);
    }

    private void UpdateTWShareBtn()
    {
        // A missing "share_app_tw" entry reads as false, so a player with no record sees the
        // button enabled.
        bool isShared = GameApp.player.GetMeData<bool>("app_recorder", "share_app_tw", false);
        this.SetTWShareBtnEnable(!isShared);
    }

    private void UpdateFBShareBtn()
    {
        // Same rule for "share_app_fb": a set flag masks the button.
        bool isShared = GameApp.player.GetMeData<bool>("app_recorder", "share_app_fb", false);
        this.SetFBShareBtnEnable(!isShared);
    }

    private void UpdateView()
    {
    }
}
