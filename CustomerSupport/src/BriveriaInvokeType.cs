namespace CustomerSupport
{
    /// <summary>
    /// Style sent with EventAppLoadingPageShow: the host shows its mask (2) while a modal dialog is up
    /// and hides it (0) afterwards.
    /// </summary>
    public enum BriveriaInvokeType
    {
        None = 0,
        Loading = 2
    }
}
