/*
 * Records BI events as text appended to files. BISendEvent builds an event string and passes it to
 * EnqueueJobs. With a file name, the string is queued in IOStaff.OutputEventQueue and a 500 ms
 * timer writes the batch. Without a file name, the string is taken as a file to close, renaming
 * its .rcd ending to .abi. InitTimer starts a new .rcd file named by UTC ticks, writes a
 * configuration header, and arms a 20-minute timer that closes that file and calls InitTimer
 * again, so files rotate. Nothing is recorded until IOStaff.IsConfig is true.
 */
using BusinessIntelligence.Collection;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Windows.Foundation;
using Windows.Storage;

namespace JalleMex.Collection.Recorder
{
    public class RecorderStrategyV1 : AbstractRecorderStrategy
    {
        private const string ClassName = "RecorderStrategyV1";

        #region __Constructor__
        public RecorderStrategyV1(RecoderIOStaff ioStaff) : base(ioStaff) { }
        #endregion
        #region __Public_Funcs__
        /// <summary>
        /// Events go to the current IOStaff.FileName. InitTimer must have set it first, or
        /// EnqueueJobs sees an empty name and takes the event string as a file to close.
        /// </summary>
        public async override Task<BIErrorCode> BISendEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1)
        {
            return await EnqueueJobs(BIEventDataBuilder.EventDataBuilder(subject, category, action, page, appId, label, count), IOStaff.FileName);
        }
        public async override Task<BIErrorCode> EnqueueJobs(string @params, string fileName)
        {
            if (IOStaff.IsConfig)
            {
                // The file name picks the path. An empty or null name sends @params down the
                // close-and-rename path; any other name queues @params as event text for that
                // file.
                return await RunDispatchingTask(string.IsNullOrEmpty(fileName) ? CloseWritingFileAsync(@params) : StoreIntoQueueAndDelayCloseFileAsync(@params, fileName));
            }
            else
            {
                return BIErrorCode.Uninit;
            }
        }
        public async override Task InitTimer()
        {
            _startTime = DateTime.UtcNow;
            // For example, ticks 638000000000000000 give "\638000000000000000.rcd". The leading
            // backslash is what joins it to IOStaff.Location below.
            IOStaff.FileName = string.Format(@"\{0}{1}", _startTime.Ticks, RCD);
            try
            {
                // CreateNew throws if the file already exists. The empty catch swallows that, and
                // the finally block still arms the timer.
                using (FileStream sf = new FileStream(IOStaff.Location + IOStaff.FileName, FileMode.CreateNew))
                {
                    sf.Seek(0, SeekOrigin.End);
                    var eventbytes = BIEventDataBuilder.EventConfigBuilder(UserConfiguration.Context);
                    var bytes = Encoding.UTF8.GetBytes(eventbytes);
                    await sf.WriteAsync(bytes, 0, bytes.Length);
                }
            }
            catch (Exception) { }
            finally
            {
                // TaskSchedulerTimer.Dispose cancels, so a pending expiry of the old timer never
                // fires once it is replaced.
                if (_changeFileNameTimer != null)
                {
                    _changeFileNameTimer.Dispose();
                    _changeFileNameTimer = null;
                }
                int interval = 1200000;//set timer interval 20 min
                // The timer fires once, so rotation goes on only because TimerExpireHandler calls
                // InitTimer again.
                _changeFileNameTimer = new TaskSchedulerTimer(new TaskTimerCallback(TimerExpireHandler), null, interval, 0);
            }

        }


        #endregion

        #region __Private_Func__

        /// <summary>
        /// The close runs first, while IOStaff.FileName still names the old file; InitTimer then
        /// replaces the name. Wait blocks the timer callback until both steps finish.
        /// </summary>
        private void TimerExpireHandler(Object state)
        {
            Task.Run(async () =>
            {
               await EnqueueJobs(IOStaff.FileName, null);
               await InitTimer();
            }).Wait();
        }
        #endregion
        #region __Customzed_Configuration__
        /// <summary>
        /// Wraps the queuing of a configuration event as an IAsyncOperation, writing it into the
        /// current file.
        /// </summary>
        protected IAsyncOperation<BIErrorCode> CustomerConfiguration()
        {
            return Task.Run(async () =>
            {
                return await EnqueueJobs(BIEventDataBuilder.EventConfigBuilder(UserConfiguration.Context), IOStaff.FileName);
            }).AsAsyncOperation();

        }
        /// <summary>
        /// Acts only when recording is configured and the context has InitRpcService set. A sender
        /// that is not a UserConfiguration is ignored.
        /// </summary>
        private async void CustomerConfiguration(object sender, EventArgs e)
        {
            if (IOStaff.IsConfig && UserConfiguration.Context.InitRpcService)
            {
                UserConfiguration config = sender as UserConfiguration;
                if (null != config) await Task.Run(async () => await EnqueueJobs(BIEventDataBuilder.EventConfigBuilder(config), IOStaff.FileName)).AsAsyncOperation();
            }
        }
        #endregion
        #region __Close_BI_Recorder__
        public void Close()
        {
            // Close does nothing while IsConfig is false.
            if (!IOStaff.IsConfig) return;
            // The lock serializes concurrent Close calls. The first call nulls the timer, so later
            // calls skip the final close. If InitTimer never ran, there is no timer and no file is
            // closed.
            lock (_closeRecorderLock)
            {
                try
                {
                    if (_changeFileNameTimer != null)
                    {
                        _changeFileNameTimer.Cancel();
                        _changeFileNameTimer.Dispose();
                        _changeFileNameTimer = null;
                        Task.Run<BIErrorCode>(async () => await EnqueueJobs(IOStaff.FileName, null)).Wait();
                    }
                }
                catch (Exception) { }
            }
        }
        #endregion
        #region __Write_Bi_File__
        /// <summary>
        /// The queue is copied and cleared under its lock, so new events can be queued while this
        /// batch is written. The stream is reopened only when the file name changes. For example,
        /// [A:e1, A:e2, B:e3] opens A once, writes e1 and e2, then closes A and opens B. Items for
        /// IOStaff.LastCloseFileName, or with empty text, are skipped.
        /// </summary>
        private void WriteEventTimerExpireHandler(object state)
        {
            Task.Run(() =>
            {
                FileStream fs = null;
                string filename = "";
                object[] arrTasks = null;
                lock (IOStaff.OutputEventQueue)
                {
                    arrTasks = IOStaff.OutputEventQueue.ToArray();
                    IOStaff.OutputEventQueue.Clear();
                }
                lock (_writeFileSectionLock)
                {
                    try
                    {
                        for (int i = 0; i < arrTasks.Count(); i++)
                        {
                            EventStringToFileItem p = arrTasks[i] as EventStringToFileItem;
                            if (IOStaff.LastCloseFileName == p.filename || string.IsNullOrEmpty(p.eventstring)) continue;
                            if (filename != p.filename)
                            {
                                if (fs != null)
                                {
                                    fs.Flush();
                                    fs.Dispose();
                                    fs = null;
                                }
                                filename = p.filename;
                                // Append creates the file if it does not exist and positions
                                // writes at its end.
                                fs = new FileStream(IOStaff.Location + filename, FileMode.Append);
                            }
                            if (fs != null)
                            {
                                fs.Seek(0, SeekOrigin.End);
                                fs.Write(Encoding.UTF8.GetBytes(p.eventstring), 0, Encoding.UTF8.GetBytes(p.eventstring).Length);
                            }
                        }
                        // When every item was skipped, fs is still null at this point, and the
                        // resulting exception ends in the catch block below.
                        fs.Flush();
                        fs.Dispose();
                        fs = null;
                    }
                    catch (Exception)
                    {
                        // The batch was already removed from the queue, so items not yet written
                        // are dropped after a failure.
                        if (fs != null)
                        {
                            fs.Dispose();
                            fs = null;
                        }
                    }
                }
            });
        }
        #endregion

        #region __Local_Func__
        /// <summary>
        /// A flush timer is armed when this enqueue makes the count 1. Enqueues 2 to 100 reuse that
        /// timer. From 101 on, each enqueue replaces it with a fresh 500 ms timer. Success is
        /// returned once the item is queued, before anything is written.
        /// </summary>
        private async Task<BIErrorCode> StoreIntoQueueAndDelayCloseFileAsync(string param, string fileName)
        {
            EventStringToFileItem eventobj = new EventStringToFileItem() { filename = fileName, eventstring = param };
            await Task.Run(() =>
            {
                lock (IOStaff.OutputEventQueue)
                {
                    IOStaff.OutputEventQueue.Enqueue(eventobj);
                    if ((IOStaff.OutputEventQueue.Count == 1) || (IOStaff.OutputEventQueue.Count > 100))
                    {
                        if (_WriteEventTimer != null)
                        {
                            _WriteEventTimer.Dispose();
                            _WriteEventTimer = null;
                        }
                        int interval = 500;//500 ms;
                        _WriteEventTimer = new TaskSchedulerTimer(new TaskTimerCallback(WriteEventTimerExpireHandler), null, interval, 0);
                    }
                }
            });
            return BIErrorCode.Success;
        }
        /// <summary>
        /// LastCloseFileName is set before the rename, so queued events for this file are skipped
        /// by the writer. Every ".rcd" in the name becomes ".abi". If that .abi file already
        /// exists, the target is built with a "1_" prefix instead.
        /// </summary>
        private async Task<BIErrorCode> CloseWritingFileAsync(string filename)
        {
            return await Task.Run(() =>
            {
                BIErrorCode ret = BIErrorCode.Success;
                try
                {
                    if (!string.IsNullOrEmpty(filename))
                    {
                        IOStaff.LastCloseFileName = filename;
                        if (File.Exists(IOStaff.Location + filename.Replace(RCD, ABI)))
                        {
                            File.Move(IOStaff.Location + filename, (IOStaff.Location + "1_" + filename.Replace(RCD, ABI)));
                        }
                        else
                        {
                            File.Move(IOStaff.Location + filename, (IOStaff.Location + filename.Replace(RCD, ABI)));
                        }
                    }
                    else
                    {
                        // An empty file name returns ArgumentError without touching the disk.
                        ret = BIErrorCode.ArgumentError;
                    }
                }
                catch (Exception)
                {
                    ret = BIErrorCode.FileIoError;
                }
                return ret;
            });
        }
        #endregion

        #region __Private_filed__
        /// <summary>
        /// _changeFileNameTimer drives file rotation and _WriteEventTimer drives the queued writes.
        /// RCD marks a file still being written and ABI marks a closed one.
        /// </summary>
        TaskSchedulerTimer _changeFileNameTimer;
        TaskSchedulerTimer _WriteEventTimer;
        DateTime _startTime;
        readonly string RCD = ".rcd";
        protected string ABI = ".abi";
        object _closeRecorderLock = new object();
        object _writeFileSectionLock = new object();
        #endregion
        /// <summary>
        /// Pairs each event with the file name current when it was queued, so a later rotation does
        /// not redirect it.
        /// </summary>
        private class EventStringToFileItem
        {
            public string filename;
            public string eventstring;
        }
    }
}
