namespace GiftBox.Common.DriverDownloadList
{
    /// <summary>
    /// OS Type, reffer to Driver OS enum in ATKC
    /// </summary>
    public enum OSType
    {
        Win8_1_64 = 41,
        Win10_0_32 = 44,
        Win10_0_64 = 45
    }
}
