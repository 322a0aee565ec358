using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FensaBex
{
    /// <summary>
    /// Members that 016 and 017 call: version and support checks, the item and history lists, update
    /// requests, trace output and the generic command channel. Each calls the native client like the rest.
    /// </summary>
    public sealed partial class ALU_RPCClientRT
    {
        /// <summary>
        /// Reads the service version into m_ServiceVersion. When the service gives none, the last value
        /// stays ("0.0.0.0" at first), which callers read as "no service".
        /// </summary>
        public uint GetALUServiceVersion()
        {
            string version;
            uint ret = XRpcClient.RPCClientGetALUServiceVersion(out version);
            if (!string.IsNullOrEmpty(version))
            {
                this.m_serviceVersion = version;
            }
            return ret;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsSupported()
        {
            return XRpcClient.RPCClientIsSupported();
        }

        /// <summary>
        /// Fills m_Items with every item the service knows and counts them by severity.
        /// </summary>
        public uint GetALUInitialLists()
        {
            XRpcClient.SWITEM[] items;
            uint ret = XRpcClient.RPCClientGetALUInitialLists(out items);
            this.SetItems(items);
            return ret;
        }

        /// <summary>
        /// Fills m_Items with the items that can be installed now and counts them by severity.
        /// </summary>
        public uint GetUpgradableItems([MarshalAs(UnmanagedType.U1)] bool runningMode)
        {
            XRpcClient.SWITEM[] items;
            uint ret = XRpcClient.RPCClientGetUpgradableItems(runningMode, out items);
            this.SetItems(items);
            return ret;
        }

        /// <summary>
        /// Fills m_WUItems: "name:::important" records joined by "@@@".
        /// </summary>
        public uint GetWUInitialLists()
        {
            string wuItems;
            uint ret = XRpcClient.RPCClientGetWUInitialLists(out wuItems);
            this.m_wuItems = wuItems;
            return ret;
        }

        /// <summary>
        /// Fills m_WULogItems ("@@@"-joined records) and returns their number; 0 when there are none.
        /// </summary>
        public uint GetWULogLists()
        {
            string wuLogItems;
            uint ret = XRpcClient.RPCClientGetWULogLists(out wuLogItems);
            this.m_wuLogItems = wuLogItems;
            return ret;
        }

        /// <summary>
        /// Reads history record number index into m_LogItem.
        /// </summary>
        public uint GetLogItem(int index)
        {
            XRpcClient.LOGITEM item;
            uint ret = XRpcClient.RPCClientGetLogItem(unchecked((uint) index), out item);
            LOGITEM_RT logItem = new LOGITEM_RT();
            logItem.bType = item.bType;
            logItem.blSuccess = item.blSuccess;
            logItem.wszName = item.wszName;
            logItem.wszDescription = item.wszDescription;
            logItem.wszVersion = item.wszVersion;
            logItem.bSeverify = item.bSeverify;
            logItem.wszRTime = item.wszRTime;
            logItem.wszDoc = item.wszDoc;
            logItem.dwTime = item.dwTime;
            this.m_logItem = logItem;
            return ret;
        }

        /// <summary>
        /// Asks the service to update the first count items of m_UpdateItems.
        /// </summary>
        public uint AddUpdateRequest(int requestType, [MarshalAs(UnmanagedType.U1)] bool runningMode, uint count)
        {
            XRpcClient.SWITEM[] items = new XRpcClient.SWITEM[count];
            for (int i = 0; i < items.Length; i++)
            {
                SWITEM_RT p = this.m_updateitems[i];
                items[i].wszName = p.wszName;
                items[i].wszTitle = p.wszTitle;
                items[i].wszDescription = p.wszDescription;
                items[i].wszDestPath = p.wszDestPath;
                items[i].wszVersion = p.wszVersion;
                items[i].nIndex = p.nIndex;
                items[i].bIsSpecial = p.bIsSpecial;
                items[i].bIsSpecial2 = p.bIsSpecial2;
                items[i].bSeverity = p.bSeverity;
                items[i].bType = p.bType;
                items[i].dwReleaseTime = p.dwReleaseTime;
                items[i].dwSize = p.dwSize;
            }
            return XRpcClient.RPCClientAddUpdateRequest(requestType, runningMode, count, items);
        }

        public void TraceOutput(AluLogLevel level, string message)
        {
            XRpcClient.RPCClientTraceOutput((int) level, message);
        }

        /// <summary>
        /// Sends command cmd with command_buffer (request and reply) and parameter. On a reply too big
        /// for the buffer the service returns 8 and writes the needed size into size.
        /// </summary>
        public long RpcCmdRequest(long ticket, long cmd, ref uint size, byte[] command_buffer, byte[] parameter)
        {
            return XRpcClient.RPCClientRpcCmdRequest(ticket, cmd, ref size, command_buffer, parameter);
        }

        /// <summary>
        /// Overload for callers that pass no parameter buffer.
        /// </summary>
        public long RpcCmdRequest(long ticket, long cmd, ref uint size, byte[] command_buffer)
        {
            return this.RpcCmdRequest(ticket, cmd, ref size, command_buffer, null);
        }

        /// <summary>
        /// Replaces m_Items with copies of the native items; severity 0 counts as recommended, any
        /// other value as critical.
        /// </summary>
        private void SetItems(XRpcClient.SWITEM[] items)
        {
            List<SWITEM_RT> list = new List<SWITEM_RT>();
            int countCritical = 0;
            int countRecommend = 0;
            if (items != null)
            {
                foreach (XRpcClient.SWITEM p in items)
                {
                    SWITEM_RT item = new SWITEM_RT();
                    item.wszName = p.wszName;
                    item.wszTitle = p.wszTitle;
                    item.wszDescription = p.wszDescription;
                    item.wszDestPath = p.wszDestPath;
                    item.wszVersion = p.wszVersion;
                    item.nIndex = p.nIndex;
                    item.bIsSpecial = p.bIsSpecial;
                    item.bIsSpecial2 = p.bIsSpecial2;
                    item.bSeverity = p.bSeverity;
                    item.bType = p.bType;
                    item.dwReleaseTime = p.dwReleaseTime;
                    item.dwSize = p.dwSize;
                    if (item.bSeverity == 0)
                    {
                        countRecommend++;
                    }
                    else
                    {
                        countCritical++;
                    }
                    list.Add(item);
                }
            }
            this.m_items = list;
            this.m_countCritical = countCritical;
            this.m_countRecommend = countRecommend;
        }
    }
}
