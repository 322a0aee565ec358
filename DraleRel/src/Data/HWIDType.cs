/*
 * Describes one hardware ID condition, an ID string plus an optional driver version, and tests it
 * against the devices present. All instances share one static device list carrying the hardware ID
 * property. InitDevice fills that list ahead of time, or the first CheckHWID call fills it, and
 * UnInitDevice clears it so the next check queries again. CheckHWID finds the first device whose
 * hardware IDs include HWID and, when a version is required, compares it with the version
 * GetDriverVersion reads from the registry.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Data.Json;
using DraleRel.Utils;
using Windows.Devices.Enumeration;

namespace DraleRel.Data
{
    public class HWIDType
    {
        /// <summary>
        /// Device property key holding a string array of hardware IDs, and the only property
        /// requested from the device query.
        /// </summary>
        private const string REQUESTED_PROPERTIES =
            "System.Devices.HardwareIds";
        /// <summary>
        /// True once a query has been started; shared by every instance and reset only by
        /// UnInitDevice.
        /// </summary>
        private static bool _init;
        public static DeviceInformationCollection DeviceInfoCol;
        public const string DontCare = "Don't care";
        /// <summary>
        /// Compared exactly and case-sensitively with each entry of a device's hardware ID list.
        /// </summary>
        public string HWID;

        /// <summary>
        /// Driver version text to require, or DontCare to accept any version.
        /// </summary>
        public string Version;

        /// <summary>
        /// Each field is set only when its key is present and not JSON null.
        /// </summary>
        public HWIDType(JsonObject jo)
        {
            if (jo.ContainsKey("HWID"))
            {
                if (jo.GetNamedValue("HWID").ValueType != JsonValueType.Null)
                    HWID = jo.GetNamedString("HWID");
            }

            if (jo.ContainsKey("Version"))
            {
                if (jo.GetNamedValue("Version").ValueType != JsonValueType.Null)
                    Version = jo.GetNamedString("Version");
            }
        }

        public override string ToString()
        {
            string strTemp;
            strTemp = "" +
                      "          [HWID: " + HWID + "] " +
                      "          [Version: " + Version + "]\n";
            return strTemp;
        }

        public async Task<bool> CheckHWID()
        {
            // The device list is queried once, unless InitDevice already did it.
            if (!_init)
            {
                _init = true;
                string[] requestedProperties = {REQUESTED_PROPERTIES};

                // The empty filter selects every device of kind Device.
                DeviceInfoCol = await DeviceInformation.FindAllAsync("", requestedProperties, DeviceInformationKind.Device);

                UWPLog.WriteLog(String.Format("deviceInfoCol.Count  = {0}", DeviceInfoCol.Count), "DraleRel");
            }

            foreach (var deviceInfo in DeviceInfoCol)
            {
                try
                {
                    var hw = (string[])deviceInfo.Properties[REQUESTED_PROPERTIES];
                    // Devices without hardware IDs are skipped.
                    if (hw != null && hw.Length > 0 && hw[0] != null)
                    {
                        // Only exact equality with one of the IDs counts; a partial match does
                        // not.
                        if (!hw.Contains(HWID))
                            continue;
                        UWPLog.WriteLog("deviceInfo = " + hw[0], "DraleRel");
                        // The first device carrying the ID decides the result, so a version
                        // mismatch returns false without looking at later devices with the same
                        // ID.
                        if (Version != DontCare)
                        {
                            if(Version == GetDriverVersion(deviceInfo))
                                return true;
                            return false;
                        }
                        return true;
                    }


                }
                catch (Exception e)
                {
                    // An exception on one device, such as a property that is not a string array,
                    // is logged and the loop moves on to the next device.
                    UWPLog.WriteLog("Check HWID " + e.Message + e.StackTrace, "DraleRel");
                }
            }
            // No device carried the ID.
            return false;
        }


        /// <summary>
        /// Reads the device's Driver value under its Enum key, then the DriverVersion value under
        /// the Control\Class key named by Driver, both below HKLM\SYSTEM\ControlSet001. Returns an
        /// empty string when a key or value is missing or when any step throws.
        /// </summary>
        public static string GetDriverVersion(DeviceInformation di)
        {

            try
            {
                string deviceinstanceid = di.Id;
                //驱动当前版本路径
                string regPath = @"SYSTEM\ControlSet001\Enum\" + deviceinstanceid;
                Microsoft.Win32.RegistryKey dirverPath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath);

                if (dirverPath != null)
                {
                    object dirObj = dirverPath.GetValue("Driver");

                    if (dirObj != null)
                    {
                        string dirObjstr = dirObj.ToString();
                        string regPath2 = @"SYSTEM\ControlSet001\Control\Class\" + dirObjstr;
                        Microsoft.Win32.RegistryKey versionpath = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(regPath2); ;
                        if (versionpath != null)
                        {
                            object dobj = versionpath.GetValue("DriverVersion");
                            if (dobj != null)
                            {
                                versionpath.Close();
                                return dobj.ToString();
                            }
                            versionpath.Close();
                        }
                    }
                    dirverPath.Close();
                }

                return "";

            }
            catch (Exception e)
            {
                UWPLog.WriteLog("GetDriverVersion " + e.Message + e.StackTrace, "DraleRel");
                return "";
            }
        }

        /// <summary>
        /// Drops the shared list so the next CheckHWID or InitDevice queries the devices again.
        /// </summary>
        public static void UnInitDevice()
        {
            DeviceInfoCol = null;
            _init = false;
        }

        /// <summary>
        /// Queries the device list ahead of time, with the hardware IDs CheckHWID reads, so a
        /// later CheckHWID uses it without querying again.
        /// </summary>
        public static async Task InitDevice()
        {
            _init = true;
            DeviceInfoCol = await DeviceInformation.FindAllAsync("", new string[] { REQUESTED_PROPERTIES }, DeviceInformationKind.Device);
            if (DeviceInfoCol.Count > 0)
            {
                UWPLog.WriteLog(String.Format("deviceInfoCol.Count  = {0}", DeviceInfoCol.Count), "DraleRel");
            }
        }
    }
}
