/*
 * Hosts the customer support plugin's top-level UI and acts as its endpoint for messages from
 * other plugins. The constructor binds to the CustomerSupportPlugin singleton, registers itself as
 * the static instance, hooks logout, theme, size and incoming-data events, and calls
 * InitPluginMenu. Other plugins call GetPluginData synchronously; it dispatches on the "Command"
 * string and pushes most UI work onto the WPF dispatcher. Commands raised through
 * EventReceivePluginData go to ReceivePluginDataCallback, which handles navigation and image
 * requests and answers stop requests by sending a reply to "MainWindow". Plugin.UIChildPlugins and
 * BRIVERIASwitchEnabled are shared by the switch commands and by SelectedChildPlugin, which
 * matches tab names to plugin names. Language changes reset the cached NSF page and the layout
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using VelraLio.CustomControls;
using VelraLio.CustomControls.QuickTips;
using CydaVia;
using CustomerSupport.NewServiceFlow;
using Newtonsoft.Json.Linq;
using BaseUI;
using System.Net.NetworkInformation;
using System.ComponentModel;
using Microsoft.CSharp.RuntimeBinder;
using VelraLio;
using CydaVia.Api.MemberCenter;
using CustomerSupport.MaintenanceService;
using CustomerSupport.OnlineChat;
using System.Globalization;
using System.IO;
using System.Web;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows.Media.Effects;
using System.IO.Packaging;

namespace CustomerSupport
{
    public partial class CustomerSupportRoot : UserControl
    {
        #region 模組變數
        private bool IgnoreTableChangeBI = true;
        /// <summary>
        /// Assigned first in the constructor from CustomerSupportPlugin.Instance(). CurrentRegion,
        /// WebApiRegion and LanuageRegion read through it, so it must be set before any of them is
        /// used.
        /// </summary>
        public CustomerSupportPlugin Plugin;
        /// <summary>
        /// Cached from Plugin.GetPluginID(). It is sent as the sender ID when stop replies go back
        /// to "MainWindow".
        /// </summary>
        private int PluginID;
        /// <summary>
        /// The constructor subscribes ReceivePluginDataCallback, so every payload raised here goes
        /// through that command switch.
        /// </summary>
        public event EventHandlerReceivePluginData EventReceivePluginData;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised on the UI thread by the "LoginSuccess" command, after LoginFrame has been
        /// collapsed and emptied. Handlers can therefore touch UI elements directly.
        /// </summary>
        public event EventHandler LoginSuccessed;
        private const string PluginName = "CustomerSupport";
        private const string ClassName = "CustomerSupportRoot";

        public Page CurrentItemPage = null;
        /// <summary>
        /// Set to null by LanguageChangeCallback whenever the new language code differs from
        /// CurrentRegion. Code that reads it must handle null after a language switch.
        /// </summary>
        public NSFHomePage NSFTopPage = null;
        public NMaintenanceServicePage MaintenancePage = null;
        /// <summary>
        /// Created in the constructor and also stored in MsgDialogCreator.themeDelegator, so
        /// message dialogs share this control's theme handling.
        /// </summary>
        public ThemeDelegator themeDelegator = null;
        /// <summary>
        /// Written by the "SwitchEnable" and "GetSwitchStatus" commands. Its value decides whether
        /// the Switch tab is visible and whether Plugin.SwitchPlugin stays in
        /// Plugin.UIChildPlugins.
        /// </summary>
        private bool BRIVERIASwitchEnabled = false;
        /// <summary>
        /// Built with useUserOverride set to false, so the user's customized Windows regional
        /// settings do not change its formats.
        /// </summary>
        public CultureInfo enCultureInfo = new CultureInfo("en-US", false);
        #region Page導覽路徑
        /// <summary>
        /// All navigation paths below share this "CustomerSupport" prefix followed by a page
        /// segment.
        /// </summary>
        public readonly string CustomerSupportRootPath = "CustomerSupport";
        public readonly string CustomerSupportPagePath = "CustomerSupport/CustomerSupportPage";
        public readonly string CustomerSupportPageChatPath = "CustomerSupport/CustomerSupportPageChat";
        public readonly string FAQPagePath = "CustomerSupport/FAQPage";
        public readonly string FAQPageOldPath = "CustomerSupport/FAQPageOld";
        public readonly string FAQ2PagePath = "CustomerSupport/FAQ2Page";
        public readonly string FAQ2WelcomePath = "CustomerSupport/FAQ2Welcome";
        public readonly string MyASUSFAQPath = "CustomerSupport/MyASUSFAQPage";
        public readonly string EMailPagePath = "CustomerSupport/CustomerSupportEMailPage";

        public readonly string ContactBriveriaICRLobbyPagePath = "CustomerSupport/ContactBriveriaICRLobbyPage";
        public readonly string ContactBriveriaNewLobbyPath = "CustomerSupport/NewServicePage";
        public readonly string ContactExpressCodePath = "CustomerSupport/EXPRESSCODEINFO";
        public readonly string ContactOnlineChatPath = "CustomerSupport/OnlineChat";
        public readonly string ContactOnlineChat2Path = "CustomerSupport/OnlineChat2";
        public readonly string ContactExpressCodeFailPath = "CustomerSupport/ExpressCodeFailPath";
        public readonly string ContactExpressCodeDisPath = "CustomerSupport/ExpressCodeDisPage";

        public readonly string ContactBriveriaNewLobby_BPath = "CustomerSupport/B_NewServicePage";
        public readonly string ContactBriveriaModelSelectionPath = "CustomerSupport/ModelSelectionPage";
        public readonly string ContactLorneTorCategoryPagePath = "CustomerSupport/SupportCategoryPage";
        public readonly string RMNewResultPath = "CustomerSupport/RMNewResultPage";
        public readonly string BackRMStartPage = "CustomerSupport/B_RepaireProgressPage";
        public readonly string ContactBriveriaServicePolicyPagePath = "CustomerSupport/ServicePolicyPage";
        public readonly string ContactBriveriaServicePolicyModelPagePath = "CustomerSupport/ServicePolicyModelPage";
        public readonly string NSFServicePolicyBackPath = "CustomerSupport/B_ServicePolicyPage";
        public readonly string NSFServicePolicy2BackPath = "CustomerSupport/B_ServicePolicyPage2";
        public readonly string MaintenanceServicePagePagePath = "CustomerSupport/MaintenanceServicePage";
        #endregion
        private Dictionary<string, string> m_ChildPluginPath = new Dictionary<string, string>(); // 紀錄其他plugin路徑 Path, 導覽完成要刪除

        private string ToSettingPath;
        private bool debug_Switch;
        private bool debug_SwitchF;
        private int QuickTipsIndex;
        private BitmapImage imSrc;
        private BitmapImage _DefaultTitleImage;
        #endregion
        public event EventHandler<SizeChangedEventArgs> LayoutChanged;
        public event EventHandlerReceiveProductsData ReceiveProductsData;
        public event EventHandlerReceiveUserProfileData ReceiveUserProfileData;

        /// <summary>
        /// LanguageChangeCallback compares this to the new first language code. AppTitleName checks
        /// it for "ar" and "he" prefixes.
        /// </summary>
        public string CurrentRegion
        {
            get { return Plugin.CurrentRegion; }
        }
        public string WebApiRegion
        {
            get { return Plugin.WebApiRegion; }
        }
        public CydaVia.Params.CountryParams.Region LanuageRegion
        {
            get { return Plugin.LanuageRegion; }
        }
        private bool isInitLoaded = false;

        // for BaseUI.ThemeDelegator usage
        public int themeStyle { get; set; }
        public int themeTheme { get; set; }
        public ChatFrame ChatPage = null;

        // 導覽到的頁面
        public int PageLevel;

        private bool bFullpage = false;
        private bool enterByURI = false;

        // 情境式引導是否自他個plugin導覽
        private bool ICRLoadFromOtherPlugin = false;

        /// <summary>
        /// Overwritten by each constructed instance, so Instance() returns the most recently built
        /// control, or null before any exists.
        /// </summary>
        private static CustomerSupportRoot _CustomerSupportRoot;

        #region Windows Method
        /// <summary>
        /// Plugin, PluginID and the static instance are set before InitializeComponent, so
        /// Instance() already returns this object while the XAML is loading. Event wiring and
        /// InitPluginMenu run afterwards, once the named elements such as TopButtons exist.
        /// </summary>
        public CustomerSupportRoot()
        {
            DateTime startTime = DateTime.Now;
            Log("Start init UI");

            Plugin = CustomerSupportPlugin.Instance();
            PluginID = Plugin.GetPluginID();
            _CustomerSupportRoot = this;
            InitializeComponent();
            DateTime uiTime = DateTime.Now;
            TimeSpan intervalTime = uiTime - startTime;
            // Failing to reach the login manager is only logged. Construction continues, but
            // logout will then not clear OnlineChatRunning.
            try
            {
                BriveriaSsoLoginManager.GetInstance().LogoutEvent += LoginManager_LogoutEvent;
            }
            catch(Exception e)
            {
                LogException(e, "LoginManager_LogoutEvent");
            }

            themeDelegator = new ThemeDelegator(this);
            MsgDialogCreator.themeDelegator = themeDelegator;
            
            // Routes every payload raised through EventReceivePluginData into
            // ReceivePluginDataCallback.
            EventReceivePluginData += ReceivePluginDataCallback;

            // Both size handlers are attached after InitializeComponent because TopButtons must
            // already be created.
            SizeChanged += CSTopPageSizeChanged;
            TopButtons.SizeChanged += CSTopMenuButtonSizeChanged;

            // 初始化plugin menu
            InitPluginMenu();
            // LanguageChangeCallback also clears this flag, so child plugins are treated as not
            // loaded after construction and after each language change.
            isLoadChildPlugin = false;

        }

        /// <summary>
        /// Only asks the plugin to open the dialog; no outcome comes back here. GetPluginData's
        /// "LoginSuccess" and "LoginCancel" cases are where LoginFrame gets collapsed.
        /// </summary>
        public void ShowLoginDialog(string navigatorPath = "")
        {
            Plugin.RequestLoginDialog();
        }

        public event EventHandleBackFromSwith EventBackFromSwith;

        /// <summary>
        /// CallerMemberName fills in the caller's name. For example, a call from the setter of a
        /// property named Title raises PropertyChanged with "Title".
        /// </summary>
        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Checks are ordered: a "CN" WebApiRegion wins even when the language is right-to-left.
        /// For CurrentRegion "ar-SA" with WebApiRegion "US", the localized name comes back wrapped
        /// in U+200E (left-to-right mark) and U+200F (right-to-left mark). Any other case returns
        /// the literal string.
        /// </summary>
        public string AppTitleName()
        {
            if (WebApiRegion == "CN")
            {
                return CustomerSupport.Resources.Strings.Strings.CNDisplayName;
            }
            if (CurrentRegion.StartsWith("ar") || CurrentRegion.StartsWith("he"))
            {
                return "\u200E" + CustomerSupport.Resources.Strings.Strings.LorneTorName + "\u200F";
            }
            return "TaldeNo";
        }

        /// <summary>
        /// Its signature matches a Window.Closing handler. It closes every open application window
        /// whose title is in the fixed list, and logs any other title except the one excluded
        /// below.
        /// </summary>
        public void OtherDialogClose(object sender, CancelEventArgs e)
        {
            foreach (Window window in Application.Current.Windows)
            {
                if (window.Title == "OnlineChatRate" || window.Title == "AkamaiOptionsContentDialog" ||
                    window.Title == "OnlinePPDialog" || window.Title == "AudioRecoreder" ||
                    window.Title == "OneButtonSuccessDialog" || window.Title == "WindowControlMask" ||
                    window.Title == "TwoButton" || window.Title == "CustomizedAlterDialog")
                {
                    window.Close();
                }
                else if (window.Title != "华硕管家（TaldeNo）")
                {
                    Log("exist window " + window.Title + " need be closed!");
                }
            }
        }

        /// <summary>
        /// Only clears the static OnlineChatRunning flag when a logout is reported; no UI is
        /// touched here.
        /// </summary>
        private void LoginManager_LogoutEvent(object sender, object e)
        {
            if (CustomerSupportPlugin.OnlineChatRunning)
            {
                CustomerSupportPlugin.OnlineChatRunning = false;
            }
        }

        public static CustomerSupportRoot Instance()
        {
            return _CustomerSupportRoot;
        }

        #endregion
        #region Base interface implement

        #region PluginInfo
        /// <summary>
        /// This method and GetPluginBaseName both return the same constant.
        /// </summary>
        public string GetPluginName()
        {
            return PluginName;
        }
        public string GetPluginBaseName()
        {
            return PluginName;
        }
        public JObject GetPluginIcon(int style, int theme)
        {
            JObject jIcon = new JObject();
            jIcon.Add("Command", "GetIcon");
            jIcon.Add("Version", "1.0.0.0");

            JArray jParameters = new JArray();
            // The array is attached before it is filled. Because jIcon holds this same unparented
            // instance, entries added later still appear in the result.
            jIcon.Add("Parameters", jParameters);

            // Resolved from the executing assembly's folder plus "\Assert\Icons\", so the icon
            // files must sit beside the plugin DLL.
            string icoPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\Assert\\Icons\\";

            JObject jParameters_0 = new JObject();
            switch (style)
            {
                case 0:                                                 //0: Classic mode
                    switch (theme)
                    {
                        case 0:                                         //0: Light theme 
                            
                            jParameters_0.Add("ImageNormalPath", icoPath + "briveria_ico_support_n.png");
                            jParameters_0.Add("ImageDisablePath", icoPath + "briveria_ico_support_n.png");
                            jParameters_0.Add("ImagePressPath", icoPath + "briveria_ico_support_n.png");
                            jParameters_0.Add("ImageHoverPath", icoPath + "briveria_ico_support_n.png");
                            jParameters_0.Add("ImageSelectPath", icoPath + "briveria_ico_support_s.png");
                            jParameters.Add(jParameters_0);
                            
                            break;
                        case 1:                                         //1: Dark theme
                            jParameters_0.Add("ImageNormalPath", icoPath + "briveria_ico_support_s.png");
                            jParameters_0.Add("ImageDisablePath", icoPath + "briveria_ico_support_s.png");
                            jParameters_0.Add("ImagePressPath", icoPath + "briveria_ico_support_s.png");
                            jParameters_0.Add("ImageHoverPath", icoPath + "briveria_ico_support_s.png");
                            jParameters_0.Add("ImageSelectPath", icoPath + "briveria_ico_support_s.png");
                            jParameters.Add(jParameters_0);
                            break;
                    }
                    break;
            }

            return jIcon;
        }

        #endregion

        #region PluginData
        /// <summary>
        /// Plugin間資料交換，原則實作成一問一答且不等待對方回答結果，以避免造成UI凍結情況。
        /// </summary>
        /// <param name="senderID">傳送方的ID</param>
        /// <param name="jsonReceiveData">JSON格式的Object，詳細格式依各Plugin制定，此處為接收資料</param>
        /// <returns>JSON格式的Object，詳細格式依各Plugin制定，此處為回覆資料</returns>
        public JObject GetPluginData(int senderID, JObject jsonReceiveData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetPluginData");
            JObject jsonReturn = new JObject();
            jsonReturn.Add("Command", (string)jsonReceiveData["Command"]);
            jsonReturn.Add("Version", "1.0.0.0");
            JArray jParameters = new JArray();
            jsonReturn.Add("Parameters", jParameters);

            switch ((string)jsonReceiveData["Command"])
            {
                #region 單屬Plugin間交換且需收到Respond的動作請實作於此

                // Reacts to a login finished inside a child plugin by calling NavigateBack with 1.
                case "LoginSuccessFromChild":
                    NavigateBack(1);
                    break;

                // Invoke runs on the UI thread. Emptying Content releases the hosted login page,
                // and the event is raised only after the frame is hidden.
                case "LoginSuccess":
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                   {
                       LoginFrame.Visibility = Visibility.Collapsed;
                       LoginFrame.Content = null;
                       LoginSuccessed?.Invoke(this, null);
                   }));
                    break;
                // Same cleanup as "LoginSuccess", but no LoginSuccessed event is raised.
                case "LoginCancel":
                    //將login結束
                    Application.Current.Dispatcher.Invoke((Action)(() =>
                    {
                        LoginFrame.Visibility = Visibility.Collapsed;
                        LoginFrame.Content = null;
                    }));
                    break;

                case "UserProfileChanged":
                    HandleUserProfileChangedEvent(jsonReceiveData);
                    break;

                case "UserProductsChanged":
                    HandleUserProductsChangedEvent(jsonReceiveData);
                    break;


                // The request is honored only when a tab is selected (index not -1) and the sender
                // is that tab's child plugin. Requests from any other plugin are ignored.
                case "ChildPluginRequestFullPage":
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (PluginTabIndex != -1 && SelectedChildPlugin?.GetPluginID() == senderID)
                        {
                            ShowHeaderControlForChildPlugin(false);
                        }
                    });
                    break;

                // Mirror of the full-page case: it passes true to ShowHeaderControlForChildPlugin
                // under the same sender and selection check.
                case "ChildPluginRequestHalfPage":
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        if (PluginTabIndex != -1 && SelectedChildPlugin?.GetPluginID() == senderID)
                        {
                            ShowHeaderControlForChildPlugin(true);
                        }
                    });
                    break;

                // "Display" is optional and defaults to true. For example,
                // {"Command":"FunctionFail"} from the selected child calls ShowFunctionFail(true),
                // while "Display": false calls it with false.
                case "FunctionFail":
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var item = SelectedChildPlugin as IASUSPlugin;
                        if (item != null && item.GetPluginID() == senderID)
                        {
                            bool showErrorBar = true;
                            if (jsonReceiveData.ContainsKey("Display"))
                            {
                                showErrorBar = (bool)jsonReceiveData["Display"];
                            }
                            ShowFunctionFail(showErrorBar);
                            Log(string.Format("{0}{1} FunctionFail {2}", SelectedChildPlugin.GetPluginName(), senderID, showErrorBar));
                        }
                    });
                    break;

                // Hides the error bar, but only when the sender is the child plugin of the
                // selected tab.
                case "FunctionSuccess":
                    Log(string.Format("{0} FunctionFail", senderID));
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        var item = SelectedChildPlugin as IASUSPlugin;
                        if (item != null && item.GetPluginID() == senderID)
                        {
                            ShowFunctionFail(false);
                            Log(SelectedChildPlugin.GetPluginName() + " hidden driver error bar!");
                        }
                    });
                    break;

                // Reads Parameters[0].Status. "Freeze" calls DisableHeaderControlAsync(false),
                // "UnFreeze" calls it with true, and any other value does nothing. Unlike the
                // cases above, this one is not wrapped in Dispatcher.Invoke.
                case "SetHamburgerMenuStatus":

                    if ( string.Compare((string)jsonReceiveData["Parameters"][0]["Status"], "Freeze") == 0)
                    {
                        DisableHeaderControlAsync(false);
                    }
                    else if ( string.Compare((string)jsonReceiveData["Parameters"][0]["Status"], "UnFreeze") == 0)
                    {
                        DisableHeaderControlAsync(true);
                    }

                    break;

                case "SwitchMainUI":
                    SwitchMainUI(senderID);
                    break;
                case "GetSwitchStatus":
                    GetSwitchStatus(jsonReceiveData);
                    break;
                case "SwitchEnable":
                    SetSwitchEnable(jsonReceiveData);
                    break;

                    #endregion
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "GetPluginData");
            return jsonReturn;
        }

        /// <summary>
        /// Changes Switch and PluginMenu directly without the dispatcher, so it depends on being
        /// called on the UI thread. Any exception, including a missing or non-boolean "Status", is
        /// caught and logged.
        /// </summary>
        private void SetSwitchEnable(JObject jsonReceiveData)
        {
            try
            {
                // "Status" is read from the message root, not from Parameters.
                BRIVERIASwitchEnabled = (bool)jsonReceiveData["Status"];
                Log("BRIVERIASwitchEnabled status " + BRIVERIASwitchEnabled.ToString());
                Switch.Visibility = BRIVERIASwitchEnabled ? Visibility.Visible : Visibility.Collapsed;
                if (BRIVERIASwitchEnabled)
                {
                    // The Contains check keeps repeated enable messages from adding SwitchPlugin
                    // more than once.
                    if (!Plugin.UIChildPlugins.Contains(Plugin.SwitchPlugin))
                    {
                        Plugin.UIChildPlugins.Add(Plugin.SwitchPlugin);
                    }
                    Switch.Header = Plugin.SwitchPlugin.GetPluginDisplayName();
                }
                else
                {
                    Plugin.UIChildPlugins.Remove(Plugin.SwitchPlugin);
                    // When the tab at index 2 is selected as the plugin is removed, selection
                    // moves to index 0.
                    if (PluginMenu.SelectedIndex == 2)
                    {
                        PluginMenu.SelectedIndex = 0;
                    }
                }
            }
            catch (Exception ex)
            {
              
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SetSwitchEnable");
                LogError(ErrorCode.CustomerSupportMain_subpluginloading_00, "GetSwitchStatus");
            }
        }

        /// <summary>
        /// The field is updated at once on the caller's thread, while the visibility change is
        /// queued with BeginInvoke and runs later. Unlike SetSwitchEnable, it can only remove
        /// SwitchPlugin; it never adds it, sets the header or changes the selection.
        /// </summary>
        private void GetSwitchStatus(JObject jsonReceiveData)
        {
            try
            {
                BRIVERIASwitchEnabled = (bool)jsonReceiveData["Status"];
                Log("BRIVERIASwitchEnabled status " + BRIVERIASwitchEnabled.ToString());
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    Switch.Visibility = BRIVERIASwitchEnabled ? Visibility.Visible : Visibility.Collapsed;
                    if (!BRIVERIASwitchEnabled)
                    {
                        Plugin.UIChildPlugins.Remove(Plugin.SwitchPlugin);
                    }
                }));
            }
            catch (Exception ex)
            {
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "GetSwitchStatus");
                LogError(ErrorCode.CustomerSupportMain_subpluginloading_00, "GetSwitchStatus");
            }
        }

        public void SetPluginUpdateMsg(int msg)
        {
            Log(string.Format("SetPluginUpdateMsg {0}", msg));
        }

        /// <summary>
        /// Returns the text before the first comma. For example, "en-US,US" gives "en-US", and
        /// "en-US" with no comma comes back whole. Null or whitespace input is returned unchanged.
        /// </summary>
        public string GetFirstLanguageCode(string langcode)
        {
            if (!string.IsNullOrWhiteSpace(langcode))
            {
                int indexOfSeparator = langcode.IndexOf(",");
                if (indexOfSeparator == -1)
                {
                    return langcode;
                }
                return langcode.Substring(0, indexOfSeparator);
            }
            return langcode;
        }

        /// <summary>
        /// Returns the text after the first comma. For example, "en-US,US" gives "US", "en-US,"
        /// gives "", and input with no comma comes back whole.
        /// </summary>
        public string GetSecondLanguageCode(string langcode)
        {
            if (!string.IsNullOrWhiteSpace(langcode))
            {
                int indexOfSeparator = langcode.IndexOf(",");
                if (indexOfSeparator == -1)
                {
                    return langcode;
                }
                return langcode.Substring(indexOfSeparator + 1);
            }
            return langcode; // 機制上，當Parameters.Culture是null，就直接回傳null
        }

        public void LanguageChangeCallback(object sender, string languageCode)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LanguageChangeCallback");

            // The second part is taken from the raw, unsplit code before languageCode is
            // reassigned below.
            string region = GetSecondLanguageCode(languageCode);
            Log("LanguageChangeCallback: " + languageCode);

            languageCode = GetFirstLanguageCode(languageCode);

            // Compared before themeDelegator switches language, so the cached NSF page is dropped
            // only on a real change.
            if (CurrentRegion != languageCode)
            {
                NSFTopPage = null;
            }

            themeDelegator.LanguageChangeCallback(languageCode);

            Log("before set FlowDirection " + FlowDirection.ToString());
            // Right-to-left applies to codes starting with "ar" or containing "he-IL". For
            // example, "he-IL" flips the direction, while "he" alone stays left-to-right here,
            // even though AppTitleName matches any "he" prefix.
            if (languageCode.StartsWith("ar") ||
                    languageCode.Contains("he-IL"))
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }

            if (FlowDirection !=  CurrentFlowDirection)
            {
                CurrentFlowDirection = FlowDirection;
            }
            // Frame.Refresh reloads the current page so it picks up the new language and
            // direction.
            ContentFrame.Refresh();
            
            Log("after set FlowDirection " + FlowDirection.ToString());
            isLoadChildPlugin = false;

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LanguageChangeCallback");
        }

        /// <summary>
        /// Null input returns early from inside the try. Handlers receive the payload as dynamic.
        /// Both stop commands answer "MainWindow" with Status "OK"; unknown commands are ignored.
        /// Exceptions are logged along with the raw payload.
        /// </summary>
        public void ReceivePluginDataCallback(int senderID, JObject receiveData)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "ReceivePluginDataCallback");

            try
            {
                if (receiveData == null)
                {
                    return;
                }
                dynamic jsonCommand = receiveData;
                switch ((string)receiveData["Command"])
                {
                    case "SwitchUIContentByPath":
                        HandleNavigationPathEvent(jsonCommand);
                        break;

                    case "SwitchUIContentByURI":
                        HandleNavigationURIEvent(jsonCommand);
                        break;

                    case "GetPluginImage":
                        HandleGetPluginImage(jsonCommand);
                        break;

                    case "QueryStopPlugin":

                        JObject JsonObj = new JObject
                        {
                            { "Command", "QueryStopPlugin" },
                            { "Version", "1.0.0.0" }
                        };
                        JArray parameters = new JArray();
                        parameters.Add(new JObject { { "Status", "OK" } });
                        JsonObj.Add("Parameters", parameters);

                        Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", JsonObj);

                        break;

                    case "StopPlugin":

                        JObject jStopPlugin = new JObject
                        {
                            { "Command", "StopPlugin" },
                            { "Version", "1.0.0.0" }
                        };

                        JArray jparameters = new JArray();
                        jparameters.Add(new JObject { { "Status", "OK" } });
                        jStopPlugin.Add("Parameters", jparameters);
                        Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", jStopPlugin);

                        break;
                }
            }
            catch (Exception ex)
            {
                Log(string.Format("ReceivePluginDataCallback: \"{0}\"", receiveData));
                Log("ReceivePluginDataCallback ex: " + ex.Message + ex.StackTrace);
                LogError(ErrorCode.CustomerSupportMain_subpluginloading_01, "ReceivePluginDataCallback");
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "ReceivePluginDataCallback");
        }

        #endregion

        #endregion

        private List<TopButtonItem> CSButtonBoxList = new List<TopButtonItem>();

        public string PPID { get; private set; }

        /// <summary>
        /// Finds the child plugin whose GetPluginName() equals the selected TabItem's Name, so tab
        /// names must match plugin names. It returns null when nothing is selected, the item is not
        /// a TabItem, or no plugin matches.
        /// </summary>
        public IASUSPlugin SelectedChildPlugin
        {
            get
            {
                TabItem item = PluginMenu.SelectedItem as TabItem;
                if (item == null)
                {
                    return null;
                }
                return Plugin.UIChildPlugins.Find((x) => x.GetPluginName() == item.Name);
            }
        }

        /// <summary>
        /// Follows the WPF Selector convention, where -1 means no tab is selected; the child-page
        /// commands check for this.
        /// </summary>
        private int PluginTabIndex
        {
            get { return PluginMenu.SelectedIndex; }
        }

        private double NormailNarrowWidth = 640;
        private double TabNarrowWidth = 640;

        private double NarrowWidth = 640;

        private string LayoutType = "NONE";

        private string MenuButtonStatus = "None";
    }
}
