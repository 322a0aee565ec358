// Stand-in for XRpcClient, the native C++ RPC client of the live-update ("ALU") Windows service that was
// compiled into FensaBex (ALU_RPCClientRTDll). It answers like a client whose service is not there:
// RPC calls give RPC_S_SERVER_UNAVAILABLE (1722), service calls give DEF_ERROR_FAIL, queries give
// false / 0 / nothing, and no item is ever returned.
using System;
using System.Runtime.InteropServices;

public static unsafe class XRpcClient
{
    /// <summary>RPC_S_SERVER_UNAVAILABLE: what an MS-RPC call gives when the service does not answer.</summary>
    public const long RPC_S_SERVER_UNAVAILABLE = 1722;

    /// <summary>The service's general failure code (016 ALU_Service.DEF_ERROR_FAIL).</summary>
    public const uint DEF_ERROR_FAIL = 0x70001000;

    /// <summary>Shared native item buffer. Nothing is fetched from an absent service, so it stays null.</summary>
    public static void* g_pItems;

    /// <summary>Native software item record (_SWITEM), with the fields the wrapper copies.</summary>
    public struct SWITEM
    {
        public string wszName;
        public string wszTitle;
        public string wszDescription;
        public string wszDestPath;
        public string wszVersion;
        public int nIndex;
        public bool bIsSpecial;
        public bool bIsSpecial2;
        public byte bSeverity;
        public byte bType;
        public uint dwReleaseTime;
        public uint dwSize;
    }

    /// <summary>Native history record (_LOGITEM), with the fields the wrapper copies.</summary>
    public struct LOGITEM
    {
        public byte bType;
        public bool blSuccess;
        public string wszName;
        public string wszDescription;
        public string wszVersion;
        public byte bSeverify;
        public string wszRTime;
        public string wszDoc;
        public uint dwTime;
    }

    // Connection: binding needs no answer from the service.
    public static void RPCClientInit() { }
    public static void RPCClientUnInit() { }

    public static void FreeItems(void* items)
    {
        NativeMemory.Free(items);
    }

    // std::exception_ptr helpers (16-byte opaque value).
    public static void __ExceptionPtrCopy(void* destination, void* source)
    {
        if (source != null)
            Buffer.MemoryCopy(source, destination, 16, 16);
        else
            NativeMemory.Clear(destination, 16);
    }

    public static void __ExceptionPtrDestroy(void* target)
    {
        NativeMemory.Clear(target, 16);
    }

    // Requests without an answer.
    public static void RPCClientAluClean() { }
    public static void RPCClientAluDelete() { }
    public static void RPCClientCallbackTest() { }
    public static void RPCClientCancelUpdate() { }
    public static void RPCClientCancelUpdateWu() { }
    public static void RPCClientCheckToRunUpdateChecker() { }
    public static void RPCClientClearLogs() { }
    public static void RPCClientDoNothingWhenExiting() { }
    public static void RPCClientRebootSystem() { }
    public static void RPCClientRunUpdateChecker() { }
    public static void RPCClientShutdownSystem() { }
    public static void RPCClientTraceOutput(int level, string message) { }

    // Queries: nothing is known without the service.
    public static bool RPCClientCheckIfBIOSFileExist() { return false; }
    public static bool RPCClientCheckIfRebootFileExist() { return false; }
    public static bool RPCClientCheckIfSecialItemsExist() { return false; }
    public static bool RPCClientCheckIfShutdownFileExist() { return false; }
    public static bool RPCClientCheckIfSpecialFileExist() { return false; }
    public static bool RPCClientGetRunningMode() { return false; }
    public static bool RPCClientIsBatteryLow() { return false; }
    public static bool RPCClientIsUpdating() { return false; }
    public static bool RPCClientIsUpdatingWU() { return false; }
    public static bool RPCClientIsSupported() { return false; }
    public static bool RPCClientSwitchToALUPage() { return false; }
    public static bool RPCClientUpdateBIOSInUEFI() { return false; }
    public static uint RPCClientGetLastCheckTime() { return 0; }
    public static uint RPCClientGetLogCount() { return 0; }

    // Service requests: refused.
    public static uint RPCClientClearUpdateResultList() { return DEF_ERROR_FAIL; }
    public static uint RPCClientKeepQueueUpdate() { return DEF_ERROR_FAIL; }
    public static uint RPCClientKeepUpdate() { return DEF_ERROR_FAIL; }

    public static uint RPCClientGetALUServiceVersion(out string version)
    {
        version = null;
        return DEF_ERROR_FAIL;
    }

    public static uint RPCClientGetALUInitialLists(out SWITEM[] items)
    {
        items = new SWITEM[0];
        return DEF_ERROR_FAIL;
    }

    public static uint RPCClientGetUpgradableItems(bool runningMode, out SWITEM[] items)
    {
        items = new SWITEM[0];
        return DEF_ERROR_FAIL;
    }

    /// <summary>WU items come as one string of "name:::important" records joined by "@@@".</summary>
    public static uint RPCClientGetWUInitialLists(out string wuItems)
    {
        wuItems = null;
        return DEF_ERROR_FAIL;
    }

    /// <summary>Returns the number of WU history records; 0 when there are none.</summary>
    public static uint RPCClientGetWULogLists(out string wuLogItems)
    {
        wuLogItems = null;
        return 0;
    }

    public static uint RPCClientGetLogItem(uint index, out LOGITEM item)
    {
        item = default(LOGITEM);
        return DEF_ERROR_FAIL;
    }

    public static uint RPCClientAddUpdateRequest(int requestType, bool runningMode, uint count, SWITEM[] items)
    {
        return DEF_ERROR_FAIL;
    }

    /// <summary>Generic command channel. The size is left as it is, since no reply arrives.</summary>
    public static long RPCClientRpcCmdRequest(long ticket, long cmd, ref uint size, byte[] command_buffer, byte[] parameter)
    {
        return RPC_S_SERVER_UNAVAILABLE;
    }
}
