namespace NoLogin
{
    /// <summary>
    /// Raised by the plugin when the host changes the theme; the open page or dialog re-themes.
    /// </summary>
    public delegate void EventHandlerThemeChanged(int style, int theme);
}
