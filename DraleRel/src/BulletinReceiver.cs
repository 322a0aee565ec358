/*
 * Fetches a signed announcement feed for one app, checks its signature, parses it into items and
 * keeps only the items that apply to this device, app version, region and login state. A caller
 * gets the shared instance and calls Initial, which records app data, gathers device info and
 * checks the app name. It then calls SetRegion, and only after that GetBulletinItems or
 * GetBulletinItemsWithLocalData; either fetch throws NotInitializedException if a step is missing.
 * Both fetch paths share one pipeline: signature check in Decrypt, parsing into AllItems,
 * FilterBulletinItems, then marking items that ReadManager has recorded as read. Fields set by
 * Initial, SetRegion, SetSMode and SetFilter are the state the filter reads, so changes apply from
 * the next fetch.
 */
using DraleRel.Data;
using DraleRel.Utils;
using Microsoft.IdentityModel.Tokens;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.UI.Core;

namespace DraleRel
{
    public class BulletinReceiver
    {
        /// <summary>
        /// Format placeholders are filled as {0} host suffix (".cn" when the China flag is set,
        /// else empty), {1} "Debug" or "Release", {2} language code and {3} project name. The
        /// project name therefore comes before the language in the path even though it is the last
        /// argument: with Release and "en-US" the path ends in
        /// Release/&lt;project&gt;/Announcement_en-US.jwt.
        /// </summary>
        private static readonly string ServerUrl = "https://liveupdate{0}.example/pub/BRIVERIA/APService/Notebook/BRIVERIAPromotion/{1}/{3}/Announcement_{2}.jwt";
        private static readonly string DebugFileName = "BriveriaDebug.txt";

        /// <summary>
        /// Created on the first GetInstance call and returned unchanged after that; nothing in this
        /// class resets it.
        /// </summary>
        private static BulletinReceiver _instance;
        /// <summary>
        /// Both flags must be true before either fetch method proceeds. UnInitial clears both, so
        /// SetRegion has to be called again after a fresh Initial.
        /// </summary>
        private bool _isInitialized = false;
        private bool _isRegionSet = false;
        private bool _isLogin = false;
        /// <summary>
        /// Read only by the Windows-platform IsSmode check in the filter; Initial sets it and
        /// SetSMode can override it later.
        /// </summary>
        private bool _isSMode = false;
        /// <summary>
        /// Wildcard value that the feed uses in many fields; wherever a field equals it, the filter
        /// lets that check pass.
        /// </summary>
        public const string DontCare = "Don\'t care";

        private string _ProjectName;
        private string _appVersion;
        /// <summary>
        /// Upper-cased model names matched against "Model" exclusions and connect-object
        /// inclusions. InitialStatus replaces the list, so models added before Initial are lost.
        /// </summary>
        private List<string> _deviceModels;
        private string _regionCode;
        private string _cacheFileFolderPath;
        private bool _isCN = false;
        /// <summary>
        /// Raw announcement array as parsed from the last payload, before any filtering.
        /// </summary>
        public JsonArray OriginJsonData { get; private set; }
        /// <summary>
        /// Every item parsed from the last payload, including the ones the filter rejected; each
        /// rejected item carries the reason set through SetFilterReason.
        /// </summary>
        public List<BulletinItem> AllItems { get; private set; }
        public Uri BulletinUri { get; private set; }
        /// <summary>
        /// Set to "Debug" or "Release" on each fetch; the filter reads it to decide whether
        /// unreleased items may pass.
        /// </summary>
        private string DataSource;

        /// <summary>
        /// Lazily creates the single instance on first call; every caller then shares its fields
        /// and filter state.
        /// </summary>
        public static BulletinReceiver GetInstance()
        {
            if (_instance == null)
            {
                _instance = new BulletinReceiver();
            }
            return _instance;
        }

        /// <summary>
        /// Returns the version of the assembly this code runs in, not the app version passed to
        /// Initial.
        /// </summary>
        public static string GetVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        ///  Initialize the Singleton BulletinReceiver object
        ///  appVersion: current app version
        ///  deviceModel: e.g. The device Model getted by NDP API "DeviceUtil.GetDeviceModel()" 
        ///  cacheFileFolderPath: If client want BulletinReceiver does the cache file, you should set it to a specific folder like /data/data/AppName/
        /// </summary>
        public void Initial(string appName, string appVersion, string deviceModel, string cacheFileFolderPath, bool SMode)
        {
            // Single-model overload: after the common setup, the model goes through SetFilter,
            // which ignores null or empty names and upper-cases the rest.
            UWPLog.WriteLog("BulletinReceiver.Initial start:  " + appName + " " + appVersion + " " + cacheFileFolderPath + " ");
            // Throws ProjectNameException for an unknown app name, so the model is never added in
            // that case.
            InitialStatus(appName, appVersion, cacheFileFolderPath, SMode);
            SetFilter(deviceModel, FilterOperation.AddModel);
            UWPLog.WriteLog("BulletinReceiver.Initial finished");
        }

        public static void SetLogPath(string logFolderPath)
        {
            // Only changes where UWPLog writes; the cache folder given to Initial separately sets
            // ReadManager's folder.
            UWPLog.SetLogFolderName(logFolderPath);
        }

        /// <summary>
        ///  Initialize the Singleton BulletinReceiver object
        ///  deviceModels: e.g. The device Model getted by NDP API "DeviceUtil.GetDeviceModel()" and OEM Model can combine
        /// </summary>
        public bool Initial(string appName, string appVersion, string[] deviceModels, string cacheFileFolderPath, bool SMode)
        {
            UWPLog.WriteLog("BulletinReceiver.Initial start:  " + appName + " " + appVersion + " deviceModels " + cacheFileFolderPath + " ");
            // The list of models is recreated here, so the loop below fills a fresh list. Unlike
            // SetFilter, entries are added without a null or empty check.
            InitialStatus(appName, appVersion, cacheFileFolderPath, SMode);
            foreach (string s in deviceModels)
            {
                _deviceModels.Add(s.ToUpper());
            }
            UWPLog.WriteLog("BulletinReceiver.Initial finished");
            // The only other outcome is an exception thrown from InitialStatus.
            return true;
        }

        /// <summary>
        /// Assigns all fields before the name check, so a rejected app name still leaves them set
        /// while _isInitialized stays false. The cache folder also becomes ReadManager's folder,
        /// and device info is gathered here so the filter can later read edition and local values
        /// from DeviceData.
        /// </summary>
        private bool InitialStatus(string appName, string appVersion, string cacheFileFolderPath, bool SMode)
        {
            _ProjectName = appName;
            _appVersion = appVersion;
            _isSMode = SMode;
            _deviceModels = new List<string>();
            _cacheFileFolderPath = cacheFileFolderPath;
            ReadManager.SetLogFolderName(cacheFileFolderPath);
            InitLocalDeviceInfo();

            // The name must match an entry of ProjectProductList exactly, letter case included.
            if (!ProjectProductList.Contains(appName))
            {
                UWPLog.WriteLog("BulletinReceiver.Initial failed for wrong project Name!");
                _isInitialized = false;
                throw new ProjectNameException();
            }
            _isInitialized = true;
            return true;
        }

        /// <summary>
        /// Leaves app data, device models and cached items in place; only the two gate flags are
        /// cleared.
        /// </summary>
        public void UnInitial()
        {
            UWPLog.WriteLog("BulletinReceiver.UnInitial");
            _isInitialized = false;
            _isRegionSet = false;
        }
        /// <summary>
        /// Due to the server don't understand the eu region code from NDP, so add a is isCN parameter to help develop determinate
        /// regionCode: e.g. The device region getted by NDP API "Windows.System.UserProfile.GlobalizationPreferences.HomeGeographicRegion"
        /// isCN: Indicate the current device is in China or not, if is CN will request the China server
        /// </summary>
        public void SetRegion(string regionCode, bool isCN)
        {
            // The region code is compared by exact string match with each item's region list. The
            // China flag only changes the server host, through the ".cn" suffix.
            UWPLog.WriteLog("BulletinReceiver.SetRegion: " + regionCode + " " + isCN.ToString());
            _regionCode = regionCode;
            _isCN = isCN;
            _isRegionSet = true;
        }



        public void SetSMode(bool isSMode)
        {
            UWPLog.WriteLog("SetSMode:  " + isSMode.ToString());
            _isSMode = isSMode;
        }

        public async Task<List<BulletinItem>> GetBulletinItems(string languageCode, bool IsLogin)
        {
            UWPLog.WriteLog("BulletinReceiver.GetBulletinItems start: " + languageCode);
            // Stored before the initialization check, so it changes even when the call then
            // throws.
            _isLogin = IsLogin;
            if (!_isInitialized || !_isRegionSet)
            {
                UWPLog.WriteLog("BulletinReceiver.GetBulletinItems Error: _isInitialized or _isRegionSet is null");
                throw new NotInitializedException();
            }
            try
            {
                // A file named BriveriaDebug.txt in the cache folder switches both the URL segment
                // and the filter to "Debug", and in Debug mode items whose IsRelease is false are
                // kept as well. The check runs on every call, so creating or deleting the file
                // takes effect on the next fetch.
                DataSource = File.Exists(_cacheFileFolderPath + "\\" + DebugFileName) ? "Debug" : "Release";
                // Selects the host; see ServerUrl for how the four values fill the placeholders.
                var status = _isCN ? ".cn" : "";
                var uriString = string.Format(ServerUrl, status, DataSource, languageCode, _ProjectName);
                BulletinUri = new Uri(uriString, UriKind.Absolute);
                UWPLog.WriteLog("URI : " + uriString);

                // Reset before the request, so after a connection failure AllItems is empty rather
                // than holding the previous result.
                AllItems = new List<BulletinItem>();
                HttpResponseMessage result;
                try
                {
                    // Any failure, timeout included, is turned into ConnectionFailedException so
                    // callers can tell network trouble from bad data.
                    result = await HttpGet(BulletinUri);
                }
                catch (Exception ex)
                {   

                    UWPLog.WriteLog("HttpGet : " + ex.Message);
                    throw new ConnectionFailedException();
                }

                if (result.IsSuccessStatusCode)
                {
                    byte[] responseBodyAsByteArray = await result.Content.ReadAsByteArrayAsync(); // Load bytes into buffer
                    // The response body is the signed token text, decoded as UTF-8 before
                    // signature checking.
                    string responseBodyAsEncryptText = Encoding.UTF8.GetString(responseBodyAsByteArray, 0, responseBodyAsByteArray.Length); // Get source text
                    UWPLog.WriteDebugLog("responseBodyAsEncryptText : " + responseBodyAsEncryptText);
                    // Decrypt signals a failed signature or a missing claim by returning an empty
                    // string rather than by throwing. The parse on the next line then fails and
                    // ends in the general catch as APIServerException.
                    string orgResultJsonString = Decrypt(responseBodyAsEncryptText);
                    OriginJsonData = JsonArray.Parse(orgResultJsonString);
                    this.AllItems = BulletinItem.GetItemListByJsonObject(OriginJsonData);
                    var vaildItems = new List<BulletinItem>();

                    if (AllItems == null)
                    {
                        UWPLog.WriteLog("GetBulletinItems Error: GetItemListByJsonObject result is null");
                        throw new APIServerException();
                    }
                    // Fills vaildItems in the same order as AllItems, keeping only items that pass
                    // every check.
                    await FilterBulletinItems(vaildItems);

                    try
                    {
                        // Marks each kept item as read when its AnnBaseId, as text, equals an id
                        // stored by ReadManager. Any error while reading that store becomes
                        // LocalFileException.
                        if (vaildItems.Count > 0)
                        {
                            var readUidList = ReadManager.GetReadItems();
                            foreach (var item in vaildItems)
                            {
                                foreach (var uid in readUidList)
                                {
                                    if (item.AnnBaseId.ToString() == uid)
                                    {
                                        item.SetReadProperty(true);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UWPLog.WriteLog("GetBulletinItems Exception: " + ex.Message);
                        UWPLog.WriteLog(ex.StackTrace);
                        throw new LocalFileException();
                    }

                    UWPLog.WriteLog("GetBulletinItems finished, items count: " + vaildItems.Count.ToString());

                    return vaildItems;
                }
                else
                {
                    UWPLog.WriteLog("BulletinReceiver.GetBulletinItems Error: IsSuccessStatusCode is false");
                    throw new NoDataInServerException();
                }
            }
            catch (APIServerException)
            {
                throw;
            }
            catch (ConnectionFailedException)
            {
                throw;
            }
            catch (NoDataInServerException)
            {
                throw;
            }
            catch (LocalFileException)
            {
                throw;
            }
            catch (Exception ex)
            {
                UWPLog.WriteLog("BulletinReceiver.GetBulletinItems Exception: " + ex.Message);
                UWPLog.WriteLog(ex.StackTrace);
                throw new APIServerException();
            }
        }

        /// <summary>
        /// Runs each item through a fixed chain of checks, and the first failing check records its
        /// reason and skips the item. Only items reaching the IsLogin switch at the end are added.
        /// If a check throws, the item is logged and left out while the loop goes on with the next
        /// one.
        /// </summary>
        private async Task FilterBulletinItems(List<BulletinItem> vaildItems)
        {
            foreach (var bulletinItem in AllItems)
            {
                try
                {
                    // Unreleased items pass only while the debug marker file selects the "Debug"
                    // data source.
                    if (!bulletinItem.IsRelease && DataSource != "Debug")
                    {
                        bulletinItem.SetFilterReason("IsRelease");
                        continue;
                    }
                    if (bulletinItem.AnnSupportInfo.ProductName != _ProjectName)
                    {
                        bulletinItem.SetFilterReason("ProductName Check");
                        continue;
                    }
                    // "Include" needs _regionCode to appear in the item's regions, and "Exclude"
                    // rejects it if it does. Any other value, including "All" and the wildcard,
                    // passes without a check.
                    switch (bulletinItem.AnnRegionInfo.RegionFilterType)
                    {
                        case "Include":
                            bool isMatch = false;
                            foreach (var region in bulletinItem.AnnRegionInfo.Regions)
                            {
                                if (region == _regionCode)
                                {
                                    isMatch = true;
                                    break;
                                }
                            }
                            if (!isMatch)
                            {
                                bulletinItem.SetFilterReason("region include");
                                continue;
                            }
                            break;
                        case "Exclude":
                            bool isRegionExcluded = false;
                            foreach (var region in bulletinItem.AnnRegionInfo.Regions)
                            {
                                if (region == _regionCode)
                                {
                                    isRegionExcluded = true;
                                    break;
                                }
                            }
                            if (isRegionExcluded)
                            {
                                bulletinItem.SetFilterReason("region exclude");
                                continue;
                            }
                            break;
                        case "All":
                        case DontCare:
                        default:
                            break;

                    }
                    // Takes the first entry that is the wildcard, "All" or "Windows", so list
                    // order matters: an "All" entry placed before a "Windows" entry means the
                    // Windows-only checks below are skipped.
                    SupportPlatform supportPlatform = null;
                    foreach (var platform in bulletinItem.AnnSupportInfo.AnnSupportPlatforms)
                    {
                        if (platform.Platform == DontCare || platform.Platform == "All")
                        {
                            supportPlatform = platform;
                            break;
                        }
                        else if (platform.Platform == "Windows")
                        {
                            supportPlatform = platform;
                            break;
                        }
                    }
                    if (supportPlatform == null)
                    {
                        bulletinItem.SetFilterReason("SupportPlatform");
                        continue;
                    }

                    if (supportPlatform.Platform == "Windows")
                    {
                        // "True" demands S mode and "False" demands its absence; any other value,
                        // such as the wildcard, passes.
                        if ((supportPlatform.IsSmode == "True" && !_isSMode) || (supportPlatform.IsSmode == "False" && _isSMode))
                        {
                            bulletinItem.SetFilterReason("IsSmode");
                            continue;
                        }
                        // "Ignore" and the wildcard both skip the version check. Otherwise the app
                        // version from Initial must be equal to or newer than the minimum.
                        if (supportPlatform.SupportMinVersion != DontCare && supportPlatform.SupportMinVersion != "Ignore")
                        {
                            if (!BulletinItem.PlatformInfoOld.IsEqualOrNewer(_appVersion, supportPlatform.SupportMinVersion))
                            {
                                bulletinItem.SetFilterReason("SupportMinVersion");
                                continue;
                            }
                        }
                        // Passes when the edition list holds the wildcard or the edition
                        // DeviceData reports.
                        if ((!supportPlatform.SupportEdition.Contains(DontCare)) && !supportPlatform.SupportEdition.Contains(DeviceData.Edition))
                        {
                            bulletinItem.SetFilterReason("SupportEdition");
                            continue;
                        }
                        else
                        {
                            UWPLog.WriteLog(String.Format("OK {0} for SupportEdition", bulletinItem.AnnBaseId));
                        }
                    }

                    if (bulletinItem.AnnSupportInfo.AnnObjectInfos.ObjectType != DontCare)
                    {
                        // Reads the device's own value for the item's object type. Include and
                        // Exclude then compare the listed objects with it by exact string match.
                        var local = DeviceData.GetLocal(bulletinItem.AnnSupportInfo.AnnObjectInfos.ObjectType);
                        switch (bulletinItem.AnnSupportInfo.AnnObjectInfos.ObjectFilterType)
                        {
                            case DontCare:
                                break;
                            case "Include":
                                var isMatch = false;
                                foreach (var objectItem in bulletinItem.AnnSupportInfo.AnnObjectInfos.Objects)
                                {
                                    if (objectItem == local)
                                    {
                                        isMatch = true;
                                        break;
                                    }
                                }
                                if (!isMatch)
                                {
                                    bulletinItem.SetFilterReason("Objects include");
                                    continue;
                                }
                                break;
                            case "Exclude":
                                bool isExclude = false;
                                foreach (var objectItem in bulletinItem.AnnSupportInfo.AnnObjectInfos.Objects)
                                {
                                    if (objectItem == local)
                                    {
                                        isExclude = true;
                                        break;
                                    }

                                    // For "Model" exclusions an object also matches any name in
                                    // _deviceModels, compared upper-cased. This is how SetFilter
                                    // with AddModel hides items; for example, adding "x1" excludes
                                    // an item whose Objects list contains "X1".
                                    if (!isExclude && bulletinItem.AnnSupportInfo.AnnObjectInfos.ObjectType == "Model")
                                    {
                                        if (_deviceModels.IndexOf(objectItem.ToUpper()) != -1)
                                        {
                                            isExclude = true;
                                            break;
                                        }
                                    }
                                }
                                if (isExclude)
                                {
                                    bulletinItem.SetFilterReason("Objects excluded");
                                    continue;
                                }
                                break;
                            // Unknown filter types are only logged, and the item stays in.
                            default:
                                UWPLog.WriteLog(String.Format("Issue {0} for Objects check", bulletinItem.AnnBaseId));
                                break;
                        }
                    }
                    // Only "Include" is enforced: an entry that is the wildcard or a name in
                    // _deviceModels, compared upper-cased, is enough. Other filter types, or a
                    // null block, let the item pass.
                    if (bulletinItem.AnnSupportInfo.AnnSupportConnectObjects != null)
                    {
                        switch (bulletinItem.AnnSupportInfo.AnnSupportConnectObjects.ConnectObjectFilterType)
                        {
                            case DontCare:
                                break;
                            case "Include":
                                bool isMatch = false;
                                foreach (var connectObject in bulletinItem.AnnSupportInfo.AnnSupportConnectObjects.ConnectObjects)
                                {
                                    if (connectObject == DontCare || _deviceModels.IndexOf(connectObject.ToUpper()) != -1)
                                    {
                                        isMatch = true;
                                        break;
                                    }
                                }

                                if (!isMatch)
                                {
                                    bulletinItem.SetFilterReason("ConnectObject include");
                                    continue;
                                }
                                break;
                        }
                    }
                    //check hwid availability
                    if (bulletinItem.AnnSupportInfo.AnnSupportHWIDs.HWIDCount != 0)
                    {
                        // At least one listed HWID that is not the wildcard must be found by
                        // CheckHWID. If every entry is the wildcard, the item passes with only a
                        // log line.
                        bool IshwidExist = false;
                        bool AllDontCare = true;
                        foreach (var hwidinfo in bulletinItem.AnnSupportInfo.AnnSupportHWIDs.HWIDs)
                        {
                            if (hwidinfo.HWID != DontCare)
                            {
                                AllDontCare = false;
                                if (await hwidinfo.CheckHWID())
                                {
                                    IshwidExist = true;
                                    break;
                                }
                            }
                        }
                        if (!IshwidExist)
                        {
                            if (AllDontCare)
                            {
                                UWPLog.WriteLog(String.Format(" {0} for Check AnnSupportHWIDs All DontCare", bulletinItem.AnnBaseId));
                            }
                            else
                            {
                                bulletinItem.SetFilterReason("for Check AnnSupportHWIDs");
                                continue;
                            }
                        }
                    }

                    //check Registry availability
                    if (bulletinItem.AnnSupportInfo.AnnSupportRegistrys.RegistryCount != 0)
                    {
                        // At least one registry entry must pass CheckRegistry; an empty list
                        // (count zero) skips the check.
                        bool IsRegistryExist = false;
                        foreach (var registryInfo in bulletinItem.AnnSupportInfo.AnnSupportRegistrys.Registrys)
                        {
                            if (registryInfo.CheckRegistry())
                            {
                                IsRegistryExist = true;
                                break;
                            }
                        }
                        if (!IsRegistryExist)
                        {
                            bulletinItem.SetFilterReason("for Check Register");
                            continue;
                        }
                    }

                    // Only the exact text "True" requires a logged-in user; every other value,
                    // including "false", "False" and the wildcard, admits the item.
                    switch (bulletinItem.AnnSupportInfo.IsLogin)
                    {
                        case "True":
                            if (!_isLogin)
                            {
                                bulletinItem.SetFilterReason("for check isLogin");
                                continue;
                            }
                            else
                            {
                                vaildItems.Add(bulletinItem);
                            }
                            break;
                        case "false":
                        case "False":
                        case DontCare:
                        default:
                            vaildItems.Add(bulletinItem);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    UWPLog.WriteLog("BulletinReceiver Filter BulletinItems: " + ex.Message + ex.StackTrace);
                }
            }
        }

        #region Local data
        /// <summary>
        /// Runs the same filter and read-marking pipeline on data the caller supplies, without any
        /// network request. BulletinUri and DataSource are still set as for a fetch.
        /// </summary>
        public async Task<List<BulletinItem>> GetBulletinItemsWithLocalData(string languageCode, bool IsLogin, string data, bool IsJson)
        {
            UWPLog.WriteLog("BulletinReceiver.GetBulletinItems start: " + languageCode);
            _isLogin = IsLogin;
            // Unlike the network path, AllItems is reset before the initialization check.
            this.AllItems = new List<BulletinItem>();
            if (!_isInitialized || !_isRegionSet)
            {
                UWPLog.WriteLog("BulletinReceiver.GetBulletinItems Error: _isInitialized or _isRegionSet is null");
                throw new NotInitializedException();
            }
            try
            {
                DataSource = File.Exists(_cacheFileFolderPath + "\\" + DebugFileName) ? "Debug" : "Release";
                var status = _isCN ? ".cn" : "";
                var uriString = string.Format(ServerUrl, status, DataSource, languageCode, _ProjectName);
                BulletinUri = new Uri(uriString, UriKind.Absolute);
                UWPLog.WriteLog("URI : " + uriString);

                UWPLog.WriteDebugLog("responseBodyAsEncryptText : " + data);
                string orgResultJsonString;
                // JSON input must be an object whose "AnnouncementData" member is the array. Other
                // input is treated as a signed token and goes through Decrypt, the same as a
                // server response.
                if (IsJson)
                {
                    orgResultJsonString = data;
                    var jsonObj = JsonObject.Parse(orgResultJsonString);
                    OriginJsonData = jsonObj.GetNamedArray("AnnouncementData");
                }
                else
                {
                    orgResultJsonString = Decrypt(data);
                    OriginJsonData = JsonArray.Parse(orgResultJsonString);
                }

                this.AllItems = BulletinItem.GetItemListByJsonObject(OriginJsonData);
                var vaildItems = new List<BulletinItem>();

                if (AllItems == null)
                {
                    UWPLog.WriteLog("GetBulletinItems Error: GetItemListByJsonObject result is null");
                    throw new APIServerException();
                }
                await FilterBulletinItems(vaildItems);
                try
                {
                    if (vaildItems.Count > 0)
                    {
                        var readUidList = ReadManager.GetReadItems();
                        foreach (var item in vaildItems)
                        {
                            foreach (var uid in readUidList)
                            {
                                if (item.AnnBaseId.ToString() == uid)
                                {
                                    item.SetReadProperty(true);
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    UWPLog.WriteLog("GetBulletinItems Exception: " + ex.Message);
                    UWPLog.WriteLog(ex.StackTrace);
                    throw new LocalFileException();
                }

                UWPLog.WriteLog("GetBulletinItems finished, items count: " + vaildItems.Count.ToString());

                return vaildItems;
            }
            catch (APIServerException)
            {
                throw;
            }
            catch (NoDataInServerException)
            {
                throw;
            }
            catch (LocalFileException)
            {
                throw;
            }
            catch (Exception ex)
            {
                UWPLog.WriteLog("BulletinReceiver.GetBulletinItems Exception: " + ex.Message);
                UWPLog.WriteLog(ex.StackTrace);
                throw new APIServerException();
            }
        }

        #endregion

        #region Filter all items
        /// <summary>
        ///                         Add device model name to Model Filter
        ///                                                  
        /// With filter operation AddModel, if client add " BriveriaL1602W" will filter out all bulletinitem which 
        /// AnnObjectInfos.ObjectType is "Model" and AnnObjectInfos.ObjectFilterType is "Exclude" and AnnObjectInfos.Objects include "BriveriaL1602W"
        /// 
        /// With filter operation RemoveModel, if client remove " BriveriaL1602W" will remove the modename from Model Filter, 
        /// after that the bulletins which had be filtered out by Exclude " BriveriaL1602W" will display again 
        /// </summary>
        public void SetFilter(string modelName, FilterOperation op)
        {
            if (_deviceModels == null)
            {
                _deviceModels = new List<string>();
            }
            switch (op)
            {
                case FilterOperation.AddModel:
                    if (!string.IsNullOrEmpty(modelName))
                        _deviceModels.Add(modelName.ToUpper());
                    break;
                case FilterOperation.RemoveModel:
                    if (!string.IsNullOrEmpty(modelName))
                        _deviceModels.Remove(modelName.ToUpper());
                    break;
            }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller changing it changes the model
        /// filter for later fetches.
        /// </summary>
        public List<String> DeviceModes
        {
            get
            {
                if (_deviceModels == null)
                {
                    _deviceModels = new List<string>();
                }
                return _deviceModels;
            }
        }

        /// <summary>
        /// Using list to support multi-item-read in the future
        /// </summary>
        public void SetItemsRead(List<string> uids)
        {
            try
            {
                UWPLog.WriteLog("BulletinReceiver.SetItemsRead start: " + uids.Count.ToString());
                ReadManager.SetItemsRead(uids);
                UWPLog.WriteLog("BulletinReceiver.SetItemsRead finished: " + uids.Count.ToString());
            }
            catch (NotInitializedException)
            {
                throw;
            }
            catch (Exception ex)
            {
                UWPLog.WriteLog("BulletinReceiver.SetItemsRead Exception: " + ex.Message);
                UWPLog.WriteLog(ex.StackTrace);
                throw new LocalFileException();
            }
        }

        #endregion

        #region Http request
        /// <summary>
        /// One client is shared by every request and created on first use.
        /// </summary>
        static HttpClient _clientInstance = null;

        private static void CreateHttpClientInstance()
        {
            if (_clientInstance == null)
            {
                _clientInstance = new HttpClient();
            }
        }

        /// <summary>
        /// The timeout is in seconds, 15 by default, and covers the whole send through the token
        /// source. Headers go into the shared client's default headers and are cleared after a
        /// successful send. An Authorization value that fails to parse is dropped without notice.
        /// </summary>
        private static async Task<HttpResponseMessage> HttpGet(Uri resourceUri, Dictionary<string, string> headParams = null, int timeout = 15)
        {
            CreateHttpClientInstance();
            using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(timeout)))
            {
                try
                {
                    var ct = cts.Token;
                    var request = new HttpRequestMessage { Method = HttpMethod.Get, RequestUri = resourceUri };
                    if (headParams != null)
                    {
                        foreach (var head in headParams)
                        {
                            if (head.Key == "Authorization")
                            {
                                AuthenticationHeaderValue authenticationheader = null;
                                if (AuthenticationHeaderValue.TryParse(head.Value, out authenticationheader))
                                {
                                    _clientInstance.DefaultRequestHeaders.Authorization = authenticationheader;
                                }
                            }
                            else
                            {
                                _clientInstance.DefaultRequestHeaders.Add(head.Key, head.Value);
                            }
                        }
                    }
                    var result = await _clientInstance.SendAsync(request, cts.Token);
                    ct.ThrowIfCancellationRequested();
                    _clientInstance.DefaultRequestHeaders.Clear();
                    return result;
                }
                catch (Exception ex)
                {

                    // Cancellation means the timeout fired, so the caller gets a
                    // TaskCanceledException naming the timeout. Other errors are logged, inner
                    // exception included, and thrown again.
                    if (cts.Token.IsCancellationRequested)
                    {
                        UWPLog.WriteLog("BulletinReceiver.HttpGet timeout");
                        throw new TaskCanceledException("Cancel by CTS1: " + timeout);
                    }
                    else
                    {
                        UWPLog.WriteLog("BulletinReceiver.HttpGet Exception: " + ex.Message);
                        UWPLog.WriteLog(ex.StackTrace);
                        if (ex.InnerException != null)
                        {
                            UWPLog.WriteLog("InnerException: " + ex.InnerException.Message);
                            UWPLog.WriteLog(ex.InnerException.StackTrace);
                        }
                        throw ex;
                    }
                }
            }
        }
        #endregion

        #region JWT decrypt
        /// <summary>
        /// RSA public key in XML form, used only to check token signatures.
        /// </summary>
        private static readonly string XML_PUB_KEY = "<RSAKeyValue><Modulus>z+i1gK+nmRd73YOCkdC22G6Edo6jy4uQaV6se8f6k8bK/K9wskxfutK/Z7pX4lGGn/992c3gYuo6HPjSFjp+xGuIpRVZwzjCrt0pXfD/ybEp2QEcoZLG0vVWEroHyv9kKd4eFPuVEP1W/416LPFBiF1CZc/m+3Y+nsZBV7/+GsjyjKlssOkaimU5mxFK5GuEPNHuMwkUr/3B/dD6mXZIy0ykkh8qC45owv3y9hMBy23xNSTK7d7rqQMa8NVpX6S5WaDz2iiz0XABteA+S/O2vDvj12fBEa1t4EztD6lCeaefLIAq/La+mNiWbr9yy9oRrvL1l3CXrA1vUMmYTRXwVQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Both are built on the first Decrypt call and reused for every later one.
        /// </summary>
        static RSACryptoServiceProvider RSA;
        static TokenValidationParameters ValidationParameters;

        /// <summary>
        /// Despite its name, this checks the signature of a JSON Web Token rather than decrypting
        /// it. It returns the "AnnouncementData" claim as text.
        /// </summary>
        static string Decrypt(string EncryptText)
        {
            if (RSA == null)
            {
                RSA = new RSACryptoServiceProvider();
                RSA.FromXmlString(XML_PUB_KEY);
            }

            if (ValidationParameters == null)
            {
                // Only the signature is enforced; audience, issuer and lifetime are not checked,
                // and a token without an expiry is accepted.
                ValidationParameters = new TokenValidationParameters
                {
                    RequireExpirationTime = false,
                    RequireSignedTokens = true,
                    ValidateAudience = false,
                    ValidateIssuer = false,
                    ValidateLifetime = false,
                    IssuerSigningKey = new RsaSecurityKey(RSA)
                };
            }

            JwtSecurityTokenHandler validatinghandler = new JwtSecurityTokenHandler();
            try
            {
                SecurityToken Secureresult = null;
                var ClaimsPrinciple = validatinghandler.ValidateToken(EncryptText, ValidationParameters, out Secureresult);
                var JWTresult = Secureresult as JwtSecurityToken;
                UWPLog.WriteLog("Vaild Token Success !!");
                UWPLog.WriteLog("JWT Header: " + JWTresult.Header);
                UWPLog.WriteLog("JWT Header: " + JWTresult.InnerToken?.ToString());
                // Throws, and so returns an empty string, when the payload lacks an
                // "AnnouncementData" claim.
                return JWTresult.Payload["AnnouncementData"].ToString();
            }
            catch (Exception e)
            {
                UWPLog.WriteLog("Vaild Token Fail Exception : " + e.Message);
                return "";
            }
        }

        #endregion

        #region OS support
        /// <summary>
        /// Public and mutable; InitialStatus rejects any app name that is not in it.
        /// </summary>
        public static List<string> ProjectProductList = new List<string>() { "TaldeNo", "GlideX", "ConNest", "BRIVERIASmartInput", "ScreenXpert", "ProArt" };

        /// <summary>
        /// Each step has its own try, so a failure in one is logged and neither stops the others
        /// nor fails Initial.
        /// </summary>
        private void InitLocalDeviceInfo()
        {
            try
            {
                DeviceData.InitModel();
            }
            catch(Exception ex)
            {
                UWPLog.WriteLog("Init Model "+ex.Message);
            }
            try
            {
                // The part number is only read when the device-type flag on DeviceData is set.
                if (DeviceData.IsBriveriaDevice)
                    DeviceData.Get90PartNumber();
            }
            catch (Exception ex)
            {
                UWPLog.WriteLog("Init Device Info " + ex.Message);
            }
            try
            {
                DeviceData.GetOSinfoWMI();
            }
            catch (Exception ex)
            {
                UWPLog.WriteLog("Init Device Info " + ex.Message);
            }            
        }

        #endregion
    }

    /// <summary>
    /// Maps each language name as the server spells it to a culture code; look-ups go from name to
    /// code.
    /// </summary>
    public class CommonData
    {
        //{ name in server, code }
        public static Dictionary<string, string> SupportLangDic = new Dictionary<string, string>()
        {
            {"Arabic", "ar-SA"},
            {"Czech", "cs-CZ"},
            {"Danish", "da-DK"},
            {"German", "de-DE"},
            {"Greek", "el-GR"},
            {"English", "en-US"},
            {"Spanish", "es-ES"},
            {"Finnish", "fi-FI"},
            {"French", "fr-FR"},
            {"Hungarian", "hu-HU"},
            {"Indonesian", "id-ID"},
            {"Italian", "it-IT"},
            {"Hebrew", "he-IL"},
            {"Japanese", "ja-JP"},
            {"Korean", "ko-KR"},
            {"Dutch", "nl-NL"},
            {"Norwegian", "nb-NO"},
            {"Polish", "pl-PL"},
            {"Portuguese_BR", "pt-BR"},
            {"Portuguese", "pt-PT"},
            {"Romanian", "ro-RO"},
            {"Russian", "ru-RU"},
            {"Slovak", "sk-SK"},
            {"Swedish", "sv-SE"},
            {"Thai", "th-TH"},
            {"Turkish", "tr-TR"},
            {"Ukrainian", "uk-UA"},
            {"Vietnanmese", "vi-VN"},
            {"SimplifiedChinese", "zh-CN"},
            {"TraditionalChinese", "zh-TW"}
        };
    }

    #region Exceptions
    /// <summary>
    /// Thrown by both fetch methods when Initial or SetRegion has not completed.
    /// </summary>
    public class NotInitializedException: Exception
    {
    }

    /// <summary>
    /// Raised for parse, signature and other unexpected failures during a fetch.
    /// </summary>
    public class APIServerException: Exception
    {
    }

    /// <summary>
    /// Raised when the HTTP request fails or times out.
    /// </summary>
    public class ConnectionFailedException : Exception
    {
    }

    /// <summary>
    /// Raised when the server answers with a non-success status code.
    /// </summary>
    public class NoDataInServerException : Exception
    {
    }

    /// <summary>
    /// Raised by Initial when the app name is not in ProjectProductList.
    /// </summary>
    public class ProjectNameException : Exception
    {
    }

    /// <summary>
    /// Raised when reading or writing the read-state store through ReadManager fails.
    /// </summary>
    public class LocalFileException : Exception
    {
    }

    public class InvaildArgsException : Exception
    {
    }

    #endregion
}
