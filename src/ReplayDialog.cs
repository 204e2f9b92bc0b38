/*
 * OK closes with closeDetail set to 1; Later closes without setting it.
 */
using SYVORIX.UIFrame;

public class ReplayDialog : AY_DialogView
{
	private void OnBtnOKClick()
	{
		closeDetail = 1;
		NormalClose();
	}
	
	private void OnBtnLaterClick()
	{
		NormalClose();
	}
}
