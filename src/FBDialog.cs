/*
 * The connect button closes this dialog with no effect, then calls FBHelper to connect to
 * Facebook.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class FBDialog : AY_DialogView
{
    private void OnBtnConnectFBClick()
    {
        viewManager.CloseCurrDialog(AY_EffectType.None);
        FBHelper.ConnectFBAndDoStackedOperation();
    }
}
