namespace AppDeals
{
    /// <summary>
    /// Theme numbers the host passes to UIThemeChangeCallback (0 light, 1 dark).
    /// </summary>
    public enum UI_THEME
    {
        LIGHT = 0,
        DARK = 1
    }

    /// <summary>
    /// Styles of EventAppLoadingPageShow: 2 shows the host's mask while a modal dialog is open,
    /// 0 removes it.
    /// </summary>
    public enum LOADINGTYPE
    {
        CANCEL_LOADING = 0,
        PASSWIINDOW_LOADING = 2
    }

    /// <summary>
    /// Width class a control last laid itself out for; None until the first size change.
    /// </summary>
    public enum VisualStates
    {
        None = -1,
        NarrowStates,
        MiddleStates,
        WideStates
    }
}
