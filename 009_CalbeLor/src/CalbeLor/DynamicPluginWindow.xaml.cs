using VelraLio;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using Newtonsoft.Json;
using ContextSensingClient;
using Windows.Data.Xml.Dom;
using Windows.UI.Notifications;
using Microsoft.Win32;
using CalbeLor.Common.UIComponents;
using static CalbeLor.Common.Device.ControlCenterDevices;
using CalbeLor.Common.Device;
using VelraLio.CustomControls.BackgroundPattern;
using VelraLio.CustomControls.HyperlinkButton;
using Registry = Microsoft.Win32.Registry;
using VelraLio.CustomControls.CustomScrollViewer;
using VelraLio.CustomControls.DropDownMenu;
using QuickTips = VelraLio.CustomControls.QuickTips;
using VelraLio.CustomControls.IconField;
using VelraLio.CustomControls.WarningBar;
using Windows.Storage;

namespace CalbeLor
{
    /// <summary>
    /// Hardware adjustments Plugin
    /// </summary>
    public partial class CalbeLorPage : UserControl
    {
        // PlugIn ID
        private int PluginID = 4;

        // Client and Connection
        ClientBackendLink _commClient;

        //***** Splendid **********
        public bool g_bIntelSupport = false;

        // Device Capabilities
        IFeatureCallback featureCallback = null;

        // Log
        private const string ClassName = "HwAdjustPage";
        private const string LogClassName = "HardwareSettings";
        private const string LogErrorName = "HardwareSettings_ErrorCode";

        //***** UI Flowchart **********
        public bool bUILoaded = false;
        public bool bPageLoaded = false;
        #region UI Control
        // Click TS control
        private bool g_bSliderPressed = false;
        // bLaunch for CPanel
        private bool g_bShowCPanel = false;

        #endregion UI Control

        #region General UI Control
        // Dynamic UI
        private bool g_bSplendidUpdating = false;
        public bool g_bSupportCPanel = false;

        // UI Persistence
        private bool g_bRPCDisconnectDisabled = false;
        public bool g_bIGOUpdating = false;

        // For RTK UWP interface
        private Boolean g_bRTKUseRPC = false;
        public bool g_bRTKUpdating = false;
        public bool g_bRTKMICInternalSupportSingle;
        public bool g_bRTKMICInternalSupportHotkey;
        private bool g_bGetIntelDone = false;
        private bool g_bGetDeviceDone = false;
        private Boolean g_bSupportRTKGen4 = false;
        /// <summary>
        /// Both mode values start at 0 until a real mode has been read.
        /// </summary>
        private int g_nRTKMICMode = 0;
        private int g_nRTKSPKMode = 0;
        private Boolean g_bRTKMICSINGLESupport = false;
        /// <summary>
        /// This thread is null until a listener is started. The same null check applies before
        /// stopping or joining it.
        /// </summary>
        private Thread RTKListenThread = null;
        /// <summary>
        /// Named events are shared between processes by name, so this string must match the name
        /// the other process uses exactly. Changing it here alone would stop the two sides from
        /// signalling each other.
        /// </summary>
        private const string ewhName = "BRIVERIA Audio Host ClearVoice Change Event";
        /// <summary>
        /// The event wait handle
        /// </summary>
        EventWaitHandle ewh = null;
        private bool g_bProcExit = false; // Is the application exiting
        private bool g_bHadRunRTKProgram = false;
        private bool g_bRpcConnectOk = false;

        // For Exclusive UWP UI
        private bool g_bExTabSelected = false;
        public bool g_bExclusiveSupport = false;

        #endregion General UI Control

        #region Hardware Sensor UI Control
        // UI Persistence
        private bool g_bDebugAIPT = false;
        private bool g_bChkSupportBI = false;
        private bool g_bGroupClick = false;
        private bool g_bGroupBtnPreview = false;
        private bool g_bGaming = false;
        private bool g_bCommercial = false;
        private bool g_bCCBUNB = false;

        private bool g_bMiniPC = false;
        public bool g_bIntelCVFSupport = false;
        private bool g_bCVFModel = false;
        private bool g_bIntelPSensorByProg = false;
        private bool g_bIntelPSensorChecked = false;
        private bool g_bIntelPSensorInitCall = false;
        private bool g_bIntelPSensorInitCallDone = false;
        private bool g_bAIPT = false;
        private bool g_bBATV3 = false;
        /// <summary>
        /// This is the only flag in the group that starts true, so OLED auto-enable is on unless
        /// something turns it off.
        /// </summary>
        public bool g_bOLEDAutoEnable = true;

        /// <summary>
        /// ApplicationData.Current only works for a process with package identity. Because this is
        /// a field initializer, a failure here happens while the page is being constructed, before
        /// any constructor code runs.
        /// </summary>
        private ApplicationDataContainer UWPLocalSetting = ApplicationData.Current.LocalSettings;
        /// <summary>
        /// Same package-identity requirement as the local settings container above, and it is also
        /// evaluated during construction.
        /// </summary>
        private StorageFolder UWPLocalFolder = ApplicationData.Current.LocalFolder;
        #endregion Hardware Sensor UI Control

        #region CVF Sensor UI Control
        private bool g_bDebugIntelCVF = false;
        /// <summary>
        /// The three event names below are shared between processes by name. Each must stay
        /// byte-for-byte identical to the name the other process opens, or the signals are never
        /// seen.
        /// </summary>
        private const string hSyncEventName = "BRIVERIA AsMonStartupTask PSensor Synchronize Event";
        private const string hModeEventName = "BRIVERIA AsMonStartupTask PSensor Mode Event";
        private const string hUWPEventName = "BRIVERIA TaldeNo CVF PSensor Mode Event";
        /// <summary>
        /// These handles have no initializer, so they stay null until an event is created or
        /// opened. Code that waits on or sets them must allow for null.
        /// </summary>
        private EventWaitHandle ewhSync = null;
        private EventWaitHandle ewhMode = null;
        private EventWaitHandle ewhUWP = null;
        /// <summary>
        /// Only g_bResUWP has an explicit initializer, but C# fields default to false, so all three
        /// start false.
        /// </summary>
        private bool g_bResSync, g_bResMode, g_bResUWP = false;
        private bool g_bIntelCVFChecked = false;
        private bool g_bIntelCVFInitCall = false;
        private bool g_bIntelCVFInitCallDone = false;
        /// <summary>
        /// This thread is null until a listener is started, so stopping or joining it must check
        /// for null first.
        /// </summary>
        private Thread CVFListenThread = null;
        #endregion CVF Sensor UI Control

        #region Oled Control
        /// <summary>
        /// This starts at 0, and that value is in place before any OLED dim value has been sent.
        /// </summary>
        private int g_nOLEDDimSendBI = 0;
        #endregion
        /// <summary>
        /// for debug
        /// </summary>
        private bool g_bDebugIGOMIC3MIC = false;

        private bool g_bDebugToast = false;

        #region Layout
        /// <summary>
        /// The layout fields below have no initializers, so each is null until it is assigned.
        /// Touching any of them before that point throws NullReferenceException.
        /// </summary>
        internal CalbeLorPage HWAdjustWindow;
        internal Grid GD_HwAdjustMainGd;
        internal BackgroundPattern RightPattern;
        internal IconField LeftPattern;
        internal Grid HwServicePromptArea;
        internal WarningBar HWAdjust_WarningBar;
        internal TextBlock TB_HwAdjustTitle;
        internal DropDownMenu CB_LangTest;
        internal Button HWAdjust_TestLangButton1;
        internal Button HWAdjust_TestLangButton2;
        internal Button HWAdjust_TestLangButton3;
        internal Button HWAdjust_2TabButton;
        internal Button HWAdjust_1TabButton;
        internal Button HWAdjust_ThemeButton;
        internal TextBlock LanguageTestTitle;
        internal StackPanel SP_TABHEIGHT;
        internal TabControl TabContrl_Two;
        internal TabItem TabGeneral;
        internal TabItem TabExclusive;
        internal TabControl TabContrl_One;
        internal TabItem TabGeneralOne;
        internal WrapPanel ButtonWrapPanel;
        internal RadioButton BtnPowerGroup;
        internal RadioButton BtnAudioGroup;
        internal RadioButton BtnConnectGroup;
        internal RadioButton BtnInputGroup;
        internal RadioButton BtnPrivacyGroup;
        internal RadioButton BtnIndicatorGroup;
        internal Grid HWAdjust_ALEDGD;
        internal Grid HWAdjust_QUICKTIPSGD;
        internal Border BDGD_Tips;
        internal Grid GD_Tip;
        internal ColumnDefinition GD_Tip_Col0;
        internal ColumnDefinition GD_Tip_Col1;
        internal ColumnDefinition GD_Tip_Col2;
        internal QuickTips.QuickTips QT_Tips;
        internal Grid HWAdjust_MainGD;
        internal CustomScrollViewer HWAdjust_ScrollViewer;
        internal StackPanel HWAdjust_StackPanel;
        internal TextBlock TB_PowerAndPreformance;
        internal Border BDGD_Bat;
        internal Grid GD_Bat;
        internal ColumnDefinition GD_Bat_Col0;
        internal ColumnDefinition GD_Bat_Col1;
        internal ColumnDefinition GD_Bat_Col2;
        internal Border BD_Bat;
        internal Image IMG_BH;
        internal StackPanel GD_Bat_GDCol1;
        internal TextBlock TB_BatteryHealthTitle;
        internal TextBlock TB_BatteryHealthDscrp;
        internal StackPanel GD_BATTERY_GDCOL2;
        internal TextBlock TB_Col2BatteryHealthTitle;
        internal StackPanel BatV2UI;
        internal TextBlock TB_BATHEALTH_FC_HIDE;
        internal TextBlock TB_BATHEALTH_BL_HIDE;
        internal TextBlock TB_BATHEALTH_LL_HIDE;
        internal RadioButton RB_BATHEALTH_FC;
        internal TextBlock TB_BATHEALTH_FC;
        internal RadioButton RB_BATHEALTH_BL;
        internal TextBlock TB_BATHEALTH_BL;
        internal RadioButton RB_BATHEALTH_LL;
        internal TextBlock TB_BATHEALTH_LL;
        internal StackPanel BatV3UI;
        internal TextBlock TB_BatV3ChargingTitle;
        internal TextBlock TB_BatV3ChargingDesc;
        internal ToggleButton TS_BatV3Charging;
        internal TextBlock TB_Toggle_BatV3Charging;
        internal TextBlock TB_BatV3PostponedTitle;
        internal TextBlock TB_BatV3PostponedDesc;
        internal ToggleButton TS_BatV3Postponed;
        internal TextBlock TB_Toggle_BatV3Postponed;
        internal Border BDGD_QF;
        internal Grid GD_QF;
        internal ColumnDefinition GD_QF_COL0;
        internal ColumnDefinition GD_QF_COL1;
        internal ColumnDefinition GD_QF_COL2;
        internal Border BD_QF;
        internal Image IMG_QF;
        internal StackPanel GD_QF_GDCOL1;
        internal TextBlock TB_QFTitle;
        internal TextBlock TB_QFDscrp;
        internal TextBlock TB_QF_FnF_Desc;
        internal System.Windows.Shapes.Ellipse EL_QF;
        internal TextBlock TB_QFMark;
        internal TextBlock TB_QFWarning;
        internal TextBlock TB_Col2QFTitle;
        internal StackPanel GD_QF_GDCOL2;
        internal TextBlock TB_QF_TURBO_HIDE;
        internal TextBlock TB_QF_OFF_HIDE;
        internal TextBlock TB_QF_ON_HIDE;
        internal RadioButton RB_QF_TURBO;
        internal TextBlock TB_QF_TURBO;
        internal TextBlock TB_QF_TURBO_WARN;
        internal RadioButton RB_QF_OFF;
        internal TextBlock TB_QF_OFF;
        internal RadioButton RB_QF_ON;
        internal TextBlock TB_QF_ON;
        internal Border BDGD_DTQF;
        internal Grid GD_DTQF;
        internal ColumnDefinition GD_DTQF_COL0;
        internal ColumnDefinition GD_DTQF_COL1;
        internal ColumnDefinition GD_DTQF_COL2;
        internal Border BD_DTQF;
        internal Image IMG_DTQF;
        internal StackPanel GD_DTQF_GDCOL1;
        internal TextBlock TB_DTQFTitle;
        internal TextBlock TB_DTQFDscrp;
        internal StackPanel GD_DTQF_GDCOL2;
        internal TextBlock TB_Col2DTQFTitle;
        internal TextBlock TB_DTQF_OFF_HIDE;
        internal TextBlock TB_DTQF_TURBO_HIDE;
        internal TextBlock TB_DTQF_FULL_HIDE;
        internal RadioButton RB_DTQF_OFF;
        internal TextBlock TB_DTQF_OFF;
        internal RadioButton RB_DTQF_TURBO;
        internal TextBlock TB_DTQF_TURBO;
        internal RadioButton RB_DTQF_FULL;
        internal TextBlock TB_DTQF_FULL;
        internal Border BDGD_MUX;
        internal Grid GD_MUX;
        internal ColumnDefinition GD_MUX_COL0;
        internal ColumnDefinition GD_MUX_COL1;
        internal ColumnDefinition GD_MUX_COL2;
        internal Border BD_MUX;
        internal Image IMG_MUX;
        internal StackPanel GD_MUX_GDCOL1;
        internal TextBlock TB_MUXTitle;
        internal TextBlock TB_MUXDesc;
        internal StackPanel GD_MUX_GDCOL2;
        internal TextBlock TB_Col2MUXTitle;
        internal RadioButton RB_MUX_HYBRID;
        internal TextBlock TB_MUX_HYBRID;
        internal RadioButton RB_MUX_DGPU;
        internal TextBlock TB_MUX_DGPU;
        internal Border BDGD_HIBERNATE;
        internal Grid GD_HIBERNATE;
        internal ColumnDefinition GD_HIBERNATE_COL0;
        internal ColumnDefinition GD_HIBERNATE_COL1;
        internal ColumnDefinition GD_HIBERNATE_COL2;
        internal Border BD_HIBERNATE;
        internal Image IMG_HIBERNATE;
        internal StackPanel GD_HIBERNATE_GDCOL1;
        internal TextBlock TB_HibernateTitle;
        internal TextBlock TB_HibernateDesc;
        internal TextBlock TB_Col2HibernateTitle;
        internal StackPanel GD_HIBERNATE_GDCOL2;
        internal TextBlock TB_Col2HibernateToggleDesc;
        internal ToggleButton TS_Hibernate;
        internal TextBlock TB_Toggle_Hibernate;
        internal TextBlock TB_AudioAndVisual;
        internal Border BDGD_RTKMIC;
        internal Grid GD_RTKMIC;
        internal ColumnDefinition GD_RTKMIC_COL0;
        internal ColumnDefinition GD_RTKMIC_COL1;
        internal ColumnDefinition GD_RTKMIC_COL2;
        internal Border BD_RTKMIC;
        internal Image IMG_RTKMIC;
        internal StackPanel GD_RTKMIC_GDCOL1;
        internal TextBlock TB_RTKMICTitle;
        internal TextBlock TB_RTKMICDscrp;
        internal TextBlock TB_RTKMIC_CB;
        internal DropDownMenu CB_RTKMIC;
        internal TextBlock TB_RTKMIC_WARN1;
        internal TextBlock TB_RTKMIC_WARN2;
        internal StackPanel GD_RTKMIC_GDCOL2_Wrapper;
        internal TextBlock TB_Col2RTKMICTitle;
        internal StackPanel GD_RTKMIC_GDCOL2;
        internal StackPanel RTKGen4UI;
        internal TextBlock TB_RTKMIC_OFF_HIDE;
        internal TextBlock TB_RTKMIC_BRIVERIA_HIDE;
        internal TextBlock TB_RTKMIC_SINGLE_HIDE;
        internal TextBlock TB_RTKMIC_MULTI_HIDE;
        internal RadioButton RB_RTKMIC_OFF;
        internal TextBlock TB_RTKMIC_OFF;
        internal RadioButton RB_RTKMIC_BRIVERIA;
        internal TextBlock TB_RTKMIC_BRIVERIA;
        internal RadioButton RB_RTKMIC_SINGLE;
        internal TextBlock TB_RTKMIC_SINGLE;
        internal RadioButton RB_RTKMIC_MULTI;
        internal TextBlock TB_RTKMIC_MULTI;
        internal StackPanel RTKGen5UI;
        internal TextBlock TB_RTKMIC_Gen5_High;
        internal RadioButton RB_RTKMIC_Gen5_Omni;
        internal TextBlock TB_RTKMIC_Gen5_Omni;
        internal TextBlock TB_RTKMIC_Gen5_Hotkey_Title;
        internal RadioButton RB_RTKMIC_Gen5_Uni;
        internal TextBlock TB_RTKMIC_Gen5_Uni;
        internal RadioButton RB_RTKMIC_Gen5_OFF;
        internal TextBlock TB_RTKMIC_Gen5_OFF;
        internal TextBlock TB_RTKMIC_Gen5_Call;
        internal RadioButton RB_RTKMIC_Gen5_Single;
        internal TextBlock TB_RTKMIC_Gen5_Single;
        internal ToggleButton TS_RTKMIC_GEN5_TARGETSPK;
        internal TextBlock TB_Toggle_RTKMIC_GEN5_TARGETSPK;
        internal TextBlock TB_RTKMIC_Gen5_TargetSPK;
        internal TextBlock TB_RTKMIC_Gen5_TargetSPK_Desc;
        internal TextBlock TB_RTKMIC_GEN5_WarnLink;
        internal Run TB_RTKMIC_GEN5_WarnLink_Inner1;
        internal HyperlinkButton HLB_RTKMIC_GEN5_WarnLink_Inner2;
        internal Run TB_RTKMIC_GEN5_WarnLink_Inner3;
        internal RadioButton RB_RTKMIC_Gen5_Multi;
        internal TextBlock TB_RTKMIC_Gen5_Multi;
        internal TextBlock TB_RTKMICToggleDesc;
        internal ToggleButton TS_RTKMIC;
        internal TextBlock TB_Toggle_RTKMIC;
        internal Border BDGD_RTKSPK;
        internal Grid GD_RTKSPK;
        internal ColumnDefinition GD_RTKSPK_COL0;
        internal ColumnDefinition GD_RTKSPK_COL1;
        internal ColumnDefinition GD_RTKSPK_COL2;
        internal Border BD_RTKSPK;
        internal Image IMG_RTKSPK;
        internal StackPanel GD_RTKSPK_GDCOL1;
        internal TextBlock TB_RTKSPKTitle;
        internal TextBlock TB_RTKSPKDscrp;
        internal TextBlock TB_RTKSPK_CB;
        internal DropDownMenu CB_RTKSPK;
        internal TextBlock TB_Col2RTKSPKTitle;
        internal StackPanel GD_RTKSPK_GDCOL2;
        internal TextBlock TB_Col2RTKSPKToggleDesc;
        internal ToggleButton TS_RTKSPK;
        internal TextBlock TB_Toggle_RTKSPK;
        internal TextBlock TB_RTKSPK_WARN1;
        internal Border BDGD_IGOMIC;
        internal Grid GD_IGOMIC;
        internal ColumnDefinition GD_IGOMIC_COL0;
        internal ColumnDefinition GD_IGOMIC_COL1;
        internal ColumnDefinition GD_IGOMIC_COL2;
        internal Border BD_IGOMIC;
        internal Image IMG_IGOMIC;
        internal StackPanel GD_IGOMIC_GDCOL1;
        internal TextBlock TB_IGOMICTitle;
        internal TextBlock TB_IGOMICDscrp;
        internal TextBlock TB_IGOMIC_CB;
        internal DropDownMenu CB_IGOMIC;
        internal Image IMG_IGOMIC_MODE;
        internal TextBlock TB_IGOMICWarning;
        internal StackPanel GD_IGOMIC_GDCOL2_Wrapper;
        internal TextBlock TB_Col2IGOMICTitle;
        internal StackPanel GD_IGOMIC_GDCOL2;
        internal TextBlock TB_IGOMIC_OFF_HIDE;
        internal TextBlock TB_IGOMIC_SINGLE_HIDE;
        internal TextBlock TB_IGOMIC_MULTI_HIDE;
        internal RadioButton RB_IGOMIC_OFF;
        internal TextBlock TB_IGOMIC_OFF;
        internal RadioButton RB_IGOMIC_SINGLE;
        internal TextBlock TB_IGOMIC_SINGLE;
        internal RadioButton RB_IGOMIC_MULTI;
        internal TextBlock TB_IGOMIC_MULTI;
        internal RadioButton RB_IGOMIC3_OFF;
        internal TextBlock TB_IGOMIC3_OFF;
        internal RadioButton RB_IGOMIC3_A;
        internal TextBlock TB_IGOMIC3_A;
        internal RadioButton RB_IGOMIC3_ANarrow;
        internal TextBlock TB_IGOMIC3_ANarrow;
        internal RadioButton RB_IGOMIC3_AC;
        internal TextBlock TB_IGOMIC3_AC;
        internal RadioButton RB_IGOMIC3_ABCD;
        internal TextBlock TB_IGOMIC3_ABCD;
        internal RadioButton RB_IGOMIC3_AB;
        internal TextBlock TB_IGOMIC3_AB;
        internal RadioButton RB_IGOMIC3_AD;
        internal TextBlock TB_IGOMIC3_AD;
        internal TextBlock TB_IGOMICToggleDesc;
        internal ToggleButton TS_IGOMIC;
        internal TextBlock TB_Toggle_IGOMIC;
        internal Border BDGD_IGOSPK;
        internal Grid GD_IGOSPK;
        internal ColumnDefinition GD_IGOSPK_COL0;
        internal ColumnDefinition GD_IGOSPK_COL1;
        internal ColumnDefinition GD_IGOSPK_COL2;
        internal Border BD_IGOSPK;
        internal Image IMG_IGOSPK;
        internal StackPanel GD_IGOSPK_GDCOL1;
        internal TextBlock TB_IGOSPKTitle;
        internal TextBlock TB_IGOSPKDscrp;
        internal TextBlock TB_IGOSPK_CB;
        internal DropDownMenu CB_IGOSPK;
        internal TextBlock TB_Col2IGOSPKTitle;
        internal StackPanel GD_IGOSPK_GDCOL2;
        internal TextBlock TB_Col2IGOSPKToggleDesc;
        internal ToggleButton TS_IGOSPK;
        internal TextBlock TB_Toggle_IGOSPK;
        internal Border BDGD_DOLBYSPK;
        internal Grid GD_DOLBYSPK;
        internal ColumnDefinition GD_DOLBYSPK_COL0;
        internal ColumnDefinition GD_DOLBYSPK_COL1;
        internal ColumnDefinition GD_DOLBYSPK_COL2;
        internal Border BD_DOLBYSPK;
        internal Image IMG_DOLBYSPK;
        internal StackPanel GD_DOLBYSPK_GDCOL1;
        internal TextBlock TB_DolbySpkTitle;
        internal TextBlock TB_DolbySpkDesc;
        internal TextBlock TB_DolbySpk_WarnLink;
        internal Run TB_DolbySpk_WarnLink_Inner1;
        internal HyperlinkButton HLB_DolbySpk_WarnLink_Inner2;
        internal Run TB_DolbySpk_WarnLink_Inner3;
        internal StackPanel GD_DOLBYSPK_AIAUDIO;
        internal TextBlock TB_DOLBYSPK_AIAUDIO;
        internal TextBlock TB_DOLBYSPK_AIAUDIO_Desc;
        internal TextBlock TB_DOLBYSPK_AIAUDIO_WARN_Virtualizer;
        internal ToggleButton TS_DOLBYSPK_AIAUDIO;
        internal TextBlock TB_Toggle_DOLBYSPK_AIAUDIO;
        internal TextBlock TB_DOLBYSPK_AIAUDIO_WarnLink;
        internal Run TB_DOLBYSPK_AIAUDIO_WarnLink_Inner1;
        internal HyperlinkButton HLB_DOLBYSPK_AIAUDIO_WarnLink_Inner2;
        internal Run TB_DOLBYSPK_AIAUDIO_WarnLink_Inner3;
        internal TextBlock TB_DOLBYSPK_AIAUDIO_WARN;
        internal TextBlock TB_Col2DolbySpkTitle;
        internal StackPanel GD_DOLBYSPK_GDCOL2;
        internal RadioButton RB_DolbySpk_Dynamic;
        internal TextBlock TB_DolbySpk_Dynamic;
        internal RadioButton RB_DolbySpk_Game;
        internal TextBlock TB_DolbySpk_Game;
        internal RadioButton RB_DolbySpk_Movie;
        internal TextBlock TB_DolbySpk_Movie;
        internal RadioButton RB_DolbySpk_Music;
        internal TextBlock TB_DolbySpk_Music;
        internal RadioButton RB_DolbySpk_Voice;
        internal TextBlock TB_DolbySpk_Voice;
        internal RadioButton RB_DolbySpk_Custom1;
        internal TextBlock TB_DolbySpk_Custom1;
        internal RadioButton RB_DolbySpk_Custom2;
        internal TextBlock TB_DolbySpk_Custom2;
        internal RadioButton RB_DolbySpk_Custom3;
        internal TextBlock TB_DolbySpk_Custom3;
        internal TextBlock TB_DolbySpk_Link;
        internal Run TB_DolbySpk_Link_Inner1;
        internal HyperlinkButton HLB_DolbySpk_Link_Inner2;
        internal Run TB_DolbySpk_Link_Inner3;
        internal Border BDGD_DOLBYBOOST;
        internal Grid GD_DOLBYBOOST;
        internal ColumnDefinition GD_DOLBYBOOST_COL0;
        internal ColumnDefinition GD_DOLBYBOOST_COL1;
        internal ColumnDefinition GD_DOLBYBOOST_COL2;
        internal Border BD_DOLBYBOOST;
        internal Image IMG_DOLBYBOOST;
        internal StackPanel GD_DOLBYBOOST_GDCOL1;
        internal TextBlock TB_DolbyBoostTitle;
        internal TextBlock TB_DolbyBoostDesc;
        internal TextBlock TB_Col2DolbyBoostTitle;
        internal StackPanel GD_DOLBYBOOST_GDCOL2;
        internal TextBlock TB_Col2DolbyBoostToggleDesc;
        internal ToggleButton TS_DolbyBoost;
        internal TextBlock TB_Toggle_DolbyBoost;
        internal TextBlock TB_DolbyBoost_WarnLink;
        internal Run TB_DolbyBoost_WarnLink_Inner1;
        internal HyperlinkButton HLB_DolbyBoost_WarnLink_Inner2;
        internal Run TB_DolbyBoost_WarnLink_Inner3;
        internal Border BDGD_DIRACSPK;
        internal Grid GD_DIRACSPK;
        internal ColumnDefinition GD_DIRACSPK_COL0;
        internal ColumnDefinition GD_DIRACSPK_COL1;
        internal ColumnDefinition GD_DIRACSPK_COL2;
        internal Border BD_DIRACSPK;
        internal Image IMG_DIRACSPK;
        internal StackPanel GD_DIRACSPK_GDCOL1;
        internal TextBlock TB_DiracSpkTitle;
        internal TextBlock TB_DiracSpkDesc;
        internal TextBlock TB_DiracSpk_WarnLink;
        internal Run TB_DiracSpk_WarnLink_Inner1;
        internal HyperlinkButton HLB_DiracSpk_WarnLink_Inner2;
        internal Run TB_DiracSpk_WarnLink_Inner3;
        internal TextBlock TB_Col2DiracSpkTitle;
        internal StackPanel GD_DIRACSPK_GDCOL2;
        internal RadioButton RB_DiracSpk_Music;
        internal TextBlock TB_DiracSpk_Music;
        internal RadioButton RB_DiracSpk_Game;
        internal TextBlock TB_DiracSpk_Game;
        internal RadioButton RB_DiracSpk_Movie;
        internal TextBlock TB_DiracSpk_Movie;
        internal RadioButton RB_DiracSpk_Voice;
        internal TextBlock TB_DiracSpk_Voice;
        internal RadioButton RB_DiracSpk_Dynamic;
        internal TextBlock TB_DiracSpk_Dynamic;
        internal Border BDGD_DIRACBOOST;
        internal Grid GD_DIRACBOOST;
        internal ColumnDefinition GD_DIRACBOOST_COL0;
        internal ColumnDefinition GD_DIRACBOOST_COL1;
        internal ColumnDefinition GD_DIRACBOOST_COL2;
        internal Border BD_DIRACBOOST;
        internal Image IMG_DIRACBOOST;
        internal StackPanel GD_DIRACBOOST_GDCOL1;
        internal TextBlock TB_DiracBoostTitle;
        internal TextBlock TB_DiracBoostDesc;
        internal TextBlock TB_Col2DiracBoostTitle;
        internal StackPanel GD_DIRACBOOST_GDCOL2;
        internal TextBlock TB_Col2DiracBoostToggleDesc;
        internal ToggleButton TS_DiracBoost;
        internal TextBlock TB_Toggle_DiracBoost;
        internal TextBlock TB_DiracBoost_WarnLink;
        internal Run TB_DiracBoost_WarnLink_Inner1;
        internal HyperlinkButton HLB_DiracBoost_WarnLink_Inner2;
        internal Run TB_DiracBoost_WarnLink_Inner3;
        internal Border BDGD_OLEDPROTECT;
        internal Grid GD_OLEDPROTECT;
        internal ColumnDefinition GD_OLEDPROTECT_COL0;
        internal ColumnDefinition GD_OLEDPROTECT_COL1;
        internal ColumnDefinition GD_OLEDPROTECT_COL2;
        internal Border BD_OLEDPROTECT;
        internal Image IMG_OLEDPROTECT;
        internal StackPanel GD_OLEDPROTECT_GDCOL1;
        internal TextBlock TB_OLEDProtectTitle;
        internal TextBlock TB_OLEDProtectDesc;
        internal TextBlock TB_OLEDProtectWarning1;
        internal TextBlock TB_Col2OLEDProtectTitle;
        internal TextBlock TB_OLEDScr_HIDE;
        internal TextBlock TB_OLEDPixel_HIDE;
        internal TextBlock TB_OLEDBar_HIDE;
        internal TextBlock TB_OLEDTrans_HIDE;
        internal TextBlock TB_OLEDScr;
        internal TextBlock TB_OLEDScrDesc;
        internal TextBlock TB_OLEDScrWarning;
        internal ToggleButton TS_OLEDProtect;
        internal TextBlock TB_Toggle_OLEDProtect;
        internal TextBlock TB_OLEDBar;
        internal TextBlock TB_OLEDBarDesc;
        internal ToggleButton TS_OLEDBar;
        internal TextBlock TB_Toggle_OLEDBar;
        internal TextBlock TB_OLEDTrans;
        internal TextBlock TB_OLEDTransDesc;
        internal ToggleButton TS_OLEDTrans;
        internal TextBlock TB_Toggle_OLEDTrans;
        internal TextBlock TB_OLEDPixel;
        internal TextBlock TB_OLEDPixelDesc;
        internal TextBlock TB_OLEDPixelWarn;
        internal ToggleButton TS_OLEDPixel;
        internal TextBlock TB_Toggle_OLEDPixel;
        internal TextBlock TB_OLEDProtectWarning;
        internal Border BDGD_LUTSCALE;
        internal Grid GD_LUTSCALE;
        internal ColumnDefinition GD_LUTSCALE_COL0;
        internal ColumnDefinition GD_LUTSCALE_COL1;
        internal ColumnDefinition GD_LUTSCALE_COL2;
        internal Border BD_LUTSCALE;
        internal Image IMG_LUTSCALE;
        internal StackPanel GD_LUTSCALE_GDCOL1;
        internal TextBlock TB_LutScaleTitle;
        internal TextBlock TB_LutScaleDesc;
        internal TextBlock TB_LutScaleWarnTitle;
        internal TextBlock TB_LutScaleWarnDesc1;
        internal TextBlock TB_LutScaleWarnDesc2;
        internal TextBlock TB_LutScaleWarnDesc4;
        internal TextBlock TB_Col2LutScaleTitle;
        internal StackPanel GD_LUTSCALE_GDCOL2;
        internal TextBlock TB_LutScaleSlider;
        internal CommonHWSlider LutScaleSlider;
        internal StackPanel LutScaleLevel;
        internal Border BDGD_SPLENDID;
        internal Grid GD_SPLENDID;
        internal ColumnDefinition GD_SPLENDID_COL0;
        internal ColumnDefinition GD_SPLENDID_COL1;
        internal ColumnDefinition GD_SPLENDID_COL2;
        internal Border BD_SPLENDID;
        internal Image IMG_SPLENDID;
        internal StackPanel GD_SPLENDID_GDCOL1;
        internal TextBlock TB_SplendidTitle;
        internal TextBlock TB_SplendidDscrpa;
        internal System.Windows.Shapes.Ellipse EL_Splendid;
        internal TextBlock TB_SplendidMark;
        internal TextBlock TB_SplendidWarning;
        internal DropDownMenu CB_SplendidPanel;
        internal Image IMG_SPLENDID_PANEL;
        internal Image IMG_SPLENDID_PANEL2;
        internal TextBlock TB_SplendidColorSpaceTitle;
        internal TextBlock TB_SplendidColorSpaceDesc;
        internal DropDownMenu CB_SplendidColorSpace;
        internal TextBlock TB_SplendidColorSpaceItemDesc;
        internal TextBlock TB_Col2SplendidTitle;
        internal StackPanel GD_SPLENDID_GDCOL2;
        internal TextBlock TB_SPLENDID_NORMAL_HIDE;
        internal TextBlock TB_SPLENDID_VIVID_HIDE;
        internal TextBlock TB_SPLENDID_MANUAL_HIDE;
        internal TextBlock TB_SPLENDID_EYECARE_HIDE;
        internal RadioButton RB_SPLENDID_NORMAL;
        internal TextBlock TB_SPLENDID_NORMAL;
        internal RadioButton RB_SPLENDID_VIVID;
        internal TextBlock TB_SPLENDID_VIVID;
        internal RadioButton RB_SPLENDID_MANUAL;
        internal TextBlock TB_SPLENDID_MANUAL;
        internal System.Windows.Shapes.Rectangle RecSplendidManualSlider;
        internal CommonHWSlider SplendidManualSlider;
        internal System.Windows.Shapes.Ellipse IMG_SPLENDID_MANUAL_RESET;
        internal RadioButton RB_SPLENDID_EYECARE;
        internal TextBlock TB_SPLENDID_EYECARE;
        internal System.Windows.Shapes.Rectangle RecSplendidEyecareSlider;
        internal CommonHWSlider SplendidEyecareSlider;
        internal StackPanel SPEyeCareLevel;
        internal Border BDGD_TRU2LIFE;
        internal Grid GD_TRU2LIFE;
        internal ColumnDefinition GD_TRU2LIFE_COL0;
        internal ColumnDefinition GD_TRU2LIFE_COL1;
        internal ColumnDefinition GD_TRU2LIFE_COL2;
        internal Border BD_TRU2LIFE;
        internal Image IMG_TRU2LIFE;
        internal StackPanel GD_TRU2LIFE_GDCOL1;
        internal TextBlock TB_Tru2LifeTitle;
        internal TextBlock TB_Tru2LifeDscrp;
        internal TextBlock TB_Col2Tru2LifeTitle;
        internal TextBlock TB_Col2Tru2LifeToggleDesc;
        internal ToggleButton TS_True2Life;
        internal TextBlock TB_Toggle_True2Life;
        internal Border BDGD_TARGET;
        internal Grid GD_TARGET;
        internal ColumnDefinition GD_TARGET_COL0;
        internal ColumnDefinition GD_TARGET_COL1;
        internal ColumnDefinition GD_TARGET_COL2;
        internal Border BD_TARGET;
        internal Image IMG_TARGET;
        internal StackPanel GD_TARGET_GDCOL1;
        internal TextBlock TB_TargetTitle;
        internal TextBlock TB_TargetDesc;
        internal TextBlock TB_Col2TargetTitle;
        internal TextBlock TB_Col2TargetToggleDesc;
        internal ToggleButton TS_Target;
        internal TextBlock TB_Toggle_Target;
        internal Border BDGD_RATE;
        internal Grid GD_RATE;
        internal ColumnDefinition GD_RATE_COL0;
        internal ColumnDefinition GD_RATE_COL1;
        internal ColumnDefinition GD_RATE_COL2;
        internal Border BD_RATE;
        internal Image IMG_RATE;
        internal StackPanel GD_RATE_GDCOL1;
        internal TextBlock TB_RATETitle;
        internal TextBlock TB_RATEDesc;
        internal TextBlock TB_Col2RATETitle;
        internal StackPanel GD_RATE_GDCOL2;
        internal TextBlock TB_RATE_FIX_HIDE;
        internal TextBlock TB_RATE_AUTO_HIDE;
        internal RadioButton RB_RATE_FIX;
        internal DropDownMenu CB_RefreshRate;
        internal TextBlock TB_RATE_FIX;
        internal RadioButton RB_RATE_AUTO;
        internal TextBlock TB_RATE_AUTO;
        internal TextBlock TB_RATE_WARN;
        internal Border BDGD_CAMEXT;
        internal Grid GD_CAMEXT;
        internal ColumnDefinition GD_CAMEXT_COL0;
        internal ColumnDefinition GD_CAMEXT_COL1;
        internal ColumnDefinition GD_CAMEXT_COL2;
        internal Border BD_CAMEXT;
        internal Image IMG_CAMEXT;
        internal StackPanel GD_CAMEXT_GDCOL1;
        internal TextBlock TB_CamExtTitle;
        internal TextBlock TB_CamExtDesc;
        internal TextBlock TB_CamExt_WARN;
        internal TextBlock TB_CamExt_WarnLink;
        internal Run TB_CamExt_WarnLink_Inner1;
        internal HyperlinkButton HLB_CamExt_WarnLink_Inner2;
        internal Run TB_CamExt_WarnLink_Inner3;
        internal TextBlock TB_Col2CamExtTitle;
        internal StackPanel GD_CamExt_GDCOL2;
        internal RadioButton RB_CamExt_Off;
        internal TextBlock TB_CamExt_Off;
        internal RadioButton RB_CamExt_Light;
        internal TextBlock TB_CamExt_Light;
        internal RadioButton RB_CamExt_Blur;
        internal TextBlock TB_CamExt_Blur;
        internal RadioButton RB_CamExt_Eye;
        internal TextBlock TB_CamExt_Eye;
        internal RadioButton RB_CamExt_Motion;
        internal TextBlock TB_CamExt_Motion;
        internal RadioButton RB_CamExt_Beauty;
        internal TextBlock TB_CamExt_Beauty;
        internal TextBlock TB_Connectivity;
        internal Border BDGD_FOCUS;
        internal Grid GD_FOCUS;
        internal ColumnDefinition GD_FOCUS_COL0;
        internal ColumnDefinition GD_FOCUS_COL1;
        internal ColumnDefinition GD_FOCUS_COL2;
        internal Border BD_FOCUS;
        internal Image IMG_FOCUS;
        internal StackPanel GD_FOCUS_GDCOL1;
        internal TextBlock TB_FocusTitle;
        internal TextBlock TB_FocusDscrp;
        internal TextBlock TB_Col2FocusTitle;
        internal TextBlock TB_Focus_OFF_HIDE;
        internal TextBlock TB_Focus_Product_HIDE;
        internal TextBlock TB_Focus_Stream_HIDE;
        internal TextBlock TB_Focus_Game_HIDE;
        internal TextBlock TB_Focus_Link_HIDE;
        internal RadioButton RB_Focus_OFF;
        internal TextBlock TB_Focus_OFF;
        internal RadioButton RB_Focus_Product;
        internal TextBlock TB_Focus_Product;
        internal RadioButton RB_Focus_Stream;
        internal TextBlock TB_Focus_Stream;
        internal RadioButton RB_Focus_Game;
        internal TextBlock TB_Focus_Game;
        internal RadioButton RB_Focus_Link;
        internal TextBlock TB_Focus_Link;
        internal Border BDGD_SMARTANTENNA;
        internal Grid GD_SMARTANTENNA;
        internal ColumnDefinition GD_SMARTANTENNA_COL0;
        internal ColumnDefinition GD_SMARTANTENNA_COL1;
        internal ColumnDefinition GD_SMARTANTENNA_COL2;
        internal Border BD_SMARTANTENNA;
        internal Image IMG_SMARTANTENNA;
        internal StackPanel GD_SMARTANTENNA_GDCOL1;
        internal TextBlock TB_SmartAntennaTitle;
        internal TextBlock TB_SmartAntennaDscrp;
        internal TextBlock TB_Col2SmartAntennaTitle;
        internal ToggleButton TS_SmartAntenna;
        internal TextBlock TB_Toggle_SmartAntenna;
        internal Border BDGD_SMARTWIFI;
        internal Grid GD_SMARTWIFI;
        internal ColumnDefinition GD_SMARTWIFI_COL0;
        internal ColumnDefinition GD_SMARTWIFI_COL1;
        internal ColumnDefinition GD_SMARTWIFI_COL2;
        internal Border BD_SMARTWIFI;
        internal Image IMG_SMARTWIFI;
        internal StackPanel GD_SMARTWIFI_GDCOL1;
        internal TextBlock TB_SmartWifiTitle;
        internal TextBlock TB_SmartWifiDscrp;
        internal TextBlock TB_Col2SmartWifiTitle;
        internal StackPanel GD_SMARTWIFI_GDCOL2;
        internal TextBlock TB_Col2SmartWifiToggleDesc;
        internal ToggleButton TS_SmartWifi;
        internal TextBlock TB_Toggle_SmartWifi;
        internal System.Windows.Shapes.Ellipse EL_SmartWifi;
        internal TextBlock TB_SmartWifiMark;
        internal TextBlock TB_SmartWifiWarning;
        internal Border BDGD_SARWIFI;
        internal Grid GD_SARWIFI;
        internal ColumnDefinition GD_SARWIFI_COL0;
        internal ColumnDefinition GD_SARWIFI_COL1;
        internal ColumnDefinition GD_SARWIFI_COL2;
        internal Border BD_SARWIFI;
        internal Image IMG_SARWIFI;
        internal StackPanel GD_SARWIFI_GDCOL1;
        internal TextBlock TB_SarWifiTitle;
        internal TextBlock TB_SarWifiDscrp;
        internal StackPanel GD_SARWIFI_GDCOL2;
        internal TextBlock TB_Col2SarWifiTitle;
        internal TextBlock TB_Col2SarWifiToggleDesc;
        internal ToggleButton TS_SarWifi;
        internal TextBlock TB_Toggle_SarWifi;
        internal TextBlock TB_Input;
        internal Border BDGD_TOUCHPAD;
        internal Grid GD_TOUCHPAD;
        internal ColumnDefinition GD_TOUCHPAD_COL0;
        internal ColumnDefinition GD_TOUCHPAD_COL1;
        internal ColumnDefinition GD_TOUCHPAD_COL2;
        internal Border BD_TOUCHPAD;
        internal Image IMG_TOUCHPAD;
        internal StackPanel GD_TOUCHPAD_GDCOL1;
        internal TextBlock TB_TouchPadTitle;
        internal TextBlock TB_TouchPadDesc;
        internal TextBlock TB_Col2TouchPadTitle;
        internal TextBlock TB_TouchPadVirtualTitle;
        internal TextBlock TB_TouchPadVirtualDesc;
        internal ToggleButton TS_TouchPadVirtual;
        internal TextBlock TB_Toggle_TouchPadVirtual;
        internal TextBlock TB_TouchPadFloatingTitle;
        internal TextBlock TB_TouchPadFloatingDesc;
        internal ToggleButton TS_TouchPadFloating;
        internal TextBlock TB_Toggle_TouchPadFloating;
        internal Border BDGD_TOUCHPADLOCK;
        internal Grid GD_TOUCHPADLOCK;
        internal ColumnDefinition GD_TOUCHPADLOCK_COL0;
        internal ColumnDefinition GD_TOUCHPADLOCK_COL1;
        internal ColumnDefinition GD_TOUCHPADLOCK_COL2;
        internal Border BD_TOUCHPADLOCK;
        internal Image IMG_TOUCHPADLOCK;
        internal StackPanel GD_TOUCHPADLOCK_GDCOL1;
        internal TextBlock TB_TouchPadLockTitle;
        internal TextBlock TB_TouchPadLockDesc;
        internal TextBlock TB_Col2TouchPadLockTitle;
        internal StackPanel GD_TOUCHPADLOCK_GDCOL2;
        internal TextBlock TB_Col2TouchPadLockToggleDesc;
        internal ToggleButton TS_TouchPadLock;
        internal TextBlock TB_Toggle_TouchPadLock;
        internal Border BDGD_NUMPAD;
        internal Grid GD_NUMPAD;
        internal ColumnDefinition GD_NUMPAD_COL0;
        internal ColumnDefinition GD_NUMPAD_COL1;
        internal ColumnDefinition GD_NUMPAD_COL2;
        internal Border BD_NUMPAD;
        internal Image IMG_NUMPAD;
        internal StackPanel GD_NUMPAD_GDCOL1;
        internal TextBlock TB_NumPadTitle;
        internal TextBlock TB_NumPadDesc;
        internal TextBlock TB_Col2NumPadTitle;
        internal StackPanel GD_NUMPAD_GDCOL2;
        internal TextBlock TB_Col2NumPadToggleDesc;
        internal ToggleButton TS_NumPad;
        internal TextBlock TB_Toggle_NumPad;
        internal Border BDGD_STYLUSLOCK;
        internal Grid GD_STYLUSLOCK;
        internal ColumnDefinition GD_STYLUSLOCK_COL0;
        internal ColumnDefinition GD_STYLUSLOCK_COL1;
        internal ColumnDefinition GD_STYLUSLOCK_COL2;
        internal Border BD_STYLUSLOCK;
        internal Image IMG_STYLUSLOCK;
        internal StackPanel GD_STYLUSLOCK_GDCOL1;
        internal TextBlock TB_StylusLockTitle;
        internal TextBlock TB_StylusLockDesc;
        internal StackPanel GD_STYLUSLOCK_GDCOL2;
        internal TextBlock TB_Col2StylusLockTitle;
        internal TextBlock TB_Col2StylusLockToggleDesc;
        internal ToggleButton TS_StylusLock;
        internal TextBlock TB_Toggle_StylusLock;
        internal Border BDGD_ATK;
        internal Grid GD_ATK;
        internal ColumnDefinition GD_ATK_COL0;
        internal ColumnDefinition GD_ATK_COL1;
        internal ColumnDefinition GD_ATK_COL2;
        internal Border BD_ATK;
        internal Image IMG_ATK;
        internal StackPanel GD_ATK_GDCOL1;
        internal TextBlock TB_ATKTitle;
        internal TextBlock TB_ATKDscrpa;
        internal TextBlock TB_Col2ATKTitle;
        internal TextBlock TB_ATK_MEDIA_HIDE;
        internal TextBlock TB_ATK_FN_HIDE;
        internal RadioButton RB_ATK_MEDIA;
        internal TextBlock TB_ATK_MEDIA;
        internal RadioButton RB_ATK_FN;
        internal TextBlock TB_ATK_FN;
        internal Border BDGD_AKS;
        internal Grid GD_AKS;
        internal ColumnDefinition GD_AKS_COL0;
        internal ColumnDefinition GD_AKS_COL1;
        internal ColumnDefinition GD_AKS_COL2;
        internal Border BD_AKS;
        internal Image IMG_AKS;
        internal StackPanel GD_AKS_GDCOL1;
        internal TextBlock TB_AKSTitle;
        internal TextBlock TB_AKSDesc;
        internal System.Windows.Shapes.Ellipse EL_AKS;
        internal TextBlock TB_AKSMark;
        internal TextBlock TB_AKSWarning;
        internal TextBlock TB_Col2AKSTitle;
        internal StackPanel GD_AKS_GDCOL2;
        internal TextBlock TB_AKSBrighten;
        internal TextBlock TB_AKSBrightenDesc;
        internal ToggleButton TS_AKSBrighten;
        internal TextBlock TB_Toggle_AKSBrighten;
        internal TextBlock TB_AKSDim;
        internal TextBlock TB_AKSDimDesc;
        internal ToggleButton TS_AKSDim;
        internal TextBlock TB_Toggle_AKSDim;
        internal TextBlock TB_PrivacyAndSecurity;
        internal Border BDGD_INTELSENSOR;
        internal Grid GD_INTELSENSOR;
        internal ColumnDefinition GD_INTELSENSOR_COL0;
        internal ColumnDefinition GD_INTELSENSOR_COL1;
        internal ColumnDefinition GD_INTELSENSOR_COL2;
        internal Border BD_INTELSENSOR;
        internal Image IMG_INTELSENSOR;
        internal StackPanel GD_INTELSENSOR_GDCOL1;
        internal TextBlock TB_IntelSensorTitle;
        internal TextBlock TB_IntelSensorDscrp;
        internal TextBlock TB_Col2IntelSensorTitle;
        internal TextBlock TB_IntelSensorWAL_HIDE;
        internal TextBlock TB_IntelSensorWAL_Dim_HIDE;
        internal TextBlock TB_IntelSensorWAL_Lock_HIDE;
        internal TextBlock TB_IntelSensorWOA_HIDE;
        internal TextBlock TB_IntelSensorWAL;
        internal TextBlock TB_IntelSensorWALDesc;
        internal ToggleButton TS_IntelSensorWAL;
        internal TextBlock TB_Toggle_IntelSensorWAL;
        internal TextBlock TB_IntelSensorWAL_Dim;
        internal TextBlock TB_IntelSensorWAL_DimDesc;
        internal DropDownMenu ComboBox_WALDim;
        internal TextBlock TB_IntelSensorWAL_Lock;
        internal TextBlock TB_IntelSensorWAL_LockDesc;
        internal DropDownMenu ComboBox_WALLock;
        internal TextBlock TB_IntelSensorWOA;
        internal TextBlock TB_IntelSensorWOADesc;
        internal ToggleButton TS_IntelSensorWOA;
        internal TextBlock TB_Toggle_IntelSensorWOA;
        internal Border BDGD_INTELCVFSENSOR;
        internal Grid GD_INTELCVFSENSOR;
        internal ColumnDefinition GD_INTELCVFSENSOR_COL0;
        internal ColumnDefinition GD_INTELCVFSENSOR_COL1;
        internal ColumnDefinition GD_INTELCVFSENSOR_COL2;
        internal Border BD_INTELCVFSENSOR;
        internal Image IMG_INTELCVFSENSOR;
        internal StackPanel GD_INTELCVFSENSOR_GDCOL1;
        internal TextBlock TB_IntelCVFSensorTitle;
        internal TextBlock TB_IntelCVFSensorDscrp;
        internal System.Windows.Shapes.Ellipse EL_CVF;
        internal TextBlock TB_CVFMark;
        internal TextBlock TB_CVFWarning;
        internal StackPanel GD_INTELCVFSENSOR_GDCOL2;
        internal TextBlock TB_Col2IntelCVFSensorTitle;
        internal TextBlock TB_IntelCVFSensorWAL;
        internal TextBlock TB_IntelCVFSensorWALDesc;
        internal ToggleButton TS_IntelCVFSensorWAL;
        internal TextBlock TB_Toggle_IntelCVFSensorWAL;
        internal TextBlock TB_IntelCVFSensorWOA;
        internal TextBlock TB_IntelCVFSensorWOADesc;
        internal ToggleButton TS_IntelCVFSensorWOA;
        internal TextBlock TB_Toggle_IntelCVFSensorWOA;
        internal TextBlock TB_IntelCVFSensorLooker;
        internal TextBlock TB_IntelCVFSensorLookerDesc;
        internal ToggleButton TS_IntelCVFSensorLooker;
        internal TextBlock TB_Toggle_IntelCVFSensorLooker;
        internal Border BDGD_PresenceDetection;
        internal Grid GD_PresenceDetection;
        internal ColumnDefinition GD_PresenceDetection_COL0;
        internal ColumnDefinition GD_PresenceDetection_COL1;
        internal ColumnDefinition GD_PresenceDetection_COL2;
        internal Border BD_PresenceDetection;
        internal Image IMG_PresenceDetection;
        internal StackPanel GD_PresenceDetection_GDCOL1;
        internal TextBlock TB_PresenceDetectionTitle;
        internal TextBlock TB_PresenceDetectionDesc;
        internal TextBlock TB_PresenceDetection_WARN;
        internal TextBlock TB_Col2PresenceDetectionTitle;
        internal StackPanel GD_PresenceDetection_GDCOL2;
        internal TextBlock TB_PresenceDetectionDim;
        internal TextBlock TB_PresenceDetectionDimDesc;
        internal ToggleButton TS_PresenceDetectionDim;
        internal TextBlock TB_Toggle_PresenceDetectionDim;
        internal TextBlock TB_PresenceDetectionDim_WarnLink;
        internal Run TB_PresenceDetectionDim_WarnLink_Inner1;
        internal HyperlinkButton HLB_PresenceDetectionDim_WarnLink_Inner2;
        internal Run TB_PresenceDetectionDim_WarnLink_Inner3;
        internal Border BDGD_ELLIPTICSENSOR;
        internal Grid GD_ELLIPTICSENSOR;
        internal ColumnDefinition GD_ELLIPTICSENSOR_COL0;
        internal ColumnDefinition GD_ELLIPTICSENSOR_COL1;
        internal ColumnDefinition GD_ELLIPTICSENSOR_COL2;
        internal Border BD_ELLIPTICSENSOR;
        internal Image IMG_ELLIPTICSENSOR;
        internal StackPanel GD_ELLIPTICSENSOR_GDCOL1;
        internal TextBlock TB_EllipticSensorTitle;
        internal TextBlock TB_EllipticSensorDesc;
        internal System.Windows.Shapes.Ellipse EL_EllipticSensor;
        internal TextBlock TB_EllipticSensorMark;
        internal TextBlock TB_EllipticSensorWarning;
        internal StackPanel GD_ELLIPTICSENSOR_GDCOL2;
        internal TextBlock TB_Col2EllipticSensorTitle;
        internal TextBlock TB_EllipticSensorWAL;
        internal TextBlock TB_EllipticSensorWALDesc;
        internal ToggleButton TS_EllipticSensorWAL;
        internal TextBlock TB_Toggle_EllipticSensorWAL;
        internal TextBlock TB_EllipticSensorWAL_Lock;
        internal TextBlock TB_EllipticSensorWAL_LockDesc;
        internal DropDownMenu ComboBox_EllipticWALLock;
        internal TextBlock TB_EllipticSensorWOA;
        internal TextBlock TB_EllipticSensorWOADesc;
        internal ToggleButton TS_EllipticSensorWOA;
        internal TextBlock TB_Toggle_EllipticSensorWOA;
        internal TextBlock TB_Indicator;
        internal Border BDGD_DESKTOPLED;
        internal Grid GD_DESKTOPLED;
        internal ColumnDefinition GD_DESKTOPLED_COL0;
        internal ColumnDefinition GD_DESKTOPLED_COL1;
        internal ColumnDefinition GD_DESKTOPLED_COL2;
        internal Border BD_DESKTOPLED;
        internal Image IMG_DESKTOPLED;
        internal StackPanel GD_DESKTOPLED_GDCOL1;
        internal TextBlock TB_DesktopLEDTitle;
        internal TextBlock TB_DesktopLEDDscrp;
        internal TextBlock TB_Col2DesktopLEDTitle;
        internal TextBlock TB_Col2DesktopLEDToggleDesc;
        internal ToggleButton TS_DesktopLED;
        internal TextBlock TB_Toggle_DesktopLED;
        internal CommonHWSlider DesktopLEDSlider;
        internal Button BtnArmouryCrate;
        internal Grid GD_Bottom;
        #endregion Layout

        /// <summary>
        /// Import from kernel32, Get Private Profile String, it is used to get string from ini file
        /// </summary>
        /// <param name="lpAppName">
        /// Application Name
        /// </param>
        /// <param name="lpKeyName">
        /// Key Name
        /// </param>
        /// <param name="lpDefault">
        /// Default
        /// </param>
        /// <param name="lpReturnedString">
        /// Returned String
        /// </param>
        /// <param name="nSize">
        /// Size
        /// </param>
        /// <param name="lpFileName">
        /// File Name
        /// </param>
        /// <returns>
        /// The result in Integer
        /// </returns>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        public static extern int GetPrivateProfileString(
            string lpAppName,
            string lpKeyName,
            string lpDefault,
            StringBuilder lpReturnedString,
            int nSize,
            string lpFileName);

        /// <summary>
        /// DllImport defaults to CharSet.Ansi here. That binds this call and
        /// GetPrivateProfileString to their ANSI entry points, so section names, keys, values and
        /// file paths pass through the system ANSI code page.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        private static extern bool WritePrivateProfileString(
          string lpAppName,
          string lpKeyName,
          string lpString,
          string lpFileName);
    }
}
