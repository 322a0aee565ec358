/*
 * Connects a host application to a customer support page. The class is exported through MEF as an
 * IASUSPlugin. The host pushes device status, theme, language and JSON command messages into it,
 * and it either answers them or forwards them to a CustomerSupportRoot page that is built on first
 * use. Outgoing requests are JObjects with Command, Version and Parameters, raised through
 * EventRequestPluginData to paths such as MainWindow or MainWindow:UserCenterRoot, with PluginID
 * as the sender. Device identity is read from WMI and the registry and cached in the app's
 * LocalSettings: the board model, the serial number or PPID, and an activation time. Initial reads
 * configDeviceStatus and BackgroundInitial uses PluginCOMMPath, so the BriveriaDeviceStatus
 * message and SetPluginCOMMPath need to come before them.
 */
using VelraLio;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.Feedback;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using BI.Event.Defines;
using CustomerSupport.Resources.Strings;
using CustomerSupport.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Management;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Windows;

namespace CustomerSupport
{
    /// <summary>
    /// The Export attribute lets a MEF container find this class under the IASUSPlugin contract,
    /// and the constructor takes no arguments, so such a container can build it directly.
    /// </summary>
    [Export(typeof(IASUSPlugin))]
    public class CustomerSupportPlugin : IASUSPlugin
    {
        /// <summary>
        /// Identifier the host assigns through SetPluginID. Every EventRequestPluginData and
        /// EventRequestPluginUI raise in this class passes it as the sender, so it stays zero until
        /// SetPluginID has been called.
        /// </summary>
        private int PluginID;
        private const string PluginName = @"CustomerSupport";
        private const string ClassName = @"CustomerSupportPlugin";
        /// <summary>
        /// First language code of the current culture, such as "ar-SA" taken from "ar-SA,en-US". It
        /// is set by InitialLanguage and LanguageChangeCallback, and AppTitleName reads it to
        /// decide whether the title needs direction marks.
        /// </summary>
        public string CurrentRegion;
        /// <summary>
        /// Address other plugins use to reach this one. RegisterUserDataChangeEvent sends it as
        /// CommPath and RequestLoginDialog sends it as Caller_CommPath, so both need
        /// SetPluginCOMMPath to have run first.
        /// </summary>
        public string PluginCOMMPath;
        /// <summary>
        /// Recomputed from RegionCode.CurrentLanguage on each language change, not from the code
        /// passed to the callback.
        /// </summary>
        public Region LanuageRegion;

        /// <summary>
        /// Board product name filled in by InitModel, either from LocalSettings or from WMI. It
        /// stays null until a call finds either a cached value or a matching manufacturer.
        /// </summary>
        public static string ModelName;
        /// <summary>
        /// LocalSettings key under which HandlePPChangeEvent stores the agreement option state as a
        /// bool.
        /// </summary>
        public static string SETTING_ICR_KEY = "IcrTransferChatId";
        /// <summary>
        /// This flag is static, so all instances share it. InitModel clears it on every call and
        /// sets it to true only for a matching manufacturer, whether that match comes from the
        /// cache or from WMI.
        /// </summary>
        public static bool IsBriveriaDevice = false;
        /// <summary>
        /// Read by the IgnoringBackButton reply and by the hamburger click handler. While it is
        /// true, a back press shows the chat quick dialog and a hamburger click reloads the chat
        /// instead of resetting the menu.
        /// </summary>
        public static bool OnlineChatRunning = false;

        /// <summary>
        /// Matches one or more ASCII letters or digits and nothing else. BasicCheckSN adds the
        /// length rule on top of this pattern.
        /// </summary>
        private static string SERIAL_NUMGER_REG_EX = "^[A-Za-z0-9]+$";

        /// <summary>
        /// Parameters[0] of the latest UserProfileChanged message, held as a dynamic JToken.
        /// IsLogin reads CusId from it and BaseUserPath reads UserDataPath. While it is null, both
        /// methods return their negative result.
        /// </summary>
        public dynamic UserData = null;

        /// <summary>
        /// Maps a module name to a DLL path for each child plugin the configuration allows on this
        /// device. Each BriveriaDeviceStatus message rebuilds it, and GetChildPluginPath reads it.
        /// </summary>
        private Dictionary<string, string> m_ChildPluginPath = new Dictionary<string, string>();
        /// <summary>
        /// Set to SMode only when a status message flags SMode, and nothing in this class sets it
        /// back. From then on, _InitChildPluginPath filters every menu item by its supportS flag.
        /// </summary>
        private TaldeNoDeviceStatus configDeviceModeStatus = TaldeNoDeviceStatus.BRIVERIA2018;
        /// <summary>
        /// Device category. It selects which menu support flag applies, which source InitSN reads
        /// the serial number from, and whether SendPPToSever sends the PPID. It stays BRIVERIA2018
        /// until a BriveriaDeviceStatus message arrives.
        /// </summary>
        public TaldeNoDeviceStatus configDeviceStatus = TaldeNoDeviceStatus.BRIVERIA2018;
        private bool gotoICR = false;
        /// <summary>
        /// Set to true when navigation arrives through a briveria-support URI, and back to false
        /// when the hamburger button is clicked without a running chat.
        /// </summary>
        private bool enterByURI = false;
        /// <summary>
        /// Parsed configuration. Its HamburgerMenuMainItem list drives _InitChildPluginPath.
        /// </summary>
        private CustomerSupport.Utils.ConfigJsonObject configJsonObject;

        /// <summary>
        /// Most recently constructed instance. The constructor sets it, Instance() returns it, and
        /// it is overwritten if a second instance is built.
        /// </summary>
        private static CustomerSupportPlugin _CustomerSupportPlugin = null;

        public delegate bool EventHandleBackFromSwith();
        public delegate void EventHandlerReceiveUserProfileData();
        /// <summary>
        /// Raised by HandleUserProfileChangedEvent after UserData has been replaced, so handlers
        /// can read the new profile.
        /// </summary>
        public event EventHandlerReceiveUserProfileData ReceiveUserProfileData;

        /// <summary>
        /// LocalSettings key for the serial number. SaveSN stores either a validated serial or an
        /// empty string here, and an empty string marks a read that produced no valid serial.
        /// </summary>
        private const string CSSNName = "CSSerialNumber";
        /// <summary>
        /// Empty when no valid serial was read. GetPPID also clears it on MB devices, and SaveSN
        /// clears it whenever it rejects a value.
        /// </summary>
        public String SSN { get; private set; }

        /// <summary>
        /// Baseboard serial used in place of SSN on MB devices. Unlike SSN, it is stored without
        /// going through BasicCheckSN.
        /// </summary>
        public String PPID { get; private set; }

        /// <summary>
        /// Backing field for RootPage, null until RootPage is first read. Several handlers test
        /// this field instead of the property so that a message does not create the page as a side
        /// effect.
        /// </summary>
        private CustomerSupportRoot _RootPage = null;
        private double NormailNarrowWidth = 640;
        private double TabNarrowWidth = 640;
        /// <summary>
        /// All three widths start at 640. Only NarrowWidth changes: SetChildPlugin raises it to 880
        /// for three child plugins or 1000 for four.
        /// </summary>
        private double NarrowWidth = 640;
        /// <summary>
        /// Child plugins handed over by SetChildPlugin. A hamburger click checks its count to
        /// choose between the child plugin header and the FAQ header, and GetSwitchStatus removes
        /// the Switch plugin from it when the switch is disabled.
        /// </summary>
        public List<IASUSPlugin> UIChildPlugins = new List<IASUSPlugin>();
        /// <summary>
        /// Last Status value seen by GetSwitchStatus. It sets whether the root page's Switch
        /// control is visible.
        /// </summary>
        private bool PCMoverEnabled = false;

        /// <summary>
        /// The constructor subscribes ReceivePluginDataCallback to this event. BISendEvent passes
        /// the event as its reply handler, so replies to BI events also reach that callback.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        /// <summary>
        /// Outgoing channel to the host. Each raise passes PluginID, a receiver path, a command
        /// JObject and an optional reply handler.
        /// </summary>
        public event EventHandlerRequestPluginData EventRequestPluginData;
        public event EventHandlerLoadingPageShow EventAppLoadingPageShow;
        public event EventHandlerRequestPluginUI EventRequestPluginUI;
        public event EventHandlerReceivePluginUI EventReceivePluginUI;
        public event EventHandlerReceivePluginData ProductsChanged;
        /// <summary>
        /// Raised on the UI thread after a LoginSuccess message has been passed to the root page.
        /// </summary>
        public event EventHandler LoginSuccessed;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Last theme values from UIThemeChangeCallback. RootPage applies them to the page when it
        /// first creates it.
        /// </summary>
        public int themeStyle { get; set; }
        public int themeTheme { get; set; }

        /// <summary>
        /// Holds only "WW" or "CN" from a SwitchWebApiRegion message and is empty until then.
        /// AppTitleName checks it for "WW" before looking at the language.
        /// </summary>
        public string WebApiRegion = string.Empty;
        /// <summary>
        /// SetChildPlugin fills these fields from children named "SystemDiagnosis", "LiveUpdate"
        /// and "Switch". Each stays null when no child with that name has been given.
        /// </summary>
        public IASUSPlugin systemDiagnosisPlugin = null;
        public IASUSPlugin liveUpdatePlugin = null;
        public IASUSPlugin SwitchPlugin = null;

        /// <summary>
        /// Checks the web API region before the language. With WebApiRegion "WW", the fixed name is
        /// returned whatever the UI language. Otherwise a code starting with "ar" or "he" gets the
        /// localized name wrapped between U+200E, the left-to-right mark, and U+200F, the
        /// right-to-left mark. Unlike the flow direction checks, which look for "he-IL", any code
        /// starting with "he" matches here.
        /// </summary>
        public string AppTitleName()
        {
            if (WebApiRegion == "WW")
            {
                return "TaldeNo";
            }
            else if (CurrentRegion.StartsWith("ar") || CurrentRegion.StartsWith("he"))
            {
                return "\u200E" + Strings.CNDisplayName + "\u200F";
            }
            else
            {
                return Strings.CNDisplayName;
            }
        }

        private void LoginManager_LogoutEvent(object sender, object e)
        {
        }

        /// <summary>
        /// Returns the instance the constructor stored last, or null if none has been built yet. It
        /// does not create an instance.
        /// </summary>
        public static CustomerSupportPlugin Instance()
        {
            return _CustomerSupportPlugin;
        }

        /// <summary>
        /// The logger is initialized first because InitialLanguage writes to it through Log.
        /// Subscribing ReceivePluginDataCallback here means messages raised on
        /// EventReceivePluginData reach the command switch from the start. InitialLanguage sets
        /// Strings.Culture before any page exists, so the root page reads its strings in the chosen
        /// language when it is built.
        /// </summary>
        public CustomerSupportPlugin()
        {
            FileLogger3.Init();
            _CustomerSupportPlugin = this;
            EventReceivePluginData += new EventHandlerReceivePluginData(ReceivePluginDataCallback);
            InitialLanguage();
        }

        #region Plugin Base

        public int GetPluginID()
        {
            return PluginID;
        }

        public string GetPluginName()
        {
            return PluginName;
        }

        /// <summary>
        /// Returns the same constant as GetPluginName. HandleNavigationPathEvent and
        /// HandleNavigationURIEvent compare target names against it.
        /// </summary>
        public string GetPluginBaseName()
        {
            return PluginName;
        }

        #endregion Plugin Base

        #region Plugin ICON

        /// <summary>
        /// Builds a GetIcon reply whose single Parameters entry holds five image paths from the
        /// Assert\Icons folder. With style 0 and theme 0, the _n image is used for every state
        /// except Select. With theme 1, the _s image is used for all five states. Any other style
        /// or theme returns the reply with an empty Parameters array.
        /// </summary>
        public JObject GetPluginIcon(int style, int theme)
        {
            var jsonIconImagePath = new JObject();
            jsonIconImagePath.Add("Command", "GetIcon");
            jsonIconImagePath.Add("Version", "1.0.0.0");

            var jArrayIconImagePath = new JArray();
            jsonIconImagePath.Add("Parameters", jArrayIconImagePath);
            // The folder comes from the executing assembly's location, so the icons must ship next
            // to this DLL.
            var IconPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"\Assert\Icons\";
            var jsonIconImagePathContent = new JObject();
            if (style == 0)
            {
                if (theme == 0)
                {
                    jsonIconImagePathContent.Add("ImageNormalPath", IconPath + "briveria_ico_support_n.png");
                    jsonIconImagePathContent.Add("ImageDisablePath", IconPath + "briveria_ico_support_n.png");
                    jsonIconImagePathContent.Add("ImagePressPath", IconPath + "briveria_ico_support_n.png");
                    jsonIconImagePathContent.Add("ImageHoverPath", IconPath + "briveria_ico_support_n.png");
                    jsonIconImagePathContent.Add("ImageSelectPath", IconPath + "briveria_ico_support_s.png");
                    jArrayIconImagePath.Add(jsonIconImagePathContent);
                    return jsonIconImagePath;
                }
                else if (theme == 1)
                {
                    jsonIconImagePathContent.Add("ImageNormalPath", IconPath + "briveria_ico_support_s.png");
                    jsonIconImagePathContent.Add("ImageDisablePath", IconPath + "briveria_ico_support_s.png");
                    jsonIconImagePathContent.Add("ImagePressPath", IconPath + "briveria_ico_support_s.png");
                    jsonIconImagePathContent.Add("ImageHoverPath", IconPath + "briveria_ico_support_s.png");
                    jsonIconImagePathContent.Add("ImageSelectPath", IconPath + "briveria_ico_support_s.png");
                    jArrayIconImagePath.Add(jsonIconImagePathContent);
                }
            }

            return jsonIconImagePath;
        }

        /// <summary>
        /// Synchronous entry point for host commands. The default reply echoes the Command with an
        /// empty Parameters array, and only IgnoringBackButton returns its own payload.
        /// Dispatcher.Invoke blocks the calling thread until the UI thread has run the action, so
        /// that UI work finishes before the reply goes back. Cases that test _RootPage forward only
        /// to a page that already exists, while cases that read RootPage create the page if needed.
        /// Unknown commands get only the echo.
        /// </summary>
        public JObject GetPluginData(int senderID, JObject jsonReceiveData)
        {
            JObject jsonSendData = new JObject();
            jsonSendData.Add("Command", (string)jsonReceiveData["Command"]);
            jsonSendData.Add("Version", "1.0.0.0");
            JArray jArray = new JArray();
            jsonSendData.Add("Parameters", jArray);

            string Command = (string)jsonReceiveData["Command"];
            Log("GetPluginData " + Command);
            switch (Command)
            {
                // When a child plugin reports login success, this plugin pops one page off the
                // host's navigation stack.
                case "LoginSuccessFromChild":
                    {
                        NavigateBack(1, null);
                        break;
                    };
                // Both steps run inside one blocking UI-thread call, so LoginSuccessed handlers
                // run only after the root page has processed the message.
                case "LoginSuccess":
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // The root page hides its login frame and raises its own LoginSuccessed,
                            // which the pages listen to.
                            RootPage.GetPluginData(senderID, jsonReceiveData);
                            LoginSuccessed?.Invoke(this, null);
                        }));
                        break;
                    };
                // The login frame is both collapsed and emptied, so nothing from the cancelled
                // login stays loaded in it.
                case "LoginCancel":
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            RootPage.LoginFrame.Visibility = Visibility.Collapsed;
                            RootPage.LoginFrame.Content = null;
                        }));
                        break;
                    };
                // The message carries OptionState and TimeStamp in Parameters[0];
                // HandlePPChangeEvent reads both.
                case "SetPP":
                    {
                        HandlePPChangeEvent(jsonReceiveData);
                        break;
                    };
                // UserData is replaced before the page is told, so page handlers that read
                // UserData see the new profile.
                case "UserProfileChanged":
                    {
                        HandleUserProfileChangedEvent(jsonReceiveData);
                        // The pages listen on the root page's ReceiveUserProfileData.
                        _RootPage?.GetPluginData(senderID, jsonReceiveData);
                        break;
                    }
                // If no page exists yet, the product change is dropped rather than queued.
                case "UserProductsChanged":
                    {
                        if (_RootPage == null)
                            break;
                        _RootPage.GetPluginData(senderID, jsonReceiveData);
                        break;
                    }
                case "ChildPluginRequestFullPage":
                    {
                        if (_RootPage == null)
                            break;
                        RootPage.GetPluginData(senderID, jsonReceiveData);
                        break;
                    }
                case "ChildPluginRequestHalfPage":
                    {
                        if (_RootPage == null)
                            break;
                        RootPage.GetPluginData(senderID, jsonReceiveData);
                        break;
                    }
                // Success and failure reports are forwarded to the page the same way; the page
                // tells them apart by Command.
                case "FunctionFail":
                case "FunctionSuccess":
                    {
                        if (_RootPage == null)
                            break;
                        RootPage.GetPluginData(senderID, jsonReceiveData);
                        break;
                    }
                // Freeze passes false and UnFreeze passes true to DisableHeaderControlAsync, and
                // any other status is ignored. A message without Parameters[0] throws out of
                // GetPluginData, because this case has no try block.
                case "SetHamburgerMenuStatus":
                    if (String.Compare((string)jsonReceiveData["Parameters"][0]["Status"], "Freeze") == 0)
                    {
                        RootPage.DisableHeaderControlAsync(false);
                    }
                    else if (String.Compare((string)jsonReceiveData["Parameters"][0]["Status"], "UnFreeze") == 0)
                    {
                        RootPage.DisableHeaderControlAsync(true);
                    }
                    break;
                // The sender's ID is passed on so the page knows which plugin asked for the
                // switch.
                case "SwitchMainUI":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        RootPage.SwitchMainUI(senderID);
                    }));
                    break;
                // GetSwitchStatus runs on the UI thread here and then queues its visibility change
                // with BeginInvoke.
                case "GetSwitchStatus":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        GetSwitchStatus(jsonReceiveData);
                    }));
                    break;
                // The flag is read before the dispatch, and the reply carries it as the string
                // "True" or "False". When a chat is running, the quick dialog is shown before the
                // reply returns.
                case "IgnoringBackButton":
                    {
                        string IsIgnoreBackButton = OnlineChatRunning ? "True" : "False";
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            if (OnlineChatRunning)
                                RootPage.ShowChatQuickDialog();
                        }));
                        var jsonReturn = new JObject();
                        jsonReturn.Add("Command", "IgnoringBackButton");
                        jsonReturn.Add("Version", "1.0.0.0");
                        jsonReturn.Add("Parameters", new JArray(new JObject { { "IsIgnoreBackButton", IsIgnoreBackButton } }));
                        return jsonReturn;
                    }
                case "SwitchEnable":
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        RootPage.GetPluginData(senderID, jsonReceiveData);
                    }));
                    break;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "GetPluginData");

            return jsonSendData;
        }

        /// <summary>
        /// Status is read from the top level of the message, not from Parameters. A missing or
        /// non-boolean value throws on the cast and is only logged, which leaves PCMoverEnabled
        /// unchanged. When the switch is disabled, the Switch plugin is taken out of
        /// UIChildPlugins. List.Remove does nothing if that plugin is null or already gone, and a
        /// later true status does not add it back.
        /// </summary>
        private void GetSwitchStatus(JObject jsonReceiveData)
        {
            try
            {
                PCMoverEnabled = (bool)jsonReceiveData["Status"];
                Log("PCMoverEnabled status " + PCMoverEnabled.ToString());
                if (!PCMoverEnabled)
                {
                    UIChildPlugins.Remove(SwitchPlugin);
                }
                // The visibility update is queued instead of run inline, and only when a page
                // already exists.
                if (_RootPage != null)
                    _RootPage.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        RootPage.Switch.Visibility = PCMoverEnabled ? Visibility.Visible : Visibility.Collapsed;
                    }));
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "GetSwitchStatus");
            }
        }

        public void SetPluginUpdateMsg(int msg)
        {
        }

        #endregion Plugin UI

        #region language related

        /// <summary>
        /// Setting Strings.Culture makes later Strings lookups, such as those in
        /// GetPluginDisplayName and AppTitleName, return text for this culture.
        /// </summary>
        protected void SetTextMembers(System.Globalization.CultureInfo ci = null)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "SetTextMembers");
            Strings.Culture = ci;
            Log("Set CustomerSupport.Resources.Strings.Strings: " + ci.Name);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "SetTextMembers");
        }

        /// <summary>
        /// Returns the part before the first comma. For example, "ar-SA,en-US" gives "ar-SA". A
        /// value without a comma, or a null or blank value, is returned unchanged.
        /// </summary>
        public string GetFirstLanguageCode(string langcode)
        {
            if (!String.IsNullOrWhiteSpace(langcode))
            {
                int index = langcode.IndexOf(@",");
                if (index != -1)
                {
                    return langcode.Substring(0, index);
                }
            }
            return langcode;
        }

        /// <summary>
        /// Returns everything after the first comma. For example, "ar-SA,en-US" gives "en-US".
        /// Without a comma it returns the whole input, not an empty string.
        /// </summary>
        public string GetSecondLanguageCode(string langcode)
        {
            if (!String.IsNullOrWhiteSpace(langcode))
            {
                int index = langcode.IndexOf(@",");
                if (index != -1)
                {
                    return langcode.Substring(index + 1); ;
                }
            }
            return langcode;
        }

        /// <summary>
        /// Starts from the region's plugin language code, which can hold two codes separated by a
        /// comma. A non-empty EarlyPluginLanguageCode value in LocalSettings replaces it. Only the
        /// first code is kept: "he-IL,en-US" gives "he-IL", which sets right-to-left flow and the
        /// Hebrew resource culture. A code that CultureInfo does not recognize throws at its
        /// constructor, and that exception leaves the plugin constructor.
        /// </summary>
        private void InitialLanguage()
        {
            string earlyLang = (string)Windows.Storage.ApplicationData.Current.LocalSettings.Values["EarlyPluginLanguageCode"];
            var cultureString = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.PluginLanguageCode;

            if (!String.IsNullOrEmpty(earlyLang))
                cultureString = earlyLang;

            cultureString = GetFirstLanguageCode(cultureString);
            CurrentRegion = cultureString;
            if (cultureString.StartsWith("ar") || cultureString.Contains("he-IL"))
                CustomerSupportRoot.CurrentFlowDirection = FlowDirection.RightToLeft;
            else
                CustomerSupportRoot.CurrentFlowDirection = FlowDirection.LeftToRight;

            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(cultureString);
            SetTextMembers(cultureInfo);
        }

        /// <summary>
        /// The root page is told first, before CurrentFlowDirection and Strings.Culture change, so
        /// during that call it still sees the previous direction and culture. After the new culture
        /// is set, CustomerSupportRoot.isLoadChildPlugin is reset to false.
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "LanguageChangeCallback");
            Log("LanguageChangeCallback: " + languageCode);
            languageCode = GetFirstLanguageCode(languageCode);
            CurrentRegion = languageCode;
            if (_RootPage != null)
            {
                RootPage.LanguageChangeCallback(sender, languageCode);
            }
            Log("before set FlowDirection " + CustomerSupportRoot.CurrentFlowDirection.ToString());
            if (languageCode.StartsWith("ar") || languageCode.Contains("he-IL"))
                CustomerSupportRoot.CurrentFlowDirection = FlowDirection.RightToLeft;
            else
                CustomerSupportRoot.CurrentFlowDirection = FlowDirection.LeftToRight;

            Log("after set FlowDirection " + CustomerSupportRoot.CurrentFlowDirection.ToString());
            LanuageRegion = RegionCode.GetRegionFromCode(RegionCode.CurrentLanguage);
            System.Globalization.CultureInfo cultureInfo = new System.Globalization.CultureInfo(languageCode);
            SetTextMembers(cultureInfo);
            CustomerSupportRoot.isLoadChildPlugin = false;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "LanguageChangeCallback");
        }

        #endregion language related

        #region child plugin

        /// <summary>
        /// Builds a fresh map from the config's hamburger menu items. An item is kept when its
        /// support flag for configDeviceStatus equals "1". If configDeviceModeStatus is SMode, the
        /// supportS flag decides for every item, whatever configDeviceStatus says. An unknown
        /// status keeps no items unless SMode applies. Two allowed items with the same moduleName
        /// make Dictionary.Add throw, which leaves the map partly filled.
        /// </summary>
        private void _InitChildPluginPath()
        {
            var rootPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);

            // The map is replaced before the config is read, so entries from an earlier device
            // status never survive a new status message.
            m_ChildPluginPath = new Dictionary<string, string>();
            try
            {
                configJsonObject = ConfigManager.ReadConfigJsonFile();
            }
            catch (Exception ex)
            {
                Log("Read config failed!" + ex.Message);
            }

            // If reading the config failed above, configJsonObject keeps its earlier value, which
            // is null on the first call. Enumerating it then throws out of this method, and so out
            // of the "BriveriaDeviceStatus" handler.
            foreach (var currentHamburgerMenuItem in configJsonObject.HamburgerMenuMainItem)
            {
                bool bSupport = false;
                switch (configDeviceStatus)
                {
                    case TaldeNoDeviceStatus.NoService:
                        bSupport = currentHamburgerMenuItem.supportNoService == "1";
                        break;

                    case TaldeNoDeviceStatus.NonBRIVERIA:
                        bSupport = currentHamburgerMenuItem.supportNonBRIVERIA == "1";
                        break;

                    case TaldeNoDeviceStatus.BRIVERIA1000:
                        bSupport = currentHamburgerMenuItem.supportBRIVERIA1000 == "1";
                        break;

                    case TaldeNoDeviceStatus.BRIVERIA2018:
                        bSupport = currentHamburgerMenuItem.supportBRIVERIA2018 == "1";
                        break;

                    case TaldeNoDeviceStatus.MB:
                        bSupport = currentHamburgerMenuItem.supportMB == "1";
                        break;

                    case TaldeNoDeviceStatus.SMode:
                        bSupport = currentHamburgerMenuItem.supportS == "1";
                        break;

                    default:
                        break;
                }
                // For example, with configDeviceStatus MB, an item with supportMB "1" and supportS
                // "0" is dropped once SMode has been flagged.
                if (configDeviceModeStatus == TaldeNoDeviceStatus.SMode)
                {
                    bSupport = currentHamburgerMenuItem.supportS == "1";
                }
                if (bSupport)
                {
                    m_ChildPluginPath.Add(currentHamburgerMenuItem.moduleName, currentHamburgerMenuItem.dllPath);
                    Log("Load Child plugin " + currentHamburgerMenuItem.moduleName + " from " + currentHamburgerMenuItem.dllPath);
                }
            }

            // This line only writes to the log; NoLogin is not added to the map.
            Log("Load Child plugin NoLogin from ..\\NoLogin\\BriveriaNoLogin.dll");
        }

        /// <summary>
        /// Handles messages raised on EventReceivePluginData. Every exception is caught here and
        /// logged together with the whole message, so a bad message does not reach the host. A null
        /// message returns early and skips the exit log.
        /// </summary>
        public void ReceivePluginDataCallback(int senderID, JObject receiveData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "ReceivePluginDataCallback");
            try
            {
                if (receiveData == null)
                    return;
                dynamic obj = receiveData;
                string command = (string)receiveData["Command"];
                switch (command)
                {
                    case "SwitchUIContentByPath":
                        HandleNavigationPathEvent(obj);
                        break;

                    case "SwitchUIContentByURI":
                        HandleNavigationURIEvent(obj);
                        break;

                    case "GetPluginImage":
                        RootPage.HandleGetPluginImage(obj);
                        break;

                    // QueryStopPlugin and StopPlugin are both answered at once with Status "OK" to
                    // MainWindow, and nothing is released before the reply.
                    case "QueryStopPlugin":
                        var queryPageResult = new JObject();
                        queryPageResult.Add("Command", "QueryStopPlugin");
                        queryPageResult.Add("Version", "1.0.0.0");
                        queryPageResult.Add("Parameters", new JArray(new JObject { { "Status", "OK" } }));
                        EventRequestPluginData?.Invoke(PluginID, "MainWindow", queryPageResult, null);
                        break;

                    case "StopPlugin":
                        var StopPluginResult = new JObject();
                        StopPluginResult.Add("Command", "StopPlugin");
                        StopPluginResult.Add("Version", "1.0.0.0");
                        StopPluginResult.Add("Parameters", new JArray(new JObject { { "Status", "OK" } }));
                        EventRequestPluginData?.Invoke(PluginID, "MainWindow", StopPluginResult, null);
                        break;

                    // Any value other than "WW" or "CN" is logged and ignored, which leaves
                    // WebApiRegion as it was.
                    case "SwitchWebApiRegion":
                        var Region = (string)(receiveData["Parameters"][0]["WebApiRegion"]);
                        Log("SwitchWebApiRegion: " + Region);
                        if (Region == "WW")
                        {
                            WebApiRegion = Region;
                        }
                        else if (Region == "CN")
                        {
                            WebApiRegion = Region;
                        }
                        break;

                    // Initial2 only starts a thread, so this returns before the startup work
                    // finishes.
                    case "BackgroundInitial":
                        Initial2();
                        break;
                }
            }
            catch (Exception ex)
            {
                Log(string.Format("ReceivePluginDataCallback: \"{0}\"", receiveData));
                Log("ReceivePluginDataCallback ex: " + ex.Message + ex.StackTrace);
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "ReceivePluginDataCallback");
        }

        /// <summary>
        /// Stores the values even when no page exists, so RootPage can apply them when it builds
        /// the page. An existing page gets them at once. A throw from the page is logged and not
        /// passed on.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "UIThemeChangeCallback");
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("style: {0}, theme: {1}", style, theme), "UIThemeChangeCallback");
            try
            {
                themeStyle = style;
                themeTheme = theme;
                if (_RootPage != null)
                {
                    _RootPage.UIThemeChangeCallback(style, theme);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "UIThemeChangeCallback");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "UIThemeChangeCallback");
        }

        /// <summary>
        /// Static, so it can run before any instance exists. It returns ModelName, which keeps its
        /// previous value when neither the cache nor the WMI query supplies a new one.
        /// </summary>
        public static string InitModel()
        {
            IsBriveriaDevice = false;
            // Once both the model and the manufacturer are cached, the setting is trusted, and the
            // slower WMI query is skipped on every later call. IsBriveriaDevice is reset first, so a
            // cached non-matching manufacturer leaves it false.
            if (Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("ModelName"))
            {
                ModelName = (string)Windows.Storage.ApplicationData.Current.LocalSettings.Values["ModelName"];
                if (Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("Manufacturer")
                    && ((string)Windows.Storage.ApplicationData.Current.LocalSettings.Values["Manufacturer"]).Contains("BRIVERIATeK") == true)
                { IsBriveriaDevice = true; }
                return ModelName;
            }

            // The board query result is cached only when the manufacturer matches, so on other
            // boards this query runs again on every call.
            ManagementObjectSearcher mySearcher = new ManagementObjectSearcher("SELECT Product,Manufacturer  FROM Win32_BaseBoard");
            ManagementObjectCollection collection = mySearcher.Get();
            // The uppercase conversion uses fixed en-US rules, so the comparison does not depend
            // on the user's culture settings, such as the Turkish dotted and dotless i.
            System.Globalization.CultureInfo cultureInfo_En_US = new System.Globalization.CultureInfo("en-US", false);
            foreach (ManagementObject BaseBoard in collection)
            {
                Dictionary<string, string> Baseboard = new Dictionary<string, string>();
                foreach (PropertyData p in BaseBoard.Properties)
                {
                    string propName = p.Name.ToString();
                    string propValue = p.Value.ToString();
                    Baseboard.Add(propName, propValue);
                }
                // The comparison is exact after uppercasing: "BriveriaTek Computer Inc." matches,
                // but a manufacturer string with extra text does not.
                if (Baseboard["Manufacturer"].ToUpper(cultureInfo_En_US) == "BRIVERIATEK COMPUTER INC.")
                {
                    ModelName = Baseboard["Product"];
                    Windows.Storage.ApplicationData.Current.LocalSettings.Values["ModelName"] = ModelName;
                    Windows.Storage.ApplicationData.Current.LocalSettings.Values["Manufacturer"] = Baseboard["Manufacturer"];
                    IsBriveriaDevice = true;

                    MetroEventSource.Log.FunctionInner(ClassName, "Update ModelName " + ModelName, "InitModel");
                }
            }
            mySearcher.Dispose();
            return ModelName;
        }

        /// <summary>
        /// Takes the BIOS serial from the first instance that returns one, then stops. If reading
        /// an instance's property throws, the error is logged and the next instance is tried.
        /// SaveSN keeps the value only if it passes BasicCheckSN; otherwise SSN and the stored key
        /// become empty. If the query itself fails, the error is logged and SSN is left as it was.
        /// </summary>
        private void GetSystemSN()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "GetSystemSN");
            try
            {
                ManagementObjectSearcher mySearcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BIOS");

                foreach (ManagementObject mo in mySearcher.Get())
                {
                    try
                    {
                        SSN = mo.GetPropertyValue("SerialNumber").ToString();
                        SaveSN(SSN);
                        Log("Update SN " + SSN);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Log("CustomerSupportPlugin: Get SN" + ex.Message + ", " + ex.StackTrace);
                    }
                }
                mySearcher.Dispose();
            }
            catch (Exception ex)
            {
                Log("CustomerSupportPlugin: Get Win32 BIOS " + ex.Message + ", " + ex.StackTrace);
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "GetSystemSN");
        }

        /// <summary>
        /// Follows the same flow as GetSystemSN, but reads the serial from the baseboard instead of
        /// the BIOS.
        /// </summary>
        private void GetBaseBoardSN()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "GetBaseBoardSN");
            try
            {
                ManagementObjectSearcher mySearcher = new ManagementObjectSearcher("SELECT Product,Manufacturer,SerialNumber FROM Win32_BaseBoard");

                foreach (ManagementObject mo in mySearcher.Get())
                {
                    try
                    {
                        SSN = mo.GetPropertyValue("SerialNumber").ToString();
                        SaveSN(SSN);
                        Log("Update SN " + SSN);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Log("CustomerSupportPlugin: Get SN" + ex.Message + ", " + ex.StackTrace);
                    }
                }
                mySearcher.Dispose();
            }
            catch (Exception ex)
            {
                Log("CustomerSupportPlugin: Get Win32 BIOS " + ex.Message + ", " + ex.StackTrace);
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "GetBaseBoardSN");
        }

        /// <summary>
        /// On MB devices, the baseboard serial becomes the PPID and is stored under the PPID key
        /// without any format check. SSN is cleared and an empty serial saved, so the
        /// CSSerialNumber key exists from then on. On later starts, InitSN takes its cached branch
        /// and reloads PPID from the setting.
        /// </summary>
        private void GetPPID()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "GetPPID");
            try
            {
                ManagementObjectSearcher mySearcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_Baseboard");

                foreach (ManagementObject mo in mySearcher.Get())
                {
                    try
                    {
                        PPID = mo.GetPropertyValue("SerialNumber").ToString();
                        Windows.Storage.ApplicationData.Current.LocalSettings.Values["PPID"] = PPID;
                        SSN = "";
                        SaveSN(SSN);
                        Log("Update MB PPID " + PPID);
                        break;
                    }
                    catch (Exception ex)
                    {
                        Log("CustomerSupportPlugin: Get PPID" + ex.Message + ", " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                Log("CustomerSupportPlugin: Get Win32 BIOS " + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "GetPPID");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "GetPPID");
        }

        /// <summary>
        /// Returns this assembly's AssemblyFileVersion, or an empty string when the attribute is
        /// absent.
        /// </summary>
        public string MyFileVersion()
        {
            object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
            if (attributes.Length == 0)
                return "";
            return ((AssemblyFileVersionAttribute)attributes[0]).Version;
        }

        /// <summary>
        /// A serial passes only if it has 10, 12 or 15 characters, all of them ASCII letters or
        /// digits. For example, "ABCD123456" has 10 and passes, while "ABCD12345" has 9 and
        /// "ABCD-12345" has a hyphen, so both fail. Null and whitespace are rejected before the
        /// regex runs.
        /// </summary>
        private static bool BasicCheckSN(string sn)
        {
            if (!String.IsNullOrWhiteSpace(sn)
                && (sn.Length == 10 || sn.Length == 12 || sn.Length == 15)
                && Regex.IsMatch(sn, SERIAL_NUMGER_REG_EX))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A rejected value clears both SSN and the stored key, so the stored value is either a
        /// valid serial or an empty string.
        /// </summary>
        private void SaveSN(string sn)
        {
            if (BasicCheckSN(sn))
            {
                Windows.Storage.ApplicationData.Current.LocalSettings.Values[CSSNName] = sn;
            }
            else
            {
                SSN = "";
                Windows.Storage.ApplicationData.Current.LocalSettings.Values[CSSNName] = "";
            }
        }

        /// <summary>
        /// The stored serial number is the cache. The device is queried only when the key is
        /// missing. It is also queried when the stored value is empty, except on MB and NonBRIVERIA
        /// devices, so an earlier failed read on a system device is retried on each start.
        /// </summary>
        private void InitSN()
        {
            if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey(CSSNName))
            {
                // Before any status message, configDeviceStatus is BRIVERIA2018, so a first start
                // without one reads the BIOS serial.
                switch (configDeviceStatus)
                {
                    case TaldeNoDeviceStatus.MB:
                        GetPPID();
                        break;

                    case TaldeNoDeviceStatus.BRIVERIA1000:
                    case TaldeNoDeviceStatus.BRIVERIA2018:
                    case TaldeNoDeviceStatus.SMode:
                        GetSystemSN();
                        break;

                    // Storing an empty serial creates the key, so these devices skip this switch
                    // on later starts.
                    case TaldeNoDeviceStatus.NoService:
                    case TaldeNoDeviceStatus.NonBRIVERIA:
                        SaveSN("");
                        break;

                    default:
                        break;
                }
            }
            else
            {
                SSN = (string)Windows.Storage.ApplicationData.Current.LocalSettings.Values[CSSNName];

                // NoService is not excluded here, so on a NoService device with an empty stored
                // value the BIOS is read on every start.
                if (String.IsNullOrEmpty(SSN) && configDeviceStatus != TaldeNoDeviceStatus.MB && configDeviceStatus != TaldeNoDeviceStatus.NonBRIVERIA)
                {
                    GetSystemSN();
                }

                if (configDeviceStatus == TaldeNoDeviceStatus.MB)
                {
                    PPID = (string)Windows.Storage.ApplicationData.Current.LocalSettings.Values["PPID"];
                }
            }

            Log("Init for Device: " + SSN);
        }

        /// <summary>
        /// Runs on the Initial2 thread and registers background tasks through
        /// BackgroundTaskManager, with LocalSettings keys used as one-time markers. An exception
        /// stops the remaining steps and is only logged. The elapsed time in milliseconds is logged
        /// either way.
        /// </summary>
        private void InitialBackgroundTasks()
        {
            var starttime = DateTime.Now;
            try
            {
                BackgroundTaskManager bkTaskManager = new BackgroundTaskManager();
                // The marker is written before the removal call, so a removal that throws is not
                // retried on the next start.
                if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("ChristmasTask2022411Key"))
                {
                    Log("Remove Old WW wep and set new ");
                    Windows.Storage.ApplicationData.Current.LocalSettings.Values["ChristmasTask2022411Key"] = true;
                    bkTaskManager.RemoveWarrantyChristmasTask();
                }

                // NoService / NonBRIVERIA devices and unread serials leave SSN empty.
                string region = (SSN != null && SSN.Length >= 4) ? SSN.Substring(2, 2) : string.Empty;
                // Compares the characters at index 2 and 3 of the serial. For example,
                // "ABNT123456" gives "NT", which skips adding the task. A serial shorter than four
                // characters gives an empty region, so the task is added.
                if (!string.IsNullOrEmpty(region) && (region == "NT" || region == "N8"))
                {
                    Log("Remove Old WW wep and set new ");
                }
                else
                {
                    bkTaskManager.CheckAndAddChristmasTask();
                }
                CheckAndSetActivate();

                // The Win11 upgrade tasks are set up only on systems that are not Windows 11 and
                // whose ModelName appears in Win11CheckModeList, compared in lower case.
                if (!Win32Utils.MiscUtils.IsWin11())
                {
                    string model = CustomerSupport.Utils.ModelList.Win11CheckModeList.Find(x => x.ToLower() == ModelName.ToLower());
                    if (!string.IsNullOrEmpty(model))
                    {
                        if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("Win11UpgradeCheckFirstTask"))
                        {
                            Log("Add Win11UpgradeCheckFirstTask");
                            bkTaskManager.AddWin11UpgradeCheckFirstTask();
                            Windows.Storage.ApplicationData.Current.LocalSettings.Values["Win11UpgradeCheckFirstTask"] = true;
                        }
                        Log("Check Win11UpgradeCheckFirstTask2022411 Key");
                        // When this marker is missing, the check task is removed and added again
                        // and the marker is set, so later starts go to the else branch.
                        if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("Win11UpgradeCheckFirstTask2022411Key"))
                        {
                            Log("Remove Old Win11UpgradeCheckTask and set new ");
                            bkTaskManager.RemoveWin11UpgradeCheckTask();
                            bkTaskManager.CheckAndAddWin11UpgradeCheckTask(20160);
                            Windows.Storage.ApplicationData.Current.LocalSettings.Values["Win11UpgradeCheckFirstTask2022411Key"] = true;
                        }
                        else
                        {
                            Log("Check Win11UpgradeCheckTask");
                            var count = 0;
                            // The toast counter decides whether the task is added again. With no
                            // stored count, or a count of 0 or 1, it is added; from 2 on it is
                            // left alone. The value must be stored as an int, or the unboxing cast
                            // throws into the outer catch.
                            if (Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("NotifyWin11UpgradeToastCheck"))
                                count = (int)Windows.Storage.ApplicationData.Current.LocalSettings.Values["NotifyWin11UpgradeToastCheck"];
                            if (count < 2)
                            {
                                Log("CheckAndAdd Win11UpgradeCheckFirstTask");
                                bkTaskManager.CheckAndAddWin11UpgradeCheckTask(20160);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log("InitialBackgroundTasks  " + ex.Message + ex.StackTrace);
            }
            var runtime = DateTime.Now - starttime;
            Log(String.Format("Init Background Task time = {0} ms", runtime.TotalMilliseconds));
        }
        /// <summary>
        /// Caches the activation time from the registry as DateTime ticks in LocalSettings under
        /// CSProductActivateTime. If a non-zero value is already cached, it is logged and the
        /// method returns. A stored zero is removed, and the registry is then read again.
        /// </summary>
        private void CheckAndSetActivate()
        {
            try
            {
                string strRegistryTime = "CSProductActivateTime";
                if (Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey(strRegistryTime))
                {
                    Log("has " + "CSProductActivateTime");
                    // The setting must hold a long. Any other stored type throws here, and the
                    // catch below only logs it.
                    var iRegistryTicks = (long)Windows.Storage.ApplicationData.Current.LocalSettings.Values[strRegistryTime];
                    if (iRegistryTicks == 0)
                    {
                        Windows.Storage.ApplicationData.Current.LocalSettings.Values.Remove(strRegistryTime);
                    }
                    else
                    {
                        DateTime CurrentRegistryTime = new DateTime(iRegistryTicks);
                        System.Globalization.CultureInfo cultureInfo_En_US = new System.Globalization.CultureInfo("en-US");
                        Log(strRegistryTime + " " + CurrentRegistryTime.ToString(cultureInfo_En_US));
                        return;
                    }
                }
                // Read from HKEY_LOCAL_MACHINE. If the key or value is missing, the failure is
                // logged and nothing is cached, so the next call tries again.
                var BriveriaSystemAnalysisAPRPKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\BRIVERIA\BRIVERIA System Control Interface\BriveriaSystemAnalysis\APRP\");
                string strBriveriaAPRPRegistryTime = "ActivatedTime";
                if (BriveriaSystemAnalysisAPRPKey != null && BriveriaSystemAnalysisAPRPKey.GetValue(strBriveriaAPRPRegistryTime) != null)
                {
                    string strRegValue = BriveriaSystemAnalysisAPRPKey.GetValue(strBriveriaAPRPRegistryTime).ToString();
                    Log(strBriveriaAPRPRegistryTime + " regValue = " + strRegValue);
                    BriveriaSystemAnalysisAPRPKey.Close();
                    DateTime BriveriaSystemAnalysisAPRPRegistryTime;
                    System.Globalization.CultureInfo cultureInfo_En_US = new System.Globalization.CultureInfo("en-US");
                    // The exact format uses "HH", the 24-hour clock, and en-US digits. A value
                    // such as "2021-05-04 19:30:00" parses. A value that does not parse is only
                    // logged, so nothing is cached and the next call tries again.
                    if (DateTime.TryParseExact(strRegValue, @"yyyy-MM-dd HH:mm:ss", cultureInfo_En_US, System.Globalization.DateTimeStyles.None, out BriveriaSystemAnalysisAPRPRegistryTime))
                    {
                        Windows.Storage.ApplicationData.Current.LocalSettings.Values[strRegistryTime] = BriveriaSystemAnalysisAPRPRegistryTime.Ticks;
                        Log(strRegistryTime + " " + BriveriaSystemAnalysisAPRPRegistryTime.ToString());
                    }
                    else
                    {
                        Log(@"Failed to Get " + strRegistryTime + " ");
                    }
                }
                else
                {
                    Log(@"Failed to Get " + strRegistryTime + " ");
                }
            }
            catch (Exception e)
            {
                Log(@"Message = " + e.Message + @", StackTrace = " + e.StackTrace);
            }
        }

        /// <summary>
        /// Only sets up the serial number. InitSN switches on configDeviceStatus, so the
        /// BriveriaDeviceStatus message has to arrive first for the right source to be read.
        /// Exceptions are logged and not passed to the host.
        /// </summary>
        public void Initial()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "Initial");
            try
            {
                InitSN();
            }
            catch (Exception ex)
            {
                Log("Initial Failed for Exception!" + ex.Message + ex.StackTrace);
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "Initial");
        }

        /// <summary>
        /// Runs model detection, user data registration, background task setup and the QuickTips
        /// default on a new thread, so the WMI and registry work does not hold up the caller.
        /// IsBackground means the thread does not keep the process alive at exit. If InitModel
        /// fails, the error is logged and the remaining steps still run.
        /// </summary>
        public void Initial2()
        {
            try
            {
                Thread InitThread = new Thread(new ThreadStart(() =>
                {
                    try
                    {
                        InitModel();
                        Log("Init Model Name: " + ModelName);
                    }
                    catch (Exception ex)
                    {
                        Log("InitModel failed!" + ex.Message);
                    }
                    try
                    {
                        Log("CustomerSupportPlugin Init Customer support: " + MyFileVersion());
                        // Uses PluginCOMMPath, so SetPluginCOMMPath has to have run before
                        // BackgroundInitial arrives.
                        RegisterUserDataChangeEvent();
                        InitialBackgroundTasks();

                        // The QuickTips default is written only when the key is absent, so a
                        // stored choice is not overwritten.
                        if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("QuickTipsForCustomerSupport"))
                        {
                            Windows.Storage.ApplicationData.Current.LocalSettings.Values["QuickTipsForCustomerSupport"] = false;
                            CustomerSupportRoot.QuickTipsForCustomerSupport = false;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log("Initial2 Failed for Exception!" + ex.Message + ex.StackTrace);
                    }

                    if (!Windows.Storage.ApplicationData.Current.LocalSettings.Values.ContainsKey("QuickTipsForCustomerSupport"))
                    {
                        Windows.Storage.ApplicationData.Current.LocalSettings.Values["QuickTipsForCustomerSupport"] = false;
                        CustomerSupportRoot.QuickTipsForCustomerSupport = false;
                    }
                }));
                InitThread.IsBackground = true;
                InitThread.Start();
            }
            catch (Exception ex)
            {
                // Only a failure to create or start the thread lands here; errors inside the
                // thread are caught within it.
                Log("Start Init2 Exception " + ex.Message + ex.StackTrace);
            }
        }

        #endregion child plugin

        /// <summary>
        /// Returns the DLL paths from the current map, one Parameters entry with a PluginPath
        /// property per child plugin. Module names are not included. Before the first
        /// BriveriaDeviceStatus message the map is empty, and so is the array.
        /// </summary>
        public JObject GetChildPluginPath()
        {
            JObject jsonChildPluginPath = new JObject();
            jsonChildPluginPath.Add("Command", "GetChildPluginPath");
            jsonChildPluginPath.Add("Version", "1.0.0.0");

            var jsonProducts = new JArray();
            jsonChildPluginPath.Add("Parameters", jsonProducts);

            foreach (var currentChildPluginPath in m_ChildPluginPath)
            {
                jsonProducts.Add(new JObject(new JProperty("PluginPath", currentChildPluginPath.Value)));
            }
            return jsonChildPluginPath;
        }

        public void SetPluginID(int pluginID)
        {
            PluginID = pluginID;
        }

        /// <summary>
        /// Writes to the CustomerSupport module of FileLogger3, which the constructor initializes.
        /// </summary>
        public void Log(string LogContent)
        {
            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, LogContent);
        }

        /// <summary>
        /// Replaces UIChildPlugins with the given plugins; a null argument keeps the current list.
        /// Plugins with the three known names are also stored in their own fields, and plugins with
        /// unknown names are logged and still added. NarrowWidth becomes 880 for three plugins and
        /// 1000 for four, and any other count leaves its earlier value.
        /// </summary>
        public void SetChildPlugin(IEnumerable<IASUSPlugin> childPlugins)
        {
            if (childPlugins == null)
                return;
            UIChildPlugins.Clear();
            foreach (var childPlugin in childPlugins)
            {
                var name = childPlugin.GetPluginName();
                if (name == "LiveUpdate")
                {
                    liveUpdatePlugin = childPlugin;
                }
                else if (name == "SystemDiagnosis")
                {
                    systemDiagnosisPlugin = childPlugin;
                }
                else if (name == "Switch")
                {
                    SwitchPlugin = childPlugin;
                }
                else
                {
                    Log("New unknown plugin: " + name);
                }
                UIChildPlugins.Add(childPlugin);
                Log("Success load child " + childPlugin.GetPluginName() +" Id: " + childPlugin.GetPluginID());
            }
            if (UIChildPlugins.Count == 3)
            {
                NarrowWidth = 880;
            }
            else if (UIChildPlugins.Count == 4)
            {
                NarrowWidth = 1000;
            }
        }

        public void SetPluginCOMMPath(string pluginCOMMPath)
        {
            PluginCOMMPath = pluginCOMMPath;
        }

        /// <summary>
        /// Asks MainWindow to navigate to toPath, with backPath as the return target. The event is
        /// raised on the UI thread through a blocking Invoke, and receiveEvent gets the reply.
        /// </summary>
        public void NavigateToPageForChild(string toPath, string backPath, EventHandlerReceivePluginData receiveEvent)
        {
            var PageResult = new JObject();
            PageResult.Add("Command", "NavigationByPath");
            PageResult.Add("Version", "1.0.0.0");
            var jsonObject = PageResult;

            var jsonProducts = new JArray();
            PageResult.Add("Parameters", jsonProducts);
            jsonProducts.Add(new JObject(new JProperty("BackwardCOMMPath", backPath)
                , new JProperty("ForwardCOMMPath", toPath)));

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EventRequestPluginData?.Invoke(PluginID, "MainWindow", jsonObject, receiveEvent);
            }));
        }

        /// <summary>
        /// Raised on the calling thread without a reply handler, unlike the navigation requests,
        /// which go through the dispatcher.
        /// </summary>
        public void NotifyOnlineHistory()
        {
            var IcrResult = new JObject();
            IcrResult.Add("Command", "NotifyOnlineHistory");
            IcrResult.Add("Version", "1.0.0.0");
            IcrResult.Add("Parameters", new JArray());
            var jsonObject = IcrResult;
            EventRequestPluginData?.Invoke(PluginID, "MainWindow:UserCenterRoot", jsonObject, null);
        }

        /// <summary>
        /// Returns an empty string before any profile has arrived: reading a member of a null
        /// dynamic throws, and the catch returns "".
        /// </summary>
        public string BaseUserPath()
        {
            try
            {
                if (!String.IsNullOrEmpty((string)UserData.UserDataPath))
                {
                    Log("BaseUserPath " + (string)UserData.UserDataPath);
                    return (string)UserData.UserDataPath;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "BaseUserPath");
                return "";
            }
        }

        /// <summary>
        /// Sends ResetNavgation with no parameters, using the same blocking UI-thread dispatch as
        /// NavigateBack.
        /// </summary>
        public void ResetNavgation(EventHandlerReceivePluginData receiveEvent)
        {
            var PageResult = new JObject();
            PageResult.Add("Command", "ResetNavgation");
            PageResult.Add("Version", "1.0.0.0");
            PageResult.Add("Parameters", new JArray());
            var jsonObject = PageResult;
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EventRequestPluginData?.Invoke(PluginID, "MainWindow", jsonObject, receiveEvent);
            }));
        }

        /// <summary>
        /// backcounts is the number of pages to go back; LoginSuccessFromChild passes 1.
        /// </summary>
        public void NavigateBack(int backcounts, EventHandlerReceivePluginData receiveEvent)
        {
            var PageResult = new JObject();
            PageResult.Add("Command", "NavigationBack");
            PageResult.Add("Version", "1.0.0.0");
            var jsonObject = PageResult;

            var jsonProducts = new JArray();
            PageResult.Add("Parameters", jsonProducts);
            jsonProducts.Add(new JObject(new JProperty("BackCounts", backcounts)));

            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                EventRequestPluginData?.Invoke(PluginID, "MainWindow", jsonObject, receiveEvent);
            }));
        }
        /// <summary>
        /// Splits the path at the first "/" into BasePath and RelativePath, then turns the query
        /// after "?" into one single-property object per key. For example,
        /// "MainWindow:CustomerSupport/FAQ?id=3&amp;tab=2" gives BasePath
        /// "MainWindow:CustomerSupport", RelativePath "FAQ" and Params [{"id":"3"},{"tab":"2"}].
        /// Without a "/", the whole string becomes BasePath.
        /// </summary>
        private dynamic ParseCommPath(string commPath)
        {
            dynamic result = new JObject();
            result.BasePath = commPath;
            result.RelativePath = string.Empty;
            result.Params = new JArray();
            var pathDivider = commPath.IndexOf("/");
            if (pathDivider != -1)
            {
                result.BasePath = commPath.Substring(0, pathDivider);
                var relativePath = commPath.Substring(pathDivider + 1);
                result.RelativePath = relativePath;
                var paramsDivider = relativePath.IndexOf("?");
                if (paramsDivider != -1)
                {
                    result.RelativePath = relativePath.Substring(0, paramsDivider);
                    // ParseQueryString skips the leading "?", joins repeated keys with a comma (so
                    // "?a=1&a=2" gives "1,2"), and returns a null key for parts without "=", such
                    // as "?flag". The loop drops those null keys.
                    var paramList = HttpUtility.ParseQueryString(relativePath.Substring(paramsDivider));
                    foreach (string key in paramList.AllKeys)
                    {
                        if (key == null) continue;
                        result.Params.Add(new JObject(new JProperty(key, paramList[key])));
                    }
                }
            }
            return result;
        }

        private dynamic ParseProtocalPath(string commPath)
        {
            dynamic result = new JObject();
            result.BasePath = commPath;
            result.RelativePath = string.Empty;
            result.Params = new JArray();
            var basePathDivider = commPath.IndexOf(@"://");
            var pathDivider = commPath.IndexOf("/", basePathDivider + 3);
            if (pathDivider != -1)
            {
                result.BasePath = commPath.Substring(0, pathDivider);
                var relativePath = commPath.Substring(pathDivider + 1);
                result.RelativePath = relativePath;
                var paramsDivider = relativePath.IndexOf("?");
                if (paramsDivider != -1)
                {
                    result.RelativePath = relativePath.Substring(0, paramsDivider);
                    var paramList = HttpUtility.ParseQueryString(relativePath.Substring(paramsDivider));
                    foreach (string key in paramList.AllKeys)
                    {
                        if (key == null) continue;
                        result.Params.Add(new JObject(new JProperty(key, paramList[key])));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Compares the text after the last ":" in BasePath with this plugin's name; with no ":",
        /// LastIndexOf gives -1 and the whole BasePath is compared. For
        /// "MainWindow:CustomerSupport/FAQ", the root page gets ("MainWindow:CustomerSupport",
        /// "FAQ"). A Switch target is passed on with the plugin name as its path, dropping any
        /// relative path. Other targets are only logged.
        /// </summary>
        private void HandleNavigationPathEvent(dynamic JsonReceivedData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "HandleNavigationPathEvent");
            string path = (string)JsonReceivedData.Parameters[0].PluginPath;
            dynamic parsedPath = ParseCommPath(path);
            string targetName = (string)parsedPath.BasePath;
            string targetPath = (string)parsedPath.RelativePath;
            Log("Goto " + targetName + " " + targetPath);
            if (targetName.Substring(targetName.LastIndexOf(":") + 1) == GetPluginBaseName())
            {
                RootPage._HandleNavigationEvent(targetName, targetPath);
            }
            else if(SwitchPlugin != null && targetName.Substring(targetName.LastIndexOf(":") + 1) == SwitchPlugin.GetPluginName())
            {
                RootPage._HandleNavigationEvent(targetName, targetName.Substring(targetName.LastIndexOf(":") + 1));
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "HandleNavigationPathEvent");
        }

        private void HandleNavigationURIEvent(dynamic JsonReceivedData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "HandleNavigationURIEvent");
            string uri = (string)JsonReceivedData.Parameters[0].URIString;
            Log("parse " + uri);
            if (uri.StartsWith("briveria-support://CustomerSupportPage"))
                uri = "briveria-support://CustomerSupport/CustomerSupportPage";
            if (uri == "briveria-support://CustomerSupport" || uri == "briveria-support://CustomerSupport/")
            {
                uri = "briveria-support://CustomerSupport/CustomerSupportPage";
            }
            dynamic parsedPath = ParseProtocalPath(uri);
            string targetName = (string)parsedPath.BasePath;
            string targetPath = (string)parsedPath.RelativePath;
            if (targetName.Equals(@"briveria-support://" + GetPluginBaseName()))
            {
                enterByURI = true;
                RootPage._HandleNavigationEvent(targetName, targetPath);
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "HandleNavigationURIEvent");
        }

        private void HandleHamburgerButtonUnClick()
        {
        }
        /// <summary>
        /// Sends a SendBIEvent request to MainWindow carrying subject, page and action as their
        /// enum integer values, plus category and count. The reply handler is
        /// EventReceivePluginData, so any answer goes through ReceivePluginDataCallback.
        /// </summary>
        public void BISendEvent(
            BI_SUBJECTS subject,
            string category,
            BI_BEHAVIOR action,
            BI_PAGES page,
            string appid,
            string label,
            uint count)
        {
            try
            {
                var jsonSendData = new JObject();
                jsonSendData.Add("Command", "SendBIEvent");
                jsonSendData.Add("Version", "1.0.0.0");
                var jsonProducts = new JArray();
                jsonSendData.Add("Parameters", jsonProducts);

                var BIData = new JObject();
                BIData.Add("Subject", (int)subject);
                BIData.Add("Category", category);
                BIData.Add("Page", (int)page);
                BIData.Add("Action", (int)action);
                BIData.Add("Count", count);
                Log(String.Format("BI: {0} {1}", subject, category));
                jsonProducts.Add(BIData);
                EventRequestPluginData?.Invoke(PluginID, "MainWindow", jsonSendData, EventReceivePluginData);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "BISendEvent");
                Log("Send BI exception: " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Localized through Strings.Culture, so it follows the last language set.
        /// </summary>
        public string GetPluginDisplayName()
        {
            return Strings.CustomerServiceAppBarTitle;
        }

        /// <summary>
        /// senderID is not used: the message goes from this plugin to receiverPath, and the reply,
        /// if any, to receiveEvent.
        /// </summary>
        public void EventRequestPluginDataInvoke(int senderID, string receiverPath, JObject jsonObject, EventHandlerReceivePluginData receiveEvent = null)
        {
            EventRequestPluginData?.Invoke(PluginID, receiverPath, jsonObject, receiveEvent);
        }

        /// <summary>
        /// Asks UserCenterRoot to push UserProfileChanged and UserProductsChanged messages to
        /// PluginCOMMPath. Those messages then arrive through GetPluginData, which stores the
        /// profile and forwards both kinds to the root page.
        /// </summary>
        private void RegisterUserDataChangeEvent()
        {
            var jsonObject = new JObject();
            jsonObject.Add("Command", "RegisterDataChangeEvent");
            jsonObject.Add("Version", "1.0.0.0");
            var jsonParameters = new JArray();
            jsonObject.Add("Parameters", jsonParameters);

            var userProfile = new JObject();
            userProfile.Add("RegisteredData", "RegisterUserProfileChange");
            userProfile.Add("Command", "UserProfileChanged");
            userProfile.Add("CommPath", PluginCOMMPath);
            userProfile.Add("Version", "1.0.0.0");
            // The profile messages are asked to include Ticket, CusId and UserDataPath; IsLogin
            // reads CusId and BaseUserPath reads UserDataPath.
            userProfile.Add("IncludeExtraData", "Ticket,CusId,UserDataPath");
            jsonParameters.Add(userProfile);

            var userProducts = new JObject();
            userProducts.Add("RegisteredData", "RegisterUserProductsChange");
            userProducts.Add("Command", "UserProductsChanged");
            userProducts.Add("CommPath", PluginCOMMPath);
            userProducts.Add("Version", "1.0.0.0");
            jsonParameters.Add(userProducts);

            EventRequestPluginData?.Invoke(PluginID, "MainWindow:UserCenterRoot", jsonObject, null);
        }

        /// <summary>
        /// An unknown or null status string is logged and mapped to BRIVERIA2018, the same default the
        /// fields start with.
        /// </summary>
        private TaldeNoDeviceStatus ConvertString2TaldeNoDeviceStatus(string device)
        {
            TaldeNoDeviceStatus result = TaldeNoDeviceStatus.BRIVERIA2018;
            switch (device)
            {
                case "NoService":
                    result = TaldeNoDeviceStatus.NoService;
                    break;

                case "BRIVERIA1000":
                    result = TaldeNoDeviceStatus.BRIVERIA1000;
                    break;

                case "BRIVERIA2018":
                    result = TaldeNoDeviceStatus.BRIVERIA2018;
                    break;

                case "MB":
                    result = TaldeNoDeviceStatus.MB;
                    break;

                case "NonBRIVERIA":
                    result = TaldeNoDeviceStatus.NonBRIVERIA;
                    break;

                case "SMode":
                    result = TaldeNoDeviceStatus.SMode;
                    break;

                default:
                    Log("Unknown device status: " + device + "!");
                    break;
            }
            return result;
        }

        /// <summary>
        /// This handles messages pushed by the host. "BriveriaDeviceStatus" has to arrive before the
        /// host asks for GetChildPluginPath, because that message is what builds the child path
        /// map.
        /// </summary>
        void IASUSPlugin.SetPluginData(int senderID, JObject jsonRequest, dynamic obj)
        {
            string Command = (string)jsonRequest["Command"];

            switch (Command)
            {
                case "OnHamburgerButtonClick":
                    {
                        // A running online chat takes precedence: the click only reloads the chat,
                        // and the menu state stays as it is.
                        if (OnlineChatRunning == true)
                        {
                            RootPage.ReloadOnlineChat();
                        }
                        else{
                            // Otherwise the page returns to level 0. If child plugins exist, it
                            // shows the child header and switches to plugin menu 0; if there are
                            // none, it calls ShowHeaderControlForFAQ with false.
                            enterByURI = false;
                            RootPage.ShowLeftTriangle(true);
                            RootPage.PageLevel = 0;
                            if (UIChildPlugins.Count > 0)
                            {
                                RootPage.ShowFunctionFail(false);
                                RootPage.ShowHeaderControlForChildPlugin(true);
                                if (UIChildPlugins.Count > 0)
                                {
                                    RootPage.SwitchPluginMenu(0);
                                    if (systemDiagnosisPlugin != null)
                                    {
                                        // CheckAndShowPPDialog is called with "SD" only when a
                                        // SystemDiagnosis child has been set.
                                        RootPage.CheckAndShowPPDialog("SD");
                                    }
                                }
                            }
                            else
                            {
                                RootPage.ShowHeaderControlForFAQ(false);
                            }
                        }
                    }
                    break;
                case "OnHamburgerButtonUnClick":
                    HandleHamburgerButtonUnClick();
                    break;

                case "BriveriaDeviceStatus":
                    // An SMode value of "1" overrides the Device value and also sets
                    // configDeviceModeStatus. Either way, the child path map is rebuilt from the
                    // new status.
                    if ((string)jsonRequest["Parameters"][0]["SMode"]=="1")
                    {
                        configDeviceModeStatus = TaldeNoDeviceStatus.SMode;
                        configDeviceStatus = TaldeNoDeviceStatus.SMode;
                    }
                    else
                    {
                        var device = (string)jsonRequest["Parameters"][0]["Device"];
                        configDeviceStatus = ConvertString2TaldeNoDeviceStatus(device);
                    }
                    Log("Device status: " + configDeviceStatus.ToString());
                    _InitChildPluginPath();
                    break;

                case "SetHamburgerMenuStatus":
                    if (String.Compare((string)jsonRequest["Parameters"][0]["Status"], "Freeze") == 0)
                    {
                        RootPage.DisableHeaderControlAsync(false);
                    }
                    else if (String.Compare((string)jsonRequest["Parameters"][0]["Status"], "UnFreeze") == 0)
                    {
                        RootPage.DisableHeaderControlAsync(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// OptionState is stored locally before sending, so the local setting changes even if the
        /// send fails. If either field is missing, the cast throws and nothing is stored or sent.
        /// </summary>
        private void HandlePPChangeEvent(dynamic JsonReceivedData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "HandlePPChangeEvent");
            try
            {
                bool optionState = (bool)JsonReceivedData.Parameters[0].OptionState;
                string localtime = (string)JsonReceivedData.Parameters[0].TimeStamp;
                Win32Utils.MiscUtils.SetLocalSettingValue(SETTING_ICR_KEY, optionState);
                SendPPToSever(optionState, localtime);
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HandlePPChangeEvent");
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "HandlePPChangeEvent");
        }

        /// <summary>
        /// A non-empty CusId in the latest profile counts as logged in. With no profile yet, the
        /// dynamic access throws and false is returned.
        /// </summary>
        public bool IsLogin()
        {
            try
            {
                if (!String.IsNullOrEmpty((string)UserData.CusId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "IsLogin");
                return false;
            }
        }

        /// <summary>
        /// Keeps the raw Parameters[0] token. A message without Parameters throws and is logged,
        /// which keeps the old UserData and raises no event.
        /// </summary>
        private void HandleUserProfileChangedEvent(JObject JsonReceivedData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "HandleUserProfileChangedEvent");
            try
            {
                UserData = JsonReceivedData["Parameters"][0];
                Log("Save User Profile Data");
                ReceiveUserProfileData?.Invoke();
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HandleUserProfileChangedEvent");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "HandleUserProfileChangedEvent");
        }

        /// <summary>
        /// Builds a PPAgreement from the user data CusId, the device identifier, a fixed document
        /// id, the agreement flag, the timestamp and a legal age code, then runs it through
        /// ApiUtility.ExecuteBackground. The legal age setting keeps 1 or 2, and any other value or
        /// a missing setting becomes 99; for example, a stored 3 is sent as 99.
        /// </summary>
        public void SendPPToSever(bool agreement, string localtime)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.IN, "SendPPToSever");
            try
            {
                dynamic userdata = Win32Utils.MiscUtils.GetUserData();
                string cus_id = (string)userdata.CusId;
                object legalAgeSetting = Win32Utils.MiscUtils.GetLocalSettingValue("LegalAgeAgreement");
                int isLegalAge = 99;
                if (legalAgeSetting != null)
                {
                    // A setting stored as anything other than an int throws on this cast, so
                    // nothing is sent and the exception is logged.
                    isLegalAge = (int)legalAgeSetting;
                    if (isLegalAge != 1 && isLegalAge != 2)
                    {
                        isLegalAge = 99;
                    }
                }
                if (cus_id == null)
                    cus_id = "";
                // MB devices send the PPID, because GetPPID clears their SSN.
                string SN = configDeviceStatus == TaldeNoDeviceStatus.MB ? PPID : this.SSN;
                ApiUtility.ExecuteBackground(new PPAgreement(cus_id, SN, "PPCustmerSupportOnlineChat-V0001", agreement, localtime, isLegalAge));
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SendPPToSever");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OUT, "SendPPToSever");
        }

        /// <summary>
        /// Asks UserCenterRoot for the profile, and the answer is delivered to receiveEvent.
        /// </summary>
        public void GetUserProfile(EventHandlerReceivePluginData receiveEvent)
        {
            dynamic jsonObject = new JObject();
            jsonObject.Command = "GetUserProfile";
            jsonObject.Version = "1.0.0.0";
            jsonObject.Parameters = new JArray();
            EventRequestPluginData?.Invoke(PluginID, "MainWindow:UserCenterRoot", jsonObject, receiveEvent);
        }

        /// <summary>
        /// The request goes to the Switch plugin's path rather than to UserCenterRoot.
        /// </summary>
        public void NotifySwitchDisplay(EventHandlerReceivePluginData receiveEvent)
        {
            dynamic jsonObject = new JObject();
            jsonObject.Command = "NotifySwitchDisplay";
            jsonObject.Version = "1.0.0.0";
            jsonObject.Parameters = new JArray();
            EventRequestPluginData?.Invoke(PluginID, "MainWindow:Switch", jsonObject, receiveEvent);
        }


        /// <summary>
        /// The command sent is GetRegisteredDevice, and the answer is delivered to receiveEvent.
        /// </summary>
        public void GetProductList(EventHandlerReceivePluginData receiveEvent)
        {
            dynamic jsonObject = new JObject();
            jsonObject.Command = "GetRegisteredDevice";
            jsonObject.Version = "1.0.0.0";
            jsonObject.Parameters = new JArray();
            EventRequestPluginData?.Invoke(PluginID, "MainWindow:UserCenterRoot", jsonObject, receiveEvent);
        }

        public void EventAppLoadingPageShowForChild(int style, string loadingText)
        {
            EventAppLoadingPageShow?.Invoke(style, loadingText);
        }

        /// <summary>
        /// Creates the page on first read, applies the stored theme to it and logs every read. As a
        /// WPF element, the page belongs to the thread that first reads this property, and calls
        /// from other threads must go through its Dispatcher.
        /// </summary>
        public CustomerSupportRoot RootPage
        {
            get
            {
                Log("Referrence call UI");

                if (_RootPage == null)
                {
                    _RootPage = new CustomerSupportRoot();
                    _RootPage.UIThemeChangeCallback(themeStyle, themeTheme);
                }
                return _RootPage;
            }
        }

        /// <summary>
        /// Returns the same page on every call, creating it if needed.
        /// </summary>
        object IASUSPlugin.GetPluginUI(int senderID, JObject jsonRequest, EventHandlerReceivePluginUIResult resultHandler)
        {
            Log("Start call UI");
            return RootPage;
        }

        void IASUSPlugin.ReceivePluginUICallback(int uiFromID, dynamic uiObject)
        {
        }

        /// <summary>
        /// Asks MainWindow:NoLogin for its UI, with PageMode and ShowWebApiSwitch set to false. The
        /// UI comes back to ReceivedNoLoginPluginUI.
        /// </summary>
        public void RequestLoginDialog()
        {
            var data = new JObject();
            // NoLogin answers LoginSuccess / LoginCancel to this path.
            data.Add(new JProperty("Caller_CommPath", PluginCOMMPath));
            data.Add(new JProperty("PageMode", false));
            data.Add(new JProperty("ShowWebApiSwitch", false));
            EventRequestPluginUI?.Invoke(PluginID, "MainWindow:NoLogin", data, new EventHandlerReceivePluginUI(ReceivedNoLoginPluginUI), null);
        }

        /// <summary>
        /// The object is taken as a WPF Window and shown modally, so ShowDialog blocks until the
        /// window closes. An object that is not a Window fails the conversion and throws.
        /// </summary>
        private void ReceivedNoLoginPluginUI(int uiFromID, dynamic uiObject)
        {
            System.Windows.Window window = uiObject;
            window.ShowDialog();
        }
    }
}
