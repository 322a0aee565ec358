/*
 * Reads and writes the picture settings of the selected monitor: splendid mode, brightness,
 * contrast and blue-light filter. Page_Loaded or a pick in the display list copies an entry of the
 * main window's g_BasicInfoList into g_CurInfoData. UpdateInfo then reads the hardware on a pool
 * thread through UpdateInforVw, swaps the result into g_CurInfoVw and pushes it into the sliders
 * and mode buttons. Slider moves and mode buttons write through the Set...Task helpers, which
 * change g_CurInfoVw only when the monitor call reports success. The Get... helpers re-read values
 * after a mode change or a failed write, and the hardware loops retry with a 50 ms pause.
 */
using VelraLio.CustomControls.CSButton;
using Display.Helpers;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Display
{
    public partial class DisplayInforPage : Page, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Entry of the main window's list for the monitor shown on this page. Every monitor call
        /// here passes its IdInfo by ref, so Page_Loaded or the list selection must set it before
        /// UpdateInfo or any slider handler runs; a null value makes those calls throw, and the
        /// surrounding catch logs it.
        /// </summary>
        public BasicDataCls g_CurInfoData;
        /// <summary>
        /// Backing store for g_CurInfoVw. It is public, so code that assigns it directly bypasses
        /// the setter and raises no PropertyChanged.
        /// </summary>
        public DisplayInfoVw _CurInfoVw = new DisplayInfoVw();
        /// <summary>
        /// The page is its own DataContext, so XAML bindings that go through this property rebind
        /// when UpdateInfo assigns a fresh DisplayInfoVw. Changing members of the current instance
        /// does not pass through this setter.
        /// </summary>
        public DisplayInfoVw g_CurInfoVw
        {
            get
            {
                return _CurInfoVw;
            }
            set
            {
                // Assigning the value it already holds raises no notification.
                if (_CurInfoVw != value)
                {
                    _CurInfoVw = value;
                    PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("g_CurInfoVw"));
                }
            }
        }

        /// <summary>
        /// Retry loops start their counter at 1 and run while it differs from this value. With 3, a
        /// loop tries at counter 1 and 2 and stops when the counter reaches 3, so each loop makes
        /// at most two attempts.
        /// </summary>
        private int retryTimes = 3;
        /// <summary>
        /// These in-progress flags belong to the Set...Task helpers. A write that starts while its
        /// flag is set skips the monitor call and returns false, so a ValueChanged write and a
        /// mouse-up write for the same setting do not both call the monitor at once.
        /// </summary>
        private bool bl_BrightApplying = false;
        private bool bl_ContrastApplying = false;
        private bool bl_BlueFilterApplying = false;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Current layout: 1 is wide and 0 is narrow. Starting at 1 means a first size of 960 or
        /// more reapplies nothing, and only a first size below 960 switches the layout.
        /// </summary>
        public int g_PageWidthType = 1;
        public DisplayInforPage()
        {
            // Set before InitializeComponent so bindings created while the XAML loads already
            // resolve against the page.
            this.DataContext = this;
            InitializeComponent();
            // Applies the theme chosen at application level before the page is shown.
            SetTheme(InterfaceEntrance.Instance().themeType);
            // Mirrors the main window's reading direction. Only right-to-left is copied; otherwise
            // the page keeps its default direction.
            if(MainWindow.g_FlowDirect == FlowDirection.RightToLeft)
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
        }

        /// <summary>
        /// Swaps the theme dictionary among the page's merged dictionaries. 0 selects Light, 1
        /// selects Dark, and any other value falls back to Light. Only the first dictionary whose
        /// source path contains "Theme/" is examined. It is replaced only when it does not already
        /// point at the requested file, so asking for the current theme again changes nothing. A
        /// merged dictionary without a Source throws on the path check, and the catch logs it.
        /// </summary>
        public void SetTheme(int themeType)
        {
            try
            {
                System.Collections.ObjectModel.Collection<ResourceDictionary> dictionays = this.Resources.MergedDictionaries;
                if (dictionays != null)
                {
                    string baseUri = "";
                    switch (themeType)
                    {
                        case 0:
                            baseUri = "Theme/Light.xaml";
                            break;
                        case 1:
                            baseUri = "Theme/Dark.xaml";
                            break;
                        default:
                            baseUri = "Theme/Light.xaml";
                            break;
                    }

                    for (int i = 0; i < dictionays.Count; i++)
                    {
                        if (dictionays[i].Source.OriginalString.Contains("Theme/"))
                        {
                            if (!dictionays[i].Source.OriginalString.Contains(baseUri))
                            {
                                // The loop index is copied into a local for the lambda, so the
                                // delegate uses the index as it was when it was created.
                                int ii = i;
                                // The Source change runs through the page's dispatcher, so
                                // SetTheme can also be called from a thread other than the UI
                                // thread.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    dictionays[ii].Source = new Uri(baseUri, UriKind.Relative);
                                }));
                            }
                            // Stops after the first theme dictionary, whether or not it was
                            // replaced.
                            break;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Opens the popup that holds DisplayNameListView; InitialDisplayList fills that list.
        /// </summary>
        private void MoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                DisplayNameListPopup.IsOpen = true;
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace + ", HResult = " + err.HResult
                    , Log.LogManager.LogLevel.Exception);
            }
        }

        private void FrameworkElement_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Writes brightness on a pool thread: the task is created cold and started here. The
        /// result is true only when this task made the monitor call and the call succeeded. If
        /// another brightness write holds bl_BrightApplying, the body skips the call and returns
        /// false. On success, BrightValue in the view is set from the pool thread, so later
        /// ValueChanged comparisons see the value the monitor accepted.
        /// </summary>
        private Task<bool> SetBrightnessTask(uint bright)
        {
            Task<bool> task = new Task<bool>(() =>
            {
                bool ret = false;
                bool ownsBrightFlag = false;
                try
                {
                    if (!bl_BrightApplying)
                    {
                        // Logs the old view value next to the requested one, so a skipped or
                        // failed write can be traced.
                        Log.LogManager.Log(string.Format("g_CurInfoVw.BrightValue = {0}, bright = {1}", g_CurInfoVw.BrightValue, bright), Log.LogManager.LogLevel.None);
                        bl_BrightApplying = true;
                        ownsBrightFlag = true;
                        ret = PriteVio.BRIVERIAMonitorHelp.SetPhysicalMonitorBrightness(ref g_CurInfoData.IdInfo, bright);
                        if (!ret)
                        {
                            Log.LogManager.Log("Set Brightness Task fail", Log.LogManager.LogLevel.Critical);
                        }
                        else
                        {
                            // The view is updated only after the monitor confirms the write. After
                            // a failure, the slider and the view can therefore differ, and the
                            // mouse-up handler uses that difference.
                            g_CurInfoVw.BrightValue = bright;
                        }
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    // The same error code is formatted twice: once by its name and once as
                    // hexadecimal.
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                // The flag is cleared after the catch, so an exception from the hardware call
                // never leaves brightness writes blocked. Only the task that set the flag clears
                // it; a task that skipped the call leaves it alone.
                if (ownsBrightFlag)
                {
                    bl_BrightApplying = false;
                }
                return ret;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Mirrors SetBrightnessTask for contrast: it starts a pool task, skips the call and
        /// returns false while bl_ContrastApplying is held by another write, and sets ContrastValue
        /// in the view only after a successful call.
        /// </summary>
        private Task<bool> SetContrastTask(uint contrast)
        {
            Task<bool> task = new Task<bool>(() =>
            {
                bool ret = false;
                bool ownsContrastFlag = false;
                try
                {
                    if (!bl_ContrastApplying)
                    {
                        Log.LogManager.Log(string.Format("g_CurInfoVw.ContrastValue = {0}, contrast = {1}", g_CurInfoVw.ContrastValue, contrast), Log.LogManager.LogLevel.None);
                        bl_ContrastApplying = true;
                        ownsContrastFlag = true;
                        ret = PriteVio.BRIVERIAMonitorHelp.SetPhysicalMonitorContrast(ref g_CurInfoData.IdInfo, contrast);
                        if (!ret)
                        {
                            Log.LogManager.Log("Set Contrast Task fail", Log.LogManager.LogLevel.Critical);
                        }
                        else
                        {
                            g_CurInfoVw.ContrastValue = contrast;
                        }
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                // As for brightness, the flag is cleared outside the try, and only by the task
                // that set it.
                if (ownsContrastFlag)
                {
                    bl_ContrastApplying = false;
                }
                return ret;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Mirrors SetBrightnessTask for the blue-light filter: it is guarded by
        /// bl_BlueFilterApplying and sets BlueFilterValue only on success. It does not touch
        /// BrightEnabled; callers recompute that from the result.
        /// </summary>
        private Task<bool> SetBlueFilterTask(uint blueFilter)
        {
            Task<bool> task = new Task<bool>(() =>
            {
                bool ret = false;
                bool ownsBlueFilterFlag = false;
                try
                {
                    if (!bl_BlueFilterApplying)
                    {
                        Log.LogManager.Log(string.Format("g_CurInfoVw.BlueFilterValue = {0}, blueFilter = {1}", g_CurInfoVw.BlueFilterValue, blueFilter), Log.LogManager.LogLevel.None);
                        bl_BlueFilterApplying = true;
                        ownsBlueFilterFlag = true;
                        ret = PriteVio.BRIVERIAMonitorHelp.SetPhysicalMonitorBlueLightFilter(ref g_CurInfoData.IdInfo, blueFilter);
                        if (!ret)
                        {
                            Log.LogManager.Log("Set BlueFilter Task fail", Log.LogManager.LogLevel.Critical);
                        }
                        else
                        {
                            g_CurInfoVw.BlueFilterValue = blueFilter;
                        }
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                if (ownsBlueFilterFlag)
                {
                    bl_BlueFilterApplying = false;
                }
                return ret;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Writes the splendid mode on a pool thread with a single attempt and no in-progress flag.
        /// Spld_Mode_Checked supplies the retries. On success, SplCurMode is set in the view; on
        /// failure or an exception, the task returns false and the view keeps its previous mode.
        /// </summary>
        private Task<bool> SetSplendidModeTask(uint mode)
        {
            Task<bool> task = new Task<bool>(() =>
            {
                bool ret = false;
                try
                {
                    ret = PriteVio.BRIVERIAMonitorHelp.SetPhysicalMonitorSplendidMode(ref g_CurInfoData.IdInfo, mode);
                    if (!ret)
                    {
                        Log.LogManager.Log("Set Splendid Mode Task fail", Log.LogManager.LogLevel.Critical);
                    }
                    else
                    {
                        g_CurInfoVw.SplCurMode = mode;
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                return ret;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Builds a new DisplayInfoVw from a fresh hardware read on a pool thread, without touching
        /// g_CurInfoVw. Each setting is read only when its support flag in basicData equals 1, and
        /// each read gets up to two attempts 50 ms apart. A failed read falls back to the matching
        /// last... argument, and an unsupported setting stays 0. The support flags come from
        /// basicData, but the device is addressed through g_CurInfoData.IdInfo, so callers pass
        /// g_CurInfoData to keep the two consistent. If an exception occurs, UpdateInfoVw is
        /// skipped and an object holding only its initial values is returned.
        /// </summary>
        public Task<DisplayInfoVw> UpdateInforVw(BasicDataCls basicData, uint lastBright = 0, uint lastSplMode = 0, uint lastContrast = 0, uint lastBlueFilter = 0, uint lastBlueFilterMax = 0)
        {
            Task<DisplayInfoVw> task = new Task<DisplayInfoVw>(() =>
            {
                DisplayInfoVw infoVw = new DisplayInfoVw();
                try
                {
                    uint uintBright = 0;
                    uint uintSplMode = 0;
                    uint uintContrast = 0;
                    uint uintBlueFilter = 0;
                    uint uintBlueFilterMax = 0;
                    bool bl = false;
                    // Starts at 1 so that, with retryTimes at 3, each loop below makes at most two
                    // calls.
                    int currentRetryTimes = 1;

                    if (basicData.DeviceInfo.IsSupoortSplendidMode == 1)
                    {
                        // Example: the first call fails with the counter at 1, and a second call
                        // runs with the counter at 2. After that the counter is 3, so the loop
                        // ends whether or not the second call succeeded.
                        while ((currentRetryTimes != retryTimes) && (!bl))
                        {
                            // Set the time delat of retry operation.
                            Task.Delay(50).Wait();

                            // The mode is written into uintSplMode through ref. It is used only
                            // when bl reports success; otherwise the fallback below overwrites it.
                            bl = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorSplendidMode(ref g_CurInfoData.IdInfo, ref uintSplMode);
                            currentRetryTimes++;
                        }

                        if (!bl)
                        {
                            // Keeps the mode the view held before the refresh rather than whatever
                            // a failed read left in the variable.
                            uintSplMode = lastSplMode;
                            Log.LogManager.Log("GetPhysicalMonitorSplendidMode return false", Log.LogManager.LogLevel.Critical);
                        }
                    }

                    if (basicData.DeviceInfo.IsSupportBrightness == 1)
                    {
                        // The counter and the success flag are reset because the previous block
                        // may have left bl true. That would skip this loop entirely and keep a
                        // zero brightness.
                        currentRetryTimes = 1;
                        bl = false;

                        while ((currentRetryTimes != retryTimes) && (!bl))
                        {
                            // Set the time delat of retry operation.
                            Task.Delay(50).Wait();

                            bl = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorBrightness(ref g_CurInfoData.IdInfo, ref uintBright);
                            currentRetryTimes++;
                        }

                        if (!bl)
                        {
                            // Falls back to the brightness the view showed before this refresh.
                            uintBright = lastBright;
                            Log.LogManager.Log("GetPhysicalMonitorBrightness return false", Log.LogManager.LogLevel.Critical);
                        }
                    }

                    if (basicData.DeviceInfo.IsSupportContrast == 1)
                    {
                        // Reset for the same reason as before the brightness loop.
                        currentRetryTimes = 1;
                        bl = false;

                        while ((currentRetryTimes != retryTimes) && (!bl))
                        {
                            // Set the time delat of retry operation.
                            Task.Delay(50).Wait();

                            bl = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorContrast(ref g_CurInfoData.IdInfo, ref uintContrast);
                            currentRetryTimes++;
                        }

                        if (!bl)
                        {
                            // Falls back to the contrast the view showed before this refresh.
                            uintContrast = lastContrast;
                            Log.LogManager.Log("GetPhysicalMonitorContrast return false", Log.LogManager.LogLevel.Critical);
                        }
                    }

                    if (basicData.DeviceInfo.IsSupportBlueLightFilter == 1)
                    {
                        // Reset for the same reason as before the brightness loop. This read also
                        // returns the filter's maximum.
                        currentRetryTimes = 1;
                        bl = false;

                        while ((currentRetryTimes != retryTimes) && (!bl))
                        {
                            // Set the time delat of retry operation.
                            Task.Delay(50).Wait();

                            // One call fills both the current level and the maximum. Both are
                            // replaced together by the fallback below when the read fails.
                            bl = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorBlueLightFilter(ref g_CurInfoData.IdInfo, ref uintBlueFilter, ref uintBlueFilterMax);
                            currentRetryTimes++;
                        }

                        if (!bl)
                        {
                            // Both level and maximum come from the previous view. BrightEnabled is
                            // then left at the new object's initial value, because the branches
                            // below run only after a successful read.
                            uintBlueFilter = lastBlueFilter;
                            uintBlueFilterMax = lastBlueFilterMax;
                            Log.LogManager.Log("GetPhysicalMonitorBlueLightFilter return false", Log.LogManager.LogLevel.Critical);
                        }
                        else if (uintBlueFilter == uintBlueFilterMax)
                        {
                            // A filter at its maximum disables the brightness control. Example:
                            // level 10 with maximum 10 gives false, and level 7 with maximum 10
                            // gives true.
                            infoVw.BrightEnabled = false;
                        }
                        else
                        {
                            infoVw.BrightEnabled = true;
                        }
                    }
                    // Copies the device data and the read values into the new view object in one
                    // step. The BrightEnabled value decided above is set before this call.
                    infoVw.UpdateInfoVw(basicData, uintSplMode, uintBright, uintContrast, uintBlueFilter, uintBlueFilterMax);
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                // Returned even after an exception, so the caller always receives an object rather
                // than a faulted task.
                return infoVw;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Fires on every value change, including the slider updates made by UpdateInfo and by the
        /// re-read paths. The comparison with ContrastValue suppresses a write when the slider only
        /// mirrors the view. The double is truncated toward zero, so 37.8 becomes 37 and is sent as
        /// CONTRAST_37. Each change makes one write attempt. A write skipped because another is in
        /// progress is left for the mouse-up handler, which compares again and retries.
        /// </summary>
        private async void ContrastProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                uint ThisValue = ((uint)e.NewValue);
                if (g_CurInfoVw.ContrastValue != ThisValue)
                {
                    MainWindow.g_MainWndInstance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ASUSONE, "CONTRAST_" + ThisValue.ToString(), BI.Event.Defines.BI_PAGES.TALDENO_ASUSONE_DISPLAY, BI.Event.Defines.BI_BEHAVIOR.Click, 1);

                    // The returned success flag is not used here. On success, SetContrastTask has
                    // already updated the view.
                    await SetContrastTask(ThisValue);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// After a successful write, the filter change also switches the page to mode 4 if it is
        /// not already there. It reapplies the enable rules for that mode and re-reads brightness
        /// and contrast, because those values are read back from the monitor after the filter
        /// change. Finally, it recomputes BrightEnabled from the slider's maximum.
        /// </summary>
        private async void BlueFilterProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                uint ThisValue = ((uint)e.NewValue);
                if (g_CurInfoVw.BlueFilterValue != ThisValue)
                {
                    MainWindow.g_MainWndInstance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ASUSONE, "BLUELIGHT_" + ThisValue.ToString(), BI.Event.Defines.BI_PAGES.TALDENO_ASUSONE_DISPLAY, BI.Event.Defines.BI_BEHAVIOR.Click, 1);
                    // A false result, including a write skipped because another filter write is
                    // running, leaves the mode, the enable flags and the other sliders untouched.
                    var ret = await SetBlueFilterTask(ThisValue);
                    if (ret)
                    {
                        if(g_CurInfoVw.SplCurMode != 4)
                        {
                            // SplCurMode is set before the radio button is checked. If that check
                            // raises Spld_Mode_Checked and the button's Tag parses to 4, the
                            // handler finds no change and writes no mode.
                            g_CurInfoVw.SplCurMode = 4;
                            Spld_Stand.IsChecked = true;
                            SetColorAndBlueBySplMode(g_CurInfoVw.SplCurMode);

                            // Each re-read uses up to two attempts. A failed read only logs,
                            // leaving the slider and the view at their earlier values.
                            UIntTaskRet uintRet = new UIntTaskRet();
                            uintRet.IsSucceed = false;
                            uintRet = await GetBright();
                            if (uintRet.IsSucceed)
                            {
                                g_CurInfoVw.BrightValue = uintRet.RetValue;
                                // Setting the slider raises BrightProgress_ValueChanged, but the
                                // view already holds the same value, so no write follows.
                                this.BrightProgress.Value = uintRet.RetValue;
                            }
                            else
                            {
                                Log.LogManager.Log("GetBright Fail", Log.LogManager.LogLevel.Critical);
                            }

                            uintRet.IsSucceed = false;
                            uintRet = await GetContrast();
                            if (uintRet.IsSucceed)
                            {
                                g_CurInfoVw.ContrastValue = uintRet.RetValue;
                                this.ContrastProgress.Value = uintRet.RetValue;
                            }
                            else
                            {
                                Log.LogManager.Log("GetContrast Fail", Log.LogManager.LogLevel.Critical);
                            }
                        }

                        // Compared with the slider's Maximum rather than MaxBlueFilterValue.
                        // Example: with Maximum 10, a value of 10 disables the brightness control
                        // and 9 enables it.
                        if (ThisValue == this.BlueFilterProgress.Maximum)
                        {
                            g_CurInfoVw.BrightEnabled = false;
                        }
                        else
                        {
                            g_CurInfoVw.BrightEnabled = true;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Same pattern as the contrast handler. The slider value is truncated to a whole number
        /// and sent as a BRIGHTNESS_ event. One write is attempted only when it differs from
        /// BrightValue, and the mouse-up handler catches up on skipped writes.
        /// </summary>
        private async void BrightProgress_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            try
            {
                uint ThisValue = ((uint)e.NewValue);
                if (g_CurInfoVw.BrightValue != ThisValue)
                {
                    MainWindow.g_MainWndInstance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ASUSONE, "BRIGHTNESS_" + ThisValue.ToString(), BI.Event.Defines.BI_PAGES.TALDENO_ASUSONE_DISPLAY, BI.Event.Defines.BI_BEHAVIOR.Click, 1);
                    await SetBrightnessTask(ThisValue);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Asks the main window to show its factory-reset dialog; this page does no reset itself.
        /// </summary>
        private void RestoreFacBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow.g_MainWndInstance.SetFactorResetDlgStatue(Visibility.Visible);
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Full refresh for the monitor in g_CurInfoData, with the main window's loading indicator
        /// shown throughout. It rebuilds the display list, reads the hardware on a pool thread, and
        /// replaces g_CurInfoVw, which raises PropertyChanged. It then rebuilds the mode buttons
        /// and moves the three sliders. The indicator is hidden after both success and a logged
        /// exception. It must start on the UI thread, because it touches controls directly after
        /// the await.
        /// </summary>
        public async Task UpdateInfo()
        {
            MainWindow.g_MainWndInstance.SetLoadControlState(Visibility.Visible);
            try
            {
                // InitialDisplayList selects g_CurDisplayIndex. The selection handler then finds
                // the index unchanged and does not start a second refresh.
                InitialDisplayList();
                // The current view's values are passed as fallbacks for any read that fails.
                g_CurInfoVw = await UpdateInforVw(g_CurInfoData, g_CurInfoVw.BrightValue, g_CurInfoVw.SplCurMode, g_CurInfoVw.ContrastValue, g_CurInfoVw.BlueFilterValue, g_CurInfoVw.MaxBlueFilterValue);

                if (g_CurInfoData.DeviceInfo.IsSupoortSplendidMode == 1)
                {
                    // The mode buttons are rebuilt through the dispatcher, and the enable rules
                    // for the read mode are applied afterwards.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateSplList(g_CurInfoData.DeviceInfo.SplendidMode, g_CurInfoVw.SplCurMode);
                    }));
                    SetColorAndBlueBySplMode(g_CurInfoVw.SplCurMode);
                }

                // Each assignment raises the slider's ValueChanged handler. The view already holds
                // these values, so the handlers issue no writes.
                BrightProgress.Value = g_CurInfoVw.BrightValue;
                ContrastProgress.Value = g_CurInfoVw.ContrastValue;
                BlueFilterProgress.Value = g_CurInfoVw.BlueFilterValue;
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
            MainWindow.g_MainWndInstance.SetLoadControlState(Visibility.Collapsed);
        }


        /// <summary>
        /// Switches between a narrow layout below 960 pixels of width and a wide one at 960 or
        /// more. The switch happens only when the width crosses that line, as tracked by
        /// g_PageWidthType. Example: resizing from 1200 to 1000 changes nothing, while 1000 to 900
        /// collapses the icons and description panels and shows the second titles.
        /// </summary>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.NewSize.Width < 960 && g_PageWidthType != 0)
                {
                    // Recorded first, so further narrow resizes skip this block.
                    g_PageWidthType = 0;

                    //Page Wdith: ~959
                    this.DisplayInforPanel.Margin = new Thickness(24, 96, 24, 24);
                    this.SplIconBorder.Width = 20;
                    this.SplIcon.Visibility = Visibility.Collapsed;
                    this.SplDesPanel.Visibility = Visibility.Collapsed;
                    this.SplendidSecondTitle.Visibility = Visibility.Visible;
                    this.ColorBorder.Width = 20;
                    this.ColorIcon.Visibility = Visibility.Collapsed;
                    this.ColorDesPanel.Visibility = Visibility.Collapsed;
                    this.ColorSecondTitle.Visibility = Visibility.Visible;
                    this.BlueFilterBoder.Width = 20;
                    this.BlueFilterIcon.Visibility = Visibility.Collapsed;
                    this.BlueFilterDesPanel.Visibility = Visibility.Collapsed;
                    this.BlueFilterSecondTitle.Visibility = Visibility.Visible;
                    this.updateInforBtn.Margin = new Thickness(24, 36,  60, 0);
                }
                else if (e.NewSize.Width >= 960 && g_PageWidthType != 1)
                {
                    // Recorded first, so further wide resizes skip this block.
                    g_PageWidthType = 1;

                    ////Page Wdith: 960~
                    this.DisplayInforPanel.Margin = new Thickness(48, 96, 48, 40);
                    this.SplIconBorder.Width = 140;
                    this.SplIcon.Visibility = Visibility.Visible;
                    this.SplDesPanel.Visibility = Visibility.Visible;
                    this.SplendidSecondTitle.Visibility = Visibility.Collapsed;
                    this.ColorBorder.Width = 140;
                    this.ColorIcon.Visibility = Visibility.Visible;
                    this.ColorDesPanel.Visibility = Visibility.Visible;
                    this.ColorSecondTitle.Visibility = Visibility.Collapsed;
                    this.BlueFilterBoder.Width = 140;
                    this.BlueFilterIcon.Visibility = Visibility.Visible;
                    this.BlueFilterDesPanel.Visibility = Visibility.Visible;
                    this.BlueFilterSecondTitle.Visibility = Visibility.Collapsed;
                    this.updateInforBtn.Margin = new Thickness(300, 36, 60, 0);
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log(string.Format("Message = {0}, StackTrace = {1}, hResult = {2}", err.Message, err.StackTrace, err.HResult), Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Rebuilds the eight mode buttons from the monitor's list of supported modes. Every button
        /// is hidden first, and only the listed ones are shown again. The button whose code equals
        /// curMode is checked. Example: the text "01 04 05" with curMode 4 shows three buttons and
        /// checks Spld_Stand. A token that is not a number throws in uint.Parse; the catch logs it,
        /// so earlier tokens stay shown and later ones stay hidden. An empty array yields one empty
        /// token, so every button stays hidden.
        /// </summary>
        private void UpdateSplList(byte[] modes, uint curMode)
        {
            try
            {
                this.Spld_Threater.Visibility = Visibility.Collapsed;
                this.Spld_Scenery.Visibility = Visibility.Collapsed;
                this.Spld_SRGB.Visibility = Visibility.Collapsed;
                this.Spld_Stand.Visibility = Visibility.Collapsed;
                this.Spld_Game.Visibility = Visibility.Collapsed;
                this.Spld_Night.Visibility = Visibility.Collapsed;
                this.Spld_Read.Visibility = Visibility.Collapsed;
                this.Spld_DarkRoom.Visibility = Visibility.Collapsed;
                // Decodes with the system's default encoding and keeps only the text before the
                // first NUL, dropping any unused bytes after it.
                string Splmode = Encoding.Default.GetString(modes);
                string[] a = Splmode.Split('\0');
                // Tokens are separated by single spaces. Two spaces in a row produce an empty
                // token, which makes uint.Parse throw.
                string[] split = a[0].Split(' ');
                Log.LogManager.Log("SplendidMode = " + a[0], Log.LogManager.LogLevel.Critical);
                int modeCount = split.Count();
                for (int i = 0; i < modeCount; i++)
                {
                    bool bl_FolowMode = false;
                    // Compared numerically, so the token "04" matches curMode 4.
                    if (uint.Parse(split[i]) == curMode)
                    {
                        bl_FolowMode = true;
                    }

                    // The switch matches exact text, so a token such as "4" or "09" can match
                    // curMode but shows no button.
                    switch (split[i])
                    {
                        case "01":
                            this.Spld_Threater.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Threater.IsChecked = true;
                            }
                            break;
                        case "02":
                            this.Spld_Scenery.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Scenery.IsChecked = true;
                            }
                            break;
                        case "03":
                            this.Spld_SRGB.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_SRGB.IsChecked = true;
                            }
                            break;
                        case "04":
                            this.Spld_Stand.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Stand.IsChecked = true;
                            }
                            break;
                        case "05":
                            this.Spld_Game.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Game.IsChecked = true;
                            }
                            break;
                        case "06":
                            this.Spld_Night.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Night.IsChecked = true;
                            }
                            break;
                        case "07":
                            this.Spld_Read.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_Read.IsChecked = true;
                            }
                            break;
                        case "08":
                            this.Spld_DarkRoom.Visibility = Visibility.Visible;
                            if (bl_FolowMode)
                            {
                                this.Spld_DarkRoom.IsChecked = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Handles a mode button being checked, including checks made by UpdateSplList and by the
        /// blue-filter handler. Those cases find SplCurMode already equal to the Tag and do
        /// nothing. A real change is written with up to two attempts 50 ms apart. On failure, the
        /// whole view is reloaded through RefreshBtn_Click. On success, the enable rules are
        /// applied and each visible, enabled setting is re-read from the monitor.
        /// </summary>
        private async void Spld_Mode_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Marks the routed event handled, so it stops at this button.
                e.Handled = true;
                // The button's Tag must hold the numeric mode. A missing or non-numeric Tag
                // throws, and the catch logs it.
                uint mode = uint.Parse((sender as RadioButton).Tag.ToString());
                if (g_CurInfoVw.SplCurMode != mode)
                {
                    MainWindow.g_MainWndInstance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ASUSONE, "SPLENDID_" + mode.ToString(), BI.Event.Defines.BI_PAGES.TALDENO_ASUSONE_DISPLAY, BI.Event.Defines.BI_BEHAVIOR.Click, 1);

                    bool bl = false;
                    int currentRetryTimes = 1;
                    while ((currentRetryTimes != retryTimes) && (!bl))
                    {
                        // Set the time delat of retry operation.
                        await Task.Delay(50);

                        bl = await SetSplendidModeTask(mode);
                        currentRetryTimes++;
                    }

                    if (!bl)
                    {
                        // The refresh handler ignores its event arguments, so null is passed.
                        RefreshBtn_Click(this, null);
                    }
                    else
                    {
                        // The rules for the new mode are applied before the reads, so the enabled
                        // checks below use the new mode's rules. Example: mode 3 disables
                        // brightness and contrast, so only the blue filter is re-read.
                        SetColorAndBlueBySplMode(mode);

                        UIntTaskRet uintRet = new UIntTaskRet();
                        // The same UIntTaskRet variable is reused for each read. IsSucceed is
                        // cleared first, and the awaited result then replaces the object.
                        if (g_CurInfoVw.BrightVisi == Visibility.Visible && g_CurInfoVw.BrightEnabled)
                        {
                            uintRet.IsSucceed = false;
                            uintRet = await GetBright();
                            if (uintRet.IsSucceed)
                            {
                                g_CurInfoVw.BrightValue = uintRet.RetValue;
                                this.BrightProgress.Value = uintRet.RetValue;
                            }
                        }

                        if (g_CurInfoVw.ContrastVisi == Visibility.Visible && g_CurInfoVw.ContrastEnabled)
                        {
                            uintRet.IsSucceed = false;
                            uintRet = await GetContrast();
                            if (uintRet.IsSucceed)
                            {
                                g_CurInfoVw.ContrastValue = uintRet.RetValue;
                                this.ContrastProgress.Value = uintRet.RetValue;
                            }
                        }

                        if (g_CurInfoVw.BlueFilterVisi == Visibility.Visible && g_CurInfoVw.BlueFilterEnabled)
                        {
                            uintRet.IsSucceed = false;
                            uintRet = await GetBlueFilter();
                            if (uintRet.IsSucceed)
                            {
                                g_CurInfoVw.BlueFilterValue = uintRet.RetValue;
                                this.BlueFilterProgress.Value = uintRet.RetValue;
                                // The maximum is stored too, because SetColorAndBlueBySplMode
                                // compares the level against it.
                                g_CurInfoVw.MaxBlueFilterValue = uintRet.MaxValue;
                            }
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Sets which sliders are enabled for a splendid mode. Modes 1, 2, 4, 5, 6 and 8 enable all
        /// three. Mode 3 enables only the blue filter, and mode 7 disables only contrast. Any other
        /// mode, including 0, leaves the flags as they were. The final check then turns brightness
        /// off in mode 4 when the filter sits at its maximum.
        /// </summary>
        private void SetColorAndBlueBySplMode(uint mode)
        {
            try
            {
                switch (mode)
                {
                    case 1:
                    case 2:
                        g_CurInfoVw.BrightEnabled = true;
                        g_CurInfoVw.ContrastEnabled = true;
                        g_CurInfoVw.BlueFilterEnabled = true;
                        break;
                    case 3:
                        g_CurInfoVw.BrightEnabled = false;
                        g_CurInfoVw.ContrastEnabled = false;
                        g_CurInfoVw.BlueFilterEnabled = true;
                        break;
                    case 4:
                    case 5:
                    case 6:
                        g_CurInfoVw.BrightEnabled = true;
                        g_CurInfoVw.ContrastEnabled = true;
                        g_CurInfoVw.BlueFilterEnabled = true;
                        break;
                    case 7:
                        g_CurInfoVw.BrightEnabled = true;
                        g_CurInfoVw.ContrastEnabled = false;
                        g_CurInfoVw.BlueFilterEnabled = true;
                        break;
                    case 8:
                        g_CurInfoVw.BrightEnabled = true;
                        g_CurInfoVw.ContrastEnabled = true;
                        g_CurInfoVw.BlueFilterEnabled = true;
                        break;
                }

                // Example: in mode 4 with BlueFilterValue 10 and MaxBlueFilterValue 10, brightness
                // is disabled even though the mode table enabled it. In other modes, the maximum
                // filter level does not affect brightness here.
                if (g_CurInfoVw.BlueFilterValue == g_CurInfoVw.MaxBlueFilterValue && mode == 4)
                {
                    g_CurInfoVw.BrightEnabled = false;
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Refills the display list with one item per entry of g_BasicInfoList, in the same order,
        /// so a list index equals an index into that list. Each item shows the model name decoded
        /// with the default encoding and cut at its first NUL. Clearing the list raises a selection
        /// change with index -1, which the selection handler ignores.
        /// </summary>
        public void InitialDisplayList()
        {
            try
            {
                this.DisplayNameListView.Items.Clear();
                for (int i = 0; i < MainWindow.g_MainWndInstance.g_BasicInfoList.Count; i++)
                {
                    string Modelname = Encoding.Default.GetString(MainWindow.g_MainWndInstance.g_BasicInfoList[i].DeviceInfo.ModelName);
                    string[] a = Modelname.Split('\0');
                    ListViewItem item = new ListViewItem();
                    item.Content = a[0];
                    this.DisplayNameListView.Items.Add(item);
                }
                // Selects the current display without starting a refresh, because the selection
                // handler compares against this same index.
                DisplayNameListView.SelectedIndex = MainWindow.g_MainWndInstance.g_CurDisplayIndex;
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Closes the popup on any selection. It switches monitors only for a valid index that
        /// differs from the main window's current one: the main window's index and g_CurInfoData
        /// are updated first, and the page then refreshes from the new monitor.
        /// </summary>
        private async void DisplayNameListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DisplayNameListPopup.IsOpen = false;
                if (this.DisplayNameListView.SelectedIndex >= 0 && MainWindow.g_MainWndInstance.g_CurDisplayIndex != this.DisplayNameListView.SelectedIndex)
                {
                    MainWindow.g_MainWndInstance.g_CurDisplayIndex = this.DisplayNameListView.SelectedIndex;
                    g_CurInfoData = MainWindow.g_MainWndInstance.g_BasicInfoList[MainWindow.g_MainWndInstance.g_CurDisplayIndex];
                    await UpdateInfo();
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Writes the slider's final brightness when the mouse is released. ValueChanged writes may
        /// have been skipped while another write was running, leaving the slider ahead of the view.
        /// Example: a drag ends at 60 while the view holds 55, so 60 is written with up to two
        /// attempts. If both fail, the handler re-reads the monitor and moves the slider back to
        /// the value the hardware reports.
        /// </summary>
        private async void BrightProgress_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Marking the preview event handled also marks the matching bubbling mouse-up as
                // handled, so ordinary handlers of that event do not run.
                e.Handled = true;
                if (this.BrightProgress.Value != g_CurInfoVw.BrightValue)
                {
                    bool bl = false;
                    int currentRetryTimes = 1;
                    while ((currentRetryTimes != retryTimes) && (!bl))
                    {
                        // Set the time delat of retry operation.
                        await Task.Delay(50);

                        // The slider is read again on each attempt, so the retry writes its
                        // current value.
                        bl = await SetBrightnessTask((uint)this.BrightProgress.Value);
                        currentRetryTimes++;
                    }

                    if (bl)
                    {
                        g_CurInfoVw.BrightValue = (uint)this.BrightProgress.Value;
                    }
                    else
                    {
                        Log.LogManager.Log("SetBrightnessTask Fail", Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("BrightProgress.Value = {0}", this.BrightProgress.Value), Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("g_CurInfoVw.BrightValue = {0}", g_CurInfoVw.BrightValue), Log.LogManager.LogLevel.Critical);

                        UIntTaskRet uintRet = new UIntTaskRet();
                        uintRet.IsSucceed = false;
                        // Brings the slider back in line with the hardware after a failed write.
                        // If this read also fails, the slider and the view stay apart.
                        uintRet = await GetBright();
                        if (uintRet.IsSucceed)
                        {
                            Log.LogManager.Log(string.Format("ReGetBright Succeed, uintRet.RetValue = {0}", uintRet.RetValue), Log.LogManager.LogLevel.Critical);
                            g_CurInfoVw.BrightValue = uintRet.RetValue;
                            this.BrightProgress.Value = uintRet.RetValue;
                        }
                        else
                        {
                            Log.LogManager.Log("GetBright Fail", Log.LogManager.LogLevel.Critical);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Same release-time catch-up as for brightness, applied to contrast. The slider value is
        /// written with up to two attempts, and after a double failure the hardware value is
        /// re-read into the slider and the view.
        /// </summary>
        private async void ContrastProgress_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                if (this.ContrastProgress.Value != g_CurInfoVw.ContrastValue)
                {
                    bool bl = false;
                    int currentRetryTimes = 1;
                    while ((currentRetryTimes != retryTimes) && (!bl))
                    {
                        // Set the time delat of retry operation.
                        await Task.Delay(50);

                        bl = await SetContrastTask((uint)this.ContrastProgress.Value);
                        currentRetryTimes++;
                    }

                    if (bl)
                    {
                        g_CurInfoVw.ContrastValue = (uint)this.ContrastProgress.Value;
                    }
                    else
                    {
                        Log.LogManager.Log("SetContrastTask Fail", Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("ContrastProgress.Value = {0}", this.ContrastProgress.Value), Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("g_CurInfoVw.ContrastValue = {0}", g_CurInfoVw.ContrastValue), Log.LogManager.LogLevel.Critical);

                        UIntTaskRet uintRet = new UIntTaskRet();
                        uintRet.IsSucceed = false;
                        uintRet = await GetContrast();
                        if (uintRet.IsSucceed)
                        {
                            Log.LogManager.Log(string.Format("ReGetContrast Succeed, uintRet.RetValue = {0}", uintRet.RetValue), Log.LogManager.LogLevel.Critical);
                            g_CurInfoVw.ContrastValue = uintRet.RetValue;
                            this.ContrastProgress.Value = uintRet.RetValue;
                        }
                        else
                        {
                            Log.LogManager.Log("GetContrast Fail", Log.LogManager.LogLevel.Critical);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Same release-time catch-up for the blue filter. After a successful write, the brightness
        /// control is disabled when the slider is at its Maximum and enabled otherwise. After a
        /// double failure, the level and maximum are re-read from the monitor. The mode is not
        /// switched here; only BlueFilterProgress_ValueChanged does that.
        /// </summary>
        private async void BlueFilterProgress_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                e.Handled = true;
                if (this.BlueFilterProgress.Value != g_CurInfoVw.BlueFilterValue)
                {
                    bool bl = false;
                    int currentRetryTimes = 1;
                    while ((currentRetryTimes != retryTimes) && (!bl))
                    {
                        // Set the time delat of retry operation.
                        await Task.Delay(50);

                        bl = await SetBlueFilterTask((uint)this.BlueFilterProgress.Value);
                        currentRetryTimes++;
                    }

                    if (bl)
                    {
                        g_CurInfoVw.BlueFilterValue = (uint)this.BlueFilterProgress.Value;
                        if (this.BlueFilterProgress.Value == this.BlueFilterProgress.Maximum)
                        {
                            g_CurInfoVw.BrightEnabled = false;
                        }
                        else
                        {
                            g_CurInfoVw.BrightEnabled = true;
                        }
                    }
                    else
                    {
                        Log.LogManager.Log("SetBlueFilterTask Fail", Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("BlueFilterProgress.Value = {0}", this.BlueFilterProgress.Value), Log.LogManager.LogLevel.Critical);
                        Log.LogManager.Log(string.Format("g_CurInfoVw.BlueFilterValue = {0}", g_CurInfoVw.BlueFilterValue), Log.LogManager.LogLevel.Critical);

                        UIntTaskRet uintRet = new UIntTaskRet();
                        uintRet.IsSucceed = false;
                        // The re-read replaces both the level and MaxBlueFilterValue.
                        // BrightEnabled is not recomputed on this path.
                        uintRet = await GetBlueFilter();
                        if (uintRet.IsSucceed)
                        {
                            Log.LogManager.Log(string.Format("ReGetBlueFilter Succeed, uintRet.RetValue = {0}, uintRet.MaxValue = {1}", uintRet.RetValue, uintRet.MaxValue), Log.LogManager.LogLevel.Critical);
                            g_CurInfoVw.BlueFilterValue = uintRet.RetValue;
                            BlueFilterProgress.Value = uintRet.RetValue;
                            g_CurInfoVw.MaxBlueFilterValue = uintRet.MaxValue;
                        }
                        else
                        {
                            Log.LogManager.Log("GetBlueFilter Fail", Log.LogManager.LogLevel.Critical);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Hides the main window's content frame and hands the reload to the main window. The mode
        /// handler also calls this after a failed mode write.
        /// </summary>
        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                MainWindow.g_MainWndInstance.mainFrame.Visibility = Visibility.Collapsed;
                MainWindow.g_MainWndInstance.UserControl_ReLoaded();
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Loaded can fire each time the page enters the visual tree, so every appearance re-reads
        /// the hardware. Nothing loads when g_CurDisplayIndex is outside g_BasicInfoList.
        /// </summary>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MainWindow.g_MainWndInstance.g_BasicInfoList.Count() > MainWindow.g_MainWndInstance.g_CurDisplayIndex)
                {
                    g_CurInfoData = MainWindow.g_MainWndInstance.g_BasicInfoList[MainWindow.g_MainWndInstance.g_CurDisplayIndex];
                    await UpdateInfo();
                }
            }
            catch (Exception err)
            {
                Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
            }
        }

        /// <summary>
        /// Reads brightness on a pool thread with up to two attempts 50 ms apart. IsSucceed is true
        /// only when a call succeeded, and the loop stops at the first success. After two failures
        /// or an exception, IsSucceed stays false, so callers ignore RetValue.
        /// </summary>
        public Task<UIntTaskRet> GetBright()
        {
            Task<UIntTaskRet> task = new Task<UIntTaskRet>(() =>
            {
                UIntTaskRet uintRet = new UIntTaskRet();
                uintRet.IsSucceed = false;
                int currentRetryTimes = 1;
                try
                {
                    while ((currentRetryTimes != retryTimes) && (!uintRet.IsSucceed))
                    {
                        // Set the time delat of retry operation.
                        Task.Delay(50).Wait();

                        // The value is written straight into the result's RetValue field through
                        // ref. The returned success flag both ends the loop and reports the
                        // outcome.
                        uintRet.IsSucceed = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorBrightness(ref g_CurInfoData.IdInfo, ref uintRet.RetValue);
                        currentRetryTimes++;
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                return uintRet;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Same two-attempt read as GetBright, for contrast. Callers use RetValue only when
        /// IsSucceed is true.
        /// </summary>
        public Task<UIntTaskRet> GetContrast()
        {
            Task<UIntTaskRet> task = new Task<UIntTaskRet>(() =>
            {
                UIntTaskRet uintRet = new UIntTaskRet();
                uintRet.IsSucceed = false;
                int currentRetryTimes = 1;
                try
                {
                    while ((currentRetryTimes != retryTimes) && (!uintRet.IsSucceed))
                    {
                        // Set the time delat of retry operation.
                        Task.Delay(50).Wait();

                        uintRet.IsSucceed = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorContrast(ref g_CurInfoData.IdInfo, ref uintRet.RetValue);
                        currentRetryTimes++;
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                return uintRet;
            });
            task.Start();
            return task;
        }

        /// <summary>
        /// Same two-attempt read for the blue filter, except that the call fills both RetValue and
        /// MaxValue. Callers store the maximum so the mode-4 brightness rule can compare against
        /// it.
        /// </summary>
        public Task<UIntTaskRet> GetBlueFilter()
        {
            Task<UIntTaskRet> task = new Task<UIntTaskRet>(() =>
            {
                UIntTaskRet uintRet = new UIntTaskRet();
                uintRet.IsSucceed = false;
                int currentRetryTimes = 1;
                try
                {
                    while ((currentRetryTimes != retryTimes) && (!uintRet.IsSucceed))
                    {
                        // Set the time delat of retry operation.
                        Task.Delay(50).Wait();

                        // Level and maximum come from one call, so on success they describe the
                        // same reading.
                        uintRet.IsSucceed = PriteVio.BRIVERIAMonitorHelp.GetPhysicalMonitorBlueLightFilter(ref g_CurInfoData.IdInfo, ref uintRet.RetValue, ref uintRet.MaxValue);
                        currentRetryTimes++;
                    }
                }
                catch (Exception err)
                {
                    Log.LogManager.Log("Message = " + err.Message + ", StackTrace = " + err.StackTrace, Log.LogManager.LogLevel.Exception);
                    Log.LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorHandler.ErrorCode.display_monitorhelp_00, ErrorHandler.ErrorCode.display_monitorhelp_00), Log.LogManager.LogLevel.ErrorCode);
                }
                return uintRet;
            });
            task.Start();
            return task;
        }
    }
}
