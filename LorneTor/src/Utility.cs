/*
 * Buffers log lines in memory and writes them in batches to per-day files in a "log" folder under
 * the app's local data. EnqueueJobs wraps each message in a LogFileItem, adds it to a shared queue
 * and arms a 500 ms one-shot TaskSchedulerTimer. When the timer fires, the handler snapshots the
 * queue, empties it and appends each line to its file. Construction sets the folder path, creating
 * the folder if missing, and removes log files at least eight whole days old. If the folder can't
 * be set, the path stays empty and every write is skipped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.Storage;
using Windows.System.Profile;
using System.Threading;

namespace LorneTor
{
    class Utility
    {
        string className = "Utility";

        #region Log File Part
        static String LogFolderName = "log";
        /// <summary>
        /// Static, so every Utility instance shares the folder path set by the latest
        /// SettingLocation call.
        /// </summary>
        static String LogFolderFullPath = string.Empty;

        private class LogFileItem
        {
            public String filename;
            public String logStr;
        }

        /// <summary>
        /// Holds EnqueueJobs tasks still in flight. Each task is added before it is awaited and
        /// removed when it finishes, whether or not it faulted.
        /// </summary>
        private readonly IList<Task> _dispatchingTasks = new List<Task>();
        /// <summary>
        /// Serialises file writes from this instance's timer handlers, so two of its flushes don't
        /// append at the same time.
        /// </summary>
        private object _writeFileSectionLock = new object();
        /// <summary>
        /// Non-generic queue of LogFileItem objects that also serves as the lock for enqueueing and
        /// snapshotting.
        /// </summary>
        private Queue _OutputEventQueue;
        /// <summary>
        /// The pending flush timer; it is only replaced while the queue lock is held.
        /// </summary>
        private TaskSchedulerTimer _WriteEventTimer;

        public Utility()
        {
            _OutputEventQueue = new System.Collections.Queue();

            try
            {
                // Order matters here: DeleteExpiredLogFiles returns at once if SettingLocation
                // left the path empty.
                SettingLocation();
                DeleteExpiredLogFiles();
            }
            catch (Exception)
            {
            }
        }

        private void SettingLocation()
        {
            try
            {
                //set path of LogFolderFullPath
                LogFolderFullPath = System.IO.Path.Combine(Windows.Storage.ApplicationData.Current.LocalFolder.Path, LogFolderName);
                if (!Directory.Exists(LogFolderFullPath))
                {
                    Directory.CreateDirectory(LogFolderFullPath);
                }
            }
            catch
            {
                LogFolderFullPath = string.Empty;
            }
        }

        public async Task EnqueueJobs(String message, String fileName)
        {
            await RunDispatchingTask(StoreIntoQueueAndDelayCloseFileAsync(message, fileName));
        }

        // "SoftwareUpdate_yyyyMMdd.log", "SoftwareUpdate_ErrorCode_yyyyMMdd.log"
        void FileWrite(String message, String fileName)
        {
            try
            {
                if(string.IsNullOrEmpty(LogFolderFullPath))
                    return;

                // The file name uses the UTC date while line timestamps use local time. Lines
                // written near local midnight can therefore go to a file dated the adjacent day.
                DateTime utcDate = DateTime.UtcNow.Date; // per day
                String LogFileFullPath = System.IO.Path.Combine(LogFolderFullPath, string.Format("{0}_{1}.log", fileName, utcDate.ToString(@"yyyyMMdd")));
                // Append mode creates the file if it is missing and positions the stream at its
                // end.
                using (FileStream fs = new FileStream(LogFileFullPath, System.IO.FileMode.Append))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        fs.Seek(0, SeekOrigin.End);
                        sw.WriteLine(message);
                        sw.Flush();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the thread pool. The queue is copied and cleared under its lock, and that lock
        /// is released before any disk I/O, so new messages can be queued during the write.
        /// </summary>
        private void WriteEventTimerExpireHandler(Object state)
        {
            Task.Run(() =>
            {
                object[] messageSnapshot = null;

                lock (_OutputEventQueue) 
                {
                    try
                    {
                        messageSnapshot = _OutputEventQueue.ToArray();
                        _OutputEventQueue.Clear();
                    }
                    catch (Exception)
                    {
                    }
                }

                lock(_writeFileSectionLock)
                {
                    try
                    {
                        for (int i = 0; i < messageSnapshot.Count(); i++)
                        {
                            LogFileItem logFileItem = messageSnapshot[i] as LogFileItem;
                            // Items with a null or empty line are skipped.
                            if(!string.IsNullOrEmpty(logFileItem.logStr))
                            {
                                FileWrite(logFileItem.logStr, logFileItem.filename);
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        private async Task RunDispatchingTask(Task newDispatchingTask)
        {
            lock (_dispatchingTasks)
            {
                _dispatchingTasks.Add(newDispatchingTask);
            }
            try
            {
                await newDispatchingTask;
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (_dispatchingTasks)
                {
                    _dispatchingTasks.Remove(newDispatchingTask);
                }
            }
        }

        private async Task StoreIntoQueueAndDelayCloseFileAsync(String message, String fileName)
        {
            var eventobj = new LogFileItem { filename = fileName, logStr = message };

            await Task.Run(() =>
            {
                lock (_OutputEventQueue)
                {
                    try
                    {
                        _OutputEventQueue.Enqueue(eventobj);
                        // The timer starts only when the queue goes from empty to one item, so
                        // items 2 to 100 ride on that timer. A burst is therefore written in one
                        // flush about 500 ms after its first message. Once more than 100 items are
                        // waiting, each new item disposes and recreates the timer, pushing the
                        // flush to 500 ms after the latest item.
                        if (_OutputEventQueue.Count == 1 || _OutputEventQueue.Count > 100)
                        {
                            if (_WriteEventTimer != null)
                            {
                                _WriteEventTimer.Dispose();
                                _WriteEventTimer = null;
                            }
                            _WriteEventTimer = new TaskSchedulerTimer(WriteEventTimerExpireHandler, null, 500, 0);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            });
        }

        void DeleteExpiredLogFiles()
        {
            try
            {
                if (string.IsNullOrEmpty(LogFolderFullPath))
                    return;

                String[] LogFileArray = { "SoftwareUpdate", "SoftwareUpdate_ErrorCode" };

                try
                {
                    DirectoryInfo logDirectoryInfo = new DirectoryInfo(LogFolderFullPath);

                    foreach (string file in LogFileArray)
                    {
                        // The "SoftwareUpdate_*.log" pattern also matches the
                        // "SoftwareUpdate_ErrorCode_" files, so those are examined by the first
                        // pass as well.
                        var logFileArray = logDirectoryInfo.GetFiles(file + "_*.log");
                        foreach(var logFile in logFileArray)
                        {
                            try
                            {
                                // Age is measured from the file's creation time, and Days counts
                                // whole days. A file 7 days and 23 hours old has Days 7 and is
                                // kept; one 8 days old is deleted. A file that can't be deleted is
                                // skipped, and the rest are still checked.
                                if((new System.TimeSpan(DateTime.Now.Ticks - logFile.CreationTime.Ticks)).Days > 7)
                                {
                                    logFile.Delete();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Log File Part
    }

    /// <summary>
    /// One-shot timer built on a Task.Delay bound to this source's token. After dueTime
    /// milliseconds, the callback runs with the given state on the thread that completes the delay.
    /// Dispose cancels the token, so a pending delay ends as canceled and NotOnCanceled prevents
    /// the callback from running. A callback that has already started is not stopped.
    /// </summary>
    internal sealed class TaskSchedulerTimer : CancellationTokenSource, IDisposable
    {
        internal TaskSchedulerTimer(TaskTimerCallback callback, object state, int dueTime, int period)
        {
            Task.Delay(dueTime, Token).ContinueWith((t, s) =>
            {
                // The callback and its state arrive as the continuation's state tuple rather than
                // through a captured closure.
                var tuple = (Tuple<TaskTimerCallback, object>)s;
                tuple.Item1(tuple.Item2); // invoke the callback
            },
            Tuple.Create(callback, state), CancellationToken.None,
            TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.ExecuteSynchronously,
            TaskScheduler.Default);
        }

        public void Dispose() 
        {
            Cancel();
        }
    }
}
