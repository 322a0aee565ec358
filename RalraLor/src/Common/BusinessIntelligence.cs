/*
 * Declares three int-backed enums in RalraLor.Common.BusinessIntelligence.Collection that give
 * number codes for a subject, a page or module, and a behavior. Every member except
 * BI_BEHAVIOR.Uninstall carries an explicit number, so reordering declarations changes no value.
 * Renumbering a member changes what any int already stored or compared maps to. Numbers come in
 * blocks per family, and page blocks line up with subject numbers, as traced below. JALROTOR in
 * the first two enums shares RALRALOR's number.
 */
using System.Net.Http;

namespace RalraLor.Common {
    namespace BusinessIntelligence {
        namespace Collection {

            /// <summary>
            /// Bands are 0–7, 100–114 for the TALDENO_ group and its neighbours, 1000–1180 for
            /// SCREENXPERT_ subjects, and 2000. The int base makes (int)BI_SUBJECTS.TALDENO_ALU
            /// equal 103.
            /// </summary>
            public enum BI_SUBJECTS : int
            {
                UNKNOWN = 0,
                GIFTBOX_UWP = 1,
                GIFTBOX_SERVICE = 2,
                GIFTBOX_STORE_APP = 3,
                HELLO_API = 4,
                ALU_WIN32 = 5,
                ALU_WIN32_2 = 6,
                RANDOMUUID_MAPPER = 7,
                TALDENO_APPSTORE = 100,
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
                /// Because JALROTOR shares 111, a switch can't have case labels for both names
                /// (duplicate case value), and Enum.ToString or Enum.GetName for 111 returns only
                /// one of them.
                /// </summary>
                RALRALOR = 111,
                TALDENO_SYNC_V2 = 112,
                /// <summary>
                /// 113 has no name, so Enum.IsDefined(typeof(BI_SUBJECTS), 113) is false. Casting
                /// 113 to BI_SUBJECTS still succeeds and prints as "113".
                /// </summary>
                ANYWHERESERVICE_SYNC_V2 = 114,
                /// <summary>
                /// SCREENXPERT_ subjects step by 10 through 1000–1020 and 1100–1180. Their page
                /// blocks sit at ten times these numbers, as traced at the screenpad pages.
                /// </summary>
                SCREENXPERT_SCREENPAD = 1000,
                SCREENXPERT_LIBRA = 1010,
                SCREENXPERT_PRECOG = 1020,
                SCREENXPERT_QUICKKEYS = 1100,
                SCREENXPERT_OFFICE_PPT = 1110,
                SCREENXPERT_OFFICE_WORD = 1120,
                SCREENXPERT_OFFICE_EXCEL = 1130,
                SCREENXPERT_HANDWRITTING = 1140,
                SCREENXPERT_NUMBERPAD = 1150,
                SCREENXPERT_BRIVERIA_BRIDGE = 1160,
                SCREENXPERT_BRIVERIA_FEATURE_SERVICE = 1170,
                SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 1180,
                SCREENXPERT_SCREENXPERT_AGNI = 2000,

                // Dropbox offer of the wizard: reported under the wizard's own subject.
                JALROTOR = RALRALOR
            };

            /// <summary>
            /// TALDENO_ pages follow their subject: a subject numbered 100 + k owns pages (k + 1) ×
            /// 100 to (k + 1) × 100 + 99. For example, TALDENO_ALU 103 maps to 401–481, RALRALOR
            /// 111 to 1200–1202, TALDENO_SYNC_V2 112 to 1300–1376 and ANYWHERESERVICE_SYNC_V2 114
            /// to 1500. The app store pages 150–155 sit in 100–199.
            /// </summary>
            public enum BI_PAGES : int {
                UNKNOWN = 0,
                OOBE_API = 1,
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

                // APP STORE
                TALDENO_APPSTORE_HOME = 150,
                TALDENO_APPSTORE_CAROUSEL_AREA = 151,
                TALDENO_APPSTORE_EXCLUSIVES_AREA = 152,
                TALDENO_APPSTORE_APP_DETAIL = 153,
                TALDENO_APPSTORE_SEARCH = 154,
                TALDENO_APPSTORE_APP_HISTORY = 155,

                // CUSTOMER_SUPPORT
                TaldeNo_CUSTOMER_SUPPORT_MAIN = 201,
                TALDENO_CUSTOMER_CONTACTASUS = 202,
                TALDENO_CUSTOMER_REPAIR_SERVICE = 203,

                // SWMGER_SERVICE
                TALDENO_SWMGER_SERVICE_WU = 300,
                TALDENO_SWMGER_SERVICE_GB = 301,
                TALDENO_SWMGER_SERVICE_ALU = 302,

                // ALU
                TALDENO_ALU_PACKAGE_UPDATE = 401,
                TALDENO_ALU_PACKAGE_AVAILABLE_AREA = 402,
                TALDENO_ALU_PACKAGE_HISTORY_AREA = 403,

                /// <summary>
                /// Driver pages take 451–453 and the no-update page takes 481, all still inside
                /// TALDENO_ALU's 400–499.
                /// </summary>
                TALDENO_ALU_DRIVER_UPDATE = 451,
                TALDENO_ALU_DRIVER_AVAILABLE_AREA = 452,
                TALDENO_ALU_DRIVER_HISTORY_AREA = 453,

                TALDENO_ALU_NO_UPDATE_AND_LOG = 481,

                // TaldeNo MAIN
                TALDENO_MAIN = 501,

                // SYS DIAGNOSIS
                TALDENO_SYS_DIAGNOSIS_MAIN = 601,
                TALDENO_SYS_DIAGNOSIS_REPORT = 602,
                TALDENO_SYS_DIAGNOSIS_FINSH = 603,
                TALDENO_SYS_DIAGNOSIS_ERROR_CODE = 604,

                // OPTIMIZATION
                TALDENO_HARDWARE_MAIN = 700,
                TALDENO_OPTIMIZATION_HW_SETTINGS = 701,

                // SETTING
                TALDENO_SETTINGS = 800,
                TALDENO_SETTING_GENERAL = 801,
                TALDENO_SETTING_ABOUT = 802,

                // MESSAGE
                TALDENO_MESSAGE_NEWS = 901,

                // MEMEBER CENTER
                TALDENO_MEMBER_CENTER_ACCOUNT = 1001,
                TALDENO_MEMBER_CENTER_PRODUCT = 1002,

                // TUTORIAL
                TALDENO_TOTURIAL_MAIN = 1101,

                // HELLO
                RALRALOR                = 1200,
                /// <summary>
                /// The JALROTOR alias below resolves to this enum's own RALRALOR, 1200, not
                /// BI_SUBJECTS.RALRALOR (111). Inside an enum body, an unqualified name refers to a
                /// member of that enum.
                /// </summary>
                RALRALOR_COMPLETE       = 1201,
                RALRALOR_INCOMPLETE     = 1202,
                // Dropbox offer page of the wizard: reported as the wizard's page.
                JALROTOR                = RALRALOR,
                // SYNC_V2

                SYNCANDROID_START_PAGE      = 1300,
                /// <summary>
                /// Sync pages form four sub-blocks starting at 1300, 1320, 1340 and 1370, each
                /// counting up by one from its start page.
                /// </summary>
                SYNCANDROID_FILE_TRANSMISSION = 1301,
                SYNCANDROID_FILE_EXPLORE    = 1302,
                SYNCANDROID_ERROR_LOG       = 1303,
                
                SYNCIOS_START_PAGE          = 1320,
                SYNCIOS_FILE_TRANSMISSION   = 1321,
                SYNCIOS_FILE_EXPLORE        = 1322,
                SYNCIOS_ERROR_LOG           = 1323,
                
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


                /// <summary>
                /// Offsets here differ from the block at 1340, so one block can't be derived from
                /// the other by adding 30. SYNCWIN_ANDROID_TRANSMISSION is 1345 (start + 5), but
                /// SYNCWIN_IOS_TRANSMISSION is 1373 (start + 3).
                /// </summary>
                SYNCWIN_IOS_START_PAGE = 1370,
                SYNCWIN_IOS_CALL = 1371,
                SYNCWIN_IOS_NOTIFICATION = 1372,
                SYNCWIN_IOS_TRANSMISSION = 1373,
                SYNCWIN_IOS_QRTRANSMISSION = 1374,
                SYNCWIN_IOS_FILEEXPLORE = 1375,
                SYNCWIN_IOS_SETTINGPAGE = 1376,

                // V2 ANYWHERE SYNC SERVICE
                SYNCSERVICE_ANYWHERE    = 1500,

                // SCREENXPERT
                // SCREENPAD
                SCREENXPERT_SCREENPAD_NAVIGATION_HANDLE         = 10000,
                /// <summary>
                /// Every SCREENXPERT_ page block starts at ten times a SCREENXPERT_ subject number.
                /// For example, 1000 maps to 10000, 1100 to 11000, 1120 to 11200 and 1180 to 11800.
                /// </summary>
                SCREENXPERT_SCREENPAD_BRIGHTNESS_MODULE         = 10001,
                SCREENXPERT_SCREENPAD_NAVIGATION_SETTINGS       = 10002,
                SCREENXPERT_SCREENPAD_WALLPAPER_MODULE          = 10003,
                SCREENXPERT_SCREENPAD_LAUNCHER_PIN_UNPIN_MODULE  = 10010,
                SCREENXPERT_SCREENPAD_TASKVIEW_MODULE           = 10011,
                SCREENXPERT_SCREENPAD_WINDOWMOVER_MODULE        = 10012,
                SCREENXPERT_SCREENPAD_SERVICE_RESUME_REBOOT     = 10050,
                SCREENXPERT_SCREENPAD_SERVICE_F6                = 10051,
                SCREENXPERT_SCREENPAD_SERVICE_MONITOR           = 10052,

                /// <summary>
                /// This member is declared after the 10050s but numbered 10013, between
                /// WINDOWMOVER_MODULE (10012) and the service entries. Declaration order sets no
                /// value, so a new screenpad module must skip 10013 or the two names would share
                /// one value.
                /// </summary>
                SCREENXPERT_SCREENPAD_MODESWITCH_MODULE         = 10013,

                // QUICKKEYS
                SCREENXPERT_QUICKKEYS_LAUNCHAPP                 = 11000,
                /// <summary>
                /// The plain, LIBRA and LIBRA2 quick-key sets each hold eight pages in the same
                /// order, starting at 11000, 11008 and 11030. Matching pages therefore sit at the
                /// same offset: ERROR_LOG is 11007, 11015 and 11037.
                /// </summary>
                SCREENXPERT_QUICKKEYS_GROUP_USE                 = 11001,
                SCREENXPERT_QUICKKEYS_GROUP_KEY_EDIT            = 11002,
                SCREENXPERT_QUICKKEYS_GROUP_ADD_KEY_EDIT        = 11003,
                SCREENXPERT_QUICKKEYS_GROUP_MODIFY_KEY_EDIT     = 11004,
                SCREENXPERT_QUICKKEYS_LINK_AND_UNLINK_APP       = 11005,
                SCREENXPERT_QUICKKEYS_GROUP_LIST                = 11006,
                SCREENXPERT_QUICKKEYS_ERROR_LOG                 = 11007,
                
                // QUICKKEYS LIBRA UI
                SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE      = 11008,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE           = 11009,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT      = 11010,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT  = 11011,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT = 11012,
                SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP = 11013,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST          = 11014,
                SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG           = 11015,

                // QUICKKEYS LIBRA2 UI
                SCREENXPERT_QUICKKEYS_LAUNCH_LIBRA_QK_PAGE2      = 11030,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_USE2           = 11031,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_KEY_EDIT2      = 11032,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_ADD_KEY_EDIT2  = 11033,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_MODIFY_KEY_EDIT2 = 11034,
                SCREENXPERT_QUICKKEYS_LIBRA_LINK_AND_UNLINK_APP2 = 11035,
                SCREENXPERT_QUICKKEYS_LIBRA_GROUP_LIST2          = 11036,
                SCREENXPERT_QUICKKEYS_LIBRA_ERROR_LOG2           = 11037,

                // PPT
                SCREENXPERT_OFFICE_PPT_MAIN                     = 11100,
                /// <summary>
                /// The three Office blocks differ in size, and each EXCEPTION page takes its
                /// block's last number: 11104, 11206 and 11305.
                /// </summary>
                SCREENXPERT_OFFICE_PPT_NAVIGATION               = 11101,
                SCREENXPERT_OFFICE_PPT_FUNC_NORMAL              = 11102,
                SCREENXPERT_OFFICE_PPT_FUNC_PICTURE             = 11103,
                SCREENXPERT_OFFICE_PPT_EXCEPTION                = 11104,

                // WORD
                SCREENXPERT_OFFICE_WORD_MAIN                    = 11200,
                SCREENXPERT_OFFICE_WORD_NAVIGATION              = 11201,
                SCREENXPERT_OFFICE_WORD_FUNC_HOME               = 11202,
                SCREENXPERT_OFFICE_WORD_FUNC_INSERT             = 11203,
                SCREENXPERT_OFFICE_WORD_FUNC_VIEW               = 11204,
                SCREENXPERT_OFFICE_WORD_FUNC_PICTURE            = 11205,
                SCREENXPERT_OFFICE_WORD_EXCEPTION               = 11206,

                // EXCEL
                SCREENXPERT_OFFICE_EXCEL_MAIN                   = 11300,
                SCREENXPERT_OFFICE_EXCEL_NAVIGATION             = 11301,
                SCREENXPERT_OFFICE_EXCEL_FUNC_HOME              = 11302,
                SCREENXPERT_OFFICE_EXCEL_FUNC_FORMULA           = 11303,
                SCREENXPERT_OFFICE_EXCEL_FUNC_FREEZE            = 11304,
                SCREENXPERT_OFFICE_EXCEL_EXCEPTION              = 11305,

                // HANDWRITING
                SCREENXPERT_HANDWRITING_LANG_SET_START = 11400,
                /// <summary>
                /// The LIBRA handwriting block starts at 11431, not 11430, so matching pages are 31
                /// apart: HANDWRITING_MAIN is 11401 and HANDWRITING_LIBRA_MAIN is 11432.
                /// </summary>
                SCREENXPERT_HANDWRITING_MAIN = 11401,
                SCREENXPERT_HANDWRITING_LANG_SET = 11402,
                SCREENXPERT_HANDWRITING_ERROR_LOG = 11403,

                // LIBRA UI HANDWRITING
                SCREENXPERT_HANDWRITING_LIBRA_LANG_SET_START = 11431,
                SCREENXPERT_HANDWRITING_LIBRA_MAIN = 11432,
                SCREENXPERT_HANDWRITING_LIBRA_LANG_SET = 11433,
                SCREENXPERT_HANDWRITING_LIBRA_ERROR_LOG = 11434,
                SCREENXPERT_HANDWRITING_LIBRA_MOVE_WINDOW = 11435,

                // NUMBERKEY
                SCREENXPERT_SX_NUMKEY = 11500,
                SCREENXPERT_L_SX_NUMKEY = 11530,

                // BRIDGE
                SCREENXPERT_ASUSBRIDGE_BRIDGE_SERVICE = 11600,

                // FEATURESERVICE
                SCREENXPERT_BRIVERIA_FEATURESERVICE_ERROR_LOG = 11700,
                SCREENXPERT_BRIVERIA_FEATURESERVICE_RPC = 11701,
                SCREENXPERT_BRIVERIA_FEATURESERVICE_LIBRA_RPC = 11702,

                //BRIVERIA_INITIALIZATION_SERVICE
                SCREENXPERT_BRIVERIA_INITIAL_SERVICE = 11800
            };

            /// <summary>
            /// Codes run from 0 to 24 with no gap, so any int in that range casts to a named
            /// behavior.
            /// </summary>
            public enum BI_BEHAVIOR : int
            {
                Unknown = 0,
                View = 1,
                Hover = 2,
                Click = 3,
                Download = 4,
                Launch = 5,
                Login = 6,
                Logout = 7,
                FirstLaunch = 8,
                Relaunch = 9,
                Suspending = 10,
                InstallSuccess = 11,
                Timing = 12,
                Exit = 13,
                UninstallUAP = 14,
                EnterPage = 15,
                ExitPage = 16,
                EnterFunc = 17,
                ExitFunc = 18,
                ErrorLog = 19,
                InfoLog = 20,
                /// <summary>
                /// Uninstall has no explicit value and takes InfoLog + 1 = 21. Inserting an
                /// unnumbered member above it would push it to 22, the same value as Active.
                /// </summary>
                Uninstall,
                Active = 22,
                Set = 23,
                Debug_Log = 24
            };
        }
    }
}
