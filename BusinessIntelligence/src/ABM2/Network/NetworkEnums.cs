using System;
using System.Diagnostics.Contracts;
using System.Net.Http;
using ABM2.Network;
using ProtoBuf;

namespace ABM2.Network
{
    /// <summary>
    /// Codes below 100 belong to the transport layer and codes from 101 up to plugin handling; the
    /// explicit values keep them stable across both ends.
    /// </summary>
    public enum NetworkError
    {
        NO_ERROR = 0,

        /// <summary>
        /// Same code as NO_ERROR, under the name the registry replies are checked with.
        /// </summary>
        NONE = NO_ERROR,

        UNKNOWN = 1,

        NOT_SET_RESULT = 2,

        SOCKET_BUSY_TIMEOUT = 3,

        CONNECT_FAILED = 4,

        SEND_REQUEST_FAILED = 5,

        RECEIVED_REPLY_FAILED = 6,

        INVALID_REQUEST_ROLE = 7,

        /// <summary>
        /// Plugin errors start at 101 and leave a gap after the transport codes.
        /// </summary>
        PLUGIN_NO_SUPPORT = 101,

        INVALID_CORE_COMMAND = 102,

        PLUGIN_REPLY_FAILED = 103,
    }

    /// <summary>
    /// Network Rpc State.
    /// </summary>
    internal enum NetworkRpcState
    {
        /// <summary>
        /// Disconnect.
        /// </summary>
        Disconnect,

        /// <summary>
        /// Connecting.
        /// </summary>
        Connecting,

        /// <summary>
        /// Connected.
        /// </summary>
        Connected
    }

    /// <summary>
    /// Packet Type.
    /// </summary>
    public enum PacketType : byte
    {
        /// <summary>
        /// Connect and disconnect notices, which carry no packet type of their own.
        /// </summary>
        Unknown = 0x00,

        /// <summary>
        /// Communication validation.
        /// </summary>
        Validation = 0xEB,

        /// <summary>
        /// Request command action.
        /// </summary>
        Request = 0xE1,

        /// <summary>
        /// Reply command action.
        /// </summary>
        Reply = 0xE2,

        /// <summary>
        /// Progress state report.
        /// </summary>
        Progress = 0xE3,

        /// <summary>
        /// Used in Command Result to mark this content is URI Update.
        /// </summary>
        Update = 0xE4,
    }
}
