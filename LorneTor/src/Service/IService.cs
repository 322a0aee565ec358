using System.Threading.Tasks;

namespace LorneTor.Service
{
    /// <summary>
    /// Whether the service's version suits this plugin, and which side must be updated if not.
    /// </summary>
    public enum VersionStatus
    {
        UpdateService,
        UpdateUI,
        Consistency,
        OtherIssue,
        NoHwId
    }

    /// <summary>
    /// Whether the hardware and the service can be used.
    /// </summary>
    public enum ServiceStatus
    {
        HardwareNotAvailable,
        SoftwareNotAvailable,
        Available,
        OtherServiceExist,
        NotSupport,
        SoftwareNeedUpdate
    }

    /// <summary>
    /// The checks every service client offers (ALU_Service).
    /// </summary>
    public interface IService
    {
        Task<VersionStatus> GetVersionStatusAsync();

        Task<ServiceStatus> IsAvailableAsync();
    }
}
