/*
 * Drives a confirmation dialog whose meaning depends on BitLocker and S mode. The constructor runs
 * a helper executable and blocks until it exits, reads static flags from OptimizationManager and
 * HWSettingPlugin, and derives nType. nType then sets the dialog text and decides what the OK
 * button does. With nType 0, OK only closes with a true result. With nType 1, OK awaits a mux
 * switch and may move the dialog into the nType 2 state. With nType 2, OK opens the BitLocker
 * control panel and closes with a false result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using WpfApp1.CydaVia;
using CalbeLor.Resources;
using System.Threading.Tasks;
using LorneTor.Service;

namespace CalbeLor
{
    public partial class RebootDialog : Window
    {
        private bool bEnableBitLocker;
        private bool bSupportBitLockerOff;
        private bool bSMode;
        /// <summary>
        /// Dialog mode: 0 (default, when BitLocker is not reported enabled) is a plain
        /// confirmation, 1 performs the mux switch, 2 sends the user to BitLocker settings.
        /// </summary>
        private int nType;

        private string ClassName = "RebootDialog";

        public RebootDialog()
        {
            InitializeComponent();

            this.Title = _convert.uid_HwAdjustPageTitle;
            this.TitleText.Text = _convert.uid_RebootTitle;
            this.NoticeText.Text = _convert.uid_Notice;
            this.OKBtn.Content = _convert.uid_RebootButton;
            this.CancelBtn.Content = _convert.uid_CancelButton;


            MetroEventSource.Log.FunctionInner(ClassName, AppDomain.CurrentDomain.BaseDirectory, ".ctor");

            string strPath = AppDomain.CurrentDomain.BaseDirectory;

            

            // Walks up from the application base directory twice with GetParent; the helper path
            // is built from the second result.
            string strParent = Directory.GetParent(strPath).FullName;
            MetroEventSource.Log.FunctionInner(ClassName, "parent:" + strParent, ".ctor");

            String parent2 = Directory.GetParent(strParent).FullName;
            MetroEventSource.Log.FunctionInner(ClassName, "parent2:" + parent2, ".ctor");

            strPath = parent2 + @"\HwAdjustPage\ATK Package\BriveriaKeyboardHost.exe";

            // Runs synchronously on the UI thread, so the window is not shown until the helper
            // exits. Only exit code 257 counts as enabled; the -5 and -6 sentinels of
            // RunAndWaitProgram count as not enabled.
            int ret = this.RunAndWaitProgram(strPath, "-bitlocker");
            this.bEnableBitLocker = (ret == 257);
            this.bSupportBitLockerOff = OptimizationManager.bSupBitLockerOff;
            this.bSMode = HWSettingPlugin.g_bSMode;
            // The registry flag forces S mode even when g_bSMode is false.
            if (HWSettingPlugin.g_bRegSMode)
            {
                this.bSMode = true;
            }
            // Example: enabled, not S mode and turning BitLocker off supported gives nType 1;
            // enabled with S mode, or without that support, gives 2.
            if (this.bEnableBitLocker)
            {
                if (this.bSMode)
                {
                    this.nType = 2;
                }
                else if (this.bSupportBitLockerOff)
                {
                    this.nType = 1;
                }
                else
                {
                    this.nType = 2;
                }
            }
            // In debug mode, an nMuxSwitch of -1 overrides the decision above and forces mode 1,
            // even when BitLocker was not detected.
            if (Debugger.IsDebug && OptimizationManager.nMuxSwitch == -1)
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Debugger.IsDebug && OptimizationManager.nMuxSwitch == -1, set nType 1", ".ctor");
                this.nType = 1;
            }
            MetroEventSource.Log.FunctionInner(ClassName, "nType is " + this.nType, ".ctor");

            if (this.nType == 1)
            {
                this.TitleText.Text = _convert.uid_MuxBDEWarn1 + "\n\n" + _convert.uid_MuxBDEWarn2 + "\n\n" + _convert.uid_MuxNote + " " + _convert.uid_MuxBDEWarn3;
                // Keeps the text before the first full stop of either kind, so "A. B" becomes "A";
                // without a separator the whole string is kept.
                string[] tmp_str = _convert.uid_RebootTitle.Split(new string[] { "。", "." }, StringSplitOptions.None);
                OKBtn.Content = tmp_str[0];
                OKBtn.Width = 400;
            }
            else if (this.nType == 2)
            {
                OKBtn.Content = _convert.uid_MuxGoToBDE;
                OKBtn.Width = 250;
                this.TitleText.Text = _convert.uid_MuxBDEWarn1 + "\n\n" + _convert.uid_MuxBDEWarn4;
            }
            string g_langCode = CalbeLorPage.g_langCode;
            // These four language codes switch the window to right-to-left; the return only skips
            // the left-to-right assignment.
            if (g_langCode == "ar-SA" || g_langCode == "he-IL" || g_langCode == "ar-EG" || g_langCode == "ar-AE")
            {
                base.FlowDirection = FlowDirection.RightToLeft;
                return;
            }
            base.FlowDirection = FlowDirection.LeftToRight;
        }

        private void RebootWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this.OKBtn.Focus();
        }

        /// <summary>
        /// async void lets the UI thread keep running while the mux switch is awaited; the dialog
        /// reopens its controls only in the "11" branch below.
        /// </summary>
        private async void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            if (this.nType == 2)
            {
                Process.Start("control.exe", "/name Microsoft.BitLockerDriveEncryption");
                base.DialogResult = new bool?(false);
                base.Close();
                return;
            }
            if (this.nType != 1)
            {
                base.DialogResult = new bool?(true);
                base.Close();
                return;
            }
            // Disables OK and dims the text while the switch runs, so a second click cannot start
            // another switch.
            this.OKBtn.IsEnabled = false;
            this.TitleText.Opacity = 0.4;
            this.NoticeText.Opacity = 0.4;
            this.ImgLoading.Visibility = Visibility.Visible;
            if (Debugger.IsDebug && OptimizationManager.nMuxSwitch == -1)
            {
                // Debug path: waits 15 seconds and then sets the same "11" result, which drives
                // the branch below.
                await Task.Delay(15000);
                OptimizationManager.strMuxSetRet = "11";
            }
            else
            {
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 SetMuxSwitch", "OKBtn_Click");
                OptimizationManager.strMuxSetRet = "";
                // Toggles the current setting, 0 to 1 and 1 to 0; any other value makes no call
                // and leaves strMuxSetRet empty.
                if (OptimizationManager.nMuxSwitch == 0)
                {
                    await OptimizationManager.Instance.SetMuxSwitch(1, "11");
                }
                else if (OptimizationManager.nMuxSwitch == 1)
                {
                    await OptimizationManager.Instance.SetMuxSwitch(0, "11");
                }
            }
            MetroEventSource.Log.FunctionInner(ClassName, "After SetMuxSwitch", "OKBtn_Click");

            // On "11", the dialog turns into the nType 2 state, so the next OK click opens
            // BitLocker settings.
            if (OptimizationManager.strMuxSetRet == "11")
            {
                this.nType = 2;
                this.OKBtn.Content = _convert.uid_MuxGoToBDE;
                this.OKBtn.Width = 250;
                this.TitleText.Text = _convert.uid_MUXBLFail;
                this.OKBtn.IsEnabled = true;
                this.TitleText.Opacity = 1.0;
                this.NoticeText.Opacity = 1.0;
                this.ImgLoading.Visibility = Visibility.Collapsed;
            }
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            base.DialogResult = new bool?(false);
            base.Close();
        }

        /// <summary>
        /// Starts a program, waits for it to exit and returns its exit code. It returns -5 if the
        /// process is still running after the wait loop throws, and -6 if starting the process
        /// throws, for example for a missing file.
        /// </summary>
        private int RunAndWaitProgram(string path, string param)
        {
            try
            {
                int nExcuteProcessRet = -5;
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, path is " + path, "RunAndWaitProgram");
                MetroEventSource.Log.FunctionInner(ClassName, "Be4 Process.Start, param is " + param, "RunAndWaitProgram");

                using (Process process = Process.Start(path, param))
                {
                    try
                    {
                        // Polls once a second with WaitForExit(1000) and logs whether the process
                        // is responding, until it exits.
                        do
                        {
                            if (!process.HasExited)
                            {
                                //use try catch here, because after process.HasExited, we still trying to get process.Responding, will throw exception here.
                                MetroEventSource.Log.FunctionInner(ClassName, "Wait Process Exit", "RunAndWaitProgram");
                                if (process.Responding)
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Running", "RunAndWaitProgram");
                                }
                                else
                                {
                                    MetroEventSource.Log.FunctionInner(ClassName, "Status = Not Responding", "RunAndWaitProgram");
                                }
                            }
                        }
                        while (!process.WaitForExit(1000));
                    }
                    catch (Exception ee)
                    {
                        MetroEventSource.Log.FunctionException(ClassName, ee.Message, ee.StackTrace, "RunAndWaitProgram (Wait/Exit/Responding)");
                    }

                    // The code is only read after the process has exited; otherwise the initial -5
                    // stays.
                    if (process.HasExited)
                    {
                        nExcuteProcessRet = process.ExitCode;
                        MetroEventSource.Log.FunctionInner(ClassName, "Process exit code : " + process.ExitCode, "RunAndWaitProgram");

                    }
                    else
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "!!!! Process not exit !!!!," + path + param, "RunAndWaitProgram");
                    }

                    return nExcuteProcessRet;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "RunAndWaitProgram");
                return -6;
            }
        }
    }
}
