/*
 * Defines fixed numeric subject codes, grouped into blocks that start at 0, 100, 1000, 2000, 5000,
 * 6000 and 10000. Every member carries an explicit value, so reordering or renaming members keeps
 * their numbers, but editing a number changes the code that member maps to.
 */
namespace BI.Event.Defines
{
    public enum BI_SUBJECTS
    {
        /// <summary>
        /// Zero is the default value of the enum, so an unassigned field or default(BI_SUBJECTS)
        /// reads as UNKNOWN.
        /// </summary>
        UNKNOWN = 0,
        GIFTBOX_UWP = 1,
        GIFTBOX_SERVICE = 2,
        GIFTBOX_STORE_APP = 3,
        HELLO_API = 4,
        ALU_WIN32 = 5,
        ALU_WIN32_2 = 6,
        RANDOMUUID_MAPPER = 7,
        /// <summary>
        /// Codes in this block run consecutively from 100 to 115, so the next free code here is
        /// 116.
        /// </summary>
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
        RALRALOR = 111,
        TALDENO_SYNC_V2 = 112,
        LinkToTaldeNo_Installer_Wizard = 113,
        ANYWHERESERVICE_SYNC_V2 = 114,
        // Same value as TaldeNo_ASUSONE in BusinessIntelligence.Collection.BI_SUBJECTS.
        TALDENO_ASUSONE = 115,
        /// <summary>
        /// This block mostly steps by 10, such as 1000, 1010 and 1020, then jumps to 1100, which
        /// leaves room for codes in between.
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
        SCREENXPERT_ScreenXpert_Upgrade = 5000,
        PR_ProArt = 6000,
        PR_ProArt_Laptop_Dashboard = 6100,
        PR_ProArt_Laptop_Color_Calibration = 6110,
        PR_ProArt_Laptop_WorkSmart = 6120,
        PR_ProArt_Display_Dashboard = 6200,
        PR_ProArt_Display_Color_Calibration = 6210,
        ProArt_DisplayBU = 6220,
        ProArt_BRIVERIAProArtService = 6300,
        ProArt_MB_Dashboard = 6310,
        ProArt_MB_WorkSmart = 6320,
        /// <summary>
        /// Codes in this block step by 100 from 10100 to 11000, apart from 10010, which sits
        /// between the first two.
        /// </summary>
        WinRE_HomePage = 10000,
        WinRE_Navigation = 10010,
        WinRE_HDD = 10100,
        WinRE_SSD = 10200,
        WinRE_Power = 10300,
        WinRE_Fan = 10400,
        WinRE_Wifi = 10500,
        WinRE_Touchpad = 10600,
        WinRE_Display = 10700,
        WinRE_USB = 10800,
        WinRE_RAM = 10900,
        WinRE_Keyboard = 11000,
    }
}
