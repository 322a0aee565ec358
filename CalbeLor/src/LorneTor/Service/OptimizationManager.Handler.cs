/*
 * Takes a function code `nFunc`, an integer `nData` and a string `lpstrData`, and turns each
 * report into state in the static fields of OptimizationManager. For "get" codes it checks the raw
 * value against the values that feature allows, stores it, and stores -1 when it is out of range
 * or -2. Most of them then ask the page singleton to refresh one feature on the WPF dispatcher,
 * keyed by a string such as "Fan" or "splendidColor". For "set" codes it only logs the returned
 * `nData`. Several branches work with flags shared with the page, such as `bLoading`,
 * `g_bIGOUpdating` and `g_bRTKUpdating`, and with the UUID and mode lists the page owns.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using WpfApp1;
using WpfApp1.CydaVia;
using WpfApp1.Log;

namespace LorneTor.Service
{
    public partial class OptimizationManager : IService
    {
        #region Handler
        /// <summary>
        /// Static async void handler with one switch case per function code. Callers cannot await
        /// it. It returns to the caller at the first awaited dispatcher call and finishes later.
        /// Each get-case follows the same order: copy `nData` into a field, replace -2 and
        /// out-of-range values with -1, log, then refresh the page only when the page exists, is
        /// not loading and the stored value is not -1. The field is written even when the refresh
        /// is skipped, so the page can still read the latest value later. Any exception inside the
        /// switch is caught and logged below, so it never reaches the caller.
        /// </summary>
        private async static void HandlerForOptimization(int nFunc, int nData, string lpstrData)
        {            
            // Entry record. The matching Out record is written after the try/catch, so both appear
            // in the log whether a case finishes normally or throws.
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "HandlerForOptimization");
            // `nData` is logged in hex because several cases below read it as bit fields (masks
            // such as 0xFFFF, 0xFF00 or single high bits). The hex form lets a maintainer read
            // those bits straight from the log.
            MetroEventSource.Log.FunctionInner(className, $"HandlerForOptimization, nFunc = [{nFunc}], nData = [0x{nData.ToString("X")}], lpStrData = [{lpstrData}]", "HandlerForOptimization");
            try
            {
                // The switch has no default branch. A code not listed here only produces the entry
                // and exit log records and changes no state.
                switch (nFunc)
                {
                    case 1:// OPTIMIZ_FUNC_GET_BATTERY_HEALTH_MODE
                        // The raw string is kept in `strBattery` whatever `nData` is. Only the
                        // numeric field is normalized below.
                        nBattery = nData;
                        strBattery = lpstrData;
                        if (nData == -2)// Not Used
                        {
                            nBattery = -1;
                        }
                        // Only 100, 80 and 60 are accepted as battery health modes. A report of 90
                        // or -2 leaves `nBattery` at -1, and that value makes the refresh below
                        // skip.
                        if (nData != 100 && nData != 80 && nData != 60)
                        {
                            nBattery = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Battery Health (get) = {nData}", "HandlerForOptimization");
                        // This gate appears in almost every get-case. The page singleton must
                        // exist, it must not be in its loading phase, and the normalized value
                        // must not be -1. If any part fails, only the field changes and the UI is
                        // left alone.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nBattery != -1)
                        {
                            // `BeginInvoke` queues the lambda on the UI thread at Normal priority.
                            // Awaiting the returned DispatcherOperation suspends this handler
                            // until `UpdateFuncStatus("Battery")` has actually run. Only then does
                            // the case reach `break` and the exit log.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("Battery")));
                        }
                        break;
                    case 2:// OPTIMIZ_FUNC_GET_QUIET_FAN_MODE;
                        // Quiet fan mode accepts 0, 1 and 2. A report of -2 or 3 both end as -1,
                        // so no "Fan" refresh happens.
                        nFanCtrl = nData;
                        if (nData == -2) // Not Used
                        {
                            nFanCtrl = -1;
                        }
                        if (nData != 0 && nData != 1 && nData != 2)
                        {
                            nFanCtrl = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Quiet fan mode (get) = {nData}", "HandlerForOptimization");
                        // The "Fan" refresh key is shared with the fan-mode-description case (code
                        // 35). Either report makes the page refresh the same fan area.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nFanCtrl != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("Fan")));
                        }
                        break;
                    case 3:// OPTIMIZ_FUNC_GET_FN_SWITCH_MODE;
                        // Fn switch mode is binary. Only 0 and 1 survive the range check below;
                        // every other value, including -2, becomes -1.
                        nFnSwitch = nData;
                        if (nData == -2) // Not Used
                        {
                            nFnSwitch = -1;
                        }
                        if (nData != 0 && nData != 1)
                        {
                            nFnSwitch = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Fn switch mode (get) = {nData}", "HandlerForOptimization");
                        // Refreshes the "ATK" area only for a valid 0 or 1.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nFnSwitch != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("ATK")));
                        }
                        break;
                    // The raw enhance code is translated rather than copied: 3 is stored as 5 and
                    // 4 is stored as 4. Anything else becomes -1. For example, `nData` = 3 gives
                    // `nEnhance` = 5, and `nData` = 1 gives -1.
                    case 17: // OPTIMIZ_FUNC_GET_SPLENDID_ENHANCE_MODE;
                        if (nData == 3)
                            nEnhance = 5;
                        else if (nData == 4)
                            nEnhance = 4;
                        else
                            nEnhance = -1;

                        // When `IsGameVisualInstalled` is true, this report is overridden.
                        // `SplendidSrvStatus` is set to OtherServiceExist and both `nSplendid` and
                        // `nEnhance` are forced to -1, so the refresh gate below always skips in
                        // that state. The same override also appears in the color-mode case (code
                        // 18).
                        if (IsGameVisualInstalled) // Other Service Installed
                        {
                            SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                            nSplendid = -1;
                            nEnhance = -1;
                        }
                        // The log shows both the raw code and the translated value, so a mapping
                        // to -1 can be told apart from a raw -1.
                        MetroEventSource.Log.FunctionInner(className, $"SplendidEnhanceMode (get) = {nData}, final = {nEnhance}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nEnhance != -1)
                        {
                            // Refreshes the "splendidEnhance" area only when the translated
                            // enhance value is valid.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidEnhance")));
                        }
                        break;
                    // Color-mode codes are translated: 1 becomes 2, 2 becomes 3, and 6 and 7 keep
                    // their values. Anything else becomes -1. The same table is used for
                    // `nCPSplendid` in code 23.
                    case 18: // OPTIMIZ_FUNC_GET_SPLENDID_COLOR_MODE;
                        if (nData == 1)
                            nSplendid = 2;
                        else if (nData == 2)
                            nSplendid = 3;
                        else if (nData == 6)
                            nSplendid = 6;
                        else if (nData == 7)
                            nSplendid = 7;
                        else
                            nSplendid = -1;
                        // Same service-override as in the enhance case. It runs before the string
                        // is parsed, so the color-space and dim fields below are still filled from
                        // `lpstrData` even when `nSplendid` ends as -1.
                        if (IsGameVisualInstalled) // Other Service Installed
                        {
                            SplendidSrvStatus = ServiceStatus.OtherServiceExist;
                            nSplendid = -1;
                            nEnhance = -1;
                        }

                        // The unparsed string is kept in `strSplendid` even for null or empty
                        // input. Parsing below runs only for a non-empty string.
                        strSplendid = lpstrData;

                        // Parse data
                        if (lpstrData != null && lpstrData != "")
                        {
                            // The string holds up to two comma-separated parts: color-space fields
                            // joined by '_', then a dim value. For example, "1_1_0_0_0,80" splits
                            // into "1_1_0_0_0" and "80".
                            string[] splendidResultList = lpstrData.Split(',');
                            // An empty first part, as in ",80", skips the whole color-space block
                            // and leaves those fields at their previous values. The dim part after
                            // the comma is still handled further down.
                            if (splendidResultList[0] != null && splendidResultList[0] != "")
                            {
                                MetroEventSource.Log.FunctionInner(className, $"splendidResultList[0] = [{splendidResultList[0]}]", "HandlerForOptimization");
                                // "1_1_0_0_0" splits into five fields: mode, sRGB flag, an unnamed
                                // third field, DCI-P3 flag and Display-P3 flag. Fewer fields are
                                // allowed; missing ones keep their -1 defaults below.
                                string[] colorSpaceList = splendidResultList[0].Split('_');

                                // Response Mode
                                int iColorSpaceListOption0 = -1;
                                // These defaults of -1 only survive when a field is missing,
                                // because the Count test short-circuits before TryParse runs. When
                                // a field is present but not numeric, `int.TryParse` writes 0 into
                                // the out variable. For example, "x" as the mode field gives mode
                                // 0, not -1.
                                int iColorSpaceListOption1 = -1;
                                int iColorSpaceListOption2 = -1;
                                int iColorSpaceListOption3 = -1;
                                int iColorSpaceListOption4 = -1;
                                // `Count()` is the LINQ extension on the string array. Each test
                                // checks there are enough fields before indexing, so a short
                                // string like "3" never indexes past the array.
                                if (colorSpaceList.Count() >= 1 && int.TryParse(colorSpaceList[0], out iColorSpaceListOption0))
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[0] = {iColorSpaceListOption0}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "colorSpaceList[0] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 2 && int.TryParse(colorSpaceList[1], out iColorSpaceListOption1))
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[1] = {iColorSpaceListOption1}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "colorSpaceList[1] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 3 && int.TryParse(colorSpaceList[2], out iColorSpaceListOption2))
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[2] = {iColorSpaceListOption2}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "colorSpaceList[2] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 4 && int.TryParse(colorSpaceList[3], out iColorSpaceListOption3))
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[3] = {iColorSpaceListOption3}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "colorSpaceList[3] Error", "HandlerForOptimization");
                                // The failure log for the last field also prints the raw text when
                                // the field exists. This helps separate a missing Display-P3 field
                                // from an unparsable one.
                                if (colorSpaceList.Count() >= 5 && int.TryParse(colorSpaceList[4], out iColorSpaceListOption4))
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[4] = {iColorSpaceListOption4}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, $"colorSpaceList[4] Error,{(colorSpaceList.Count() >= 5 ? colorSpaceList[4] : string.Empty)}", "HandlerForOptimization");

                                // Final Response
                                if (iColorSpaceListOption0 >= 0)
                                    nSplendidColorSpace = iColorSpaceListOption0;
                                else
                                    nSplendidColorSpace = -1;
                                // The mode computed above is kept when it is 0 or more, otherwise
                                // -1. The sRGB flag is true only when field 1 parses to exactly 1.
                                // Any other number, a parse failure (0) or a missing field (-1)
                                // all mean false.
                                if (iColorSpaceListOption1 == 1)
                                {
                                    bSplendidColorSpaceSRGB = true;
                                }
                                else
                                {
                                    bSplendidColorSpaceSRGB = false;
                                }
                                // Mode 1 is only kept when the sRGB flag is set. For example,
                                // "1_0_0_1_0" falls back to mode 0 and logs the error line.
                                if (nSplendidColorSpace == 1 && bSplendidColorSpaceSRGB == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! Error - nSplendidColorSpace == 1 && !bSplendidColorSpaceSRGB", "HandlerForOptimization");
                                    nSplendidColorSpace = 0;
                                }

                                // The DCI-P3 flag comes from field 3, not field 2. The third field
                                // has no effect on any stored value.
                                if (iColorSpaceListOption3 == 1)
                                {
                                    bSplendidColorSpaceDCIP3 = true;
                                }
                                else
                                {
                                    bSplendidColorSpaceDCIP3 = false;
                                }
                                // Mode 3 needs the DCI-P3 flag. For example, "3_1_0_0_1" has field
                                // 3 = 0, so the mode drops to 0 even though sRGB and Display-P3
                                // are set.
                                if (nSplendidColorSpace == 3 && bSplendidColorSpaceDCIP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! Error - nSplendidColorSpace == 3 && !bSplendidColorSpaceDCIP3", "HandlerForOptimization");
                                    nSplendidColorSpace = 0;
                                }

                                // The Display-P3 flag comes from field 4 and is true only for an
                                // exact 1.
                                if (iColorSpaceListOption4 == 1)
                                {
                                    bSplendidColorSpaceDISPLAYP3 = true;
                                }
                                else
                                {
                                    bSplendidColorSpaceDISPLAYP3 = false;
                                }
                                // Mode 4 needs the Display-P3 flag, and falls back to 0 without
                                // it. Across these three checks, a mode that names an unavailable
                                // space becomes 0, which is the only fallback used here.
                                if (nSplendidColorSpace == 4 && bSplendidColorSpaceDISPLAYP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! Error - nSplendidColorSpace == 4 && !bSplendidColorSpaceDISPLAYP3", "HandlerForOptimization");
                                    nSplendidColorSpace = 0;
                                }

                                // When none of the three flags is set, the color space is cleared
                                // to -1 no matter which mode was reported. For example,
                                // "0_0_0_0_0" ends as -1, not 0. This check runs after the
                                // fallbacks, so it overrides them.
                                if (bSplendidColorSpaceSRGB == false && bSplendidColorSpaceDCIP3 == false && bSplendidColorSpaceDISPLAYP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!bSplendidColorSpaceSRGB && !bSplendidColorSpaceDCIP3 && !bSplendidColorSpaceDISPLAYP3", "HandlerForOptimization");
                                    nSplendidColorSpace = -1;
                                }

                                // Summary log of the parsed fields. DPIP3 in the text is the
                                // DCI-P3 field (index 3).
                                MetroEventSource.Log.FunctionInner(className, $"After parse: Mode[{iColorSpaceListOption0}], sRGB[{iColorSpaceListOption1}], DPIP3[{iColorSpaceListOption3}], DisplayP3[{iColorSpaceListOption4}]", "HandlerForOptimization");
                            }

                            // Dim Control - Start
                            if (splendidResultList.Count() >= 2 && splendidResultList[1] != null && splendidResultList[1] != "")
                            {
                                // The initial 255 never reaches the range check as is. A
                                // successful TryParse replaces it, and a failed one sets it to 0.
                                // So "abc" after the comma ends as 0 and then becomes -1 below.
                                int iDcScale = 255;

                                // Only a successful parse is logged. A failed parse leaves no
                                // record here, and its effect only shows as `nSplendidDcScale` =
                                // -1.
                                if (int.TryParse(splendidResultList[1], out iDcScale))
                                {
                                    MetroEventSource.Log.FunctionInner(className, $"splendidResultList[1]  = [{splendidResultList[1]}][{iDcScale}]", "HandlerForOptimization");
                                }

                                // Only 40 through 100 are accepted. "80" stores 80, while "30" or
                                // "120" store -1. When the string has no dim part, this block is
                                // skipped and `nSplendidDcScale` keeps its previous value, which
                                // code 22 reads before refreshing "splendidDim".
                                if (iDcScale < 40 || iDcScale > 100)
                                {
                                    nSplendidDcScale = -1;
                                }
                                else
                                {
                                    nSplendidDcScale = iDcScale;
                                }
                            }
                            // Dim Control - End
                        }

                        // The final log and the refresh gate use the translated `nSplendid`, not
                        // the parsed color space. A valid color space with an unknown mode code
                        // still skips the refresh.
                        MetroEventSource.Log.FunctionInner(className, $"SplendidColorMode (get) = {nData}, final = {nSplendid}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nSplendid != -1)
                        {
                            // Refreshes "splendidColor", the same key code 22 uses when its on/off
                            // state changes.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidColor")));
                        }
                        break;
                    case 19:// OPTIMIZ_FUNC_CHECK;
                        // The check result is stored as the raw string with no parsing or
                        // validation. `nData` is ignored for this code.
                        OptCheckResult = lpstrData;
                        break;
                    // Set-result codes change no state here. They only log the returned `nData`,
                    // so the stored value for that feature changes only when a later get report
                    // arrives.
                    case 257:// OPTIMIZ_FUNC_SET_BATTERY_HEALTH_MODE;
                        MetroEventSource.Log.FunctionInner(className, $"Battery Health (set) = {nData}", "HandlerForOptimization");
                        break;
                    case 258:// OPTIMIZ_FUNC_SET_QUIET_FAN_MODE;
                        MetroEventSource.Log.FunctionInner(className, $"Quiet fan mode (set) = {nData}", "HandlerForOptimization");
                        break;
                    case 259:// OPTIMIZ_FUNC_SET_FN_SWITCH_MODE;
                        MetroEventSource.Log.FunctionInner(className, $"Fn switch mode (set) = {nData}", "HandlerForOptimization");
                        break;
                    case 273:// OPTIMIZ_FUNC_SET_SPLENDID_COLOR_MODE;
                        MetroEventSource.Log.FunctionInner(className, $"SetSplendid (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 289:// OPTIMIZ_FUNC_SET_APP_FOLDER;
                        // The folder string is logged as is. Nothing is stored.
                        MetroEventSource.Log.FunctionInner(className, "Func_SetAppFolder:" + lpstrData, "HandlerForOptimization");
                        break;
                    case 33:// OPTIMIZ_FUNC_GET_SERVICE_VERSION;
                        // The service version string is stored raw in `OptSrvVersion`.
                        OptSrvVersion = lpstrData;
                        break;
                    case 34:
                        // Fan-mode support accepts 1 through 3. This case has no page refresh, so
                        // the value only takes effect when the page reads `nFanModeSupported`.
                        nFanModeSupported = nData;
                        if (nData == -2) // Not Used
                        {
                            nFanModeSupported = -1;
                        }
                        // The range test also catches -2, so 0, -2 and 4 all become -1.
                        if (nData < 1 || nData > 3)
                        {
                            nFanModeSupported = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetFanModeSupported (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 66:// OPTIMIZ_FUNC_GET_DESKTOP_FAN_MODE
                        // The desktop fan mode first accepts -1 through 3.
                        nDTFanMode = nData;
                        if (nData == -2) // Not Used
                        {
                            nDTFanMode = -1;
                        }
                        if (nData < -1 || nData > 3)
                        {
                            nDTFanMode = -1;
                        }

                        // A report of 1 is also rejected after the range check. The values that
                        // can reach the "DTFan" refresh are 0, 2 and 3; for example, 1 is logged
                        // and stored as -1.
                        if (nDTFanMode == 1)
                        {
                            MetroEventSource.Log.FunctionInner(className, $"DesktopFanMode report 1, treat as -1", "HandlerForOptimization");
                            nDTFanMode = -1;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"DesktopFanMode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nDTFanMode != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("DTFan")));
                        }
                        break;
                    case 322:// OPTIMIZ_FUNC_SET_DESKTOP_FAN_MODE
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetDesktopFanMode (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 35: // OPTIMIZ_FUNC_GET_FAN_MODE_DESCRIPTION
                        // The fan-mode description has no range check. Only -2 and -1 are
                        // filtered, so any other number, such as 7, is stored and refreshes the
                        // "Fan" area.
                        nFanModeDescription = nData;
                        if (nData == -2) // Not Used
                        {
                            nFanModeDescription = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetFanModeDescription (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nFanModeDescription != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("Fan")));
                        }
                        break;
                    // NoiseCanceling : Speaker
                    case 98: // OPTIMIZ_FUNC_GET_NOISE_CANCELING_SPEAKER
                        // The speaker noise-canceling value has no range check. It is stored as
                        // given except -2, together with the raw string in
                        // `strNoiseCancelingSpeaker`.
                        nNoiseCancelingSpeaker = nData;
                        if (nData == -2) // Not Used
                        {
                            nNoiseCancelingSpeaker = -1;
                        }
                        strNoiseCancelingSpeaker = lpstrData;
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingSpeaker: [{nData}]", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nNoiseCancelingSpeaker != -1)
                        {
                            // The before/after log pair brackets the awaited UI call. If the
                            // "after" record is missing, `UpdateFuncStatus("IGOSPK")` did not
                            // finish.
                            MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingSpk: [{nData}][{lpstrData}] be4 await.", "HandlerForOptimization");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("IGOSPK")));
                            MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingSpk: [{nData}][{lpstrData}] after await.", "HandlerForOptimization");
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingSpk: [{nData}][{lpstrData}] exit.", "HandlerForOptimization");
                        break;

                    // NoiseCanceling : Mic
                    case 99: // OPTIMIZ_FUNC_GET_NOISE_CANCELING_MIC
                        // The mic variant mirrors code 98, but logs `nData` in hex and refreshes
                        // "IGOMIC".
                        nNoiseCancelingMic = nData;
                        if (nData == -2) // Not Used
                        {
                            nNoiseCancelingMic = -1;
                        }
                        strNoiseCancelingMic = lpstrData;
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingMic: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nNoiseCancelingMic != -1)
                        {
                            // Same before/after bracketing as the speaker case.
                            MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingMic: [{nData}][{lpstrData}] be4 await.", "HandlerForOptimization");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("IGOMIC")));
                            MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingMic: [{nData}][{lpstrData}] after await.", "HandlerForOptimization");
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingMic: [{nData}][{lpstrData}] exit.", "HandlerForOptimization");
                        break;
                    // ClearVoice : Speaker
                    case 103: // OPTIMIZ_FUNC_GET_CLEAR_VOICE_SPEAKER
                        // -2 becomes -1, which skips the refresh below. -1 itself becomes -5.
                        nClearVoiceSpeaker = nData;
                        if (nData == -2) // Not Used
                        {
                            nClearVoiceSpeaker = -1;
                        }
                        // Because the gate only skips -1, remapping -1 to -5 means an unsupported
                        // report still refreshes "RTKSPK" and stores a distinct value the page can
                        // test for.
                        if (nData == -1) // Not Support
                        {
                            nClearVoiceSpeaker = -5;
                        }
                        strClearVoiceSpeaker = lpstrData;
                        MetroEventSource.Log.FunctionInner(className, $"GetClearVoiceSpeaker: [{nData}]", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nClearVoiceSpeaker != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("RTKSPK")));
                        }
                        break;

                    // ClearVoice : Mic
                    case 104: // OPTIMIZ_FUNC_GET_CLEAR_VOICE_MIC
                        // The clear-voice mic case has the same three outcomes as the speaker
                        // case: -2 becomes -1 with no refresh, -1 becomes -5 with a refresh, and
                        // any other value is kept with a refresh of "RTKMIC".
                        nClearVoiceMic = nData;
                        if (nData == -2) // Not Used
                        {
                            nClearVoiceMic = -1;
                        }
                        if (nData == -1) // Not Support
                        {
                            nClearVoiceMic = -5;
                        }
                        strClearVoiceMic = lpstrData;
                        MetroEventSource.Log.FunctionInner(className, $"GetClearVoiceMic: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nClearVoiceMic != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("RTKMIC")));
                        }
                        break;
                    // NoiseCanceling - Default : Speaker
                    case 101: // OPTIMIZ_FUNC_GET_NOISE_CANCELING_DEFAULT_SPEAKER
                        // The default noise-canceling speaker report packs a value and a flag. The
                        // low 16 bits are the value and bit 23 (0x800000) sets
                        // `isDefaultIGOSPK3MicMachine`. No page refresh is done for default
                        // reports.
                        nDefaultNoiseCancelingSpeaker = nData;
                        if (nData == -2) // Not Used
                        {
                            nDefaultNoiseCancelingSpeaker = -1;
                        }
                        strDefaultNoiseCancelingSpeaker = lpstrData;
                        // The bit decoding runs only for non-negative `nData`. For -1, or for -2
                        // after mapping, the field stays -1 and the flag keeps its previous value.
                        if (nData > -1)
                        {
                            // Worked example: `nData` = 0x800003 (8388611) sets the flag true and
                            // leaves 3 as the default value.
                            if ((nData & 8388608) == 8388608)
                            {
                                isDefaultIGOSPK3MicMachine = true;
                            }
                            else
                            {
                                isDefaultIGOSPK3MicMachine = false;
                            }
                            // Masking with 0xFFFF removes the flag bits from the stored value.
                            nDefaultNoiseCancelingSpeaker = nData & 65535;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingDefaultSpeaker: [{nData}]", "HandlerForOptimization");
                        break;
                    // NoiseCanceling - Default : Mic
                    case 102: // OPTIMIZ_FUNC_GET_NOISE_CANCELING_DEFAULT_MIC
                        // The default noise-canceling mic report has three flag bits: bit 18
                        // (0x40000), bit 20 (0x100000) and bit 23 (0x800000). The value is in the
                        // low 16 bits.
                        nDefaultNoiseCancelingMic = nData;
                        if (nData == -2) // Not Used
                        {
                            nDefaultNoiseCancelingMic = -1;
                        }
                        strDefaultNoiseCancelingMic = lpstrData;
                        if (nData > -1)
                        {
                            // Bit 18 sets `isDefaultNoiseCancelingMicInternal`. Each flag below is
                            // written on every non-negative report, so a cleared bit resets a flag
                            // that an earlier report set.
                            if ((nData & 262144) == 262144)
                            {
                                isDefaultNoiseCancelingMicInternal = true;
                            }
                            else
                            {
                                isDefaultNoiseCancelingMicInternal = false;
                            }
                            // Bit 20 sets `isDefaultNoiseCanceling3MicInternal`. For example,
                            // `nData` = 0x140001 (1310721) has bits 18 and 20 set: both internal
                            // flags become true, the machine flag false, and the value 1.
                            if ((nData & 1048576) == 1048576)
                            {
                                isDefaultNoiseCanceling3MicInternal = true;
                            }
                            else
                            {
                                isDefaultNoiseCanceling3MicInternal = false;
                            }
                            if ((nData & 8388608) == 8388608)
                            {
                                isDefaultNoiseCanceling3MicMachine = true;
                            }
                            else
                            {
                                isDefaultNoiseCanceling3MicMachine = false;
                            }

                            // The stored default keeps only the low 16 bits. In the example above
                            // that leaves 1.
                            nDefaultNoiseCancelingMic = nData & 65535;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingDefaultMic: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        break;

                    // ClearVoice - Default : Speaker
                    case 106: // OPTIMIZ_FUNC_GET_CLEAR_VOICE_DEFAULT_SPEAKER
                        // The default clear-voice speaker report has the same layout as code 101.
                        // Bit 23 sets `isDefaultClearVoiceSpkGen5Machine` and the low 16 bits are
                        // the value.
                        nDefaultClearVoiceSpeaker = nData;
                        if (nData == -2) // Not Used
                        {
                            nDefaultClearVoiceSpeaker = -1;
                        }
                        strDefaultClearVoiceSpeaker = lpstrData;
                        if (nData > -1)
                        {
                            if ((nData & 8388608) == 8388608)
                            {
                                isDefaultClearVoiceSpkGen5Machine = true;
                            }
                            else
                            {
                                isDefaultClearVoiceSpkGen5Machine = false;
                            }
                            // For example, 0x800002 stores 2 with the flag true, and 0x000002
                            // stores 2 with the flag false.
                            nDefaultClearVoiceSpeaker = nData & 65535;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetClearVoiceDefaultSpeaker: [{nData}]", "HandlerForOptimization");
                        break;
                    // ClearVoice - Default : Mic
                    case 107: // OPTIMIZ_FUNC_GET_CLEAR_VOICE_DEFAULT_MIC
                        // The default clear-voice mic report has the same bit layout as code 102.
                        // Bits 18, 20 and 23 map to the internal, Gen5-internal and Gen5-machine
                        // flags.
                        nDefaultClearVoiceMic = nData;
                        if (nData == -2) // Not Used
                        {
                            nDefaultClearVoiceMic = -1;
                        }
                        strDefaultClearVoiceMic = lpstrData;
                        if (nData > -1)
                        {
                            // Bit 18 (0x40000) sets `isDefaultClearVoiceMicInternal`. It is
                            // cleared again by any later non-negative report without this bit.
                            if ((nData & 262144) == 262144)
                            {
                                isDefaultClearVoiceMicInternal = true;
                            }
                            else
                            {
                                isDefaultClearVoiceMicInternal = false;
                            }
                            if ((nData & 1048576) == 1048576)
                            {
                                isDefaultClearVoiceMicGen5Internal = true;
                            }
                            else
                            {
                                isDefaultClearVoiceMicGen5Internal = false;
                            }
                            if ((nData & 8388608) == 8388608)
                            {
                                isDefaultClearVoiceMicGen5Machine = true;
                            }
                            else
                            {
                                isDefaultClearVoiceMicGen5Machine = false;
                            }
                            // Only the low 16 bits are kept. 0x900005 (bits 23 and 20 plus 5)
                            // stores 5 with both Gen5 flags true and the internal flag false.
                            nDefaultClearVoiceMic = nData & 65535;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"GetClearVoiceDefaultMic: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        break;
                    // NoiseCanceling - Status
                    case 100: // OPTIMIZ_FUNC_GET_NOISE_CANCELING_STATUS
                        // The noise-canceling status case has two independent paths. A plain
                        // refresh runs while the page is not in its update mode. While
                        // `g_bIGOUpdating` is set, the report is matched to a device by UUID
                        // instead.
                        nNoiseCancelingStatus = nData;
                        if (nData == -2) // Not Used
                        {
                            nNoiseCancelingStatus = -1;
                        }
                        strNoiseCancelingStatus = lpstrData;
                        // The extra `g_bIGOUpdating` test keeps the general refresh from running
                        // while the page is in its update mode. In that mode the UUID matching
                        // below handles the report.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && !CalbeLor.CalbeLorPage.Instance.g_bIGOUpdating
                            && nNoiseCancelingStatus != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("IGOMICSPKSatus")));
                        }
                        // This block runs only while the page has `g_bIGOUpdating` set. It works
                        // from the raw status string, which starts with a braced UUID.
                        if (CalbeLor.CalbeLorPage.Instance != null
                            && CalbeLor.CalbeLorPage.Instance.g_bIGOUpdating)
                        {
                            // Check Source - Start

                            // UUID must be exist
                            string strIGOStatus = strNoiseCancelingStatus; // {AAA-BBB-CCCC}-3-0180 (UUID-power/on->3/off->2-percent)
                            // The mode stored for a device is the whole normalized
                            // `nNoiseCancelingStatus`, not a field parsed from the string.
                            int nIGOMode = nNoiseCancelingStatus;
                            // Splitting "{AAA-BBB-CCCC}-3-0180" on '}' gives "{AAA-BBB-CCCC"
                            // first. The closing brace is added back below so the result compares
                            // equal to the page's stored UUIDs. A null status string throws here;
                            // the outer catch logs it.
                            string[] strIGOStatusArray = strIGOStatus.Split('}');
                            string strIGOStatusUUID = "";
                            if (strIGOStatusArray[0] != null)
                            {
                                strIGOStatusUUID = strIGOStatusArray[0] + "}";
                                MetroEventSource.Log.FunctionInner(className, "g_bIGOUpdating - UUID:[" + strIGOStatusUUID + "] !!!", "HandlerForOptimization");
                            }
                            // A status whose UUID matches the page's pending request UUID only
                            // sets `bNoiseCancelingStatusDone`. It updates no list entry.
                            if (strIGOStatusUUID == CalbeLor.CalbeLorPage.Instance.g_strIGORPCUUID)
                            {
                                bNoiseCancelingStatusDone = true;
                            }
                            else
                            {
                                // Any other UUID is looked up in the mic UUID list.
                                // `g_nIGOMICModeList` is indexed in parallel with
                                // `g_strIGOMICUUIDList`, so the found index selects the mode entry
                                // to overwrite.
                                int tmpIndex = 0;

                                for (tmpIndex = 0; tmpIndex < CalbeLor.CalbeLorPage.Instance.g_strIGOMICUUIDList.Count; tmpIndex++)
                                {
                                    if (CalbeLor.CalbeLorPage.Instance.g_strIGOMICUUIDList[tmpIndex] == strIGOStatusUUID)
                                    {
                                        CalbeLor.CalbeLorPage.Instance.g_nIGOMICModeList[tmpIndex] = nIGOMode;
                                        MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Found in IGOMIC List...", "HandlerForOptimization");
                                        break;
                                    }
                                }
                                // The loop leaves `tmpIndex` equal to Count only when no mic UUID
                                // matched, because `break` stops it earlier on a match. Only in
                                // that case is the speaker list searched.
                                if (tmpIndex >= CalbeLor.CalbeLorPage.Instance.g_strIGOMICUUIDList.Count)
                                {
                                    tmpIndex = 0;
                                    // Same parallel-list lookup for speakers. A UUID present in
                                    // both lists only updates the mic entry, because the mic list
                                    // is searched first.
                                    for (; tmpIndex < CalbeLor.CalbeLorPage.Instance.g_strIGOSPKUUIDList.Count; tmpIndex++)
                                    {
                                        if (CalbeLor.CalbeLorPage.Instance.g_strIGOSPKUUIDList[tmpIndex] == strIGOStatusUUID)
                                        {
                                            CalbeLor.CalbeLorPage.Instance.g_nIGOSPKModeList[tmpIndex] = nIGOMode;
                                            MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Found in IGOSPK List...", "HandlerForOptimization");
                                            break;
                                        }
                                    }
                                    // If neither list contains the UUID, the report is only logged
                                    // and no mode changes.
                                    if (tmpIndex >= CalbeLor.CalbeLorPage.Instance.g_strIGOSPKUUIDList.Count)
                                    {
                                        MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Not found in IGO MIC/SPK List", "HandlerForOptimization");
                                    }
                                }
                            }

                            // Check Source - End
                        }
                        // The final log runs on both paths and prints the normalized status code
                        // in hex.
                        MetroEventSource.Log.FunctionInner(className, $"GetNoiseCancelingStatus: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        break;

                    // ClearVoice - Status
                    case 105: // OPTIMIZ_FUNC_GET_CLEAR_VOICE_STATUS
                        // The clear-voice status case serializes its own reports. It claims
                        // `g_bRTKStatusUpdating` under `RTKStatusLock`, updates the status fields,
                        // and clears the flag again at the end of the case.
                        MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] be4 lock !", "HandlerForOptimization");
                        // The lock makes the check-and-set of `g_bRTKStatusUpdating` atomic. Two
                        // reports cannot both see it false and both claim it.
                        lock (RTKStatusLock)
                        {
                            int tmpRetry = 0;
                            // If another report holds the flag, this one polls every 100 ms for up
                            // to 20 retries, about two seconds. After that it proceeds anyway.
                            // Sleeping inside the lock also holds back any other code-105 report
                            // waiting on `RTKStatusLock`.
                            while (g_bRTKStatusUpdating)
                            {
                                tmpRetry++;
                                if (tmpRetry > 20) // timeout 20 x 100ms
                                {
                                    MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] count > 10 -> not wait [g_bRTKStatusUpdating]", "HandlerForOptimization");
                                    break;
                                }

                                MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] wait [g_bRTKStatusUpdating]", "HandlerForOptimization");
                                Thread.Sleep(100);
                            }
                            MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] Set updating", "HandlerForOptimization");
                            // Claims the flag. It is set even after a timeout, so two reports can
                            // then work on the fields at once.
                            g_bRTKStatusUpdating = true;
                        }
                        MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] after lock !", "HandlerForOptimization");

                        MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] Set value", "HandlerForOptimization");
                        // Normalization only maps -2 to -1. Other values, including large packed
                        // numbers, are stored as given.
                        nClearVoiceStatus = nData;
                        if (nData == -2) // Not Used
                        {
                            nClearVoiceStatus = -1;
                        }
                        strClearVoiceStatus = lpstrData;
                        // Like the noise-canceling case, the general "RTKMICSPKSatus" refresh is
                        // skipped while the page's `g_bRTKUpdating` is set. The UUID correlation
                        // below takes over in that mode.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && !CalbeLor.CalbeLorPage.Instance.g_bRTKUpdating
                            && nClearVoiceStatus != -1)
                        {
                            MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] call UpdateFuncStatus RTKMICSPKSatus", "HandlerForOptimization");
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("RTKMICSPKSatus")));
                            MetroEventSource.Log.FunctionInner(className, lpstrData + " [RTKStatus] call UpdateFuncStatus RTKMICSPKSatus done", "HandlerForOptimization");
                        }
                        // This block runs only while `g_bRTKUpdating` is set. The status string
                        // starts with a braced UUID.
                        if (CalbeLor.CalbeLorPage.Instance != null
                            && CalbeLor.CalbeLorPage.Instance.g_bRTKUpdating)
                        {
                            // Check Source - Start
							
                            // UUID must be exist
                            string strRTKStatus = strClearVoiceStatus; // {AAA-BBB-CCCC}-3-0180 (UUID-power/on->3/off->2)
                            int nRTKMode = nClearVoiceStatus;
                            // "{AAA-BBB-CCCC}-3-0180" gives "{AAA-BBB-CCCC}" once the '}' is added
                            // back. A null string throws here and goes to the outer catch, which
                            // also skips the flag release at the end of this case.
                            string[] strRTKStatusArray = strRTKStatus.Split('}');
                            string strRTKStatusUUID = "";
                            if (strRTKStatusArray[0] != null)
                            {
                                strRTKStatusUUID = strRTKStatusArray[0] + "}";
                                MetroEventSource.Log.FunctionInner(className, "g_bRTKUpdating - UUID:[" + strRTKStatusUUID + "] !!!", "HandlerForOptimization");
                            }
                            // A match with the page's pending request UUID only sets
                            // `bClearVoiceStatusDone`.
                            if (strRTKStatusUUID == CalbeLor.CalbeLorPage.Instance.g_strRTKRPCUUID)
                            {
                                bClearVoiceStatusDone = true;
                            }
                            else
                            {
                                int tmpIndex;

                                // Otherwise the mic UUID list is searched. `g_nRTKMICModeList`
                                // shares its index with `g_strRTKMICUUIDList`, so the matched
                                // position receives the new mode.
                                for (tmpIndex = 0; tmpIndex < CalbeLor.CalbeLorPage.Instance.g_strRTKMICUUIDList.Count; tmpIndex++)
                                {
                                    if (CalbeLor.CalbeLorPage.Instance.g_strRTKMICUUIDList[tmpIndex] == strRTKStatusUUID)
                                    {
                                        CalbeLor.CalbeLorPage.Instance.g_nRTKMICModeList[tmpIndex] = nRTKMode;
                                        MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Found in RTKMIC List...", "HandlerForOptimization");
                                        break;
                                    }
                                }
                                // `tmpIndex` reaches Count only when the mic search found nothing.
                                // Only then is the speaker list searched.
                                if (tmpIndex >= CalbeLor.CalbeLorPage.Instance.g_strRTKMICUUIDList.Count)
                                {
                                    tmpIndex = 0;
                                    for (; tmpIndex < CalbeLor.CalbeLorPage.Instance.g_strRTKSPKUUIDList.Count; tmpIndex++)
                                    {
                                        if (CalbeLor.CalbeLorPage.Instance.g_strRTKSPKUUIDList[tmpIndex] == strRTKStatusUUID)
                                        {
                                            CalbeLor.CalbeLorPage.Instance.g_nRTKSPKModeList[tmpIndex] = nRTKMode;
                                            MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Found in RTKSPK List...", "HandlerForOptimization");
                                            break;
                                        }
                                    }
                                    // A UUID found in neither list is only logged.
                                    if (tmpIndex >= CalbeLor.CalbeLorPage.Instance.g_strRTKSPKUUIDList.Count)
                                    {
                                        MetroEventSource.Log.FunctionInner(className, "updating and hotkey - Not found in RTK MIC/SPK List", "HandlerForOptimization");
                                    }
                                }
                            }
                            // Check Source - End
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Func_GetClearVoiceStatus: [0x{nData.ToString("X")}]", "HandlerForOptimization");
                        // Releases the claim so a waiting or later code-105 report can proceed
                        // without polling.
                        g_bRTKStatusUpdating = false;
                        break;
                    case 356:
                        MetroEventSource.Log.FunctionInner(className, $"SetNoiseCancelingStatus (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 357:
                        MetroEventSource.Log.FunctionInner(className, $"SetClearVoiceStatus (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 113: // OPTIMIZ_FUNC_GET_OLED_PROTECT
                        // The OLED protect value is binary. 0 and 1 are kept and every other value
                        // becomes -1, so only those two refresh "OLEDProtect".
                        nOLEDProtect = nData;
                        if (nData == -2) // Not Used
                        {
                            nOLEDProtect = -1;
                        }
                        if (nOLEDProtect != 0 && nOLEDProtect != 1)
                        {
                            nOLEDProtect = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"OLEDProtect mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nOLEDProtect != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("OLEDProtect")));
                        }
                        break;
                    case 114: // OPTIMIZ_FUNC_GET_SEAMLESS_TOUCHPAD
                        nSeamlessTouchpad = nData;
                        if (nData == -2) // Not Used
                        {
                            nSeamlessTouchpad = -1;
                        }
                        // The seamless touchpad value accepts -1 through 3. -1 passes the range
                        // test but is still stopped by the refresh gate.
                        if (nSeamlessTouchpad < -1 || nSeamlessTouchpad > 3)
                        {
                            nSeamlessTouchpad = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"SeamlessTouchpad mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nSeamlessTouchpad != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("SeamlessTouchpad")));
                        }
                        break;
                    case 370:
                        MetroEventSource.Log.FunctionInner(className, $"SetSeamlessTouchpad (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 4: // OPTIMIZ_FUNC_GET_BATTERY_HEALTH_MODE_AC_IN
                        // Battery-health report for AC-in. It fills both a value and a support
                        // flag.
                        nBatteryHealthACIn = nData;
                        if (nData == -2) // Not Used
                        {
                            nBatteryHealthACIn = -1;
                        }
                        // 0 and 1 set `bBatteryHealthACIn` true. Anything else, including -2,
                        // clears the flag and stores -1. This case has no page refresh.
                        if (nData != 1 && nData != 0)
                        {
                            nBatteryHealthACIn = -1;
                            bBatteryHealthACIn = false;
                        }
                        else
                        {
                            bBatteryHealthACIn = true;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"BatteryHealthACIn (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 5: // OPTIMIZ_FUNC_GET_BATTERY_HEALTH_MODE_FULL_CHARGE
                        // Battery-health report for full charge.
                        nBatteryHealthFullCharge = nData;
                        if (nData == -2) // Not Used
                        {
                            nBatteryHealthFullCharge = -1;
                        }
                        // 0, 1 and 2 are valid and set the support flag. For example, 3 stores -1
                        // and clears `bBatteryHealthFullCharge`.
                        if (nData != 0
                            && nData != 1
                            && nData != 2)
                        {
                            nBatteryHealthFullCharge = -1;
                            bBatteryHealthFullCharge = false;
                        }
                        else
                        {
                            bBatteryHealthFullCharge = true;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"BatteryHealthFullCharge (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 6: // OPTIMIZ_FUNC_GET_BATTERY_HEALTH_WARRANTY
                        // Battery-health report for warranty.
                        nBatteryHealthWarranty = nData;
                        if (nData == -2) // Not Used
                        {
                            nBatteryHealthWarranty = -1;
                        }
                        // Only 1 and 2 are valid, so 0 is treated as unsupported here, unlike the
                        // neighboring battery cases.
                        if (nData != 1
                            && nData != 2)
                        {
                            nBatteryHealthWarranty = -1;
                            bBatteryHealthWarranty = false;
                        }
                        else
                        {
                            bBatteryHealthWarranty = true;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"BatteryHealthWarranty (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 7: // OPTIMIZ_FUNC_GET_BATTERY_HEALTH_CHARGING
                        // Battery-health report for charging.
                        nBatteryHealthCharging = nData;
                        if (nData == -2) // Not Used
                        {
                            nBatteryHealthCharging = -1;
                        }
                        // Valid values are 0 and 1, which set `bBatteryHealthCharging`. Anything
                        // else clears it.
                        if (nData != 1
                            && nData != 0)
                        {
                            nBatteryHealthCharging = -1;
                            bBatteryHealthCharging = false;
                        }
                        else
                        {
                            bBatteryHealthCharging = true;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"BatteryHealthCharging (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 20: // OPTIMIZ_FUNC_GET_SPLENDID_MANUAL_COLOR_CONTROL
                        // The manual color control is a level from 0 to 100. An in-range value
                        // also marks the feature as supported.
                        nSplendidManual = nData;
                        if (nData == -2)
                        {
                            nSplendidManual = -1;
                        }
                        // -2 fails this range test too, so for example 101 and -2 both give -1
                        // with support false. No page refresh is done.
                        if (nData < 0 || nData > 100)
                        {
                            nSplendidManual = -1;
                            bSupportSplendidManual = false;
                        }
                        else
                        {
                            bSupportSplendidManual = true;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"SplendidManual (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 21: // OPTIMIZ_FUNC_GET_SPLENDID_EYECARE_COLOR_CONTROL
                        // The eyecare color control uses a 0 to 4 scale with its own support flag.
                        nSplendidEyecare = nData;
                        if (nData == -2)
                        {
                            nSplendidEyecare = -1;
                        }
                        if (nData < 0 || nData > 4)
                        {
                            nSplendidEyecare = -1;
                            bSupportSplendidEyecare = false;
                        }
                        else
                        {
                            bSupportSplendidEyecare = true;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"SplendidEyecare (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 369:
                        MetroEventSource.Log.FunctionInner(className, $"SetOLEDProtect (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 260: // OPTIMIZ_FUNC_SET_BATTERY_HEALTH_MODE_AC_IN
                        MetroEventSource.Log.FunctionInner(className, $"SetBatteryHealthACIn (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 261: // OPTIMIZ_FUNC_SET_BATTERY_HEALTH_MODE_FULL_CHARGE
                        MetroEventSource.Log.FunctionInner(className, $"SetBatteryHealthFullCharge (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 263: // OPTIMIZ_FUNC_SET_BATTERY_HEALTH_CHARGING
                        MetroEventSource.Log.FunctionInner(className, $"SetBatteryHealthCharging (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 275: // OPTIMIZ_FUNC_SET_SPLENDID_EYECARE_COLOR_CONTROL
                        MetroEventSource.Log.FunctionInner(className, $"SetSplendidEyecare (return) = {nData}", "HandlerForOptimization");
                        break;

                    case 274: // OPTIMIZ_FUNC_SET_SPLENDID_MANUAL_COLOR_CONTROL
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetSplendidManual (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 49: // OPTIMIZ_FUNC_GET_SMART_ANTENNA
                        nSmartAntenna = nData;
                        if (nSmartAntenna == -2)
                        {
                            nSmartAntenna = -1;
                        }
                        // The smart antenna value is binary. Only 0 and 1 reach the "smartAntenna"
                        // refresh.
                        if (nSmartAntenna != 0 && nSmartAntenna != 1)
                        {
                            nSmartAntenna = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Smart Antenna mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nSmartAntenna != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("smartAntenna")));
                        }
                        break;
                    case 305: // OPTIMIZ_FUNC_SET_SMART_ANTENNA
                        MetroEventSource.Log.FunctionInner(className, $"SetSmartAntenna (return) = {nData}", "HandlerForOptimization");
                        break;
                    // Splendid HDR
                    case 22: // OPTIMIZ_FUNC_GET_SPLENDID_LTM_ONOFF
                        // The previous on/off flag and code are saved before the new report
                        // overwrites them. The refresh below depends on a change, not on validity.
                        bool bOrg = isDisableSplendid;
                        int iOrg = nDisableSplendid;
                        nDisableSplendid = nData;
                        // Codes 0 through 3 are stored. Any other code stores -1 but still counts
                        // as "on" (not disabled) for the flag below.
                        if (nData != 0
                            && nData != 1
                            && nData != 2
                            && nData != 3)
                        {
                            nDisableSplendid = -1;
                        }
                        // Codes 1, 2 and 3 mark the feature disabled. 0 and every invalid code
                        // mark it enabled.
                        if (nData == 1
                            || nData == 2
                            || nData == 3)
                        {
                            isDisableSplendid = true;
                        }
                        else
                        {
                            isDisableSplendid = false;
                        }

                        // A change is either a flip of the flag, or a different code while
                        // disabled. From 1 to 2, both are disabled but the codes differ, so it
                        // refreshes. From 0 to 0 nothing changes, so no refresh. An
                        // enabled-to-enabled move such as 0 to an invalid 5 is not a change.
                        bool bIsChange = false;
                        if (bOrg != isDisableSplendid)
                        {
                            bIsChange = true;
                        }
                        else if (isDisableSplendid == true && iOrg != nDisableSplendid)
                        {
                            bIsChange = true;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"Splendid HDR Status = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && bIsChange == true)
                        {
                            // The color area is refreshed first.
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidColor")));
                            // The dim area is refreshed second, and only when the last dim value
                            // from code 18 was in range. A -1 dim scale skips it.
                            if (nSplendidDcScale != -1)
                            {
                                await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                    System.Windows.Threading.DispatcherPriority.Normal,
                                    new Action(
                                        () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidDim")));
                            }
                        }
                        break;
                    // Desktop LED
                    case 65: // OPTIMIZ_FUNC_GET_DESKTOP_LED_STATUS
                        nDesktopLEDStatus = nData;
                        // Two ranges are accepted: 0 to 100 and 256 to 356. For example, 50 and
                        // 300 are kept, while 200, -2 and 400 become -1.
                        if (nData < 0 || nData > 100)
                        {
                            if (nData < 256 || nData > 356)
                            {
                                nDesktopLEDStatus = -1;
                            }
                        }

                        MetroEventSource.Log.FunctionInner(className, $"Desktop LED Status = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nDesktopLEDStatus != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("desktopLED")));
                        }
                        break;
                    case 321: // OPTIMIZ_FUNC_SET_DESKTOP_LED_STATUS
                        MetroEventSource.Log.FunctionInner(className, $"SetDesktopLEDStatus (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 50: // OPTIMIZ_FUNC_GET_WIFI_ROAMING
                        nWiFiRoaming = nData;
                        if (nWiFiRoaming == -2)
                        {
                            nWiFiRoaming = -1;
                        }
                        // The Wi-Fi roaming value is binary. Its "wifiRoaming" refresh key is
                        // shared with the link-status case (code 81).
                        if (nWiFiRoaming != 0 && nWiFiRoaming != 1)
                        {
                            nWiFiRoaming = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"WiFiRoaming mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nWiFiRoaming != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("wifiRoaming")));
                        }
                        break;
                    case 306: // OPTIMIZ_FUNC_SET_WIFI_ROAMING
                        MetroEventSource.Log.FunctionInner(className, $"SetWiFiRoaming (return) = {nData}", "HandlerForOptimization");
                        break;
                    // SplendidCP
                    case 23: // OPTIMIZ_FUNC_GET_SPLENDID_CP_COLOR_MODE
                        // The same translation table as code 18: 1 becomes 2, 2 becomes 3, and 6
                        // and 7 are kept. This CP variant has no service-installed override.
                        if (nData == 1)
                            nCPSplendid = 2;
                        else if (nData == 2)
                            nCPSplendid = 3;
                        else if (nData == 6)
                            nCPSplendid = 6;
                        else if (nData == 7)
                            nCPSplendid = 7;
                        else
                            nCPSplendid = -1;

                        // The raw string is stored before parsing, as in code 18.
                        strCPSplendid = lpstrData;

                        // Parse data
                        if (lpstrData != null && lpstrData != "")
                        {
                            // The same two-part format as code 18. Only the color-space part is
                            // parsed; any dim value after the comma is ignored for this variant.
                            string[] splendidResultList = lpstrData.Split(',');
                            if (splendidResultList[0] != null && splendidResultList[0] != "")
                            {
                                MetroEventSource.Log.FunctionInner(className, $"[CP]splendidResultList[0] = [{splendidResultList[0]}]", "HandlerForOptimization");
                                // Field order matches code 18: mode, sRGB flag, an unnamed field,
                                // DCI-P3 flag, Display-P3 flag.
                                string[] colorSpaceList = splendidResultList[0].Split('_');

                                // Response Mode
                                int iColorSpaceListOption0 = -1;
                                // As in code 18, -1 remains only for missing fields. A present but
                                // non-numeric field parses to 0.
                                int iColorSpaceListOption1 = -1;
                                int iColorSpaceListOption2 = -1;
                                int iColorSpaceListOption3 = -1;
                                int iColorSpaceListOption4 = -1;
                                if (colorSpaceList.Count() >= 1 && int.TryParse(colorSpaceList[0], out iColorSpaceListOption0))
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[0] = {iColorSpaceListOption0}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "[CP]colorSpaceList[0] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 2 && int.TryParse(colorSpaceList[1], out iColorSpaceListOption1))
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[1] = {iColorSpaceListOption1}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "[CP]colorSpaceList[1] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 3 && int.TryParse(colorSpaceList[2], out iColorSpaceListOption2))
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[2] = {iColorSpaceListOption2}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "[CP]colorSpaceList[2] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 4 && int.TryParse(colorSpaceList[3], out iColorSpaceListOption3))
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[3] = {iColorSpaceListOption3}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, "[CP]colorSpaceList[3] Error", "HandlerForOptimization");
                                if (colorSpaceList.Count() >= 5 && int.TryParse(colorSpaceList[4], out iColorSpaceListOption4))
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[4] = {iColorSpaceListOption4}", "HandlerForOptimization");
                                else
                                    MetroEventSource.Log.FunctionInner(className, $"[CP]colorSpaceList[4] Error,{(colorSpaceList.Count() >= 5 ? colorSpaceList[4] : string.Empty)}", "HandlerForOptimization");

                                // Final Response
                                if (iColorSpaceListOption0 >= 0)
                                    nCPSplendidColorSpace = iColorSpaceListOption0;
                                else
                                    nCPSplendidColorSpace = -1;
                                // The CP flags and fallbacks follow code 18 step by step, but
                                // write only the `nCPSplendid`… and `bCPSplendid`… fields. The two
                                // variants never overwrite each other.
                                if (iColorSpaceListOption1 == 1)
                                {
                                    bCPSplendidColorSpaceSRGB = true;
                                }
                                else
                                {
                                    bCPSplendidColorSpaceSRGB = false;
                                }
                                // Mode 1 without the CP sRGB flag falls back to 0.
                                if (nCPSplendidColorSpace == 1 && bCPSplendidColorSpaceSRGB == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! [CP]Error - nSplendidColorSpace == 1 && !bSplendidColorSpaceSRGB", "HandlerForOptimization");
                                    nCPSplendidColorSpace = 0;
                                }

                                if (iColorSpaceListOption3 == 1)
                                {
                                    bCPSplendidColorSpaceDCIP3 = true;
                                }
                                else
                                {
                                    bCPSplendidColorSpaceDCIP3 = false;
                                }
                                // Mode 3 without the CP DCI-P3 flag falls back to 0.
                                if (nCPSplendidColorSpace == 3 && bCPSplendidColorSpaceDCIP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! [CP]Error - nSplendidColorSpace == 3 && !bSplendidColorSpaceDCIP3", "HandlerForOptimization");
                                    nCPSplendidColorSpace = 0;
                                }

                                if (iColorSpaceListOption4 == 1)
                                {
                                    bCPSplendidColorSpaceDISPLAYP3 = true;
                                }
                                else
                                {
                                    bCPSplendidColorSpaceDISPLAYP3 = false;
                                }
                                // Mode 4 without the CP Display-P3 flag falls back to 0.
                                if (nCPSplendidColorSpace == 4 && bCPSplendidColorSpaceDISPLAYP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "!!! [CP]Error - nSplendidColorSpace == 4 && !bSplendidColorSpaceDISPLAYP3", "HandlerForOptimization");
                                    nCPSplendidColorSpace = 0;
                                }

                                // When all three CP flags are off, the color space ends as -1,
                                // overriding any fallback to 0 above.
                                if (bCPSplendidColorSpaceSRGB == false && bCPSplendidColorSpaceDCIP3 == false && bCPSplendidColorSpaceDISPLAYP3 == false)
                                {
                                    MetroEventSource.Log.FunctionInner(className, "[CP] !bSplendidColorSpaceSRGB && !bSplendidColorSpaceDCIP3 && !bSplendidColorSpaceDISPLAYP3", "HandlerForOptimization");
                                    nCPSplendidColorSpace = -1;
                                }

                                MetroEventSource.Log.FunctionInner(className, $"[CP]After parse: Mode[{iColorSpaceListOption0}], sRGB[{iColorSpaceListOption1}], DPIP3[{iColorSpaceListOption3}], DisplayP3[{iColorSpaceListOption4}]", "HandlerForOptimization");
                            }
                        }
                        MetroEventSource.Log.FunctionInner(className, $"SplendidCPanelColorMode (get) = {nData}, final = {nCPSplendid}", "HandlerForOptimization");
                        // The gate uses the translated `nCPSplendid`. The "splendidCPColor" key is
                        // shared with code 26.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nCPSplendid != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidCPColor")));
                        }

                        break;
                    case 24: // OPTIMIZ_FUNC_GET_SPLENDID_CP_MANUAL_COLOR_CONTROL
                        nCPSplendidManual = nData;
                        if (nData == -2)
                        {
                            nCPSplendidManual = -1;
                        }
                        // The CP manual level uses the same 0 to 100 range and support-flag rule
                        // as code 20.
                        if (nData < 0 || nData > 100)
                        {
                            nCPSplendidManual = -1;
                            bSupportCPSplendidManual = false;
                        }
                        else
                        {
                            bSupportCPSplendidManual = true;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"Splendid CP Manual (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 25: // OPTIMIZ_FUNC_GET_SPLENDID_CP_EYECARE_COLOR_CONTROL
                        nCPSplendidEyecare = nData;
                        if (nData == -2)
                        {
                            nCPSplendidEyecare = -1;
                        }
                        // The CP eyecare level uses the same 0 to 4 range and support-flag rule as
                        // code 21.
                        if (nData < 0 || nData > 4)
                        {
                            nCPSplendidEyecare = -1;
                            bSupportCPSplendidEyecare = false;
                        }
                        else
                        {
                            bSupportCPSplendidEyecare = true;
                        }

                        MetroEventSource.Log.FunctionInner(className, $"Splendid CP Eyecare (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 26: // OPTIMIZ_FUNC_GET_SPLENDID_CP_MONITOR_COLOR
                        // The CP monitor status accepts only 0 and 2. Other codes store -1.
                        nDisableCPSplendid = nData;
                        if (nData != 0
                            && nData != 2)
                        {
                            nDisableCPSplendid = -1;
                        }
                        // The previous flag is saved so the refresh below only runs when the
                        // disabled state flips.
                        bool bOrgCP = isDisableCPSplendid;
                        // Only 2 means disabled. 0, and any invalid code, mean enabled. For
                        // example, going from 2 to 5 flips the flag and refreshes
                        // "splendidCPColor".
                        if (nData == 2)
                        {
                            isDisableCPSplendid = true;
                        }
                        else
                        {
                            isDisableCPSplendid = false;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Splendid CPanel Monitor Status = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && bOrgCP != isDisableCPSplendid)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("splendidCPColor")));
                        }
                        break;
                    case 280:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetSplendidColorSpace (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 276: // OPTIMIZ_FUNC_SET_SPLENDID_CP_COLOR_MODE
                        MetroEventSource.Log.FunctionInner(className, $"SetSplendidCPanel (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 278: // OPTIMIZ_FUNC_SET_SPLENDID_CP_EYECARE_COLOR_CONTROL
                        MetroEventSource.Log.FunctionInner(className, $"SetSplendidCPanelEyecare (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 277: // OPTIMIZ_FUNC_SET_SPLENDID_CP_MANUAL_COLOR_CONTROL
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetSplendiCPaneldManual (return) = {nData}", "HandlerForOptimization");
                        break;
                    // RoamingScan/WifiWarn
                    case 81: // OPTIMIZ_FUNC_GET_LINK_STATUS
                        // The link status accepts 0 and 1. Other values store -1.
                        nLinkStatus = nData;
                        if (nData != 0
                            && nData != 1)
                        {
                            nLinkStatus = -1;
                        }
                        // The old roaming-disabled flag is saved so the "wifiRoaming" refresh runs
                        // only on a change.
                        bool bWifiWarnOrg = isDisableRoaming;
                        // Link status 1 disables roaming, and any other value enables it. Moving
                        // from 1 to 0, or from 1 to 3, triggers one refresh.
                        if (nData == 1)
                        {
                            isDisableRoaming = true;
                        }
                        else
                        {
                            isDisableRoaming = false;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Link Status = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && bWifiWarnOrg != isDisableRoaming)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("wifiRoaming")));
                        }

                        break;
                    case 51: // OPTIMIZ_FUNC_GET_RFPOWER_WIFI
                        nSarWifi = nData;
                        if (nSarWifi == -2)
                        {
                            nSarWifi = -1;
                        }
                        // The Wi-Fi RF power table accepts 0, 1 and 2. Only those reach the
                        // "sarWifi" refresh.
                        if (nSarWifi != 0
                            && nSarWifi != 1
                            && nSarWifi != 2)
                        {
                            nSarWifi = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"RFPowerTable (SarWifi) mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nSarWifi != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("sarWifi")));
                        }
                        break;
                    case 307: // OPTIMIZ_FUNC_SET_RFPOWER_WIFI
                        MetroEventSource.Log.FunctionInner(className, $"SetRFPowerTable (SarWifi) (return) = {nData}", "HandlerForOptimization");
                        break;
                    // DataFocus/Qos
                    case 52: // OPTIMIZ_FUNC_GET_DATA_FOCUS
                        nDataFocus = nData;
                        if (nDataFocus == -2)
                        {
                            nDataFocus = -1;
                        }
                        // The data-focus mode accepts 0 through 4. For example, 5 and -2 become -1
                        // and skip the "dataFocus" refresh.
                        if (nDataFocus != 0
                            && nDataFocus != 1
                            && nDataFocus != 2
                            && nDataFocus != 3
                            && nDataFocus != 4)
                        {
                            nDataFocus = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"DataFocus (Qos) mode (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nDataFocus != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("dataFocus")));
                        }
                        break;
                    case 308: // OPTIMIZ_FUNC_SET_DATA_FOCUS
                        MetroEventSource.Log.FunctionInner(className, $"SetDataFocus (Qos) (return) = {nData}", "HandlerForOptimization");
                        break;
                    // Gaming (GameMode)
                    case 97: // OPTIMIZ_FUNC_GET_GAMING_STATUS
                        // The gaming status accepts 0, 1 and 2. It is stored only; no page refresh
                        // follows.
                        nGamingStatus = nData;
                        if (nData != 0
                            && nData != 1
                            && nData != 2)
                        {
                            nGamingStatus = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"Gaming Status = {nData}", "HandlerForOptimization");
                        break;
                    // Exclusive Panel
                    case 115:
                        nExclusiveAPanel = nData;
                        if (nExclusiveAPanel == -2) // Not Used
                        {
                            nExclusiveAPanel = -1;
                        }
                        // The exclusive panel value accepts -1 through 2. A -1 passes the range
                        // test but is still blocked by the gate below.
                        if (nExclusiveAPanel < -1 || nExclusiveAPanel > 2)
                        {
                            nExclusiveAPanel = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"ExclusiveAPanel (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nExclusiveAPanel != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("ExclusiveAPanel")));
                        }
                        break;
                    // OLED Panel
                    case 116: // OPTIMIZ_FUNC_GET_OLED_PANEL
                        nOLEDPanel = nData;
                        if (nOLEDPanel == -2) // Not Used
                        {
                            nOLEDPanel = -1;
                        }
                        // The OLED panel value is effectively 1 or nothing. Only 1 survives, so 1
                        // is the only value that refreshes "OLEDPanel".
                        if (nOLEDPanel != -1 && nOLEDPanel != 1)
                        {
                            nOLEDPanel = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"OLEDPanel (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nOLEDPanel != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("OLEDPanel")));
                        }
                        break;
                    // OLED Taskbar
                    case 117: // OPTIMIZ_FUNC_GET_OLED_TASKBAR
                        nOLEDTaskbar = nData;
                        if (nOLEDTaskbar == -2) // Not Used
                        {
                            nOLEDTaskbar = -1;
                        }
                        // The OLED taskbar value likewise keeps only 1. Every other report,
                        // including 0, stores -1.
                        if (nOLEDTaskbar != 1)
                        {
                            nOLEDTaskbar = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"OLEDTaskbar (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nOLEDTaskbar != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("OLEDTaskbar")));
                        }
                        break;
                    // NumPad
                    case 122: // OPTIMIZ_FUNC_GET_NUMBER_PAD
                        nNumberPad = nData;
                        if (nNumberPad == -2) // Not Used
                        {
                            nNumberPad = -1;
                        }
                        // The number-pad value is binary. Only 0 and 1 refresh "NumPad".
                        if (nNumberPad != 0 && nNumberPad != 1)
                        {
                            nNumberPad = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"NumberPad (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nNumberPad != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("NumPad")));
                        }
                        break;
                    case 378: // OPTIMIZ_FUNC_SET_NUMBER_PAD
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetNumberPad (return) = {nData}", "HandlerForOptimization");
                        break;
                    // ForcePad
                    case 123: // OPTIMIZ_FUNC_GET_FORCE_PAD
                        nForcePad = nData;
                        if (nForcePad == -2) // Not Used
                        {
                            nForcePad = -1;
                        }
                        // The force pad has a single valid mode, 0. Any other value, including 1,
                        // is stored as -1 and skips the refresh.
                        if (nForcePad != 0)
                        {//only for 1 mode
                            nForcePad = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"ForcePad (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nForcePad != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("ForcePad")));
                        }
                        break;
                    // RefreshRate
                    case 124: // OPTIMIZ_FUNC_GET_REFRESH_RATE_EX
                        nRefreshRate = nData;
                        if (nRefreshRate == -2) // Not Used
                        {
                            nRefreshRate = -1;
                        }
                        // The refresh rate value accepts -1 through 3. Out-of-range values become
                        // -1 and never refresh "RefreshRate".
                        if (nRefreshRate < -1 || nRefreshRate > 3)
                        {
                            nRefreshRate = -1;
                        }

                        // The raw string is stored unchanged.
                        strRefreshRate = lpstrData;
                        MetroEventSource.Log.FunctionInner(className, $"RefreshRate (get) = [{nData}], [{lpstrData}]", "HandlerForOptimization");
                        // Each character is logged with its numeric code to show hidden or control
                        // characters. For "60" that logs '6' as 54 and '0' as 48.
                        if (lpstrData != "")
                        {
                            int len = lpstrData.Length;
                            for (int i = 0; i < len; i++)
                            {
                                int cc = (int)(lpstrData[i]);
                                MetroEventSource.Log.FunctionInner(className, $"RefreshRate array[{i}] = [{lpstrData[i]}][{cc}]", "HandlerForOptimization");
                            }
                        }
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nRefreshRate != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("RefreshRate")));
                        }
                        break;
                    case 380:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetRefreshRate (return) = {nData}", "HandlerForOptimization");
                        break;
                    // CameraExt
                    case 129: // OPTIMIZ_FUNC_GET_CAMERA_EXTENSION
                        // The camera extension value is checked against three flag patterns, in a
                        // fixed order.
                        nCameraExtension = nData;
                        {
                            int iRet = nData;
                            // The two-bit pattern 0x30000 (196608) must be tested first. A value
                            // with both bits 16 and 17 set would also pass the single-bit tests
                            // below. Example: 0x30502 (197890) sets `bCameraExtMMX`, stores 2 from
                            // the low byte, and stores 5 from bits 8 to 15.
                            if (iRet != -1 && ((iRet & 196608) == 196608)) // AI_API_SUPPORTED_MINERVA_MMX
                            {
                                bCameraExtMMX = true;
                                nCameraExtension = iRet & 255;
                                // Bits 8 to 15 are shifted down, so they are stored as a plain
                                // count.
                                nCameraExtMMX3DAudio = (iRet & 65280) >> 8;
                                MetroEventSource.Log.FunctionInner(className, $"CameraExtension MMX 3DAudio = {nCameraExtMMX3DAudio}", "HandlerForOptimization");
                            }
                            else if (iRet != -1 && ((iRet & 65536) == 65536)) // AI_API_SUPPORTED_MINERVA_INTEL
                            {
                                // Bit 16 alone selects this branch. The low byte becomes the
                                // extension value.
                                bCameraExtIntel = true;
                                nCameraExtension = iRet & 255;
                                // Unlike the branch above, bits 8 to 15 are kept in place without
                                // a shift. For example, 0x10300 stores 0x300 (768).
                                nCameraExtIntelSupport = iRet & 65280;
                            }
                            else if (iRet != -1 && ((iRet & 131072) == 131072)) // AI_API_SUPPORTED_MINERVA_MORPHO
                            {
                                // Bit 17 alone selects this branch. Only the low byte is stored.
                                bCameraExtMorpho = true;
                                nCameraExtension = iRet & 255;
                            }
                            else
                            {
                                // With no flag pattern, the raw value must be -1 to 4. This branch
                                // also clears `bCameraExtIntel`, while the MMX and Morpho flags
                                // keep their earlier values.
                                bCameraExtIntel = false;
                                if (nCameraExtension == -2) // Not Used
                                {
                                    nCameraExtension = -1;
                                }
                                if (nCameraExtension < -1 || nCameraExtension > 4)
                                {
                                    nCameraExtension = -1;
                                }
                            }
                        }
                        MetroEventSource.Log.FunctionInner(className, $"CameraExtension (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nCameraExtension != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("CameraExt")));
                        }
                        break;
                    case 385: // OPTIMIZ_FUNC_SET_CAMERA_EXTENSION
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetCameraExtension (return) = {nData}", "HandlerForOptimization");
                        break;
                    // KBL
                    case 130: // OPTIMIZ_FUNC_GET_AUTO_KEYBOARD_LIGHT
                        // The old value is kept because the refresh below also runs when the value
                        // changes, including a change to -1.
                        int nAutoKeyboardLightOld = nAutoKeyboardLight;
                        nAutoKeyboardLight = nData;
                        if (nAutoKeyboardLight == -2) // Not Used
                        {
                            nAutoKeyboardLight = -1;
                        }
                        // Only the low 12 bits are tested. They must be 0x300 to 0x303 (768 to
                        // 771); anything else stores -1. A mapped -2 gives -1, whose low 12 bits
                        // are 4095, so it also fails.
                        int iRet11 = (nAutoKeyboardLight & 4095);
                        if (iRet11 < 768
                            || iRet11 > 771)
                        {
                            nAutoKeyboardLight = -1;
                        }
                        int iRet22 = nAutoKeyboardLight;
                        // For a valid value, bit 0 sets `bAKSBrighten` and bit 1 sets `bAKSDim`.
                        // For 0x303 both are true; for 0x301 only brighten is true. For -1 both
                        // flags keep their previous values.
                        if (iRet22 != -1 && ((iRet22 & 768) == 768))
                        {
                            // With Brighten
                            if ((iRet22 & 1) == 1)
                                bAKSBrighten = true;
                            else
                                bAKSBrighten = false;

                            if ((iRet22 & 2) == 2)
                                bAKSDim = true;
                            else
                                bAKSDim = false;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"AutoKeyboardLight (get) = {nData}", "HandlerForOptimization");
                        // Unlike most cases, this gate also fires when a valid value turns into
                        // -1, so the "AKS" area is redrawn when the feature disappears.
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && (nAutoKeyboardLight != -1
                            || nAutoKeyboardLightOld != nAutoKeyboardLight))
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("AKS")));
                        }
                        break;
                    case 386: // OPTIMIZ_FUNC_SET_AUTO_KEYBOARD_LIGHT
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetAutoKeyboardLight (return) = {nData}", "HandlerForOptimization");
                        break;
                    case 279: // OPTIMIZ_FUNC_SET_SPLENDID_DIM_CONTROL
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetSplendidDimming (return) = {nData}", "HandlerForOptimization");
                        break;
                    // MuxSwitch
                    case 125: // OPTIMIZ_FUNC_GET_MUX_SWITCH
                        nMuxSwitch = nData;
                        if (nMuxSwitch == -2) // Not Used
                        {
                            nMuxSwitch = -1;
                        }
                        // The mux switch value is binary. Only 0 and 1 refresh "MuxSwitch".
                        if (nMuxSwitch != 0 && nMuxSwitch != 1)
                        {
                            nMuxSwitch = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"MuxSwitch (get) = {nData}", "HandlerForOptimization");
                        string strRetChangeState = lpstrData;
                        if (strRetChangeState != null && strRetChangeState != "")
                        {
                            // A string starting with '1' sets `bSupBitLockerOff` true. Any other
                            // string leaves it as it was; this case never sets it false.
                            if (strRetChangeState[0] == '1')
                            {
                                bSupBitLockerOff = true;
                            }
                        }

                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nMuxSwitch != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("MuxSwitch")));
                        }
                        break;
                    case 381:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetMuxSwitch (return) = {nData}, {lpstrData}", "HandlerForOptimization");
                        // The returned string of the mux set call is stored for later reading,
                        // unlike most set-result codes.
                        strMuxSetRet = lpstrData;
                        break;
                    // StylusLock
                    case 126: // OPTIMIZ_FUNC_GET_STYLUS_LOCK
                        nStylusLock = nData;
                        if (nStylusLock == -2) // Not Used
                        {
                            nStylusLock = -1;
                        }
                        // The stylus lock value is binary. Only 0 and 1 refresh "StylusLock".
                        if (nStylusLock != 0 && nStylusLock != 1)
                        {
                            nStylusLock = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"StylusLock (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nStylusLock != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("StylusLock")));
                        }
                        break;
                    case 382:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetStylus (return) = {nData}", "HandlerForOptimization");
                        break;
                    // PrecisionTouchpad
                    case 127: // OPTIMIZ_FUNC_GET_PRECISION_TOUCHPAD
                        nPrecisionTouchpad = nData;
                        if (nPrecisionTouchpad == -2) // Not Used
                        {
                            nPrecisionTouchpad = -1;
                        }
                        // The precision touchpad accepts only mode 0. It is stored with no page
                        // refresh.
                        if (nPrecisionTouchpad != 0)
                        {//only for 1 mode
                            nPrecisionTouchpad = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"PrecisionTouchpad (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 383:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetPrecisionTouchpad (return) = {nData}", "HandlerForOptimization");
                        break;
                    // HibernateHelper
                    case 131: // OPTIMIZ_FUNC_GET_HIBERNATE_HELPER
                        nHibernate = nData;
                        if (nHibernate == -2) // Not Used
                        {
                            nHibernate = -1;
                        }
                        // The hibernate helper value is binary. It is stored only, with no
                        // refresh.
                        if (nHibernate != 0 && nHibernate != 1)
                        {
                            nHibernate = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"HibernateHelper (get) = {nData}", "HandlerForOptimization");
                        break;
                    case 387:
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetHibernateHelper (return) = {nData}", "HandlerForOptimization");
                        break;
                    // ESAS
                    case 132: // OPTIMIZ_FUNC_GET_ELLIPTIC_SENSOR
                        // Here -2 is mapped on `nData` itself, so the later log prints -1 rather
                        // than the raw -2.
                        if (nData == -2) // Not Used
                        {
                            nData = -1;
                        }
                        // For a -1 report only `nEllipticSensor` is set to -1.
                        // `nEllipticSensorValue`, the flags and the lock keep their previous
                        // values.
                        if (nData != -1)
                        {
                            nEllipticSensorValue = nData;
                            // The low four bits are the sensor mode. The -1 test below cannot fail
                            // after masking, so both flags are always refreshed from bits 0 and 1.
                            nEllipticSensor = nEllipticSensorValue & 15;
                            if (nEllipticSensor != -1)
                            {
                                if ((nEllipticSensor & 1) == 1)
                                    bEllipticSensorWAL = true;
                                else
                                    bEllipticSensorWAL = false;

                                if ((nEllipticSensor & 2) == 2)
                                    bEllipticSensorWOA = true;
                                else
                                    bEllipticSensorWOA = false;
                            }

                            // Bit 4 (0x10) sets the flip flag. Example: 0x213 (531) has low nibble
                            // 3, so WAL and WOA are true, and bit 4 is set, so flip is true.
                            if ((nEllipticSensorValue & 16) == 16)
                                bEllipticSensorFlip = true;
                            else
                                bEllipticSensorFlip = false;

                            // Bits 8 to 15 are shifted down to give the lock value. For 0x213 it
                            // is 2.
                            nEllipticSensorLock = (nEllipticSensorValue & 65280) >> 8;
                        }
                        else
                        {
                            nEllipticSensor = -1;
                        }
                        MetroEventSource.Log.FunctionInner(className, $"EllipticSensor (get) = {nData}", "HandlerForOptimization");
                        if (CalbeLor.CalbeLorPage.Instance != null && !CalbeLor.CalbeLorPage.Instance.bLoading
                            && nEllipticSensor != -1)
                        {
                            await System.Windows.Application.Current.Dispatcher.BeginInvoke(
                                System.Windows.Threading.DispatcherPriority.Normal,
                                new Action(
                                    () => CalbeLor.CalbeLorPage.Instance.UpdateFuncStatus("EllipticSensor")));
                        }
                        break;
                    case 388: // OPTIMIZ_FUNC_SET_ELLIPTIC_SENSOR
                        MetroEventSource.Log.FunctionInner(className, $"Func_SetEllipticSensor (return) = {nData}", "HandlerForOptimization");
                        break;
                }
            }
            catch (Exception e)
            {
                // The exception is logged twice: once to the async UWP log with the call's inputs,
                // and once as an event with the stack trace. Fields written before the throw keep
                // their new values.
                await UWPLog.WriteLogAsync(LogClassName, $"HandlerForOptimization Exception, nFunc[{nFunc}], nData[{nData}], lpStrData[{lpstrData}], Msg[{e.Message}]");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "HandlerForOptimization");
            }
            // Runs after a normal `break` and after a caught exception, pairing with the entry
            // record.
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "HandlerForOptimization");
        }
        #endregion
    }
}
