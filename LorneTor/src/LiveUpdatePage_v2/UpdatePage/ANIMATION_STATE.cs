namespace LorneTor.LiveUpdatePage_v2.UpdatePage
{
    /// <summary>
    /// State shown by one row of the update list (CanUpdateService.setAnimationState).
    /// </summary>
    public enum ANIMATION_STATE
    {
        CanUpdate,
        Waiting,
        NeedRestart,
        NeedRetry,
        CheckUpdate
    }
}
