/*
 * Wraps a native RPC client in a disposable managed class, and declares fixed-size value types
 * that mirror native records. The constructor starts the client through XRpcClient.RPCClientInit
 * and creates empty item lists. Most public methods then forward one call to a matching XRpcClient
 * function and return its result unchanged. Update state such as item lists, counts, model and
 * version strings sits in fields that callers read and replace through properties, with no native
 * call behind them. Dispose shuts the client down and frees the shared XRpcClient.g_pItems buffer,
 * so it belongs after the last forwarding call.
 */
using FensaBex;
using System;
using System.Collections.Generic;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;

namespace FensaBex
{
    public sealed partial class ALU_RPCClientRT : IDisposable
    {
        /// <summary>
        /// Counts kept for callers; nothing in this class computes them, and they change only
        /// through the m_Count* properties.
        /// </summary>
        private int m_countCritical;
        private int m_countRecommend;
        private int m_countWU;
        /// <summary>
        /// Current-item snapshots for the plain path and the Wu path, written and read only through
        /// their properties.
        /// </summary>
        private CurrentItem_RT m_currentUpdateItem;
        private CurrentItem_RT m_currentUpdateItemWu;
        /// <summary>
        /// Holds whatever result a caller last assigned; no method here fills it from native code.
        /// </summary>
        private UpdateResultItem_RT m_currentUpdateResult;
        private SWITEM_RT m_item;
        /// <summary>
        /// These lists are created empty in the constructor, so a reader gets an empty list rather
        /// than null until a setter assigns something else.
        /// </summary>
        private List<SWITEM_RT> m_items;
        private LOGITEM_RT m_logItem;
        private string m_modelName;
        private string m_serviceVersion;
        private List<SWITEM_RT> m_updateitems;
        private List<SWITEM_RT> m_updatequeue_items;
        private List<UpdateResultItem_RT> m_updateResultItems;
        private string m_version;
        /// <summary>
        /// The WU strings start as null, unlike m_serviceVersion, which the constructor sets.
        /// </summary>
        private string m_wuItems;
        private string m_wuLogItems;
        private string m_wuSavedItems;
        private string m_wuSelectedItems;

        /// <summary>
        /// Starts the native client before anything else; every forwarding method relies on this
        /// having run, and Dispose is the matching teardown.
        /// </summary>
        public ALU_RPCClientRT()
        {
            XRpcClient.RPCClientInit();
            this.m_items = new List<SWITEM_RT>();
            this.m_updateitems = new List<SWITEM_RT>();
            this.m_updatequeue_items = new List<SWITEM_RT>();
            this.m_updateResultItems = new List<UpdateResultItem_RT>();
            // Default version string, kept until a caller assigns m_ServiceVersion; m_version and
            // m_modelName get no default and stay null.
            this.m_serviceVersion = "0.0.0.0";
        }

        /// <summary>
        /// Does the same teardown as Dispose(true): uninitialize the client, then free the shared
        /// item buffer. Setting g_pItems to null after FreeItems means a later pass through this
        /// method or Dispose finds null and skips the free.
        /// </summary>
        private unsafe void ReleaseNativeResources()
        {
            XRpcClient.RPCClientUnInit();
            if (XRpcClient.g_pItems != null)
            {
                XRpcClient.FreeItems(XRpcClient.g_pItems);
                XRpcClient.g_pItems = null;
            }
        }

        /// <summary>
        /// Each forwarding method from here on makes one native call and adds no checks, state
        /// changes or error handling of its own.
        /// </summary>
        public void AluClean()
        {
            XRpcClient.RPCClientAluClean();
        }

        public void AluDelete()
        {
            XRpcClient.RPCClientAluDelete();
        }

        public void CallbackTest()
        {
            XRpcClient.RPCClientCallbackTest();
        }

        public void CancelUpdate()
        {
            XRpcClient.RPCClientCancelUpdate();
        }

        public void CancelUpdateWu()
        {
            XRpcClient.RPCClientCancelUpdateWu();
        }

        /// <summary>
        /// MarshalAs U1 describes the bool result as a one-byte value wherever the method is
        /// reached from native code; the value itself comes straight from the native call.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckIfBIOSFileExist()
        {
            return XRpcClient.RPCClientCheckIfBIOSFileExist();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckIfRebootFileExist()
        {
            return XRpcClient.RPCClientCheckIfRebootFileExist();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckIfSecialItemsExist()
        {
            return XRpcClient.RPCClientCheckIfSecialItemsExist();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckIfShutdownFileExist()
        {
            return XRpcClient.RPCClientCheckIfShutdownFileExist();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool CheckIfSpecialFileExist()
        {
            return XRpcClient.RPCClientCheckIfSpecialFileExist();
        }

        public void CheckToRunUpdateChecker()
        {
            XRpcClient.RPCClientCheckToRunUpdateChecker();
        }

        /// <summary>
        /// Returns the native uint as it comes back; nothing here interprets it or checks it for an
        /// error.
        /// </summary>
        public uint ClearUpdateResultList()
        {
            return XRpcClient.RPCClientClearUpdateResultList();
        }

        public void ClearLogs()
        {
            XRpcClient.RPCClientClearLogs();
        }

        public void DoNothingWhenExiting()
        {
            XRpcClient.RPCClientDoNothingWhenExiting();
        }

        /// <summary>
        /// The uint is passed back without any conversion to a date, time or other type.
        /// </summary>
        public uint GetLastCheckTime()
        {
            return XRpcClient.RPCClientGetLastCheckTime();
        }

        public int GetLogCount()
        {
            // The unchecked cast narrows the native count to int without an overflow check. A
            // value above int.MaxValue wraps to a negative number instead of throwing: for
            // example, 2147483648 becomes -2147483648.
            return unchecked((int) XRpcClient.RPCClientGetLogCount());
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetRunningMode()
        {
            return XRpcClient.RPCClientGetRunningMode();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsBatteryLow()
        {
            return XRpcClient.RPCClientIsBatteryLow();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsUpdating()
        {
            return XRpcClient.RPCClientIsUpdating();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsUpdatingWU()
        {
            return XRpcClient.RPCClientIsUpdatingWU();
        }

        /// <summary>
        /// KeepQueueUpdate and KeepUpdate both return the native uint unchanged.
        /// </summary>
        public uint KeepQueueUpdate()
        {
            return XRpcClient.RPCClientKeepQueueUpdate();
        }

        public uint KeepUpdate()
        {
            return XRpcClient.RPCClientKeepUpdate();
        }

        public void RebootSystem()
        {
            XRpcClient.RPCClientRebootSystem();
        }

        public void RunUpdateChecker()
        {
            XRpcClient.RPCClientRunUpdateChecker();
        }

        /// <summary>
        /// Convenience overload: it passes a local 0 by reference to the overload that takes a ref
        /// uint, drops whatever that call writes back, and returns only its long result. ticket,
        /// cmd and both arrays are forwarded as given, null arrays included.
        /// </summary>
        public long RpcCmdRequest(long ticket, long cmd, byte[] command_buffer, byte[] parameter)
        {
            uint num = 0;
            return this.RpcCmdRequest(ticket, cmd, ref num, command_buffer, parameter);
        }

        public void ShutdownSystem()
        {
            XRpcClient.RPCClientShutdownSystem();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool SwitchToALUPage()
        {
            return XRpcClient.RPCClientSwitchToALUPage();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateBIOSInUEFI()
        {
            return XRpcClient.RPCClientUpdateBIOSInUEFI();
        }

        /// <summary>
        /// The properties from here on are plain field accessors with no validation and no native
        /// calls. The list getters return the stored reference, so changes a caller makes to a
        /// returned list are seen by every later reader.
        /// </summary>
        public UpdateResultItem_RT m_CurrentUpdateResult
        {
            get
            {
                return this.m_currentUpdateResult;
            }
            set
            {
                this.m_currentUpdateResult = value;
            }
        }

        public CurrentItem_RT m_CurrentUpdateItem
        {
            get
            {
                return this.m_currentUpdateItem;
            }
            set
            {
                this.m_currentUpdateItem = value;
            }
        }

        public CurrentItem_RT m_CurrentUpdateItemWu
        {
            get
            {
                return this.m_currentUpdateItemWu;
            }
            set
            {
                this.m_currentUpdateItemWu = value;
            }
        }

        public LOGITEM_RT m_LogItem
        {
            get
            {
                return this.m_logItem;
            }
            set
            {
                this.m_logItem = value;
            }
        }

        /// <summary>
        /// Setting a list property swaps the whole list. Code still holding the old reference keeps
        /// seeing the old contents, and null is accepted.
        /// </summary>
        public List<SWITEM_RT> m_Items
        {
            get
            {
                return this.m_items;
            }
            set
            {
                this.m_items = value;
            }
        }

        public List<SWITEM_RT> m_UpdateItems
        {
            get
            {
                return this.m_updateitems;
            }
            set
            {
                this.m_updateitems = value;
            }
        }

        public List<SWITEM_RT> m_UpdateQueueItems
        {
            get
            {
                return this.m_updatequeue_items;
            }
            set
            {
                this.m_updatequeue_items = value;
            }
        }

        public List<UpdateResultItem_RT> m_UpdateResultItems
        {
            get
            {
                return this.m_updateResultItems;
            }
            set
            {
                this.m_updateResultItems = value;
            }
        }

        public SWITEM_RT m_Item
        {
            get
            {
                return this.m_item;
            }
            set
            {
                this.m_item = value;
            }
        }

        public string m_ModelName
        {
            get
            {
                return this.m_modelName;
            }
            set
            {
                this.m_modelName = value;
            }
        }

        public string m_Version
        {
            get
            {
                return this.m_version;
            }
            set
            {
                this.m_version = value;
            }
        }

        public string m_ServiceVersion
        {
            get
            {
                return this.m_serviceVersion;
            }
            set
            {
                this.m_serviceVersion = value;
            }
        }

        public string m_WUItems
        {
            get
            {
                return this.m_wuItems;
            }
            set
            {
                this.m_wuItems = value;
            }
        }

        public string m_WULogItems
        {
            get
            {
                return this.m_wuLogItems;
            }
            set
            {
                this.m_wuLogItems = value;
            }
        }

        public string m_WUSelectedItems
        {
            get
            {
                return this.m_wuSelectedItems;
            }
            set
            {
                this.m_wuSelectedItems = value;
            }
        }

        public string m_WUSavedItems
        {
            get
            {
                return this.m_wuSavedItems;
            }
            set
            {
                this.m_wuSavedItems = value;
            }
        }

        /// <summary>
        /// Accepts any int, negatives included; no range check is made.
        /// </summary>
        public int m_CountCritical
        {
            get
            {
                return this.m_countCritical;
            }
            set
            {
                this.m_countCritical = value;
            }
        }

        public int m_CountRecommend
        {
            get
            {
                return this.m_countRecommend;
            }
            set
            {
                this.m_countRecommend = value;
            }
        }

        public int m_CountWU
        {
            get
            {
                return this.m_countWU;
            }
            set
            {
                this.m_countWU = value;
            }
        }

        /// <summary>
        /// Only the disposing=true path does native work; with false, the method returns without
        /// touching the client or g_pItems. RPCClientUnInit runs before FreeItems, and g_pItems is
        /// set to null afterwards, so a repeated Dispose or a later ReleaseNativeResources call
        /// skips the free.
        /// </summary>
        protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                XRpcClient.RPCClientUnInit();
                if (XRpcClient.g_pItems != null)
                {
                    XRpcClient.FreeItems(XRpcClient.g_pItems);
                    XRpcClient.g_pItems = null;
                }
            }
        }

        /// <summary>
        /// Runs the native teardown, then tells the garbage collector not to finalize this object,
        /// since cleanup has already been done.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

namespace std
{
    using System;
    using System.Runtime;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A 16-byte block whose one long field covers only the first 8 bytes; Size reserves the rest,
    /// so managed code can hold a pointer to it without reading its contents.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
    internal struct exception_ptr
    {
        private long _storage;
        /// <summary>
        /// Copies only when destination is non-null, so a null destination makes the call a no-op.
        /// A null source is passed to the native copy as it is.
        /// </summary>
        [SpecialName]
        public static unsafe void CopyFrom(exception_ptr* destination, exception_ptr* source)
        {
            if (destination != null)
            {
                XRpcClient.__ExceptionPtrCopy(destination, source);
            }
        }

        /// <summary>
        /// Unlike CopyFrom, this forwards target with no null check.
        /// </summary>
        [SpecialName]
        public static unsafe void Destroy(exception_ptr* target)
        {
            XRpcClient.__ExceptionPtrDestroy(target);
        }
    }
}

/// <summary>
/// Each record below is an opaque block: StructLayout Size fixes the total byte count, and the one
/// private field covers only its start. For example, Size=0x1c gives 28 bytes, of which the int
/// fills 4; the rest is reached only by native code.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct NativeRecord28B
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), NativeCppClass, UnsafeValueType]
internal struct NativeRecord36
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=20), NativeCppClass]
internal struct NativeRecord20
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct NativeRecord28A
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x28), UnsafeValueType, NativeCppClass]
internal struct NativeRecord40
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x2b), UnsafeValueType, NativeCppClass]
internal struct NativeRecord43
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=12), NativeCppClass]
internal struct NativeRecord12
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x2f), UnsafeValueType, NativeCppClass]
internal struct NativeRecord47
{
    private long _storage;
}

/// <summary>
/// A 16-byte record with five nested 4-byte overlays. In each overlay, the explicit layout puts an
/// int at offset 0, and its nested 4-byte type holds a short in its first 2 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x10), UnsafeValueType, NativeCppClass]
internal struct _EVENT_DATA_DESCRIPTOR
{
    private long _storage;

    /// <summary>
    /// Same shape as PayloadIntA, B, D and E; only the type name differs.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size=4), NativeCppClass]
    internal struct PayloadIntC
    {
        [FieldOffset(0)]
        private int _value;
        [StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
        internal struct PayloadShortC
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size=4), NativeCppClass]
    internal struct PayloadIntD
    {
        [FieldOffset(0)]
        private int _value;
        [StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
        internal struct PayloadShortD
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size=4), NativeCppClass]
    internal struct PayloadIntB
    {
        [FieldOffset(0)]
        private int _value;
        [StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
        internal struct PayloadShortB
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size=4), NativeCppClass]
    internal struct PayloadIntA
    {
        [FieldOffset(0)]
        private int _value;
        [StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
        internal struct PayloadShortA
        {
            private short _value;
        }
    }

    [StructLayout(LayoutKind.Explicit, Size=4), NativeCppClass]
    internal struct PayloadIntE
    {
        [FieldOffset(0)]
        private int _value;
        [StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
        internal struct PayloadShortE
        {
            private short _value;
        }
    }
}

[StructLayout(LayoutKind.Sequential, Size=0x10), UnsafeValueType, NativeCppClass]
internal struct _EVENT_DESCRIPTOR
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct _EXCEPTION_POINTERS
{
    private long _storage;
}

/// <summary>
/// A 64-byte record whose nested EHParameters reserves 32 bytes; both expose nothing but their
/// size.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x40), NativeCppClass]
internal struct EHExceptionRecord
{
    private long _storage;
    [StructLayout(LayoutKind.Sequential, Size=0x20), CLSCompliant(false), NativeCppClass]
    public struct EHParameters
    {
        private long _storage;
    }
}

[StructLayout(LayoutKind.Sequential, Size=0x10), UnsafeValueType, NativeCppClass]
internal struct _GUID
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct _iobuf
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct _ldiv_t
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), UnsafeValueType, NativeCppClass]
internal struct _lldiv_t
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct _Mbstatet
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), UnsafeValueType, NativeCppClass]
internal struct _s__CatchableType
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), UnsafeValueType, NativeCppClass]
internal struct _s__RTTIBaseClassDescriptor
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=20), NativeCppClass]
internal struct _s__RTTIClassHierarchyDescriptor
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x24), NativeCppClass]
internal struct _s__RTTICompleteObjectLocator2
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x1c), NativeCppClass]
internal struct _s__ThrowInfo
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct __crt_locale_data_public
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct __crt_locale_pointers
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), UnsafeValueType, NativeCppClass]
internal struct __s_GUID
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x10), NativeCppClass]
internal struct __std_exception_data
{
    private long _storage;
}

/// <summary>
/// Size alone describes these item records, because the single int field maps none of their layout,
/// so Size must keep matching the native record exactly.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x488), UnsafeValueType, NativeCppClass]
internal struct _CurrentItem
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x24cc), UnsafeValueType, NativeCppClass]
internal struct _LOGITEM
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x18), NativeCppClass]
internal struct _SECURITY_ATTRIBUTES
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x12ce8), NativeCppClass, UnsafeValueType]
internal struct _SWITEM
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x48), NativeCppClass]
internal struct _TP_CALLBACK_ENVIRON_V3
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x410), NativeCppClass, UnsafeValueType]
internal struct _UpdateResultItem
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x30), NativeCppClass, UnsafeValueType]
internal struct stat
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=0x30), UnsafeValueType, NativeCppClass]
internal struct _stat64i32
{
    private long _storage;
}

/// <summary>
/// In the handle-sized types from here through HWND__, the field width equals Size (8 for long, 4
/// for int), so none of them reserves extra bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct NativeHandle8
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
internal struct HDC__
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct ICLRRuntimeHost
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct ICorRuntimeHost
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=8), NativeCppClass]
internal struct IUnknown
{
    private long _storage;
}

[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
internal struct HINSTANCE__
{
    private int _storage;
}

[StructLayout(LayoutKind.Sequential, Size=4), NativeCppClass]
internal struct HWND__
{
    private int _storage;
}

/// <summary>
/// Reserves 48 bytes, of which the long field covers only the first 8.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size=0x30), NativeCppClass]
internal struct tagMSG
{
    private long _storage;
}
