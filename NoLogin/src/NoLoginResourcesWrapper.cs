namespace NoLogin
{
    /// <summary>
    /// Strings of the login pages (resource NoLoginPage.Strings.Strings, read through StringGetter).
    /// A missing key gives an empty string.
    /// </summary>
    public static class NoLoginResourcesWrapper
    {
        public static string GetString(string key)
        {
            return StringGetter.GetString(key) ?? string.Empty;
        }
    }
}
