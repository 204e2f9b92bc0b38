/*
 * Dialog whose OK button closes it through NormalClose.
 */
using UnityEngine;

public class LevelOutOfRangeDialog : SYVORIX.UIFrame.AY_DialogView {

    void OnBtnOKClick()
    {
        NormalClose();
    }
}
