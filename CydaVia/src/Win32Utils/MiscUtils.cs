/*
 * Reads Windows globalization, package, settings, network and registry state through static
 * helpers. Region helpers compare codes against fixed lists, either the OS home region from
 * GetOSRegion or a BCP-47 tag such as the one held in CountryParams.RegionCode.Current. Settings
 * helpers wrap ApplicationData.Current.LocalSettings, and several of its keys act as once-only
 * flags that decide whether background tasks are registered through BackgroundTaskManager. Most
 * lookups catch exceptions, log them through FileLogger3 and fall back to a default value.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;
using Win32Utils;
using Windows.ApplicationModel;
using Windows.Management.Deployment;
using Windows.Storage;
using Windows.Networking.Connectivity;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Windows.System.UserProfile;
using Windows.Foundation.Metadata;
using Newtonsoft.Json.Linq;
using CydaVia;
using CydaVia.Api.MemberCenter;
using Windows.Storage.FileProperties;
using Windows.Storage.Streams;
using System.IO;
using CydaVia.Utils;
using Microsoft.Win32;

namespace Win32Utils
{
    public static class MiscUtils
    {
        /// <summary>
        /// Cache for GetLocalDataPath. It starts empty and is filled on the first call, so later
        /// calls skip the ApplicationData lookup.
        /// </summary>
        private static string LocalDataPath = string.Empty;

        /// <summary>
        /// Returns the first entry of the user's preferred language list, for example "en-US". If
        /// reading the list throws, for instance on an empty list, the default "en" is kept. The
        /// value is logged in both cases.
        /// </summary>
        public static string GetOSLanguageTag()
        {
            string OSTag = "en" ;
            try
            {
                OSTag = GlobalizationPreferences.Languages[0];
            }
            catch(Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetOSLanguageTag", 405);
            }

            FileLogger3.WriteApiLog("OS Tag: " + OSTag, "GetOSLanguageTag", 408);
            return OSTag;
        }

        /// <summary>
        /// Returns the user's home geographic region code, for example "DE". Any exception leaves
        /// the default "US". The result is logged whichever path was taken.
        /// </summary>
        public static string GetOSRegion()
        {
            string OSRegion = "US";
            try
            {
                OSRegion = GlobalizationPreferences.HomeGeographicRegion;
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetOSRegion", 422);
            }

            FileLogger3.WriteApiLog("OS Region: " + OSRegion, "GetOSRegion", 425);

            return OSRegion;
        }

        /// <summary>
        /// Case-sensitive exact match of a two-letter region code, such as the value from
        /// GetOSRegion, against the fixed list below. "de" or "DEU" return false, and a null input
        /// matches no case, so it also returns false.
        /// </summary>
        public static bool LocationIsEUForPP(string location)
        {
            bool isEU = false;

            switch (location)
            {
                case "AT":
                case "BE":
                case "BG":
                case "CH":
                case "CY":
                case "CZ":
                case "DE":
                case "DK":
                case "EE":
                case "ES":
                case "FI":
                case "FR":
                case "GB":
                case "GR":
                case "HR":
                case "HU":
                case "IE":
                case "IS":
                case "IT":
                case "LI":
                case "LT":
                case "LU":
                case "LV":
                case "MT":
                case "NL":
                case "NO":
                case "PL":
                case "PT":
                case "RO":
                case "SE":
                case "SI":
                case "SK":
                    isEU = true;
                    break;
            }

            return isEU;
        }

        /// <summary>
        /// These single-code checks follow the same rule as LocationIsEUForPP: an exact,
        /// case-sensitive match. "BR" gives true, while "br" or null give false.
        /// </summary>
        public static bool LocationIsBrazilForPP(string location)
        {
            bool isBrazil = false;

            switch (location)
            {
                case "BR":
                    isBrazil = true;
                    break;
            }

            return isBrazil;
        }

        public static bool LocationIsThailandForPP(string location)
        {
            bool isThailand = false;

            switch (location)
            {
                case "TH":
                    isThailand = true;
                    break;
            }

            return isThailand;
        }

        public static bool LocationIsCNForPP(string location)
        {
            bool isCN = false;

            switch (location)
            {
                case "CN":
                    isCN = true;
                    break;
            }

            return isCN;
        }

        public static bool LocationIsKoreaForPP(string location)
        {
            bool isKorea = false;

            switch (location)
            {
                case "KR":
                    isKorea = true;
                    break;
            }

            return isKorea;
        }

        public static bool LocationIsSouthAfricaForPP(string location)
        {
            bool isSouthAfrica = false;

            switch (location)
            {
                case "ZA":
                    isSouthAfrica = true;
                    break;
            }

            return isSouthAfrica;
        }

        /// <summary>
        /// Matches a whole BCP-47 tag, not just its region part, so "de-DE" is true but "de-AT" and
        /// bare "de" are false. Some entries are language-only tags and others are language-region
        /// tags. Because the comparison is case-sensitive, both spellings of the Latvian tag are
        /// listed separately.
        /// </summary>
        public static bool RegionCodeIsEUForPP(string bcp47Code)
        {
            bool isEU = false;

            switch (bcp47Code)
            {
                case "cs": //Czech
                case "da": //Denmark
                case "de-DE":
                case "en-GR": //Greece
                case "el": //el Greece
                case "en-BG": //Bulgaria
                case "en-EE": //Estonia
                case "en-GB":
                case "en-IE": //Ireland
                case "en-LT": //Lithuania
                case "en-LV": //Latvia
                case "en-lv": //Latvia
                case "es-ES":
                case "fi": //Finland
                case "fr-BE":
                case "nl-BE": //Belgium
                case "fr-FR":
                case "hu": //Hungary
                case "it-IT":
                case "nl-NL":
                case "nb": //Norway
                case "pl": //Poland
                case "pt-PT":
                case "de-CH": //Schwitzerland
                case "fr-CH":
                case "it-CH":
                case "ro":
                case "sk":
                case "sv-SE":
                    isEU = true;
                    break;
            }

            return isEU;
        }

        /// <summary>
        /// Like RegionCodeIsEUForPP, these tag checks need the full tag. "pt-BR" matches here, "pt"
        /// does not.
        /// </summary>
        public static bool RegionCodeIsBrazilForPP(string bcp47Code)
        {
            bool isBrazil = false;

            switch (bcp47Code)
            {
                case "pt-BR":
                    isBrazil = true;
                    break;
            }

            return isBrazil;
        }

        public static bool RegionCodeIsThailandForPP(string bcp47Code)
        {
            bool isThailand = false;

            switch (bcp47Code)
            {
                case "th":
                    isThailand = true;
                    break;
            }

            return isThailand;
        }

        public static bool RegionCodeIsSouthAfricaForPP(string bcp47Code)
        {
            bool isSouthAfrica = false;

            switch (bcp47Code)
            {
                case "en-ZA":
                    isSouthAfrica = true;
                    break;
            }

            return isSouthAfrica;
        }

        public static bool RegionCodeIsCnForPP(string bcp47Code)
        {
            bool isCN = false;

            switch (bcp47Code)
            {
                // Only the full script-and-region tag matches. "zh-CN" or "zh-Hans" return false.
                case "zh-Hans-CN":
                    isCN = true;
                    break;
            }

            return isCN;
        }

        public static bool RegionCodeIsKoreaForPP(string bcp47Code)
        {
            bool isKorea = false;

            switch (bcp47Code)
            {
                case "ko":
                    isKorea = true;
                    break;
            }

            return isKorea;
        }

        /// <summary>
        /// IsWW and IsCN test the same tag and are exact complements. Any tag other than
        /// "zh-Hans-CN", including null, counts as WW.
        /// </summary>
        public static bool IsWW()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current != "zh-Hans-CN");
        }

        public static bool IsCN()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN");
        }

        public static bool IsMexico()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "es-MX");
        }

        /// <summary>
        /// Canada is recognised from either its English or its French tag. A tag such as "en-US"
        /// returns false here and true only in IsUSA.
        /// </summary>
        public static bool IsCanada()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "en-CA") || (CydaVia.Params.CountryParams.RegionCode.Current == "fr-CA");
        }

        public static bool IsUSA()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "en-US");
        }

        public static bool IsKorea()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "ko");
        }

        public static bool IsSouthAfrica()
        {
            return (CydaVia.Params.CountryParams.RegionCode.Current == "en-ZA");
        }

        /// <summary>
        /// Passes through the region value already resolved by CountryParams. No lookup happens
        /// here.
        /// </summary>
        public static CydaVia.Params.CountryParams.Region GetCurrentRegion()
        {
            return CydaVia.Params.CountryParams.RegionCode.CurrentRegion;
        }

        /// <summary>
        /// Both user-data accessors simply forward to the login manager singleton. They add no
        /// caching or error handling, so any exception from it reaches the caller.
        /// </summary>
        public static JObject GetUserData()
        {
            return BriveriaSsoLoginManager.GetInstance().GetUserData();
        }

        public static Dictionary<string, string> GetUserData2()
        {
            return BriveriaSsoLoginManager.GetInstance().GetUserData2();
        }

        public static string GetUwpVersion()
        {
            return $"{Package.Current.Id.Version.Major}.{Package.Current.Id.Version.Minor}.{Package.Current.Id.Version.Build}.{Package.Current.Id.Version.Revision}";
        }

        /// <summary>
        /// Walks the package list returned for the user and stops at the first package whose family
        /// name equals familyName exactly. It returns that package's version in the same four-part
        /// format as GetUwpVersion. When nothing matches or the enumeration throws, the result is
        /// an empty string.
        /// </summary>
        public static string GetPackageVersionByFamilyName(string familyName)
        {
            FileLogger3.WriteApiDebugLog("In", "GetPackageVersionByFamilyName", 741);
            string version = String.Empty;
            try
            {
                PackageManager packageManager = new PackageManager();
                IEnumerable<Package> packages = packageManager.FindPackagesForUser("");
                foreach (var package in packages)
                {
                    if (package.Id.FamilyName == familyName)
                    {
                        version = $"{package.Id.Version.Major}.{package.Id.Version.Minor}.{package.Id.Version.Build}.{package.Id.Version.Revision}";
                        break;
                    }
                }
            } catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetPackageVersionByFamilyName", 762);
            }

            FileLogger3.WriteApiDebugLog("Out: " + version, "GetPackageVersionByFamilyName", 765);
            return version;
        }

        /// <summary>
        /// Returns the stored value for key. It returns null when the key is absent or when access
        /// throws, so callers cannot tell a stored null from a missing key.
        /// </summary>
        public static object GetLocalSettingValue(string key)
        {
            object value = null;

            try
            {
                if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
                {
                    value = ApplicationData.Current.LocalSettings.Values[key];
                }
            }
            catch(Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetLocalSettingValue", 782);
            }
            return value;
        }

        /// <summary>
        /// The string cast throws for a value of any other type, for example a long stored by
        /// CheckAndStart48HourWepBackground. That exception is caught and logged, and null is
        /// returned.
        /// </summary>
        public static string GetLocalSettingStringValue(string key)
        {
            string value = null;

            try
            {
                if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
                {
                    value = (string)ApplicationData.Current.LocalSettings.Values[key];
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetLocalSettingStringValue", 804);
            }
            return value;
        }

        /// <summary>
        /// Removing a key that is absent is a no-op because of the ContainsKey check. Errors are
        /// logged and not rethrown.
        /// </summary>
        public static void RemoveLocalSetting(string key)
        {
            try
            {
                if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
                {
                    ApplicationData.Current.LocalSettings.Values.Remove(key);
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "RemoveLocalSetting", 822);
            }
        }

        /// <summary>
        /// Writes value and returns the previous value, or null if the key did not exist. If the
        /// write throws, the old value is still returned, but the setting may be unchanged.
        /// </summary>
        public static object SetLocalSettingValue(string key, object value)
        {
            object oldValue = null;

            try
            {
                if (ApplicationData.Current.LocalSettings.Values.ContainsKey(key))
                {
                    oldValue = ApplicationData.Current.LocalSettings.Values[key];
                }

                ApplicationData.Current.LocalSettings.Values[key] = value;

            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "SetLocalSettingValue", 842);
            }
            return oldValue;
        }

        /// <summary>
        /// Reads the local folder path on the first call and caches it. If that read throws, the
        /// exception reaches the caller and the cache stays empty.
        /// </summary>
        public static string GetLocalDataPath()
        {
            if (string.IsNullOrWhiteSpace(LocalDataPath))
            {
                LocalDataPath = ApplicationData.Current.LocalFolder.Path;
            }
            return LocalDataPath;
        }

        /// <summary>
        /// Treats a missing key as true, so the tutorial shows until SetNeedToShowTutorial(false)
        /// is stored. If the stored value is not a bool, the cast throws and nothing catches it.
        /// </summary>
        public static bool GetNeedToShowTutorial()
        {
            return !ApplicationData.Current.LocalSettings.Values.ContainsKey("needToShowTutorial") || (bool)ApplicationData.Current.LocalSettings.Values["needToShowTutorial"];
        }

        public static void SetNeedToShowTutorial(bool needToShowTutorial)
        {
            ApplicationData.Current.LocalSettings.Values["needToShowTutorial"] = needToShowTutorial;
        }

        /// <summary>
        /// The "WarrantyNotified" key is a once-only guard. The seven-day and two-month tasks are
        /// added only while the key is absent. The key is written after both adds, so if either add
        /// throws, the next call tries again.
        /// </summary>
        public static void CheckAndStartWepBackground()
        {
            if (!ApplicationData.Current.LocalSettings.Values.ContainsKey("WarrantyNotified"))
            {
                BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
                backgroundTaskManager.AddWarrantyNotifySevenDaysTask();
                backgroundTaskManager.AddWarrantyNotifyTwoMonthsTask();
                ApplicationData.Current.LocalSettings.Values["WarrantyNotified"] = true;
            }
        }

        /// <summary>
        /// Removes any existing 48-hour task first. It then saves the serial and the current local
        /// time as ticks, for example 638000000000000000, before the task is added again. Each call
        /// therefore starts from a fresh timestamp.
        /// </summary>
        public static void CheckAndStart48HourWepBackground(string sn)
        {
            BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
            backgroundTaskManager.RemoveWarrantyNotifyFortyEightHoursTask();
            SetLocalSettingValue("ShopCartSn", sn);
            SetLocalSettingValue("ShopCartDate", DateTime.Now.Ticks);
            backgroundTaskManager.AddWarrantyNotifyFortyEightHoursTask();
        }

        /// <summary>
        /// Clears both values saved by CheckAndStart48HourWepBackground and then removes the task.
        /// Missing keys are tolerated by RemoveLocalSetting.
        /// </summary>
        public static void Remove48HourWepBackground()
        {
            RemoveLocalSetting("ShopCartSn");
            RemoveLocalSetting("ShopCartDate");
            BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
            backgroundTaskManager.RemoveWarrantyNotifyFortyEightHoursTask();
        }

        /// <summary>
        /// The task is added only when "CrmToastCount" does not exist, and the counter is then
        /// seeded with 0. RemoveCrmBackground leaves this key in place, so a later call here does
        /// not add the task again unless the key has been removed.
        /// </summary>
        public static void CheckAndStartCrmBackground()
        {
            if (!ApplicationData.Current.LocalSettings.Values.ContainsKey("CrmToastCount"))
            {
                BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
                backgroundTaskManager.AddCrmProgramTask();
                ApplicationData.Current.LocalSettings.Values["CrmToastCount"] = 0;
            }
        }

        public static void RemoveCrmBackground()
        {
            BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
            backgroundTaskManager.RemoveCrmProgramTask();
        }

        /// <summary>
        /// Unlike the other starters, this one has no settings guard and calls AddBRIVERIAHallTask
        /// on every invocation.
        /// </summary>
        public static void CheckAndStartBRIVERIAHallBackground()
        {
            BackgroundTaskManager backgroundTaskManager = new BackgroundTaskManager();
            backgroundTaskManager.AddBRIVERIAHallTask();
        }

        /// <summary>
        /// A null profile means no connection and gives false. Only the InternetAccess level
        /// counts: constrained or local-only connectivity also returns false.
        /// </summary>
        public static bool CheckInternetAvaiable()
        {
            ConnectionProfile connections = NetworkInformation.GetInternetConnectionProfile();
            if(connections != null && connections.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess)
                return true;
            return false;
        }

        /// <summary>
        /// Returns false exactly when IsAdministrator reports the Administrator role, and true
        /// otherwise.
        /// </summary>
        public static bool IsEnableWebView()
        {
            if (IsAdministrator())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Looks up EnableLUA under HKEY_LOCAL_MACHINE. Only the value 1 returns true; 0 or any
        /// other number returns false.
        /// </summary>
        public static bool IsEnableUAC()
        {
            if (GetRegistryIntValue(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Policies\System", "EnableLUA") == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks the current process token for membership in the built-in Administrators role.
        /// Exceptions are not caught here.
        /// </summary>
        public static bool IsAdministrator()
        {
                // Get current user context
                WindowsIdentity WindowsID = WindowsIdentity.GetCurrent();

                // See if the user is an Administrator
                return new WindowsPrincipal(WindowsID).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// Opens the key read-only under HKEY_LOCAL_MACHINE. A missing key yields 1 and a missing
        /// value yields 0. A value that is not a DWORD makes the int cast throw, and that exception
        /// is not caught.
        /// </summary>
        private static int GetRegistryIntValue(string path, string paramName)
        {
            int value = 1;   // if the key does not exist, defaults to enable UAC
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(path);

            if (registryKey != null)
            {
                value = (int)registryKey.GetValue(paramName, 0);
            }

            return value;
        }

        /// <summary>
        /// Returns the raw value under HKEY_LOCAL_MACHINE, or null when the value is absent. A
        /// missing key leaves registryKey null, so the GetValue call throws; the catch logs this
        /// and null is returned.
        /// </summary>
        public static object GetRegistryValue(string path, string paramName)
        {
            object value = null;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(path);
                value = registryKey.GetValue(paramName, null);
            } catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "GetRegistryValue", 1039);
            }
            return value;
        }

        /// <summary>
        /// True only when the key can be opened under HKEY_LOCAL_MACHINE. A denied or failed open
        /// is logged and counts as false.
        /// </summary>
        public static bool IsRegistryPathExisted(string path)
        {
            bool ret = false;
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(path);
                ret = (registryKey != null);
            }
            catch(Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Exception", "IsRegistryPathExisted", 1056);
            }
            return ret;
        }

        /// <summary>
        /// Builds the thumbnail path next to the source file, for example "C:\pics\a.jpg" becomes
        /// "C:\pics\a_thumb.png". An existing file at that path is returned without being
        /// regenerated. Otherwise the scaled thumbnail's bytes are copied into a newly created
        /// file. Any failure is logged and an empty string is returned.
        /// </summary>
        public async static Task<string> CreateThumbnailFile(string path)
        {
            try
            {
                string directory = Path.GetDirectoryName(path);
                string thumbnailFileName = Path.GetFileNameWithoutExtension(path) + "_thumb.png";
                string thumbnailPath = Path.Combine(directory, thumbnailFileName);

                // If file exists
                if (File.Exists(thumbnailPath))
                {
                    return thumbnailPath;
                }

                var file = await StorageFile.GetFileFromPathAsync(path);
                StorageItemThumbnail thumb = await file.GetScaledImageAsThumbnailAsync(ThumbnailMode.SingleItem);

                var folder = await StorageFolder.GetFolderFromPathAsync(directory);
                // CreateFileAsync without options fails if the name already exists. A file created
                // between the Exists check and this call therefore ends in the catch block.
                var thumbnailSaveFile = await folder.CreateFileAsync(thumbnailFileName);

                // Reads the whole thumbnail stream into one buffer sized from stream.Length before
                // writing it to the new file.
                Stream stream = thumb.AsStreamForRead();
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);
                await FileIO.WriteBytesAsync(thumbnailSaveFile, buffer);
                thumb = null;

                return thumbnailPath;

            } catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, "Create thumbnail error", "CreateThumbnailFile", 1087);
            }
            return string.Empty;
        }

        /// <summary>
        /// Asks the launcher whether the package pfn can handle the scheme URI. Available and
        /// NotSupported are both treated as installed, and every other status gives false. A
        /// malformed scheme makes the Uri constructor throw, which also returns false.
        /// </summary>
        public async static Task<bool> CheckAppInstalled(string pfn, string scheme)
        {
            try
            {
                var checkinstall = await Windows.System.Launcher.QueryUriSupportAsync(new Uri(scheme), Windows.System.LaunchQuerySupportType.Uri, pfn);
                if (checkinstall == Windows.System.LaunchQuerySupportStatus.Available || checkinstall == Windows.System.LaunchQuerySupportStatus.NotSupported)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Returns true when the API contract with major version 14 is present on the running
        /// system, and false otherwise.
        /// </summary>
        public static bool IsWin11()
        {
            return ApiInformation.IsApiContractPresent("Windows.Foundation.UniversalApiContract", 14);
        }
    }
}
