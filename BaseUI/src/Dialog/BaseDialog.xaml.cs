namespace BaseUI.Dialog {
    /// <summary>
    /// Five dialog outcomes; None is zero, so it is the default.
    /// </summary>
    public enum ContentDialogResult {
        None,
        Primary,
        Secondary,
        Yes,
        No,
    }
}
