/// <summary>
/// Announcement dialog whose Go button closes it and may move forward to another screen, depending
/// on a serialized target.
/// </summary>
public class NewVersionDialog : SYVORIX.UIFrame.AY_DialogView
{
    [UnityEngine.SerializeField]
    private GoItem m_GoItem;

    private void OnBtnGoClick()
    {
        base.viewManager.CloseCurrDialogByDef();
        // Only CreatePuzzle navigates; None and DailyPuzzle just close the dialog.
        if (this.m_GoItem == GoItem.CreatePuzzle)
        {
            base.viewManager.GotoScreenForward("CreatePuzzleScreen", null);
        }
    }

    public enum GoItem
    {
        None = 0,
        CreatePuzzle = 1,
        DailyPuzzle = 2
    }
}
