using SYVORIX.UIFrame;

/// <summary>
/// Asks before signing out.
/// </summary>
public class LogoutDialog : AY_DialogView
{
	private void OnBtnOKClick()
	{
		FBHelper.DisConnectFB();
		NormalClose();
	}
}
