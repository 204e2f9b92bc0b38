/*
 * Opened with a purchase id. Try Again closes the dialog on the next frame and retries that id
 * with input blocked and the loading overlay shown. A normal close cancels the purchase unless the
 * close was cancelled.
 */
using UnityEngine;
using UnityEngine.UI;
using RalbeVex.Public;
using SYVORIX.UIFrame;

public class ShopFailedDialog : AY_DialogView
{
    private int id;

    public override void OnLoad(object args)
    {
        base.OnLoad(args);
        // args must be a boxed int; any other value makes this cast throw.
        id = (int)args;
    }

    private void OnBtnTryAgainClick()
    {
        GameUtils.WaitForFramesDo(1, () =>
        {
            viewManager.CloseCurrDialog(AY_EffectType.None);
        }
        );

        AY_ViewManager.main.SetDisable();
        AY_ViewManager.SetLoadingHud(true);
        GameUtils.WaitForFramesDo(1, () =>
        {
            BuyHelper.TryBuyAgain(id);
        }
        );
    }

    protected override void NormalClose()
    {
        if (_closing) return;
        _closing = true;

        onBeginClose.Invoke(closeDetail);
        
        // When _closeCancelled is set, the dialog stays open and the purchase is not cancelled.
        if(!_closeCancelled)
        {
            BuyHelper.CancelBuy(id);
            viewManager.CloseDialog(viewName, GetEffectParam(null, null, DIALOG_CLOSE));
        }
    }
}
