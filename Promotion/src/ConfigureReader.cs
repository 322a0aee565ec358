/*
 * Supplies the list of menu modules, each a name, a DLL path and one support flag per device
 * status held as a string. The list comes either from a fixed two-entry table or from a JSON file
 * deserialized with Newtonsoft.Json. PromotionPlugin filters these entries by the current device
 * status to decide which child plugin DLLs belong in its menu.
 */
using System;
using System.IO;
using Newtonsoft.Json;

namespace Promotion
{
    /// <summary>
    /// Root of the JSON document; the array may be null when a file could not be read or had no
    /// matching key.
    /// </summary>
    public class ConfigJsonObject
    {
        public HamburgerMenuMainItem[] HamburgerMenuMainItem { get; set; }
    }

    public class HamburgerMenuMainItem
    {
        public string moduleName { get; set; }
        public string dllPath { get; set; }
        /// <summary>
        /// The support flags are strings, and only the exact value "1" counts as supported in
        /// PromotionPlugin.InitChildPluginPath, so "0", null or any other text all mean
        /// unsupported.
        /// </summary>
        public string supportNoService { get; set; }
        public string supportBRIVERIA1000 { get; set; }
        public string supportBRIVERIA2018 { get; set; }
        public string supportMB { get; set; }
        public string supportS { get; set; }
        public string supportNonBriveria { get; set; }
    }

    class ConfigManager
    {
        /// <summary>
        /// Built-in module table used by the PromotionPlugin constructor instead of reading a file
        /// from disk.
        /// </summary>
        public static ConfigJsonObject ReadConfigJsonFile()
        {
            ConfigJsonObject configObject = new ConfigJsonObject();

            configObject.HamburgerMenuMainItem = new HamburgerMenuMainItem[2];
            // Here AppDeals is enabled only for BRIVERIA1000 and BRIVERIA2018, while MessageCenter
            // (below) is enabled for everything except MB.
            configObject.HamburgerMenuMainItem[0] = new HamburgerMenuMainItem()
            {
                moduleName = "AppDeals",
                dllPath = "..\\ModuleDll\\AppDeals\\BriveriaAPPDeals.dll",
                supportNoService = "0",
                supportNonBriveria = "0",
                supportBRIVERIA1000 = "1",
                supportBRIVERIA2018 = "1",
                supportMB = "0",
                supportS = "0"
            };
            configObject.HamburgerMenuMainItem[1] = new HamburgerMenuMainItem()
            {
                moduleName = "MessageCenter",
                dllPath = "..\\ModuleDll\\MessageCenter\\BriveriaNews.dll",
                supportNoService = "1",
                supportNonBriveria = "1",
                supportBRIVERIA1000 = "1",
                supportBRIVERIA2018 = "1",
                supportMB = "0",
                supportS = "1"
            };

            return configObject;
        }

        public static ConfigJsonObject ReadConfigJsonFile(string filePath)
        {
            // Only an empty string selects the default path; for an executable at C:\App\Host.exe
            // it becomes C:\App\Config.json.
            if (filePath == "")
            {
                string path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                filePath = path.Substring(0, path.LastIndexOf("\\") + 1) + "Config.json";
            }
            ConfigJsonObject configObject = new ConfigJsonObject();
            try
            {
                using (StreamReader r = new StreamReader(filePath))
                {
                    string json = r.ReadToEnd();

                    configObject = JsonConvert.DeserializeObject<ConfigJsonObject>(json);
                }
            }
            catch (Exception ex)
            {
                // On any failure the log is written and the freshly created object is returned, so
                // callers get a non-null object whose HamburgerMenuMainItem is null.
                Utils.MiscUtils.WriteExceptionLog(ex, "", "ReadConfigJsonFile");
            }

            return configObject;
        }
    }
}
