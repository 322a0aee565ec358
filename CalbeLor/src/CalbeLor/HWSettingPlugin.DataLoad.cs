/*
 * Gathers the hardware-setting plugin's data in the background and writes OLED care logs. Each of
 * the three loaders is shaped as an object-taking callback and ends by setting a public done flag
 * (bV1LoadDone, then bV2LoadDone with bIntelDone, then bIntelCVFDone) that other code can poll.
 * The Intel and CVF loaders either run the sensor check themselves or wait up to about ten seconds
 * for an init call already in progress. OLED care entries go to a local log and to a shared log
 * under the common app path, and the shared log's permissions are widened when it did not exist
 * before.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using VelraLio;
using LorneTor.Service;
using Windows.Storage;
using WpfApp1.CydaVia;

namespace CalbeLor
{
	internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
	{
		/// <summary>
		/// Appends one timestamped entry to the local OLED care log, then one to the shared log.
		/// The same timestamp is used for both entries.
		/// </summary>
		private async Task WriteOLEDCareLogAsync(string LogInfor)
		{
			MetroEventSource.Log.FunctionInAndOut("HWSettingPlugin", InAndOut.In, "WriteOLEDCareLogAsync");
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", LogInfor, "WriteOLEDCareLogAsync");
			try
			{
				string folder = "log";
				string fileName = "HardwareSettings_OLEDCare.log";
				DateTime timestamp = DateTime.Now;
				string LogContent = string.Format("[{0}] {1}\r\n", timestamp.ToString("yyyy/MM/dd HH:mm:ss"), LogInfor);
				StorageFolder wpfFolder;
				// Under UWP the local log lives in a "log" subfolder of the app's local folder;
				// otherwise it sits beside the executing assembly.
				if (HWSettingPlugin.g_bRunInUWP)
				{
					wpfFolder = await HWSettingPlugin.UWPLocalFolder.CreateFolderAsync(folder, CreationCollisionOption.OpenIfExists);
				}
				else
				{
					wpfFolder = await StorageFolder.GetFolderFromPathAsync(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
				}
				// Entries prefixed "Init:" (case-insensitive) are written only while the local log
				// does not yet exist, so each install records its init entry once. The early
				// return also skips the shared log.
				if (string.Compare(LogInfor.Substring(0, 5), "Init:", true) == 0)
				{
					if (await wpfFolder.TryGetItemAsync(fileName) != null)
					{
						MetroEventSource.Log.FunctionInner("HWSettingPlugin", "File exist, not write init.", "WriteOLEDCareLogAsync");
						return;
					}
					MetroEventSource.Log.FunctionInner("HWSettingPlugin", "File not exist, write init.", "WriteOLEDCareLogAsync");
				}
				await FileIO.AppendTextAsync(await wpfFolder.CreateFileAsync(fileName, CreationCollisionOption.OpenIfExists), LogContent);
				MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Save program data....", "WriteOLEDCareLogAsync");
				string folderPath = HWSettingPlugin.g_strCommonAppPath + "\\BRIVERIA\\BRIVERIA System Control Interface\\log";
				MetroEventSource.Log.FunctionInner("HWSettingPlugin", "folder:" + folderPath, "WriteOLEDCareLogAsync");
				string fileFullPath = folderPath + "\\" + fileName;
				MetroEventSource.Log.FunctionInner("HWSettingPlugin", "path:" + fileFullPath, "WriteOLEDCareLogAsync");
				// Decides whether icacls runs below. Under UWP without "UpdOLEDCare" support the
				// file is treated as new every time, so permissions are granted again on each
				// write.
				bool bFExist = false;
				if (File.Exists(fileFullPath))
				{
					bFExist = true;
					if (HWSettingPlugin.g_bRunInUWP && !this.GetOptItemSupportBIStatus("UpdOLEDCare"))
					{
						bFExist = false;
					}
				}
				// The shared log adds domain and user, for example "[2021/05/03 10:00:00]
				// [DOMAIN][user] Init:on", because several accounts write to the same file.
				LogContent = string.Format("[{0}] [{1}][{2}] {3}\r\n", new object[]
				{
				timestamp.ToString("yyyy/MM/dd HH:mm:ss"),
				Environment.UserDomainName,
				Environment.UserName,
				LogInfor
				});
				using (StreamWriter sw = new StreamWriter(fileFullPath, true))
				{
					sw.Write(LogContent);
					sw.Close();
				}
				if (!bFExist)
				{
					MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Before run program....", "WriteOLEDCareLogAsync");
					// Grants modify rights on the shared log to the well-known SID S-1-1-0
					// (Everyone) so other accounts can append. The process is started but not
					// waited on.
					Process ps = new Process();
					ProcessStartInfo psinfo = new ProcessStartInfo();
					psinfo.WindowStyle = ProcessWindowStyle.Hidden;
					psinfo.FileName = "icacls";
					psinfo.Arguments = "\"" + fileFullPath + "\" /grant *S-1-1-0:M";
					ps.StartInfo = psinfo;
					ps.Start();
					MetroEventSource.Log.FunctionInner("HWSettingPlugin", "After run program....", "WriteOLEDCareLogAsync");
				}
			}
			catch (Exception e)
			{
				// Every failure in either write is only logged, so callers never see an exception.
				MetroEventSource.Log.FunctionException("HWSettingPlugin", e.Message, e.StackTrace, "WriteOLEDCareLogAsync");
			}
		}

		/// <summary>
		/// Runs on its own as an async void callback. Callers learn of completion only through
		/// bV1LoadDone.
		/// </summary>
		private async void LoadV1Data(object o)
		{
			MetroEventSource.Log.FunctionInner(ClassName, "Be4 SystemInfoService IsAvailableAsync", "GetPluginData");
			// serverState and versionStatus are shared with LoadV2AndIntelData, which overwrites
			// them with OptimizationManager values. WriteHomeRPCStatusLogAsync reports whichever
			// loader wrote last.
			this.serverState = await SystemInfoService.Instance.IsAvailableAsync();
			this.versionStatus = await SystemInfoService.Instance.GetVersionStatusAsync();
			MetroEventSource.Log.FunctionInner(ClassName, "Be4 SplendidManager IsAvailableAsync", "GetPluginData");
			this.splendidServiceStatus = await SplendidManager.Instance.IsAvailableAsync();
			this.splendidVersionStatus = await SplendidManager.Instance.GetVersionStatusAsync();
			MetroEventSource.Log.FunctionInner(ClassName, "Be4 SystemInfoService GetRPCHwAdjustInfo", "GetPluginData");
			await SystemInfoService.Instance.GetRPCHwAdjustInfo();
			MetroEventSource.Log.FunctionInner(ClassName, "After SystemInfoService GetRPCHwAdjustInfo", "GetPluginData");
			// Set only after every await succeeds. If one throws, the flag stays false.
			this.bV1LoadDone = true;
		}

		private async Task WriteHomeRPCStatusLogAsync()
		{
			// RPCStatus is the sixth argument but is printed first via {5}.
			await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, string.Format("Notify Home RPCStatus [{5}] - serverState[{0}], versionStatus[{1}], splendidServiceStatus[{2}], splendidVersionStatus[{3}], g_bHWID2018[{4}]", new object[]
			{
				this.serverState,
				this.versionStatus,
				this.splendidServiceStatus,
				this.splendidVersionStatus,
				HWSettingPlugin.g_bHWID2018,
				this.g_hwItemsData.RPCStatus
			}));
		}

		/// <summary>
		/// Loads optimization data, then, on commercial models only, settles Intel proximity sensor
		/// support before setting bIntelDone.
		/// </summary>
		private async void LoadV2AndIntelData(object o)
		{
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bIntelDone action begin", "GetPluginData");
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bV2LoadDone action begin", "GetPluginData");
			this.serverState = await OptimizationManager.Instance.IsAvailableAsync();
			this.versionStatus = await OptimizationManager.Instance.GetVersionStatusAsync();
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Be4 GetOptimizationData", "GetPluginData");
			OptimizationManager.Instance.GetOptimizationData(false);
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "After GetOptimizationData", "GetPluginData");
			this.CheckRPCIfInitThread();
			this.bV2LoadDone = true;
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bV2LoadDone set true", "GetPluginData");
			if (HWSettingPlugin.g_bCommercial)
			{
				if (!HWSettingPlugin.g_bIntelPSensorChecked)
				{
					// No init call is in progress, so the check runs here. If the refresh finds no
					// Intel support, the status is read through the program-based fallback.
					if (!this.g_bIntelPSensorInitCall)
					{
						MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Be4 RefreshFeaturesViaGetOptions (not checked)", "GetPluginData");
						await this.RefreshFeaturesViaGetOptions();
						MetroEventSource.Log.FunctionInner("HWSettingPlugin", "After RefreshFeaturesViaGetOptions (not checked)", "GetPluginData");
						if (!HWSettingPlugin.g_bIntelSupport)
						{
							this.GetIntelPSensorStatusByProg();
						}
						// Later runs take the else-if branch and refresh only when support was
						// found.
						HWSettingPlugin.g_bIntelPSensorChecked = true;
					}
					else
					{
						// Waits for the in-progress init call: 101 polls of 100 ms, about 10.1 s,
						// blocking this thread. It continues and sets bIntelDone even if the init
						// call never finishes.
						for (int i = 0; i <= 100; i++)
						{
							if (this.g_bIntelPSensorInitCallDone)
							{
								break;
							}
							MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Wait g_bIntelPSensorInitCallDone - " + i, "GetPluginData");
							Thread.Sleep(100);
						}
					}
				}
				else if (HWSettingPlugin.g_bIntelSupport)
				{
					MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Be4 RefreshFeaturesViaGetOptions (checked)", "GetPluginData");
					await this.RefreshFeaturesViaGetOptions();
					MetroEventSource.Log.FunctionInner("HWSettingPlugin", "After RefreshFeaturesViaGetOptions (checked)", "GetPluginData");
				}
			}
			this.bIntelDone = true;
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bIntelDone set true", "GetPluginData");
		}

		private async void LoadIntelCVFData(object o)
		{
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bIntelCVFDone action begin", "GetPluginData");
			// Runs only on CVF models. Other models just set bIntelCVFDone.
			if (HWSettingPlugin.g_bCVFModel)
			{
				if (HWSettingPlugin.g_bIntelCVFChecked)
				{
					if (HWSettingPlugin.g_bIntelCVFSupport)
					{
						this.GetCVFPSensorStatus();
					}
				}
				else if (!this.g_bIntelCVFInitCall)
				{
					this.GetCVFPSensorStatus();
					// Marked checked only on this path; the waiting path leaves that to the init
					// call.
					HWSettingPlugin.g_bIntelCVFChecked = true;
				}
				else
				{
					// Same bounded wait as the Intel loader, about 10.1 s at most.
					for (int i = 0; i <= 100; i++)
					{
						if (this.g_bIntelCVFInitCallDone)
						{
							break;
						}
						MetroEventSource.Log.FunctionInner("HWSettingPlugin", "Wait g_bIntelCVFInitCallDone - " + i, "GetPluginData");
						Thread.Sleep(100);
					}
				}
			}
			this.bIntelCVFDone = true;
			MetroEventSource.Log.FunctionInner("HWSettingPlugin", "bIntelCVFDone set true", "GetPluginData");
		}

		private async Task WriteOLEDCareInitLogAsync(string oledinit)
		{
			// The "Init:" prefix makes WriteOLEDCareLogAsync write this entry only when the local
			// log is missing.
			await this.WriteOLEDCareLogAsync("Init:" + oledinit);
		}

		private async Task WriteGetPlugInDataExceptionLogAsync(Exception ex, string logstr)
		{
			await WpfApp1.Log.UWPLog.WriteLogAsync(LogClassName, "GetPlugInData exception [" + ex.Message + "] [" + ex.StackTrace + "] log[" + logstr + "]");
		}

		/// <summary>
		/// Each flag is set true once its loader finishes and is never reset here.
		/// </summary>
		public bool bV1LoadDone;

		public bool bV2LoadDone;

		public bool bIntelDone;

		public bool bIntelCVFDone;
	}
}
