namespace LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel
{
    /// <summary>
    /// The answer of a confirmation dialog shown before an update goes on.
    /// </summary>
    public enum UPDATE_FLOW_CONTROL
    {
        CANCEL_UPDATE,
        CONTINUE_UPDATE
    }
}
