/*
 * Gathers machine identity and policy for the rest of the app through one lazily created
 * singleton. The constructor classifies the product line once by combining the SMBIOS enclosure
 * type, the WMI model series and an ACPI board flag, and caches the result in rid_value and
 * productLine. Telemetry sending checks marker files, enclosure type and serial number again on
 * each call before it initialises the tracking manager. Package handling is split across
 * DownloadFile, CheckPackageSignature and ExtractPackage, which share one layout: a 256-byte
 * signature at 0x120 and a zip payload from 0x220. The remaining methods read or write fixed HKLM
 * registry values, and some of them catch and log failures.
 */
using BRIVERIA.Tool;
using BusinessIntelligence;
using BusinessIntelligence.Collection;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Globalization;

namespace CalbeRen
{
    class Core
    {
        private static readonly string classname = "CalbeRenCore";
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe creation, so the constructor and its hardware
        /// queries run once, on the first Instance access.
        /// </summary>
        private static readonly Lazy<Core> _instance = new Lazy<Core>(() => new Core());
        public static Core Instance { get { return _instance.Value; } }

        /// <summary>
        /// Appended to the CommonApplicationData folder by plain concatenation; CheckIfDoSendBI
        /// appends file names directly after its trailing backslash.
        /// </summary>
        public readonly static string CoreCommonDataPath = @"\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\";
        /// <summary>
        /// Has no leading backslash because it goes through Path.Combine, which would treat a
        /// rooted second part as the whole path and drop the base folder.
        /// </summary>
        public readonly static string CoreCommonDataAbiPath = @"BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager\Abi";

        /// <summary>
        /// App startup checks only whether these files exist, not what they contain; the properties
        /// stay null if building the path throws.
        /// </summary>
        public string zenleren_lang_mode_path { get; private set; }
        public string zenleren_lang30_mode_path { get; private set; }
        public string zenleren_test_download_path { get; private set; }
        /// <summary>
        /// App startup sets this to "test", "debug" or a short language code; it remains "default"
        /// when no startup rule matches.
        /// </summary>
        public string language_code_arg { get; set; } = "default";
        /// <summary>
        /// Rewritten by every CheckMBProduct call, and both GetComputerSerialNumber and
        /// GetBRIVERIA_BU_Code make that call.
        /// </summary>
        public bool bIsMbProduct { get; private set; } = false;
        /// <summary>
        /// These defaults survive only if the constructor's detection call throws;
        /// GetBRIVERIA_BU_Code catches its own errors and falls back to the NoteBook line instead.
        /// </summary>
        public uint rid_value { get; private set; } = 1000;
        public string productLine { get; private set; } = "NB";


        private const string MyASUSBITrackID = "YOUR_BI_TRACK_ID";

        private Core()
        {
            // Each stage has its own try, so a failure while building the paths does not stop
            // product detection.
            try
            {
                string s_file_path = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + CalbeRen.Core.CoreCommonDataPath;

                zenleren_lang_mode_path = s_file_path + "\\zenleren_lang_mode";
                zenleren_lang30_mode_path = s_file_path + "\\zenleren_lang30_mode";
                zenleren_test_download_path = s_file_path + "\\zenleren_test_download_path";
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            try
            {
                // Order matters: GetBRIVERIA_ProductLineString switches on rid_value, so rid_value
                // must be assigned first.
                rid_value = GetBRIVERIA_BU_Code();
                productLine = GetBRIVERIA_ProductLineString();
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message ?? "");
            }
            // Logged after both try blocks, so the final values are recorded whether they were
            // detected or are the defaults.
            BRIVERIA.Tool.Log.Write(classname, String.Format("rid_value={0}", rid_value));
            BRIVERIA.Tool.Log.Write(classname, "productLine=" + productLine);
        }

        /// <summary>
        /// Scans the SMBIOS structures for the first type-3 entry and returns its byte at offset 5.
        /// It returns 0 when the table list is null, when there is no type-3 entry, when that entry
        /// is five bytes or shorter, or when reading throws.
        /// </summary>
        public uint GetSystemEnclosureType()
        {
            uint sysEncTypeValue = 0;
            try
            {
                ReadOnlyCollection<byte[]> tables = SMBIOSHelper.Instance.GetSMBIOSTable();
                if (tables != null)
                {
                    foreach (byte[] table in tables)
                    {
                        if (table[0] == 3)
                        {
                            // System Enclosure or Chassis (Type 3)
                            if (table.Length <= 5)
                                break;
                            sysEncTypeValue = table[5];
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }
            return sysEncTypeValue;
        }



        /// <summary>
        /// Returns true only when CheckIfDoSendBI allows sending and the tracking manager reports
        /// BI_SUCCESS; a skipped send, any other return code or any exception yields false. The
        /// manager is initialised again on every call with the serial number, the entry-assembly
        /// version used for both core and app version, the OS build and the region code.
        /// </summary>
        public async Task<bool> SendBIAsync(string category, BI_BEHAVIOR action, BI_PAGES page, string label)
        {
            bool bRet = false;
            try
            {
                if ( CheckIfDoSendBI() )
                {
                    // RegionInfo throws for a culture it cannot map to a region, which lands in
                    // the catch and returns false. The lowercase two-letter region code is what is
                    // passed as language.
                    RegionInfo regionInfo = new RegionInfo(CultureInfo.CurrentUICulture.LCID);
                    BITrackingManager bi_manager = (BITrackingManager)BusinessIntelligenceDispatcher.Context.GetInstance(TrackingManagerID.TM_AdrmControl);
                    string biTrackID = Core.MyASUSBITrackID;
                    string serial_number = GetComputerSerialNumber();
                    string core_ver = Assembly.GetEntryAssembly().GetName().Version.ToString();
                    string app_ver = core_ver;
                    string os_ver = GetOSVersion();
                    string language = regionInfo.TwoLetterISORegionName.ToLower();
                    // The Abi folder is created before Init receives its path.
                    string abi_path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), CalbeRen.Core.CoreCommonDataAbiPath);
                    if (!Directory.Exists(abi_path))
                    {
                        Directory.CreateDirectory(abi_path);
                    }

                    bi_manager.Init(
                        biTrackID,
                        serial_number,
                        core_ver,
                        app_ver,
                        os_ver,
                        language,
                        abi_path,
                        0,
                        "Unknown",
                        1,
                        true,
                        false);

                    BIErrorCode bi_retcode = BIErrorCode.BI_NOT_INITIALIZED;
                    bi_retcode = await bi_manager.BISendEventExtNoWait(
                        BI_SUBJECTS.BI_SUBJ_ADRM,
                        category,
                        action,
                        page,
                        "3",
                        label,
                        1);
                    BRIVERIA.Tool.Log.Write(classname, String.Format("Create BI_BEHAVIOR.ErrorLog/InfoLog bi_retcode={0}", bi_retcode));
                    if (BIErrorCode.BI_SUCCESS == bi_retcode)
                    {
                        bRet = true;
                    }
                }
                else
                {
                    BRIVERIA.Tool.Log.Write(classname, "SendBIAsync CheckIfDoSendBI=false");
                }

            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return bRet;
        }

        /// <summary>
        /// Returns the HTTP status code together with a success flag. The code is stored as soon as
        /// a response arrives, so a 404 returns (404, false), while a failure before any response
        /// returns (0, false). A null filename throws ArgumentNullException to the caller because
        /// that check sits outside the try.
        /// </summary>
        public async Task<Tuple<uint, bool>> DownloadFile(string request_url, string filename)
        {
            uint dwRet = 0;
            bool bRet = false;
            uint buffer_size = 65536;
            if (filename == null)
            {
                throw new ArgumentNullException("Filename is null!");
            }
            try
            {
                using (var httpClient = new HttpClient())
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Get, request_url))
                    {
                        HttpResponseMessage response = await httpClient.SendAsync(request);
                        dwRet = (uint)response.StatusCode;

                        string temp_file_name;
                        do
                        {
                            // The temporary name is drawn in the target's own directory and drawn
                            // again until no file has it, so the download never overwrites an
                            // existing file before the final copy.
                            temp_file_name = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(filename), "AM_" + Guid.NewGuid() + ".tmp");
                        } while (System.IO.File.Exists(temp_file_name));

                        // Non-OK responses write nothing; the temporary name is only computed.
                        if (response.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            using (var contentStream = await response.Content.ReadAsStreamAsync())
                            using (var fileStream = new FileStream(temp_file_name, FileMode.Create, FileAccess.Write, FileShare.None, (int)buffer_size, true))
                            {
                                await contentStream.CopyToAsync(fileStream);

                                // Both streams are closed explicitly before File.Copy so the temp
                                // file is fully flushed and unlocked; the later Dispose calls from
                                // the using blocks then do nothing harmful.
                                fileStream.Close();
                                contentStream.Close();
                                // Copy with overwrite replaces any existing target, the temp file
                                // is then deleted, and success is judged only by whether the
                                // target exists afterwards.
                                System.IO.File.Copy(temp_file_name, filename, true);
                                System.IO.File.Delete(temp_file_name);

                                if (File.Exists(filename))
                                    bRet = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                BRIVERIA.Tool.Log.Write(classname, "DownloadFile Exception: " + exception.Message);
            }
            return new Tuple<uint, bool>(dwRet, bRet);
        }


        /// <summary>
        /// Reads the 256-byte signature stored in bytes 0x120 to 0x21F and hashes everything from
        /// 0x220 to the end with SHA-256, then passes both to AluIndexVerify.SigVerification. For a
        /// 0x1000-byte file the hash covers 0xDE0 bytes. It returns false for a missing file, a
        /// file of 0x220 bytes or fewer, or any exception.
        /// </summary>
        public bool CheckPackageSignature(string path)
        {
            bool pass = false;
            try
            {
                if (!File.Exists(path))
                {
                    throw new Exception("The file doesn't exist!");
                }
                using (SHA256 sha = SHA256.Create())
                {
                    // File.Open with only a mode requests read-write access and no sharing, so a
                    // read-only file or a file held open elsewhere fails here and the method
                    // returns false.
                    using (FileStream fs = File.Open(path, FileMode.Open))
                    {

                        if (fs.Length <= 0x220)
                        {
                            throw new Exception("File length is less than or equal to 0x220");
                        }
                        if (fs != null)
                        {
                            byte[] sig = new byte[256];
                            // Set the Position property of the Stream object to the indicated zero-based byte position of the offset.
                            fs.Seek(0x120, SeekOrigin.Begin);
                            fs.Read(sig, 0, 256);

                            fs.Seek(0x220, SeekOrigin.Begin);
                            // ComputeHash reads from the current position, so seeking to 0x220
                            // keeps the header and the signature out of the hash.
                            byte[] hash = sha.ComputeHash(fs);

                            pass = AluIndexVerify.SigVerification(sig, hash, 1);
                            if (pass)
                            {
                                BRIVERIA.Tool.Log.Write(classname, "Sign verification success!");
                            }
                            else
                            {
                                BRIVERIA.Tool.Log.Write(classname, "Sign verification failed!");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "CheckPackageSignature Exception: " + ex.Message);
            }
            return pass;
        }

        /// <summary>
        /// Copies the package minus its first 0x220 bytes into a temp file in the same directory,
        /// named like the package without its extension, then opens that file as a zip and extracts
        /// it. It returns true only when extraction finishes. Example: C:\d\pkg.bin becomes
        /// C:\d\pkg, and a 10,000-byte package yields a 9,456-byte zip.
        /// </summary>
        public bool ExtractPackage(string pacakge_path, string extract_path)
        {
            bool bPass = false;
            try
            {
                string temp_path = Path.Combine(
                    Path.GetDirectoryName(pacakge_path),
                    Path.GetFileNameWithoutExtension(pacakge_path));
                using (FileStream file_source = File.Open(pacakge_path, FileMode.Open))
                using (FileStream file_temp = File.Open(temp_path, FileMode.Create))
                using (BinaryWriter bw = new BinaryWriter(file_temp))
                {
                    file_source.Seek(0x220, SeekOrigin.Begin);
                    using (BinaryReader br = new BinaryReader(file_source))
                    {
                        // The whole payload is read into memory in one ReadBytes call and written
                        // in one Write call.
                        int len = (int)file_source.Length - 0x220;
                        bw.Write(br.ReadBytes(len));

                        if (br != null)
                        {
                            br.Close();
                        }
                    }

                    if (bw != null)
                    {
                        bw.Close();
                    }
                    file_temp.Close();
                    file_source.Close();
                }


                // ExtractToDirectory throws IOException if a file it would write already exists
                // under extract_path, which lands in the catch and returns false.
                using (ZipArchive archive = ZipFile.Open(temp_path, ZipArchiveMode.Read))
                {
                    archive.ExtractToDirectory(extract_path);
                    bPass = true;
                }

                if (File.Exists(temp_path))
                    File.Delete(temp_path);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "ExtractPackage Exception: " + ex.Message);
            }
            return bPass;
        }

        /// <summary>
        /// Writes the value as a DWORD without catching, so registry failures such as missing write
        /// access to HKLM reach the caller.
        /// </summary>
        public void SetZenleRenRegistryValue(uint value)
        {
            Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                    "ZenleRen",
                    value,
                    Microsoft.Win32.RegistryValueKind.DWord);
        }

        /// <summary>
        /// Registry.GetValue returns null when the key is missing and the default 0 when the value
        /// is missing; Convert.ToUInt32 turns both into 0. A non-numeric stored value throws into
        /// the catch and also yields 0.
        /// </summary>
        public uint GetZenleRenRegistryValue()
        {
            uint value = 0;
            try
            {
                value = Convert.ToUInt32(
                    Microsoft.Win32.Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                        "ZenleRen",
                        0)
                    );
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Uses the same read rule as GetZenleRenRegistryValue: a missing key or value gives 0.
        /// </summary>
        public uint GetZenleRenRegistryOpenTimes()
        {
            uint value = 0;
            try
            {
                value = Convert.ToUInt32(
                    Microsoft.Win32.Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                        "OpenZenleRenTimes",
                        0)
                    );
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return value;
        }

        /// <summary>
        /// Reads the open counter, increments it, writes it back and returns the new count. A
        /// stored 4 becomes 5 and 5 is returned; a missing value counts as 0, so the first call
        /// stores and returns 1. If the write throws, the incremented value is still returned but
        /// not stored; if the read throws, 0 is returned.
        /// </summary>
        public uint CountZenleRenRegistryOpenTimes()
        {
            uint value = 0;
            try
            {
                value = Convert.ToUInt32(
                    Microsoft.Win32.Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                        "OpenZenleRenTimes",
                        0)
                    );
                value++;
                Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                    "OpenZenleRenTimes",
                    value,
                    Microsoft.Win32.RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return value;
        }

        /// <summary>
        /// No try here, so failures reach the caller, as in SetZenleRenRegistryValue.
        /// </summary>
        public void SetZenleRenBIRegistryValue(uint value)
        {
            Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSoftwareManager",
                    "ZenleRenBI",
                    value,
                    Microsoft.Win32.RegistryValueKind.DWord);
        }


        /// <summary>
        /// Reads Rid from a different key tree than the other registry helpers. It returns null
        /// when the key is missing and empty when only the value is missing; a non-string value
        /// makes the cast throw into the catch, which also leaves it empty.
        /// </summary>
        public string GetZenleRenRidValueFromRegistry()
        {
            string value = string.Empty;
            try
            {
                value = (string)Microsoft.Win32.Registry.GetValue(
                        @"HKEY_LOCAL_MACHINE\SOFTWARE\ZenleRen\PEF\OEM",
                        "Rid",
                        string.Empty);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
            }
            return value;

        }


        /// <summary>
        /// The result depends only on InstallStatus under the OEM key being "0", "1" or "2";
        /// DisplayName and DisplayVersion from the Uninstall key are read only for logging. Each
        /// read has its own try, so a failure in the first read does not skip the status check.
        /// </summary>
        public bool CheckZenleRenInstalledState()
        {
            bool released = false;
            string displayname = string.Empty;
            string install_version = string.Empty;
            string install_status = string.Empty;

            try
            {

                // get MSC DisplayName
                displayname = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MSC",
                    "DisplayName",
                    string.Empty);
                install_version = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\MSC",
                    "DisplayVersion",
                    string.Empty);

                if (!string.IsNullOrEmpty(displayname) && !string.IsNullOrEmpty(install_version))
                {
                    BRIVERIA.Tool.Log.Write(classname, "DisplayName: " + displayname + ", DisplayVersion: " + install_version);
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
            }

            try
            {
                install_status = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\ZenleRen\MSC\OEM",
                    "InstallStatus",
                    string.Empty);
                if (!string.IsNullOrEmpty(install_status))
                {
                    BRIVERIA.Tool.Log.Write(classname, "InstallStatus: " + install_status);
                    // This is an exact string match, so values such as " 1" or "3" leave released
                    // false.
                    if(install_status =="0" || install_status =="1" || install_status == "2")
                    {
                        released = true;
                    }
                }
                
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
            }

            BRIVERIA.Tool.Log.Write(classname, String.Format("CheckZenleRenInstalledState={0}", released));
            return released;
        }

        /// <summary>
        /// Asks the ACPI WMI manager about device id 0x00130014 and sets the MB flag only when the
        /// call succeeds and bit 16 of the returned value is set. For example, 0x00010000 gives
        /// true and 0x0000FFFF gives false. An exception leaves bHasId false, so the flag is
        /// cleared rather than kept from an earlier call.
        /// </summary>
        public void CheckMBProduct()
        {
            bool bHasId = false;
            uint id = 0x00130014;
            uint value = 0;
            try
            {
                bHasId = AcpiWmiManager.Instance.GetNBDeviceStatus(id, ref value);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            if (bHasId && (((value >> 16) & 1) == 1))
            {
                bIsMbProduct = true;
            }
            else
            {
                bIsMbProduct = false;
            }
            BRIVERIA.Tool.Log.Write(classname, String.Format("bIsMbProduct={0}, bHasId={1}, value=0x{2}", bIsMbProduct, bHasId, value.ToString("X8")));
        }

        /// <summary>
        /// Refreshes bIsMbProduct first, then takes the BIOS serial for non-MB machines and the
        /// baseboard serial for MB machines. With several rows or properties the last one read
        /// wins; no rows or an exception give an empty string.
        /// </summary>
        public string GetComputerSerialNumber()
        {
            string SerialNumber = string.Empty;
            try
            {
                CheckMBProduct();
                if (!bIsMbProduct)
                {
                    BRIVERIA.Tool.Log.Write(classname, "GetComputerSerialNumber from Type1");
                    ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(
                        "SELECT SerialNumber FROM Win32_BIOS");
                    //Execute the query 
                    foreach (ManagementObject wmi_HD in searcher.Get())
                    {
                        foreach (PropertyData data in wmi_HD.Properties)
                        {
                            SerialNumber = data.Value.ToString();
                        }
                    }
                    searcher.Dispose();
                }
                else
                {
                    BRIVERIA.Tool.Log.Write(classname, "GetComputerSerialNumber from Type2");
                    ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher(
                        "SELECT SerialNumber FROM Win32_BaseBoard");
                    //Execute the query 
                    foreach (ManagementObject wmi_HD in searcher.Get())
                    {
                        foreach (PropertyData data in wmi_HD.Properties)
                        {
                            SerialNumber = data.Value.ToString();
                        }
                    }
                    searcher.Dispose();
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }
            BRIVERIA.Tool.Log.Write(classname, "GetComputerSerialNumber=" + SerialNumber);
            return SerialNumber;
        }

        /// <summary>
        /// Reads BaseBoardProduct from MS_SystemInformation in the root\WMI namespace; the local
        /// variable named SerialNumber holds that product string. The last value read wins, and the
        /// result is empty when there are no rows or an error occurs.
        /// </summary>
        public string GetModelName()
        {
            string SerialNumber = string.Empty;
            try
            {
                using (ManagementObjectSearcher searcher =
                    new ManagementObjectSearcher("root\\WMI", "SELECT BaseBoardProduct FROM MS_SystemInformation"))
                using (ManagementObjectCollection wmi_HD_M = searcher.Get())
                {
                    //Execute the query 
                    foreach (ManagementObject wmi_HD in wmi_HD_M)
                    {
                        foreach (PropertyData data in wmi_HD.Properties)
                        {
                            SerialNumber = data.Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return SerialNumber;
        }

        /// <summary>
        /// Takes the text after the last space and keeps the characters before its first digit:
        /// "ABC G513QM" gives "G513QM", then "G". Without a space, or with only a leading one, the
        /// whole name is used. When there is no digit, the failed Match has Index 0, so the result
        /// is empty, as it is for an empty model name.
        /// </summary>
        public string GetModelSeries()
        {
            string model_name = GetModelName();
            string model_series = string.Empty;
            try
            {
                int index = model_name.LastIndexOf(' ');

                if (index > 0)
                    model_series = model_name.Substring(index + 1);
                else
                    model_series = model_name;

                Regex reg = new Regex(@"\d");
                model_series = model_series.Substring(0, reg.Match(model_series).Index);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return model_series;
        }

        /// <summary>
        /// Appends the UBR registry value to the WMI Version string, so "10.0.19045" with UBR 3803
        /// gives "10.0.19045.3803". The WMI query sits outside the try, so its errors reach the
        /// caller. A missing key or UBR value throws inside the try and leaves the plain WMI
        /// version.
        /// </summary>
        public string GetOSVersion()
        {
            string OSVersion = "Unknown";
            // We can't get UBR by WMI.
            using (ManagementObjectSearcher searcher =
                new ManagementObjectSearcher("SELECT Version FROM Win32_OperatingSystem"))
            {
                foreach (ManagementObject wmi in searcher.Get())
                {
                    foreach (PropertyData data in wmi.Properties)
                    {
                        OSVersion = data.Value.ToString();
                    }
                }
            }

            try
            {
                using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion"))
                {
                    OSVersion = OSVersion + "." + key.GetValue("UBR").ToString();
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }


            return OSVersion;
        }

        /// <summary>
        /// Classifies the machine in priority order. The MB flag wins first. Next, a series
        /// starting with G, F or NR picks a ROG line. After that, L, P or B picks a commercial
        /// line. Enclosure 10, 30, 31 or 32 selects the notebook variant and 3 selects desktop; 13
        /// selects AIO, for commercial only. Any unmatched combination or an exception keeps
        /// NoteBook. For example, "P" with enclosure 13 gives Commerical_AIO, while "G" with 13
        /// stays NoteBook.
        /// </summary>
        public uint GetBRIVERIA_BU_Code()
        {
            BriveriaProductLine productLine = BriveriaProductLine.NoteBook;
            try
            {
                string sModelSeries = GetModelSeries();
                uint SysEncType = GetSystemEnclosureType();
                // GetModelSeries and GetSystemEnclosureType swallow their own errors, so an empty
                // series or an enclosure of 0 falls through to NoteBook.
                CheckMBProduct();

                // MB / BRIVERIA Core / Mother Board
                if ( bIsMbProduct )
                {
                    productLine = BriveriaProductLine.MB;
                }
                // ROG
                else if (sModelSeries.StartsWith("G") ||
                    sModelSeries.StartsWith("F") ||
                    sModelSeries.StartsWith("NR")
                    )
                {
                    if (SysEncType == 10 ||
                        SysEncType == 30 ||
                        SysEncType == 31 ||
                        SysEncType == 32
                        )
                    {
                        productLine = BriveriaProductLine.ROG_NoteBook;
                    }
                    else if (SysEncType == 3)
                    {
                        productLine = BriveriaProductLine.ROG_DT;
                    }
                }
                else if (// Commercial
                         sModelSeries.StartsWith("L") ||
                         sModelSeries.StartsWith("P") ||
                         sModelSeries.StartsWith("B")
                         )
                {
                    if (SysEncType == 10 ||
                        SysEncType == 30 ||
                        SysEncType == 31 ||
                        SysEncType == 32
                        )
                    {
                        productLine = BriveriaProductLine.Commerical_NoteBook;
                    }
                    else if (SysEncType == 3)
                    {
                        productLine = BriveriaProductLine.Commerical_DT;
                    }
                    else if (SysEncType == 13)
                    {
                        productLine = BriveriaProductLine.Commerical_AIO;
                    }
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return (uint)productLine;
        }

        /// <summary>
        /// Maps the cached rid_value to a two-letter line code; NoteBook and any value not listed
        /// in the switch give "NB". It depends on rid_value already being assigned, as the
        /// constructor ensures.
        /// </summary>
        public string GetBRIVERIA_ProductLineString()
        {
            BriveriaProductLine product = (BriveriaProductLine)rid_value;
            string sProduct = String.Empty;
            switch (product)
            {
                case BriveriaProductLine.Commerical_AIO:
                    sProduct = "PT";
                    break;
                case BriveriaProductLine.Commerical_DT:
                    sProduct = "PF";
                    break;
                case BriveriaProductLine.Commerical_NoteBook:
                    sProduct = "TX";
                    break;
                case BriveriaProductLine.ROG_NoteBook:
                    sProduct = "NR";
                    break;
                case BriveriaProductLine.ROG_DT:
                    sProduct = "PD";
                    break;
                case BriveriaProductLine.MB:
                    sProduct = "MB";
                    break;
                default:
                    sProduct = "NB";
                    break;
            }

            return sProduct;
        }

        /// <summary>
        /// Decides on each call whether telemetry may be sent. disableBI.txt blocks sending even
        /// when a debug file exists, and either debug file allows it. Otherwise the enclosure type
        /// and the serial number decide.
        /// </summary>
        public bool CheckIfDoSendBI()
        {
            string sfolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                    + CalbeRen.Core.CoreCommonDataPath;
            string disableFile = sfolderPath + "disableBI.txt";
            string debugFile = sfolderPath + "debugBI.txt";
            string debugMpFile = sfolderPath + "debugMpBI.txt";

            if (File.Exists(disableFile))
                return false;
            if (File.Exists(debugFile))
                return true;
            if (File.Exists(debugMpFile))
                return true;
            uint sensorType = GetSystemEnclosureType();
            string serialNumber = GetComputerSerialNumber();
            // For the listed enclosure types, sending needs a serial that is 15 characters long
            // once spaces are removed and whose characters at index 2 and 3 of the unstripped
            // string are not "NT". "ABCDEFGHIJKLMNO" passes and "ABNTEFGHIJKLMNO" does not. Every
            // other enclosure type is allowed, including 0 from a failed SMBIOS read.
            if ((sensorType == 10 ||
                    sensorType == 30 ||
                    sensorType == 31 ||
                    sensorType == 32 ||
                    sensorType == 138 ||
                    sensorType == 158 ||
                    sensorType == 159 ||
                    sensorType == 160))
            {
                if (serialNumber.Replace(" ", string.Empty).Length == 15 && !serialNumber.Substring(2, 2).Equals("NT"))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                // NOT FOR Sever/Handpheld center device
                return true;
        }

        /// <summary>
        /// Returns null when the key is missing. When the value is missing or not a string, casting
        /// the returned object throws into the catch and an empty string is returned.
        /// </summary>
        public string GetDadCheckerNoRetry()
        {
            string DadCheckerNoRetry = "";
            try
            {
                DadCheckerNoRetry = (string)Microsoft.Win32.Registry.GetValue(
                    @"HKEY_LOCAL_MACHINE\SOFTWARE\ZenleRenStub\DAD_LeaveBehind",
                    "NoRetry",
                    0);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }
            return DadCheckerNoRetry;
        }

        /// <summary>
        /// Only tests whether the subkey opens read-only; none of its values are read, and the key
        /// is closed immediately.
        /// </summary>
        public bool GetDAD_LeaveBehindSubkey()
        {
            bool gotIt = false;
            Microsoft.Win32.RegistryKey rk = null;
            try
            {
                Microsoft.Win32.RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                String keyName = @"SOFTWARE\ZenleRenStub\DAD_LeaveBehind";
                rk = hklm.OpenSubKey(keyName, false);
                if (rk != null)
                {
                    gotIt = true;
                    rk.Close();
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message);
            }

            return gotIt;
        }
    }
}
