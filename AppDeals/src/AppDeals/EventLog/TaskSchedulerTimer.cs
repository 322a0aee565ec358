/*
 * Runs a callback once after a delay. The delay is tied to this source's token, and the
 * continuation runs only if the delay was not cancelled, so calling Dispose before the delay ends
 * stops the callback. Exceptions thrown by the callback are logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace AppDeals.EventLog
{
	internal sealed class TaskSchedulerTimer : CancellationTokenSource, IDisposable
	{
		internal TaskSchedulerTimer(TaskTimerCallback callback, object state, int dueTime, int period)
		{
			// Queue up the delay and then the callback
			Task.Delay(dueTime, Token).ContinueWith((t, s) =>
			{

				try
				{
					var tuple = (Tuple<TaskTimerCallback, object>)s;
					tuple.Item1(tuple.Item2);
				}
				catch (Exception e)
				{
					AppDeals.Utils.MiscUtils.WriteUnhandleExceptionLog(e, "Task");
				}
			},
			Tuple.Create(callback, state),
			CancellationToken.None,
			TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted | TaskContinuationOptions.ExecuteSynchronously,
			TaskScheduler.Default);
		}

		public void Dispose()
		{
			this.Cancel();
		}
	}
}
