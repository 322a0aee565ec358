/*
 * Keeps country code tables in one shared instance and answers lookups between names, local names,
 * and two- and three-letter codes. The main list is downloaded through loadCountryCodeList, which
 * hands one task to concurrent callers and starts a new one only when a finished load left the
 * list empty. Every lookup first awaits GetCountryCodeList, and the derived name lists and
 * dictionaries are built from it on first use and then cached. A separate TMSS list is read from a
 * packaged XML file. Reset replaces the shared instance, so the next GetInstance starts with empty
 * caches.
 */
using Windows.Data.Json;
using Windows.Storage;
using Windows.Data.Xml.Dom;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CydaVia.Api.MemberCenter;

namespace CydaVia.Api.CountryCode
{
    public class GetCountryCode
    {
        // Variables
        private const string className = "GetCountryCode";

        /// <summary>
        /// Shared instance returned by GetInstance and replaced by Reset.
        /// </summary>
        private static GetCountryCode CountryData = null;

        /// <summary>
        /// Maps local name to three-letter code; it is filled once by GetLang3HashMap.
        /// </summary>
        private Dictionary<String, String> _langthree = new Dictionary<String, String>();
        /// <summary>
        /// Maps English name to two-letter code; it is filled once by GetLang2HashMap.
        /// </summary>
        private Dictionary<String, String> _langtwo = new Dictionary<String, String>();

        /// <summary>
        /// Main list, filled in place by the loaders. Since getCountryCodebyXML returns this same
        /// object, assigning its result back keeps one list.
        /// </summary>
        private List<CountryCodeItem> CountryCodeList = new List<CountryCodeItem>();

        /// <summary>
        /// In-flight or finished download, kept so concurrent callers await the same work rather
        /// than starting their own.
        /// </summary>
        private Task<List<CountryCodeItem>> _countryCodeLoad = null;
        private readonly object _countryCodeLoadLock = new object();

        private List<CountryCodeItem> TmssCountryCodeList = new List<CountryCodeItem>();
        private List<string> CountryNameList = new List<string>();
        private List<string> LocalCountryNameList = new List<string>();

        /// <summary>
        /// Fallback local name for China, overwritten by the CHN entry's local name after a
        /// successful download.
        /// </summary>
        private string _CNCountryLocal = "China(中国)"; // 把中国后面的"(" 统一成半角输入

        /// <summary>
        /// 构造函数
        /// </summary>
        private GetCountryCode()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static GetCountryCode GetInstance()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetInstance");
            if (CountryData == null)
            {
                CountryData = new GetCountryCode();
            }
            MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "GetInstance");
            return CountryData;
        }

        /// <summary>
        /// 重置单例，实现重新切换语言
        /// </summary>
        public void Reset()
        {
            // Only the static field changes. The instance Reset is called on, and anyone still
            // holding it, keep their cached data.
            CountryData = new GetCountryCode();
        }

        /// <summary>
        /// 从服务器获取国家代码列表
        /// </summary>
        /// <returns></returns>
        private async Task<List<CountryCodeItem>> getCountryCodebyXML()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "getCountryCodebyXML");
            try
            {
                // Each element must be an object with string "country", "Country_2D" and
                // "countryabbr" fields; any other element is skipped without notice.
                JsonArray arrResults = await ApiUtility.GetResults<JsonArray>(new GetRegionListFromBriveria());
                foreach (IJsonValue item in arrResults)
                {
                    if (item.ValueType == JsonValueType.Object)
                    {
                        JsonObject obj = item.GetObject();
                        if (obj.ContainsKey("country") && obj.GetNamedValue("country").ValueType == JsonValueType.String && obj.ContainsKey("Country_2D") && obj.GetNamedValue("Country_2D").ValueType == JsonValueType.String && obj.ContainsKey("countryabbr") && obj.GetNamedValue("countryabbr").ValueType == JsonValueType.String)
                        {
                            char[] charsToTrim = { '\n', '\"' };
                            // "country_local" is optional. It is trimmed of leading and trailing
                            // newlines and double quotes, so "\"Y\"\n" becomes Y.
                            string country_local = obj.GetNamedValue("country_local", JsonValue.CreateNullValue()).ValueType == JsonValueType.String ? obj.GetNamedString("country_local", "").Trim(charsToTrim) : "";
                            // The local name is the English name with the local name in
                            // parentheses, for example country X with local Y gives "X(Y)". With
                            // no local name it is just X.
                            CountryCodeList.Add(new CountryCodeItem(obj.GetNamedString("country"), obj.GetNamedString("Country_2D"), obj.GetNamedString("countryabbr"), obj.GetNamedString("country") + (string.IsNullOrWhiteSpace(country_local) ? "" : "(" + country_local + ")")));
                        }
                    }
                }
                // 解决中国本地话名称的半角、全角问题
                int indexOfChina = CountryCodeList.FindIndex(region => region.LangThree == "CHN");
                // Uses the downloaded CHN local name so it matches the list's own spelling.
                if (indexOfChina != -1)
                {
                    _CNCountryLocal = CountryCodeList[indexOfChina].LocalName;
                }
            }
            catch (Exception e)
            {
                // After a failure, whatever was appended before it is still returned. An empty
                // result lets loadCountryCodeList start a new download on the next call.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetCountryCode :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "getCountryCodebyXML");
            }
            
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "getCountryCodebyXML");
            return CountryCodeList;
        }

        /// <summary>
        /// 读取安装目录下面的country_table.xml文件
        /// </summary>
        /// <returns></returns>
        private async Task<List<CountryCodeItem>> getCountryCodebyXMLBack()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "getCountryCodebyXMLBack");
            try
            {
                // Reads the packaged country_table.xml. Each Country element needs Code2, Code and
                // Local children; a missing one yields a null item, and reading its InnerText
                // throws into the catch below.
                var stFile = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("Assets\\TaldeNoCountryCodeFiles\\country_table.xml");
                XmlDocument xmlDoc = await XmlDocument.LoadFromFileAsync(stFile);
                XmlNodeList CountryList = xmlDoc.DocumentElement.GetElementsByTagName("Country");
                for (uint i = 0; i < CountryList.Length; i++)
                {
                    XmlElement CountryEle = (XmlElement)CountryList.Item(i);
                    CountryCodeList.Add(new CountryCodeItem(CountryEle.GetAttribute("name"),
                        ((IXmlNodeSerializer)CountryEle.GetElementsByTagName("Code2").Item(0)).InnerText,
                        ((IXmlNodeSerializer)CountryEle.GetElementsByTagName("Code").Item(0)).InnerText,
                        ((IXmlNodeSerializer)CountryEle.GetElementsByTagName("Local").Item(0)).InnerText));
                }

                MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "getCountryCodebyXMLBack");
                return CountryCodeList;
            }
            catch (Exception e)
            {
                // Function can not throw exception
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "getCountryCodebyXMLBack");
                // A new empty list is returned, but entries already appended to CountryCodeList
                // before the failure stay there.
                return new List<CountryCodeItem>();
            }
        }

        /// <summary>
        /// Shares one running download among concurrent callers.
        /// </summary>
        private Task<List<CountryCodeItem>> loadCountryCodeList()
        {
            // The lock makes the check and the creation of the task happen together, so only one
            // download can be started at a time.
            lock (_countryCodeLoadLock)
            {
                // A new download starts only if none was ever started, or if the last one finished
                // and left the list empty. A running download is always shared.
                if (_countryCodeLoad == null || (_countryCodeLoad.IsCompleted && (CountryCodeList == null || CountryCodeList.Count == 0)))
                {
                    _countryCodeLoad = getCountryCodebyXML();
                }
                return _countryCodeLoad;
            }
        }

        /// <summary>
        /// 获取所有countryCode信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<CountryCodeItem>> GetCountryCodeList()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetCountryCodeList");
            if (CountryCodeList == null || CountryCodeList.Count == 0)
            {
                // When the list is empty, the load runs; when it already holds entries, the call
                // returns them without waiting.
                CountryCodeList = await loadCountryCodeList();
            }
            MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "GetCountryCodeList");
            return CountryCodeList;
        }

        /// <summary>
        /// 获取所有国家名称
        /// </summary>
        /// <returns></returns>
        public async Task<List<String>> GetCountryNameList()
        {
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            // The names are built only once. If the main list was still empty, nothing is added
            // and the build is tried again on the next call.
            if (CountryNameList == null || CountryNameList.Count == 0)
            {
                foreach (CountryCodeItem item in countryCodeList)
                {
                    CountryNameList.Add(item.Name);
                }
            }
            return CountryNameList;
        }

        /// <summary>
        /// 获取所有本地名称
        /// </summary>
        /// <returns></returns>
        public async Task<List<String>> GetLocalCountryNameList()
        {
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            if (LocalCountryNameList == null || LocalCountryNameList.Count == 0)
            {
                foreach (CountryCodeItem item in countryCodeList)
                {
                    LocalCountryNameList.Add(item.LocalName);
                }
            }
            return LocalCountryNameList;
        }

        /// <summary>
        /// 本地名称与LangThree的对应关系表
        /// </summary>
        /// <returns></returns>
        public async Task<Dictionary<String, String>> GetLang3HashMap()
        {
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            if (_langthree == null || _langthree.Count == 0)
            {
                foreach (CountryCodeItem item in countryCodeList)
                {
                    // Dictionary.Add throws ArgumentException on a repeated key, so two entries
                    // with the same local name make this call fail.
                    _langthree.Add(item.LocalName, item.LangThree);
                }
            }
            return _langthree;
        }

        /// <summary>
        /// 根据国家名称与LangTwo的对应关系表
        /// </summary>
        /// <returns></returns>
        public async Task<Dictionary<String, String>> GetLang2HashMap()
        {
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            if (_langtwo == null || _langtwo.Count == 0)
            {
                foreach (CountryCodeItem item in countryCodeList)
                {
                    // Same rule as above: two entries with the same English name make Add throw.
                    _langtwo.Add(item.Name, item.LangTwo);
                }
            }
            return _langtwo;
        }

        /// <summary>
        /// 根据LangThree获取LangTwo
        /// </summary>
        /// <param name="lang3"></param>
        /// <returns></returns>
        public async Task<String> GetLang2from3(String lang3)
        {
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            foreach (CountryCodeItem itr in countryCodeList)
            {
                // String.Equals compares ordinally and is case-sensitive. The first match wins,
                // and no match gives an empty string.
                if (itr.LangThree.Equals(lang3))
                {
                    return itr.LangTwo;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据LangThree获取Name
        /// </summary>
        /// <param name="lang3"></param>
        /// <returns></returns>
        public async Task<String> GetNamefromLang3(String lang3)
        {
            // The same linear scan as GetLang2from3, returning the English name instead.
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            foreach (CountryCodeItem itr in countryCodeList)
            {
                if (itr.LangThree.Equals(lang3))
                {
                    return itr.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 根据LangTwo获取LangThree
        /// </summary>
        /// <param name="lang2"></param>
        /// <returns></returns>
        public async Task<String> GetLang3from2(String lang2)
        {
            // Searches by two-letter code; callers get an empty string when nothing matches.
            List<CountryCodeItem> countryCodeList = await GetCountryCodeList();
            foreach (CountryCodeItem itr in countryCodeList)
            {
                if (itr.LangTwo.Equals(lang2))
                {
                    return itr.LangThree;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 读取支持TMSS的国家代码表TmssCountryCodeList
        /// </summary>
        private async Task<List<CountryCodeItem>> getTmssCountryCodebyXML()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "getTmssCountryCodebyXML");
            try
            {
                var stFile = await Windows.ApplicationModel.Package.Current.InstalledLocation.GetFileAsync("Assets\\TaldeNoCountryCodeFiles\\tmss_country_table.xml");
                XmlDocument xmlDoc = await XmlDocument.LoadFromFileAsync(stFile);
                XmlNodeList CountryList = xmlDoc.DocumentElement.GetElementsByTagName("Country");
                for (uint i = 0; i < CountryList.Length; i++)
                {
                    XmlElement CountryEle = (XmlElement)CountryList.Item(i);
                    // TMSS entries carry only a name and a three-letter code; their two-letter
                    // code and local name are empty.
                    TmssCountryCodeList.Add(new CountryCodeItem(CountryEle.GetAttribute("name"),
                        string.Empty,
                        ((IXmlNodeSerializer)CountryEle.GetElementsByTagName("Code").Item(0)).InnerText,
                        ""));
                }

                MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "getTmssCountryCodebyXML");
                return TmssCountryCodeList;
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "getTmssCountryCodebyXML");
                // An empty list is returned on failure, and GetTmssCountryList then reads the file
                // again on its next call.
                return new List<CountryCodeItem>();
            }
        }

        /// <summary>
        /// 获取Tmss的所有countryCode信息
        /// </summary>
        /// <returns></returns>
        public async Task<List<CountryCodeItem>> GetTmssCountryList()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetTmssCountryList");
            // The file is read only while the cached list is empty.
            if (TmssCountryCodeList == null || TmssCountryCodeList.Count == 0)
            {
                TmssCountryCodeList = await getTmssCountryCodebyXML();
            }
            MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "GetTmssCountryList");
            return TmssCountryCodeList;
        }

        /// <summary>
        /// 根据Lang3 获取本地名称
        /// </summary>
        public async Task<string> GetCountryLocalName(string lang3)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetCountryLocalName");
            // Uses the same shared load as GetCountryCodeList, so it never starts a second
            // download while one is running.
            if (CountryCodeList == null || CountryCodeList.Count == 0)
            {
                CountryCodeList = await loadCountryCodeList();
            }
            // Exact ordinal match on the three-letter code; no match gives an empty string.
            int index = CountryCodeList.FindIndex(region => region.LangThree == lang3);

            MetroEventSource.Log.FunctionReturn(className, ReturnCode.None, "GetCountryLocalName");
            if (index != -1)
            {
                return CountryCodeList[index].LocalName;
            }
            else { return ""; }

        }
    }
}
