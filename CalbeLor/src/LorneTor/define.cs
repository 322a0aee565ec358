/*
 * Enums shared across the LorneTor namespace: function codes, login type and battery-charge,
 * quiet-fan, Splendid and TL mode values. Several use explicit, non-contiguous numbers and -1 for
 * not supported.
 */
using System.Windows;

namespace LorneTor
{
    /// <summary>
    /// Internal and sequential from 0; inside OptimizationManager its nested Function_Number hides
    /// this one, and the two number the same functions differently.
    /// </summary>
    enum Function_Number
    {
        Func_GetModelName = 0,
        Func_GetSerialNumber,
        Func_GetFamilyName,
        Func_GetBatteryHealthMode,
        Func_GetQuietFanMode,
        Func_GetSystemInfoData,
        Func_SetBatteryHealth,
        Func_SetQuietFan,
        Func_SetAppFolder,
        Func_GetSystemInfoVersion,
        Func_SetMainSwitchByUser,
        Func_GetMainSwitchByUser,
        Func_GetChassisTypes,
        Func_GetProductName,
        Func_SetQuietFanBigData,
        Func_SetBatteryHealthModeBigData,
        Func_GetUUID,
        Func_SetMyASUSPP,
        Func_GetWifiCardName,
        /// <summary>
        /// The explicit 22 follows Func_GetWifiCardName at 18, so 19 to 21 are unassigned.
        /// </summary>
        Func_GetIsMB = 22,
    };


    public enum APP_LOGIN_LOGOUT_TYPE
    {
        APP_LOGIN = 0,
        APP_LOGOUT = 1,
    }

    //battery
    public enum BatHealthChargeMode
    {
        BAT_NOT_SUPPORT = -1,
        BAT_FULLCAPACITY_MODE = 100,
        BAT_BALANCE_MODE = 80,
        BAT_LONGLIVE_MDOE = 60,
    }

    public enum ChangeSettingType
    {
        BATTERY_CHARGING = 0,
        QUIET_FAN = 1,
    }

    public enum QFMode
    {
        QF_NOT_SUPPORT = -1,
        QF_OFF = 0,
        QF_ON = 1,
        QF_TURBO = 2,
    }

    public enum SplendidMode
    {
        SPLENDID_NOT_SUPPORT = -1,
        SPLENDID_NORMAL_MODE = 2,
        SPLENDID_VIVID_MODE = 3,
        SPLENDID_MANUAL_MODE = 6,
        SPLENDID_EYECARE_MODE = 7,
    }

    public enum TLMODE
    {
        TL_NOT_SUPPORT = -1,
        TL_OFF = 4,
        TL_ON = 5,
    }
    
}
