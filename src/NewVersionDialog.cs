public class NewVersionDialog : SYVORIX.UIFrame.AY_DialogView
{
    [UnityEngine.SerializeField]
    private GoItem m_GoItem;

    // Methods
    private void OnBtnGoClick()
    {
        base.viewManager.CloseCurrDialogByDef();
        // Only CreatePuzzle navigates; None and DailyPuzzle just close the dialog.
        if (this.m_GoItem == GoItem.CreatePuzzle)
        {
            base.viewManager.GotoScreenForward("CreatePuzzleScreen", null);
        }
        return;
    }

    // Nested Types
    public enum GoItem
    {
        None = 0,
        CreatePuzzle = 1,
        DailyPuzzle = 2
    }
}
