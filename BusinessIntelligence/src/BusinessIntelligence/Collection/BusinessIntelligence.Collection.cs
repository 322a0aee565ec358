/*
 * Declares the integer codes for the collection code: the subject an event comes from,
 * configuration slots, default app ids and tracking-manager ids, plus a one-method Close
 * interface. These types hold no logic. Their numbers are the contract: anything stored or
 * compared as an integer would read as a different member if a value were renumbered or reused.
 */
using GiftBox.Common;

namespace BusinessIntelligence.Collection
{
    /// <summary>
    /// Subject codes sit in numeric blocks: 1 to 7, 100 to 119, 1000 to 5000, 6000 to 6330, 7000 to
    /// 7030, 8000, 10000 to 11400, then single codes from 20000 up to 96331. All values are
    /// distinct, so Enum.ToString and parsing map each number to exactly one name.
    /// </summary>
    public enum BI_SUBJECTS
    {
        /// <summary>
        /// Zero is the default of any BI_SUBJECTS field or array element, so an uninitialised
        /// subject reads as UNKNOWN, not as NULL.
        /// </summary>
        UNKNOWN = 0,

        /// <summary>
        /// Marks a subject that was never set; the transmitter drops such events.
        /// </summary>
        NULL = -1,
        
        GIFTBOX_UWP =                               1,
        GIFTBOX_SERVICE  =                          2,
        GIFTBOX_STORE_APP =                         3,

        HELLO_API =                                 4,
        ALU_WIN32 =                                 5,
        ALU_WIN32_2 =                               6,
        RANDOMUUID_MAPPER =                         7,


        /// <summary>
        /// This block runs without gaps from 100 to 119, so the next free number in it is 120.
        /// </summary>
        TALDENO_APPSTORE =                           100,
        TALDENO_CUSTOMER_SUPPORT =                   101,
        TALDENO_SWMGR_SERVICE =                      102,
        TALDENO_ALU =                                103,
        TALDENO_MAIN =                               104,
        TALDENO_SYS_DIAGNOSIS =                      105,
        TALDENO_OPTIMIZATION =                       106,
        TALDENO_SETTING =                            107,
        TALDENO_MESSAGE_CENTER =                     108,
        TALDENO_ACCOUNT_CENTER =                     109,
        TALDENO_TOTURIAL =                           110,
        RALRALOR =                              111,
        TALDENO_SYNC_V2 =                            112,
        LinkToTaldeNo_Installer_Wizard =             113,
        ANYWHERESERVICE_SYNC_V2 =                   114,
        TaldeNo_ASUSONE =                            115,
        TaldeNo_APP_SERVICE =                        116,
        TALDENO_BRIVERIASwitch_Recovery =                117,
        TALDENO_ADVANCE =                            118,
        TALDENO_HOTKEY =                             119,

        /// <summary>
        /// 1000 to 1020 and 1100 to 1180 step by 10, while 2000, 3000 and 5000 stand alone.
        /// </summary>
        SCREENXPERT_SCREENPAD =                     1000,
        SCREENXPERT_LIBRA =                         1010,
        SCREENXPERT_PRECOG =                        1020,
        SCREENXPERT_QUICKKEYS =                     1100,
        SCREENXPERT_OFFICE_PPT =                    1110,
        SCREENXPERT_OFFICE_WORD =                   1120,
        SCREENXPERT_OFFICE_EXCEL =                  1130,
        SCREENXPERT_HANDWRITTING =                  1140,
        SCREENXPERT_NUMBERPAD =                     1150,
        SCREENXPERT_BRIVERIA_BRIDGE =                   1160,
        SCREENXPERT_BRIVERIA_FEATURE_SERVICE =          1170,
        SCREENXPERT_BRIVERIA_INITIAL_SERVICE =          1180,
        SCREENXPERT_SCREENXPERT_AGNI =              2000,
        
        SCREENXPERT_SINGLE_SCREEN =                 3000,

        SCREENXPERT_ScreenXpert_Upgrade =           5000,

        /// <summary>
        /// 6000 to 6330 splits by hundreds into sub-blocks at 6000, 6100, 6200 and 6300, each
        /// counting up by 10.
        /// </summary>
        PR_ProArt =                                 6000,
        PR_ProArt_Setting =                         6010,

        PR_ProArt_Laptop_Dashboard =                6100,
        PR_ProArt_Laptop_Color_Calibration =        6110,
        PR_ProArt_Laptop_WorkSmart =                6120,
        PR_ProArt_Laptop_Control_Settings =         6130,
        PR_ProArt_Laptop_Performance_Optimization = 6140,
        PR_ProArt_Laptop_Color_Management =         6150,
        PR_ProArt_Laptop_User_Center =              6160,

        PR_ProArt_Display_Dashboard =               6200,
        PR_ProArt_Display_Color_Calibration =       6210,
        ProArt_DisplayBU =                          6220,

        ProArt_BRIVERIAProArtService =                  6300,
        ProArt_MB_Dashboard =                       6310,
        ProArt_MB_WorkSmart =                       6320,
        ProArt_MB_Performance_Optimization =        6330,
        
        GlideX_Win =                                7000,
        GlideX_Android =                            7010,
        GlideX_iOS =                                7020,
        GlideX_Mac =                                7030,

        APL_reset_Tool =                            8000,

        /// <summary>
        /// 10000 to 11400 steps by 100, except WinRE_Navigation at 10010 inside the first step.
        /// </summary>
        WinRE_HomePage =                            10000,
        WinRE_Navigation =                          10010,
        WinRE_HDD =                                 10100,
        WinRE_SSD =                                 10200,
        WinRE_Power =                               10300,
        WinRE_Fan =                                 10400,
        WinRE_Wifi =                                10500,
        WinRE_Touchpad =                            10600,
        WinRE_Display =                             10700,
        WinRE_USB =                                 10800,
        WinRE_RAM =                                 10900,
        WinRE_Keyboard =                            11000,
        WinRE_WelcomePage =                         11100,
        WinRE_TouchScreen =                         11200,
        WinRE_Cloud_Recovery =                      11300,
        WinRE_System_Repair =                       11400,

        /// <summary>
        /// From here most codes open a wide range of their own; 20010 and 30010 sit just after the
        /// entry before them.
        /// </summary>
        BriveriaInstaller_Main =                        20000,
        TaldeNo_in_UEFI =                            20010,
        BRIVERIA_CONTROL_PANEL =                        30000,

        ProArt_Laptop_Control_Settings_BRIVERIA_Dial =  30010,

        ABM =                                       40000,
        TBT_FW_Update =                             50000,
        SeamlessTP =                                60000,
        BAPELIVEWALLPAPER_MAIN =                    61000,

        /// <summary>
        /// The app-optimization offer prompt (CalbeRen), in a block of its own.
        /// </summary>
        BI_SUBJ_ADRM =                              70000,

        ASUSIME_MAIN =                              90000,
        /// <summary>
        /// From 1000 upward, this is the only code that is not a multiple of 10.
        /// </summary>
        ProArt_Color_Management =                   96331
    }

    /// <summary>
    /// Only 2, 3, 4 and 6 are named, so casting 0, 1 or 5 gives a value that Enum.IsDefined
    /// rejects.
    /// </summary>
    public enum ConfigType
    {
        Language = 2,
        CallerAppVersion = 3,
        CallerServiceVersion = 4,
        DeviceID = 6,
    }

    /// <summary>
    /// A default DEFAULT_APPID field holds 0, which is neither named value.
    /// </summary>
    public enum DEFAULT_APPID
    {
        TaldeNo = 3,
        General = 5,
    }

    /// <summary>
    /// With no access modifier, the interface is internal to its assembly.
    /// </summary>
    interface IRecoderIOStaff
    {
        void Close();
    }

    /// <summary>
    /// Ids form groups: 1 and 2, 50 to 52, reserved 90 to 92, then 98 and 99. Zero is unnamed, so a
    /// default value matches no member.
    /// </summary>
    public enum TrackingManagerID
    {
        UAP_TaldeNo =                1,
        ScreepXpert =               2,

        Service_GiftBox =           50,
        Service =                   51,
        TM_AdrmControl =            52,
        Reserved1_ID =              90,
        Reserved2_ID =              91,
        Reserved3_ID =              92,
        General_ID =                98,
        DebugRecoder =              99
    }
}
