/*
 * Shows a window that, once the user ticks an agreement box, downloads a package, checks its
 * signature, unpacks it and runs the installer inside; the other buttons only record the user's
 * choice in the registry through Core.Instance. The constructor runs before the window appears and
 * may end the process: a named mutex allows one copy per working directory, and some stored
 * registry states exit at once. Window_Loaded picks a UI culture, loads strings from per-culture
 * resource sets through GetResource into notifying properties, and binds controls to them. Each of
 * the three buttons hides the window, writes a registry value, sends a BI event through
 * Core.Instance.SendBIAsync, and closes the window in a finally block. The install path waits for
 * a registry watcher, whose handler signals a shared ManualResetEvent, or for the installer to
 * exit, whichever comes first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Reflection;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Resources;
using System.Windows.Navigation;
using System.Globalization;

using Newtonsoft.Json;

namespace CalbeRen
{
    // Implement INotifyPropertyChanged interface.
    public partial class MainWindow : Window, INotifyPropertyChanged
    {
        // Field
        private static readonly string classname = "MainWindow";
        /// <summary>
        /// Static, so the owned mutex stays referenced and held for the whole process rather than
        /// only for the constructor call.
        /// </summary>
        private static Mutex instanceMutex;

        // Public data
        public string LangData
        {
            get
            {
                return _lang_data;
            }
            set
            {
                // Only assignments through the property raise PropertyChanged;
                // TryToChangeLanguage's first probe writes the backing field directly, so the
                // bound text changes only when LangData is set later in that method.
                _lang_data = value;
                NotifyPropertyChanged("LangData"); // Fire the PropertyChanged event for update UI.
            }
        }

        public string MainDescription
        {
            get
            {
                return _main_description;
            }
            set
            {
                _main_description = value;
                NotifyPropertyChanged("MainDescription"); // Fire the PropertyChanged event for update UI.
            }
        }

        public string CheckboxDescription
        {
            get
            {
                return _checkbox_description;
            }
            set
            {
                _checkbox_description = value;
                NotifyPropertyChanged("CheckboxDescription"); // Fire the PropertyChanged event for update UI.
            }
        }

        public string YesButtonDescription
        {
            get
            {
                return _yes_button_description;
            }
            set
            {
                _yes_button_description = value;
                NotifyPropertyChanged("YesButtonDescription"); // Fire the PropertyChanged event for update UI.
            }
        }

        public string UrlDescription
        {
            get
            {
                return _url_description;
            }
            set
            {
                _url_description = value;
                NotifyPropertyChanged("UrlDescription"); // Fire the PropertyChanged event for update UI.
            }
        }

        public string NeverShowAgainButtonDescription
        {
            get
            {
                return _nevershowagain_button_description;
            }
            set
            {
                _nevershowagain_button_description = value;
                NotifyPropertyChanged("NeverShowAgainButtonDescription"); // Fire the PropertyChanged event for update UI.
            }
        }

        // Private data
        private string _lang_data = "_lang_data";
        /// <summary>
        /// These starting strings are replaced in TryToChangeLanguage before Window_Loaded creates
        /// the bindings, so a bound control shows one only if that method throws before its
        /// assignments run.
        /// </summary>
        private string _main_description = "_main_description";
        private string _checkbox_description = "_checkbox_description";
        private string _yes_button_description = "_yes_button_description";
        private string _later_button_description = "_later_button_description";
        private string _url_description = "_url_description";
        private string _nevershowagain_button_description = "_nevershowagain_button_description";
        /// <summary>
        /// Starts false, and the getter copies it into YesButton.IsEnabled, so the button is
        /// disabled once the binding first reads the value and stays so until the box is ticked.
        /// </summary>
        private bool _agreementChecked;
        /// <summary>
        /// Guards _agreementChecked and the YesButton.IsEnabled update made with it, so a read and
        /// a write cannot interleave.
        /// </summary>
        private object _agreementCheckedLock = new object();
        /// <summary>
        /// Shared between RegistryChangeEventHandler, which sets it from the WMI event thread, and
        /// DownloadAndInstallAsync, which waits on it; nothing in this class resets it, so once set
        /// any later wait returns at once.
        /// </summary>
        private ManualResetEvent InstallStatusChangeEvent = new ManualResetEvent(false);

        public bool AgreementChecked
        {
            get
            {
                // Reading the value also pushes it into YesButton.IsEnabled, so the button state
                // follows the checkbox even when the binding only reads.
                lock (_agreementCheckedLock)
                {
                    YesButton.IsEnabled = _agreementChecked;
                    return _agreementChecked;
                }
            }
            set
            {
                lock (_agreementCheckedLock)
                {
                    // Storing and notifying only on a real change stops the two-way checkbox
                    // binding from echoing the same value back and forth.
                    if (value != _agreementChecked)
                    {
                        _agreementChecked = value;

                        YesButton.IsEnabled = value;

                        NotifyPropertyChanged("AgreementChecked");
                    }
                }
            }
        }

        // Implement INotifyPropertyChanged interface.
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every caller passes the property name explicitly, so the CallerMemberName default is not
        /// relied on.
        /// </summary>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs before the window is shown and can end the process by calling Environment.Exit, so
        /// the checks here decide whether any UI appears at all.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();

            try
            {
                bool createdNew;

                string ToolDir = Directory.GetCurrentDirectory();
                ToolDir = ToolDir.Replace('\\', '_');
                ToolDir = ToolDir + "_" + "CalbeRen";
                // The mutex name is built from the working directory with backslashes swapped for
                // underscores, because a backslash in a mutex name is read as a namespace
                // separator. For example, C:\Tools becomes "C:_Tools_CalbeRen". So one copy may run
                // per directory, and copies started from different directories do not block each
                // other. The mutex is created already owned and is kept in a static field so it
                // stays held for the life of the process.
                instanceMutex = new Mutex(true, ToolDir, out createdNew);

                // createdNew is false when another process started from the same directory already
                // holds the mutex; this copy then exits with code 0x1001 without showing a window.
                if (!createdNew)
                {
                    // There is another instance that is running.
                    BRIVERIA.Tool.Log.Write(classname, "There is another ZenleRen Tool instance that is running!", 114);
                    Environment.Exit(0x1001); // Process Exit Code: 1001
                }
            }
            catch (Exception ex)
            {
                // If creating the mutex throws, the error is only logged and startup goes on, so
                // in that case no single-instance check takes place.
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 120);
            }

            // Count ZenleRen registry key open times.
            Core.Instance.CountZenleRenRegistryOpenTimes();

            // Check ZenleRen registry value.
            ZenleRenRegistryValue registryValue = ZenleRenRegistryValue.Default;
            // registryValue starts as Default, so a failed read is logged and the window still
            // opens instead of exiting.
            try
            {
                registryValue = (ZenleRenRegistryValue)Core.Instance.GetZenleRenRegistryValue();
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 133);
            }
            // Any one of these four stored states ends the process with exit code 0x1000; every
            // other value, including Default after a failed read, lets startup continue.
            if ((registryValue == ZenleRenRegistryValue.Disable) || (registryValue == ZenleRenRegistryValue.AntimaliwareExist) || (registryValue == ZenleRenRegistryValue.ProductLineNotNB) || (registryValue == ZenleRenRegistryValue.NeverShowAgain))
            {
                BRIVERIA.Tool.Log.Write(classname, "ZenleRen registry value=" + registryValue.ToString() + "! Exit Tool!", 141);
                Environment.Exit(0x1000); // Process Exit Code: 1000
            }

            // Check MB product.
            Core.Instance.CheckMBProduct();

        }

        // For window initial data.
        private void TryToChangeLanguage(string lang_code)
        {
            // null, empty, "debug" and "test" leave the current UI culture as it is. Any other
            // code is tried, and a name that GetCultureInfo does not know throws, which falls back
            // to en-US.
            if (!string.IsNullOrEmpty(lang_code) && lang_code != "debug" && lang_code != "test")
            {
                // lang_code is correct.
                // Assignment CurrentUICulture by lang_code
                try
                {
                    CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo(lang_code);
                }
                catch (Exception ex)
                {
                    BRIVERIA.Tool.Log.Write(classname, ex.Message, 160);

                    // Assignment "en-US" to CurrentUICulture
                    CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                }
            }

            try
            {
                BRIVERIA.Tool.Log.Write(classname, "Current Culture=" + CultureInfo.CurrentUICulture.Name, 167);


                // Probes the resource set of the chosen culture with the "Test" key. An empty
                // result means either no resource set or no key, and the culture is switched to
                // en-US before the real strings are read.
                _lang_data = GetResource("Test");
                if (string.IsNullOrEmpty(_lang_data))
                {
                    CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
                }

                string lang_string = CultureInfo.CurrentUICulture.ToString();
                // Only names that start with ar-SA or he-IL turn the layout right-to-left; for
                // example ar-SA gives RightToLeft, while ar-EG stays LeftToRight.
                if (lang_string.ToLower().StartsWith("ar-sa") || lang_string.ToLower().StartsWith("he-il"))
                {
                    LayoutGrid.FlowDirection = FlowDirection.RightToLeft;
                }
                else
                {
                    LayoutGrid.FlowDirection = FlowDirection.LeftToRight;
                }

                // Japanese cultures get their own font and a 2-unit top margin on the checkbox
                // text. All other cultures use the other font with a zero top margin, and both
                // keep the same left margin.
                if (lang_string.ToLower().StartsWith("ja-jp"))
                {
                    var myFont = new FontFamily("MS UI Gothic");

                    TextBlockLangTest.FontFamily = myFont;
                    TextBlockDescription.FontFamily = myFont;
                    TextBlockCheckBox.FontFamily = myFont;
                    YesButton.FontFamily = myFont;
                    LaterTextBlock.FontFamily = myFont ;

                    TextBlockCheckBox.Margin = new Thickness(88.44, 2.0, 0, 0);
                }
                else
                {
                    var myFont = new FontFamily("Segoe UI");

                    TextBlockLangTest.FontFamily = myFont;
                    TextBlockDescription.FontFamily = myFont;
                    TextBlockCheckBox.FontFamily = myFont;
                    YesButton.FontFamily = myFont;
                    LaterTextBlock.FontFamily = myFont;

                    TextBlockCheckBox.Margin = new Thickness(88.44, 0.0, 0, 0);
                }

                // These assignments go through the properties, so when a later combo box selection
                // calls this method again, every bound control refreshes.
                LangData = GetResource("Test");
                MainDescription = GetResource("MainDescription");
                CheckboxDescription = GetResource("CheckboxDescription");
                YesButtonDescription = GetResource("YesButton");
                NeverShowAgainButtonDescription = GetResource("NeverShowAgainButton");

                // The link text is not bound. It is written as an inline of the hyperlink element,
                // and the inlines are cleared first so repeated calls replace the text rather than
                // append to it.
                UrlDescription = GetResource("UrlDescription");
                TextBlockCheckBox_Part2.Inlines.Clear();
                TextBlockCheckBox_Part2.Inlines.Add(UrlDescription);

                // Same clear-then-add step for the second link, so switching languages leaves only
                // one copy of its text.
                LaterHyperLink.Inlines.Clear();
                LaterHyperLink.Inlines.Add(NeverShowAgainButtonDescription);

                // The link text is the address itself, so it is also where the link leads.
                Uri url;
                // A value that does not parse as an absolute URI leaves NavigateUri null.
                TextBlockCheckBox_Part2.NavigateUri = Uri.TryCreate(UrlDescription, UriKind.Absolute, out url) ? url : null;
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message, 222);
            }
        }

        /// <summary>
        /// The language must be set before the bindings below are created, so that the bindings
        /// read the already loaded strings on their first pass.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Windows_Loaded", 228);

            // Change Language
            try
            {
                // "default", "debug" and "test" keep the OS culture, and all comparisons use lower
                // case. If language_code_arg is null, ToLower throws, the catch logs it, and none
                // of the bindings below are made.
                if ((Core.Instance.language_code_arg.ToLower() == "default") || (Core.Instance.language_code_arg.ToLower() == "debug") || (Core.Instance.language_code_arg.ToLower() == "test"))
                {
                    // CurrentCulture and CurrentUICulture are the same as the language in the OS Region.
                    // So, we don't need to change language.

                    // Initial variable data language with CurrentUICulture
                    TryToChangeLanguage(null);
                }
                else
                {
                    TryToChangeLanguage(Core.Instance.language_code_arg.ToLower());
                }

                // Each binding below names this window as its Source explicitly, so the bindings
                // do not rely on this DataContext.
                TextBlockLangTest.DataContext = this;
                // TwoWay is allowed because every source property has a public setter; for the
                // text blocks, only the source-to-target direction carries changes in practice.
                Binding noBindingHeight = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("LangData"),
                    Mode = BindingMode.TwoWay,
                };
                TextBlockLangTest.SetBinding(TextBlock.TextProperty, noBindingHeight);

                Binding noBindingHeight2 = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("MainDescription"),
                    Mode = BindingMode.TwoWay,
                };
                TextBlockDescription.SetBinding(TextBlock.TextProperty, noBindingHeight2);

                Binding noBindingHeight3 = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("CheckboxDescription"),
                    Mode = BindingMode.TwoWay,
                };
                TextBlockCheckBox_Part1.SetBinding(Run.TextProperty, noBindingHeight3);

                Binding noBindingHeight4 = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("YesButtonDescription"),
                    Mode = BindingMode.TwoWay,
                };
                YesButton.SetBinding(Button.ContentProperty, noBindingHeight4);

                // Ticking the checkbox runs the AgreementChecked setter, which enables YesButton;
                // unticking disables it again.
                Binding noBindingHeight5 = new Binding
                {
                    Source = this,
                    Path = new PropertyPath("AgreementChecked"),
                    Mode = BindingMode.TwoWay,
                };
                AgreementCheckBox.SetBinding(CheckBox.IsCheckedProperty, noBindingHeight5);

                // Test mode offers every language in the selector, while the other modes offer
                // only the table of supported ones.
                if (Core.Instance.language_code_arg.ToLower() == "test")
                {
                    ComboBoxLangTest.ItemsSource = MultiLanguageTable.AllLanguageList;
                }
                else
                {
                    ComboBoxLangTest.ItemsSource = MultiLanguageTable.LanguageTable;
                }

                // The language selector and the probe text stay visible only in debug and test
                // modes; in every other mode they are collapsed.
                if ((Core.Instance.language_code_arg.ToLower() != "debug") && (Core.Instance.language_code_arg.ToLower() != "test"))
                {
                    TextBlockLangSelect.Visibility = Visibility.Collapsed;
                    ComboBoxLangTest.Visibility = Visibility.Collapsed;
                    TextBlockLangTest.Visibility = Visibility.Collapsed;
                }

            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message, 272);
            }
        }

        // Dynamically retrieve resources using the ResourceManager class.
        private string GetResource(string name)
        {
            // Starting from "" means any exception below returns an empty string rather than null.
            string str = "";
            try
            {
                // Binding language
                string currentCultrue = CultureInfo.CurrentUICulture.ToString();

                // langauge format
                if (currentCultrue != "zh-TW" && currentCultrue != "zh-CN" && currentCultrue != "pt-BR" && currentCultrue != "es-MX")
                {
                    if (currentCultrue == "zh-HK" || currentCultrue == "zh-MO" || currentCultrue == "zh-Hant" || currentCultrue == "zh-CHT")
                    {
                        currentCultrue = "zh-TW";
                    }
                    else if (currentCultrue == "zh-SG" || currentCultrue == "zh-Hans-HK" || currentCultrue == "zh-Hans-MO" || currentCultrue == "zh-Hans" || currentCultrue == "zh-CHS" || currentCultrue == "zh")
                    {
                        currentCultrue = "zh-CN";
                    }
                }

                // Dashes become underscores across the whole base name. For example, zh-TW looks
                // up "CalbeRen.Lang.zh_TW.Strings". If the resource set is missing, an exception is
                // logged here and "" is returned. A missing key returns null, which callers treat
                // as empty.
                str = new System.Resources.ResourceManager(("CalbeRen.Lang." + currentCultrue + ".Strings").Replace('-', '_'), Assembly.GetExecutingAssembly()).GetString(name);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 322);
            }
            return str;
        }

        /// <summary>
        /// Hides the window at once, records the close in the registry, sends a BI event, and
        /// closes the window whatever happens in between.
        /// </summary>
        private async void ButtonClose_ClickAsync(object sender, RoutedEventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Click Close", 329);

            try
            {
                // Hiding first means the window disappears while the awaited BI send is still
                // running.
                this.Visibility = Visibility.Hidden;

                bool result = false;

                // Set ZenleRen registry value
                uint value;
                uint count = Core.Instance.GetZenleRenRegistryOpenTimes();
                // The value written depends on how many times the window has been opened. For
                // example, a count of 3 writes 1 and a count of 2 writes 3; the BI key for a count
                // of 2 is "Select_X2".
                if (count >= 3)
                {
                    value = 1;
                    Core.Instance.SetZenleRenRegistryValue(value);
                }
                else
                {
                    value = 3;
                    Core.Instance.SetZenleRenRegistryValue(value);
                }

                // Send BI
                string keyName = "X" + count.ToString();
                string message = keyName;
                result = await Core.Instance.SendBIAsync("Select_" + keyName, BusinessIntelligence.Collection.BI_BEHAVIOR.CLICK, BusinessIntelligence.Collection.BI_PAGES.BRIVERIA_APP_OPTIMIZATION_LITE, message);
                BRIVERIA.Tool.Log.Write(classname, string.Format("SelectionItem Close(X), BI={0}", result), 351);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 359);
            }
            finally
            {
                // Close runs in finally, so the window closes even if the registry write or the BI
                // send throws.
                Close();
            }
            return;
        }

        /// <summary>
        /// Follows the same hide, write, send and close order as the close button, but always
        /// writes 7 and sends "Select_NeverShowAgain".
        /// </summary>
        private async void ButtonNeverShowAgain_ClickAsync(object sender, RoutedEventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Click Never Show Again", 369);

            try
            {
                this.Visibility = Visibility.Hidden;

                // Set ZenleRen registry value
                uint value;
                value = 7;
                Core.Instance.SetZenleRenRegistryValue(value);

                // Send BI
                string keyName = "NeverShowAgain";
                string message = keyName;
                bool result = await Core.Instance.SendBIAsync("Select_" + keyName, BusinessIntelligence.Collection.BI_BEHAVIOR.CLICK, BusinessIntelligence.Collection.BI_PAGES.BRIVERIA_APP_OPTIMIZATION_LITE, message);
                BRIVERIA.Tool.Log.Write(classname, string.Format("SelectionItem NeverShowAgain, BI={0}", result), 378);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 386);
            }
            finally
            {
                Close();
            }
            return;
        }

        /// <summary>
        /// Records the choice, sends a BI event, runs the download and install, and then reports
        /// the outcome. Only on success are the BI-sent flag and the installed state stored; after
        /// a failure the stored value stays TryItNow.
        /// </summary>
        private async void YesButton_ClickAsync(object sender, RoutedEventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Click Try It Now");

            try
            {
                this.Visibility = Visibility.Hidden;

                // Set ZenleRen registry value
                Core.Instance.SetZenleRenRegistryValue((uint)ZenleRenRegistryValue.TryItNow);

                // Send BI
                string keyName = "TryItNow";
                bool result = await Core.Instance.SendBIAsync("Select_" + keyName, BusinessIntelligence.Collection.BI_BEHAVIOR.CLICK, BusinessIntelligence.Collection.BI_PAGES.BRIVERIA_APP_OPTIMIZATION_LITE, keyName);
                BRIVERIA.Tool.Log.Write(classname, string.Format("SelectionItem TryItNow, BI={0}", result));

                InstalledFailReason reason = await DownloadAndInstallAsync();
                BRIVERIA.Tool.Log.Write(classname, "Install result=" + reason.ToString());

                // The outcome goes out as an info log on success and as an error log otherwise.
                BusinessIntelligence.Collection.BI_BEHAVIOR action = (reason == InstalledFailReason.Success) ? BusinessIntelligence.Collection.BI_BEHAVIOR.InfoLog : BusinessIntelligence.Collection.BI_BEHAVIOR.ErrorLog;
                // The Install_ event name carries the outcome name; for example a failed signature
                // check sends "Install_InvalidSignature".
                result = await Core.Instance.SendBIAsync("Install_" + reason.ToString(), action, BusinessIntelligence.Collection.BI_PAGES.BRIVERIA_APP_OPTIMIZATION_LITE, reason.ToString());
                if (reason == InstalledFailReason.Success)
                {
                    // result here is whether the Install_ BI event was sent, not the first click
                    // event, and it decides between the HasSent and HasNotSent flags.
                    Core.Instance.SetZenleRenBIRegistryValue((uint)(result ? ZenleRenBIRegistryValue.HasSent : ZenleRenBIRegistryValue.HasNotSent));
                    Core.Instance.SetZenleRenRegistryValue((uint)ZenleRenRegistryValue.InstalledAndSentBI);
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
            }
            finally
            {
                Close();
            }
        }

        // Download, signature check, extract and install; then wait until the installer reports its state.
        private async Task<InstalledFailReason> DownloadAndInstallAsync()
        {
            // The only download address the tool names is the one kept in the test download file.
            string request_url = File.Exists(Core.Instance.zenleren_test_download_path) ? File.ReadAllText(Core.Instance.zenleren_test_download_path).Trim() : string.Empty;
            // A missing file or one with only whitespace gives Unknown before any temporary folder
            // is created.
            if (string.IsNullOrEmpty(request_url))
            {
                BRIVERIA.Tool.Log.Write(classname, "No download address!");
                return InstalledFailReason.Unknown;
            }

            // A new GUID per run gives a unique folder, so leftovers from an earlier run cannot
            // collide with this one; the finally below deletes it.
            string work_path = Path.Combine(Path.GetTempPath(), "ZenleRen_" + Guid.NewGuid());
            try
            {
                Directory.CreateDirectory(work_path);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
                // This return comes before the try whose finally deletes work_path, which is
                // correct because nothing was created.
                return InstalledFailReason.CreateTempFolderFail;
            }

            try
            {
                string package_path = Path.Combine(work_path, "ZenleRen.pkg");
                // Item2 is the success flag that decides whether to go on; Item1 is only logged.
                Tuple<uint, bool> download = await Core.Instance.DownloadFile(request_url, package_path);
                BRIVERIA.Tool.Log.Write(classname, string.Format("DownloadFile status={0}, result={1}", download.Item1, download.Item2));
                if (!download.Item2)
                    return InstalledFailReason.Unknown;

                // The signature is checked before extraction, so a package that fails the check is
                // never unpacked or run.
                if (!Core.Instance.CheckPackageSignature(package_path))
                    return InstalledFailReason.InvalidSignature;

                string extract_path = Path.Combine(work_path, "Package");
                if (!Core.Instance.ExtractPackage(package_path, extract_path))
                    return InstalledFailReason.UnzipFail;

                // Only the top level of the extracted folder is searched, and the first executable
                // found is run. Directory.GetFiles does not promise any order when there are
                // several.
                string[] setup_files = Directory.GetFiles(extract_path, "*.exe");
                if (setup_files.Length == 0)
                    return InstalledFailReason.InstallFail;

                // WMI reports changes to this one registry value. The backslashes are doubled
                // because WQL string literals escape the backslash.
                using (ManagementEventWatcher watcher = new ManagementEventWatcher(new WqlEventQuery(
                    @"SELECT * FROM RegistryValueChangeEvent WHERE Hive='HKEY_LOCAL_MACHINE' AND KeyPath='SOFTWARE\\ZenleRen\\MSC\\OEM' AND ValueName='InstallStatus'")))
                {
                    // The handler is attached before Start, so no event that arrives right after
                    // starting can be missed.
                    watcher.EventArrived += RegistryChangeEventHandler;
                    try
                    {
                        // If Start fails, the install still goes ahead, and the final state read
                        // below decides the result instead of the event.
                        watcher.Start();
                    }
                    catch (Exception ex)
                    {
                        // The key may not exist before the installer runs; the state is read again at the end.
                        BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
                    }

                    // With UseShellExecute the shell launches the installer, which also lets any
                    // elevation prompt that the installer requests appear. Process.Start may
                    // return null, which is handled on the next lines.
                    Process setup = Process.Start(new ProcessStartInfo(setup_files[0]) { UseShellExecute = true });
                    // Ends when the installer reports its state, or exits, or after 10 minutes.
                    Task state_task = Task.Run(() => InstallStatusChangeEvent.WaitOne(TimeSpan.FromMinutes(10)));
                    // Whichever ends first wins: the installer reporting an installed state, the
                    // installer process exiting, or the timeout. With no process object, only the
                    // event or the timeout can end the wait.
                    await (setup != null ? Task.WhenAny(state_task, setup.WaitForExitAsync()) : state_task);
                    // The watcher is stopped before the using block disposes it, so the handler
                    // gets no further events once the wait is over.
                    watcher.Stop();
                }

                // The result comes from a fresh read of the installed state no matter which wait
                // ended, so for example a timeout with the product already installed still gives
                // Success.
                return Core.Instance.CheckZenleRenInstalledState() ? InstalledFailReason.Success : InstalledFailReason.InstallFail;
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
                return InstalledFailReason.InstallFail;
            }
            finally
            {
                try
                {
                    // Deletes the folder and everything in it. A failure is only logged and leaves
                    // the folder in the temp directory.
                    Directory.Delete(work_path, true);
                }
                catch (Exception ex)
                {
                    BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Setting Topmost to true and then back to false brings the window to the front without
        /// leaving it always on top.
        /// </summary>
        private void Window_Activated(object sender, EventArgs e)
        {
            // Force window to top.
            BRIVERIA.Tool.Log.Write(classname, "Window_Activated", 613);
            Topmost = true;
            Topmost = false;
            this.Focus();
            return;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Window_Closing", 623);
            return;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            BRIVERIA.Tool.Log.Write(classname, "Window_Closed", 628);
            return;
        }

        private void ComboBoxLangTest_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The cast expects string items in the list. With no selection this is null, which
            // keeps the current culture and reloads the texts.
            string selectedLangCode = (string)ComboBoxLangTest.SelectedItem;

            try
            {
                TryToChangeLanguage(selectedLangCode);
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, ex.Message, 640);
            }
        }

        /// <summary>
        /// Opens the link's absolute address through the shell. Setting Handled stops WPF from
        /// handling the same navigation again.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri) { UseShellExecute = true });
            e.Handled = true;
        }

        // ---- Internal Function ----
        private void RegistryChangeEventHandler(object sender, EventArrivedEventArgs e)
        {
            // Called on a WMI thread for each change of InstallStatus. The event is set only when
            // the installed state reads true, so a change to any other status keeps the install
            // path waiting.
            try
            {
                bool state = Core.Instance.CheckZenleRenInstalledState();
                BRIVERIA.Tool.Log.Write(classname, $"Received a registry change event (State={state}).", 655);

                if (state)
                {
                    InstallStatusChangeEvent.Set();
                }
            }
            catch (Exception ex)
            {
                BRIVERIA.Tool.Log.Write(classname, "Exception: " + ex.Message, 661);
            }
        }
    }


}
