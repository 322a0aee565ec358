/*
 * Hosts a page of app tiles: it picks the visible tiles, language direction, theme and layout, and
 * opens each app or its store page on click. The constructor runs the setup steps in order.
 * ReceiveSetPluginData removes tiles for the device mode. ReceiveLanguageChangeCallback sets flow
 * direction and the language dictionary, then CheckCountryRegion adds or removes the IME tile.
 * AdvancedExperienceMain_ThemeChange swaps the theme dictionary and re-themes every tile. Usage
 * events go out through SendBI as JSON to the plugin singleton. A system locale change re-runs the
 * region check.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Newtonsoft.Json.Linq;
using Windows.System;

namespace AdvancedExperience
{
    /// <summary>
    /// Process-wide settings read by this control: region gates the IME tile in CheckCountryRegion,
    /// and language is appended to the launch URI in ScreenXpertBtn_Clicked.
    /// </summary>
    public static class Global
    {
        public static string region = "WW";
        public static string language = "en-us";
    }
    public partial class AdvancedExperienceMain : UserControl
    {
        /// <summary>
        /// Last applied theme name ("Light" or "Dark"), kept so a launch URI can carry it.
        /// </summary>
        private string themeString = "Light";
        /// <summary>
        /// Package family names passed to Launcher.QueryUriSupportAsync; each must match the
        /// package in the matching shell:appsFolder URI.
        /// </summary>
        private const string packageName_SX = "B9ECED6F.ScreenPadMaster_qmba6cd70vzyy";
        private const string packageName_Glidex = "B9ECED6F.Glidex_qmba6cd70vzyy";
        private const string packageName_IME = "B9ECED6F.BRIVERIAInputMethodEditors_qmba6cd70vzyy";

        public AdvancedExperienceMain(string deviceMode, string language, int themeMode)
        {
            InitializeComponent();
            LogManager.CleanupLogFilesWithTask();
            // SystemEvents is static, so this subscription keeps the control reachable from the
            // event until it is removed.
            Microsoft.Win32.SystemEvents.UserPreferenceChanged += new Microsoft.Win32.UserPreferenceChangedEventHandler(this.SystemEvents_UserPreferenceChanged);
            // Runs before the language callback so tiles removed for the device mode are already
            // gone when CheckCountryRegion edits the panel.
            ReceiveSetPluginData(deviceMode);
            ReceiveLanguageChangeCallback("en-us", language);
            AdvancedExperienceMain_ThemeChange(themeMode);
            LanguageManager.SetLanguageDictionary(Global.language, Application.Current);
        }

        //ThemeChange:0:light,1:dark
        public void AdvancedExperienceMain_ThemeChange(int theme)
        {
            // Any value other than 0 or 1 falls back to light; for example theme 2 gives
            // SetTheme(0) and themeString "Light".
            switch (theme)
            {
                case 0:
                    SetTheme(0);//light
                    themeString = "Light";
                    break;
                case 1:
                    SetTheme(1);//Dark
                    themeString = "Dark";
                    break;
                default:
                    SetTheme(0);
                    themeString = "Light";
                    break;
            }
        }

        /// <summary>
        /// Replaces the source of the first merged dictionary whose path contains
        /// "Resources/Theme/", then forwards themeType to the four tile controls. The tiles are
        /// themed even if ReceiveSetPluginData took them out of the panel.
        /// </summary>
        private void SetTheme(int themeType)
        {
            try
            {
                var dictionays = this.Resources.MergedDictionaries;
                // If themeType is neither 0 nor 1 this stays empty, and Contains("") is true for
                // any path, so the loop stops without changing anything.
                string baseUri = "";

                if (null != dictionays)
                {
                    //get base theme dictionary uri path
                    switch (themeType)
                    {
                        case 0:
                            baseUri = "Resources/Theme/Light.xaml";
                            break;
                        case 1:
                            baseUri = "Resources/Theme/Dark.xaml";
                            break;
                    }

                    for (int i = 0; i < dictionays.Count; i++)
                    {
                        if (dictionays[i].Source.OriginalString.Contains("Resources/Theme/"))
                        {
                            // Only the first theme dictionary is checked: if it already points at
                            // the target it is left alone, to avoid a needless reload.
                            if (dictionays[i].Source.OriginalString.Contains(baseUri)) break;
                            else
                            {
                                // The closure reads i, which is safe only because Invoke runs
                                // synchronously and the loop breaks right after.
                                this.Dispatcher.Invoke(() =>
                                {
                                    dictionays[i].Source = new Uri(baseUri, UriKind.Relative);
                                });
                                break;
                            }
                        }
                    }
                }
                LinkApp.SetTheme(themeType);
                SXApp.SetTheme(themeType);
                GlideXApp.SetTheme(themeType);
                IMEApp.SetTheme(themeType);
            }
            catch (System.Exception ex)
            {
               LogManager.Log("SetTheme has exception:" + ex.Message, LogManager.LogLevel.Exception);
            }
        }

        private void RemoveLocalResourceDictionary(List<string> styleNameList)
        {
            LogManager.Log("Remove Resource Dictionary", LogManager.LogLevel.Critical);

            foreach (String styleName in styleNameList)
            {
                // Matches case-insensitively anywhere in the source path and removes only the
                // first hit per name, so duplicates need the name listed again.
                var resourceDictionary = this.Resources.MergedDictionaries.Where(dictionary => dictionary.Source.ToString().IndexOf(styleName, StringComparison.OrdinalIgnoreCase) >= 0).FirstOrDefault();
                if (resourceDictionary != null)
                {
                    this.Resources.MergedDictionaries.Remove(resourceDictionary);
                }
            }
        }

        private void LinkToTaldeNoBtn_Clicked(object sender, RoutedEventArgs e)
        {
            SendBI(118, "TALDENO_ADVANCE_LinkToTaldeNo", 1900, 3, 1);
            string uri = "briveria-support://BriveriaSync";
            LogManager.Log("Link to LinkToTaldeNo.", LogManager.LogLevel.Critical);
            // UseShellExecute is required for the shell to resolve a custom protocol URI instead
            // of treating it as an executable path.
            System.Diagnostics.Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }

        private async void ScreenXpertBtn_Clicked(object sender, RoutedEventArgs e)
        {
            SendBI(118, "TALDENO_ADVANCE_ScreenXpert", 1900, 3, 1);

            string uri = "shell:appsFolder\\B9ECED6F.ScreenPadMaster_qmba6cd70vzyy!App";
            Task<bool> isExistTask = CheckAppExists(uri, packageName_SX);
            // Result is read only after the await, so it returns the finished value without
            // blocking the UI thread.
            await isExistTask;

            if (!isExistTask.Result)
            {
                // The app is not installed, so the click opens its store product page instead.
                uri = "ms-windows-store://pdp/?productid=9N5RFFGFHHP6";
                LogManager.Log("ScreenXpert is not exist. Link to store page.", LogManager.LogLevel.Critical);
            }
            else
            {
                // The launch URI includes the current theme and language, for example
                // "Featured_Dark_en-us" after a dark theme with the default language.
                uri = "briveria-screenxpert://Featured_" + themeString + "_" + Global.language;
                LogManager.Log("Execute ScreenXpert.", LogManager.LogLevel.Critical);
            }

            System.Diagnostics.Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
        }

        /// <summary>
        /// Same flow as ScreenXpertBtn_Clicked, but an installed app is opened through its
        /// shell:appsFolder URI with no extra arguments.
        /// </summary>
        private async void GlideXBtn_Clicked(object sender, RoutedEventArgs e)
        {
            SendBI(118, "TALDENO_ADVANCE_GlideX", 1900, 3, 1);
            string GlideXUri = "shell:appsFolder\\B9ECED6F.Glidex_qmba6cd70vzyy!App";
            Task<bool> isGlideXExistTask = CheckAppExists(GlideXUri, packageName_Glidex);
            await isGlideXExistTask;

            if (!isGlideXExistTask.Result)
            {
                GlideXUri = "ms-windows-store://pdp/?productid=9PLH2SV1DVK5";
                LogManager.Log("GlideX is not exist. Link to store page.", LogManager.LogLevel.Critical);
            }
            else
            {
                LogManager.Log("Execute GlideX.", LogManager.LogLevel.Critical);
            }
            System.Diagnostics.Process.Start(new ProcessStartInfo(GlideXUri) { UseShellExecute = true });
        }

        /// <summary>
        /// Same install check and store fallback as GlideXBtn_Clicked, for the input method
        /// package.
        /// </summary>
        private async void IMEBtn_Clicked(object sender, RoutedEventArgs e)
        {
            SendBI(118, "TALDENO_ADVANCE_BRIVERIASmartInput", 1900, 3, 1);
            string IMEUri = "shell:appsFolder\\B9ECED6F.BRIVERIAInputMethodEditors_qmba6cd70vzyy!App";
            Task<bool> isIMEExistTask = CheckAppExists(IMEUri, packageName_IME);
            await isIMEExistTask;

            if (!isIMEExistTask.Result)
            {
                IMEUri = "ms-windows-store://pdp/?productid=9MT4L79Z1G0N";
                LogManager.Log("BriveriaIME is not exist. Link to store page.", LogManager.LogLevel.Critical);
            }
            else
            {
                LogManager.Log("Execute BriveriaIME.", LogManager.LogLevel.Critical);
            }
            System.Diagnostics.Process.Start(new ProcessStartInfo(IMEUri) { UseShellExecute = true });
        }

        /// <summary>
        /// Check if the app is installed
        /// </summary>
        /// <param name="AppUri">App Uri</param>
        /// <param name="packageName">Package family name</param>
        /// <returns> true: Already installed / false: Not installed</returns>
        private async Task<bool> CheckAppExists(string AppUri, string packageName)
        {
            bool result = false;
            Task<LaunchQuerySupportStatus> checkSupportTask = Launcher.QueryUriSupportAsync(new Uri(AppUri), LaunchQuerySupportType.Uri, packageName).AsTask();
            await checkSupportTask;
            LaunchQuerySupportStatus status = checkSupportTask.Result;

            // NotSupported counts as installed along with Available. Any other status, such as the
            // app not being present, returns false and sends the caller to the store.
            if (status == LaunchQuerySupportStatus.Available || status == LaunchQuerySupportStatus.NotSupported)
            {
                result = true;
            }
            return result;
        }

        /// <summary>
        /// [Flip Background Image] You need to flip the background image when switching the language flow direction.
        /// Don't  use "resource Dictionary" source to switch it which will occur bug "no auto default image not displayed"
        /// </summary>
        private void FlipBackgroundImage()
        {
            // A new transform is built on every call. Left-to-right resets ScaleX to 1, so
            // switching back from a right-to-left language undoes an earlier mirror.
            ScaleTransform flipTransform = new ScaleTransform();

            if (this.FlowDirection == FlowDirection.RightToLeft)
            {
                flipTransform.ScaleX = -1;
            }
            else if (this.FlowDirection == FlowDirection.LeftToRight)
            {
                flipTransform.ScaleX = 1;
            }

            BackgroundImg.RenderTransform = flipTransform;
        }

        public void ReceiveSetPluginData(string deviceMode)
        {
            // Unmatched or unknown modes keep all tiles. "NonBRIVERIA" removes two tiles, while
            // "MB" and "NoService" remove one each.
            switch (deviceMode)
            {
                case "MB":
                    LogManager.Log("Device is MB", LogManager.LogLevel.Critical);
                    AppItemWP.Children.Remove(SXApp);
                    break;
                case "BRIVERIA1000":
                    LogManager.Log("Device is BRIVERIA1000", LogManager.LogLevel.Critical);
                    break;
                case "BRIVERIA2018":
                    LogManager.Log("Device is BRIVERIA2018", LogManager.LogLevel.Critical);
                    break;
                case "NoService":
                    LogManager.Log("Device is NoService", LogManager.LogLevel.Critical);
                    AppItemWP.Children.Remove(LinkApp);
                    break;
                case "NonBRIVERIA":
                    LogManager.Log("Device is NonBRIVERIA", LogManager.LogLevel.Critical);
                    AppItemWP.Children.Remove(LinkApp);
                    AppItemWP.Children.Remove(SXApp);
                    break;
                default:
                    LogManager.Log("Device is Unknown", LogManager.LogLevel.Critical);
                    break;
            }
        }

        public void ReceiveLanguageChangeCallback(string defaultLang, string languageCode)
        {
            // Arabic variants all map to the "ar-SA" dictionary, and Hebrew maps to "he-IL", both
            // right-to-left. Any other code is used unchanged and is left-to-right. For example,
            // "ar-AE" loads "ar-SA" and flips the background with ScaleX -1.
            switch (languageCode)
            {
                case "ar-EG":
                case "ar-AE":
                case "ar-SA":
                    defaultLang = "ar-SA";
                    this.FlowDirection = FlowDirection.RightToLeft;
                    break;
                case "he-IL":
                    defaultLang = "he-IL";
                    this.FlowDirection = FlowDirection.RightToLeft;
                    break;
                default:
                    defaultLang = languageCode;
                    this.FlowDirection = FlowDirection.LeftToRight;
                    break;
            }

            // Must come after FlowDirection is set, since the flip reads it.
            FlipBackgroundImage();
            LanguageManager.SetLanguageDictionary(defaultLang, Application.Current);
            // Re-checks the region so the IME tile matches the system settings each time the
            // language changes.
            CheckCountryRegion();
        }
        private void MainGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Three layout breakpoints on the grid width: below 960 the background is hidden and
            // tiles are 464 wide. From 960 up to but not including 1280 tiles are 284 wide. At
            // 1280 and above they are 438 wide. For example, a width of 1000 uses the middle
            // branch.
            if (e.NewSize.Width < 960)
            {
                BackgroundImg.Visibility = Visibility.Hidden;
                MainGrid.Margin = new Thickness(0, 37, 0, 39);
                PageDescripGrid.Margin = new Thickness(24, 23, 24, 0);
                PageDescripGrid.VerticalAlignment = VerticalAlignment.Top;
                AppItemWP.ItemWidth = 464;
                AppItemWP.Margin = new Thickness(24, 0, 24, 0);
            }
            else if (e.NewSize.Width >= 960 && e.NewSize.Width < 1280)
            {
                BackgroundImg.Visibility = Visibility.Visible;
                MainGrid.Margin = new Thickness(0, 92, 0, 39);
                PageDescripGrid.Margin = new Thickness(48, 0, 537, 40);
                PageDescripGrid.VerticalAlignment = VerticalAlignment.Bottom;
                AppItemWP.ItemWidth = 284;
                AppItemWP.Margin = new Thickness(48, 0, 48, 0);

            }
            else if (e.NewSize.Width >= 1280)
            {
                BackgroundImg.Visibility = Visibility.Visible;
                MainGrid.Margin = new Thickness(0, 92, 0, 39);
                PageDescripGrid.Margin = new Thickness(48, 0, 537, 40);
                PageDescripGrid.VerticalAlignment = VerticalAlignment.Bottom;
                AppItemWP.ItemWidth = 438;
                AppItemWP.Margin = new Thickness(48, 0, 48, 0);
            }

        }

        /// <summary>
        /// async void, so callers fire and forget. The JSON is built on the thread pool as
        /// {Command, Version, Parameters:[{Subject, Category, Page, Action, Count}]} and handed to
        /// the plugin singleton.
        /// </summary>
        public async void SendBI(int subject, string category, int page, int action, uint count)
        {
            try
            {
                //create a task for sendBI
                await Task.Run(() =>
                {
                    JObject finalBISendObject = new JObject()
                    {
                            { "Command","SendBIEvent"},
                            { "Version","1.0.0.0"},
                            { "Parameters",new JArray()}
                    };
                    JObject temp = new JObject()
                        {    { "Subject",subject },
                             { "Category",category },
                             { "Page",page },
                             { "Action",action },
                             { "Count",count}
                        };
                    ((JArray)finalBISendObject["Parameters"]).Add(temp);
                    AdvancedExperiencePlugin.Instance().TriigerSendBI(finalBISendObject);
                });
            }
            catch (Exception ex)
            {
                LogManager.Log("SendBI exception, msg = " + ex.Message + ";Source=" + ex.Source, LogManager.LogLevel.Exception);
                // Logs the same error code twice, once plain and once as hexadecimal.
                LogManager.Log(string.Format("[{0}][0x{1:x}]", ErrorCode.AdvancedExperience_SendBI_00, ErrorCode.AdvancedExperience_SendBI_00), LogManager.LogLevel.ErrorCode);
            }
        }

        private void AdvancedExperienceMain_Loaded(object sender, RoutedEventArgs e)
        {
            //[Command] AdvancedExperience is opened by the user
            SendBI(118, "TALDENO_ADVANCE", 1900, 15, 1);
        }

        private void SystemEvents_UserPreferenceChanged(object sender, Microsoft.Win32.UserPreferenceChangedEventArgs e)
        {
            // Only locale changes matter here, because the region check depends on the user's
            // geographic location setting.
            if (e.Category == Microsoft.Win32.UserPreferenceCategory.Locale)
            {
                LogManager.Log("Registy table has changed", LogManager.LogLevel.Critical);
                CheckCountryRegion();
            }
        }

        private void CheckCountryRegion()
        {
            // Reads the user's location ID as a string from HKCU\Control Panel\International\Geo,
            // value "Nation".
            var regionResult = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo").GetValue("Nation");
            string currentGeoID = (string)regionResult;

            LogManager.Log("The current geoID is " + currentGeoID, LogManager.LogLevel.Critical);

            // The IME tile is shown only when both the location ID and Global.region match; any
            // other combination removes it.
            if (currentGeoID == "237" && Global.region == "WW")
            {
                // The Contains checks keep repeated calls idempotent, because an element cannot be
                // added to the same panel twice. A tile that is added again goes to the end of the
                // panel.
                if (!AppItemWP.Children.Contains(IMEApp))
                {
                    AppItemWP.Children.Add(IMEApp);
                }
                LogManager.Log("IMEApp Visible", LogManager.LogLevel.Critical);
            }
            else
            {
                if (AppItemWP.Children.Contains(IMEApp))
                {
                    AppItemWP.Children.Remove(IMEApp);
                }
                LogManager.Log("IMEApp Remove", LogManager.LogLevel.Critical);
            }
        }
    }
}
