using System;
using System.Linq;
using System.Windows;

namespace BI.Event.Defines
{
    /// <summary>
    /// Usage-analytics behaviour kinds. Unknown is 0 and is also what default(BI_BEHAVIOR) gives,
    /// so an unset field reads as Unknown rather than as a real behaviour.
    /// </summary>
    public enum BI_BEHAVIOR
    {
        /// <summary>
        /// Implicitly 0. The explicit numbering from View = 1 continues it with no gap, and every
        /// later value is written out, so reordering members leaves their numbers unchanged.
        /// </summary>
        Unknown,

        /// <summary>
        /// Behavior to show Some IASET
        /// </summary>
        View = 1,
        /// <summary>
        /// Behavior of user's cursor is over something in a few seconds.
        /// </summary>
        Hover = 2,
        /// <summary>
        /// Behavior user do a physical or virual click.
        /// </summary>
        Click = 3,
        /// <summary>
        /// Behavior download something from server.
        /// </summary>
        Download = 4,
        /// <summary>
        /// Behavior launch your own program
        /// </summary>
        Launch = 5,
        /// <summary>
        /// Behavior do login
        /// </summary>
        Login = 6,
        /// <summary>
        /// Behavior do logout
        /// </summary>
        Logout = 7,
        /// <summary>
        /// Behavior show first launch your program after install your program.
        /// </summary>
        FirstLaunch = 8,
        /// <summary>
        /// Behavior relaunch your program.
        /// </summary>
        Relaunch = 9,
        /// <summary>
        /// Behavior when computer into standby mode.
        /// </summary>
        Suspending = 10,
        /// <summary>
        /// Behavior when user had install your program successfully.
        /// </summary>
        InstallSuccess = 11,
        /// <summary>
        /// Behavior when user had launch your program more than 2 minutes.
        /// </summary>
        Timing = 12,
        /// <summary>
        /// Behavior when user exit your program.
        /// </summary>
        Exit = 13,
        /// <summary>
        /// Behavior when user uninstall your program.(Only UAP)
        /// </summary>
        UninstallUAP = 14,
        /// <summary>
        /// Behavior of EnterPage
        /// </summary>
        EnterPage = 15,
        /// <summary>
        /// Behavior of ExitPage
        /// </summary>
        ExitPage = 16,
        /// <summary>
        /// Behavior of EnterFunction
        /// </summary>
        EnterFunc = 17,
        /// <summary>
        /// Behavior of ExitFunction
        /// </summary>
        ExitFunc = 18,
        /// <summary>
        /// Behavior of ErrorLog
        /// </summary>
        ErrorLog = 19,
        /// <summary>
        /// Sits between ErrorLog (19) and Uninstall (21). The explicit value keeps that slot fixed
        /// even though the member has no summary.
        /// </summary>
        InfoLog = 20,
        /// <summary>
        /// Behavior of UninstallWin32
        /// </summary>
        Uninstall = 21,
        /// <summary>
        /// Behavior of ActiveBehavior
        /// </summary>
        Active = 22,
        /// <summary>
        /// Behavior of Set
        /// </summary>
        Set = 23,
        /// <summary>
        /// Behavior of Debug Log
        /// </summary>
        Debug_Log = 24
    };

    /// <summary>
    /// Page identifiers for analytics. Each product area starts its own numbered block, and members
    /// without an explicit value take the previous value plus one. Adding or moving a member inside
    /// such a run therefore shifts every member after it. Names may repeat those in BI_SUBJECTS
    /// with other numbers, because the two enums are separate types.
    /// </summary>
    public enum BI_PAGES
    {
        /// <summary>
        /// Implicitly 0, the default for an unset BI_PAGES value.
        /// </summary>
        UNKNOWN,

        //***** oobe api *****//
        OOBE_API,

        //***** v3 lojack *****//
        STORE_HOMEPAGE,     // Store home page
        /// <summary>
        /// The unnumbered run from OOBE_API counts up from 1, so CAROUSEL is 3 and HISTORY is 10.
        /// </summary>
        CAROUSEL,           // Carousel area
        EXCLUSIVES,         // Exclusive Release Area
        APP_COLLECTIONS,    // App Collection Area: Recommended by BRIVERIA, Picks from Editors, What's New, More To Explore
        APP_SUBPAGE,        // Sub-page of App Collection Area(App > See all)
        SETTING_PAGE,       // Setting page
        SEARCH_PAGE,        // Search page, webview page
        ACCOUNT,            // Account page
        HISTORY,            // History page

        /// <summary>
        /// The explicit 11 equals the value the implicit run would give next after HISTORY (10).
        /// Inserting a member above it would make that member collide with MAPUUID.
        /// </summary>
        MAPUUID = 11,            // MapUUID


        //***** taldeno appstore *****//
        TALDENO_APPSTORE_HOME = 150, // Store home page
        /// <summary>
        /// Continues from TALDENO_APPSTORE_HOME = 150, so the app store block spans 150 to 155.
        /// </summary>
        TALDENO_APPSTORE_CAROUSEL_AREA,  // Carousel area
        TALDENO_APPSTORE_EXCLUSIVES_AREA,    // Exclusive Release Area
        TALDENO_APPSTORE_APP_DETAIL, // App detail page in web view
        TALDENO_APPSTORE_SEARCH,     // Search page
        TALDENO_APPSTORE_APP_HISTORY,    //APP history page

        //***** taldeno customer support *****//
        TaldeNo_CUSTOMER_SUPPORT_MAIN = 201, // TaldeNo customer support main page
        /// <summary>
        /// Continues from 201, so CONTACTASUS is 202 and REPAIR_SERVICE is 203.
        /// </summary>
        TALDENO_CUSTOMER_CONTACTASUS,    // TaldeNo customer support contact briveria page
        TALDENO_CUSTOMER_REPAIR_SERVICE, // TaldeNo customer support repair service page

        //***** taldeno software manager service *****//
		TALDENO_SWMGER_SERVICE_WU = 300, // WU page
        /// <summary>
        /// Continues from 300, so GB is 301, ALU is 302 and SELFUPDATE is 303.
        /// </summary>
        TALDENO_SWMGER_SERVICE_GB,        // New History page
        TALDENO_SWMGER_SERVICE_ALU,       // ALU page
        TALDENO_SWMGER_SERVICE_SELFUPDATE,       // Self-Update


        //***** taldeno alu package update *****//
        TALDENO_ALU_PACKAGE_UPDATE = 401,    // Software update main page
        /// <summary>
        /// Continues from 401, covering 402 and 403.
        /// </summary>
        TALDENO_ALU_PACKAGE_AVAILABLE_AREA,  // Available software area
        TALDENO_ALU_PACKAGE_HISTORY_AREA,    // Update history area

        //***** taldeno alu driver update *****//
        TALDENO_ALU_DRIVER_UPDATE = 451, // Driver update main page
        /// <summary>
        /// Continues from 451, covering 452 and 453.
        /// </summary>
        TALDENO_ALU_DRIVER_AVAILABLE_AREA,   // Available driver area
        TALDENO_ALU_DRIVER_HISTORY_AREA, // Driver history area

        //***** taldeno alu no update and log *****//
        TALDENO_ALU_NO_UPDATE_AND_LOG = 481, // No update and log page


        //***** taldeno src *****//
        TALDENO_MAIN = 501,          // TaldeNo main page


        //***** taldeno sys diagnosis *****//
        TALDENO_SYS_DIAGNOSIS_MAIN = 601,    // System diagnosis main page
        /// <summary>
        /// Continues from 601, so REPORT is 602, FINSH is 603 and ERROR_CODE is 604.
        /// </summary>
        TALDENO_SYS_DIAGNOSIS_REPORT,        // Diagnosis report page
        TALDENO_SYS_DIAGNOSIS_FINSH,         // Diagnosis finish page
        TALDENO_SYS_DIAGNOSIS_ERROR_CODE,    // Error code page


        //***** taldeno optimization *****//
        TALDENO_HARDWARE_MAIN = 700,     // Hardware optimization main page
        /// <summary>
        /// Continues from 700, giving 701.
        /// </summary>
        TALDENO_OPTIMIZATION_HW_SETTINGS,    // Hardware optimization settings dialog



        //***** taldeno setting *****//
        TALDENO_SETTINGS = 800,  // Settings main page 
        /// <summary>
        /// Continues from 800, so GENERAL is 801 and ABOUT is 802.
        /// </summary>
        TALDENO_SETTING_GENERAL, // Settings > General
        TALDENO_SETTING_ABOUT,   // Settings > About


        //***** taldeno message center *****//
        TALDENO_MESSAGE_NEWS = 901,  // Message center > News


        //***** my member center *****//
        TALDENO_MEMBER_CENTER_ACCOUNT = 1001,    // My member center > My account
        /// <summary>
        /// Continues from 1001, giving 1002.
        /// </summary>
        TALDENO_MEMBER_CENTER_PRODUCT,   // My member center > My product

        //***** taldeno tutorial ** ***//
        TALDENO_TOTURIAL_MAIN = 1101,    // Tutorial

        //***** taldeno hello ***** //
        RALRALOR = 1200,           // User profile page
        /// <summary>
        /// Continues from 1200, so COMPLETE is 1201 and INCOMPLETE is 1202.
        /// </summary>
        RALRALOR_COMPLETE,        // User profile completed page
        RALRALOR_INCOMPLETE,      // User profile incompleted page

        //***** taldeno sync *****//
        SYNCANDROID_START_PAGE = 1300,              // Android start page
        /// <summary>
        /// Continues from 1300 and ends at SCREEN REMOTEACCESS_RDP = 1305. That leaves 1306 to 1319
        /// free before the iOS block.
        /// </summary>
        SYNCANDROID_FILE_TRANSMISSION,              // Android file transmission
        SYNCANDROID_FILE_EXPLORE,                   // Android file explore
        SYNCANDROID_ERROR_LOG,                      // Android error logs
        SYNCANDROID_SCREEN_EXTENDER,                // Android screen extender
        SYNCANDROID_REMOTEACCESS_RDP,               // Android remote access rdp

        /// <summary>
        /// The iOS block mirrors the Android one at an offset of 20, so SYNCIOS_FILE_EXPLORE is
        /// 1322, matching Android 1302.
        /// </summary>
        SYNCIOS_START_PAGE = 1320,                  // iOS start page
        SYNCIOS_FILE_TRANSMISSION,                  // iOS file transmission
        SYNCIOS_FILE_EXPLORE,                       // iOS file explore
        SYNCIOS_ERROR_LOG,                          // iOS error logs
        SYNCIOS_SCREEN_EXTENDER,                    // iOS screen extender
        SYNCIOS_REMOTEACCESS_RDP,                   // iOS remote access rdp

        /// <summary>
        /// The eleven Android members run from 1340 to 1350, so SYNCWIN_ANDROID_SHARE is 1350. Up
        /// to 19 more fit before 1370.
        /// </summary>
        SYNCWIN_ANDROID_START_PAGE = 1340,          // Android start page 
        /// <summary>
        /// The order here differs from the iOS block below: Android puts MIRROR at 1343, while iOS
        /// puts MIRROR at 1378. The same feature has a different offset on each platform.
        /// </summary>
        SYNCWIN_ANDROID_CALL,                       // Android call page
        SYNCWIN_ANDROID_NOTIFICATION,               // Android notification page
        SYNCWIN_ANDROID_MIRROR,                     // Android mirror page
        SYNCWIN_ANDROID_EXTEND,                     // Android extend page
        SYNCWIN_ANDROID_TRANSMISSION,               // Android file transmission page
        SYNCWIN_ANDROID_QRTRANSMISSION,             // Android qrcode file transmission page
        SYNCWIN_ANDROID_FILEEXPLORE,                // Android file explore 
        SYNCWIN_ANDROID_SETTINGPAGE,                // Android setting page
        SYNCWIN_ANDROID_PAIRPAGE,                   // Android pair page
        SYNCWIN_ANDROID_SHARE,                      // Android share

        /// <summary>
        /// The iOS members run from 1370 to 1379, with EXTEND last at 1379.
        /// </summary>
        SYNCWIN_IOS_START_PAGE = 1370,              // iOS start page 
        SYNCWIN_IOS_CALL,                           // iOS call page
        SYNCWIN_IOS_NOTIFICATION,                   // iOS notification page
        SYNCWIN_IOS_TRANSMISSION,                   // iOS file transmission page
        SYNCWIN_IOS_QRTRANSMISSION,                 // iOS qrcode file transmission page
        SYNCWIN_IOS_FILEEXPLORE,                    // iOS file explore 
        SYNCWIN_IOS_SETTINGPAGE,                    // iOS setting page
        SYNCWIN_IOS_SHARE,                          // iOS share
        SYNCWIN_IOS_MIRROR,                         // iOS mirror page
        SYNCWIN_IOS_EXTEND,                         // iOS extend page

        //***** taldeno LinkToTaldeNo_Installer *****//
        LinktoTaldeNo_INSTALLER = 1400,         // Installer
        /// <summary>
        /// Continues from 1400, giving 1401.
        /// </summary>
        LinktoTaldeNo_ERROR_LOG,                // Error Log

        //***** TaldeNo AnyWhere *****//
        SYNCSERVICE_ANYWHERE = 1500,                 //SyncService Anywhere

        //***** SCREENXPERT_SCREENPAD *****//
        SCREENXPERT_SCREENPAD_NAVIGATION_HANDLE = 10000,            // Screenpad navigation handle
        /// <summary>
        /// From here the values are explicit: 10001 to 10003.
        /// </summary>
        SCREENXPERT_SCREENPAD_BRIGHTNESS_MODULE = 10001,            // Screenpad brightness module
        SCREENXPERT_SCREENPAD_NAVIGATION_SETTINGS = 10002,            // Screenpad navigation settings
        SCREENXPERT_SCREENPAD_WALLPAPER_MODULE = 10003,            // Screenpad wallpaper module

        /// <summary>
        /// The implicit V2 run continues after 10003, so V2_Navigation_Handle is 10004 and
        /// V2_Wallpaper_Module is 10009. That fills every slot up to the explicit 10010 below. One
        /// more member here would take 10010 and duplicate
        /// SCREENXPERT_SCREENPAD_LAUNCHER_PIN_UNPIN_MODULE.
        /// </summary>
        V2_Navigation_Handle,           // V2_Navigation_Handle
        V2_ControlCenter_Module,        // V2_ControlCenter_Module
        V2_ScreenLock_Module,           // V2_ScreenLock_Module
        V2_Brightness_Module,           // V2_Brightness_Module
        V2_ControlCenter_Settings,      // V2_ControlCenter_Settings
        V2_Wallpaper_Module,            // V2_Wallpaper_Module

        //***** SCREENXPERT_SCREENPAD *****//
        SCREENXPERT_SCREENPAD_LAUNCHER_PIN_UNPIN_MODULE = 10010,// Screenpad launch pin/unpin module
        SCREENXPERT_SCREENPAD_TASKVIEW_MODULE = 10011,// Screenpad Taskview module
        SCREENXPERT_SCREENPAD_WINDOWMOVER_MODULE = 10012,// Screenpad Windowmover Cast module
        SCREENXPERT_SCREENPAD_MODESWITCH_MODULE = 10013,// Screenpad Mode switch module
        SCREENXPERT_SCREENPAD_TASKGROUP_MODULE = 10014,// Screenpad Taskgroup module

        //***** SCREENXPERT_SCREENPAD *****//
        V2_Launcher_Pin_Module = 10015,// Screenpad launch pin/unpin module
        V2_TaskView_Module = 10016,// Screenpad Taskview module
        V2_WindowMoverCast_Module = 10017,// Screenpad Windowmover Cast module
        V2_ModeSwitch_Module = 10018,// Screenpad Mode switch module
        V2_TaskGroup_Module = 10019,// Screenpad Taskgroup module

        //***** SCREENXPERT_SCREENPAD *****//
        SCREENXPERT_SCREENPAD_SERVICE_RESUME_REBOOT = 10050,// Screenpad service resume reboot
        SCREENXPERT_SCREENPAD_SERVICE_F6 = 10051,// Screenpad service F6
        SCREENXPERT_SCREENPAD_SERVICE_MONITOR = 10052,// Screenpad service Monitor
        /// <summary>
        /// Implicit after SERVICE_MONITOR (10052), so V2_Service_Initial is 10053, V2_Service_F6 is
        /// 10054 and V2_Service_Hook is 10055.
        /// </summary>
        V2_Service_Initial,
        V2_Service_F6,
        V2_Service_Hook,

        //***** SCREENXPERT_LIBRA *****//
        SCREENXPERT_Handle = 10100,// Libra Handle
        SCREENXPERT_Brightness_Module,// Libra Brightness module
        SCREENXPERT_TaskView_Module,// Libra TaskView module
        SCREENXPERT_TaskSwap_Module,// Libra TaskSwap module
        SCREENXPERT_TaskGroup_Module,// Libra TaskGroup module
        SCREENXPERT_Settings,// Libra Settings
        SCREENXPERT_Wallpaper_Module,// Libra Wallpaper module
        SCREENXPERT_ViewMax_Module,// Libra ViewMax module
        SCREENXPERT_Launcher_PIN_UNPIN_Module,// Libra Launcher PIN UNPIN module
        SCREENXPERT_WindowMover_Module,// Libra WindowMover module
        SCREENXPERT_Organizer_Module,// Libra Organizer module
        SCREENXPERT_KeyboardLock_Module,// Libra KeyboardLock module
        /// <summary>
        /// The explicit 10150 restarts the count. PanelPower is then 10151 and LibraService_Monitor
        /// is 10152.
        /// </summary>
        SCREENXPERT_LibraService_RESUME_REBOOT = 10150,// Libra Service RESUME REBOOT
        SCREENXPERT_PanelPower_Module,// Libra PanelPower module
        SCREENXPERT_LibraService_Monitor,// Libra Service monitor

        // SCREENXPERT_QUICKKEYS
        /*-----------Quick Key-------------*/
        SCREENXPERT_QUICKKEYS_LAUNCHAPP = 11000, // Quick Key Launch App
        SCREENXPERT_QUICKKEYS_GROUP_USE, //Quickkey group use page
        SCREENXPERT_QUICKKEYS_GROUP_KEY_EDIT, //Quickkey group key edit page
        SCREENXPERT_QUICKKEYS_GROUP_ADD_KEY_EDIT, //Quickkey Group add key edit page
        SCREENXPERT_QUICKKEYS_GROUP_MODIFY_KEY_EDIT, //Quick key group modify key edit page
        SCREENXPERT_QUICKKEYS_LINK_AND_UNLINK_APP, //Quick Key launch and unlink app
        SCREENXPERT_QUICKKEYS_GROUP_LIST, // Quick key group list
        SCREENXPERT_QUICKKEYS_ERROR_LOG, // Quickkeys error log
        SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE, // Quickkeys launch V2 group use page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE,//Libra Quick key group use page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT,//Quickkey group key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT,//Libra Quickkey Group add key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT,//Libra Quick key group modify key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP,//Libra Quick Key launch and unlink app
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST,//Libra Quick key group list
        SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG,//Quickkeys error log
        /// <summary>
        /// These two PAGE2 entries come before the explicit 11030, so they are 11016 and 11017.
        /// Their counterparts without the 2 in the V2 block below are 11038 and 11039.
        /// </summary>
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_APP_PAGE2,// Quick Key Launch App V2
        SCREENXPERT_QUICKKEYS_V2_GROUP_USE_PAGE2,// V2 Quick key group use page


        /*-----------Libra Quick Key-------------*/
        SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE2 = 11030, // Quickkeys launch Libra group use page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE2,//Libra Quick key group use page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT2,//Quickkey group key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT2,//Libra Quickkey Group add key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT2,//Libra Quick key group modify key edit page
        SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP2,//Libra Quick Key launch and unlink app
        SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST2,//Libra Quick key group list
        SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG2,//Quickkeys error log


        /*-----------V2 Quick Key-------------*/
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_APP_PAGE,// Quick Key Launch App V2
        SCREENXPERT_QUICKKEYS_V2_GROUP_USE_PAGE,// V2 Quick key group use page
        SCREENXPERT_QUICKKEYS_V2_GROUP_KEY_EDIT_PAGE,// V2 Quick key group key edit page
        SCREENXPERT_QUICKKEYS_V2_GROUP_ADD_KEY_EDIT_PAGE,// V2 Quick key Group add key edit page
        SCREENXPERT_QUICKKEYS_V2_GROUP_MODIFY_KEY_EDIT_PAGE,// V2 Quick key group modify key edit page
        SCREENXPERT_QUICKKEYS_V2_LINK_AND_UNLINK_APP_PAGE,// V2 Quick Key launch and unlink app
        SCREENXPERT_QUICKKEYS_V2_GROUP_LIST_PAGE,// V2 Quick key group list
        SCREENXPERT_QUICKKEYS_V2_QUICKKEYS_ERROR_Log,// V2 Quickkeys error log
        SCREENXPERT_QUICKKEYS_V2_LAUNCH_LIBRA_QK_PAGE,// Quick Key Launch Libra
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_USE_PAGE,// V2 Libra Quick key group use page
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_KEY_EDIT_PAGE,// V2 Libra Quick key group key edit page
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_ADD_KEY_EDIT_PAGE,// V2 Libra Quick key Group add key edit page
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_MODIFY_KEY_EDIT_PAGE,// V2 Libra Quick key group modify key edit page
        SCREENXPERT_QUICKKEYS_V2_LIBRA_LINK_AND_UNLINK_APP_PAGE,// V2 Libra Quick Key launch and unlink app
        SCREENXPERT_QUICKKEYS_V2_LIBRA_GROUP_LIST_PAGE,// V2 Libra Quick key group list
        SCREENXPERT_QUICKKEYS_V2_LIBRA_QUICKKEY_ERROR_Log, // V2 Libra Quickkeys error log

        // SCREENXPERT_PPT
        SCREENXPERT_OFFICE_PPT_MAIN = 11100,// Office_PPT Main
        SCREENXPERT_OFFICE_PPT_NAVIGATION,// Office Navigation  
        SCREENXPERT_OFFICE_PPT_FUNC_NORMAL,// Feature Normal 
        SCREENXPERT_OFFICE_PPT_FUNC_PICTURE,// Feature Picture   
        SCREENXPERT_OFFICE_PPT_EXCEPTION,// Exception ID
        SCREENXPERT_OFFICE_PPT_V2_MAIN,// V2 Office_PPT Main
        SCREENXPERT_OFFICE_PPT_V2_NAVIGATION,// V2 Office Navigation  
        SCREENXPERT_OFFICE_PPT_V2_FUNC_NORMAL,// V2 Feature Normal 
        SCREENXPERT_OFFICE_PPT_V2_FUNC_PICTURE,// V2 Feature Picture   
        SCREENXPERT_OFFICE_PPT_V2_EXCEPTION,// V2 Exception ID

        // SCREENXPERT_WORD
        SCREENXPERT_OFFICE_WORD_MAIN = 11200,// Office_WORD Main
        SCREENXPERT_OFFICE_WORD_NAVIGATION,// Office Navigation  
        SCREENXPERT_OFFICE_WORD_FUNC_HOME,// Feature Home  
        SCREENXPERT_OFFICE_WORD_FUNC_INSERT,// Feature Insert 
        SCREENXPERT_OFFICE_WORD_FUNC_VIEW,// Feature View
        SCREENXPERT_OFFICE_WORD_FUNC_PICTURE,// Feature Picture   
        SCREENXPERT_OFFICE_WORD_EXCEPTION,// Exception ID
        SCREENXPERT_OFFICE_WORD_V2_MAIN,// V2 Office_WORD Main
        SCREENXPERT_OFFICE_WORD_V2_NAVIGATION,// V2 Office Navigation  
        SCREENXPERT_OFFICE_WORD_V2_FUNC_HOME,// V2 Feature Home  
        SCREENXPERT_OFFICE_WORD_V2_FUNC_INSERT,// V2 Feature Insert 
        SCREENXPERT_OFFICE_WORD_V2_FUNC_VIEW,// V2 Feature View
        SCREENXPERT_OFFICE_WORD_V2_FUNC_PICTURE,// V2 Feature Picture   
        SCREENXPERT_OFFICE_WORD_V2_EXCEPTION,// V2 Exception ID

        // SCREENXPERT_EXCEL
        SCREENXPERT_OFFICE_EXCEL_MAIN = 11300,// Office_EXCEL Main
        SCREENXPERT_OFFICE_EXCEL_NAVIGATION,// Office Navigation  
        SCREENXPERT_OFFICE_EXCEL_FUNC_HOME,// Feature Home  
        SCREENXPERT_OFFICE_EXCEL_FUNC_FORMULA,// Feature Formula
        SCREENXPERT_OFFICE_EXCEL_FUNC_FREEZE,// Feature Freeze
        SCREENXPERT_OFFICE_EXCEL_EXCEPTION,// Exception ID
        SCREENXPERT_OFFICE_EXCEL_V2_MAIN,// V2 Office_EXCEL Main
        SCREENXPERT_OFFICE_EXCEL_V2_NAVIGATION,// V2 Office Navigation  
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_HOME,// V2 Feature Home  
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_FORMULA,// V2 Feature Formula
        SCREENXPERT_OFFICE_EXCEL_V2_FUNC_FREEZE,// V2 Feature Freeze
        SCREENXPERT_OFFICE_EXCEL_V2_EXCEPTION,//V2 Exception ID

        // SCREENXPERT_HANDWRITING
        SCREENXPERT_HANDWRITING_LANG_SET_START = 11400,// Handwriting Lang Set Main
        SCREENXPERT_HANDWRITING_MAIN,// Handwriting Main
        SCREENXPERT_HANDWRITING_LANG_SET,// Handwriting Lang Set
        SCREENXPERT_HANDWRITING_ERROR_LOG,// Handwriting error log
        /// <summary>
        /// The explicit 11431 restarts the count. LIBRA_MOVE_WINDOW is then 11435.
        /// </summary>
        SCREENXPERT_HANDWRITING_LIBRA_LANG_SET_START = 11431,// Handwriting Lang Set Main
        SCREENXPERT_HANDWRITING_LIBRA_MAIN,// Handwriting Main
        SCREENXPERT_HANDWRITING_LIBRA_LANG_SET,// Handwriting Lang Set
        SCREENXPERT_HANDWRITING_LIBRA_ERROR_LOG,// Handwriting error log
        SCREENXPERT_HANDWRITING_LIBRA_MOVE_WINDOW,// Handwriting Lang Set move window
        /// <summary>
        /// The V2 entries have no explicit values, so they continue at 11436.
        /// V2_HANDWRITING_LIBRA_MOVE_WINDOW ends the block at 11444.
        /// </summary>
        SCREENXPERT_V2_HANDWRITING_LANG_SET_START,// V2 Handwriting Lang Set Main
        SCREENXPERT_V2_HANDWRITING_MAIN,// V2 Handwriting Main
        SCREENXPERT_V2_HANDWRITING_LANG_SET,// V2 Handwriting Lang Set
        SCREENXPERT_V2_HANDWRITING_ERROR_LOG,// V2 Handwriting error log
        SCREENXPERT_V2_HANDWRITING_LIBRA_LANG_SET_START,// V2 Handwriting Lang Set Main
        SCREENXPERT_V2_HANDWRITING_LIBRA_MAIN,// V2 Handwriting Main
        SCREENXPERT_V2_HANDWRITING_LIBRA_LANG_SET,// V2 Handwriting Lang Set
        SCREENXPERT_V2_HANDWRITING_LIBRA_ERROR_LOG,// V2 Handwriting error log
        SCREENXPERT_V2_HANDWRITING_LIBRA_MOVE_WINDOW,// V2 Handwriting Lang Set move window

        SCREENXPERT_SX_NUMKEY = 11500,//numberpad numkey
        /// <summary>
        /// The number-pad entries are spaced by explicit values: 11500, 11530, 11540. The implicit
        /// V2 Libra entry after them is 11541.
        /// </summary>
        SCREENXPERT_L_SX_NUMKEY = 11530,//numberpad Libra numkey
        SCREENXPERT_V2_SX_NUMKEY = 11540,//numberpad V2 numkey
        SCREENXPERT_V2_L_SX_NUMKEY,//numberpad V2 Libra numkey

        SCREENXPERT_ASUSBRIDGE_BRIDGE_SERVICE = 11600, //BRIVERIABridge Bridge Service
        SCREENXPERT_BRIVERIA_FEATURESERVICE_ERROR_LOG = 11700, //BRIVERIA FeatureService Service Error Log
        /// <summary>
        /// Continues from 11700, so RPC is 11701 and LIBRA_RPC is 11702.
        /// </summary>
        SCREENXPERT_BRIVERIA_FEATURESERVICE_RPC, //BRIVERIA FeatureService Service RPC
        //**** FeatureService Service Libra PRC *****//
        SCREENXPERT_BRIVERIA_FEATURESERVICE_LIBRA_RPC, //BRIVERIA FeatureService Service Libra RPC

        SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 11800, //SX_Initial_Service

        /// <summary>
        /// The upgrade pages run from 50001 to 50006.
        /// </summary>
        ScreenXpert_Upgrade_Console = 50001,   // Upgrade Console
        ScreenXpert_Upgrade_Upgrade_Program_Status,   // Upgrade Program Status
        ScreenXpert_Upgrade_UWP_Check,   // UWP Check Page
        ScreenXpert_Upgrade_Finish,   // Upgrade Finish Page
        ScreenXpert_Upgrade_Remove_Upgrade_Tool,   // SX_Remove Upgrade Tool
        ScreenXpert_Upgrade_Error,    // Upgrade Error


        /// <summary>
        /// The page-status entries run from 50101 to 50104.
        /// </summary>
        ScreenXpert_Page_Status = 50101,   // Page Status
        ScreenXpert_Page_Program_Status,   // Page Program Status
        ScreenXpert_Page_UWP_Check,      // UWP Check Page
        ScreenXpert_MSI,    // MSI Windows InstallerXML


        PROART_MAIN = 60000,       // ProArt main page

        //***** proart taskbar *****//
        PROART_TASKBAR_LAPTOP_SWITCH_MODE = 60002, // Switch mode by ProArt taskbar
        /// <summary>
        /// PROART values skip 60001. The desktop-shortcut entry after 60003 is implicitly 60004.
        /// </summary>
        PROART_TASKBAR_LAUNCH_TASKGROUP = 60003,   // Launch taskgroup by ProArt taskbar
        PROART_DESKTOP_SHORTCUT_LAUNCH_TASKGROUP,   // Launch taskgroup by ProArt desktop shortcut

        //***** proart laptop dashboard *****//
        PROART_LAPTOP_DASHBOARD_MAIN = 61000,         // Laptop dashboard main page
        /// <summary>
        /// Continues from 61000, covering 61001 and 61002.
        /// </summary>
        PROART_LAPTOP_DASHBOARD_PERFORMANCE,          // Laptop dashboard performance
        PROART_LAPTOP_DASHBOARD_LAUNCH_TASKGROUP,     // Launch taskgroup by dashboard

        //***** proart laptop color calibration *****//
        PROART_LAPTOP_COLOR_CALIBRATION_MAIN = 61100, // Laptop color calibration main page
        /// <summary>
        /// Continues from 61100, covering 61101 and 61102.
        /// </summary>
        PROART_LAPTOP_COLOR_CALIBRATION_PROCESS,      // Laptop color calibration process page
        PROART_LAPTOP_COLOR_CALIBRATION_REPORT,       // Laptop color calibration report page

        //***** proart laptop worksmart *****//
        PROART_LAPTOP_WORKSMART_MAIN = 61200,         // Laptop worksmart main page
        /// <summary>
        /// Continues from 61200, covering 61201 and 61202.
        /// </summary>
        PROART_LAPTOP_TASKGROUP_MAIN,                 // Laptop taskgroup main page
        PROART_LAPTOP_TASKGROUP_EDIT,                 // Laptop taskgroup edit page

        //***** proart display dashboard *****//
        PROART_DISPLAY_DASHBOARD = 62000,             // Display dashboard main page

        //***** proart display color calibration *****//
        PROART_DISPLAY_COLOR_CALIBRATION_MAIN = 62100,// Display color calibration main page
        /// <summary>
        /// Explicit values leave gaps here: 62101 and 62102 are unused, and the calibration process
        /// and report pages jump to 62200 and 62201.
        /// </summary>
        PROART_DISPLAY_HISTORY = 62103,               // Display history
        PROART_DISPLAY_SETTING = 62104,               // Display setting
        PROART_DISPLAY_COLOR_CALIBRATION_PROCESS = 62200, // Display color calibration process page
        PROART_DISPLAY_COLOR_CALIBRATION_REPORT = 62201,  // Display color calibration report page

        //***** proart mb dashboard *****//
        PROART_MB_DASHBOARD_MAIN = 63100,             // MB dashboard main page
        /// <summary>
        /// Continues from 63100, giving 63101.
        /// </summary>
        PROART_MB_DASHBOARD_LAUNCH_TASKGROUP,         // Launch taskgroup by dashboard

        //***** proart mb worksmart *****//
        PROART_MB_WORKSMART_MAIN = 63200,             // MB worksmart main page
        /// <summary>
        /// Continues from 63200, covering 63201 and 63202.
        /// </summary>
        PROART_MB_TASKGROUP_MAIN,                     // Laptop taskgroup main page
        PROART_MB_TASKGROUP_EDIT,                     // Laptop taskgroup edit page

        //***** WinRE *****//
        WinRE_HomePage = 100000,        // WinRE home page

        //*****WinRE_Navigation*****//
        WinRE_Navigation = 100100,      // WinRE Navigation
        /// <summary>
        /// Continues from 100100, so PP is 100101 and History is 100104.
        /// </summary>
        WinRE_Navigation_PP,            // WinRE Navigation PP
        WinRE_Navigation_Updates,       // WinRE Navigation Updates
        WinRE_Navigation_Language,      // WinRE Navigation Language
        WinRE_Navigation_History,       // WinRE Navigation History

        //*****WinRE_HDD*****//
        WinRE_HDD = 101000,             // WinRE HDD

        //*****WinRE_SSD*****//
        WinRE_SSD = 102000,             // WinRE SSD

        //*****WinRE_Power*****//
        WinRE_Power = 103000,           // WinRE Power

        //*****WinRE_Fan*****//
        WinRE_Fan = 104000,             // WinRE Fan

        //*****WinRE_Wifi*****//
        WinRE_Wifi = 105000,            // WinRE Wifi

        //*****WinRE_Touch*****//
        WinRE_Touchpad_Basic = 106000,  // WinRE touchpad basic
        /// <summary>
        /// Each touchpad test is numbered explicitly, from 106000 to 106003.
        /// </summary>
        WinRE_Touchpad_Line = 106001,   // WinRE touchpad line
        WinRE_Touchpad_Ghost = 106002,  // WinRE touchpad ghost
        WinRE_Touchpad_Touchpad = 106003, // WinRE touchpad touchpad

        //*****WinRE_Display*****//
        Display_Font = 107000,            // Display Font
        /// <summary>
        /// The display test patterns take 107000 to 107006, and WinRE_Display is placed after them
        /// at 107007.
        /// </summary>
        Display_Greyscale = 107001,       // Display Greyscale
        Display_White = 107002,           // Display White
        Display_Black = 107003,           // Display Black
        Display_Red = 107004,             // Display Red
        Display_Green = 107005,           // Display Green
        Display_Blue = 107006,            // Display Blue
        WinRE_Display = 107007,           // WinRE Display


        //******WinRE_USB******//
        WinRE_USB = 108000,             // WinRE USB

        //******WinRE_RAM******//
        WinRE_RAM = 109000,             // WinRE RAM

        //******WinRE_Keyboard******//
        WinRE_Keyboard = 110000,             // WinRE Keyboard
    }

    /// <summary>
    /// Subjects, meaning the product or module an analytics record belongs to. Blocks are numbered
    /// explicitly, and unnumbered members continue from the previous one. The WinRE subjects at the
    /// end are one tenth of the same-named BI_PAGES value; for example, WinRE_HDD is 10100 here and
    /// 101000 there.
    /// </summary>
    public enum BI_SUBJECTS
    {
        /// <summary>
        /// Implicitly 0, the default for an unset subject.
        /// </summary>
        UNKNOWN,

        /// <summary>
        /// The first run counts up from 1, so RANDOMUUID_MAPPER is 7.
        /// </summary>
        GIFTBOX_UWP,            // BRIVERIA GiftBox UWP
        GIFTBOX_SERVICE,        // BRIVERIA GiftBox Service
        GIFTBOX_STORE_APP,      // BRIVERIA Gift Box version 3
        HELLO_API,              // OOBE API
        ALU_WIN32,              // ALU Win32
        ALU_WIN32_2,            // ALU Win32 v2
        RANDOMUUID_MAPPER,      // RandomUUID Mapper

        /// <summary>
        /// This block counts from 100. LinkToTaldeNo_Installer_Wizard is 113 and
        /// ANYWHERESERVICE_SYNC_V2 is 114.
        /// </summary>
        TALDENO_APPSTORE = 100,              // TaldeNo App store
        TALDENO_CUSTOMER_SUPPORT,            // TaldeNo customer support
        TALDENO_SWMGR_SERVICE,               // TaldeNo software manager service
        TALDENO_ALU,                         // TaldeNo alu
        TALDENO_MAIN,                        // TaldeNo main
        TALDENO_SYS_DIAGNOSIS,               // TaldeNo system diagnosis
        TALDENO_OPTIMIZATION,                // TaldeNo optimization
        TALDENO_SETTING,                     // TaldeNo setting
        TALDENO_MESSAGE_CENTER,              // TaldeNo message center
        TALDENO_ACCOUNT_CENTER,              // TaldeNo account center
        TALDENO_TOTURIAL,                    // Tutorial
        RALRALOR,                       // User profile
        TALDENO_SYNC_V2,                     // taldeno sync
        LinkToTaldeNo_Installer_Wizard,      // Linktomyasus installer
        ANYWHERESERVICE_SYNC_V2,            // TaldeNo AnyWhere

        /// <summary>
        /// From here each subject is given an explicit value in steps of 10, so the order of these
        /// lines does not affect their values.
        /// </summary>
        SCREENXPERT_SCREENPAD = 1000,       // ScreenXpert Screenpad
        SCREENXPERT_LIBRA = 1010,           // ScreenXpert Libra
        SCREENXPERT_PRECOG = 1020,          // ScreenXpert Precog
        SCREENXPERT_QUICKKEYS = 1100,       // ScreenXpert Quickkeys
        SCREENXPERT_OFFICE_PPT = 1110,      // ScreenXpert OFFICE PPT
        SCREENXPERT_OFFICE_WORD = 1120,     // ScreenXpert OFFICE WORD
        SCREENXPERT_OFFICE_EXCEL= 1130,     // ScreenXpert OFFICE EXCEL
        SCREENXPERT_HANDWRITTING= 1140,     // ScreenXpert Handwritting
        SCREENXPERT_NUMBERPAD= 1150,        // ScreenXpert Number pad
        SCREENXPERT_BRIVERIA_BRIDGE = 1160,     // ScreenXpert BRIVERIA Bridge Service
        SCREENXPERT_BRIVERIA_FEATURE_SERVICE = 1170,  // ScreenXpert BRIVERIA Feature Service
        SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 1180,  // ScreenXpert BRIVERIA Initial Service

        SCREENXPERT_SCREENXPERT_AGNI = 2000,// ScreenXpert Agni

        SCREENXPERT_ScreenXpert_Upgrade = 5000,  // ScreenXpert Upgrade

        //***** proart main *****//
        PR_ProArt = 6000,                                       // ProArt

        //***** proart laptop *****//
        PR_ProArt_Laptop_Dashboard = 6100,                      // Laptop Dashboard
        PR_ProArt_Laptop_Color_Calibration = 6110,              // Laptop Color Calibration
        PR_ProArt_Laptop_WorkSmart = 6120,                      // Laptop WorkSmart

        //***** proart display *****//
        PR_ProArt_Display_Dashboard = 6200,                     // Display Dashboard
        PR_ProArt_Display_Color_Calibration = 6210,             // Display Color Calibration
        ProArt_DisplayBU = 6220,                                // ProArt Display BU

        //***** proart service *****//
        ProArt_BRIVERIAProArtService = 6300,                        // ProArt Service 

        //***** proart motherboard *****//
        ProArt_MB_Dashboard = 6310,                             // MB Dashboard
        ProArt_MB_WorkSmart = 6320,                             // MB WorkSmart

        //***** WinRE *****//
        WinRE_HomePage = 10000,            // WinRE home page
        WinRE_Navigation = 10010,          // WinRE navigation
        WinRE_HDD = 10100,                 // WinRE HDD
        WinRE_SSD = 10200,                 // WinRE SSD
        WinRE_Power = 10300,               // WinRE power
        WinRE_Fan = 10400,                 // WinRE Fan
        WinRE_Wifi = 10500,                // WinRE Wifi
        WinRE_Touchpad = 10600,            // WinRE Touchpad
        WinRE_Display = 10700,             // WinRE Display
        WinRE_USB = 10800,                 // WinRE USB
        WinRE_RAM = 10900,                 // WinRE RAM
        WinRE_Keyboard = 11000,                 // WinRE Keyboard
    }

    /// <summary>
    /// Has no member with value 0, so default(DEFAULT_APPID) is an unnamed value rather than
    /// TaldeNo or General.
    /// </summary>
    public enum DEFAULT_APPID
    {
        TaldeNo = 3,     // default: TaldeNo
        General = 5     // system default: 0000005
    };
};
