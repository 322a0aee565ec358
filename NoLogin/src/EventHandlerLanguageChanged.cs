namespace NoLogin
{
    /// <summary>
    /// Raised by the plugin when the host changes the language (codes may be "A,B").
    /// </summary>
    public delegate void EventHandlerLanguageChanged(string fromLanguageCode, string toLanguageCode);
}
