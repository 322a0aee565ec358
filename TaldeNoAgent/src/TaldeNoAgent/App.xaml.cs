/*
 * Startup logic of a short-lived launcher. It registers the notification activator under a fixed
 * app identity. It then either waits for a notification activation or starts one helper
 * executable, chosen by a switch in the first argument, passing on the remaining arguments. Every
 * path except the activation one ends in shutdown, so the process lives only long enough to start
 * one child.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Toolkit.Uwp.Notifications;
using System.Windows;
using System.Windows.Threading;

namespace TaldeNoAgent
{
    /// <summary>
    /// App.xaml 的互動邏輯
    /// </summary>
    public partial class App : Application
    {
        private static readonly string APP_ID = "B9ECED6F.ASUSPCAssistant_qmba6cd70vzyy!App";

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // Both registrations run before the arguments are read, so they are in place on the
            // activation path as well as on the command paths.
            DesktopNotificationManagerCompat.RegisterAumidAndComServer<NotificationActivatorManager>(APP_ID);
            DesktopNotificationManagerCompat.RegisterActivator<NotificationActivatorManager>();

            // Launched by the platform for a notification click; the work happens in the
            // activator's OnActivated callback, which shuts the app down when it is done.
            if (e.Args.Contains("-ToastActivated"))
            {
                // The window is created but not shown, and the early return skips the shutdown
                // below.
                new MainWindow();
                return;
            }
            else
            {
                try
                {
                    // A switch with nothing after it launches nothing and falls through to
                    // shutdown, as does an unknown switch.
                    if (e.Args.Length >= 2)
                    {
                        // Default forwarding joins the remaining arguments with single spaces and
                        // drops their quoting, e.g. {"-LiveUpdate", "a b", "c"} gives a b c.
                        string arguments = string.Join(" ", e.Args, 1, e.Args.Length - 1);
                        switch (e.Args[0])
                        {
                            case "-ToastClient":
                                Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\ToastClient\ToastClient.exe")), arguments);
                                break;
                            case "-HWSettings":
                                string exePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\HwAdjustPage\ATK Package\BriveriaKeyboardHost.exe"));
                                arguments = string.Empty;
                                // This switch re-quotes each argument with a trailing space, e.g.
                                // {"-HWSettings", "a b", "c"} gives "a b" "c" , so the child still
                                // sees two arguments.
                                for (int i = 1; i < e.Args.Length; i++)
                                {
                                    arguments = arguments + "\"" + e.Args[i] + "\" ";
                                }
                                Process.Start(exePath, arguments);
                                break;
                            case "-Link":
                                arguments = String.Empty;
                                for (int i = 1; i < e.Args.Length; i++)
                                {
                                    arguments = arguments + "\"" + e.Args[i] + "\" ";
                                }
                                Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\LinktoTaldeNo\Near\BriveriaSync\Module\BriveriaLinkToastNotifier.exe")), arguments);
                                break;

                            case "-LiveUpdate":
                                Process.Start(System.IO.Path.GetFullPath(System.IO.Path.Combine(GetCurrentFolder(), @"..\ModuleDll\LiveUpdate\toastEXE\BriveriaLiveUpdateToast.exe")), arguments);
                                break;

                        }
                    }
                }
                catch (Exception ex)
                {
                    // ignored
                }
            }
            // Runs on every command path, including a failed start, so the helper never stays
            // resident.
            Application.Current.Shutdown();
        }

        private string GetCurrentFolder()
        {
            // Cuts the executable path at its last backslash, e.g. C:\App\Agent\agent.exe gives
            // C:\App\Agent; callers join ..\ModuleDll\... to it and GetFullPath collapses this to
            // C:\App\ModuleDll\....
            string path = Process.GetCurrentProcess().MainModule.FileName;
            return path.Substring(0, path.LastIndexOf("\\"));
        }
    }
}
