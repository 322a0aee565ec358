/*
 * Starts the hardware settings page and keeps its sections in step with the hardware services. At
 * load, every function name in AllFunctions (or V1Functions on older hardware) goes through
 * UpdateFuncStatus. That call reads the service's value, shows or hides the section and sets its
 * controls. Service callbacks and the plugin call the same method by name later. User changes go
 * from the toggle, radio, combo and slider handlers to the matching service setter. The shared
 * bLoading flag is raised whenever the page sets controls itself, so those handlers do not write
 * the values back. The rest covers scrolling to a section by key, language, theme, region, BI
 * events and INI access.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using BusinessIntelligence.Collection;
using CalbeLor.Common;
using LorneTor;
using LorneTor.Service;
using WpfApp1.CydaVia;

namespace CalbeLor
{
    /// <summary>
    /// The page's start-up and the members the plugin and the service callbacks use: the shared
    /// instance, the copies of the plugin's flags, the section refresh by function name, the INI
    /// helpers, language, theme and region.
    /// </summary>
    public partial class CalbeLorPage : UserControl
    {
        /// <summary>
        /// The one page the plugin shows (created by HWSettingPlugin.GetPluginUI).
        /// </summary>
        public static CalbeLorPage Instance { get; set; }

        /// <summary>
        /// A setting was changed on the page; the close BI event tells so.
        /// </summary>
        public static bool g_bUpdateSettings = false;
        public static bool g_bHamburgerClick = false;
        /// <summary>
        /// Both are copied from the plugin's statics when this type is first used;
        /// LanguageChangeCallback later overwrites g_langCode, and UpdateRegionString compares
        /// g_strWebApiRegion with "CN".
        /// </summary>
        public static string g_strWebApiRegion = HWSettingPlugin.g_strWebApiRegion;
        public static string g_langCode = HWSettingPlugin.g_langCode;

        /// <summary>
        /// True while the page applies values itself, so its handlers do not write them back.
        /// </summary>
        public bool bLoading = true;

        /// <summary>
        /// Section to scroll to (a home-card / URI key such as "Fan", or a lower-case path key).
        /// </summary>
        public string g_strHomeHWAdjustPressed = "";

        /// <summary>
        /// Copied from the plugin by UpdateGlobalVariables for types 0 and 1.
        /// </summary>
        public bool g_bRunRTKProgram = false;
        /// <summary>
        /// Chooses between the V2 optimization service and the V1 system-analysis and Splendid
        /// services in every read and write, and picks AllFunctions or V1Functions.
        /// </summary>
        private bool g_bHWID2018 = false;

        // Audio endpoints of the IGO (noise canceling) and RTK (clear voice) settings, with the
        // mode the service last reported for each; the service callbacks update the modes.
        public List<string> g_strIGOMICUUIDList = new List<string>();
        public List<int> g_nIGOMICModeList = new List<int>();
        public List<string> g_strIGOSPKUUIDList = new List<string>();
        public List<int> g_nIGOSPKModeList = new List<int>();
        public string g_strIGORPCUUID = "";
        public List<string> g_strRTKMICUUIDList = new List<string>();
        public List<int> g_nRTKMICModeList = new List<int>();
        public List<string> g_strRTKSPKUUIDList = new List<string>();
        public List<int> g_nRTKSPKModeList = new List<int>();
        public string g_strRTKRPCUUID = "";

        // Localized texts used outside loadMultiLanguage (toggle captions, toasts).
        private string strToggleOn = "";
        private string strToggleOff = "";
        private string strToastSetTo = "";
        private string strBATBL = "";
        private string PluginTitle = "";

        // Resource keys of the warnings last shown (empty: none), re-read on a language change.
        private string g_bLastFanWarning = "";
        private string g_bLastFanTurboWarning = "";
        private string g_bLastFanTurbo = "";
        private string g_bLastSplendidWarning = "";

        // Colour-space value of each entry of CB_SplendidColorSpace.
        private readonly List<int> g_nSplendidColorSpaceList = new List<int>();

        // Refresh rate (Hz) of each entry of CB_RefreshRate.
        private readonly List<int> g_nRateList = new List<int>();

        /// <summary>
        /// UpdateGlobalVariables(0) has to come first: the exclusive-tab decision below reads the
        /// g_bExclusiveSupport it copies, and bPageLoaded is still false, so no section is
        /// refreshed yet.
        /// </summary>
        public CalbeLorPage()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            InitializeComponent();
            UpdateGlobalVariables(0);

            // The exclusive child plugin's page goes in its own tab.
            if (g_bExclusiveSupport && HWSettingPlugin.ExclusivePluginUI != null)
            {
                TabExclusive.Content = HWSettingPlugin.ExclusivePluginUI;
                TabContrl_One.Visibility = Visibility.Collapsed;
                // SelectionChanged is a routed event that also bubbles up from drop-down lists
                // inside the tabs. The OriginalSource check lets only the tab control's own change
                // switch the exclusive tab. The main settings grid is hidden while that tab is
                // selected.
                TabContrl_Two.SelectionChanged += (s, e) =>
                {
                    if (e.OriginalSource == TabContrl_Two)
                    {
                        g_bExTabSelected = TabContrl_Two.SelectedItem == TabExclusive;
                        HWAdjust_MainGD.Visibility = g_bExTabSelected ? Visibility.Collapsed : Visibility.Visible;
                    }
                };
            }
            else
            {
                TabContrl_Two.Visibility = Visibility.Collapsed;
            }

            Loaded += CalbeLorPage_Loaded;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        private void CalbeLorPage_Loaded(object sender, RoutedEventArgs e)
        {
            // WPF raises Loaded again each time the control re-enters the visual tree, so the
            // start-up below runs once.
            if (bPageLoaded)
            {
                return;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "CalbeLorPage_Loaded");
            // bUILoaded has to be set first, because UpdateRegionString returns early without it.
            bUILoaded = true;
            loadMultiLanguage();
            UpdateRegionString();
            // Sections start hidden; each shows once its function is found.
            foreach (string funcName in g_bHWID2018 ? AllFunctions : V1Functions)
            {
                // bLoading is still true from construction, so the controls set here do not
                // trigger writes to the services.
                UpdateFuncStatus(funcName);
            }
            // IsRpcConnectedAsync returns an already completed task, so reading Result does not
            // block the UI thread; the prompt shows only when the service does not answer.
            HwServicePromptArea.Visibility = IsRpcConnectedAsync().Result ? Visibility.Collapsed : Visibility.Visible;
            // Records the dim level at opening as the baseline that CheckIfSendOLEMDimBI compares
            // against.
            g_nOLEDDimSendBI = OLEDDimLevel();
            // From here on, user changes reach the services.
            bLoading = false;
            bPageLoaded = true;
            // Runs after every section has been shown or hidden, because
            // UpdateScrollViewerPosition skips hidden sections.
            UpdateScrollViewerPosition();
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "CalbeLorPage_Loaded");
        }

        /// <summary>
        /// Every entry is a case name of UpdateFuncStatus; Loaded and LanguageChangeCallback walk
        /// this list to show every V2 section.
        /// </summary>
        private static readonly string[] AllFunctions =
        {
            "Battery", "Fan", "DTFan", "MuxSwitch", "Hibernate", "RTKMIC", "RTKSPK", "IGOMIC", "IGOSPK",
            "DolbySpk", "DolbyBoost", "DiracSpk", "DiracBoost", "OLEDProtect", "splendidDim", "splendidColor",
            "splendidEnhance", "OLEDPanel", "RefreshRate", "CameraExt", "dataFocus", "smartAntenna",
            "wifiRoaming", "sarWifi", "SeamlessTouchpad", "ForcePad", "NumPad", "StylusLock", "ATK", "AKS",
            "PSensor", "CVFPSensor", "PresenceDetection", "EllipticSensor", "desktopLED", "ExclusiveAPanel",
        };

        // The functions of older (V1) hardware, served by the system-analysis and Splendid services.
        private static readonly string[] V1Functions = { "Battery", "Fan", "splendidColor", "splendidEnhance" };

        /// <summary>
        /// Copies the plugin's detection results to the page: 0 all of them (page start), 1 the
        /// RTK helper-program state, 2 Intel presence-sensor support, 3 Intel CVF support.
        /// </summary>
        public void UpdateGlobalVariables(int nType)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "nType " + nType, "UpdateGlobalVariables");
            if (nType == 0)
            {
                g_bHWID2018 = HWSettingPlugin.g_bHWID2018;
                g_bGaming = HWSettingPlugin.g_bGaming;
                g_bCommercial = HWSettingPlugin.g_bCommercial;
                g_bCCBUNB = HWSettingPlugin.g_bCCBUNB;
                g_bMiniPC = HWSettingPlugin.g_bMiniPC;
                g_bCVFModel = HWSettingPlugin.g_bCVFModel;
                g_bSupportRTKGen4 = HWSettingPlugin.g_bSupportRTKGen4;
                g_bHadRunRTKProgram = HWSettingPlugin.g_bHadRunRTKProgram;
                g_bExclusiveSupport = HWSettingPlugin.g_bExclusiveSupport;
                g_bIntelPSensorByProg = HWSettingPlugin.g_bIntelPSensorByProg;
                g_bIntelPSensorChecked = HWSettingPlugin.g_bIntelPSensorChecked;
                g_bIntelCVFChecked = HWSettingPlugin.g_bIntelCVFChecked;
                g_bDebugAIPT = HWSettingPlugin.g_bDebugAIPT;
                g_bDebugIntelCVF = HWSettingPlugin.g_bDebugIntelCVF;
                g_bDebugIGOMIC3MIC = HWSettingPlugin.g_bDebugIGOMIC3MIC;
                g_bDebugToast = HWSettingPlugin.g_bDebugToast;
                g_bResSync = HWSettingPlugin.g_bResSync;
                // Bit 0 of the fan mode description, and only when the description is not
                // negative: 5 gives true, 4 false, and -1 false even though all its bits are set.
                g_bAIPT = OptimizationManager.nFanModeDescription > -1 && (OptimizationManager.nFanModeDescription & 0x01) == 0x01;
                string strBattery = OptimizationManager.strBattery ?? "";
                // A missing battery string counts as empty; "1_0..." or "1_1..." in any case
                // selects the V3 battery layout.
                g_bBATV3 = strBattery.StartsWith("1_0", StringComparison.OrdinalIgnoreCase) || strBattery.StartsWith("1_1", StringComparison.OrdinalIgnoreCase);
            }
            if (nType == 0 || nType == 1)
            {
                g_bRTKUseRPC = HWSettingPlugin.g_bRTKUseRPC;
                g_bRunRTKProgram = HWSettingPlugin.g_bRunRTKProgram;
            }
            if (nType == 0 || nType == 2)
            {
                g_bIntelSupport = HWSettingPlugin.g_bIntelSupport;
            }
            if (nType == 0 || nType == 3)
            {
                g_bIntelCVFSupport = HWSettingPlugin.g_bIntelCVFSupport;
            }
            // Before loading, Loaded refreshes every section anyway, so only a change after
            // loading refreshes the single section it affects; type 0 refreshes nothing.
            if (bPageLoaded)
            {
                if (nType == 1)
                {
                    UpdateFuncStatus("RTKMIC");
                    UpdateFuncStatus("RTKSPK");
                }
                else if (nType == 2)
                {
                    UpdateFuncStatus("PSensor");
                }
                else if (nType == 3)
                {
                    UpdateFuncStatus("CVFPSensor");
                }
            }
        }

        /// <summary>
        /// Shows the named function's current value from the services (or hides its section when
        /// the function is absent). The names are those the service callbacks pass.
        /// </summary>
        public void UpdateFuncStatus(string funcName)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "funcName " + funcName, "UpdateFuncStatus");
            // The old value is kept and restored instead of cleared, so a nested call such as
            // updateOLEDProtectUI cannot end the caller's loading state early. The restore sits
            // after the try/catch, so it also runs when a case throws.
            bool bOldLoading = bLoading;
            bLoading = true;
            try
            {
                switch (funcName)
                {
                    case "Battery":
                        {
                            // -1 means the battery function is absent and hides the section.
                            int nValue = g_bHWID2018 ? OptimizationManager.nBattery : SystemInfoService.Instance.GetBatteryPower();
                            ShowSection(BDGD_Bat, nValue != -1);
                            BatV3UI.Visibility = g_bBATV3 ? Visibility.Visible : Visibility.Collapsed;
                            BatV2UI.Visibility = g_bBATV3 ? Visibility.Collapsed : Visibility.Visible;
                            // 100 is full capacity: the V3 charging toggle is then off and the
                            // full-capacity option checked. 80 and 60 check the balance and
                            // long-life options. Any other value checks none of them.
                            SetToggle(TS_BatV3Charging, TB_Toggle_BatV3Charging, nValue != 100);
                            RB_BATHEALTH_FC.IsChecked = nValue == 100;
                            RB_BATHEALTH_BL.IsChecked = nValue == 80;
                            RB_BATHEALTH_LL.IsChecked = nValue == 60;
                            break;
                        }
                    case "Fan":
                        {
                            // 0 off, 1 on, 2 turbo; -1 hides the section.
                            int nValue = g_bHWID2018 ? OptimizationManager.Instance.GetFanMode() : SystemInfoService.Instance.GetIsFanTrigger();
                            ShowSection(BDGD_QF, nValue != -1);
                            RB_QF_OFF.IsChecked = nValue == 0;
                            RB_QF_ON.IsChecked = nValue == 1;
                            RB_QF_TURBO.IsChecked = nValue == 2;
                            break;
                        }
                    case "DTFan":
                        // The desktop fan uses codes 0, 2 and 3; a 1 leaves all three options
                        // unchecked.
                        ShowSection(BDGD_DTQF, OptimizationManager.nDTFanMode != -1);
                        RB_DTQF_OFF.IsChecked = OptimizationManager.nDTFanMode == 0;
                        RB_DTQF_TURBO.IsChecked = OptimizationManager.nDTFanMode == 2;
                        RB_DTQF_FULL.IsChecked = OptimizationManager.nDTFanMode == 3;
                        break;
                    case "MuxSwitch":
                        ShowSection(BDGD_MUX, OptimizationManager.nMuxSwitch != -1);
                        RB_MUX_DGPU.IsChecked = OptimizationManager.nMuxSwitch == 0;
                        RB_MUX_HYBRID.IsChecked = OptimizationManager.nMuxSwitch == 1;
                        break;
                    case "Hibernate":
                        ShowSection(BDGD_HIBERNATE, OptimizationManager.nHibernate != -1);
                        SetToggle(TS_Hibernate, TB_Toggle_Hibernate, OptimizationManager.nHibernate == 1);
                        break;
                    case "RTKMIC":
                    case "RTKSPK":
                    case "RTKMICSPKSatus":
                        {
                            // Both clear-voice sections stay hidden while the gaming status is
                            // IgoEnable or GameMode, or without Gen4 support.
                            bool bAudio = OptimizationManager.nGamingStatus != (int)GamingMode.IgoEnable && OptimizationManager.nGamingStatus != (int)GamingMode.GameMode && g_bSupportRTKGen4;
                            // Modes from the service (RPC) or from the audio helper program.
                            g_nRTKMICMode = g_bRTKUseRPC ? OptimizationManager.nDefaultClearVoiceMic : HWSettingPlugin.Instance?.RTKMICMode ?? -1;
                            // Without a plugin instance the helper-program path yields -1, which
                            // hides both sections.
                            g_nRTKSPKMode = g_bRTKUseRPC ? OptimizationManager.nDefaultClearVoiceSpeaker : HWSettingPlugin.Instance?.RTKSPKMode ?? -1;
                            int nMic = g_nRTKMICMode;
                            int nSpk = g_nRTKSPKMode;
                            // A negative mode hides its section.
                            ShowSection(BDGD_RTKMIC, bAudio && nMic >= 0);
                            ShowSection(BDGD_RTKSPK, bAudio && nSpk >= 0);
                            // The microphone modes as the plugin's home item reads them: Gen5
                            // internal (service only) 0 off, 20 uni, 19 omni, 2 single, 3 multi;
                            // older internal 5 off, 6 BRIVERIA, 7 single, 8 multi; an external
                            // microphone on the service is on (1) or off (0).
                            bool bGen5 = g_bRTKUseRPC && OptimizationManager.isDefaultClearVoiceMicGen5Internal;
                            bool bExternal = g_bRTKUseRPC && !bGen5 && !OptimizationManager.isDefaultClearVoiceMicInternal;
                            ShowSection(RTKGen5UI, bGen5);
                            ShowSection(RTKGen4UI, !bGen5 && !bExternal);
                            ShowSwitch(TS_RTKMIC, bExternal);
                            // Only the low 16 bits hold the mode. Both radio sets are filled, and
                            // an out-of-range index checks nothing: 19 checks omni in the Gen5
                            // set, while the older set gets 14 and nothing. 7 checks single in the
                            // older set and nothing in the Gen5 set.
                            SetRadio(Array.IndexOf(RTKMICGen5Modes, nMic & 0xffff), RTKMICGen5Radios);
                            SetRadio((nMic & 0xffff) - 5, RTKMICRadios);
                            // The external-microphone switch is on only when the low word is
                            // exactly 1.
                            SetToggle(TS_RTKMIC, TB_Toggle_RTKMIC, (nMic & 0xffff) == 1);
                            SetToggle(TS_RTKSPK, TB_Toggle_RTKSPK, nSpk == 1);
                            break;
                        }
                    case "IGOMIC":
                    case "IGOSPK":
                    case "IGOMICSPKSatus":
                        {
                            // The microphone modes as the home item reads them: 3-mic internal 0
                            // off, 1 A, 2 A narrow, 3 AC, 4 ABCD, 5 AB, 6 AD; 2-mic internal 0 off,
                            // 1 AC, 2 ABCD; an external microphone is on (1) or off (0).
                            int nMic = OptimizationManager.nDefaultNoiseCancelingMic;
                            // A 3-mic device wins over the 2-mic check, so at most one radio set
                            // is shown.
                            bool b3Mic = OptimizationManager.isDefaultNoiseCanceling3MicInternal;
                            bool b2Mic = !b3Mic && OptimizationManager.isDefaultNoiseCancelingMicInternal;
                            ShowSection(BDGD_IGOMIC, nMic >= 0);
                            ShowSection(BDGD_IGOSPK, OptimizationManager.nDefaultNoiseCancelingSpeaker >= 0);
                            ShowRadios(b3Mic, IGOMIC3Radios);
                            ShowRadios(b2Mic, IGOMICRadios);
                            // The switch appears only for an external microphone, when neither
                            // internal layout applies.
                            ShowSwitch(TS_IGOMIC, !b3Mic && !b2Mic);
                            // The hidden set gets -1 and so ends fully unchecked; a 3-mic value of
                            // 4 checks ABCD.
                            SetRadio(b3Mic ? nMic : -1, IGOMIC3Radios);
                            SetRadio(b2Mic ? nMic : -1, IGOMICRadios);
                            SetToggle(TS_IGOMIC, TB_Toggle_IGOMIC, nMic == 1);
                            SetToggle(TS_IGOSPK, TB_Toggle_IGOSPK, OptimizationManager.nDefaultNoiseCancelingSpeaker == 1);
                            break;
                        }
                    case "DolbySpk":
                    case "DolbyBoost":
                        // Either name refreshes both speaker sections; the boost section also
                        // needs speaker support. The mode is an index into the radios in the order
                        // listed.
                        ShowSection(BDGD_DOLBYSPK, HWSettingPlugin.g_bSupportDolby);
                        ShowSection(BDGD_DOLBYBOOST, HWSettingPlugin.g_bSupportDolby && HWSettingPlugin.g_bDolbyBoostSupport);
                        SetRadio(HWSettingPlugin.g_nDolbySpkMode, RB_DolbySpk_Dynamic, RB_DolbySpk_Game, RB_DolbySpk_Movie, RB_DolbySpk_Music,
                            RB_DolbySpk_Voice, RB_DolbySpk_Custom1, RB_DolbySpk_Custom2, RB_DolbySpk_Custom3);
                        SetToggle(TS_DolbyBoost, TB_Toggle_DolbyBoost, HWSettingPlugin.g_bDolbyBoostEnable);
                        ShowSection(GD_DOLBYSPK_AIAUDIO, HWSettingPlugin.g_bMorphoAIAudioSupport);
                        SetToggle(TS_DOLBYSPK_AIAUDIO, TB_Toggle_DOLBYSPK_AIAUDIO, HWSettingPlugin.g_bMorphoAIAudioEnable);
                        break;
                    case "DiracSpk":
                    case "DiracBoost":
                        ShowSection(BDGD_DIRACSPK, HWSettingPlugin.g_bSupportDirac);
                        ShowSection(BDGD_DIRACBOOST, HWSettingPlugin.g_bSupportDirac && HWSettingPlugin.g_bDiracBoostSupport);
                        SetRadio(HWSettingPlugin.g_nDiracSpkMode, RB_DiracSpk_Music, RB_DiracSpk_Game, RB_DiracSpk_Movie, RB_DiracSpk_Voice, RB_DiracSpk_Dynamic);
                        SetToggle(TS_DiracBoost, TB_Toggle_DiracBoost, HWSettingPlugin.g_bDiracBoostEnable);
                        break;
                    case "OLEDProtect":
                    case "OLEDPanel":
                    case "OLEDTaskbar":
                        // The three OLED names share one routine, which shows the whole OLED care
                        // section.
                        updateOLEDProtectUI();
                        break;
                    case "splendidDim":
                        ShowSection(BDGD_LUTSCALE, OptimizationManager.nSplendidDcScale != -1);
                        // The slider is set only when a DC scale is reported; otherwise the
                        // section is hidden and the slider keeps its old value.
                        if (OptimizationManager.nSplendidDcScale != -1)
                        {
                            LutScaleSlider.Value = OLEDDimLevel();
                        }
                        break;
                    case "splendidColor":
                    case "splendidCPColor":
                        {
                            // Index 1 of the panel list shows the second panel's values; any other
                            // index shows the main panel's.
                            bool bPanel2 = CB_SplendidPanel.SelectedIndex == 1;
                            int nValue = bPanel2 ? OptimizationManager.nCPSplendid
                                : g_bHWID2018 ? OptimizationManager.Instance.GetSplendidMode() : SplendidManager.Instance.GetSplendidStatus();
                            ShowSection(BDGD_SPLENDID, nValue != -1);
                            // The panel list appears only when the second panel reports a mode.
                            CB_SplendidPanel.Visibility = OptimizationManager.nCPSplendid != -1 ? Visibility.Visible : Visibility.Collapsed;
                            RB_SPLENDID_NORMAL.IsChecked = nValue == (int)LorneTor.SplendidMode.SPLENDID_NORMAL_MODE;
                            RB_SPLENDID_VIVID.IsChecked = nValue == (int)LorneTor.SplendidMode.SPLENDID_VIVID_MODE;
                            RB_SPLENDID_MANUAL.IsChecked = nValue == (int)LorneTor.SplendidMode.SPLENDID_MANUAL_MODE;
                            RB_SPLENDID_EYECARE.IsChecked = nValue == (int)LorneTor.SplendidMode.SPLENDID_EYECARE_MODE;
                            // The manual (0-100) and eye-care (0-4) levels of the panel shown.
                            int nManual = bPanel2 ? OptimizationManager.nCPSplendidManual : g_bHWID2018 ? OptimizationManager.nSplendidManual : SplendidManager.nSplendidManual;
                            int nEyecare = bPanel2 ? OptimizationManager.nCPSplendidEyecare : g_bHWID2018 ? OptimizationManager.nSplendidEyecare : SplendidManager.nSplendidEyecare;
                            ShowSection(SplendidManualSlider, nManual != -1);
                            ShowSection(SplendidEyecareSlider, nEyecare != -1);
                            // A -1 level hides its slider and leaves it at 0, since the slider
                            // cannot take -1.
                            SplendidManualSlider.Value = Math.Max(nManual, 0);
                            SplendidEyecareSlider.Value = Math.Max(nEyecare, 0);
                            UpdateSplendidColorSpaceComboBox();
                            break;
                        }
                    case "splendidEnhance":
                        {
                            int nValue = g_bHWID2018 ? OptimizationManager.Instance.GetEnhanceMode() : SplendidManager.Instance.GetTru2lifeStatus();
                            // Shown only when the value is exactly off or on; anything else, -1
                            // included, hides it.
                            ShowSection(BDGD_TRU2LIFE, nValue == (int)LorneTor.TLMODE.TL_OFF || nValue == (int)LorneTor.TLMODE.TL_ON);
                            SetToggle(TS_True2Life, TB_Toggle_True2Life, nValue == (int)LorneTor.TLMODE.TL_ON);
                            break;
                        }
                    case "RefreshRate":
                        ShowSection(BDGD_RATE, OptimizationManager.nRefreshRate != -1);
                        // Modes come in pairs, 0/2 fixed and 1/3 automatic, the same pairs
                        // SetRefreshRateAsync writes.
                        RB_RATE_FIX.IsChecked = OptimizationManager.nRefreshRate == 0 || OptimizationManager.nRefreshRate == 2;
                        RB_RATE_AUTO.IsChecked = OptimizationManager.nRefreshRate == 1 || OptimizationManager.nRefreshRate == 3;
                        UpdateRefreshRateComboBox();
                        break;
                    case "CameraExt":
                        {
                            // When bCameraExtMorpho is set, the plugin's camera values are used,
                            // and they give -1 unless the plugin reports support.
                            int nValue = OptimizationManager.bCameraExtMorpho
                                ? (HWSettingPlugin.g_bMorphoCameraExtSupport ? HWSettingPlugin.g_nMorphoCameraExtMode : -1)
                                : OptimizationManager.nCameraExtension;
                            ShowSection(BDGD_CAMEXT, nValue != -1);
                            SetRadio(nValue, RB_CamExt_Off, RB_CamExt_Light, RB_CamExt_Blur, RB_CamExt_Eye, RB_CamExt_Motion, RB_CamExt_Beauty);
                            break;
                        }
                    case "dataFocus":
                        ShowSection(BDGD_FOCUS, OptimizationManager.nDataFocus != -1);
                        SetRadio(OptimizationManager.nDataFocus, RB_Focus_OFF, RB_Focus_Product, RB_Focus_Stream, RB_Focus_Game, RB_Focus_Link);
                        break;
                    case "smartAntenna":
                        ShowSection(BDGD_SMARTANTENNA, OptimizationManager.nSmartAntenna != -1);
                        SetToggle(TS_SmartAntenna, TB_Toggle_SmartAntenna, OptimizationManager.nSmartAntenna == 1);
                        break;
                    case "wifiRoaming":
                        ShowSection(BDGD_SMARTWIFI, OptimizationManager.nWiFiRoaming != -1);
                        SetToggle(TS_SmartWifi, TB_Toggle_SmartWifi, OptimizationManager.nWiFiRoaming == 1);
                        break;
                    case "sarWifi":
                        ShowSection(BDGD_SARWIFI, OptimizationManager.nSarWifi != -1);
                        SetToggle(TS_SarWifi, TB_Toggle_SarWifi, OptimizationManager.nSarWifi == 1);
                        break;
                    case "SeamlessTouchpad":
                        ShowSection(BDGD_TOUCHPAD, OptimizationManager.nSeamlessTouchpad > -1);
                        // Bit 0 is floating and bit 1 virtual, so 3 turns both on. The > -1 test
                        // matters because -1 has every bit set.
                        SetToggle(TS_TouchPadFloating, TB_Toggle_TouchPadFloating, OptimizationManager.nSeamlessTouchpad > -1 && (OptimizationManager.nSeamlessTouchpad & 0x01) == 0x01);
                        SetToggle(TS_TouchPadVirtual, TB_Toggle_TouchPadVirtual, OptimizationManager.nSeamlessTouchpad > -1 && (OptimizationManager.nSeamlessTouchpad & 0x02) == 0x02);
                        break;
                    case "ForcePad":
                        ShowSection(BDGD_TOUCHPADLOCK, OptimizationManager.nPrecisionTouchpad != -1);
                        SetToggle(TS_TouchPadLock, TB_Toggle_TouchPadLock, OptimizationManager.nPrecisionTouchpad == 1);
                        break;
                    case "NumPad":
                        ShowSection(BDGD_NUMPAD, OptimizationManager.nNumberPad != -1);
                        SetToggle(TS_NumPad, TB_Toggle_NumPad, OptimizationManager.nNumberPad == 1);
                        break;
                    case "StylusLock":
                        ShowSection(BDGD_STYLUSLOCK, OptimizationManager.nStylusLock != -1);
                        SetToggle(TS_StylusLock, TB_Toggle_StylusLock, OptimizationManager.nStylusLock == 1);
                        break;
                    case "ATK":
                        {
                            // 0 checks the media-key option and 1 the Fn-key option.
                            int nValue = OptimizationManager.Instance.GetFnSwitchMode();
                            ShowSection(BDGD_ATK, nValue != -1);
                            RB_ATK_MEDIA.IsChecked = nValue == 0;
                            RB_ATK_FN.IsChecked = nValue == 1;
                            break;
                        }
                    case "AKS":
                        ShowSection(BDGD_AKS, OptimizationManager.nAutoKeyboardLight != -1);
                        SetToggle(TS_AKSBrighten, TB_Toggle_AKSBrighten, OptimizationManager.bAKSBrighten);
                        SetToggle(TS_AKSDim, TB_Toggle_AKSDim, OptimizationManager.bAKSDim);
                        break;
                    case "PSensor":
                        ShowSection(BDGD_INTELSENSOR, g_bIntelSupport);
                        SetToggle(TS_IntelSensorWAL, TB_Toggle_IntelSensorWAL, HWSettingPlugin.g_bIntelWALEnable);
                        SetToggle(TS_IntelSensorWOA, TB_Toggle_IntelSensorWOA, HWSettingPlugin.g_bIntelWOAEnable);
                        break;
                    case "CVFPSensor":
                        ShowSection(BDGD_INTELCVFSENSOR, g_bIntelCVFSupport);
                        SetToggle(TS_IntelCVFSensorWAL, TB_Toggle_IntelCVFSensorWAL, HWSettingPlugin.g_bIntelCVFWALEnable);
                        SetToggle(TS_IntelCVFSensorWOA, TB_Toggle_IntelCVFSensorWOA, HWSettingPlugin.g_bIntelCVFWOAEnable);
                        SetToggle(TS_IntelCVFSensorLooker, TB_Toggle_IntelCVFSensorLooker, HWSettingPlugin.g_bIntelCVFDimEnable);
                        break;
                    case "PresenceDetection":
                        ShowSection(BDGD_PresenceDetection, HWSettingPlugin.g_bMorphoAdaptiveDimSupport);
                        SetToggle(TS_PresenceDetectionDim, TB_Toggle_PresenceDetectionDim, HWSettingPlugin.g_bMorphoAdaptiveDimEnable);
                        TS_PresenceDetectionDim.IsEnabled = !HWSettingPlugin.g_bMorphoAdaptiveDimDisableUI;
                        break;
                    case "EllipticSensor":
                        ShowSection(BDGD_ELLIPTICSENSOR, OptimizationManager.nEllipticSensor != -1);
                        SetToggle(TS_EllipticSensorWAL, TB_Toggle_EllipticSensorWAL, OptimizationManager.bEllipticSensorWAL);
                        SetToggle(TS_EllipticSensorWOA, TB_Toggle_EllipticSensorWOA, OptimizationManager.bEllipticSensorWOA);
                        break;
                    case "desktopLED":
                        {
                            // 0x000-0x064: off at that brightness; 0x100-0x164: on.
                            int nValue = OptimizationManager.nDesktopLEDStatus;
                            // Values between the two ranges, and -1, hide the section.
                            bool bOff = nValue >= 0x00 && nValue <= 0x64;
                            bool bOn = nValue >= 0x100 && nValue <= 0x164;
                            ShowSection(BDGD_DESKTOPLED, bOff || bOn);
                            SetToggle(TS_DesktopLED, TB_Toggle_DesktopLED, bOn);
                            if (bOff || bOn)
                            {
                                // The low byte is the brightness: 0x132 (on) and 0x032 (off) both
                                // put the slider at 50.
                                DesktopLEDSlider.Value = nValue & 0xff;
                            }
                            break;
                        }
                    case "ExclusiveAPanel":
                        // Only when the constructor placed the exclusive page in its tab; the tab
                        // then shows for a reported panel or exclusive support.
                        if (TabExclusive.Content != null)
                        {
                            TabExclusive.Visibility = OptimizationManager.nExclusiveAPanel > -1 || g_bExclusiveSupport ? Visibility.Visible : Visibility.Collapsed;
                        }
                        break;
                    default:
                        // The names come from service callbacks, so an unknown one is only logged.
                        MetroEventSource.Log.FunctionInner(ClassName, "unknown funcName " + funcName, "UpdateFuncStatus");
                        break;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "UpdateFuncStatus");
            }
            bLoading = bOldLoading;
        }

        private static void ShowSection(FrameworkElement section, bool bShow)
        {
            section.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }

        private void SetToggle(ToggleButton toggle, TextBlock caption, bool bOn)
        {
            toggle.IsChecked = bOn;
            // Captions use the localized texts, so a language change needs the section shown
            // again.
            caption.Text = bOn ? strToggleOn : strToggleOff;
        }

        /// <summary>
        /// Shows or hides option buttons with their description texts (TB_ and the name after RB_).
        /// </summary>
        private void ShowRadios(bool bShow, params RadioButton[] radios)
        {
            foreach (RadioButton radio in radios)
            {
                ShowSection(radio, bShow);
                // Maps "RB_IGOMIC3_A" to "TB_IGOMIC3_A"; a radio without a description text is
                // skipped.
                if (FindName("TB_" + radio.Name.Substring(3)) is FrameworkElement text)
                {
                    ShowSection(text, bShow);
                }
            }
        }

        /// <summary>
        /// Shows or hides a switch with its caption (TB_Toggle_) and description (TB_..ToggleDesc).
        /// </summary>
        private void ShowSwitch(ToggleButton toggle, bool bShow)
        {
            ShowSection(toggle, bShow);
            // "TS_IGOMIC" maps to "TB_Toggle_IGOMIC" and "TB_IGOMICToggleDesc".
            ShowSection((FrameworkElement)FindName("TB_Toggle_" + toggle.Name.Substring(3)), bShow);
            ShowSection((FrameworkElement)FindName("TB_" + toggle.Name.Substring(3) + "ToggleDesc"), bShow);
        }

        // The microphone option buttons, in the order of their modes (see UpdateFuncStatus).
        private RadioButton[] IGOMIC3Radios => new[] { RB_IGOMIC3_OFF, RB_IGOMIC3_A, RB_IGOMIC3_ANarrow, RB_IGOMIC3_AC, RB_IGOMIC3_ABCD, RB_IGOMIC3_AB, RB_IGOMIC3_AD };
        /// <summary>
        /// These properties build a new array on each read. Array.IndexOf compares the buttons by
        /// reference, so lookups still find the declared controls.
        /// </summary>
        private RadioButton[] IGOMICRadios => new[] { RB_IGOMIC_OFF, RB_IGOMIC_SINGLE, RB_IGOMIC_MULTI };
        private RadioButton[] RTKMICRadios => new[] { RB_RTKMIC_OFF, RB_RTKMIC_BRIVERIA, RB_RTKMIC_SINGLE, RB_RTKMIC_MULTI };
        private RadioButton[] RTKMICGen5Radios => new[] { RB_RTKMIC_Gen5_OFF, RB_RTKMIC_Gen5_Uni, RB_RTKMIC_Gen5_Omni, RB_RTKMIC_Gen5_Single, RB_RTKMIC_Gen5_Multi };
        /// <summary>
        /// Index i is the mode code of RTKMICGen5Radios[i]; UpdateFuncStatus searches it by code,
        /// and RadioButton_Checked reads it by index.
        /// </summary>
        private static readonly int[] RTKMICGen5Modes = { 0, 20, 19, 2, 3 };

        /// <summary>
        /// Checks the radio button at index nValue (none for a value out of range).
        /// </summary>
        private static void SetRadio(int nValue, params RadioButton[] buttons)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                // Every other button is unchecked; -1 or an index past the end leaves all of them
                // unchecked.
                buttons[i].IsChecked = i == nValue;
            }
        }

        /// <summary>
        /// OLED dim level in percent from the Splendid DC scale (40-100), -1 without one.
        /// </summary>
        private static int OLEDDimLevel()
        {
            int nScale = OptimizationManager.nSplendidDcScale;
            // Integer division makes steps of 10 per 6 scale points: scale 70 gives 30/6 = 5, then
            // 50; scale 43 gives 0; scale 100 gives 100; 39 or 101 gives -1.
            return (nScale >= 40 && nScale <= 100) ? (nScale - 40) / 6 * 10 : -1;
        }

        /// <summary>
        /// Shows the OLED care section: screen protect, pixel shift, taskbar auto-hide and
        /// transparency; turns screen protect on when the page was opened to auto-enable it.
        /// </summary>
        public void updateOLEDProtectUI()
        {
            bool bOldLoading = bLoading;
            bLoading = true;
            try
            {
                bool bPanel = OptimizationManager.nOLEDPanel != -1;
                // The section shows if either the protect setting or the panel is reported; the
                // target-mode row needs the panel.
                ShowSection(BDGD_OLEDPROTECT, OptimizationManager.nOLEDProtect != -1 || bPanel);
                ShowSection(BDGD_TARGET, bPanel);
                SetToggle(TS_OLEDProtect, TB_Toggle_OLEDProtect, OptimizationManager.nOLEDProtect == 1);
                TS_OLEDBar.Visibility = bPanel ? Visibility.Visible : Visibility.Collapsed;
                // Pixel shift shares the taskbar row's visibility, so both depend on the panel.
                TS_OLEDPixel.Visibility = TS_OLEDBar.Visibility;
                TS_OLEDTrans.Visibility = OptimizationManager.nOLEDTaskbar != -1 ? Visibility.Visible : Visibility.Collapsed;
                if (bPanel)
                {
                    SetToggle(TS_OLEDPixel, TB_Toggle_OLEDPixel, HWSettingPlugin.Instance.GetOLEDShifterStatus());
                    SetToggle(TS_Target, TB_Toggle_Target, HWSettingPlugin.Instance.GetOLEDTargetModeStatus());
                }
                if (OptimizationManager.nOLEDTaskbar != -1)
                {
                    // Not awaited, so the transparency toggle fills in after this method returns.
                    _ = ShowOLEDTransparencyAsync();
                }
                // The auto-enable flag is cleared first, so opening the page this way turns
                // protection on only once. The switch is shown on without waiting for the service.
                if (g_bOLEDAutoEnable && OptimizationManager.nOLEDProtect == 0)
                {
                    MetroEventSource.Log.FunctionInner(ClassName, "g_bOLEDAutoEnable -> SetOLEDProtect(1)", "updateOLEDProtectUI");
                    g_bOLEDAutoEnable = false;
                    g_bUpdateSettings = true;
                    _ = OptimizationManager.Instance.SetOLEDProtect(1);
                    SetToggle(TS_OLEDProtect, TB_Toggle_OLEDProtect, true);
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "updateOLEDProtectUI");
            }
            bLoading = bOldLoading;
        }

        /// <summary>
        /// Shows the taskbar transparency the OLED helper program reports (the helper runs off the
        /// UI thread).
        /// </summary>
        private async Task ShowOLEDTransparencyAsync()
        {
            // The helper runs on a worker thread. When started from the UI thread, the await
            // resumes there, and bLoading keeps the toggle from writing the value back.
            bool bOn = await Task.Run(() => HWSettingPlugin.Instance.GetOLEDBarTransparentStatus());
            bool bOldLoading = bLoading;
            bLoading = true;
            SetToggle(TS_OLEDTrans, TB_Toggle_OLEDTrans, bOn);
            bLoading = bOldLoading;
        }

        /// <summary>
        /// Stores an OLED choice where the plugin reads it back (GetOLEDShifterStatus,
        /// GetOLEDTargetModeStatus): "On"/"Off" in the local settings, and 1/0 in the setting INI
        /// that is read where the local settings are not to be had.
        /// </summary>
        private void WriteOLEDSetting(string strKey, bool bOn)
        {
            try
            {
                // Writing the local settings can throw; the INI write below sits outside this try,
                // so it happens either way.
                UWPLocalSetting.Values[strKey] = bOn ? "On" : "Off";
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "WriteOLEDSetting");
            }
            WriteIniString(HWSettingPlugin.g_strSettingConfigPath, "HWSetting", strKey, bOn ? "1" : "0", false);
        }

        /// <summary>
        /// Shows the fan section again, e.g. after the fan was removed or put back.
        /// </summary>
        public void updateQFModeUI()
        {
            UpdateFuncStatus("Fan");
            UpdateFuncStatus("DTFan");
        }

        /// <summary>
        /// Shows the RTK (clear voice) sections again after the audio helper signalled a change.
        /// </summary>
        public void CheckIfUpdateRTKStatus()
        {
            UpdateFuncStatus("RTKMIC");
            UpdateFuncStatus("RTKSPK");
        }

        /// <summary>
        /// Scrolls to the section named by g_strHomeHWAdjustPressed (case-insensitive) and clears
        /// it; an unknown name only clears it.
        /// </summary>
        public void UpdateScrollViewerPosition()
        {
            string strKey = g_strHomeHWAdjustPressed ?? "";
            // The key is cleared before scrolling, so a later call does not scroll to the same
            // section again.
            g_strHomeHWAdjustPressed = "";
            FrameworkElement section = SectionOf(strKey);
            MetroEventSource.Log.FunctionInner(ClassName, "key [" + strKey + "] section [" + section?.Name + "]", "UpdateScrollViewerPosition");
            // An unknown key or a hidden section leaves the scroll position as it is.
            if (section == null || section.Visibility != Visibility.Visible)
            {
                return;
            }
            ScrollToTop(section);
        }

        private void ScrollToTop(FrameworkElement element)
        {
            // The element's offset inside HWAdjust_StackPanel becomes the vertical offset, so its
            // top lines up with the viewer's top.
            Point pos = element.TransformToAncestor(HWAdjust_StackPanel).Transform(new Point(0, 0));
            HWAdjust_ScrollViewer.ScrollToVerticalOffset(pos.Y);
        }

        /// <summary>
        /// A group button brings its group into view: the heading labelled with the same key.
        /// </summary>
        private void GroupButton_Click(object sender, RoutedEventArgs e)
        {
            // Any sender that is not one of the first five group buttons scrolls to the indicator
            // heading.
            FrameworkElement heading = sender == BtnPowerGroup ? TB_PowerAndPreformance
                : sender == BtnAudioGroup ? TB_AudioAndVisual
                : sender == BtnConnectGroup ? TB_Connectivity
                : sender == BtnInputGroup ? TB_Input
                : sender == BtnPrivacyGroup ? TB_PrivacyAndSecurity : (FrameworkElement)TB_Indicator;
            MetroEventSource.Log.FunctionInner(ClassName, ((FrameworkElement)sender).Name, "GroupButton_Click");
            ScrollToTop(heading);
        }

        /// <summary>
        /// The section of a home-card / URI / path key (the ScrollTags of GetHWSettingsItem).
        /// </summary>
        private FrameworkElement SectionOf(string strKey)
        {
            // Keys are matched in lower case and don't always equal the function names: "oled"
            // selects the OLED protect section and "rate" the refresh-rate section.
            switch (strKey.ToLowerInvariant())
            {
                case "battery": return BDGD_Bat;
                case "fan": return BDGD_QF;
                case "dtfan": return BDGD_DTQF;
                case "muxswitch": return BDGD_MUX;
                case "hibernate": return BDGD_HIBERNATE;
                case "rtkmic": return BDGD_RTKMIC;
                case "rtkspk": return BDGD_RTKSPK;
                case "igomic": return BDGD_IGOMIC;
                case "igospk": return BDGD_IGOSPK;
                case "dolbyspk": return BDGD_DOLBYSPK;
                case "dolbyboost": return BDGD_DOLBYBOOST;
                case "diracspk": return BDGD_DIRACSPK;
                case "diracboost": return BDGD_DIRACBOOST;
                case "oled": return BDGD_OLEDPROTECT;
                case "lutscale": return BDGD_LUTSCALE;
                case "splendid": return BDGD_SPLENDID;
                case "tru2life": return BDGD_TRU2LIFE;
                case "targetmode": return BDGD_TARGET;
                case "rate": return BDGD_RATE;
                case "camext": return BDGD_CAMEXT;
                case "datafocus": return BDGD_FOCUS;
                case "smartantenna": return BDGD_SMARTANTENNA;
                case "smartwifi": return BDGD_SMARTWIFI;
                case "sarwifi": return BDGD_SARWIFI;
                case "touchpad": return BDGD_TOUCHPAD;
                case "touchpadlock": return BDGD_TOUCHPADLOCK;
                case "numpad": return BDGD_NUMPAD;
                case "styluslock": return BDGD_STYLUSLOCK;
                case "atk": return BDGD_ATK;
                case "aks": return BDGD_AKS;
                case "psensor": return BDGD_INTELSENSOR;
                case "cvfpsensor": return BDGD_INTELCVFSENSOR;
                case "presence": return BDGD_PresenceDetection;
                case "elliptic": return BDGD_ELLIPTICSENSOR;
                case "desktopled": return BDGD_DESKTOPLED;
                default: return null;
            }
        }

        /// <summary>
        /// Texts that differ by web-API region (CN or WW).
        /// </summary>
        public void UpdateRegionString()
        {
            // Returns before the page has loaded; the Loaded handler calls it once bUILoaded is
            // set.
            if (!bUILoaded)
            {
                return;
            }
            TB_Focus_Link.Text = g_strWebApiRegion == "CN"
                ? CalbeLor.Resources._convert.uid_FocusLink_Desc_CN
                : CalbeLor.Resources._convert.uid_FocusLink_Desc;
        }

        /// <summary>
        /// Applies a language the plugin has already mapped to a culture name (e.g. "fr-FR").
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            MetroEventSource.Log.FunctionInner(ClassName, "languageCode " + languageCode, "LanguageChangeCallback");
            g_langCode = languageCode;
            // Arabic and Hebrew lay the page out right to left.
            FlowDirection = (languageCode == "ar-SA" || languageCode == "he-IL") ? FlowDirection.RightToLeft : FlowDirection.LeftToRight;
            loadMultiLanguage();
            UpdateRegionString();
            // Before loading, Loaded shows every section in the new texts anyway.
            if (bPageLoaded)
            {
                foreach (string funcName in g_bHWID2018 ? AllFunctions : V1Functions)
                {
                    UpdateFuncStatus(funcName);
                }
            }
        }

        /// <summary>
        /// Theme 0 is light, any other dark.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            MetroEventSource.Log.FunctionInner(ClassName, $"Style = {style}, theme = {theme}", "UIThemeChangeCallback");
            // The style argument only goes into the log.
            bool bLight = theme == 0;
            Background = bLight ? Brushes.White : Brushes.Black;
            Foreground = bLight ? Brushes.Black : Brushes.White;
        }

        /// <summary>
        /// Sends the OLED dim level as a BI event when it changed since the page opened (or since
        /// the last one sent). bExit: the page is closing.
        /// </summary>
        public void CheckIfSendOLEMDimBI(bool bExit)
        {
            int nLevel = OLEDDimLevel();
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("bExit[{0}], level[{1}], last[{2}]", bExit, nLevel, g_nOLEDDimSendBI), "CheckIfSendOLEMDimBI");
            // Nothing is sent without a DC scale or when the level is unchanged: opened at 50 and
            // now 70, the event carries 70 and 70 becomes the new baseline, so a second call at 70
            // sends nothing. bExit only goes into the log line.
            if (nLevel == -1 || nLevel == g_nOLEDDimSendBI)
            {
                return;
            }
            g_nOLEDDimSendBI = nLevel;
            sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_OLEDDIM_CAHNGE_" + nLevel, BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);
        }

        private void sendBIEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page)
        {
            // Without a plugin instance nothing is sent.
            HWSettingPlugin.Instance?.sendBIEvent(subject, category, action, page);
        }

        /// <summary>
        /// Whether the service behind the settings answers (V2 optimization, or V1 system analysis
        /// and Splendid).
        /// </summary>
        private Task<bool> IsRpcConnectedAsync()
        {
            // V1 hardware counts as connected only when both of its services answer.
            bool bConnected = g_bHWID2018
                ? OptimizationManager.isRpcConnectOk
                : SystemInfoService.isRpcConnectOk && SplendidManager.isRpcConnectOk;
            return Task.FromResult(bConnected);
        }

        /// <summary>
        /// Shows a Windows toast with the page title over the message; a process the toast
        /// platform refuses only logs it.
        /// </summary>
        private void ShowToast(string message, string title)
        {
            try
            {
                XmlDocument toastXml = new XmlDocument();
                // The first text element gets the page title and the second the message.
                toastXml.LoadXml("<toast><visual><binding template=\"ToastGeneric\"><text></text><text></text></binding></visual></toast>");
                XmlNodeList texts = toastXml.GetElementsByTagName("text");
                texts[0].AppendChild(toastXml.CreateTextNode(PluginTitle + " - " + title));
                texts[1].AppendChild(toastXml.CreateTextNode(message));
                ToastNotificationManager.CreateToastNotifier().Show(new ToastNotification(toastXml));
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "ShowToast");
            }
        }

        /// <summary>
        /// Fills the colour-space list with the spaces the display supports (native always) and
        /// selects the current one.
        /// </summary>
        private void UpdateSplendidColorSpaceComboBox()
        {
            bool bPanel2 = CB_SplendidPanel.SelectedIndex == 1;
            int nCurrent = bPanel2 ? OptimizationManager.nCPSplendidColorSpace : OptimizationManager.nSplendidColorSpace;
            bool bOldLoading = bLoading;
            bLoading = true;
            // The items and g_nSplendidColorSpaceList are rebuilt side by side, so item i of the
            // list has the code g_nSplendidColorSpaceList[i].
            CB_SplendidColorSpace.Items.Clear();
            g_nSplendidColorSpaceList.Clear();
            AddColorSpace(0, CalbeLor.Resources._convert.uid_SPLCSNative);
            if (bPanel2 ? OptimizationManager.bCPSplendidColorSpaceSRGB : OptimizationManager.bSplendidColorSpaceSRGB)
            {
                AddColorSpace(1, CalbeLor.Resources._convert.uid_SPLCSsRGB);
            }
            if (bPanel2 ? OptimizationManager.bCPSplendidColorSpaceDCIP3 : OptimizationManager.bSplendidColorSpaceDCIP3)
            {
                AddColorSpace(3, CalbeLor.Resources._convert.uid_SPLCSDCIP3);
            }
            if (bPanel2 ? OptimizationManager.bCPSplendidColorSpaceDISPLAYP3 : OptimizationManager.bSplendidColorSpaceDISPLAYP3)
            {
                AddColorSpace(4, CalbeLor.Resources._convert.uid_SPLCSDisplayP3);
            }
            // The code's position becomes the selection: with [0, 3] listed and current 3, item 1
            // is selected; a code not listed selects nothing.
            CB_SplendidColorSpace.SelectedIndex = g_nSplendidColorSpaceList.IndexOf(nCurrent);
            // A current value of -1 hides the list with its title and description.
            bool bShow = nCurrent != -1;
            CB_SplendidColorSpace.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            TB_SplendidColorSpaceTitle.Visibility = CB_SplendidColorSpace.Visibility;
            TB_SplendidColorSpaceDesc.Visibility = CB_SplendidColorSpace.Visibility;
            bLoading = bOldLoading;
        }

        /// <summary>
        /// Fills the rate list from the service's rate string: one character per rate, its code
        /// the rate in Hz (the callback and SetRefreshRate log each character with its code). The
        /// chosen rate stays chosen.
        /// </summary>
        private void UpdateRefreshRateComboBox()
        {
            // The chosen rate is kept by its value, not its index, because the list is rebuilt and
            // the indexes can shift.
            int nChosen = CB_RefreshRate.SelectedIndex >= 0 ? g_nRateList[CB_RefreshRate.SelectedIndex] : -1;
            bool bOldLoading = bLoading;
            bLoading = true;
            CB_RefreshRate.Items.Clear();
            g_nRateList.Clear();
            foreach (char cRate in OptimizationManager.strRefreshRate ?? "")
            {
                // The character's code is the rate: a character with code 120 becomes 120 and
                // shows as "120 Hz".
                g_nRateList.Add(cRate);
                CB_RefreshRate.Items.Add((int)cRate + " Hz");
            }
            // The earlier rate is selected again if it is still offered; otherwise nothing is
            // selected.
            CB_RefreshRate.SelectedIndex = g_nRateList.IndexOf(nChosen);
            CB_RefreshRate.Visibility = g_nRateList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
            bLoading = bOldLoading;
        }

        /// <summary>
        /// Writes the refresh-rate mode: fixed at the chosen rate (none chosen: an empty rate
        /// string) or automatic. The codes go in pairs, 0/1 or 2/3 (fixed/auto), and the pair the
        /// service reported is kept.
        /// </summary>
        private async Task SetRefreshRateAsync(bool bAuto)
        {
            // Bit 1 keeps the reported pair and bit 0 sets automatic: reported 2 and automatic
            // gives 3, reported 1 and fixed gives 0.
            int nMode = (OptimizationManager.nRefreshRate & 2) | (bAuto ? 1 : 0);
            // The rate goes back as the one character whose code is the chosen rate.
            string strRate = !bAuto && CB_RefreshRate.SelectedIndex >= 0 ? ((char)g_nRateList[CB_RefreshRate.SelectedIndex]).ToString() : "";
            await OptimizationManager.Instance.SetRefreshRate(nMode, strRate);
            // The new mode is stored once the call returns, so the next write keeps the same pair.
            OptimizationManager.nRefreshRate = nMode;
        }

        private void AddColorSpace(int nColorSpace, string strName)
        {
            g_nSplendidColorSpaceList.Add(nColorSpace);
            CB_SplendidColorSpace.Items.Add(strName);
        }

        /// <summary>
        /// The page's drop-down lists. The Splendid panel list switches which display the Splendid
        /// section shows; the colour-space and refresh-rate lists write the chosen value; the
        /// others record the choice as a changed setting.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made by the page itself, for example while lists are rebuilt, write nothing.
            if (bLoading)
            {
                return;
            }
            ComboBox comboBox = sender as ComboBox;
            MetroEventSource.Log.FunctionInner(ClassName, comboBox?.Name + " index " + comboBox?.SelectedIndex, "ComboBox_SelectionChanged");
            if (comboBox == CB_SplendidPanel)
            {
                // Switching panels only shows the other panel's values and writes nothing.
                UpdateFuncStatus("splendidColor");
                return;
            }
            if (comboBox == CB_SplendidColorSpace && comboBox.SelectedIndex >= 0)
            {
                int nColorSpace = g_nSplendidColorSpaceList[comboBox.SelectedIndex];
                _ = CB_SplendidPanel.SelectedIndex == 1
                    ? OptimizationManager.Instance.SetSplendidCPanelColorSpace(nColorSpace)
                    : OptimizationManager.Instance.SetSplendidColorSpace(nColorSpace);
            }
            if (comboBox == CB_RefreshRate && comboBox.SelectedIndex >= 0)
            {
                // A chosen rate is a fixed rate.
                bLoading = true;
                // The fixed option is checked with bLoading raised, so RadioButton_Checked does
                // not write as well; bLoading is known to be false here, so it is set back to
                // false.
                RB_RATE_FIX.IsChecked = true;
                bLoading = false;
                _ = SetRefreshRateAsync(false);
            }
            // Every list except the panel list marks the settings as changed, even one with no
            // setter above.
            g_bUpdateSettings = true;
        }

        /// <summary>
        /// The on/off switches whose service setter is known: shows the state in the switch's
        /// caption and, unless the page is applying values itself, writes it.
        /// </summary>
        private async void ToggleButton_Toggled(object sender, RoutedEventArgs e)
        {
            ToggleButton toggle = sender as ToggleButton;
            bool bOn = toggle.IsChecked == true;
            // The caption follows the switch even while the page applies values itself.
            if (FindName("TB_Toggle_" + toggle.Name.Substring(3)) is TextBlock caption)
            {
                caption.Text = bOn ? strToggleOn : strToggleOff;
            }
            if (bLoading)
            {
                return;
            }
            MetroEventSource.Log.FunctionInner(ClassName, toggle.Name + " " + bOn, "ToggleButton_Toggled");
            g_bUpdateSettings = true;
            OptimizationManager opt = OptimizationManager.Instance;
            int nOn = bOn ? 1 : 0;
            // Switches are matched by control name; a switch with no case here only marks the
            // settings as changed.
            switch (toggle.Name)
            {
                // Battery V3: on limits charging (80), off is full capacity (100).
                case nameof(TS_BatV3Charging): await opt.SetBatteryMode((int)(bOn ? BatHealthChargeMode.BAT_BALANCE_MODE : BatHealthChargeMode.BAT_FULLCAPACITY_MODE)); break;
                case nameof(TS_True2Life):
                    {
                        int nMode = (int)(bOn ? OptimizationManager.ModeType.Video_Enhance_on : OptimizationManager.ModeType.Video_Enhance_off);
                        if (g_bHWID2018)
                        {
                            await opt.SetSplendidMode(nMode);
                        }
                        else
                        {
                            SplendidManager.Instance.SetSplendidMode(nMode);
                        }
                        break;
                    }
                // Noise canceling and clear voice go through the status round trip in
                // SetIGOStatusAsync and SetRTKStatusAsync.
                case nameof(TS_IGOMIC): await SetIGOStatusAsync(true, nOn); break;
                case nameof(TS_IGOSPK): await SetIGOStatusAsync(false, nOn); break;
                case nameof(TS_RTKMIC): await SetRTKStatusAsync(true, nOn); break;
                case nameof(TS_RTKSPK): await SetRTKStatusAsync(false, nOn); break;
                // AI audio and presence dimming: the camera helper program's set commands; a
                // helper that ran (no negative result) leaves the state as set.
                case nameof(TS_DOLBYSPK_AIAUDIO):
                    // The helper runs on a worker thread; a negative result leaves the plugin's
                    // flag as it was.
                    if (await Task.Run(() => HWSettingPlugin.RunMorphoCameraProgram("-Set3DAudio " + nOn)) >= 0)
                    {
                        HWSettingPlugin.g_bMorphoAIAudioEnable = bOn;
                    }
                    break;
                case nameof(TS_PresenceDetectionDim):
                    if (await Task.Run(() => HWSettingPlugin.RunMorphoCameraProgram("-SetDimming " + nOn)) >= 0)
                    {
                        HWSettingPlugin.g_bMorphoAdaptiveDimEnable = bOn;
                    }
                    break;
                case nameof(TS_OLEDProtect): await opt.SetOLEDProtect(nOn); break;
                case nameof(TS_OLEDTrans): await opt.SetOLEDTaskbar(nOn); break;
                // Pixel shift and target mode go to local storage, not to a service.
                case nameof(TS_OLEDPixel): WriteOLEDSetting("OLEDShifter", bOn); break;
                case nameof(TS_Target): WriteOLEDSetting("OLEDTarget", bOn); break;
                case nameof(TS_SmartAntenna): await opt.SetSmartAntennaMode(nOn); break;
                case nameof(TS_SmartWifi): await opt.SetWiFiRoaming(nOn); break;
                case nameof(TS_SarWifi): await opt.SetSarWiFi(nOn); break;
                case nameof(TS_TouchPadFloating): await HWSettingPlugin.Instance.SetSTPFloatingAsync(bOn); break;
                case nameof(TS_TouchPadVirtual): await HWSettingPlugin.Instance.SetSTPVirtualAsync(bOn); break;
                case nameof(TS_TouchPadLock): await opt.SetPrecisionTouchpad(nOn); break;
                case nameof(TS_NumPad): await opt.SetNumberPad(nOn); break;
                case nameof(TS_StylusLock): await opt.SetStylusLock(nOn); break;
                // Auto keyboard light: 0/1 brighten off/on, 2/3 dim off/on.
                case nameof(TS_AKSBrighten): await opt.SetAutoKeyboardLight(nOn); break;
                // Dim on sends 3 and dim off 2.
                case nameof(TS_AKSDim): await opt.SetAutoKeyboardLight(2 + nOn); break;
                // Elliptic sensor: 0/1 walk-away lock off/on, 2/3 wake on approach off/on.
                case nameof(TS_EllipticSensorWAL): await opt.SetEllipticSensor(nOn); break;
                case nameof(TS_EllipticSensorWOA): await opt.SetEllipticSensor(2 + nOn); break;
                // Desktop LED status: the brightness, plus 0x100 when on.
                case nameof(TS_DesktopLED): await opt.SetDesktopLEDMode((bOn ? 0x100 : 0) + (int)DesktopLEDSlider.Value); break;
            }
        }

        /// <summary>
        /// The option buttons whose service setter is known: writes the checked option unless the
        /// page is applying values itself.
        /// </summary>
        private async void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            // Only the newly checked button acts; events raised while bLoading is set are ignored.
            if (bLoading || radio.IsChecked != true)
            {
                return;
            }
            MetroEventSource.Log.FunctionInner(ClassName, radio.Name, "RadioButton_Checked");
            g_bUpdateSettings = true;
            OptimizationManager opt = OptimizationManager.Instance;
            // A button is in at most one of the two arrays, so Max picks its real index:
            // RB_IGOMIC_MULTI gives max(-1, 2) = 2.
            int nIGOMIC = Math.Max(Array.IndexOf(IGOMIC3Radios, radio), Array.IndexOf(IGOMICRadios, radio));
            int nRTKMIC = Array.IndexOf(RTKMICRadios, radio);
            int nRTKMICGen5 = Array.IndexOf(RTKMICGen5Radios, radio);
            if (nIGOMIC != -1)
            {
                await SetIGOStatusAsync(true, nIGOMIC);
                return;
            }
            if (nRTKMIC != -1 || nRTKMICGen5 != -1)
            {
                // Older buttons map to 5 plus their index (multi, index 3, sends 8); Gen5 buttons
                // map through RTKMICGen5Modes (omni, index 2, sends 19).
                await SetRTKStatusAsync(true, nRTKMIC != -1 ? 5 + nRTKMIC : RTKMICGen5Modes[nRTKMICGen5]);
                return;
            }
            int nCamExt = Array.IndexOf(new[] { RB_CamExt_Off, RB_CamExt_Light, RB_CamExt_Blur, RB_CamExt_Eye, RB_CamExt_Motion, RB_CamExt_Beauty }, radio);
            int nFocus = Array.IndexOf(new[] { RB_Focus_OFF, RB_Focus_Product, RB_Focus_Stream, RB_Focus_Game, RB_Focus_Link }, radio);
            if (nCamExt != -1)
            {
                // A Morpho camera's mode is only read (through the camera helper program); the code
                // holds no command that sets it, so for such a camera the choice is not written.
                if (!OptimizationManager.bCameraExtMorpho)
                {
                    await opt.SetCameraExtension(nCamExt);
                }
                return;
            }
            if (nFocus != -1)
            {
                await opt.SetDataFocus(nFocus);
                return;
            }
            switch (radio.Name)
            {
                case nameof(RB_BATHEALTH_FC):
                case nameof(RB_BATHEALTH_BL):
                case nameof(RB_BATHEALTH_LL):
                    {
                        int nMode = (int)(radio == RB_BATHEALTH_FC ? BatHealthChargeMode.BAT_FULLCAPACITY_MODE
                            : radio == RB_BATHEALTH_BL ? BatHealthChargeMode.BAT_BALANCE_MODE : BatHealthChargeMode.BAT_LONGLIVE_MDOE);
                        if (g_bHWID2018)
                        {
                            await opt.SetBatteryMode(nMode);
                        }
                        else
                        {
                            await SystemInfoService.Instance.SetBatMode(nMode);
                        }
                        break;
                    }
                case nameof(RB_QF_OFF):
                case nameof(RB_QF_ON):
                case nameof(RB_QF_TURBO):
                    {
                        // The V1 service takes only quiet on or off, so off and turbo both send
                        // false there.
                        QFMode mode = radio == RB_QF_OFF ? QFMode.QF_OFF : radio == RB_QF_ON ? QFMode.QF_ON : QFMode.QF_TURBO;
                        if (g_bHWID2018)
                        {
                            await opt.SetFanMode((int)mode);
                        }
                        else
                        {
                            await SystemInfoService.Instance.SetQuietFanMode(mode == QFMode.QF_ON);
                        }
                        break;
                    }
                // Desktop fan codes: 0 off, 2 turbo, 3 full.
                case nameof(RB_DTQF_OFF): await opt.SetDesktopFan(0); break;
                case nameof(RB_DTQF_TURBO): await opt.SetDesktopFan(2); break;
                case nameof(RB_DTQF_FULL): await opt.SetDesktopFan(3); break;
                case nameof(RB_MUX_DGPU):
                case nameof(RB_MUX_HYBRID):
                    {
                        // The switch takes a restart: RebootDialog confirms it (or switches itself,
                        // or sends the user to the encryption settings); a cancel restores the state.
                        int nMode = radio == RB_MUX_HYBRID ? 1 : 0;
                        // The dialog appears only when the choice differs from the reported mode,
                        // and the mode is written only after confirmation.
                        if (nMode != OptimizationManager.nMuxSwitch && new RebootDialog { Owner = Window.GetWindow(this) }.ShowDialog() == true)
                        {
                            await opt.SetMuxSwitch(nMode, "11");
                        }
                        // Showing the section again from nMuxSwitch re-checks the reported mode,
                        // which reverts the radio after a cancel.
                        UpdateFuncStatus("MuxSwitch");
                        break;
                    }
                case nameof(RB_SPLENDID_NORMAL):
                case nameof(RB_SPLENDID_VIVID):
                case nameof(RB_SPLENDID_MANUAL):
                case nameof(RB_SPLENDID_EYECARE):
                    {
                        // The service takes ModeType codes (normal 1, vivid 2, manual 6, eye care 7).
                        int nMode = (int)(radio == RB_SPLENDID_NORMAL ? OptimizationManager.ModeType.Normal_Mode
                            : radio == RB_SPLENDID_VIVID ? OptimizationManager.ModeType.Vivid_Mode
                            : radio == RB_SPLENDID_MANUAL ? OptimizationManager.ModeType.Manual_Mode : OptimizationManager.ModeType.EyeCare_Mode);
                        // V1 hardware uses the V1 manager; on V2, the panel list picks the second
                        // panel's setter or the main one.
                        if (!g_bHWID2018)
                        {
                            SplendidManager.Instance.SetSplendidMode(nMode);
                        }
                        else if (CB_SplendidPanel.SelectedIndex == 1)
                        {
                            await opt.SetSplendidCPMode(nMode);
                        }
                        else
                        {
                            await opt.SetSplendidMode(nMode);
                        }
                        break;
                    }
                // Both options write through SetRefreshRateAsync, which keeps the reported pair of
                // codes.
                case nameof(RB_RATE_FIX): await SetRefreshRateAsync(false); break;
                case nameof(RB_RATE_AUTO): await SetRefreshRateAsync(true); break;
                case nameof(RB_ATK_MEDIA): await opt.SetFnSwitchMode(0); break;
                case nameof(RB_ATK_FN): await opt.SetFnSwitchMode(1); break;
            }
        }

        /// <summary>
        /// Writes a noise-canceling (IGO) mode to the default microphone or speaker, asks for that
        /// device's status and waits (2 s at most) for the reply that carries the device's UUID
        /// (OptimizationManager.Handler.cs, case 100); the mode then stands as the device's. The page
        /// shows the state the service holds afterwards.
        /// </summary>
        private async Task SetIGOStatusAsync(bool bMic, int nMode)
        {
            // The device string is cut to its leading braced UUID, which the status request and
            // the reply are matched on.
            string strUUID = LeadingUUID(bMic ? OptimizationManager.strDefaultNoiseCancelingMic : OptimizationManager.strDefaultNoiseCancelingSpeaker);
            g_strIGORPCUUID = strUUID;
            // The done flag is cleared before the write, so only a reply that arrives afterwards
            // can end the wait.
            OptimizationManager.bNoiseCancelingStatusDone = false;
            g_bIGOUpdating = true;
            await OptimizationManager.Instance.SetIGOStatus(strUUID, nMode);
            await OptimizationManager.Instance.GetIGOStatus(strUUID);
            // Twenty 100 ms waits: the loop gives up after about 2 s.
            for (int i = 0; i < 20 && !OptimizationManager.bNoiseCancelingStatusDone; i++)
            {
                await Task.Delay(100);
            }
            g_bIGOUpdating = false;
            // On timeout the stored mode is left as it was, so the section shows the previous
            // state.
            if (OptimizationManager.bNoiseCancelingStatusDone)
            {
                if (bMic)
                {
                    OptimizationManager.nDefaultNoiseCancelingMic = nMode;
                }
                else
                {
                    OptimizationManager.nDefaultNoiseCancelingSpeaker = nMode;
                }
            }
            // Shown again whether the write was confirmed or not.
            UpdateFuncStatus("IGOMICSPKSatus");
        }

        /// <summary>
        /// Writes a clear-voice (RTK) mode as SetIGOStatusAsync does (reply: case 105). The audio
        /// helper program, used where the service serves no clear voice, has no set command: there
        /// the page only shows the state again.
        /// </summary>
        private async Task SetRTKStatusAsync(bool bMic, int nMode)
        {
            // Only the service path writes; the helper-program path only shows the section again.
            if (g_bRTKUseRPC)
            {
                string strUUID = LeadingUUID(bMic ? OptimizationManager.strDefaultClearVoiceMic : OptimizationManager.strDefaultClearVoiceSpeaker);
                g_strRTKRPCUUID = strUUID;
                OptimizationManager.bClearVoiceStatusDone = false;
                g_bRTKUpdating = true;
                await OptimizationManager.Instance.SetRTKStatus(strUUID, nMode);
                await OptimizationManager.Instance.GetRTKStatus(strUUID);
                for (int i = 0; i < 20 && !OptimizationManager.bClearVoiceStatusDone; i++)
                {
                    await Task.Delay(100);
                }
                g_bRTKUpdating = false;
                if (OptimizationManager.bClearVoiceStatusDone)
                {
                    if (bMic)
                    {
                        OptimizationManager.nDefaultClearVoiceMic = nMode;
                    }
                    else
                    {
                        OptimizationManager.nDefaultClearVoiceSpeaker = nMode;
                    }
                }
            }
            UpdateFuncStatus("RTKMICSPKSatus");
        }

        /// <summary>
        /// The UUID in braces that leads a device string of the service, cut as the status reply
        /// is read ("{AAA-BBB-CCCC}-3-0180" gives "{AAA-BBB-CCCC}").
        /// </summary>
        private static string LeadingUUID(string strDevice)
        {
            // Everything up to the first "}" plus the brace itself; a null or brace-free string is
            // returned whole with "}" added.
            return (strDevice ?? "").Split('}')[0] + "}";
        }

        /// <summary>
        /// The sliders take their value when let go (g_bSliderPressed), or at once when they move
        /// without a press (keys, wheel).
        /// </summary>
        private void Slider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the button is down, ValueChanged writes nothing, so a drag sends one value on
            // release.
            g_bSliderPressed = true;
        }

        private void Slider_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            g_bSliderPressed = false;
            // Release sends the final value; ValueChanged does not read its event arguments, so
            // null is passed.
            Slider_ValueChanged(sender, null);
        }

        private async void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Changes made by the page itself, or made during a drag, are not written.
            if (bLoading || g_bSliderPressed)
            {
                return;
            }
            Slider slider = sender as Slider;
            int nValue = (int)slider.Value;
            MetroEventSource.Log.FunctionInner(ClassName, slider.Name + " " + nValue, "Slider_ValueChanged");
            g_bUpdateSettings = true;
            OptimizationManager opt = OptimizationManager.Instance;
            bool bPanel2 = CB_SplendidPanel.SelectedIndex == 1;
            // Level 55 gives 40 + 5 × 6 = 70; integer division drops the units digit first.
            if (slider == LutScaleSlider)
            {
                // OLEDDimLevel turned back: level 0-100 in tens is DC scale 40-100 in sixes.
                await opt.SetSplendidDimming(40 + nValue / 10 * 6);
            }
            else if (slider == DesktopLEDSlider)
            {
                // The on flag and the slider value combine: on at 50 sends 0x132.
                await opt.SetDesktopLEDMode((TS_DesktopLED.IsChecked == true ? 0x100 : 0) + nValue);
            }
            // The manual and eye-care setters keep no value: the page keeps what it wrote.
            else if (slider == SplendidManualSlider && !g_bHWID2018)
            {
                // V1 is checked first, so the second-panel setters are used only on V2 hardware.
                SplendidManager.Instance.SetSplendidManualMode(nValue);
                SplendidManager.nSplendidManual = nValue;
            }
            else if (slider == SplendidManualSlider && bPanel2)
            {
                await opt.SetSplendidCPManualMode(nValue);
                OptimizationManager.nCPSplendidManual = nValue;
            }
            else if (slider == SplendidManualSlider)
            {
                await opt.SetSplendidManualMode(nValue);
                OptimizationManager.nSplendidManual = nValue;
            }
            else if (slider == SplendidEyecareSlider && !g_bHWID2018)
            {
                SplendidManager.Instance.SetSplendidEyecareMode(nValue);
                SplendidManager.nSplendidEyecare = nValue;
            }
            else if (slider == SplendidEyecareSlider && bPanel2)
            {
                await opt.SetSplendidCPEyecareMode(nValue);
                OptimizationManager.nCPSplendidEyecare = nValue;
            }
            else if (slider == SplendidEyecareSlider)
            {
                await opt.SetSplendidEyecareMode(nValue);
                OptimizationManager.nSplendidEyecare = nValue;
            }
        }

        /// <summary>
        /// Writes one INI value. bInit: a first value seeded at start-up, written only when the key
        /// holds none yet.
        /// </summary>
        public static void WriteIniString(string path, string section, string key, string value, bool bInit)
        {
            try
            {
                // With bInit, a key that already holds a value is left alone; an empty read counts
                // as unset.
                if (bInit && GetIniString(path, section, key) != "")
                {
                    return;
                }
                WritePrivateProfileString(section, key, value, path);
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "WriteIniString");
            }
        }

        /// <summary>
        /// Reads an INI value as a number; -1 when it is missing or not a number.
        /// </summary>
        public static int GetConfigIni(string path, string section, string key)
        {
            try
            {
                int nValue;
                // "12" gives 12; a missing key, empty text or "abc" gives -1.
                return int.TryParse(GetIniString(path, section, key), NumberStyles.Integer, CultureInfo.InvariantCulture, out nValue) ? nValue : -1;
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "GetConfigIni");
                return -1;
            }
        }

        private static string GetIniString(string path, string section, string key)
        {
            StringBuilder value = new StringBuilder(255);
            // A missing key reads as the empty default; values longer than the 255-character
            // buffer come back truncated.
            GetPrivateProfileString(section, key, "", value, 255, path);
            return value.ToString();
        }
    }
}
