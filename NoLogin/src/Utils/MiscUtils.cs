/*
 * Collects static helpers for reading device identity, resolving serials through a remote
 * product-info service, building command JSON objects, searching the WPF visual tree, and writing
 * log lines tagged with the caller. Device identity comes from WMI queries on the board, BIOS and
 * computer-system classes. GetLocalSn(string, out bool) picks the BIOS or baseboard serial through
 * GetLocalSn(bool), using IsValidSn to decide whether to fall back to the baseboard.
 * GetDeviceSnById passes a serial to GetProductServiceByS4, which keeps re-querying the service
 * while ParseOtherListMessage maps the serial to a different one. The only shared state is the
 * constant tag and module strings.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Media;
using System.Management;
using System;
using System.Runtime.CompilerServices;     // For CallerMemberName
using CydaVia.Utils;
using Win32Utils;
using System.IO;
using Newtonsoft.Json.Linq;
using static Win32Utils.ApiUtils;
using CydaVia;

namespace NoLogin.Utils
{
    public static class MiscUtils
    {
        private static string ClassName = "NoLogin.Utils.MiscUtils";
        /// <summary>
        /// Passed to every FileLogger3 call below, so all entries written from here are filed under
        /// one module.
        /// </summary>
        private static string ModuleName = FileLogger3.Module_NoLogin;
        /// <summary>
        /// Response property that holds the productSn value read by GetDeviceSnById.
        /// </summary>
        private static string productServiceTag = "productService";
        /// <summary>
        /// Response property whose "message" string ParseOtherListMessage parses to find a
        /// replacement serial.
        /// </summary>
        private static string otherListTag = "otherList";
        /// <summary>
        /// Placed in the second slot of ParseOtherListMessage's result when the message is of the
        /// component form.
        /// </summary>
        private static string COMPONENT_STRING = "Component";

        /// <summary>
        /// Returns an empty string when the image path is blank or the file does not exist;
        /// otherwise returns a page with the image and a link whose text is backString, or a
        /// default text when backString is blank.
        /// </summary>
        public static string GetPredefinedHtmlString(string imagePath, string backString)
        {
            string htmlString = string.Empty;
            if (!string.IsNullOrWhiteSpace(imagePath) && File.Exists(imagePath))
            {
                if (string.IsNullOrWhiteSpace(backString))
                    backString = "Log in success, please go back to TaldeNo";

                // The img src uses only the file name, so it resolves relative to wherever the
                // page itself is loaded from.
                htmlString = 
                    @"<html lang='en'>
                    <style type='text/css'>
                        span.noline { display: inline-block; }
                        a.borderline { 
                            color: #1247B3;
                            border-bottom: 1px solid;
                            border-color: #1247B3;
                            padding-bottom: 5px;
	                    }
                        a:hover {
                            color: #000000;
                            border-color: #000000;
                        }
                        a:active {
                            color: #1425CC;
                            border-color: #1425CC;
                        }
                    </style>
	                <body>
                        <div style='width:80%;height:100%;margin:0 auto;'>
                            <img src='" + Path.GetFileName(imagePath) + @"' style='width: 100%;height: auto;'/>
							<div style='font-family:Segoe UI; font-size:2vw;text-align:center; margin:20;'>
								<a href='briveria-support://' class='borderline'><span class='noline'>" + backString + @"</span></a>
                            </div >
                        </div >
                    </body >
                </html> ";
            }

            return htmlString;
        }

        public static string GetType1String(string key)
        {
            string retStr = string.Empty;
            // The WQL select list is built from key, so key must be "*" or only word characters,
            // commas and spaces, for example "Manufacturer" or "Product, Version"; anything else
            // returns an empty string without querying.
            if (string.IsNullOrWhiteSpace(key) || !Regex.IsMatch(key, @"^(\*|[\w, ]+)$"))
                return retStr;

            ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT " + key + " FROM Win32_BaseBoard");
            var baseboards = searcher.Get();
            // The inner loop takes only the first property of each board object, but the outer
            // loop does not stop, so with several objects the last one's value is returned.
            foreach (var baseboard in baseboards)
            {
                if (baseboard is ManagementObject managementObject)
                {
                    foreach (PropertyData data in managementObject.Properties)
                    {
                        retStr = data.Value.ToString();
                        break;
                    }
                }
            }
            
            searcher.Dispose();
            return retStr;
        }

        public static bool IsBRIVERIADevice()
        {
            // Matches any manufacturer string containing "BRIVERIATeK" and is case-sensitive.
            string manufacturer = GetType1String("Manufacturer");
            if (!string.IsNullOrWhiteSpace(manufacturer) && manufacturer.Contains("BRIVERIATeK"))
                return true;

            return false;
        }

        private static bool IsValidSn(string sn)
        {
            WriteNoLoginDebugLog("Checking Serial Number: " + sn);
            // Only lengths 10, 12 or 15 pass. The regex is not anchored, so a 12-character value
            // passes if it contains any run of 10 letters or digits, while a 10-character value
            // must be entirely alphanumeric.
            if (!string.IsNullOrWhiteSpace(sn) && (sn.Length == 10 || sn.Length == 12 || sn.Length == 15))
            {
                return Regex.IsMatch(sn, "[a-zA-Z0-9]{10,15}");
            }
            return false;
        }

        /// <summary>
        /// "BRIVERIA2018" and "BRIVERIA1000" force the BIOS serial, and "MB" forces the baseboard serial.
        /// For any other status the BIOS serial is tried first and the baseboard serial is the
        /// fallback when the BIOS value fails IsValidSn. isMB reports which source the returned
        /// value came from.
        /// </summary>
        public static string GetLocalSn(string deviceStatus, out bool isMB)
        {
            if (deviceStatus == "BRIVERIA2018" 
                || deviceStatus == "BRIVERIA1000")
            {
                isMB = false;
                return GetLocalSn(isMB);
            }
            if (deviceStatus == "MB")
            {
                isMB = true;
                return GetLocalSn(isMB);
            }

            isMB = false;
            string localSn = GetLocalSn(isMB);
            if (IsValidSn(localSn))
                return localSn;

            isMB = true;
            return GetLocalSn(isMB);
        }

        /// <summary>
        /// Reads SerialNumber from the first Win32_Baseboard instance when isMB is true, or from
        /// the first Win32_BIOS instance otherwise. Returns an empty string when there is no
        /// instance.
        /// </summary>
        public static string GetLocalSn(bool isMB)
        {
            string sn = string.Empty;

            if(isMB)
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Baseboard");
                var mboards = searcher.Get();
                foreach (var mb in mboards)
                {
                    if (mb is ManagementObject managementObject)
                    {
                        // A failure on one instance is logged and the loop moves on to the next,
                        // so sn stays empty only if every instance fails.
                        try
                        {
                            sn = managementObject.GetPropertyValue("SerialNumber").ToString();
                            break;
                        }
                        catch (Exception e)
                        {
                            WriteExceptionLog(e, "Get MB Device SN");
                        }
                    }
                }

                searcher.Dispose();
                return sn;
            }
            else
            {
                // BIOS branch, which mirrors the baseboard branch but queries a different WMI
                // class and logs under a different prefix.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_BIOS");
                var devices = searcher.Get();
                foreach (var device in devices)
                {
                    if (device is ManagementObject managementObject)
                    {
                        try
                        {
                            sn = managementObject.GetPropertyValue("SerialNumber").ToString();
                            break;
                        }
                        catch (Exception e)
                        {
                            WriteExceptionLog(e, "Get Device SN");
                        }
                    }
                }

                searcher.Dispose();
                return sn;
            }            
        }

        /// <summary>
        /// Returns [serial, tag]. By default this is [sn, ""]. A message such as "This is component
        /// X by Y S/N: 123" gives ["123", "Component"]. A message such as "A refurbish to B, B
        /// refurbish to C" with sn "A" gives ["C", ""]. A message that matches neither pattern
        /// returns the default.
        /// </summary>
        private static string[] ParseOtherListMessage(string message, string sn)
        {
            string[] retArray = new string[2];
            retArray[0] = sn;
            retArray[1] = string.Empty;

            string ptnComponentMessage = @"^This is component.* by .* S/N:(.*)$";
            string ptnRefurbMessage = @"^(.*) refurbish to (.*)$";
            if (string.IsNullOrWhiteSpace(message))
                return retArray;
            else if (Regex.IsMatch(message, ptnComponentMessage))
            {
                sn = Regex.Replace(message, ptnComponentMessage, "$1").Trim();
                retArray[0] = sn;
                retArray[1] = COMPONENT_STRING;
                return retArray;
            }
            else if (Regex.IsMatch(message, ptnRefurbMessage))
            {
                Dictionary<string, string> otherDictionary = new Dictionary<string, string>();
                // Each comma-separated entry is split on "refurbish to"; entries that do not split
                // into exactly two parts are skipped. The same source appearing twice makes
                // Dictionary.Add throw.
                foreach (string s in Regex.Split(message.Trim(), ",", RegexOptions.None))
                {
                    string[] list = Regex.Split(s.Trim(), "refurbish to", RegexOptions.None);
                    if (list.Length == 2)
                        otherDictionary.Add(list[0].Trim(), list[1].Trim());
                }

                // Follows the chain from sn through every mapped step. In the example above, A
                // maps to B and B maps to C, so the result is C.
                while (otherDictionary.ContainsKey(sn))
                {
                    sn = otherDictionary[sn];
                }
                retArray[0] = sn;

                return retArray;
            }
            else
                return retArray;
        }

        /// <summary>
        /// Returns the final serial paired with the last response received for it. Exceptions from
        /// the API call or the parsing propagate to the caller.
        /// </summary>
        public static async Task<KeyValuePair<string, JObject>> GetProductServiceByS4(string sn)
        {
            JObject productInfo = new JObject();
            try
            {
                // Each pass queries the service with the current serial. The loop ends when the
                // parsed serial equals the one just queried. If the parsed serial differs, the
                // service is queried again with the new one, as in A, then C, then C again.
                while (true)
                {
                    productInfo = await ApiUtils.gsmProductInfoBySys(sn);
                    JObject sysMessage = productInfo.Value<JObject>(otherListTag);
                    string result = sysMessage.Value<string>("message").Trim();
                    string[] sns = ParseOtherListMessage(result, sn);
                    // An empty parsed serial is reported as "PPID not found". This happens when sn
                    // was empty or when the component pattern captured nothing after "S/N:".
                    if (String.IsNullOrEmpty(sns[0]))
                        throw new IncorrectResponseStatusException("0", "PPID not found");
                    else if (sns[0].Equals(sn))
                        break;

                    sn = sns[0];
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return new KeyValuePair<string, JObject>(sn, productInfo);
        }

        public static async Task<string> GetDeviceSnById(string DeviceCategory, string DeviceId)
        {
            try
            {
                // Only the "MB" category is handled. Any other value throws
                // IncorrectResponseStatusException naming the category.
                if ("MB".Equals(DeviceCategory))
                {
                    // Reads productService.productSn from the response for the final resolved
                    // serial, not from the response for the id that was passed in.
                    var productSn = (await GetProductServiceByS4(DeviceId)).Value.Value<JObject>(productServiceTag);
                    return productSn.Value<string>("productSn");
                }
                throw new IncorrectResponseStatusException("0", "Not Supported DeviceCatogory: " + DeviceCategory);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Returns true when the part string is empty, when it has 10 or fewer characters after
        /// spaces are removed, or when its characters at index 8 and 9 are not "-M". Only a string
        /// with "-M" at that position returns false.
        /// </summary>
        public static bool CheckIsTestMachineBy90Code()
        {
            string str90Code = Get90PartNumber();

            if (string.IsNullOrEmpty(str90Code) || str90Code.Replace(" ", string.Empty).Length<=10 || !str90Code.Substring(8, 2).Equals("-M"))
            {
                WriteNoLoginLog("SN is a test machine");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the last entry of OEMStringArray from the first Win32_ComputerSystem instance.
        /// Returns an empty string when the array is missing or empty, or when the query throws, in
        /// which case the exception is logged.
        /// </summary>
        public static string Get90PartNumber()
        {
            string retString = "";
            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher("select * from win32_ComputerSystem");
                foreach (ManagementObject mo in mos.Get())
                {
                    string[] OEMStringArray = mo["OEMStringArray"] as string[];
                    if (OEMStringArray == null || OEMStringArray.Length == 0)
                        break;
                    retString = OEMStringArray[OEMStringArray.Length - 1];
                    break;
                }
            }
            catch (Exception e)
            {
                WriteExceptionLog(e);
            }
            return retString;
        }

        /// <summary>
        /// Performs a depth-first, pre-order search of the visual tree for the first descendant of
        /// type T whose Name equals name; an empty or null name matches the first T found. Returns
        /// null when no match exists. obj itself is never tested.
        /// </summary>
        public static T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && (((T)child).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)child;
                }
                else
                {
                    grandChild = GetChildObject<T>(child, name);
                    if (grandChild != null)
                        return grandChild;
                }
            }
            return null;
        }

        /// <summary>
        /// All overloads build {"Command": command, "Version": version, "Parameters": [...]}. This
        /// one leaves Parameters as an empty array, and the others wrap a single parameter object
        /// in it.
        /// </summary>
        public static JObject CreateCommandObject(string command, string version)
        {
            var command0 = new JObject();
            command0.Add("Command", command);
            command0.Add("Version", version);
            command0.Add("Parameters", new JArray());

            return command0;
        }

        /// <summary>
        /// The parameter object has a single property, so for example ("Set", "1", "Mode", "On")
        /// yields Parameters [{"Mode": "On"}].
        /// </summary>
        public static JObject CreateCommandObject(string command, string version, string param1, string value1)
        {
            var param0 = new JObject();
            param0.Add(param1, value1);

            var command0 = new JObject();
            command0.Add("Command", command);
            command0.Add("Version", version);
            command0.Add("Parameters", new JArray(param0));
            return command0;
        }

        public static JObject CreateCommandObject(string command, string version, string param1, bool value1)
        {
            var param0 = new JObject();
            param0.Add(param1, value1);

            var command0 = new JObject();
            command0.Add("Command", command);
            command0.Add("Version", version);
            command0.Add("Parameters", new JArray(param0));
            return command0;
        }

        public static JObject CreateCommandObject(string command, string version, string param1, int value1)
        {
            var param0 = new JObject();
            param0.Add(param1, value1);

            var command0 = new JObject();
            command0.Add("Command", command);
            command0.Add("Version", version);
            command0.Add("Parameters", new JArray(param0));
            return command0;
        }

        /// <summary>
        /// param0 is placed in the array as given rather than rebuilt, so the caller supplies all
        /// of its properties.
        /// </summary>
        public static JObject CreateCommandObject(string command, string version, JObject param0)
        {
            var command0 = new JObject();
            command0.Add("Command", command);
            command0.Add("Version", version);
            command0.Add("Parameters", new JArray(param0));
            return command0;
        }

        public static void WriteErrorCode(int ErrorCode, string message = null, [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            // The text takes the form "<Caller:line> 0x" plus at least two hex digits, followed
            // directly by message with no separator. For example, error code 31 gives "0x1F" and
            // 256 gives "0x100".
            FileLogger3.WriteErrorCode(ModuleName, ErrorCode, $@"<{callerName}:{line}> " + $@"0x{ErrorCode:X2}" + message);
        }
        /// <summary>
        /// Adds a fixed marker ahead of prefix and forwards the original caller name and line, so
        /// the entry points at the real call site rather than at this wrapper.
        /// </summary>
        public static void WriteUnhandleExceptionLog(Exception ex, string prefix = "", [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            WriteExceptionLog(ex, "==UNHANDLED EXCEPTION==" + prefix, callerName, line);
        }

        public static void WriteNoLoginLog(string message, [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteLog(ModuleName, $@"<{callerName}:{line}> {message}");
        }

        public static void WriteNoLoginDebugLog(string message, [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
        }

        /// <summary>
        /// The caller name and line are filled in by the compiler at each call site unless passed
        /// explicitly, as WriteUnhandleExceptionLog does.
        /// </summary>
        public static void WriteExceptionLog(Exception ex, string prefix = "", [CallerMemberName] string callerName = "", [CallerLineNumber] int line = -1)
        {
            FileLogger3.WriteExceptionLog(ModuleName, ex, $@"<{callerName}:{line}> {prefix}");
        }
    }
}
