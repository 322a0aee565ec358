/*
 * Holds the numeric codes used to tag business-intelligence events: BI_SUBJECTS names the product
 * or module that raises an event, BI_PAGES names the page or area within it, and DEFAULT_APPID
 * gives two app id codes. Codes are grouped into numeric bands per product family, and the page
 * band of a family often follows from its subject code. For example, subject 1110 pairs with pages
 * from 11100, and subject 10100 with page 101000, so a new page code should be placed in the band
 * of its subject.
 */
namespace BI.Event.Defines
{
    /// <summary>
    /// Subject codes sit in bands per product family: 1 to 7 for early apps and mapping, 100 to
    /// 114, 1000 to 1180, 2000, 5000, 6000 to 6320, and 10000 to 11000.
    /// </summary>
    public enum BI_SUBJECTS
    {
        /// <summary>
        /// Zero is the value of an uninitialized field of this enum type, so an event whose subject
        /// was never set reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// Codes 1 to 7 run without gaps. The page enum reuses this low range for a different set
        /// of store pages, so equal numbers do not mean the same thing across the two enums.
        /// </summary>
        GIFTBOX_UWP = 1,
        GIFTBOX_SERVICE = 2,
        GIFTBOX_STORE_APP = 3,
        HELLO_API = 4,
        ALU_WIN32 = 5,
        ALU_WIN32_2 = 6,

        // Mapping
        RANDOMUUID_MAPPER = 7,

        // Product
        TALDENO_APPSTORE = 100,
        /// <summary>
        /// From customer support on, the page codes of each subject in this band start near
        /// (subject minus 99) times 100: 101 pairs with pages 201 to 203, 102 with 300 to 303, 103
        /// with 401 to 481.
        /// </summary>
        TALDENO_CUSTOMER_SUPPORT = 101,
        TALDENO_SWMGR_SERVICE = 102,
        TALDENO_ALU = 103,
        TALDENO_MAIN = 104,
        TALDENO_SYS_DIAGNOSIS = 105,
        TALDENO_OPTIMIZATION = 106,
        TALDENO_SETTING = 107,
        TALDENO_MESSAGE_CENTER = 108,
        TALDENO_ACCOUNT_CENTER = 109,
        TALDENO_TOTURIAL = 110,
        /// <summary>
        /// Its name also appears in BI_PAGES with value 1200. Same-named members of the two enums
        /// are distinct and do not share values.
        /// </summary>
        RALRALOR = 111,
        TALDENO_SYNC_V2 = 112,

        /// <summary>
        /// Continues the 100 band at 113, after 112; its page codes are the 1400 band.
        /// </summary>
        LinkToTaldeNo_Installer_Wizard = 113,

        /// <summary>
        /// Its page code, going by the same band rule, is 1500.
        /// </summary>
        ANYWHERESERVICE_SYNC_V2 = 114,

        /// <summary>
        /// ScreenXpert
        /// </summary>
        // ScreenPad
        SCREENXPERT_SCREENPAD = 1000,
        /// <summary>
        /// Sits between 1000 and 1100, in the same band as the 1000 subject. Its page codes carry
        /// LIBRA in their names and fall in the 10100 and 11030 ranges instead of a band of their
        /// own.
        /// </summary>
        SCREENXPERT_LIBRA = 1010,
        SCREENXPERT_PRECOG = 1020,

        // QuickKeys
        SCREENXPERT_QUICKKEYS = 1100,

        // Office
        SCREENXPERT_OFFICE_PPT = 1110,
        /// <summary>
        /// These subjects step by 10 from 1110, and each page band is the subject times 10: 1120
        /// pairs with pages 11200 to 11213, 1130 with 11300 to 11311.
        /// </summary>
        SCREENXPERT_OFFICE_WORD = 1120,
        SCREENXPERT_OFFICE_EXCEL = 1130,

        // Handwritting
        SCREENXPERT_HANDWRITTING = 1140,

        // NumberPad
        SCREENXPERT_NUMBERPAD = 1150,

        // ScreenPad vNext BridgeService & FeatureService
        SCREENXPERT_BRIVERIA_BRIDGE = 1160,
        /// <summary>
        /// 1170 pairs with pages 11700 to 11702, again the subject times 10.
        /// </summary>
        SCREENXPERT_BRIVERIA_FEATURE_SERVICE = 1170,

        /// <summary>
        /// 1180 pairs with page 11800; the page enum member of the same name has that value.
        /// </summary>
        SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 1180,

        // ScreenXpert AGNI
        SCREENXPERT_SCREENXPERT_AGNI = 2000,

        // ScreenXpert-Upgrade Tool
        SCREENXPERT_ScreenXpert_Upgrade = 5000,

        /// <summary>
        /// ProArt
        /// </summary>
        // Main
        PR_ProArt = 6000,

        // Laptop
        PR_ProArt_Laptop_Dashboard = 6100,
        /// <summary>
        /// 6110 pairs with pages 61100 to 61102 and 6120 with 61200 to 61202, following the
        /// times-10 rule.
        /// </summary>
        PR_ProArt_Laptop_Color_Calibration = 6110,
        PR_ProArt_Laptop_WorkSmart = 6120,

        // Display
        PR_ProArt_Display_Dashboard = 6200,
        /// <summary>
        /// 6210 pairs with 62100 and the process and report pages at 62200 and 62201.
        /// </summary>
        PR_ProArt_Display_Color_Calibration = 6210,
        ProArt_DisplayBU = 6220,

        // BRIVERIAProArtService
        ProArt_BRIVERIAProArtService = 6300,

        // ProArt MB
        ProArt_MB_Dashboard = 6310,
        /// <summary>
        /// 6310 and 6320 map to page bands 63100 and 63200.
        /// </summary>
        ProArt_MB_WorkSmart = 6320,

        /// <summary>
        /// WinRE
        /// </summary>
        // Homepage
        WinRE_HomePage = 10000,

        // Navigation
        WinRE_Navigation = 10010,

        // Module
        WinRE_HDD = 10100,
        /// <summary>
        /// Module subjects step by 100 from 10100, and each module's page codes begin at the
        /// subject times 10: 10200 pairs with 102000, 10600 with 106000 to 106003.
        /// </summary>
        WinRE_SSD = 10200,
        WinRE_Power = 10300,
        WinRE_Fan = 10400,
        WinRE_Wifi = 10500,
        WinRE_Touchpad = 10600,
        WinRE_Display = 10700,
        WinRE_USB = 10800,
        WinRE_RAM = 10900,
        /// <summary>
        /// Largest subject code; its page counterpart, 110000, is the largest page code.
        /// </summary>
        WinRE_Keyboard = 11000,
    }

    /// <summary>
    /// Page codes, mostly grouped so that a subject's pages start at ten times its code (subject
    /// 1100 maps to pages from 11000). Within a group, variant series such as LIBRA, V2 or
    /// 2-suffixed pages take the next free numbers after the base series.
    /// </summary>
    public enum BI_PAGES
    {
        /// <summary>
        /// Zero is the default of an unset page field, the same as UNKNOWN in the subject enum.
        /// </summary>
        UNKNOWN = 0,

        // BAMA
        OOBE_API = 1,

        /// <summary>
        /// Pages 2 to 11 are a separate store page set from the 150 to 155 band below, even though
        /// both sets describe similar pages.
        /// </summary>
        STORE_HOMEPAGE = 2,
        CAROUSEL = 3,
        EXCLUSIVES = 4,
        APP_COLLECTIONS = 5,
        APP_SUBPAGE = 6,
        SETTING_PAGE = 7,
        SEARCH_PAGE = 8,
        ACCOUNT = 9,
        HISTORY = 10,
        MAPUUID = 11,

        /// <summary>
        /// These pages belong to subject 100 but sit at 150 and above, unlike later subjects whose
        /// pages start at a round hundred.
        /// </summary>
        TALDENO_APPSTORE_HOME = 150,
        TALDENO_APPSTORE_CAROUSEL_AREA = 151,
        TALDENO_APPSTORE_EXCLUSIVES_AREA = 152,
        TALDENO_APPSTORE_APP_DETAIL = 153,
        TALDENO_APPSTORE_SEARCH = 154,
        TALDENO_APPSTORE_APP_HISTORY = 155,

        // Customer Support
        TaldeNo_CUSTOMER_SUPPORT_MAIN = 201,

        TALDENO_CUSTOMER_CONTACTASUS = 202,
        TALDENO_CUSTOMER_REPAIR_SERVICE = 203,

        // SwMgrService
        TALDENO_SWMGER_SERVICE_WU = 300,

        TALDENO_SWMGER_SERVICE_GB = 301,
        TALDENO_SWMGER_SERVICE_ALU = 302,
        TALDENO_SWMGER_SERVICE_SELFUPDATE = 303,

        // ALU
        TALDENO_ALU_PACKAGE_UPDATE = 401,

        /// <summary>
        /// Area codes follow the page they belong to: 401 is followed by its areas 402 and 403, and
        /// 451 by 452 and 453.
        /// </summary>
        TALDENO_ALU_PACKAGE_AVAILABLE_AREA = 402,
        TALDENO_ALU_PACKAGE_HISTORY_AREA = 403,

        TALDENO_ALU_DRIVER_UPDATE = 451,

        TALDENO_ALU_DRIVER_AVAILABLE_AREA = 452,
        TALDENO_ALU_DRIVER_HISTORY_AREA = 453,

        /// <summary>
        /// 481 stands apart from both the 400 and 450 series.
        /// </summary>
        TALDENO_ALU_NO_UPDATE_AND_LOG = 481,

        // Main
        TALDENO_MAIN = 501,

        // SystemDiagnosis
        TALDENO_SYS_DIAGNOSIS_MAIN = 601,

        TALDENO_SYS_DIAGNOSIS_REPORT = 602,
        TALDENO_SYS_DIAGNOSIS_FINSH = 603,
        TALDENO_SYS_DIAGNOSIS_ERROR_CODE = 604,

        // Hardware Setting
        TALDENO_HARDWARE_MAIN = 700,

        TALDENO_OPTIMIZATION_HW_SETTINGS = 701,

        // Settings
        TALDENO_SETTINGS = 800,

        TALDENO_SETTING_GENERAL = 801,
        TALDENO_SETTING_ABOUT = 802,

        // News
        TALDENO_MESSAGE_NEWS = 901,

        /// <summary>
        /// Account center pages sit at 1001 and 1002, matching subject 109 by the same rule.
        /// </summary>
        TALDENO_MEMBER_CENTER_ACCOUNT = 1001,
        TALDENO_MEMBER_CENTER_PRODUCT = 1002,

        // Turotial
        TALDENO_TOTURIAL_MAIN = 1101,

        // Hello Setting
        RALRALOR = 1200,

        RALRALOR_COMPLETE = 1201,
        RALRALOR_INCOMPLETE = 1202,

        // BriveriaRemoteLink
        SYNCANDROID_START_PAGE = 1300,

        SYNCANDROID_FILE_TRANSMISSION = 1301,
        SYNCANDROID_FILE_EXPLORE = 1302,
        SYNCANDROID_ERROR_LOG = 1303,
        SYNCANDROID_SCREEN_EXTENDER = 1304,
        SYNCANDROID_REMOTEACCESS_RDP = 1305,

        /// <summary>
        /// Each mobile platform block reserves 20 codes: 1300, 1320, then 1340 and 1370 in the next
        /// block.
        /// </summary>
        SYNCIOS_START_PAGE = 1320,

        SYNCIOS_FILE_TRANSMISSION = 1321,
        SYNCIOS_FILE_EXPLORE = 1322,
        SYNCIOS_ERROR_LOG = 1323,
        SYNCIOS_SCREEN_EXTENDER = 1324,
        SYNCIOS_REMOTEACCESS_RDP = 1325,

        // BriveriaRemoteLink3
        SYNCWIN_ANDROID_START_PAGE = 1340,

        SYNCWIN_ANDROID_CALL = 1341,
        SYNCWIN_ANDROID_NOTIFICATION = 1342,
        SYNCWIN_ANDROID_MIRROR = 1343,
        SYNCWIN_ANDROID_EXTEND = 1344,
        SYNCWIN_ANDROID_TRANSMISSION = 1345,
        SYNCWIN_ANDROID_QRTRANSMISSION = 1346,
        SYNCWIN_ANDROID_FILEEXPLORE = 1347,
        SYNCWIN_ANDROID_SETTINGPAGE = 1348,
        SYNCWIN_ANDROID_PAIRPAGE = 1349,
        SYNCWIN_ANDROID_SHARE = 1350,

        /// <summary>
        /// Member order here differs from numeric order in places; MIRROR and EXTEND take 1378 and
        /// 1379 after SHARE at 1377.
        /// </summary>
        SYNCWIN_IOS_START_PAGE = 1370,

        SYNCWIN_IOS_CALL = 1371,
        SYNCWIN_IOS_NOTIFICATION = 1372,
        SYNCWIN_IOS_TRANSMISSION = 1373,
        SYNCWIN_IOS_QRTRANSMISSION = 1374,
        SYNCWIN_IOS_FILEEXPLORE = 1375,
        SYNCWIN_IOS_SETTINGPAGE = 1376,
        SYNCWIN_IOS_SHARE = 1377,
        SYNCWIN_IOS_MIRROR = 1378,
        SYNCWIN_IOS_EXTEND = 1379,

        // Link to TaldeNo Installer Wizard
        LinktoTaldeNo_INSTALLER = 1400,
        LinktoTaldeNo_ERROR_LOG = 1401,

        // BRIVERIA Anywhere
        SYNCSERVICE_ANYWHERE = 1500,

        /// <summary>
        /// ScreenXpert
        /// </summary>
        // ScreenPad
        SCREENXPERT_SCREENPAD_NAVIGATION_HANDLE = 10000,

        /// <summary>
        /// 10000 to 10003 are the first series; the V2 series interleaves at 10004 to 10009 before
        /// the first series resumes at 10010.
        /// </summary>
        SCREENXPERT_SCREENPAD_BRIGHTNESS_MODULE = 10001,
        SCREENXPERT_SCREENPAD_NAVIGATION_SETTINGS = 10002,
        SCREENXPERT_SCREENPAD_WALLPAPER_MODULE = 10003,

        // ScreenPad vNext
        V2_Navigation_Handle = 10004,

        V2_ControlCenter_Module = 10005,
        V2_ScreenLock_Module = 10006,
        V2_Brightness_Module = 10007,
        V2_ControlCenter_Settings = 10008,
        V2_Wallpaper_Module = 10009,

        SCREENXPERT_SCREENPAD_LAUNCHER_PIN_UNPIN_MODULE = 10010,
        SCREENXPERT_SCREENPAD_TASKVIEW_MODULE = 10011,
        SCREENXPERT_SCREENPAD_WINDOWMOVER_MODULE = 10012,
        SCREENXPERT_SCREENPAD_MODESWITCH_MODULE = 10013,
        SCREENXPERT_SCREENPAD_TASKGROUP_MODULE = 10014,

        /// <summary>
        /// V2 counterparts of 10010 to 10014 follow directly at 10015 to 10019.
        /// </summary>
        V2_Launcher_Pin_Module = 10015,
        V2_TaskView_Module = 10016,
        V2_WindowMoverCast_Module = 10017,
        V2_ModeSwitch_Module = 10018,
        V2_TaskGroup_Module = 10019,

        // Service
        SCREENXPERT_SCREENPAD_SERVICE_RESUME_REBOOT = 10050,

        SCREENXPERT_SCREENPAD_SERVICE_F6 = 10051,
        SCREENXPERT_SCREENPAD_SERVICE_MONITOR = 10052,

        /// <summary>
        /// V2 service codes continue from 10052 at 10053 to 10055.
        /// </summary>
        V2_Service_Initial = 10053,
        V2_Service_F6 = 10054,
        V2_Service_Hook = 10055,

        // ScreenXpert
        SCREENXPERT_Handle = 10100,

        SCREENXPERT_Brightness_Module = 10101,
        SCREENXPERT_TaskView_Module = 10102,
        SCREENXPERT_TaskSwap_Module = 10103,
        SCREENXPERT_TaskGroup_Module = 10104,
        SCREENXPERT_Settings = 10105,
        SCREENXPERT_Wallpaper_Module = 10106,
        SCREENXPERT_ViewMax_Module = 10107,
        SCREENXPERT_Launcher_PIN_UNPIN_Module = 10108,
        SCREENXPERT_WindowMover_Module = 10109,
        SCREENXPERT_Organizer_Module = 10110,

        /// <summary>
        /// 10111 follows 10110 as the last module code before the service series at 10150.
        /// </summary>
        SCREENXPERT_KeyboardLock_Module = 10111,


        // Service
        SCREENXPERT_LibraService_RESUME_REBOOT = 10150,

        SCREENXPERT_PanelPower_Module = 10151,
        SCREENXPERT_LibraService_Monitor = 10152,

        // QuickKeys
        SCREENXPERT_QUICKKEYS_LAUNCHAPP = 11000,

        SCREENXPERT_QUICKKEYS_GROUP_USE = 11001,
        SCREENXPERT_QUICKKEYS_GROUP_KEY_EDIT = 11002,
        SCREENXPERT_QUICKKEYS_GROUP_ADD_KEY_EDIT = 11003,
        SCREENXPERT_QUICKKEYS_GROUP_MODIFY_KEY_EDIT = 11004,
        SCREENXPERT_QUICKKEYS_LINK_AND_UNLINK_APP = 11005,
        SCREENXPERT_QUICKKEYS_GROUP_LIST = 11006,
        SCREENXPERT_QUICKKEYS_ERROR_LOG = 11007,

        /// <summary>
        /// The LIBRA series repeats the eight base pages, 11000 to 11007, at 11008 to 11015.
        /// </summary>
        SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE = 11008,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE = 11009,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT = 11010,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT = 11011,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT = 11012,
        SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP = 11013,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST = 11014,
        SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG = 11015,

        /// <summary>
        /// These two take 11016 and 11017, between the LIBRA series and 11030, while their
        /// counterparts without the 2 suffix sit at 11038 and 11039.
        /// </summary>
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_APP_PAGE2 = 11016,
        SCREENXPERT_QUICKKEYS_V2_GROUP_USE_PAGE2 = 11017,

        /// <summary>
        /// A second LIBRA series at 11030 to 11037 mirrors 11008 to 11015 one for one.
        /// </summary>
        SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE2 = 11030,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE2 = 11031,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT2 = 11032,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT2 = 11033,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT2 = 11034,
        SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP2 = 11035,
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST2 = 11036,
        SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG2 = 11037,

        // V2 PAGE
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_APP_PAGE = 11038,
        SCREENXPERT_QUICKKEYS_V2_GROUP_USE_PAGE = 11039,
        SCREENXPERT_QUICKKEYS_V2_GROUP_KEY_EDIT_PAGE = 11040,
        SCREENXPERT_QUICKKEYS_V2_GROUP_ADD_KEY_EDIT_PAGE = 11041,
        SCREENXPERT_QUICKKEYS_V2_GROUP_MODIFY_KEY_EDIT_PAGE = 11042,
        SCREENXPERT_QUICKKEYS_V2_LINK_AND_UNLINK_APP_PAGE = 11043,
        SCREENXPERT_QUICKKEYS_V2_GROUP_LIST_PAGE = 11044,
        SCREENXPERT_QUICKKEYS_V2_QUICKKEYS_ERROR_Log = 11045,

        /// <summary>
        /// The V2 LIBRA series, 11046 to 11053, follows the V2 base series, 11038 to 11045, in the
        /// same order.
        /// </summary>
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_LIBRA_QK_PAGE = 11046,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_USE_PAGE = 11047,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_KEY_EDIT_PAGE = 11048,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_ADD_KEY_EDIT_PAGE = 11049,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_MODIFY_KEY_EDIT_PAGE = 11050,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_LINK_AND_UNLINK_APP_PAGE = 11051,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_LIST_PAGE = 11052,
        SCREENXPERT_QUICKKEYS_V2_LIBRA_QUICKKEY_ERROR_Log = 11053,

        // Office
        SCREENXPERT_OFFICE_PPT_MAIN = 11100,

        SCREENXPERT_OFFICE_PPT_NAVIGATION = 11101,
        SCREENXPERT_OFFICE_PPT_FUNC_NORMAL = 11102,
        SCREENXPERT_OFFICE_PPT_FUNC_PICTURE = 11103,
        SCREENXPERT_OFFICE_PPT_EXCEPTION = 11104,

        /// <summary>
        /// Each office group places its V2 series right after the base series: 11100 to 11104 then
        /// 11105 to 11109.
        /// </summary>
        SCREENXPERT_OFFICE_PPT_V2_MAIN = 11105,
        SCREENXPERT_OFFICE_PPT_V2_NAVIGATION = 11106,
        SCREENXPERT_OFFICE_PPT_V2_FUNC_NORMAL = 11107,
        SCREENXPERT_OFFICE_PPT_V2_FUNC_PICTURE = 11108,
        SCREENXPERT_OFFICE_PPT_V2_EXCEPTION = 11109,

        SCREENXPERT_OFFICE_WORD_MAIN = 11200,

        SCREENXPERT_OFFICE_WORD_NAVIGATION = 11201,
        SCREENXPERT_OFFICE_WORD_FUNC_HOME = 11202,
        SCREENXPERT_OFFICE_WORD_FUNC_INSERT = 11203,
        SCREENXPERT_OFFICE_WORD_FUNC_VIEW = 11204,
        SCREENXPERT_OFFICE_WORD_FUNC_PICTURE = 11205,
        SCREENXPERT_OFFICE_WORD_EXCEPTION = 11206,

        SCREENXPERT_OFFICE_WORD_V2_MAIN = 11207,
        SCREENXPERT_OFFICE_WORD_V2_NAVIGATION = 11208,
        SCREENXPERT_OFFICE_WORD_V2_FUNC_HOME = 11209,
        SCREENXPERT_OFFICE_WORD_V2_FUNC_INSERT = 11210,
        SCREENXPERT_OFFICE_WORD_V2_FUNC_VIEW = 11211,
        SCREENXPERT_OFFICE_WORD_V2_FUNC_PICTURE = 11212,
        SCREENXPERT_OFFICE_WORD_V2_EXCEPTION = 11213,

        SCREENXPERT_OFFICE_EXCEL_MAIN = 11300,

        SCREENXPERT_OFFICE_EXCEL_NAVIGATION = 11301,
        SCREENXPERT_OFFICE_EXCEL_FUNC_HOME = 11302,
        SCREENXPERT_OFFICE_EXCEL_FUNC_FORMULA = 11303,
        SCREENXPERT_OFFICE_EXCEL_FUNC_FREEZE = 11304,
        SCREENXPERT_OFFICE_EXCEL_EXCEPTION = 11305,

        SCREENXPERT_OFFICE_EXCEL_V2_MAIN = 11306,
        SCREENXPERT_OFFICE_EXCEL_V2_NAVIGATION = 11307,
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_HOME = 11308,
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_FORMULA = 11309,
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_FREEZE = 11310,
        SCREENXPERT_OFFICE_EXCEL_V2_EXCEPTION = 11311,

        // Handwritting
        SCREENXPERT_HANDWRITING_LANG_SET_START = 11400,

        SCREENXPERT_HANDWRITING_MAIN = 11401,
        SCREENXPERT_HANDWRITING_LANG_SET = 11402,
        SCREENXPERT_HANDWRITING_ERROR_LOG = 11403,
        /// <summary>
        /// The LIBRA handwriting series starts at 11431, leaving 11404 to 11430 unused, and adds a
        /// move-window page the base series lacks.
        /// </summary>
        SCREENXPERT_HANDWRITING_LIBRA_LANG_SET_START = 11431,

        SCREENXPERT_HANDWRITING_LIBRA_MAIN = 11432,
        SCREENXPERT_HANDWRITING_LIBRA_LANG_SET = 11433,
        SCREENXPERT_HANDWRITING_LIBRA_ERROR_LOG = 11434,
        SCREENXPERT_HANDWRITING_LIBRA_MOVE_WINDOW = 11435,

        SCREENXPERT_V2_HANDWRITING_LANG_SET_START = 11436,
        SCREENXPERT_V2_HANDWRITING_MAIN = 11437,
        SCREENXPERT_V2_HANDWRITING_LANG_SET = 11438,
        SCREENXPERT_V2_HANDWRITING_ERROR_LOG = 11439,
        SCREENXPERT_V2_HANDWRITING_LIBRA_LANG_SET_START = 11440,
        SCREENXPERT_V2_HANDWRITING_LIBRA_MAIN = 11441,
        SCREENXPERT_V2_HANDWRITING_LIBRA_LANG_SET = 11442,
        SCREENXPERT_V2_HANDWRITING_LIBRA_ERROR_LOG = 11443,
        SCREENXPERT_V2_HANDWRITING_LIBRA_MOVE_WINDOW = 11444,

        // NumKey
        SCREENXPERT_SX_NUMKEY = 11500,
        /// <summary>
        /// Number key pages take 11500, 11530, 11540 and 11541, matching subject 1150 times 10.
        /// </summary>
        SCREENXPERT_L_SX_NUMKEY = 11530,
        SCREENXPERT_V2_SX_NUMKEY = 11540,
        SCREENXPERT_V2_L_SX_NUMKEY = 11541,

        // BRIVERIABridge
        SCREENXPERT_ASUSBRIDGE_BRIDGE_SERVICE = 11600,

        // BRIVERIAFeatureService
        SCREENXPERT_BRIVERIA_FEATURESERVICE_ERROR_LOG = 11700,

        SCREENXPERT_BRIVERIA_FEATURESERVICE_RPC = 11701,

        SCREENXPERT_BRIVERIA_FEATURESERVICE_LIBRA_RPC = 11702,

        // BRIVERIAInitical
        SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 11800,

        // ScreenXpert upgrade

        ScreenXpert_Upgrade_Console = 50001,
        /// <summary>
        /// Upgrade pages start at 50001, not at 50000, so subject 5000 times 10 is not itself a
        /// page code.
        /// </summary>
        ScreenXpert_Upgrade_Upgrade_Program_Status = 50002,
        ScreenXpert_Upgrade_UWP_Check = 50003,
        ScreenXpert_Upgrade_Finish = 50004,
        ScreenXpert_Upgrade_Remove_Upgrade_Tool = 50005,
        ScreenXpert_Upgrade_Error = 50006,

        /// <summary>
        /// The 50100 series starts at 50101.
        /// </summary>
        ScreenXpert_Page_Status = 50101,
        ScreenXpert_Page_Program_Status = 50102,
        ScreenXpert_Page_UWP_Check = 50103,

        ScreenXpert_MSI = 50104,

        /// <summary>
        /// ProArt
        /// </summary>
        // Main
        PROART_MAIN = 60000,

        // System Tray
        PROART_TASKBAR_LAPTOP_SWITCH_MODE = 60002,

        /// <summary>
        /// 60002 to 60004 sit directly after the main page, 60000; 60001 is not used.
        /// </summary>
        PROART_TASKBAR_LAUNCH_TASKGROUP = 60003,

        // Desktop Shortcut
        PROART_DESKTOP_SHORTCUT_LAUNCH_TASKGROUP = 60004,

        // Laptop
        PROART_LAPTOP_DASHBOARD_MAIN = 61000,

        PROART_LAPTOP_DASHBOARD_PERFORMANCE = 61001,
        PROART_LAPTOP_DASHBOARD_LAUNCH_TASKGROUP = 61002,

        PROART_LAPTOP_COLOR_CALIBRATION_MAIN = 61100,
        PROART_LAPTOP_COLOR_CALIBRATION_PROCESS = 61101,
        PROART_LAPTOP_COLOR_CALIBRATION_REPORT = 61102,

        PROART_LAPTOP_WORKSMART_MAIN = 61200,
        PROART_LAPTOP_TASKGROUP_MAIN = 61201,
        PROART_LAPTOP_TASKGROUP_EDIT = 61202,

        // Display
        PROART_DISPLAY_DASHBOARD = 62000,

        PROART_DISPLAY_COLOR_CALIBRATION_MAIN = 62100,
        /// <summary>
        /// History and settings take 62103 and 62104 inside the 62100 group, while the calibration
        /// process and report move to 62200 and 62201.
        /// </summary>
        PROART_DISPLAY_HISTORY = 62103,
        PROART_DISPLAY_SETTING = 62104,
        PROART_DISPLAY_COLOR_CALIBRATION_PROCESS = 62200,
        PROART_DISPLAY_COLOR_CALIBRATION_REPORT = 62201,

        // ProArt MB
        PROART_MB_DASHBOARD_MAIN = 63100,

        PROART_MB_DASHBOARD_LAUNCH_TASKGROUP = 63101,

        PROART_MB_WORKSMART_MAIN = 63200,
        PROART_MB_TASKGROUP_MAIN = 63201,
        PROART_MB_TASKGROUP_EDIT = 63202,

        /// <summary>
        /// WinRE
        /// </summary>
        // Homepage
        WinRE_HomePage = 100000,

        // Navigation
        WinRE_Navigation = 100100,
        /// <summary>
        /// Navigation sub-pages add 1 to 4 to the navigation base, 100100.
        /// </summary>
        WinRE_Navigation_PP = 100101,
        WinRE_Navigation_Updates = 100102,
        WinRE_Navigation_Language = 100103,
        WinRE_Navigation_History = 100104,

        // Module
        WinRE_HDD = 101000,
        WinRE_SSD = 102000,
        WinRE_Power = 103000,
        WinRE_Fan = 104000,
        WinRE_Wifi = 105000,
        /// <summary>
        /// Touchpad pages take base 106000 plus 0 to 3.
        /// </summary>
        WinRE_Touchpad_Basic = 106000,
        WinRE_Touchpad_Line = 106001,
        WinRE_Touchpad_Ghost = 106002,
        WinRE_Touchpad_Touchpad = 106003,
        /// <summary>
        /// The display-test pages lack the WinRE_ prefix. They fill 107000 to 107006, and
        /// WinRE_Display itself takes 107007, not the group base.
        /// </summary>
        Display_Font = 107000,
        Display_Greyscale = 107001,
        Display_White = 107002,
        Display_Black = 107003,
        Display_Red = 107004,
        Display_Green = 107005,
        Display_Blue = 107006,
        WinRE_Display = 107007,
        WinRE_USB = 108000,
        WinRE_RAM = 109000,
        /// <summary>
        /// 110000 is the largest value and fits easily in int, the enum's default underlying type.
        /// </summary>
        WinRE_Keyboard = 110000
    }

    /// <summary>
    /// Has no member for 0, so a default-initialized value of this type has no name.
    /// </summary>
    public enum DEFAULT_APPID
    {
        TaldeNo = 3,
        General = 5
    }
}
