namespace NoLogin
{
    /// <summary>
    /// Style passed with EventAppLoadingPageShow. The dark style (2) is the mask the host lays over
    /// its window while a modal dialog of the plugin is shown.
    /// </summary>
    public enum UI_STYLE
    {
        UI_STYLE_DARK = 2
    }
}
