/*
 * Startup handler for a helper process launched with at least two arguments: a parent window
 * handle in hexadecimal and a dialog command name, with an optional third argument carried as
 * data. It loads the language dictionary, maps the command to a PCControl.DialogType, then opens a
 * single PCControl window owned by the native parent and shows it. An unrecognised command is
 * shown in a message box and the application is shut down.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.IO;

namespace ScreenMirroringDialog
{
    public partial class App : Application
    {
        void Application_Startup(object sender, StartupEventArgs e)
        {
            // With fewer than two arguments the handler returns before loading a language or
            // creating any window.
            if (e.Args.Length < 2)
            {
                return;
            }

            InitLanguage();

            // The handle is parsed in base 16 as a 64-bit value, e.g. "1A2B" becomes 0x1A2B.
            IntPtr HandleParent = new IntPtr(Convert.ToInt64(e.Args[0], 16));
            // Only ShowSetupBtConnectionFail and HIDNotice copy a third argument into data; every
            // other command passes an empty string.
            string data = string.Empty;
            PCControl.DialogType Type = PCControl.DialogType.None;
            if (e.Args[1] == "ShowAndriodPCControlDialog")
            {
                Type = PCControl.DialogType.PCControl_Android;
            }
            else if (e.Args[1] == "ShowiOSPCControlDialog")
            {
                Type = PCControl.DialogType.PCControl_iOS;
            }
            else if (e.Args[1] == "ShowBTConnectSuccess")
            {
                Type = PCControl.DialogType.BT_Connect_Success;
            }
            else if (e.Args[1] == "ShowBTConnectFail")
            {
                Type = PCControl.DialogType.BT_Connect_Fail;
            }
            else if (e.Args[1] == "ShowSetupBtConnectionFail")
            {
                Type = PCControl.DialogType.BTSetupConnectionFail;
                if (e.Args.Length > 2)
                {
                    data = e.Args[2];
                }
                
            }
            else if (e.Args[1] == "ShowSetupBtConnectionSuccess")
            {
                Type = PCControl.DialogType.BTSetupConnectionSuccess;
            }
            else if (e.Args[1] == "ShowBTRaioOff")
            {
                Type = PCControl.DialogType.BTRadioOff;
            }
            else if (e.Args[1] == "HIDNotice")
            {
                Type = PCControl.DialogType.HIDNotice;
                if (e.Args.Length > 2)
                {
                    data = e.Args[2];
                }
            }
            else if (e.Args[1] == "AndroidPermission")
            {
                Type = PCControl.DialogType.AndroidPermissionNotice;
            }
            else
            {
                MessageBox.Show(e.Args[1]);
                Application.Current.Shutdown();
            }

            // After an unknown command Type is still None, so no window is built.
            if (Type != PCControl.DialogType.None)
            {
                PCControl dialog = new PCControl(Type, data, HandleParent);

                // Setting Owner through WindowInteropHelper links this WPF window to a native
                // handle, so Windows keeps it above that parent and hides it when the parent is
                // minimized.
                WindowInteropHelper windowInteropHelper = new WindowInteropHelper(dialog);
                windowInteropHelper.Owner = HandleParent;
                dialog.Show();
            }
        }

        private void InitLanguage()
        {
            //Check Local Langauge File            
            string languageCode = "";

            // A missing key falls back to "en-US,en-US"; any exception, such as a stored value
            // that is not a string failing the cast, gets the same fallback.
            try
            {
                var _localValue = 
                    global::Windows.Storage.ApplicationData.Current.LocalSettings.Values["TaldeNoLanguageCode"];
                if (_localValue != null)
                {
                    languageCode = (string)_localValue;
                }
                else
                {
                    languageCode = "en-US,en-US";
                }
            }
            catch(Exception ex)
            {
                languageCode = "en-US,en-US";
            }            

            LanguageManager.SetLanguageDictionary(languageCode, Application.Current);
        }
    }
}
