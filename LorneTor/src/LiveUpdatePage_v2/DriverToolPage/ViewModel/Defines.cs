namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel
{
    /// <summary>
    /// The answer of the BIOS download confirmation dialog.
    /// </summary>
    public enum Download_FLOW_CONTROL
    {
        CANCEL_DOWNLOAD,
        CONTINUE_DOWNLOAD
    }

    /// <summary>
    /// Filter state of a driver row for the "show latest only" check box; UnCheck means the box
    /// is off.
    /// </summary>
    public enum LastDriverShowStatusEnum
    {
        UnCheck,
        CanShow,
        NotShow
    }

    /// <summary>
    /// Filter state of a driver row for the search keyword.
    /// </summary>
    public enum ContainKeywordStatusEnum
    {
        CanShow,
        NotShow
    }

    /// <summary>
    /// Filter state of a driver category for the category combo box.
    /// </summary>
    public enum CategoryShowStatusEnum
    {
        CanShow,
        NotShow
    }
}
