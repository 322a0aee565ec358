/*
 * Runs as a one-shot job whose window closes from its own constructor. It reads the REPT tag from
 * a per-user settings file and calls the native GenReport to write reports into the EvvaBex folder
 * under common application data. It then checks for the two expected text reports and renders each
 * to PNG through a hidden ReportViewerGenerator dialog. Each step records its outcome in the
 * shared ErrorHandler.Error_Code, which at the end becomes the process exit code and is stored in
 * EvvaBex.ini.
 */
using EvvaBex.CalibrationReports;
using EvvaBex.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using System.Windows;

namespace EvvaBex
{
    /// <summary>
    /// MainWindow.xaml 的互動邏輯
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns 0 on success or an error code, and sets reportNum to the number of reports
        /// written into the given folder.
        /// </summary>
        [DllImport(@"BRIVERIAGenerateReport.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int GenReport(string filePath, ref int reportNum, int tag);
        /// <summary>
        /// These read-only fields are set only in the constructor and stay empty when the tag check
        /// fails, in which case no PNG is generated.
        /// </summary>
        readonly string deviceName = string.Empty;
        readonly string serialNumber = string.Empty;
        private static string targetDirectory = string.Empty;

        public MainWindow()
        {
            InitializeComponent();
            LogManager.CleanupLogFilesWithTask();

            var rootDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            targetDirectory = Path.Combine(rootDirectory, @"BRIVERIA\EvvaBex");
            // Constructing the helper here creates the target folder and an empty EvvaBex.ini, so
            // the result write at the end has a place to go.
            IniHelper iniTool = new IniHelper(Path.Combine(targetDirectory, "EvvaBex.ini"));
            var tag = GetTagREPT(rootDirectory);
            LogManager.Log($"tagREPT = {tag}", LogManager.LogLevel.Critical);
            // A missing key or a missing file reads as 0, so an absent tag ends here with
            // REPT_NOT_SUPPORT.
            if (tag <= 0)
            {
                ErrorHandler.Error_Code = ErrorHandler.REPT_NOT_SUPPORT;
                LogManager.Log($"REPT_NOT_SUPPORT", LogManager.LogLevel.Exception);
            }
            else
            {
                deviceName = GetFamilyName();
                serialNumber = GetBIOSSerialNumber();
                LogManager.Log($"deviceName = {deviceName}, serialNumber = {serialNumber}", LogManager.LogLevel.Critical);

                int reportNumber = 0;
                // A nonzero result skips both branches below and is kept as the final code.
                ErrorHandler.Error_Code = GenReport(targetDirectory, ref reportNumber, tag);
                LogManager.Log($"ErrorHandler.Error_Code = 0x{ErrorHandler.Error_Code:X}, reportNumber = {reportNumber}", LogManager.LogLevel.Critical);
                //report checker
                if (ErrorHandler.Error_Code == 0 && reportNumber == 2)
                {
                    string[] fileNames = { @"MainPanel_DisplayP3.txt", @"MainPanel_sRGB.txt" };

                    if (File.Exists(Path.Combine(targetDirectory, fileNames[0])) &&
                        File.Exists(Path.Combine(targetDirectory, fileNames[1])))
                    {
                        // Each call blocks until its hidden dialog closes. GeneratorReportPNG logs
                        // any exception itself and does not change Error_Code here, so the second
                        // report is still attempted.
                        GeneratorReportPNG(fileNames[0]);
                        GeneratorReportPNG(fileNames[1]);
                    }
                    else
                    {
                        ErrorHandler.Error_Code = ErrorHandler.REPORT_NAME_ERROR;
                        LogManager.Log($"REPORT_NAME_ERROR", LogManager.LogLevel.Exception);
                    }
                }
                else if (ErrorHandler.Error_Code == 0 && reportNumber != 2)
                {
                    ErrorHandler.Error_Code = ErrorHandler.REPORT_NUMBER_ERROR;
                    LogManager.Log($"REPORT_NUMBER_ERROR", LogManager.LogLevel.Exception);
                }
            }

            Environment.ExitCode = ErrorHandler.Error_Code;
            // Stored in decimal, so 0x10005 is written as "65541".
            iniTool.IniWriteValue("Result", "ErrorCode", ErrorHandler.Error_Code.ToString());
            Thread.Sleep(200);
            Close();
        }

        private void GeneratorReportPNG(string reportName)
        {
            try
            {
                // Minimized, borderless, hidden and kept off the taskbar, so nothing appears on
                // screen while ShowDialog runs it modally.
                ReportViewerGenerator reportViewerGenerator = new ReportViewerGenerator(deviceName, serialNumber, reportName, targetDirectory)
                {
                    WindowState = WindowState.Minimized,
                    WindowStyle = WindowStyle.None,
                    Visibility = Visibility.Hidden,
                    ShowInTaskbar = false
                };

                reportViewerGenerator.ShowDialog();
            }
            catch (Exception ex)
            {
                LogManager.Log($"Generator Report PNG {reportName} Exception, Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
            }
        }

        private int GetTagREPT(string programData)
        {
            var userName = WindowsIdentity.GetCurrent().Name.Split('\\')[1];
            string iniPath = $@"{programData}\BRIVERIA\BRIVERIA System Control Interface\BRIVERIAOptimization\Splendid\{userName}_my_sp_data.sys";
            // If the .sys file is absent, the helper creates it empty and the read below returns
            // 0.
            IniHelper iniTool = new IniHelper(iniPath);
            int tag = iniTool.IniReadIntValue("ICMTag", "REPT");
            LogManager.Log($"Get ICMTag REPT from path {iniPath}", LogManager.LogLevel.Critical);
            return tag;
        }

        private static string GetBIOSSerialNumber()
        {
            string result = string.Empty;

            try
            {
                ManagementObjectSearcher mos = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_BIOS");

                // If several instances exist, the last serial wins; a failure on one instance,
                // such as a null SerialNumber, is logged and skipped.
                foreach (ManagementObject mo in mos.Get())
                {
                    try
                    {
                        result = mo.GetPropertyValue("SerialNumber").ToString();
                    }
                    catch (Exception ex)
                    {
                        LogManager.Log($"Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
                    }
                }

                mos.Dispose();
            }
            catch (Exception ex)
            {
                LogManager.Log($"GetBIOSSerialNumber Exception, Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
            }

            return result;
        }

        private static string GetFamilyName()
        {
            string result = "";

            try
            {
                using (ManagementClass wmi = new ManagementClass(@"Win32_BaseBoard"))
                {
                    using (ManagementObjectCollection moc = wmi.GetInstances())
                    {
                        // Keeps the last board's Product. A null value throws, the outer catch
                        // logs it, and the method returns whatever was collected so far, possibly
                        // an empty string.
                        foreach (ManagementObject mo in moc)
                        {
                            result = mo.Properties["Product"].Value.ToString();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Log($"GetFamilyName Exception, Message = {ex.Message}, StackTrace = {ex.StackTrace}", LogManager.LogLevel.Exception);
            }

            return result;
        }
    }
}
