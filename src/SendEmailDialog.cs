/*
 * Closes itself with no effect, then hands off to RateHelper's email-with-rate handling.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class SendEmailDialog : AY_DialogView {

	private void OnBtnSendEmailWinClick()
	{
		viewManager.CloseCurrDialog( AY_EffectType.None );

		RateHelper.HandleEmailBtnClickedWithRate();
	}
}
