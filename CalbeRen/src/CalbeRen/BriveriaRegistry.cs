/*
 * Defines uint-backed enums of numeric codes for product lines, prompt states, reporting states
 * and install outcomes.
 */
namespace CalbeRen
{
    /// <summary>
    /// Values are explicit and non-contiguous, so casting an unlisted number yields an unnamed
    /// value, not Unknown.
    /// </summary>
    enum BriveriaProductLine : uint
    {
        Unknown = 0,
        NoteBook = 1000,
        MB = 4000,
        ROG_NoteBook = 8000,
        ROG_DT = 8500,
        Commerical_AIO = 9000,
        Commerical_NoteBook = 9500,
        Commerical_DT = 9600
    }

    enum ZenleRenRegistryValue : uint
    {
        Default = 0,
        Close = 1,
        TryItNow = 2, 
        NextTime = 3, 
        InstalledAndSentBI = 4, 
        AntimaliwareExist = 5, 
        ProductLineNotNB = 6,
        NeverShowAgain = 7,
        Disable = 100
    }

    enum ZenleRenBIRegistryValue : uint
    {
        Default = 0,
        HasNotSent = 1,
        HasSent = 2,
    }

    enum InstalledFailReason : uint
    {
        Unknown = 0,
        Success = 1,
        InvalidSignature = 2,
        CreateTempFolderFail = 3,
        UnzipFail = 4,
        InstallFail = 5
    }
}
