using Windows.Foundation;

namespace LorneTor.Service
{
    /// <summary>
    /// Defines the VersionStatus to indicate the software or specification needs to update or not.
    /// </summary>
    public enum VersionStatus
    {
        /// <summary>
        /// Each member says which side must be updated; Consistency means neither.
        /// </summary>
        UpdateService,
        UpdateUI,
        Consistency,
        OtherIssue
    }

   

    /// <summary>
    /// Defines the ServiceStatus to indicate the hardware, software is okay.
    /// </summary>
    public enum ServiceStatus
    {
        /// <summary>
        /// Order goes from hardware to software to ready; IsAvailableAsync returns only the first
        /// three of these.
        /// </summary>
        HardwareNotAvailable,
        SoftwareNotAvailable,
        Available,      
        OtherServiceExist,
        NotSupport,
    }

    /// <summary>
    /// The interface of services
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// Determines the version is consistent or not.
        /// </summary>
        /// <returns></returns>
        IAsyncOperation<VersionStatus> GetVersionStatusAsync();

        /// <summary>
        /// Determines the hardware, software is okay or not.
        /// </summary>
        /// <returns></returns>
        IAsyncOperation<ServiceStatus> IsAvailableAsync();
    }
}
