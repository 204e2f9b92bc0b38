/*
 * Its only added setup stretches its RectTransform over its parent during init.
 */
using UnityEngine;
using SYVORIX.UIFrame;

public class DailyFailedDialog : AY_DialogView
{
    public override void OnInit()
    {
        base.OnInit();
        AY_ViewUtil.TransformFullParent(rectTransform);
    }
}
