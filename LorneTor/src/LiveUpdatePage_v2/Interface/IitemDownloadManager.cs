using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;

namespace LorneTor.LiveUpdatePage_v2.Interface
{
    /// <summary>
    /// What a driver row needs from the download manager: the drivers being downloaded and the
    /// download history (DriverDownloadManager).
    /// </summary>
    public interface IitemDownloadManager
    {
        void addDownloadingDriver(DriverInfo driverInfo);

        DriverInfo getDownloadingDriver(string driverName, string version, string description);

        void removeDownloadingDriver(DriverInfo driverInfo);

        void UpdateDriverLogAsync(DriverDownloadLog info);
    }
}
