/*
 * The try-again button closes this dialog with no effect, then calls FBHelper to retry.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class FBFailedDialog : AY_DialogView
{
    private void OnBtnFBTryAgainClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        FBHelper.TryAgain();
    }
}
