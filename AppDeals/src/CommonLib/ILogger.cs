/*
 * Defines the log severity levels and a logger contract with init, reset, read-back and per-level
 * writes.
 */
using System;

namespace CommonLib
{
    /// <summary>
    /// Byte-backed levels rise in verbosity from Error at 0 to Trace at 4.
    /// </summary>
    public enum LogLevel : byte
    {
        Error = 0,
        Warn,
        Info,
        Debug,
        Trace,
    }

    interface ILogger
    {
        LogLevel CurrentLogLevel { get; set; }
        bool Init();
        void Reset();
        string ReadLog();
        void Trace(string message);
        void Debug(string message);
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception ex);
        void Error(string message);
        void Error(string message, Exception ex);
    }
}
