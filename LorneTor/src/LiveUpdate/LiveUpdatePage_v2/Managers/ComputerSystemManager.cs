/*
 * Defines an operating system code enum, with unexplained values, and a long-backed enum of
 * Windows system error codes whose values match the standard Win32 error numbers.
 */
using System.Management;
using System.Net.NetworkInformation;

namespace LiveUpdate.LiveUpdatePage_v2.Managers
{
    public enum OSType
    {
        Win8_1_64 = 41,
        Win10_0_32 = 44,
        Win10_0_64 = 45
    }
    public enum WindowsSystemErrorCode : long
    {
        ERROR_SUCCESS = 0,
        ERROR_INVALID_FUNCTION = 1,
        ERROR_INVALID_HANDLE = 6,
        ERROR_NOT_ENOUGH_MEMORY = 8,
        ERROR_NOT_SUPPORTED = 50,
        ERROR_DEV_NOT_EXIST = 55,
        ERROR_INVALID_PARAMETER = 87,
        RPC_S_SERVER_UNAVAILABLE = 1722
    }
}
