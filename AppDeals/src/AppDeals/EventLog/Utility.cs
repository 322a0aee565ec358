/*
 * Batches log lines and appends them to per-day files in one folder. EnqueueJobs adds an item to a
 * shared queue and restarts a 500 ms one-shot timer when the queue becomes non-empty or reaches
 * 101 items. When the timer fires, the queue is drained and each line is written to its file under
 * a lock. The folder is chosen once, in the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Linq;
using Windows.Storage;

namespace AppDeals.EventLog
{
	using AppDeals.Utils;

	internal class Utility
	{
		private readonly IList<Task> _dispatchingTasks = new List<Task>();
		private Queue _OutputEventQueue;

		private string _location;
		private object _writeFileSectionLock = new object();

		private TaskSchedulerTimer _WriteEventTimer = null;

		protected readonly string TaldeNoWin32TempLogBasePATH = @"C:\ProgramData\BRIVERIA\TaldeNo\";
		protected readonly string LogDirectory = "log";

		private class LogFileItem
		{
			public string filename { get; set; }
			public string logStr { get; set; }
		};

		/// <summary>
		/// Waits for SettingLocation to finish so the folder is known before any write. Task.Run
		/// keeps the awaited work off the caller's context while it blocks.
		/// </summary>
		public Utility()
		{
			this._OutputEventQueue = new Queue();
			Task.Run(async () =>
			{
				try
				{
					await this.SettingLocation();
				}
				catch (Exception e)
				{

					MiscUtils.WriteUnhandleExceptionLog(e, "Dispatcher");
				}
			}).Wait();
		}

		/// <summary>
		/// Uses a log subfolder of the app's local data folder and creates it if needed. If that
		/// throws, it falls back to the fixed base path plus log, and if that also fails, _location
		/// stays unset.
		/// </summary>
		private async Task SettingLocation()
		{
			try
			{

				var folder = await ApplicationData.Current.LocalFolder.CreateFolderAsync(LogDirectory, CreationCollisionOption.OpenIfExists);

				this._location = folder.Path;
			}
			catch
			{
				try
				{
					string TaldeNoWin32TempLogwpPATH = TaldeNoWin32TempLogBasePATH + LogDirectory;
					if (!Directory.Exists(TaldeNoWin32TempLogwpPATH))
					{
						Directory.CreateDirectory(TaldeNoWin32TempLogwpPATH);
					}
					this._location = TaldeNoWin32TempLogwpPATH;
				}
				catch (Exception)
				{
				}
			}
		}

		public async Task EnqueueJobs(string message, string fileName)
		{
			await RunDispatchingTask(this.StoreIntoQueueAndDelayCloseFileAsync(message, fileName));
		}

		/// <summary>
		/// Appends to fileName_yyyyMMdd.log, named by the current UTC date. Before that it deletes
		/// only the file dated exactly seven days earlier, so older files are left in place. Any
		/// error drops the line.
		/// </summary>
		private void FileWrite(string message, string fileName)
		{
			try
			{
				var today = DateTime.UtcNow.Date;
				var nowfileName = string.Format("{0}_{1}.log", fileName, today.ToString("yyyyMMdd"));
				var lastWeek = today.AddDays(-7).ToString("yyyyMMdd");
				var lastWeekFileName = string.Format("{0}_{1}.log", fileName, lastWeek);

				try
				{

					if (File.Exists(_location + Path.DirectorySeparatorChar + lastWeekFileName))
					{
						File.Delete(_location + Path.DirectorySeparatorChar + lastWeekFileName);
					}
				}
				catch (Exception)
				{

				}

				var logfile = new FileStream((_location + Path.DirectorySeparatorChar + nowfileName), FileMode.Append);

				using (var recordWriter = new StreamWriter(logfile))
				{
					logfile.Seek(0, SeekOrigin.End);
					recordWriter.WriteLine(message);
					recordWriter.Flush();
				}
				logfile.Dispose();
			}
			catch (Exception)
			{

			}
		}

		/// <summary>
		/// Copies the queue and clears it under the queue lock, so new items can be enqueued while
		/// the writes run. The file lock keeps two flushes from writing at the same time.
		/// </summary>
		private void WriteEventTimerExpireHandler(Object state)
		{
			Task.Run(() =>
			{
				object[] objects = null;

				lock (this._OutputEventQueue)
				{
					objects = this._OutputEventQueue.ToArray();
					this._OutputEventQueue.Clear();
				}

				lock (this._writeFileSectionLock)
				{
					try
					{

						for (int i = 0; i < objects.Count(); i++)
						{
							var logobj = (LogFileItem)objects[i];
							if (!string.IsNullOrEmpty(logobj.logStr))
							{
								this.FileWrite(logobj.logStr, logobj.filename);
							}

						}
					}
					catch (Exception error)
					{
						MiscUtils.WriteUnhandleExceptionLog(error, "Task");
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
			catch (Exception e)
			{
				MiscUtils.WriteExceptionLog(e);
			}
			finally
			{
				lock (_dispatchingTasks)
				{
					_dispatchingTasks.Remove(newDispatchingTask);
				}
			}
		}

		private async Task StoreIntoQueueAndDelayCloseFileAsync(string message, string fileName)
		{
			var eventobj = new LogFileItem() { filename = fileName, logStr = message };

			await Task.Run(() =>
			{
				try
				{
					lock (this._OutputEventQueue)
					{
						this._OutputEventQueue.Enqueue(eventobj);

						// A count of 1 is the first item since the last flush. At 101 the running
						// timer is cancelled and a new one started, pushing the flush back another
						// 500 ms. Counts 2 to 100 leave the current timer running.
						if ((this._OutputEventQueue.Count == 1) || (this._OutputEventQueue.Count == 101))
						{
							if (this._WriteEventTimer != null)
							{
								this._WriteEventTimer.Dispose();
								this._WriteEventTimer = null;
							}

							this._WriteEventTimer = new TaskSchedulerTimer(WriteEventTimerExpireHandler, null, 500, 0);
						}
					}
				}
				catch (Exception error)
				{
					MiscUtils.WriteUnhandleExceptionLog(error, "Task");
				}
			});
		}
	}

}
