/*
 * Answers JSON command requests for the hardware-settings plugin. The "Command" field selects a
 * branch, and ProcessCommandAsync is started in the background for every request. Status queries
 * write a "1"/"0" flag or a short composite string into "Parameters" and return the same JObject.
 * The STP set commands and GetHWSettingsItem block the caller for up to about ten seconds while
 * background work finishes. GetHWSettingsItem first waits for service loaders on background
 * threads, then builds a list of display rows from many shared g_ fields and static
 * OptimizationManager values and serializes that list into "Parameters". Unhandled commands return
 * null, and so does any exception thrown inside the try block.
 */
using CalbeLor.Common;
using VelraLio;
using LorneTor.Service;
using JsonDataClass;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using WpfApp1.CydaVia;

namespace CalbeLor
{
	internal partial class HWSettingPlugin : IASUSPlugin, IDisposable
	{

		/// <summary>
		/// The request object is changed in place and returned, so the caller gets back its own
		/// JObject with "Parameters" replaced. senderID is only logged. jsonRequest.ToString() runs
		/// before the try block, so jsonRequest must not be null: a null request throws to the
		/// caller instead of reaching the catch.
		/// </summary>
		public JObject GetPluginData(int senderID, JObject jsonRequest)
		{
			MetroEventSource.Log.FunctionInAndOut(ClassName, WpfApp1.CydaVia.InAndOut.In, "GetPluginData");
			MetroEventSource.Log.FunctionInner(ClassName, string.Format("senderID[{0}], jsonArg[{1}]", senderID, jsonRequest.ToString()), "GetPluginData");
			// logstr is declared outside the try so the catch can pass it to the exception log. It
			// starts with a V2/V1 tag taken from g_bHWID2018, and GetHWSettingsItem appends one
			// bracketed tag for each row it shows, so a failure logs how far the build got.
			string logstr = "[ASCI " + (g_bHWID2018 ? "V2" : "V1") + "], ";

			try
			{
				// If "Command" is missing, the cast gives null. A null command matches none of the
				// branches and falls through to the null return at the end. A token that is not a
				// string-compatible value throws, and the catch then returns null.
				string command = (string)jsonRequest["Command"];
				// Fire-and-forget for every command, including unknown ones. It runs at the same
				// time as the branch below. Because it is not awaited, its exceptions never reach
				// this method's catch.
				Task.Run(() => ProcessCommandAsync(command));

				if (command == "GetRTKAudioStatus")
				{
					// On the RPC path the answer depends only on g_bSupportRTKGen4. The ClearVoice
					// mic and speaker values are logged but do not affect the result.
					if (g_bRTKUseRPC)
					{
						MetroEventSource.Log.FunctionInner(ClassName, string.Format("RTK use RPC, g_bSupportRTKGen4[{0}], nClearVoiceMic[{1}], nClearVoiceSpk[{2}]", g_bSupportRTKGen4, LorneTor.Service.OptimizationManager.nClearVoiceMic, LorneTor.Service.OptimizationManager.nClearVoiceSpeaker), "GetPluginData");
						jsonRequest["Parameters"] = g_bSupportRTKGen4 ? "1" : "0";
					}
					else
					{
						// On the program path, GetRTKStatusByProgram runs synchronously first, so
						// g_nRTKMICMode reflects a fresh read before it decides the answer below.
						if (g_bRunRTKProgram)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetRTKStatusByProgram", "GetPluginData");
							GetRTKStatusByProgram();
							MetroEventSource.Log.FunctionInner(ClassName, "After GetRTKStatusByProgram", "GetPluginData");
						}
						MetroEventSource.Log.FunctionInner(ClassName, string.Format("g_bSupportRTKGen4[{0}], g_nRTKMICMode[{1}]", g_bSupportRTKGen4, g_nRTKMICMode), "GetPluginData");
						// The status push runs after the answer is computed and is not awaited, so
						// the response does not wait for it.
						Task.Run(() => UpdateRTKStatusAsync());
						// Both conditions are needed. With Gen4 support and g_nRTKMICMode 3 the
						// answer is "1". With Gen4 support but mode 0, or mode 3 without Gen4, the
						// answer is "0".
						jsonRequest["Parameters"] = (g_bSupportRTKGen4 && g_nRTKMICMode > 0) ? "1" : "0";
					}
					return jsonRequest;
				}
				else if (command == "GetFanStatus")
				{
					// -1 is the "no fan control" sentinel. The source depends on whether the 2018
					// device exists: OptimizationManager fan mode if it does, SystemInfoService
					// trigger state if not.
					int iValue = -1;
					if (LorneTor.Service.BRIVERIADevice.Instance.Device2018Exist)
					{
						iValue = LorneTor.Service.OptimizationManager.Instance.GetFanMode();
					}
					else
					{
						iValue = LorneTor.Service.SystemInfoService.Instance.GetIsFanTrigger();
					}
					// Any value other than -1 counts as supported. A fan mode of 0 still answers
					// "1", because this reports availability, not on/off.
					if (iValue == -1) jsonRequest["Parameters"] = "0";
					else jsonRequest["Parameters"] = "1";
					MetroEventSource.Log.FunctionInner(ClassName, jsonRequest.ToString(), "GetPluginData");

					// The fan value read above is captured and handed to the async update, so the
					// update sees the same value that produced the answer.
					Task.Run(() => UpdateFanStatusAsync(iValue));
					return jsonRequest;
				}
				else if (command == "FanRemovalStatusChange")
				{
					MetroEventSource.Log.FunctionInner(ClassName, "Be4 updateQFModeUI", "GetPluginData");
					// The UI refresh is queued on a background task and the answer "1" is returned
					// without waiting. The "After" log line therefore does not mean the page has
					// been redrawn.
					Task.Run(async () =>
					{
						if (CalbeLorPage.Instance != null)
						{
							// updateQFModeUI touches WPF elements, so it is marshalled onto the
							// application dispatcher. Running it inside Task.Run means this call
							// never blocks on the UI thread. When no page instance exists, nothing
							// is refreshed.
							Application.Current.Dispatcher.Invoke(() =>
							{
								CalbeLorPage.Instance.updateQFModeUI();
							});
						}
					});
					MetroEventSource.Log.FunctionInner(ClassName, "After updateQFModeUI", "GetPluginData");

					jsonRequest["Parameters"] = "1";
					return jsonRequest;
				}

				else if (command == "GetCVFPSensorStatus")
				{
					// iValue stays -1, and the answer stays "0", for any model where g_bCVFModel
					// is false.
					int iValue = -1;
					if (g_bCVFModel)
					{
						// A finished earlier check is reused as is. No new query is made.
						if (g_bIntelCVFChecked)
						{
							if (g_bIntelCVFSupport)
							{
								iValue = 1;
							}
						}
						else if (g_bIntelCVFInitCall)
						{
							int nCheckTimer = 0;
							while (g_bIntelCVFInitCallDone == false)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "[GetPluginData][GetCVFPSensorStatus] Wait g_bIntelCVFInitCallDone - " + nCheckTimer, "GetPluginData");
								Thread.Sleep(100);
								nCheckTimer++;
								if (nCheckTimer > 100) break;
							}
							if (g_bIntelCVFSupport)
							{
								iValue = 1;
							}
						}
						else
						{
							// With no cached result and no init under way, the status is queried
							// directly. A non-negative result marks support and stores it in
							// g_bIntelCVFSupport for later calls. g_bIntelCVFChecked is not set
							// here.
							if (GetCVFPSensorStatus() >= 0)
							{
								iValue = 1;
								g_bIntelCVFSupport = true;
							}
						}
					}

					if (iValue == -1) jsonRequest["Parameters"] = "0";
					else jsonRequest["Parameters"] = "1";
					MetroEventSource.Log.FunctionInner(ClassName, jsonRequest.ToString(), "GetPluginData");
					Task.Run(() => UpdateCVFPSensorStatusAsync(iValue));
					return jsonRequest;
				}

				else if (command == "GetSTPStatus")
				{
					// nSeamlessTouchpad is a bit mask, with -1 meaning unsupported. The answer has
					// the form "supported_virtual_floating". For example, a value with the
					// STP_VIRTUAL bit set and the STP_FLOATING bit clear gives "1_1_0".
					var iValue = LorneTor.Service.OptimizationManager.nSeamlessTouchpad;
					if (iValue > -1)
					{
						string strRet = "1_";
						if ((iValue & STP_VIRTUAL) == STP_VIRTUAL)
						{
							strRet += "1_";
						}
						else
						{
							strRet += "0_";
						}

						if ((iValue & STP_FLOATING) == STP_FLOATING)
						{
							strRet += "1";
						}
						else
						{
							strRet += "0";
						}
						MetroEventSource.Log.FunctionInner(ClassName, "strRet: " + strRet, "GetPluginData");
						jsonRequest["Parameters"] = strRet;
					}
					else
					{
						// Unsupported still returns three fields, so callers can split the string
						// the same way in both cases.
						MetroEventSource.Log.FunctionInner(ClassName, "STP not support.", "GetPluginData");
						jsonRequest["Parameters"] = "0_0_0";
					}
					MetroEventSource.Log.FunctionInner(ClassName, jsonRequest.ToString(), "GetPluginData");

					Task.Run(() => UpdateSTPStatusAsync());
					return jsonRequest;
				}
				else if (command == "GetExclusiveStatus")
				{
					// 0, 1 and 2 map to page names. Any other value gives "None", except on
					// HWID2018 when Debugger.IsDebug is true, where it is forced to "OLED". For
					// example, -1 in a release run answers "None".
					var iValue = LorneTor.Service.OptimizationManager.nExclusiveAPanel;
					string strPageStatus = "None";
					if (iValue == 0)
					{
						strPageStatus = "LED";
					}
					else if (iValue == 1)
					{
						strPageStatus = "OLED";
					}
					else if (iValue == 2)
					{
						strPageStatus = "RGBKB";
					}
					else if (g_bHWID2018 && Debugger.IsDebug)
					{
						strPageStatus = "OLED";
					}
					jsonRequest["Parameters"] = strPageStatus;
					MetroEventSource.Log.FunctionInner(ClassName, jsonRequest.ToString(), "GetPluginData");

					Task.Run(() => UpdateExclusiveStatusAsync());
					return jsonRequest;
				}
				else if (command == "SetSTPFloatingOn" || command == "SetSTPFloatingOff")
				{
					// The async setter writes the captured locals bSetSucceed and bSetDone. This
					// thread polls bSetDone every 100 ms for up to 101 polls, about 10 s. On
					// timeout bSetSucceed is still false, so the answer is "0", while the setter
					// may still complete later on its own.
					bool bSetOn = false;
					if (command == "SetSTPFloatingOn") bSetOn = true;

					bool bSetDone = false;
					bool bSetSucceed = false;

					Task.Run(async () =>
					{
						bSetSucceed = await SetSTPFloatingAsync(bSetOn);
						bSetDone = true;
					});

					var nCheckDone = 0;
					while (bSetDone == false)
					{
						MetroEventSource.Log.FunctionInner(ClassName, "Wait bSetDone - " + nCheckDone, "GetPluginData");
						Thread.Sleep(100);
						nCheckDone++;
						if (nCheckDone > 100) break;
					}

					MetroEventSource.Log.FunctionInner(ClassName, string.Format("SetSTPFloating - nCheckDone[{0}], bSetDone[{1}], bSetSucceed[{2}]", nCheckDone, bSetDone, bSetSucceed), "GetPluginData");
					// The notification gets the same success flag that is returned, whether the
					// wait ended by completion or by timeout.
					Task.Run(() => NotifySTPFloatingAsync(bSetOn, bSetSucceed));

					jsonRequest["Parameters"] = bSetSucceed ? "1" : "0";

					return jsonRequest;
				}
				else if (command == "SetSTPVirtualOn" || command == "SetSTPVirtualOff")
				{
					// Same pattern as the floating branch: the on/off direction comes from the
					// command name, the wait is bounded at about 10 s, and a timeout reports
					// failure.
					bool bSetOn = false;
					if (command == "SetSTPVirtualOn") bSetOn = true;

					bool bSetDone = false;
					bool bSetSucceed = false;

					Task.Run(async () =>
					{
						bSetSucceed = await SetSTPVirtualAsync(bSetOn);
						bSetDone = true;
					});

					var nCheckDone = 0;
					while (bSetDone == false)
					{
						MetroEventSource.Log.FunctionInner(ClassName, "Wait bSetDone - " + nCheckDone, "GetPluginData");
						Thread.Sleep(100);
						nCheckDone++;
						if (nCheckDone > 100) break;
					}

					MetroEventSource.Log.FunctionInner(ClassName, string.Format("SetSTPVirtual - nCheckDone[{0}], bSetDone[{1}], bSetSucceed[{2}]", nCheckDone, bSetDone, bSetSucceed), "GetPluginData");
					Task.Run(() => NotifySTPVirtualAsync(bSetOn, bSetSucceed));

					jsonRequest["Parameters"] = bSetSucceed ? "1" : "0";

					return jsonRequest;
				}

				else if (command == "GetHWSettingsItem")
				{
					// "Parameters" is set to an empty array up front and replaced by the
					// serialized item list at the end. If an exception interrupts the build, the
					// caller's own object keeps this placeholder even though the method returns
					// null.
					JArray jsonArray = new JArray();

					jsonRequest["Parameters"] = jsonArray;

					// g_hwItemsData is local to this call despite its prefix. g_hwitemAdd is one
					// scratch item reused for every row. Each Add copies its fields into a new
					// HwSetTestItem, so later reuse does not change rows already added.
					HwSettingJsonData g_hwItemsData = new HwSettingJsonData();

					HwSetTestItem g_hwitemAdd = new HwSetTestItem();

					g_hwItemsData.ItemList = new List<HwSetTestItem>();
					g_hwItemsData.ItemList.Clear();

					MetroEventSource.Log.FunctionInner(ClassName, "lang code is (CultureResources)" +
						CultureResources.CurrentCulture, "GetPluginData");
					MetroEventSource.Log.FunctionInner(ClassName, "lang code is (CultureInfo)" +
						CultureInfo.CurrentCulture.Name, "GetPluginData");

					MetroEventSource.Log.FunctionInner(ClassName, "lang code is (g_langCode)" +
						g_langCode, "GetPluginData");

					// Localized strings are loaded only when both g_langCode and strToggleOn are
					// empty. Once strToggleOn holds text, this block is skipped on later calls.
					if (g_langCode == "" && strToggleOn == "")
					{
						MetroEventSource.Log.FunctionInner(ClassName, "!!!! lang code empty.", "GetPluginData");
						strToggleOn = CultureResources.GetString("_convert", "SwitchOn");
						strToggleOff = CultureResources.GetString("_convert", "SwitchOff");
						strToastSetTo = CultureResources.GetString("_convert", "toast_GeneralMsg");
						strBATBL = CultureResources.GetString("_convert", "toast_BatteryBLMode");
						PluginTitle = CultureResources.GetString("_convert", "uid_HwAdjustPageTitle");
					}

					MetroEventSource.Log.FunctionInner(ClassName, AppDomain.CurrentDomain.BaseDirectory, "GetPluginData");
					// The icon folder is found by taking GetParent twice from the application base
					// directory and appending the HwAdjustPage asset path.
					string dir = AppDomain.CurrentDomain.BaseDirectory;
					string strParentDir = Directory.GetParent(dir).FullName;
					MetroEventSource.Log.FunctionInner(ClassName, "parent:" + strParentDir, "GetPluginData");
					var strParent2Dir = Directory.GetParent(strParentDir).FullName;
					MetroEventSource.Log.FunctionInner(ClassName, "parent2:" + strParent2Dir, "GetPluginData");

					dir = strParent2Dir + "\\HwAdjustPage\\Assets\\HwAdjustPageImgs\\";
					g_hwItemsData.IconFolderPath = dir;
					MetroEventSource.Log.FunctionInner(ClassName, g_hwItemsData.IconFolderPath, "GetPluginData");

					// These defaults remain if a loader thread times out before writing its ref
					// arguments. The RPCStatus rules below then treat the server as not available.
					ServiceStatus serverState = ServiceStatus.NotSupport;
					VersionStatus versionStatus = VersionStatus.Consistency;
					ServiceStatus splendidServiceStatus = ServiceStatus.NotSupport;
					VersionStatus splendidVersionStatus = VersionStatus.Consistency;

					// Completion flags written by the loader threads and polled below. They are
					// the only signal that a loader's ref results are ready.
					bool bV1LoadDone = false;
					bool bV2LoadDone = false;
					bool bIntelDone = false;
					bool bIntelCVFDone = false;
					// On the 2018 hardware path, two background threads load the V2 items and the
					// Intel/CVF items in parallel. bLoading is raised on the plugin and on the
					// page, if present, for the duration of the wait.
					if (g_bHWID2018)
					{
						bLoading = true;
						if (CalbeLorPage.Instance != null) CalbeLorPage.Instance.bLoading = true;
						new Thread(() =>
						{
							// The lambda captures serverState and versionStatus, so values that
							// HwItemLoadV2 writes through ref land in these same locals and can be
							// read after bV2LoadDone is set.
							HwItemLoadV2(ref serverState, ref versionStatus);
							bV2LoadDone = true;
						}) { IsBackground = true }.Start();

						new Thread(() =>
						{
							// The two loads run in order on one thread. bIntelDone is set before
							// the CVF load starts, so the wait below needs all three flags.
							HwItemLoadIntel();
							bIntelDone = true;
							HwItemLoadIntelCVF();
							bIntelCVFDone = true;
						}) { IsBackground = true }.Start();

						int nCheckTimer = 0;
						// Waits in 100 ms steps for all three loaders. It gives up once
						// nCheckTimer passes 100, about 10.1 s, and continues with whatever state
						// exists.
						while (bV2LoadDone == false || bIntelDone == false || bIntelCVFDone == false)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "Wait bV2LoadDone, bIntelDone, bIntelCVFDone - " + nCheckTimer, "GetPluginData");
							Thread.Sleep(100);
							nCheckTimer++;
							if (nCheckTimer > 100) break;
						}
						bLoading = false;
						if (CalbeLorPage.Instance != null) CalbeLorPage.Instance.bLoading = false;
						// On this path the splendid service status comes from the
						// OptimizationManager static, and its version status is the one the V2
						// loader reported.
						splendidServiceStatus = LorneTor.Service.OptimizationManager.SplendidSrvStatus;
						splendidVersionStatus = versionStatus;
						// RPCStatus is 1 only when the V2 loader reported the server as Available,
						// otherwise 0.
						if (serverState != ServiceStatus.Available)
						{
							g_hwItemsData.RPCStatus = 0;
						}
						else
						{
							g_hwItemsData.RPCStatus = 1;
						}
						// nCheckTimer ends above 100 only when the wait broke out. In that case
						// the loader's result is replaced by the live isRpcConnectOk flag.
						if (nCheckTimer > 100)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "!!! V2 nCheckDone timeout, check if connect", "GetPluginData");
							g_hwItemsData.RPCStatus = (LorneTor.Service.OptimizationManager.isRpcConnectOk) ? 1 : 0;
						}
					}
					else
					{
						// On the older hardware path, one thread loads everything and fills all
						// four status locals through ref.
						new Thread(() =>
						{
							HwItemLoadV1(ref serverState, ref versionStatus, ref splendidServiceStatus, ref splendidVersionStatus);
							bV1LoadDone = true;
						}) { IsBackground = true }.Start();

						int nCheckTimer = 0;
						while (bV1LoadDone == false)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "Wait bV1LoadDone - " + nCheckTimer, "GetPluginData");
							Thread.Sleep(100);
							nCheckTimer++;
							if (nCheckTimer > 100) break;
						}
						// On this path RPCStatus is also 0 when the splendid service reports
						// SoftwareNotAvailable, even if the main server is Available.
						if (serverState != ServiceStatus.Available)
						{
							g_hwItemsData.RPCStatus = 0;
						}
						else if (splendidServiceStatus == ServiceStatus.SoftwareNotAvailable)
						{
							g_hwItemsData.RPCStatus = 0;
						}
						else
						{
							g_hwItemsData.RPCStatus = 1;
						}
						// After a timeout, RPCStatus is 1 only if both the SystemInfoService and
						// SplendidManager connections report OK.
						if (nCheckTimer > 100)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "!!! V1 nCheckDone timeout, check if connect", "GetPluginData");
							g_hwItemsData.RPCStatus = (LorneTor.Service.SystemInfoService.isRpcConnectOk && LorneTor.Service.SplendidManager.isRpcConnectOk) ? 1 : 0;
						}
					}
					MetroEventSource.Log.FunctionInner(ClassName, string.Format("serverState[{0}], versionStatus[{1}]", serverState, versionStatus), "GetPluginData");
					MetroEventSource.Log.FunctionInner(ClassName, string.Format("splendidServiceStatus[{0}], splendidVersionStatus[{1}]", splendidServiceStatus, splendidVersionStatus), "GetPluginData");
					MetroEventSource.Log.FunctionInner(ClassName, "RPCStatus:" + g_hwItemsData.RPCStatus, "GetPluginData");

					// RPCStatus takes the values 0, 1 or 2. A 0 is raised to 2 when
					// LogOtherServiceStatus returns true. A background retry is started for every
					// 0, whether or not it was raised.
					if (g_hwItemsData.RPCStatus == 0)
					{
						if (LogOtherServiceStatus())
						{
							g_hwItemsData.RPCStatus = 2;

							MetroEventSource.Log.FunctionInner(ClassName, "RPCStatus updated:" + g_hwItemsData.RPCStatus, "GetPluginData");
						}

						Task.Run(() => RetryServiceStatusAsync());
					}

					int nValue;

					// Battery mode source: OptimizationManager on 2018 hardware, SystemInfoService
					// otherwise.
					if (g_bHWID2018)
						nValue = LorneTor.Service.OptimizationManager.Instance.GetBatteryMode();
					else
						nValue = LorneTor.Service.SystemInfoService.Instance.GetBatteryPower();

					var strBatVal = LorneTor.Service.OptimizationManager.strBattery;
					var isV3Value = false;

					// isV3Value is set only on 2018 hardware when strBattery starts with "1_0" or
					// "1_1", compared case-insensitively. The length check keeps Substring(0, 3)
					// from throwing. For example, "1_1_x" is V3, while "2_0" and "1" are not.
					if (g_bHWID2018 && (strBatVal != "") && (strBatVal.Length >= 3))
					{
						if ((String.Compare(strBatVal.Substring(0, 3), "1_0", true) == 0) || (String.Compare(strBatVal.Substring(0, 3), "1_1", true) == 0))
						{
							isV3Value = true;
						}
					}

					// Debug override used when the read failed: it fakes a V3 value of 100 / "1_0"
					// and writes both back into the OptimizationManager statics, so later code and
					// later calls see the faked values.
					if (g_bHWID2018 && nValue == -1 && g_bDebugBatV3)
					{
						MetroEventSource.Log.FunctionInner(ClassName, "g_bDebugBatV3 case", "GetPluginData");
						isV3Value = true;
						nValue = 100;
						strBatVal = "1_0";
						LorneTor.Service.OptimizationManager.nBattery = 100;
						LorneTor.Service.OptimizationManager.strBattery = "1_0";
					}

					g_hwitemAdd.ItemMode = "";
					// The V3 row is keyed on the static nBattery, not on nValue. A value of 100
					// shows the "off" toggle with the 100 icon. Any other value shows "on", with
					// the 100 icon when the prefix is "1_1" and the 80 icon otherwise. isV3Value
					// guarantees the string is at least three characters long for the Substring
					// below.
					if (isV3Value && LorneTor.Service.OptimizationManager.nBattery != -1)
					{
						MetroEventSource.Log.FunctionInner(ClassName, "Show BatV3", "GetPluginData");
						g_hwitemAdd.ItemIconPath = "briveria_taldeno_battery_ic.png";
						if (LorneTor.Service.OptimizationManager.nBattery == 100)
						{
							g_hwitemAdd.ItemMode = strToggleOff;
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_100.png";
						}
						else
						{
							g_hwitemAdd.ItemMode = strToggleOn;
							if (String.Compare(strBatVal.Substring(0, 3), "1_1", true) == 0)
							{
								g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_100.png";
							}
							else
							{
								g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_80.png";
							}
						}

						// Any V3 value other than 100 or 80 is pushed back to 80 by a call to
						// SetBatteryMode. The row built above is still shown unchanged. For
						// example, nBattery 60 with "1_0" shows "on" with the 80 icon, then
						// requests mode 80.
						if (LorneTor.Service.OptimizationManager.nBattery != 100 && LorneTor.Service.OptimizationManager.nBattery != 80)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "BatV3 but nBattery not right, set to 80!", "GetPluginData");
							LorneTor.Service.OptimizationManager.Instance.SetBatteryMode(80);
							logstr = logstr + "[!SetTo80]";
						}
					}
					else
					{
						// Non-V3 values map 80, 60 and 100 to named modes. Any other value leaves
						// ItemMode empty, so no battery row appears unless Debugger.IsDebug is
						// true.
						switch (nValue)
						{
						case 80:
							g_hwitemAdd.ItemMode = strBATBL + " (80%)";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_80.png";
							break;
						case 60:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.toast_BatteryLLMode + " (60%)";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_60.png";
							break;
						default:
							if (nValue == 100)
							{
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.toast_BatteryFCMode + " (100%)";
								g_hwitemAdd.ItemIconPath = "briveria_taldeno_charge_100.png";
							}
							else if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.toast_BatteryFCMode + " (100%)";
								g_hwitemAdd.ItemIconPath = "briveria_taldeno_battery_ic.png";
							}
							break;
						}
					}

					// An empty ItemMode is the skip signal used by every row in this method: each
					// row clears ItemMode first and is added only if a case filled it.
					if (g_hwitemAdd.ItemMode != "")
					{
						if (isV3Value)
						{
							logstr = logstr + "[BATV3:" + nValue.ToString() + "," + strBatVal + "], ";
						}
						else
						{
							logstr = logstr + "[BAT:" + nValue.ToString() + "], ";
						}
						// The title depends on whether the V3 format was detected.
						g_hwitemAdd.ItemName = isV3Value ? CalbeLor.Resources._convert.uid_BATV3_ChargingTitle : CultureResources.GetString("_convert", "uid_BatteryHealthTitle");
						g_hwitemAdd.ScrollTag = "Battery";
						g_hwitemAdd.BITag = "MAIN_HC_BATTERY";
						g_hwitemAdd.GroupTag = "Power";
						g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
					}

					// The fan mode is read again here instead of reusing an earlier value. The
					// source again depends on whether the 2018 device exists.
					if (LorneTor.Service.BRIVERIADevice.Instance.Device2018Exist)
						nValue = LorneTor.Service.OptimizationManager.Instance.GetFanMode();
					else
						nValue = LorneTor.Service.SystemInfoService.Instance.GetIsFanTrigger();

					g_hwitemAdd.ItemMode = "";
					switch (nValue)
					{
					case 0:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_QFOff");
						break;
					case 1:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_QFOn");
						break;
					case 2:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_QFTurbo");
						break;
					default:
						if (Debugger.IsDebug)
						{
							g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_QFOff");
						}
						break;
					}

					// Default fan icon, title and tags. On 2018 hardware, the description bits
					// below can replace them.
					g_hwitemAdd.ItemIconPath = "briveria_taldeno_fan_ic.png";
					g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_QFTitle");
					g_hwitemAdd.ScrollTag = "Fan";
					g_hwitemAdd.BITag = "MAIN_HC_FAN";
					g_hwitemAdd.GroupTag = "Power";
					if (g_bHWID2018)
					{
						// nFanModeDescription is a bit mask, with -1 meaning not reported. Bit
						// 0x01 switches the icon and title and relabels mode 0. Bit 0x04 relabels
						// mode 2. For example, a description of 0x05 with mode 2 shows the
						// alternate title with uid_Fan_Turbo.
						int nTmpnFanModeDescription = LorneTor.Service.OptimizationManager.nFanModeDescription;
						// Debug override: this fakes bit 0x01, and fan mode 0 if the read failed.
						// The relabel below then sets ItemMode to QFOff_AIPT even though the
						// switch above left it empty or at its debug text.
						if ((nTmpnFanModeDescription == -1) && Debugger.IsDebug && g_bDebugAIPT)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "nValue2 == -1 && g_bDebugAIPT", "GetPluginData");
							nTmpnFanModeDescription = 0x01;
							if (nValue == -1) nValue = 0x00;
						}

						if ((nTmpnFanModeDescription > -1) && ((nTmpnFanModeDescription & 0x01) == 0x01))
						{
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_fan_aipt.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "QFTitle_AIPT");
							if (nValue == 0) g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "QFOff_AIPT");
						}

						if ((nTmpnFanModeDescription > -1) && ((nTmpnFanModeDescription & 0x04) == 0x04) && nValue == 2)
						{
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_Fan_Turbo");
						}
					}
					// Applies on any hardware id and after the 2018 overrides, so on a mini PC
					// mode 1 always shows uid_FanQuiet.
					if (g_bMiniPC && nValue == 1)
					{
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_FanQuiet");
					}

					if (g_hwitemAdd.ItemMode != "")
					{
						if (g_bHWID2018)
						{
							logstr = logstr + "[FAN:" + nValue.ToString() + ", Desc:" + LorneTor.Service.OptimizationManager.nFanModeDescription.ToString() + "], ";
						}
						else
						{
							logstr = logstr + "[FAN:" + nValue.ToString() + "], ";
						}
						g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
					}

					// Every row from here to the end of this block exists only on 2018 hardware.
					if (g_bHWID2018)
					{
						// The desktop fan mode has no case for 1. Only 0, 2 and 3 produce a row.
						nValue = LorneTor.Service.OptimizationManager.nDTFanMode;
						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_QFOff");
							break;
						case 2:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_QFTurbo");
							break;
						case 3:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_DTQFFull");
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_QFOff");
							}
							break;
						}

						g_hwitemAdd.ItemIconPath = "briveria_taldeno_fan_ic.png";
						g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_QFTitle");
						g_hwitemAdd.ScrollTag = "DTFan";
						g_hwitemAdd.BITag = "MAIN_HC_DTFAN";
						g_hwitemAdd.GroupTag = "Power";
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[DTFAN:" + nValue.ToString() + "], ";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// nMuxSwitch: 0 shows uid_MuxDGPU and 1 shows uid_MuxHybrid. Other values
						// produce no row outside debug.
						nValue = LorneTor.Service.OptimizationManager.nMuxSwitch;
						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_MuxDGPU;
							break;
						case 1:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_MuxHybrid;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_MuxHybrid;
							}
							break;
						}

						g_hwitemAdd.ItemIconPath = "briveria_taldeno_GPU.png";
						g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_MuxTitle;
						g_hwitemAdd.ScrollTag = "MuxSwitch";
						g_hwitemAdd.BITag = "MAIN_HC_MUXSWITCH";
						g_hwitemAdd.GroupTag = "Power";
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[MUX:" + nValue.ToString() + "], ";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nHibernate;
						// In debug, a failed read is treated as 0, so the row shows "off".
						if (nValue == -1 && g_bHWID2018 && Debugger.IsDebug)
						{
							nValue = 0;
						}

						g_hwitemAdd.ItemMode = "";

						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = strToggleOff;
							break;
						case 1:
							g_hwitemAdd.ItemMode = strToggleOn;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
							break;
						}

						g_hwitemAdd.ItemIconPath = "briveria_taldeno_Sleep_h.png";
						g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_HibernateTitle;
						g_hwitemAdd.ScrollTag = "Hibernate";
						g_hwitemAdd.BITag = "MAIN_HC_HIBERNATE";
						g_hwitemAdd.GroupTag = "Power";
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[Hiber:" + nValue.ToString() + "], ";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The program-based RTK status is refreshed before the mic and speaker
						// rows read g_nRTKMICMode and g_nRTKSPKMode.
						if (g_bRunRTKProgram)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetRTKStatusByProgram", "GetPluginData");
							GetRTKStatusByProgram();
							MetroEventSource.Log.FunctionInner(ClassName, "After GetRTKStatusByProgram", "GetPluginData");
						}
						MetroEventSource.Log.FunctionInner(ClassName, "RTK, Gaming model status: " + LorneTor.Service.OptimizationManager.nGamingStatus, "GetPluginData");

						if (g_bRTKUseRPC)
						{
							// With RPC, the shared g_nRTKMICMode field is overwritten by the RPC
							// default mic value, so it keeps this value after the call.
							g_nRTKMICMode = LorneTor.Service.OptimizationManager.nDefaultClearVoiceMic;
							MetroEventSource.Log.FunctionInner(ClassName, "!!! RTKAudio use RPC, RTKMIC:" + g_nRTKMICMode + ", GEN5Internal:" + LorneTor.Service.OptimizationManager.isDefaultClearVoiceMicGen5Internal.ToString() + ", Internal:" + LorneTor.Service.OptimizationManager.isDefaultClearVoiceMicInternal.ToString(), "GetPluginData");
						}
						logstr = logstr + "[RTK CHECK - GAME:" + LorneTor.Service.OptimizationManager.nGamingStatus.ToString()
							+ ", RPC:" + g_bRTKUseRPC.ToString()
							+ ", PROG:" + g_bRunRTKProgram.ToString() + "], ";

						g_hwitemAdd.ItemMode = "";
						// The mic row is suppressed when nGamingStatus is 1 or 2, when Gen4 is
						// unsupported, or when the mode is negative. Only the low 16 bits select
						// the label. For example, 0x00010014 masks to 20.
						if ((LorneTor.Service.OptimizationManager.nGamingStatus != 1) && (LorneTor.Service.OptimizationManager.nGamingStatus != 2) && g_bSupportRTKGen4 && g_nRTKMICMode >= 0)
						{
							nValue = g_nRTKMICMode;
							int tmpnValue = nValue & 0xffff;
							// Two code tables: a Gen5 internal mic on RPC uses 0, 20, 19, 2 and 3,
							// and everything else uses 5 to 8. With the example above, 20 shows
							// uid_RTKMIC_Gen5_Uni on a Gen5 internal mic, but no label from the
							// older table.
							if (g_bRTKUseRPC && LorneTor.Service.OptimizationManager.isDefaultClearVoiceMicGen5Internal)
							{
								switch (tmpnValue)
								{
								case 0:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_OFF;
									break;
								case 20:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Uni;
									break;
								case 19:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_Omni;
									break;
								case 2:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_SINGLE;
									break;
								case 3:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_Gen5_MULTI;
									break;
								default:
									if (Debugger.IsDebug)
									{
										g_hwitemAdd.ItemMode = "[DebugGen5][Unknown]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
									}
									break;
								}
							}
							else
							{
								switch (tmpnValue)
								{
								case 5:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
									break;
								case 6:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_BRIVERIA;
									break;
								case 7:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_SINGLE;
									break;
								case 8:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_MULTI;
									break;
								default:
									if (Debugger.IsDebug)
									{
										g_hwitemAdd.ItemMode = "[Debug][Unknown]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
									}
									break;
								}
							}

							// An external mic on RPC (neither internal flag set) replaces the
							// table result with a plain toggle for 1 or 0. Other values keep what
							// the older table gave, which is nothing outside debug.
							if (g_bRTKUseRPC && LorneTor.Service.OptimizationManager.isDefaultClearVoiceMicInternal == false && LorneTor.Service.OptimizationManager.isDefaultClearVoiceMicGen5Internal == false)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "!!! RTKAudio use RPC, ExternalMic, nDefaultClearVoiceMic:" + g_nRTKMICMode, "GetPluginData");
								if (tmpnValue == 1)
								{
									g_hwitemAdd.ItemMode = strToggleOn;
								}
								else if (tmpnValue == 0)
								{
									g_hwitemAdd.ItemMode = strToggleOff;
								}
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							// The log records the full unmasked value, while the label came from
							// the low 16 bits.
							logstr = logstr + "[RTKMIC:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_rtkmic.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_IGOMICTitle");
							g_hwitemAdd.ScrollTag = "RTKMIC";

							g_hwitemAdd.BITag = "MAIN_HC_RTKMIC";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The speaker value defaults to the program-read g_nRTKSPKMode and is
						// replaced by the RPC default when RPC is used. It has the same gaming and
						// Gen4 gates as the mic.
						nValue = g_nRTKSPKMode;
						if (g_bRTKUseRPC)
						{
							nValue = LorneTor.Service.OptimizationManager.nDefaultClearVoiceSpeaker;
							MetroEventSource.Log.FunctionInner(ClassName, "!!! RTKAudio use RPC, nDefaultClearVoiceSpeaker:" + nValue, "GetPluginData");
						}

						g_hwitemAdd.ItemMode = "";
						if ((LorneTor.Service.OptimizationManager.nGamingStatus != 1) && (LorneTor.Service.OptimizationManager.nGamingStatus != 2) && g_bSupportRTKGen4 && nValue >= 0)
						{
							switch (nValue)
							{
							case 0:
								g_hwitemAdd.ItemMode = strToggleOff;
								break;
							case 1:
								g_hwitemAdd.ItemMode = strToggleOn;
								break;
							default:
								if (Debugger.IsDebug)
								{
									g_hwitemAdd.ItemMode = "[Debug][Unknown]" + strToggleOff;
								}
								break;
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[RTKSPK:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_rtkspk.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_IGOSPKTitle");
							g_hwitemAdd.ScrollTag = "RTKSPK";

							g_hwitemAdd.BITag = "MAIN_HC_RTKSPK";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The noise-canceling mic row picks one of three tables: 3-mic internal
						// (codes 0 to 6), 2-mic internal (codes 0 to 2) or external (a plain 0/1
						// toggle). For example, 3 shows uid_IGOMICNew_AC_Title on a 3-mic device
						// but produces no row on a 2-mic device outside debug.
						nValue = LorneTor.Service.OptimizationManager.nDefaultNoiseCancelingMic;
						MetroEventSource.Log.FunctionInner(ClassName, "!!! IGOMIC, nValue:" + nValue, "GetPluginData");

						g_hwitemAdd.ItemMode = "";
						if (LorneTor.Service.OptimizationManager.isDefaultNoiseCanceling3MicInternal)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "!!! IGOMIC 3MIC", "GetPluginData");
							switch (nValue)
							{
							case 0:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
								break;
							case 1:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_A_Title;
								break;
							case 2:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_ANarrow_Title;
								break;
							case 3:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Title;
								break;
							case 4:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Title;
								break;
							case 5:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_AB_Title;
								break;
							case 6:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_AD_Title;
								break;
							default:
								if (Debugger.IsDebug)
								{
									g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
								}
								break;
							}
						}
						else if (LorneTor.Service.OptimizationManager.isDefaultNoiseCancelingMicInternal)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "!!! IGOMIC 2MIC", "GetPluginData");
							switch (nValue)
							{
							case 0:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
								break;
							case 1:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_AC_Title;
								break;
							case 2:
								g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_IGOMICNew_ABCD_Title;
								break;
							default:
								if (Debugger.IsDebug)
								{
									g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
								}
								break;
							}
						}
						else
						{
							//External MIC
							MetroEventSource.Log.FunctionInner(ClassName, "!!! IGOMIC External", "GetPluginData");
							if (nValue == 1)
							{
								g_hwitemAdd.ItemMode = strToggleOn;
							}
							else if (nValue == 0)
							{
								g_hwitemAdd.ItemMode = strToggleOff;
							}
							else if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
							}
							MetroEventSource.Log.FunctionInner(ClassName, "!!! IGOMIC External, g_hwitemAdd.ItemMode:" + g_hwitemAdd.ItemMode, "GetPluginData");
						}
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[IGOMIC:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_rtkmic.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_IGOMICTitle;
							g_hwitemAdd.ScrollTag = "IGOMIC";
							g_hwitemAdd.BITag = "MAIN_HC_IGOMIC";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The noise-canceling speaker is a plain 0/1 toggle.
						nValue = LorneTor.Service.OptimizationManager.nDefaultNoiseCancelingSpeaker;
						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = strToggleOff;
							break;
						case 1:
							g_hwitemAdd.ItemMode = strToggleOn;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[IGOSPK:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_rtkspk.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_IGOSPKNewTitle;
							g_hwitemAdd.ScrollTag = "IGOSPK";
							g_hwitemAdd.BITag = "MAIN_HC_IGOSPK";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The program-based status is refreshed before g_nDolbySpkMode and the
						// boost flags are read.
						if (g_bRunDolbyProgram)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "Be4 GetDolbyStatusByProgram", "GetPluginData");
							GetDolbyStatusByProgram();
							MetroEventSource.Log.FunctionInner(ClassName, "After GetDolbyStatusByProgram", "GetPluginData");
						}

						g_hwitemAdd.ItemMode = "";
						if (g_bSupportDolby)
						{
							// While g_bGaming is set, the speaker row is hidden unless
							// Debugger.IsDebug or g_bDebugDolby is true. In that case nValue is
							// not reassigned.
							if (g_bGaming && !Debugger.IsDebug && !g_bDebugDolby)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "g_bSupportDolby and g_bGaming", "GetPluginData");
							}
							else
							{
								// Codes 0 to 7 map to preset names, with 5 to 7 being the three
								// custom slots.
								nValue = g_nDolbySpkMode;
								switch (nValue)
								{
								case 0:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKDynamic;
									break;
								case 1:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKGame;
									break;
								case 2:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKMovie;
									break;
								case 3:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKMusic;
									break;
								case 4:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKVoice;
									break;
								case 5:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKCustom1;
									break;
								case 6:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKCustom2;
									break;
								case 7:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKCustom3;
									break;
								default:
									if (Debugger.IsDebug)
									{
										g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
									}
									break;
								}
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[DOLBYSPK:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_dolbyspk.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_DolbySPKTitle;
							g_hwitemAdd.ScrollTag = "DOLBYSPK";
							g_hwitemAdd.BITag = "MAIN_HC_DOLBYSPK";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}


						g_hwitemAdd.ItemMode = "";
						if (g_bSupportDolby && g_bDolbyBoostSupport)
						{
							// The boost toggle is hidden on desktop-role machines and when
							// g_bCCBUNB is set, even if boost is supported.
							if ((ComputerRole == POWER_PLATFORM_ROLE.PlatformRoleDesktop) || g_bCCBUNB)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "DolbyBoostSupport and PlatformRoleDesktop or CCBUNB", "GetPluginData");
							}
							else
							{
								g_hwitemAdd.ItemMode = g_bDolbyBoostEnable ? strToggleOn : strToggleOff;
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}
						if (g_hwitemAdd.ItemMode != "")
						{
							// The log tag records the boost enable flag, not nValue.
							logstr = logstr + "[DOLBYBOOST:" + (g_bDolbyBoostEnable ? "1" : "0") + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_dolbyboost.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
							g_hwitemAdd.ScrollTag = "DOLBYBOOST";
							g_hwitemAdd.BITag = "MAIN_HC_DOLBYBOOST";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						g_hwitemAdd.ItemMode = "";
						// Same gating as the block above, but the code order differs: 0 music, 1
						// game, 2 movie, 3 voice, 4 dynamic. It shares the title and icon and uses
						// its own ScrollTag and BITag.
						if (g_bSupportDirac)
						{
							if (g_bGaming && !Debugger.IsDebug && !g_bDebugDolby)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "g_bSupportDirac and g_bGaming", "GetPluginData");
							}
							else
							{
								nValue = g_nDiracSpkMode;
								switch (nValue)
								{
								case 0:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKMusic;
									break;
								case 1:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKGame;
									break;
								case 2:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKMovie;
									break;
								case 3:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKVoice;
									break;
								case 4:
									g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_DolbySPKDynamic;
									break;
								default:
									if (Debugger.IsDebug)
									{
										g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
									}
									break;
								}
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[DIRACSPK:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_dolbyspk.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_DolbySPKTitle;
							g_hwitemAdd.ScrollTag = "DIRACSPK";
							g_hwitemAdd.BITag = "MAIN_HC_DIRACSPK";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}


						g_hwitemAdd.ItemMode = "";
						// Same desktop-role and g_bCCBUNB hiding rule as the other boost toggle.
						if (g_bSupportDirac && g_bDiracBoostSupport)
						{
							if ((ComputerRole == POWER_PLATFORM_ROLE.PlatformRoleDesktop) || g_bCCBUNB)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "DiracBoostSupport and PlatformRoleDesktop or CCBUNB", "GetPluginData");
							}
							else
							{
								g_hwitemAdd.ItemMode = g_bDiracBoostEnable ? strToggleOn : strToggleOff;
							}
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}
						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[DIRACBOOST:" + (g_bDiracBoostEnable ? "1" : "0") + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_dolbyboost.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_DolbyBoostTitle;
							g_hwitemAdd.ScrollTag = "DIRACBOOST";
							g_hwitemAdd.BITag = "MAIN_HC_DIRACBOOST";
							g_hwitemAdd.GroupTag = "Audio";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}


						// nOLEDProtect sets the screen toggle. oledinit collects plain-text states
						// for the init log, independent of the localized display text.
						nValue = LorneTor.Service.OptimizationManager.nOLEDProtect;
						string oledinit = "";
						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = strToggleOff;
							oledinit = oledinit + "Scr-Off, ";
							break;
						case 1:
							g_hwitemAdd.ItemMode = strToggleOn;
							oledinit = oledinit + "Scr-On, ";
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
								oledinit = oledinit + "Scr-[D]Off, ";
							}
							break;
						}

						nValue = LorneTor.Service.OptimizationManager.nOLEDPanel;
						var bNvalueDebugUse = false;
						// In debug, a panel value of -1 is faked as 1 so the composite OLED text
						// is still built. bNvalueDebugUse marks the faked parts with [D] and
						// [Debug].
						if (Debugger.IsDebug && g_bHWID2018 && (LorneTor.Service.OptimizationManager.nOLEDPanel == -1))
						{
							bNvalueDebugUse = true;
							nValue = 1;
						}
						// When a panel is reported, ItemMode is rebuilt as multi-line text: the
						// screen line (if any), the bar line, and a transparency line when the
						// taskbar value is valid. For example, protect 1, panel 0, taskbar -1 and
						// bar on gives "<Scr>: on\n<Bar>: on". Without a panel, the row shows only
						// the screen toggle.
						if (g_bHWID2018 && nValue != -1)
						{
							string strOledMode = "";
							if (g_hwitemAdd.ItemMode != "")
							{
								strOledMode = CalbeLor.Resources._convert.uid_OLEDScr + ": " + g_hwitemAdd.ItemMode + "\n";
							}

							// The shifter status goes only into the init log, not into the
							// displayed text.
							var bV = GetOLEDShifterStatus();
							var bB = GetOLEDBarStatus();
							oledinit = oledinit + "Shifter-" + (bNvalueDebugUse ? "[D]" : "") + ((bV == true) ? "On" : "Off") + ", ";
							strOledMode = strOledMode + CalbeLor.Resources._convert.uid_OLEDBar + ": " + (bNvalueDebugUse ? "[Debug]" : "") + ((bB == true) ? strToggleOn : strToggleOff);
							oledinit = oledinit + "AutoHide-" + (bNvalueDebugUse ? "[D]" : "") + ((bB == true) ? "On" : "Off") + ", ";

							nValue = LorneTor.Service.OptimizationManager.nOLEDTaskbar;
							if (Debugger.IsDebug && g_bHWID2018 && LorneTor.Service.OptimizationManager.nOLEDTaskbar == -1)
							{
								bNvalueDebugUse = true;
								nValue = 1;
							}
							if (g_bHWID2018 && nValue != -1)
							{
								var bTrans = GetOLEDBarTransparentStatus();
								strOledMode = strOledMode + "\n" + CalbeLor.Resources._convert.uid_OLEDTrans + ": " + (bNvalueDebugUse ? "[Debug]" : "") + ((bTrans == true) ? strToggleOn : strToggleOff);
								oledinit = oledinit + "Transparency-" + (bNvalueDebugUse ? "[D]" : "") + ((bTrans == true) ? "On" : "Off");
							}
							g_hwitemAdd.ItemMode = strOledMode;
						}
						logstr = logstr + "[OLED Scr:" + LorneTor.Service.OptimizationManager.nOLEDProtect.ToString()
							+ ", Panel:" + LorneTor.Service.OptimizationManager.nOLEDPanel.ToString() + "], ";
						// The OLED init log is written in the background only when one of the
						// states above added text.
						if (oledinit != "")
						{
							logstr = logstr + ", [" + oledinit + "], ";
							Task.Run(() => WriteOLEDCareInitLogAsync(oledinit));
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_oled.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_OLEDProtectTitle;
							g_hwitemAdd.ScrollTag = "OLED";
							g_hwitemAdd.BITag = "MAIN_HC_OLED";
							g_hwitemAdd.GroupTag = "Visual";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nSplendidDcScale;

						g_hwitemAdd.ItemMode = "";
						// Values from 40 to 100 map to a percentage by integer arithmetic
						// ((n-40)/6)*10. For example, 100 gives 100%, 70 gives 50%, 52 gives 20%
						// and 45 gives 0%. Anything outside the range produces no row outside
						// debug.
						if (nValue >= 40 && nValue <= 100)
						{
							int strOledDim = (((nValue - 40) / 6) * 10);

							g_hwitemAdd.ItemMode = strOledDim.ToString() + "%";
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug] 100%";
							}
						}

						// This row, Splendid and Tru2Life are hidden unless the splendid service
						// is Available and its version is Consistency. Debugger.IsDebug keeps them
						// visible and only logs the hidden state.
						if ((splendidServiceStatus != ServiceStatus.Available)
							|| (splendidVersionStatus != VersionStatus.Consistency))
						{
							logstr = logstr + "[SPLDim:(Hide)" + nValue.ToString() + "]";
							if (!Debugger.IsDebug) g_hwitemAdd.ItemMode = "";
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_oled_dim.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_OLEDDimTitle;
							g_hwitemAdd.ScrollTag = "LUTSCALE";
							g_hwitemAdd.BITag = "MAIN_HC_OLEDDIM";
							g_hwitemAdd.GroupTag = "Visual";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						logstr = logstr + "[SPLDim:" + nValue.ToString() + "]";
					}

					// The splendid mode comes from OptimizationManager on 2018 hardware and from
					// SplendidManager otherwise. Codes 2, 3, 6 and 7 are named.
					if (g_bHWID2018)
					{
						nValue = LorneTor.Service.OptimizationManager.Instance.GetSplendidMode();
					}
					else
					{
						nValue = LorneTor.Service.SplendidManager.Instance.GetSplendidStatus();
					}

					g_hwitemAdd.ItemMode = "";
					switch (nValue)
					{
					case 2:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "SplendidNormal");
						break;
					case 3:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "SplendidVivid");
						break;
					case 6:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "SplendidManual");
						break;
					case 7:
						g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "SplendidEyecare");
						break;
					default:
						if (Debugger.IsDebug)
						{
							g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_SplendidNormal");
						}
						break;
					}

					logstr = logstr + "[SPL:" + nValue.ToString() + "]";
					// When a second panel value is present, the row becomes two lines, first panel
					// then second panel. A second-panel code outside the table leaves its line
					// with a label but no mode.
					if (g_bHWID2018 && (nValue != -1) && (LorneTor.Service.OptimizationManager.nCPSplendid != -1))
					{
						logstr = logstr + "[SPL2ND:" + LorneTor.Service.OptimizationManager.nCPSplendid.ToString() + "], ";
						string strSplendidDesp = CultureResources.GetString("_convert", "SplendidCBPanel1") + ": " + g_hwitemAdd.ItemMode + "\n" + CultureResources.GetString("_convert", "SplendidCBPanel2") + ": ";
						switch (LorneTor.Service.OptimizationManager.nCPSplendid)
						{
						case 2:
							strSplendidDesp = strSplendidDesp + CultureResources.GetString("_convert", "SplendidNormal");
							break;
						case 3:
							strSplendidDesp = strSplendidDesp + CultureResources.GetString("_convert", "SplendidVivid");
							break;
						case 6:
							strSplendidDesp = strSplendidDesp + CultureResources.GetString("_convert", "SplendidManual");
							break;
						case 7:
							strSplendidDesp = strSplendidDesp + CultureResources.GetString("_convert", "SplendidEyecare");
							break;
						}
						g_hwitemAdd.ItemMode = strSplendidDesp;
					}

					if ((splendidServiceStatus != ServiceStatus.Available)
						|| (splendidVersionStatus != VersionStatus.Consistency))
					{
						logstr = logstr + "[SPLSRV:(Hide)" + splendidServiceStatus.ToString()
							+ (g_bHWID2018 ? " (chkres:" + LorneTor.Service.OptimizationManager.OptCheckResult + ")], " : "], ");
						if (!Debugger.IsDebug) g_hwitemAdd.ItemMode = "";
					}

					if (g_hwitemAdd.ItemMode != "")
					{
						g_hwitemAdd.ItemIconPath = "briveria_taldeno_splendid_ic.png";
						g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "Splendid");
						g_hwitemAdd.ScrollTag = "Splendid";
						g_hwitemAdd.BITag = "MAIN_HC_SPLENDID";
						g_hwitemAdd.GroupTag = "Visual";
						g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
					}


					// The enhance mode uses 4 for off and 5 for on, from the same two sources as
					// the splendid mode.
					if (g_bHWID2018)
					{
						nValue = LorneTor.Service.OptimizationManager.Instance.GetEnhanceMode();
					}
					else
					{
						nValue = LorneTor.Service.SplendidManager.Instance.GetTru2lifeStatus();
					}

					g_hwitemAdd.ItemMode = "";
					switch (nValue)
					{
					case 4:
						g_hwitemAdd.ItemMode = strToggleOff;
						break;

					case 5:
						g_hwitemAdd.ItemMode = strToggleOn;
						break;
					default:
						if (Debugger.IsDebug)
						{
							g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
						}
						break;
					}

					if ((splendidServiceStatus != ServiceStatus.Available)
						|| (splendidVersionStatus != VersionStatus.Consistency))
					{
						logstr = logstr + "[TRU2:(Hide)" + nValue.ToString() + "], ";
						if (!Debugger.IsDebug) g_hwitemAdd.ItemMode = "";
					}

					if (g_hwitemAdd.ItemMode != "")
					{
						logstr = logstr + "[TRU2:" + nValue.ToString() + "], ";
						g_hwitemAdd.ItemIconPath = "briveria_taldeno_tur2life_ic.png";
						g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "Tru2LifeTitle");
						g_hwitemAdd.ScrollTag = "Tru2Life";
						g_hwitemAdd.BITag = "MAIN_HC_TRU2LIFE";
						g_hwitemAdd.GroupTag = "Visual";
						g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
					}

					// A second block limited to 2018 hardware, for display, camera, connectivity,
					// input, privacy and lighting rows.
					if (g_bHWID2018)
					{
						nValue = LorneTor.Service.OptimizationManager.nOLEDPanel;

						g_hwitemAdd.ItemMode = "";
						var bNvalueDebugUse = false;
						if (Debugger.IsDebug && g_bHWID2018 && (LorneTor.Service.OptimizationManager.nOLEDPanel == -1))
						{
							bNvalueDebugUse = true;
							nValue = 1;
						}
						// The target-mode toggle is read only when a panel is reported, or when
						// one is faked for debug.
						if (nValue != -1)
						{
							var bVal = GetOLEDTargetModeStatus();
							g_hwitemAdd.ItemMode = (bNvalueDebugUse ? "[Debug]" : "") + ((bVal == true) ? strToggleOn : strToggleOff);
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[Target:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_target.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_TargetTitle;
							g_hwitemAdd.ScrollTag = "TargetMode";
							g_hwitemAdd.BITag = "MAIN_HC_TARGETMODE";
							g_hwitemAdd.GroupTag = "Visual";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nRefreshRate;

						g_hwitemAdd.ItemMode = "";
						// Values 0 and 2 both show fixed rate, and 1 and 3 both show auto.
						switch (nValue)
						{
						case 0:
						case 2:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RateFix;
							break;
						case 1:
						case 3:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RateAuto;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RateFix;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[RATE:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_rate.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_RateTitle;
							g_hwitemAdd.ScrollTag = "Rate";
							g_hwitemAdd.BITag = "MAIN_HC_RATE";
							g_hwitemAdd.GroupTag = "Visual";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nCameraExtension;
						// When the camera extension is Morpho-based, or debug forces it, the mode
						// comes from the program query instead of nCameraExtension. It becomes -1,
						// hiding the row, when the program reports no support or
						// g_nCameraExtMorphoSupport is 0.
						if (LorneTor.Service.OptimizationManager.bCameraExtMorpho || (Debugger.IsDebug && g_bDebugMorpho))
						{
							// The flag is set before the query is called.
							g_bRunMorphoProgram = true;
							GetMorphoStatusByProgram();
							if (g_bMorphoCameraExtSupport)
							{
								nValue = g_nMorphoCameraExtMode;
								MetroEventSource.Log.FunctionInner(ClassName, "!!! g_nCameraExtMorphoSupport " + g_nCameraExtMorphoSupport, "GetPluginData");
								if (g_nCameraExtMorphoSupport == 0)
								{
									MetroEventSource.Log.FunctionInner(ClassName, "g_nCameraExtMorphoSupport 0", "GetPluginData");
									nValue = -1;
								}
							}
							else
							{
								nValue = -1;
								MetroEventSource.Log.FunctionInner(ClassName, "RPC Morpho but exe return not support!", "GetPluginData");
							}
						}

						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_RTKMIC_OFF;
							break;
						case 1:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_CamExtLight;
							break;
						case 2:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_CamExtBlur;
							break;
						case 3:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_CamExtEye;
							break;
						case 4:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_CamExtMotion;
							break;
						case 5:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_CamExtBeauty;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_RTKMIC_OFF;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							// The log names the extension source, checked in order: Intel, then
							// Morpho, then MMX, otherwise "Arc".
							logstr = logstr + "[VID:";
							if (LorneTor.Service.OptimizationManager.bCameraExtIntel)
							{
								logstr = logstr + "Int,0x" + LorneTor.Service.OptimizationManager.nCameraExtIntelSupport.ToString("X") + "]";
							}
							else if (LorneTor.Service.OptimizationManager.bCameraExtMorpho)
							{
								if (g_bMorphoCameraExtSupport)
								{
									logstr = logstr + "Mor,0x" + g_nCameraExtMorphoReturn.ToString("X") + "]";
								}
								else
								{
									logstr = logstr + "Mor_Hide]";
								}
							}
							else if (LorneTor.Service.OptimizationManager.bCameraExtMMX)
							{
								logstr = logstr + "Mmx,3d:" + LorneTor.Service.OptimizationManager.nCameraExtMMX3DAudio + "]";
							}
							else
							{
								logstr = logstr + "Arc]";
							}
							logstr = logstr + "[CAMEXT:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_camext.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_CamExtTitle;
							g_hwitemAdd.ScrollTag = "CamExt";
							g_hwitemAdd.BITag = "MAIN_HC_CAMERAEXT";
							g_hwitemAdd.GroupTag = "Visual";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nDataFocus;

						g_hwitemAdd.ItemMode = "";
						// nDataFocus codes 0 to 4 map to off and four focus profiles.
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_RTKMIC_OFF");
							break;
						case 1:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_FocusProduct");
							break;
						case 2:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_FocusStream");
							break;
						case 3:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_FocusGame");
							break;
						case 4:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_FocusLink");
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_FocusLink");
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[TASK:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_datafocus.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_FocusTitle");
							g_hwitemAdd.ScrollTag = "DataFocus";
							g_hwitemAdd.BITag = "MAIN_HC_DATAFOCUS";
							g_hwitemAdd.GroupTag = "Connect";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// nWiFiRoaming is a plain 0/1 toggle.
						nValue = LorneTor.Service.OptimizationManager.nWiFiRoaming;

						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = strToggleOff;
							break;
						case 1:
							g_hwitemAdd.ItemMode = strToggleOn;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[ROAM:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_wifiroaming.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_SmartWifiTitle");
							g_hwitemAdd.ScrollTag = "SmartWifi";
							g_hwitemAdd.BITag = "MAIN_HC_WIFIROAMING";
							g_hwitemAdd.GroupTag = "Connect";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// nSarWifi is a plain 0/1 toggle.
						nValue = LorneTor.Service.OptimizationManager.nSarWifi;

						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = strToggleOff;
							break;
						case 1:
							g_hwitemAdd.ItemMode = strToggleOn;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[SAR:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_sarwifi.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_SarWifiTitle");
							g_hwitemAdd.ScrollTag = "SarWifi";
							g_hwitemAdd.BITag = "MAIN_HC_SARSENSOR";
							g_hwitemAdd.GroupTag = "Connect";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nPrecisionTouchpad;

						// In debug, a failed touchpad read is treated as 0 so the registry lookup
						// still runs.
						if (nValue == -1 && g_bHWID2018 && Debugger.IsDebug)
						{
							nValue = 0x00;
						}

						var nValue2 = -1;

						// nPrecisionTouchpad only decides whether to look. The displayed state is
						// the current user's "Enabled" value under the touchpad status registry
						// key. A missing key or value leaves nValue2 at -1, so there is no row. A
						// value that is not an Int32 fails the cast, and the outer catch ends the
						// whole request with null.
						if (nValue != -1)
						{
							RegistryKey key = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\PrecisionTouchPad\\Status");
							if (key != null)
							{
								var kValue = key.GetValue("Enabled");
								if (kValue != null)
									nValue2 = (Int32)kValue;
								key.Close();
								MetroEventSource.Log.FunctionInner(ClassName, "registry nPrecisionTouchpad is " + nValue2.ToString(), "GetPluginData");
							}
						}

						g_hwitemAdd.ItemMode = "";
						// Registry 0 shows the lock label and 1 shows the unlock label. The log
						// below records nValue, not this registry value.
						switch (nValue2)
						{
						case 0:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadLock;
							break;
						case 1:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadUnLock;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_NumPadLock;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[TPL:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_touchpadlock_h.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_TouchpadLockTitle;
							g_hwitemAdd.ScrollTag = "TouchpadLock";
							g_hwitemAdd.BITag = "MAIN_HC_TOUCHPADLOCK";
							g_hwitemAdd.GroupTag = "Input";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nNumberPad;

						g_hwitemAdd.ItemMode = "";
						// nNumberPad and nStylusLock below use the same lock and unlock labels for
						// 0 and 1.
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadLock;
							break;
						case 1:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadUnLock;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_NumPadLock;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[NUM:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_numpad.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_NumPadTitle;
							g_hwitemAdd.ScrollTag = "NumPad";
							g_hwitemAdd.BITag = "MAIN_HC_NUMBERPAD";
							g_hwitemAdd.GroupTag = "Input";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nStylusLock;

						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadLock;
							break;
						case 1:
							g_hwitemAdd.ItemMode = CalbeLor.Resources._convert.uid_NumPadUnLock;
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_NumPadLock;
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[STYLUS:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_styluslock.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_StylusLockTitle;
							g_hwitemAdd.ScrollTag = "StylusLock";
							g_hwitemAdd.BITag = "MAIN_HC_STYLUSLOCK";
							g_hwitemAdd.GroupTag = "Input";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// The Fn key mode is read through a method call rather than a static
						// field. 0 is media keys and 1 is function keys.
						nValue = LorneTor.Service.OptimizationManager.Instance.GetFnSwitchMode();

						g_hwitemAdd.ItemMode = "";
						switch (nValue)
						{
						case 0:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_ATKMedia");
							break;
						case 1:
							g_hwitemAdd.ItemMode = CultureResources.GetString("_convert", "uid_ATKFN");
							break;
						default:
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_ATKMedia");
							}
							break;
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[FN:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_fnkey_ic.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_ATKTitle");
							g_hwitemAdd.ScrollTag = "ATK";
							g_hwitemAdd.BITag = "MAIN_HC_FN";
							g_hwitemAdd.GroupTag = "Input";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						nValue = LorneTor.Service.OptimizationManager.nAutoKeyboardLight;

						g_hwitemAdd.ItemMode = "";
						// Any value other than -1 shows the row. The text is two lines built from
						// the bAKSBrighten and bAKSDim flags, not from nValue itself.
						if (nValue != -1)
						{
							string strAKSTemp = CalbeLor.Resources._convert.uid_ALSBrighten + ": ";
							strAKSTemp += LorneTor.Service.OptimizationManager.bAKSBrighten ? strToggleOn : strToggleOff;
							strAKSTemp += "\n";
							strAKSTemp = strAKSTemp + CalbeLor.Resources._convert.uid_ALSDim + ": ";
							strAKSTemp += LorneTor.Service.OptimizationManager.bAKSDim ? strToggleOn : strToggleOff;
							g_hwitemAdd.ItemMode = strAKSTemp;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[AKS:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_AKS.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_ALSTitle;
							g_hwitemAdd.ScrollTag = "AKS";
							g_hwitemAdd.BITag = "MAIN_HC_AKS";
							g_hwitemAdd.GroupTag = "Input";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						g_hwitemAdd.ItemMode = "";
						// A two-line WAL/WOA row, shown when g_bIntelSupport is set.
						if (g_bIntelSupport)
						{
							string strIntelCBTemp = CultureResources.GetString("_convert", "uid_IntelSensorWAL") + ": ";
							strIntelCBTemp += g_bIntelWALEnable ? strToggleOn : strToggleOff;
							strIntelCBTemp += "\n";
							strIntelCBTemp = strIntelCBTemp + CultureResources.GetString("_convert", "uid_IntelSensorWOA") + ": ";
							strIntelCBTemp += g_bIntelWOAEnable ? strToggleOn : strToggleOff;
							g_hwitemAdd.ItemMode = strIntelCBTemp;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CultureResources.GetString("_convert", "uid_IntelSensorWAL") + ": " + strToggleOff + "\n"
									+ CultureResources.GetString("_convert", "uid_IntelSensorWOA") + ": " + strToggleOff;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[PSEN - SUP:" + g_bIntelSupport.ToString() + ", WAL:" + g_bIntelWALEnable.ToString() + ", WOA:" + g_bIntelWOAEnable.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_psensor.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_IntelSensorTitle");
							g_hwitemAdd.ScrollTag = "PSensor";
							g_hwitemAdd.BITag = "MAIN_HC_PSENSOR";
							g_hwitemAdd.GroupTag = "Privacy";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						// Logs only. The CVF row below uses g_bIntelCVFSupport whether or not that
						// check ran.
						if (!g_bIntelCVFChecked)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "!!! g_bCVFModel but !g_bIntelCVFChecked here", "GetPluginData");
						}

						g_hwitemAdd.ItemMode = "";
						// A three-line row from the CVF WAL, wake and dim flags. It shares BITag
						// MAIN_HC_PSENSOR with the row above but uses its own ScrollTag.
						if (g_bIntelCVFSupport)
						{
							string strIntelCBTemp = CalbeLor.Resources._convert.uid_IntelSensorTitle + ": ";
							strIntelCBTemp += g_bIntelCVFWALEnable ? strToggleOn : strToggleOff;
							strIntelCBTemp += "\n";
							strIntelCBTemp = strIntelCBTemp + CalbeLor.Resources._convert.uid_PresenceWake + ": ";
							strIntelCBTemp += g_bIntelCVFWOAEnable ? strToggleOn : strToggleOff;
							strIntelCBTemp += "\n";
							strIntelCBTemp = strIntelCBTemp + CalbeLor.Resources._convert.uid_PresenceDim + ": ";
							strIntelCBTemp += g_bIntelCVFDimEnable ? strToggleOn : strToggleOff;
							g_hwitemAdd.ItemMode = strIntelCBTemp;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + CalbeLor.Resources._convert.uid_IntelSensorWAL + ": " + strToggleOff + "\n"
									+ CalbeLor.Resources._convert.uid_IntelSensorWOA + ": " + strToggleOff + "\n"
									+ CalbeLor.Resources._convert.uid_IntelSensorWAL_Angle + ": " + strToggleOff;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[CVF PSEN - SUP:" + g_bIntelCVFSupport.ToString() + ", WAL:" + g_bIntelCVFWALEnable.ToString() + ", WOA:" + g_bIntelCVFWOAEnable.ToString() + ", Dim:" + g_bIntelCVFDimEnable.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_psensor.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_PresenceTitle;
							g_hwitemAdd.ScrollTag = "CVFPSensor";
							g_hwitemAdd.BITag = "MAIN_HC_PSENSOR";
							g_hwitemAdd.GroupTag = "Privacy";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}

						g_hwitemAdd.ItemMode = "";
						if (g_bMorphoAdaptiveDimSupport)
						{
							g_hwitemAdd.ItemMode = g_bMorphoAdaptiveDimEnable ? strToggleOn : strToggleOff;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}

						// The adaptive-dim row is added only while g_bDebugEnableMorphoDim is set,
						// whatever the support flag says.
						if (g_bDebugEnableMorphoDim && (g_hwitemAdd.ItemMode != ""))
						{
							logstr = logstr + "[Presence Dim:" + g_bMorphoAdaptiveDimEnable.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_psensor.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_PresenceTitle;
							g_hwitemAdd.ScrollTag = "Presence";
							g_hwitemAdd.BITag = "MAIN_HC_PRESENCE";
							g_hwitemAdd.GroupTag = "Privacy";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}


						g_hwitemAdd.ItemMode = "";
						// In debug, a sensor value of -1 is written back to the shared static as
						// 0, so it stays 0 on later calls too.
						if (LorneTor.Service.OptimizationManager.nEllipticSensor == -1 && Debugger.IsDebug)
						{
							LorneTor.Service.OptimizationManager.nEllipticSensor = 0x00;
							MetroEventSource.Log.FunctionInner(ClassName, "!!! nEllipticSensor -1 & Debug, set 0.", "GetPluginData");
						}

						if (LorneTor.Service.OptimizationManager.nEllipticSensor != -1)
						{
							string strEllipticTemp = CalbeLor.Resources._convert.uid_IntelSensorTitle + ": ";
							strEllipticTemp += LorneTor.Service.OptimizationManager.bEllipticSensorWAL ? strToggleOn : strToggleOff;
							strEllipticTemp += "\n";
							strEllipticTemp = strEllipticTemp + CalbeLor.Resources._convert.uid_PresenceWake + ": ";
							strEllipticTemp += LorneTor.Service.OptimizationManager.bEllipticSensorWOA ? strToggleOn : strToggleOff;
							g_hwitemAdd.ItemMode = strEllipticTemp;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[Elliptic:" + LorneTor.Service.OptimizationManager.nEllipticSensor.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_psensor.png";
							g_hwitemAdd.ItemName = CalbeLor.Resources._convert.uid_PresenceTitle;
							g_hwitemAdd.ScrollTag = "Elliptic";
							g_hwitemAdd.BITag = "MAIN_HC_ELLIPTICS";
							g_hwitemAdd.GroupTag = "Privacy";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}



						nValue = LorneTor.Service.OptimizationManager.nDesktopLEDStatus;

						g_hwitemAdd.ItemMode = "";
						// Only two ranges give a row: 0x00 to 0x64 shows off and 0x100 to 0x164
						// shows on. For example, 0x132 shows on, while 0x80 produces no row
						// outside debug.
						if (nValue >= 0x00 && nValue <= 0x64)
						{
							g_hwitemAdd.ItemMode = strToggleOff;
						}
						else if (nValue >= 0x100 && nValue <= 0x164)
						{
							g_hwitemAdd.ItemMode = strToggleOn;
						}
						else
						{
							if (Debugger.IsDebug)
							{
								g_hwitemAdd.ItemMode = "[Debug]" + strToggleOff;
							}
						}

						if (g_hwitemAdd.ItemMode != "")
						{
							logstr = logstr + "[LIGHT:" + nValue.ToString() + "], ";
							g_hwitemAdd.ItemIconPath = "briveria_taldeno_lighting.png";
							g_hwitemAdd.ItemName = CultureResources.GetString("_convert", "uid_DesktopLEDTitle");
							g_hwitemAdd.ScrollTag = "DesktopLED";
							g_hwitemAdd.BITag = "MAIN_HC_LIGHTBAR";
							g_hwitemAdd.GroupTag = "Indicator";
							g_hwItemsData.ItemList.Add(new HwSetTestItem { ItemIconPath = g_hwitemAdd.ItemIconPath, ItemName = g_hwitemAdd.ItemName, ScrollTag = g_hwitemAdd.ScrollTag, BITag = g_hwitemAdd.BITag, GroupTag = g_hwitemAdd.GroupTag, ItemMode = g_hwitemAdd.ItemMode });
						}
					}

					int nCheck = g_hwItemsData.ItemList.Count;

					MetroEventSource.Log.FunctionInner(ClassName, logstr, "GetPluginData");

					// With no rows at all, the page icon is hidden when the services are reachable
					// outside debug. The idea is that an empty list from connected services means
					// nothing is supported, rather than a load failure.
					if (nCheck == 0)
					{
						bool bHideIcon = false;
						MetroEventSource.Log.FunctionInner(ClassName, "nShow is 0", "GetPluginData");
						if (g_bHWID2018)
						{
							if (!Debugger.IsDebug && LorneTor.Service.OptimizationManager.isRpcConnectOk)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "V2 hide icon", "GetPluginData");
								bHideIcon = true;
							}
							// Special case on 2018 hardware: when RPC is down,
							// g_bBriveriaDeviceStatusMB is set and no 2018 device exists,
							// RPCStatus is forced to 1 and the icon is hidden.
							if ((g_hwItemsData.RPCStatus == 0) && g_bBriveriaDeviceStatusMB
								&& (LorneTor.Service.BRIVERIADevice.Instance.Device2018Exist == false))
							{
								MetroEventSource.Log.FunctionInner(ClassName, "MB+!HWID+!RPC -> hide icon", "GetPluginData");
								g_hwItemsData.RPCStatus = 1;
								bHideIcon = true;
							}
						}
						else
						{
							if (!Debugger.IsDebug && LorneTor.Service.SplendidManager.isRpcConnectOk && LorneTor.Service.SystemInfoService.isRpcConnectOk)
							{
								MetroEventSource.Log.FunctionInner(ClassName, "V1 hide icon", "GetPluginData");
								bHideIcon = true;
							}
						}

						if (bHideIcon)
						{
							MetroEventSource.Log.FunctionInner(ClassName, "SetPageStatus - hide", "GetPluginData");
							dynamic jsonResponse = new JObject();
							jsonResponse.Command = "SetPageStatus";
							jsonResponse.Version = "1.0.0.0";
							jsonResponse.Parameters = new JArray();
							jsonResponse.Parameters.Add(new JObject(new JProperty("Status", "Hide")));

							// The event delegate is copied to a local before the null check, so an
							// unsubscribe between the check and the call cannot leave a null to
							// invoke.
							var requestPluginData = EventRequestPluginData;
							if (requestPluginData != null)
							{
								requestPluginData.Invoke(PluginID, "MainWindow", (JObject)jsonResponse, EventReceivePluginData);
							}
						}
					}

					GetBatteryStatus("[GetPlugInData]");

					// g_bChkSupportBI latches, so SendOptSupportBI runs at most once for this
					// instance, and only after a build that ended with RPCStatus 1.
					if (!g_bChkSupportBI && g_hwItemsData.RPCStatus == 1)
					{
						g_bChkSupportBI = true;
						SendOptSupportBI();
					}

					// "Parameters" becomes a JSON string holding the serialized HwSettingJsonData,
					// not a nested object, so the receiver must parse it again.
					jsonRequest["Parameters"] = JsonConvert.SerializeObject(g_hwItemsData);
					Task.Run(() => SetOptSupportAsync());
					MetroEventSource.Log.FunctionInner(ClassName, "GetPluginData result: " + jsonRequest.ToString(), "GetPluginData");
					return jsonRequest;
				}
			}
			catch (Exception exception)
			{
				// The catch covers only this synchronous path. Work started with Task.Run reports
				// its own exceptions elsewhere. The request returns null, and logstr shows which
				// rows were built before the failure.
				MetroEventSource.Log.FunctionException(ClassName, exception.Message, exception.StackTrace, "GetPlugInData");
				Task.Run(() => WriteGetPlugInDataExceptionLogAsync(exception, logstr));
				return null;
			}
			// Every handled branch returns earlier, so this exit log and the null return are
			// reached only for commands that match no branch, including a missing command.
			MetroEventSource.Log.FunctionInAndOut(ClassName, WpfApp1.CydaVia.InAndOut.Out, "GetPluginData");
			return null;
		}
	}
}
