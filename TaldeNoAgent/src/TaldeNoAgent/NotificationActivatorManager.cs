/*
 * Handles notification activations by turning the activation string into the launch of a helper
 * executable, mapping switches to targets much as startup does for command-line switches. The
 * first space-separated token picks the target. Two of the targets also get a value from the
 * notification's user input, appended as a quoted, escaped argument. After dispatch the
 * application is shut down on its UI thread.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Net.NetworkInformation;
using System.Linq;
using System.Text.RegularExpressions;
using System.Security.Principal;
using System.Security.AccessControl;

namespace TaldeNoAgent
{
    // The GUID CLSID must be unique to your app. Create a new GUID if copying this code.
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(NotificationActivator.INotificationActivationCallback))]
    [Guid("9E32E527-4EDF-4BD3-878F-A6D0BA6EBBEC"), ComVisible(true)]
    public class NotificationActivatorManager : NotificationActivator
    {
        public override void OnActivated(string invokedArgs, NotificationUserInput userInput, string appUserModelId)
        {
            // Splitting on single spaces breaks quoted text apart; only the first token is the
            // switch, and the rest are rejoined for default forwarding.
            string[] allArgs = invokedArgs.Split(' ');
            // Switches need at least one more token here; -CustomizationPage is tested separately
            // below and also works alone.
            if (allArgs.Length >= 2)
            {
                string arguments = string.Join(" ", allArgs, 1, allArgs.Length - 1);
                try
                {
                    switch (allArgs[0])
                    {
                        case "-ToastClient":
                            Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\ToastClient\ToastClient.exe")), arguments);
                            break;
                        case "-HWSettingsToast":
                            // This target and -CrmLogin get the whole activation string, switch
                            // included.
                            Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\HwAdjustPage\ATK Package\BriveriaKeyboardHost.exe")), invokedArgs);
                            break;
                        case "-Link":                           
                            // Keeps everything after the switch, leading space included, e.g.
                            // "-Link abc" gives " abc" and the arguments /Activate /i " abc" .
                            string argsAfterLink = invokedArgs.Substring("-Link".Length, invokedArgs.Length - "-Link".Length);
                            string InputMessage = string.Empty;
                            arguments = " /Activate /i \"" + EscapeQuotedArgument(argsAfterLink) + "\" ";
                            try
                            {                                
                                // A value under the InputMessage key is added as a quoted /d
                                // argument; without it only /i is passed.
                                if (userInput != null && userInput.Count > 0)
                                {                                   
                                    if (userInput.TryGetValue("InputMessage", out InputMessage))
                                    {                                       
                                        arguments += "/d \"" + EscapeQuotedArgument(InputMessage) + "\"";                                       
                                    }
                                }                
                            }
                            catch (Exception ex)
                            {
                                
                            }
                                                       
                            Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\LinktoTaldeNo\Near\BriveriaSync\Module\BriveriaLinkToastNotifier.exe")), arguments);
                            break;
                        case "-LiveUpdate":
                            string snoozeTime = string.Empty;
                            try
                            {
                                if (userInput != null && userInput.Count > 0)
                                {
                                    // A snoozeTime value is appended as one more quoted argument
                                    // after the rejoined tokens.
                                    if (userInput.TryGetValue("snoozeTime", out snoozeTime))
                                    {
                                        arguments += " \"" + EscapeQuotedArgument(snoozeTime) + "\"";
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                            
                            }

                            Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\LiveUpdate\toastEXE\BriveriaLiveUpdateToast.exe")), arguments);
                            break;
                        case "-CrmLogin":
                            Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\UserCenter\ToastClient\BriveriaCRMToastHandler.exe")), invokedArgs);
                            break;

                    }
                }
                catch (Exception ex)
                {
                    //ignored
                }
            }
            // Because this sits outside the length test, a bare -CustomizationPage opens the
            // protocol URI, which needs the shell, hence UseShellExecute.
            if (allArgs.Length >= 1 && allArgs[0] == "-CustomizationPage")
            {               
                Process.Start(new ProcessStartInfo("briveria-support://HwAdjustPage") { UseShellExecute = true });               
            }
            // Shutdown is marshalled to the application's dispatcher because this callback need
            // not run on the UI thread.
            Application.Current.Dispatcher.Invoke((Action)delegate { Application.Current.Shutdown(); });
        }

        /// <summary>
        /// This is the same lookup used at startup: it returns the running executable's folder, and
        /// the relative helper paths are joined to it.
        /// </summary>
        private string GetCurrentFolder()
        {
            string path = Process.GetCurrentProcess().MainModule.FileName;
            return path.Substring(0, path.LastIndexOf("\\"));
        }

        /// <summary>
        /// Prepares text to sit between double quotes on a Windows command line. Backslashes before
        /// a quote are doubled and the quote is escaped, so a\"b becomes a\\\"b. Trailing
        /// backslashes are doubled, so C:\dir\ becomes C:\dir\\ and cannot escape the caller's
        /// closing quote. Null or empty input is returned as is.
        /// </summary>
        private static string EscapeQuotedArgument(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }
            string escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
            return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
        }
    }    
}
