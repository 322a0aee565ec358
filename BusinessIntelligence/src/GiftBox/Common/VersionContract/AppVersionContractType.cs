namespace GiftBox.Common.VersionContract
{
    /// <summary>
    /// Version Contract Type
    /// </summary>
    public enum AppVersionContractType
    {
        /// <summary>
        /// ATKC, ATKG
        /// </summary>
        None = 0x00,

        UwpCheckDesktop = 0x1,
        DesktopCheckUwp = 0x2
    }
}
