/*
 * Supplies the list of plug-in modules for the hamburger menu, each with a DLL path and a set of
 * string flags such as "0" or "1". The list comes either from a JSON file, parsed key by key into
 * the item array, or from a built-in set of three modules. When the file path finds nothing
 * usable, the result is an object whose item array is null.
 */
using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CustomerSupport.Utils
{
    public class ConfigJsonObject
    {
        public HamburgerMenuMainItem[] HamburgerMenuMainItem { get; set; }
    }

    public class HamburgerMenuMainItem
    {
        public String moduleName { get; set; }
        public String dllPath { get; set; }
        public String supportNoService { get; set; }
        public String supportNonBRIVERIA { get; set; }
        public String supportBRIVERIA1000 { get; set; }
        public String supportBRIVERIA2018 { get; set; }
        public String supportMB { get; set; }
        public String supportS { get; set; }
    }

    class ConfigManager
    {
        public static ConfigJsonObject ReadConfigJsonFile(string filePath)
        {
            // An empty path means Config.json beside the running executable: for C:\App\Tool.exe
            // the cut after the last backslash gives C:\App\Config.json.
            if (filePath == "")
            {
                String ModuleFullPath = Process.GetCurrentProcess().MainModule.FileName;
                filePath = ModuleFullPath.Substring(0, ModuleFullPath.LastIndexOf("\\") + 1) + "Config.json";
            }
            ConfigJsonObject ret = new ConfigJsonObject();
            try
            {
                using (StreamReader r = new StreamReader(filePath))
                {
                    ret = LoadConfig(r.ReadToEnd());
                }
            }
            catch (Exception ex)
            {
                // A missing file, an unreadable file or malformed JSON is only written to the
                // console, and the caller gets an object whose item array is null.
                Console.WriteLine(ex.Message);
            }
            return ret;
        }

        public static ConfigJsonObject LoadConfig(string jsonString)
        {
            ConfigJsonObject ret = new ConfigJsonObject();
            // Parsing happens outside the try, so malformed JSON throws to the caller instead of
            // being swallowed here.
            JObject JObjOption = JObject.Parse(jsonString);
            try
            {
                // Without this key the item array stays null.
                if (JObjOption.ContainsKey("HamburgerMenuMainItem"))
                {
                    var OptionalModule = (JArray)JObjOption["HamburgerMenuMainItem"];
                    // The array is sized to the JSON count up front. If an element is not an
                    // object, or lacks any of the eight keys, the cast or ToString call throws and
                    // the empty catch swallows it; the slots from that element onward stay null.
                    ret.HamburgerMenuMainItem = new HamburgerMenuMainItem[OptionalModule.Count];
                    int i = 0;
                    foreach (JObject content in OptionalModule)
                    {
                        ret.HamburgerMenuMainItem[i] = new HamburgerMenuMainItem
                        {
                            moduleName = content["moduleName"].ToString(),
                            dllPath = content["dllPath"].ToString(),
                            supportNoService = content["supportNoService"].ToString(),
                            supportNonBRIVERIA = content["supportNonBRIVERIA"].ToString(),
                            supportBRIVERIA1000 = content["supportBRIVERIA1000"].ToString(),
                            supportBRIVERIA2018 = content["supportBRIVERIA2018"].ToString(),
                            supportMB = content["supportMB"].ToString(),
                            supportS = content["supportS"].ToString(),
                        };
                        i++;
                    }
                }
            }
            catch (Exception)
            {

            }
            return ret;
        }

        /// <summary>
        /// Ignores any file and returns three fixed modules with relative DLL paths, each with its
        /// own combination of flags.
        /// </summary>
        public static ConfigJsonObject ReadConfigJsonFile()
        {
            ConfigJsonObject ret = new ConfigJsonObject();
            ret.HamburgerMenuMainItem = new HamburgerMenuMainItem[3];
            ret.HamburgerMenuMainItem[0] = new HamburgerMenuMainItem
            {
                moduleName = "SystemDiagnosis",
                dllPath = "..\\ModuleDll\\SystemDiagnosis\\BriveriaSystemDiagnosis.dll",
                supportNoService = "0",
                supportNonBRIVERIA = "0",
                supportBRIVERIA1000 = "1",
                supportBRIVERIA2018 = "1",
                supportMB = "1",
                supportS = "0",
            };

            ret.HamburgerMenuMainItem[1] = new HamburgerMenuMainItem
            {
                moduleName = "LiveUpdate",
                dllPath = "..\\ModuleDll\\LiveUpdate\\BriveriaLiveUpdate.dll",
                supportNoService = "1",
                supportNonBRIVERIA = "0",
                supportBRIVERIA1000 = "1",
                supportBRIVERIA2018 = "1",
                supportMB = "0",
                supportS = "0",
            };

            ret.HamburgerMenuMainItem[2] = new HamburgerMenuMainItem
            {
                moduleName = "Switch",
                dllPath = "..\\ModuleDll\\Switch\\BriveriaSwitch.dll",
                supportNoService = "0",
                supportNonBRIVERIA = "0",
                supportBRIVERIA1000 = "1",
                supportBRIVERIA2018 = "1",
                supportMB = "0",
                supportS = "1",
            };
            return ret;
        }
    }
}
