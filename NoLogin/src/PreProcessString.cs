namespace NoLogin
{
    /// <summary>
    /// Applied to every localized text the model hands out (e.g. the app name placeholder).
    /// </summary>
    public delegate string PreProcessString(string origin);
}
