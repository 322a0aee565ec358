/*
 * Builds the display plugin's UI state from a native monitor enumeration and keeps it in step with
 * the host. The first Loaded event and a confirmed factory reset both go through
 * UserControl_ReLoaded, which runs the enumeration on a worker thread, keeps the selected index in
 * range and puts a new DisplayInforPage in mainFrame, with the loading overlay shown around the
 * work. Language and theme are applied once in the constructor and again whenever SetLanguage or
 * SetTheme is called, and both also update the page in mainFrame when there is one. Static fields
 * share the latest instance and the current flow direction.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Display.Helpers;
using Newtonsoft.Json.Linq;
using BI.Event.Defines;

namespace Display
{
    /// <summary>
    /// The plugin's main UI, returned for GetMainUI. It enumerates the monitors through
    /// BriveriaMonitorHelp.dll, shows DisplayInforPage in mainFrame, hosts the factory-reset
    /// confirmation and the loading overlay, and sends the page's BI events to the host.
    /// </summary>
    public partial class MainWindow : UserControl
    {
        /// <summary>
        /// Static and overwritten by each constructor call, so it always refers to the last
        /// instance made.
        /// </summary>
        public static MainWindow g_MainWndInstance = null;
        /// <summary>
        /// Shared flow direction, rewritten by every SetLanguage call; it stays left-to-right until
        /// a language is applied.
        /// </summary>
        public static FlowDirection g_FlowDirect = FlowDirection.LeftToRight;

        /// <summary>One entry per monitor found by the last enumeration.</summary>
        public List<BasicDataCls> g_BasicInfoList = new List<BasicDataCls>();
        /// <summary>
        /// Index into g_BasicInfoList of the monitor being shown. UserControl_ReLoaded resets it to
        /// 0 when a new enumeration leaves it out of range, and the factory reset checks it against
        /// the count before use.
        /// </summary>
        public int g_CurDisplayIndex = 0;

        private bool bl_Loaded = false;
        /// <summary>
        /// The language dictionary merged last, kept so SetLanguage can remove it before adding the
        /// next one.
        /// </summary>
        private ResourceDictionary prevLangDict = null;

        public MainWindow()
        {
            g_MainWndInstance = this;
            InitializeComponent();
            // Keeps the last week of EvdaTro logs.
            Log.LogManager.CleanupLogFilesWithTask();

            // Language and theme may have reached the plugin before this window was made.
            InterfaceEntrance entrance = InterfaceEntrance.Instance();
            // An empty or null host code falls back to LanguageHelper.g_Language_Code.
            SetLanguage(string.IsNullOrEmpty(entrance.languageCode) ? LanguageHelper.g_Language_Code : entrance.languageCode);
            // Any theme value other than 1 ends up as Light in SetTheme.
            SetTheme(entrance.themeType);
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again each time the host shows the control; enumerate only once.
            if (!bl_Loaded)
            {
                bl_Loaded = true;
                UserControl_ReLoaded();
            }
        }

        /// <summary>
        /// Enumerates the monitors again and shows a new DisplayInforPage for them (refresh button,
        /// failed preset change, factory reset).
        /// </summary>
        public async void UserControl_ReLoaded()
        {
            // The overlay is hidden again after the try/catch, so a failed enumeration does not
            // leave it up.
            SetLoadControlState(Visibility.Visible);
            try
            {
                // If EnumPhysicalMonitors throws, this assignment is skipped, so the previous list
                // and the page already in mainFrame stay as they were.
                g_BasicInfoList = await Task.Run(() => EnumPhysicalMonitors());
                // Example: monitor 2 was selected and only two monitors remain (indices 0 and 1),
                // so the index falls back to 0. With no monitors at all the index also becomes 0
                // and the list is empty.
                if (g_CurDisplayIndex >= g_BasicInfoList.Count)
                {
                    g_CurDisplayIndex = 0;
                }

                // The old page is replaced only after the list and index have been set.
                mainFrame.Content = new DisplayInforPage();
                mainFrame.Visibility = Visibility.Visible;
            }
            catch (Exception err)
            {
                // Failures are logged twice: first the exception text at Exception level, then the
                // error code by name and in hexadecimal at ErrorCode level.
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
            }
            SetLoadControlState(Visibility.Collapsed);
        }

        private static List<BasicDataCls> EnumPhysicalMonitors()
        {
            // The three arrays are allocated with exactly MaxMonitorCount entries because
            // ByValArray marshaling of the ref struct requires each embedded array to match
            // SizeConst. An array of a different length makes the marshaler throw.
            PriteVio.SMonitorInfoArray infoArray = new PriteVio.SMonitorInfoArray();
            infoArray.IdInfo = new PriteVio.SMonitorIDInfo[PriteVio.SMonitorInfoArray.MaxMonitorCount];
            infoArray.DeviceInfo = new PriteVio.SMonitorDeviceInfo[PriteVio.SMonitorInfoArray.MaxMonitorCount];
            infoArray.DisplayInfo = new PriteVio.SMonitorDisplayInfo[PriteVio.SMonitorInfoArray.MaxMonitorCount];
            // Fills MonitorCount and the leading entries of each array in place through the ref
            // argument.
            PriteVio.BRIVERIAMonitorHelp.EnumPhysicalMonitorInfo(ref infoArray);

            List<BasicDataCls> list = new List<BasicDataCls>();
            // The array size caps the count: a reported count of 20 yields 16 entries, and a count
            // of 0 yields an empty list. Entry i of each parallel array goes into the same
            // BasicDataCls.
            for (int i = 0; i < infoArray.MonitorCount && i < PriteVio.SMonitorInfoArray.MaxMonitorCount; i++)
            {
                BasicDataCls basicData = new BasicDataCls();
                basicData.IdInfo = infoArray.IdInfo[i];
                basicData.DeviceInfo = infoArray.DeviceInfo[i];
                basicData.DisplayInfo = infoArray.DisplayInfo[i];
                list.Add(basicData);
            }
            // The count is logged as reported, even when it exceeds the cap used above.
            Log.LogManager.Log("MonitorCount = " + infoArray.MonitorCount, Log.LogManager.LogLevel.Critical);
            return list;
        }

        /// <summary>Shows or hides the loading overlay.</summary>
        public void SetLoadControlState(Visibility visibility)
        {
            // Dispatcher.Invoke lets a caller on any thread change the overlay, and it blocks that
            // caller until the UI thread has applied the change.
            this.Dispatcher.Invoke(new Action(() =>
            {
                LoadingGrid.Visibility = visibility;
            }));
        }

        /// <summary>Shows (with a new FactoryResetInform) or hides the factory-reset confirmation.</summary>
        public void SetFactorResetDlgStatue(Visibility visibility)
        {
            // Each show builds a fresh FactoryResetInform wired to FactoryResetInform_BtnClick.
            // Hiding leaves the last one in FactoryResetFrame.
            if (visibility == Visibility.Visible)
            {
                FactoryResetInform inform = new FactoryResetInform();
                inform.BtnClickEvent = FactoryResetInform_BtnClick;
                FactoryResetFrame.Content = inform;
            }
            FactoryResetDlg.Visibility = visibility;
        }

        /// <summary>0 = OK: restore the selected monitor's factory defaults and reload; 1 = Cancel.</summary>
        private async void FactoryResetInform_BtnClick(int btnType)
        {
            // The dialog closes on either button before anything else happens.
            SetFactorResetDlgStatue(Visibility.Collapsed);
            // Cancel, any value other than 0, and an index outside the current list (for example
            // any index when no monitor was found) all end here without a reset.
            if (btnType != 0 || g_CurDisplayIndex >= g_BasicInfoList.Count)
            {
                return;
            }

            // The entry is taken before the await, so the reset targets the monitor that was
            // selected when the button was clicked.
            BasicDataCls basicData = g_BasicInfoList[g_CurDisplayIndex];
            SetLoadControlState(Visibility.Visible);
            try
            {
                bool ret = await Task.Run(() => PriteVio.BRIVERIAMonitorHelp.SetPhysicalMonitorRestoreFactoryDefaults(ref basicData.IdInfo));
                // A false result is only logged, and the reload below still runs.
                if (!ret)
                {
                    Log.LogManager.Log("SetPhysicalMonitorRestoreFactoryDefaults return false", Log.LogManager.LogLevel.Critical);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
            }
            SetLoadControlState(Visibility.Collapsed);

            // The monitor's values changed: reload as the refresh button does.
            mainFrame.Visibility = Visibility.Collapsed;
            UserControl_ReLoaded();
        }

        /// <summary>Sends one BI event to the host ("MainWindow" SendBIEvent).</summary>
        public void SendBI(BI_SUBJECTS subject, string category, BI_PAGES page, BI_BEHAVIOR action, int count)
        {
            try
            {
                JObject jsonRequest = new JObject();
                jsonRequest.Add("Command", "SendBIEvent");
                jsonRequest.Add("Version", "1.0.0.0");
                jsonRequest.Add("Parameters", new JArray());
                JObject item = new JObject();
                item.Add("Subject", (int)subject);
                item.Add("Category", category);
                item.Add("Page", (int)page);
                item.Add("Action", (int)action);
                item.Add("Count", count);
                ((JArray)jsonRequest["Parameters"]).Add(item);
                // Any failure while building or sending is logged and swallowed, so BI reporting
                // does not throw to the caller.
                InterfaceEntrance.Instance().InvokeEventRequestPluginData("MainWindow", jsonRequest);
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Swaps this control's language dictionary, points TranslationSource at it and sets the
        /// flow direction (right-to-left for ar-SA and he-IL).
        /// </summary>
        public void SetLanguage(string languageCode)
        {
            try
            {
                ResourceDictionary dict = LanguageHelper.GetResourceDictionary(languageCode);
                // Removing the previous dictionary first keeps only one language dictionary
                // merged, so keys missing from the new language cannot resolve to the old
                // language's strings.
                if (prevLangDict != null)
                {
                    this.Resources.MergedDictionaries.Remove(prevLangDict);
                }
                this.Resources.MergedDictionaries.Add(dict);
                prevLangDict = dict;
                TranslationSource.Instance.CurrentLangDict = dict;

                // GetResourceDictionary keeps the code after a comma in g_Language_Code.
                if (LanguageHelper.g_Language_Code.Contains("ar-SA") || LanguageHelper.g_Language_Code.Contains("he-IL"))
                {
                    g_FlowDirect = FlowDirection.RightToLeft;
                }
                else
                {
                    g_FlowDirect = FlowDirection.LeftToRight;
                }
                this.FlowDirection = g_FlowDirect;

                // Only a DisplayInforPage in mainFrame is updated. It gets the flow direction set
                // on it directly, and its preset description string is recomputed from SplCurMode
                // after the dictionary swap.
                DisplayInforPage page = mainFrame.Content as DisplayInforPage;
                if (page != null)
                {
                    page.FlowDirection = g_FlowDirect;
                    page.g_CurInfoVw.SpldModeStr = DisplayInfoVw.GetSplendidDes(page.g_CurInfoVw.SplCurMode);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>0 = Light, 1 = Dark: swaps this control's theme dictionary and the page's.</summary>
        public void SetTheme(int themeType)
        {
            try
            {
                // Only 1 picks Dark; 0 and every other value pick Light.
                string baseUri = (themeType == 1) ? "Theme/Dark.xaml" : "Theme/Light.xaml";
                var dictionays = this.Resources.MergedDictionaries;
                // Finds the first merged dictionary whose Source path contains "Theme/" and stops
                // there. Its Source is reassigned only when it does not already name the wanted
                // file, so an unchanged theme is not loaded again. If no such dictionary exists,
                // this control's resources stay as they are.
                for (int i = 0; i < dictionays.Count; i++)
                {
                    if (dictionays[i].Source != null && dictionays[i].Source.OriginalString.Contains("Theme/"))
                    {
                        if (!dictionays[i].Source.OriginalString.Contains(baseUri))
                        {
                            dictionays[i].Source = new Uri(baseUri, UriKind.Relative);
                        }
                        break;
                    }
                }

                // The page's theme is still switched even when this control's dictionary was
                // already correct.
                DisplayInforPage page = mainFrame.Content as DisplayInforPage;
                if (page != null)
                {
                    page.SetTheme(themeType);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }
    }
}
