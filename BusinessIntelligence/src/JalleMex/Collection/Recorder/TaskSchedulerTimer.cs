/*
 * A one-shot timer built on CancellationTokenSource. The constructor starts Task.Delay for dueTime
 * on the object's own token and, when the delay completes, calls the callback once with state on
 * the default task scheduler. Cancelling before the delay ends, including through Dispose, skips
 * the callback.
 */
using System;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;

namespace JalleMex.Collection.Recorder
{
    internal sealed class TaskSchedulerTimer : CancellationTokenSource, IDisposable
    {
        internal TaskSchedulerTimer(TaskTimerCallback callback, Object state, int dueTime, int period)
        {
            // NotOnCanceled skips the callback after Cancel. ExecuteSynchronously runs the
            // callback on the thread that completes the delay.
            Task.Delay(dueTime, Token).ContinueWith((t, s) => // Ignore the "t" argument passed to this lambda.
            {
                Tuple<TaskTimerCallback, Object> tuple = (Tuple<TaskTimerCallback, Object>)s;
                tuple.Item1(tuple.Item2);
            }, Tuple.Create(callback, state), CancellationToken.None,
                TaskContinuationOptions.NotOnFaulted |
                TaskContinuationOptions.NotOnCanceled |
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default); // Use default task scheduler to avoid deadlock.
        }

        /// <summary>
        /// Dispose only calls Cancel. Because the class lists IDisposable again, a call through
        /// IDisposable also reaches this method.
        /// </summary>
        public void Dispose()
        {
            this.Cancel();
        }
    }
}
