using SYVORIX.UIFrame;

/// <summary>
/// Tells the player the bonus group is open; OK or back returns to the groups.
/// </summary>
public class UnlockScreen : AY_ScreenView
{
	private void OnBtnOKClick()
	{
		viewManager.GotoScreen("GroupScreen", GetEffectParam("GroupScreen", viewName, SCREEN_BACK), null);
	}

	private void OnBtnBackClick()
	{
		OnBtnOKClick();
	}

	private void OnAndroidBackClick()
	{
		OnBtnOKClick();
	}
}
