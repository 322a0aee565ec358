/*
 * Appends timestamped, level-tagged lines to log.txt in the app's local folder and is exported
 * through MEF as a shared ILogger. Init has to succeed first, because WriteLog does nothing while
 * _logFile is null. A one-slot semaphore serializes Reset, ReadLog and every append. As a result,
 * appended lines never interleave and the file cannot be replaced in the middle of a write. Each
 * level method writes only when CurrentLogLevel is numerically at or above that message's level,
 * and it blocks its caller until the append finishes.
 */
using GiftBox.Common;
using System;
using System.Threading.Tasks;
using Windows.Storage;
using System.Composition;
using System.Threading;

namespace CommonLib
{
    /// <summary>
    /// Shared makes the container hand every importer the same instance, so all of them use one
    /// semaphore and one file handle.
    /// </summary>
    [Export(typeof(ILogger))]
    [Shared]
    class Logger : ILogger
    {
        private const string LOG_FILE_NAME = "log.txt";
        private IStorageFile _logFile;
        /// <summary>
        /// With a capacity of one this acts as a mutex usable from async code. It is not reentrant,
        /// so code holding it must not call another method here that also takes it.
        /// </summary>
        private SemaphoreSlim _logFileAccessLocker;

        public LogLevel CurrentLogLevel { get; set; }

        public Logger()
        {
            _logFileAccessLocker = new SemaphoreSlim(1, 1);
            CurrentLogLevel = LogLevel.Error;
        }

        /// <summary>
        /// Returns false when the file cannot be opened or created, and the exception is discarded.
        /// Logging then stays silently off.
        /// </summary>
        public bool Init()
        {
            var ret = false;

            try
            {
                // OpenIfExists keeps the earlier content, so the log grows across launches until
                // Reset is called.
                _logFile = ApplicationData.Current.LocalFolder.CreateFileAsync(LOG_FILE_NAME, CreationCollisionOption.OpenIfExists)
                    .AsTask().Result;
                ret = true;
            }
            catch (Exception)
            {
            }

            return ret;
        }

        public void Reset()
        {
            _logFileAccessLocker.Wait();

            try
            {
                // ReplaceExisting empties the log. The lock is held so that no append is running
                // against the file being replaced.
                _logFile = ApplicationData.Current.LocalFolder.CreateFileAsync(LOG_FILE_NAME, CreationCollisionOption.ReplaceExisting)
                    .AsTask().Result;
            }
            finally
            {
                _logFileAccessLocker.Release();
            }
        }

        public string ReadLog()
        {
            var logContent = string.Empty;

            _logFileAccessLocker.Wait();

            try
            {
                logContent = FileIO.ReadTextAsync(_logFile)
                    .AsTask().Result;
            }
            finally
            {
                _logFileAccessLocker.Release();
            }

            return logContent;
        }

        public void Trace(string message)
        {
            if (CurrentLogLevel >= LogLevel.Trace)
            {
                // Wait makes logging synchronous, and a failed append reaches the caller wrapped
                // in an AggregateException.
                WriteLog(LogLevel.Trace, message).Wait();
            }
        }

        public void Debug(string message)
        {
            if (CurrentLogLevel >= LogLevel.Debug)
            {
                WriteLog(LogLevel.Debug, message).Wait();
            }
        }

        public void Info(string message)
        {
            if (CurrentLogLevel >= LogLevel.Info)
            {
                WriteLog(LogLevel.Info, message).Wait();
            }
        }

        public void Warn(string message)
        {
            if (CurrentLogLevel >= LogLevel.Warn)
            {
                WriteLog(LogLevel.Warn, message).Wait();
            }
        }

        public void Warn(string message, Exception ex)
        {
            if (CurrentLogLevel >= LogLevel.Warn)
            {
                WriteLog(LogLevel.Warn, message, ex).Wait();
            }
        }

        public void Error(string message)
        {
            if (CurrentLogLevel >= LogLevel.Error)
            {
                WriteLog(LogLevel.Error, message).Wait();
            }
        }

        public void Error(string message, Exception ex)
        {
            if (CurrentLogLevel >= LogLevel.Error)
            {
                WriteLog(LogLevel.Error, message, ex).Wait();
            }
        }

        /// <summary>
        /// The semaphore is released even if the append throws.
        /// </summary>
        private async Task WriteLog(LogLevel logLevel, string msg, Exception ex = null)
        {
            if (_logFile != null)
            {
                // The calling methods block on this task, so resuming off the captured context
                // keeps the continuation from needing that blocked context.
                await _logFileAccessLocker.WaitAsync().ConfigureAwait(false);

                // The line format is timestamp, tab, level name, tab, message. An Error with the
                // message "save failed" and an exception message "x" gives "...\tError\tsave
                // failed, exception: x".
                var msgContent = $"{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}\t{logLevel.ToString()}\t{msg}";
                if (ex != null)
                {
                    // Only the exception message is logged, without the stack trace or inner
                    // exceptions.
                    msgContent += $", exception: {ex.Message}";
                }
                msgContent += "\r\n";

                try
                {
                    await FileIO.AppendTextAsync(_logFile, msgContent).AsTask().ConfigureAwait(false);
                }
                finally
                {
                    _logFileAccessLocker.Release();
                }
            }
        }
    }
}
