/*
 * Reads the version from the running app package's identity and formats its four parts as a dotted
 * string, for example 1.2.3.4.
 */
using System;
using Windows.ApplicationModel;
namespace CydaVia.Api.HardwareInfo
{
    public class SystemInfoUtil
    {
        public static string GetAppVersion()
        {
            PackageVersion ver = GetPackageVersion();
            return string.Format("{0}.{1}.{2}.{3}", ver.Major, ver.Minor, ver.Build, ver.Revision);
        }

        public static PackageVersion GetPackageVersion()
        {
            return Package.Current.Id.Version; ;
        }
    }
}
