/*
 * Writes each log message twice: as an event through the platform's event tracing, and as a
 * timestamped text line handed to a Utility queue that later appends it to a daily file. Callers
 * use the shared Instance. FunctionInner and FunctionException are async void, so callers cannot
 * await them, and any failure in either path is dropped.
 */
using System.Threading.Tasks;
using System.Diagnostics.Tracing;

namespace AppDeals.EventLog
{
	[EventSource(Name = "AppDeals", Guid = "6f6cf73e-1f92-5879-f220-c4c19b7e2071")]
	public class AppDealsEventSource : EventSource
	{
		private Utility _util;

		/// <summary>
		/// Lazy builds the single instance on the first read of Instance, and that read also blocks
		/// once while Utility picks its log folder.
		/// </summary>
		private static System.Lazy<AppDealsEventSource> lazyObj = new System.Lazy<AppDealsEventSource>();
		public static AppDealsEventSource Instance
		{
			get { return lazyObj.Value; }
		}

		public AppDealsEventSource()
		{
			this._util = new Utility();
		}

		/// <summary>
		/// The trace event is written before the file line is queued, so a failure in the event
		/// write also skips the file line.
		/// </summary>
		public async void FunctionInner(string className, string msg, string funcName)
		{
			try
			{
				this.writeNormalEvent(className, msg, funcName);
				await this.writeNormalEventToFile(className, msg, funcName);
			}
			catch
			{

			}
		}

		public async void FunctionException(string className, string msg, string funcName, string stackTrace)
		{
			try
			{
				this.writeExceptionEvent(className, msg, funcName, stackTrace);
				await this.writeExceptionEventToFile(className, msg, funcName, stackTrace);
			}
			catch
			{

			}
		}

		/// <summary>
		/// The id in the Event attribute must equal the id passed to WriteEvent inside the method.
		/// </summary>
		[Event(2072)]
		void writeNormalEvent(string className, string msg, string funcName)
		{
			WriteEvent(2072, className, msg, funcName);
		}
		[Event(2073)]
		void writeExceptionEvent(string className, string msg, string funcName, string stackTrace)
		{
			WriteEvent(2073, className, msg, funcName, stackTrace);
		}

		private async Task writeNormalEventToFile(string className, string msg, string funcName)
		{
			string timeToWrite = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			string writeString = string.Format("[{0}] className={1} | message={2} | funcName={3}", timeToWrite, className, msg, funcName);

			await this._util.EnqueueJobs(writeString, "AppDeals");
		}
		private async Task writeExceptionEventToFile(string className, string msg, string funcName, string stackTrace)
		{
			string timeToWrite = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
			string writeString = string.Format("[{0}] className={1} | message={2} | stackTrace={3} | funcName={4}", timeToWrite, className, msg, stackTrace, funcName);

			await this._util.EnqueueJobs(writeString, "AppDeals");
		}
	}
}
