/*
 * Watches one registry key, including its subtree, and raises RegChanged whenever a value under it
 * is set. Start launches a single background thread under a lock. That thread opens the key, arms
 * a one-shot asynchronous notification and waits on either the change event or a terminate event.
 * Stop sets the terminate event and joins the thread. The thread clears _thread when it ends, so
 * Start can launch it again. Dispose stops the thread and then blocks any later Start or Stop.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;

namespace RegistryUtils
{
    /// <summary>
    /// Monitors changes in the registry
    /// </summary>
    public class RegistryMonitor : IDisposable
    {
        /// <summary>
        /// Registry key access permissions
        /// </summary>
        private const int KEY_QUERY_VALUE = 1;
        /// <summary>
        /// The combined access mask passed to RegOpenKeyEx is 131072 + 1 + 16 = 131089; KEY_NOTIFY
        /// is required for change notification.
        /// </summary>
        private const int KEY_NOTIFY = 16;
        private const int STANDARD_RIGHTS_READ = 131072;

        private const string ClassName = "HwAdjustPage-RegMon";

        /// <summary>
        /// Predefined root-key handles given as signed values so they sign-extend correctly in a
        /// 64-bit IntPtr.
        /// </summary>
        private static readonly IntPtr HKEY_CURRENT_USER = new IntPtr(-2147483647);
        private static readonly IntPtr HKEY_LOCAL_MACHINE = new IntPtr(-2147483646);

        private IntPtr _registryHive;
        private string _registrySubName;
        private Thread _thread;
        private bool _disposed;
        private readonly object _threadLock = new object();
        private readonly System.Threading.ManualResetEvent _eventTerminate = new System.Threading.ManualResetEvent(false);
        private int _regFilter = 4/*REG_NOTIFY_CHANGE_LAST_SET*/;

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegOpenKeyEx(IntPtr hKey, string subKey, uint options, int samDesired, out IntPtr phkResult);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegNotifyChangeKeyValue(IntPtr hKey, bool bWatchSubtree, int dwNotifyFilter, IntPtr hEvent, bool fAsynchronous);
        
        [DllImport("advapi32.dll", SetLastError = true)]
        static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// Event raised when the registry key has changed
        /// </summary>
        public event EventHandler RegChanged;

        /// <summary>
        /// Runs on the monitor thread, not the UI thread, and passes null EventArgs to handlers.
        /// </summary>
        protected virtual void OnRegChanged()
        {
            if (RegChanged != null)
                RegChanged(this, null);
        }

        /// <summary>
        /// Event raised when an error occurs
        /// </summary>
        public event ErrorEventHandler Error;

        protected virtual void OnError(Exception e)
        {
            if (Error != null)
                Error(this, new System.IO.ErrorEventArgs(e));
        }

        /// <summary>
        /// Monitors changes in the registry
        /// </summary>
        /// <param name="subKey">SubKey</param>
        /// <param name="nType">nType, 1 = HKEY_CURRENT_USER; other = HKEY_LOCAL_MACHINE</param>
        public RegistryMonitor(string subKey,int nType)
        {
            // Any nType other than 1, including 0 or negative values, selects HKEY_LOCAL_MACHINE.
            if (nType == 1) _registryHive = HKEY_CURRENT_USER; else _registryHive = HKEY_LOCAL_MACHINE;
            _registrySubName = subKey;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Stop runs before _disposed is set, because Stop returns early once the monitor is
            // disposed.
            Stop();
            _disposed = true;

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Start monitoring for changes
        /// </summary>
        public void Start()
        {
            if (_disposed)
            {
                WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "[Start] already disposed.", "Start");
                return;
            }

            lock (_threadLock)
            {
                // The null check under the lock keeps repeated Start calls from creating a second
                // thread.
                if (_thread == null)
                {
                    _eventTerminate.Reset();
                    _thread = new Thread(MonitorThread);
                    _thread.IsBackground = true;
                    _thread.Start();
                }
            }
        }

        /// <summary>
        /// Stops the registry monitoring thread
        /// </summary>
        public void Stop()
        {
            if (_disposed)
            {
                WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "[Stop] already disposed.", "Stop");
                return;
            }

            lock (_threadLock)
            {
                Thread thread = _thread;
                if (thread != null)
                {
                    _eventTerminate.Set();
                    // Join is called while the lock is held, so a concurrent Start waits until the
                    // thread has ended.
                    thread.Join();
                }
            }
        }

        private void MonitorThread()
        {
            try
            {
                ThreadLoop();
            }
            catch (Exception e)
            {
                WpfApp1.CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "MonitorThread");
                OnError(e);
            }
            // Clearing _thread after the loop lets a later Start create a fresh thread.
            _thread = null;
        }

        private void ThreadLoop()
        {
            IntPtr _regKey = IntPtr.Zero;
            int ret = RegOpenKeyEx(_registryHive, _registrySubName, 0, STANDARD_RIGHTS_READ | KEY_QUERY_VALUE | KEY_NOTIFY, out _regKey);
            // On an open failure, the thread logs the code and ends without raising Error.
            if (ret != 0)
            {
                WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "RegOpenKeyEx failed, ret " + ret, "ThreadLoop");
                return;
            }
            try
            {

                // The event has a system-wide name, so another process using the same name shares
                // this event.
                EventWaitHandle notifyEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "TaldeNo HWSetting TouchPad Change Event");

                WaitHandle[] waitHandles = new WaitHandle[] { notifyEvent, this._eventTerminate };
                while (!_eventTerminate.WaitOne(0, true))
                {
                    // Each registration fires only once, so it is re-armed on every pass. The true
                    // argument means subtree changes are reported too.
                    ret = RegNotifyChangeKeyValue(_regKey, true, _regFilter, notifyEvent.Handle, true);

                    if (ret != 0)
                    {
                        WpfApp1.CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "RegNotifyChangeKeyValue failed, ret " + ret, "ThreadLoop");
                    }
                    // Index 0 means the key changed. Index 1 means terminate, and the loop
                    // condition then ends the loop.
                    if (WaitHandle.WaitAny(waitHandles) == 0)
                    {
                        OnRegChanged();
                        // The event uses manual reset, so it must be cleared before the next wait
                        // or WaitAny would return at once.
                        notifyEvent.Reset();
                    }
                }
            }
            finally
            {
                // Closes the key handle on every exit from the loop, including after an exception.
                if (_regKey != IntPtr.Zero)
                {
                    RegCloseKey(_regKey);
                }
            }
        }
    }
}
