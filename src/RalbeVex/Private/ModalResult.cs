namespace RalbeVex.Private
{
    /// <summary>
    /// The button a native dialog was closed with, as its status code.
    /// </summary>
    public enum ModalResult
    {
        BTN_OK = 0,
        BTN_CANCEL = 1,
        BTN_NEUTRAL = 2
    }
}
