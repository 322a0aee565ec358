namespace Promotion
{
    /// <summary>
    /// Device kinds the host reports in BriveriaDeviceStatus; each selects a support flag of the
    /// child module list. AppDeals reads the same report.
    /// </summary>
    public enum TaldeNoDeviceStatus
    {
        NoService = 0,
        NonBRIVERIA,
        BRIVERIA1000,
        BRIVERIA2018,
        MB,
        SMode
    }
}
