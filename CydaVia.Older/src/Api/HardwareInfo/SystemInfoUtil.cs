/*
 * Reports the running app package's version, writing all four parts of Package.Current's version
 * as dotted text, for example 1.4.12.0.
 */
using Windows.ApplicationModel;

namespace CydaVia.Api.HardwareInfo
{
    public class SystemInfoUtil
    {
        public static string GetAppVersion()
        {
            PackageVersion version = GetPackageVersion();
            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
        }
        public static PackageVersion GetPackageVersion()
        {
            Package package = Package.Current;
            return package.Id.Version;
        }
    }
}
