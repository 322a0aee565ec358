/*
 * Hosts the child plugins of the PromotionPlugin singleton as tabs of the PluginMenu TabControl.
 * Each tab holds a Frame and is named after its plugin, so tabs and plugins are paired by name
 * throughout. Changing the current plugin, by tab selection or the SwitchMainUI command, sends the
 * outgoing plugin an unclick event and the incoming one a click event, its image and a navigation
 * reset. Child plugins call GetPluginData with JSON commands to toggle a full-page layout, show a
 * failure bar or switch tabs, and the UI work is marshalled through the Dispatcher. Widths below
 * 640 pixels get a narrow layout unless full-page mode is on, and the language and theme callbacks
 * reload texts, flow direction and the theme dictionary.
 */
using VelraLio;
using VelraLio.CustomControls.IconField;
using Promotion.Themes;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Promotion.Utils;
using System.Threading;
using Promotion.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using CydaVia;

namespace Promotion
{
    public sealed partial class PromotionMainPage : Page
    {
        /// <summary>
        /// Raised at the end of every SizeChanged handling, after the narrow or wide layout has
        /// been applied, so listeners see the final layout; it is raised in full-page mode too.
        /// </summary>
        public event EventHandler<SizeChangedEventArgs> LayoutChanged;
        /// <summary>
        /// The plugin whose tab is current; null until a selection is made. GetPluginData and
        /// SwitchMainUI read its ID to tell whether a request comes from the shown plugin.
        /// </summary>
        public IASUSPlugin SelectedChildPlugin;
        /// <summary>
        /// Set for the whole run of OnPromotionPageLoaded, so a Loaded event raised while it runs
        /// does nothing; the finally block clears it even after an error.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Backing field for Instance; the constructor sets it, so it holds the most recently
        /// constructed page unless the setter replaces it.
        /// </summary>
        private static PromotionMainPage _PromotionMainPage;
        /// <summary>
        /// True while a child plugin holds the full-page layout. Only ShowHeaderControl sets it,
        /// and while it is true the size handler leaves the header layout alone.
        /// </summary>
        private bool bFullpage = false;
        /// <summary>
        /// Keeps a reference to the last bitmap built by ShowSelectedPluginImage; each call
        /// replaces it.
        /// </summary>
        private BitmapImage imSrc;

        /// <summary>
        /// Last tab index acted on; -1 means none. PluginMenu_SelectionChanged compares against it
        /// to ignore repeated notifications for the same tab, and the arrow-key handler starts its
        /// search from it.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Captured once at construction; the other methods reach the child plugins and send menu
        /// events through this reference.
        /// </summary>
        private PromotionPlugin m_root = PromotionPlugin.Instance();

        public static PromotionMainPage Instance
        {
            get
            {
                return PromotionMainPage._PromotionMainPage;
            }
            set
            {
                PromotionMainPage._PromotionMainPage = value;
            }
        }
        /// <summary>
        /// Publishes itself as Instance before anything else. It builds the tabs only after
        /// InitializeComponent has created PluginMenu, then applies the root's current theme and
        /// language so the page starts with the host's look and texts.
        /// </summary>
        public PromotionMainPage()
        {

            PromotionMainPage._PromotionMainPage = this;

            this.InitializeComponent();

            this.Loaded += this.OnPromotionPageLoaded;
            this.Unloaded += this.OnPromotionPageUnloaded;

            this.SizeChanged += PromotionPageSizeChanged;

            this.InsertPlguinsToMenuStackPanel();

            // Theme and language are applied after the tabs exist, so the tab style resource and
            // every text resolve against the chosen dictionary and culture.
            this.UIThemeChangeCallback(m_root._Style, m_root._Theme);
            this.LanguageChangeCallback(null, m_root._LanguageCode);

        }


        /// <summary>
        /// Restores the selection when the page is shown. With no plugin chosen yet, the first
        /// visible tab is selected: SelectNextVisibleTab(-1, true) scans from tab 0 and yields -1
        /// if none is visible, which clears the selection. Otherwise the tab whose Name equals the
        /// plugin's name is selected and index follows it.
        /// </summary>
        public void OnPromotionPageLoaded(object sender, RoutedEventArgs e)
        {
            if (isLoading == false)
            {
                this.isLoading = true;

                try
                {
                    // Display names are refreshed on every load, before the selection is restored,
                    // so the headers show current text.
                    this.UpdateDisplayName();

                    if (this.SelectedChildPlugin == null)
                    {
                        this.PluginMenu.SelectedIndex = SelectNextVisibleTab(-1, true);
                        this.PluginMenu.UpdateLayout();
                    }
                    else
                    {
                        string target = this.SelectedChildPlugin.GetPluginName();

                        foreach (var item in this.PluginMenu.Items)
                        {
                            if ((item as TabItem).Name == target)
                            {
                                this.PluginMenu.SelectedItem = item;
                                // index follows the restored tab, so arrow keys move on from here.
                                index = this.PluginMenu.SelectedIndex;
                                this.PluginMenu.UpdateLayout();

                            }
                        }
                    }

                    this.AdjustFont4LangugeForSomeUnicode(); 
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteExceptionLog(ex, "", "OnPromotionPageLoaded");
                }
                finally
                {
                    this.isLoading = false;
                }
            }

        }


        public void OnPromotionPageUnloaded(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// Picks the layout from ActualWidth truncated to int. Below 640 the pattern images are
        /// hidden, the tab strip starts 24 pixels in, the quick tip sits at left 10 and each tab is
        /// 120 wide; from 640 up the images show and those values are 180, 220 and 180. A width of
        /// 639.9 truncates to 639 and takes the narrow layout.
        /// </summary>
        private void PromotionPageSizeChanged(object sender, SizeChangedEventArgs e)
        {

            // In full-page mode ShowHeaderControl has hidden the header, so resizing must not
            // bring its images back.
            if (!this.bFullpage)
            {
                if ((int)this.ActualWidth < 640)
                {
                    Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Hidden;//leftpattern img
                    Sync_LeftPattern.IconImgVisibility = Visibility.Hidden;
                    backgroundpattern.RightPatternImageVisibility = Visibility.Hidden;
                    this.SetTabControlLeftMargin(24);
                    this.QuickTipControl.Margin = new Thickness(10.0, 80.0, 0.0, 0.0);
                    foreach (var item in this.PluginMenu.Items)
                    {
                        (item as TabItem).Width = 120;
                    }

                }
                else
                {
                    Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Visible;//leftpattern img
                    Sync_LeftPattern.IconImgVisibility = Visibility.Visible;
                    backgroundpattern.RightPatternImageVisibility = Visibility.Visible;
                    this.SetTabControlLeftMargin(180);
                    this.QuickTipControl.Margin = new Thickness(220.0, 80.0, 0.0, 0.0);
                    foreach (var item in this.PluginMenu.Items)
                    {
                        (item as TabItem).Width = 180;
                    }
                }
            }
            if (this.LayoutChanged != null)
            {
                this.LayoutChanged(sender, e);
            }

        }

        /// <summary>
        /// Turns the incoming code into a culture name, then sets the flow direction, the resource
        /// culture, the thread's UI culture and every translated text. Bare two-letter codes and
        /// three Chinese tags map to fixed names. A comma-joined list is reduced by testing for
        /// ",name" in a fixed order: the first hit replaces the whole string, and because the
        /// result has no comma, no later test can match.
        /// </summary>
        public void LanguageChangeCallback(System.Object sender, String languageCode)
        {

            try
            {
                if (languageCode == "ar") { languageCode = "ar-SA"; }

                if (languageCode == "en") { languageCode = "en-US"; }

                if (languageCode == "cs") { languageCode = "cs-CZ"; }

                if (languageCode == "da") { languageCode = "da-DK"; }

                if (languageCode == "nl") { languageCode = "nl-NL"; }

                if (languageCode == "fi") { languageCode = "fi-FI"; }

                if (languageCode == "fr") { languageCode = "fr-FR"; }

                if (languageCode == "de") { languageCode = "de-DE"; }

                if (languageCode == "he") { languageCode = "he-IL"; }

                if (languageCode == "hu") { languageCode = "hu-HU"; }

                if (languageCode == "id") { languageCode = "id-ID"; }

                if (languageCode == "it") { languageCode = "it-IT"; }

                if (languageCode == "ja") { languageCode = "ja-JP"; }

                if (languageCode == "ko") { languageCode = "ko-KR"; }

                if (languageCode == "nb") { languageCode = "nb-NO"; }

                if (languageCode == "pl") { languageCode = "pl-PL"; }

                if (languageCode == "ro") { languageCode = "ro-RO"; }

                if (languageCode == "ru") { languageCode = "ru-RU"; }

                if (languageCode == "sk") { languageCode = "sk-SK"; }

                if (languageCode == "es") { languageCode = "es-ES"; }

                if (languageCode == "sv") { languageCode = "sv-SE"; }

                if (languageCode == "th") { languageCode = "th-TH"; }

                if (languageCode == "tr") { languageCode = "tr-TR"; }

                if (languageCode == "uk") { languageCode = "uk-UA"; }

                if (languageCode == "vi") { languageCode = "vi-VN"; }

                if (languageCode == "el") { languageCode = "el-GR"; }
                if (languageCode == "zh-Hant") { languageCode = "zh-TW"; }
                if (languageCode == "zh-Hant-HK") { languageCode = "zh-TW"; }
                if (languageCode == "zh-Hans-CN") { languageCode = "zh-CN"; }

                // The list "en-US,fr-FR,de-DE" contains ",fr-FR", which is tested before ",de-DE",
                // so it becomes "fr-FR". The first entry of a list is never matched because it has
                // no leading comma. A list with no matching entry reaches CultureInfo unchanged,
                // is rejected there, and the exception is logged.
                if (languageCode.Contains(",ar-SA")) { languageCode = "ar-SA"; }

                if (languageCode.Contains(",en-US")) { languageCode = "en-US"; }

                if (languageCode.Contains(",cs-CZ")) { languageCode = "cs-CZ"; }

                if (languageCode.Contains(",da-DK")) { languageCode = "da-DK"; }

                if (languageCode.Contains(",nl-NL")) { languageCode = "nl-NL"; }

                if (languageCode.Contains(",fi-FI")) { languageCode = "fi-FI"; }

                if (languageCode.Contains(",fr-FR")) { languageCode = "fr-FR"; }

                if (languageCode.Contains(",de-DE")) { languageCode = "de-DE"; }

                if (languageCode.Contains(",he-IL")) { languageCode = "he-IL"; }

                if (languageCode.Contains(",hu-HU")) { languageCode = "hu-HU"; }

                if (languageCode.Contains(",id-ID")) { languageCode = "id-ID"; }

                if (languageCode.Contains(",it-IT")) { languageCode = "it-IT"; }

                if (languageCode.Contains(",ja-JP")) { languageCode = "ja-JP"; }

                if (languageCode.Contains(",ko-KR")) { languageCode = "ko-KR"; }

                if (languageCode.Contains(",nb-NO")) { languageCode = "nb-NO"; }

                if (languageCode.Contains(",pl-PL")) { languageCode = "pl-PL"; }

                if (languageCode.Contains(",pt-BR")) { languageCode = "pt-BR"; }

                if (languageCode.Contains(",pt-PT")) { languageCode = "pt-PT"; }

                if (languageCode.Contains(",ro-RO")) { languageCode = "ro-RO"; }

                if (languageCode.Contains(",ru-RU")) { languageCode = "ru-RU"; }

                if (languageCode.Contains(",sk-SK")) { languageCode = "sk-SK"; }

                if (languageCode.Contains(",es-ES")) { languageCode = "es-ES"; }

                if (languageCode.Contains(",sv-SE")) { languageCode = "sv-SE"; }

                if (languageCode.Contains(",th-TH")) { languageCode = "th-TH"; }

                if (languageCode.Contains(",tr-TR")) { languageCode = "tr-TR"; }

                if (languageCode.Contains(",uk-UA")) { languageCode = "uk-UA"; }

                if (languageCode.Contains(",vi-VN")) { languageCode = "vi-VN"; }

                if (languageCode.Contains(",el-GR")) { languageCode = "el-GR"; }

                if (languageCode.Contains(",zh-TW")) { languageCode = "zh-TW"; }

                if (languageCode.Contains(",zh-CN")) { languageCode = "zh-CN"; }


                // Only these four names switch to right-to-left. ar-EG and ar-AE can only arrive
                // as given, since no mapping above produces them.
                if (languageCode == "ar-EG" || languageCode == "ar-AE" || languageCode == "ar-SA" || languageCode == "he-IL")
                    FlowDirection = FlowDirection.RightToLeft;
                else
                    FlowDirection = FlowDirection.LeftToRight;

                // Both cultures must be set before the texts below are read: Resource lookups use
                // Resource.Culture, and the UI culture is changed only for the calling thread. A
                // name that CultureInfo rejects throws here and leaves the texts as they were.
                Promotion.Resources.Resource.Culture = new CultureInfo(languageCode);
                System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(languageCode);


                // The page is already loaded, so this call returns at once. The XAML holds no
                // text of its own: every shown text is set below under the new culture.
                this.InitializeComponent();

                this.ServicePromptArea.WarningBarString = Resource.IDS_FuncErrInform_Reboot;
                this.Sync_LeftPattern.IconFieldTitleName = Resource.CyvaNexText;
                this.QuickTipControl.Description = Resource.QuickTip_AppDeals;
                this.QuickTipControl.AcceptBtnText = Resource.Got_it_Text;

            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "LanguageChangeCallback");
            }

        }

        /// <summary>
        /// Swaps the theme dictionary on MainGrid. The LIGHT value picks the light dictionary and
        /// any other value the dark one; style is only written to the console. Dispatcher.Invoke
        /// runs the swap synchronously on the UI thread, so it is done when the call returns. Each
        /// swap logs its own failure, so the outer catch sees only errors from the dispatch itself.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            try
            {
                Console.WriteLine("Style = {0}, theme = {1}", style, theme);
                if (theme == Define.THEME_WINDOW.LIGHT)
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            MkThemeSelector.SetCurrentThemeDictionary(this.MainGrid, new Uri("pack://application:,,,/CyvaNex;component/Themes/LightTheme.xaml"));
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteExceptionLog(ex, "Dispatcher light", "UIThemeChangeCallback");
                        }

                    }));
                }
                else
                {
                    this.Dispatcher.Invoke((Action)(() =>
                    {
                        try
                        {
                            MkThemeSelector.SetCurrentThemeDictionary(this.MainGrid, new Uri("pack://application:,,,/CyvaNex;component/Themes/DarkTheme.xaml"));
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteExceptionLog(ex, "Dispatcher dark", "UIThemeChangeCallback");
                        }

                    }));
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "UIThemeChangeCallback");
            }

        }


        /// <summary>
        /// Handles a JSON command from the child plugin identified by senderID and hands jsonArg
        /// back unchanged, also when an exception has been logged. The Command field selects the
        /// action, and a command not listed here does nothing.
        /// </summary>
        public JObject GetPluginData(int senderID, JObject jsonArg)
        {
            int selectpluginID;
            try
            {
                // -1 remains when nothing matches; full- and half-page requests then apply only to
                // a sender whose ID is -1.
                selectpluginID = -1;
                if (this.SelectedChildPlugin == null)
                {
                    // Without a stored plugin, the ID is read from the selected tab, which must
                    // happen on the UI thread. BeginInvoke at Send priority followed by Wait
                    // blocks until the lookup has run, so selectpluginID is set before the checks
                    // below.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send, (Action)(() =>
                        {
                            try
                            {
                                TabItem sitem = (this.PluginMenu.SelectedItem as TabItem);
                                if (sitem != null)
                                {
                                    foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
                                    {
                                        if (sitem.Name == plugin.GetPluginName()) selectpluginID = plugin.GetPluginID();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                MiscUtils.WriteExceptionLog(ex, "Dispatcher", "GetPluginData");
                            }

                        })).Wait();
                }
                else
                {
                    selectpluginID = this.SelectedChildPlugin.GetPluginID();
                }


                // Full- and half-page requests are honoured only from the plugin whose tab is
                // shown. ShowHeaderControl(false) hides the header and enters full-page mode; true
                // restores the header.
                if ((string)jsonArg["Command"] == "ChildPluginRequestFullPage")
                {
                    if (selectpluginID == senderID) this.ShowHeaderControl(false);
                }
                else if ((string)jsonArg["Command"] == "ChildPluginRequestHalfPage")
                {
                    if (selectpluginID == senderID) this.ShowHeaderControl(true);
                }
                else if ((string)jsonArg["Command"] == "FunctionFail")
                {
                    // Display chooses between showing and hiding the failure bar; a value that
                    // cannot be read as bool throws into the logging catch below.
                    if ((bool)jsonArg["Display"])
                    {
                        ShowFunctionFail(true);
                    }
                    else
                    {
                        ShowFunctionFail(false);
                    }
                }
                else if ((string)jsonArg["Command"] == "SwitchMainUI")
                {
                    // The switch is queued to the UI thread and may not have happened yet when
                    // this method returns.
                    SwitchMainUI(senderID);
                }
                else if ((string)jsonArg["Command"] == "RefreshParentPluginImage")//child plugin 有change image的情形就會發
                {
                    // Without a selected plugin the request is ignored.
                    if (this.SelectedChildPlugin != null)
                    {
                        this.m_root.SetPluginImage(this.SelectedChildPlugin);

                    }
                }

                return jsonArg;
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "GetPluginData");
                return jsonArg;
            }
        }
        /// <summary>
        /// Builds a bitmap from ImagePath on the UI thread and shows it as the left pattern icon.
        /// The path is used as a Uri, so it must be absolute or a full URI. A relative path makes
        /// the Uri constructor throw; the error is logged inside the dispatched action and the old
        /// icon stays.
        /// </summary>
        public void ShowSelectedPluginImage(string ImagePath)
        {
            try
            {
                if (ImagePath == null) return;
                this.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        imSrc = new BitmapImage();
                        imSrc.BeginInit();
                        imSrc.CacheOption = BitmapCacheOption.None;
                        imSrc.UriSource = new Uri(ImagePath);
                        imSrc.EndInit();
                        Sync_LeftPattern.IconImgSource = imSrc;
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteExceptionLog(ex, "Dispatcher", "ShowSelectedPluginImage");
                    }

                }));
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "ShowSelectedPluginImage");
            }
        }
        /// <summary>
        /// Moves the tab headers by changing the left margin of the HeaderPanel element in
        /// PluginMenu's template. Thickness is a struct, so it is copied, changed and assigned
        /// back; changing tp.Margin.Left in place would not compile. Before the template is applied
        /// FindName returns null, and the resulting exception is only logged.
        /// </summary>
        private void SetTabControlLeftMargin(double value)
        {
            try
            {
                TabPanel tp = (TabPanel)PluginMenu.Template.FindName("HeaderPanel", PluginMenu);
                Thickness thickness = tp.Margin;
                thickness.Left = value;
                tp.Margin = thickness;
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "SetTabControlLeftMargin");
            }
        }
        /// <summary>
        /// Switches between the normal layout (bShow true) and full-page mode for the shown plugin.
        /// The action runs synchronously at Send priority, so the layout has changed when the call
        /// returns. Showing uses the same 640 threshold as the size handler and places the tab
        /// control 56 pixels down; hiding collapses every tab, hides the patterns and moves the tab
        /// control to the top.
        /// </summary>
        private void ShowHeaderControl(bool bShow)
        {
            int iWidth = (int)this.ActualWidth;
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    // Recorded first, so later SizeChanged events know whether to touch the
                    // header.
                    this.bFullpage = !bShow;
                    if (bShow)
                    {
                        if (iWidth < 640)
                        {
                            Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Hidden;//leftpattern img
                            Sync_LeftPattern.IconImgVisibility = Visibility.Hidden;
                            backgroundpattern.RightPatternImageVisibility = Visibility.Hidden;
                            backgroundpattern.Visibility = Visibility.Visible;

                        }
                        else
                        {
                            Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Visible;//leftpattern img
                            Sync_LeftPattern.IconImgVisibility = Visibility.Visible;
                            backgroundpattern.RightPatternImageVisibility = Visibility.Visible;
                            backgroundpattern.Visibility = Visibility.Visible;
                        }

                        this.PluginMenu.Margin = new Thickness(0.0, 56.0, 0.0, 0.0);
                        this.Sync_LeftPattern.IconFieldTitleName = Resource.CyvaNexText;
                        // ShowTheTabHeader also reassigns each tab's Frame content from
                        // GetPluginUI, not only its visibility.
                        this.ShowTheTabHeader(true);
                        this.Sync_LeftPattern.Visibility = Visibility.Visible;

                    }
                    else
                    {
                        Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Hidden;//leftpattern img
                        Sync_LeftPattern.IconImgVisibility = Visibility.Hidden;
                        backgroundpattern.RightPatternImageVisibility = Visibility.Hidden;
                        backgroundpattern.Visibility = Visibility.Hidden;
                        this.PluginMenu.Margin = new Thickness(0.0, 0.0, 0.0, 0.0);
                        this.ShowTheTabHeader(false);
                        this.Sync_LeftPattern.Visibility = Visibility.Hidden;
                        this.Sync_LeftPattern.IconFieldTitleName = Resource.CyvaNexText;
                    }
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteExceptionLog(ex, "Dispatcher", "ShowHeaderControl");
                }

            }), System.Windows.Threading.DispatcherPriority.Send);

        }
        
        /// <summary>
        /// Shows or hides the failure bar asynchronously at Send priority; Hidden keeps the bar's
        /// space in the layout, unlike Collapsed.
        /// </summary>
        private void ShowFunctionFail(bool bShow)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        if (bShow)
                        {
                            this.ServicePromptArea.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.ServicePromptArea.Visibility = Visibility.Hidden;
                        }

                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteExceptionLog(ex, "Dispatcher", "ShowFunctionFail");
                    }

                }), System.Windows.Threading.DispatcherPriority.Send);
        }
        /// <summary>
        /// Moves the page to the plugin whose ID is NewSelectedID, queued to the UI thread. First
        /// the root's SwitchMainUI runs and the failure bar is hidden, and the previous plugin gets
        /// an unclick event only when it differs from the target. Then the target's tab gets
        /// content from GetPluginUI and is selected, and the plugin becomes SelectedChildPlugin and
        /// receives its image, a click event and a navigation reset. If no plugin has that ID, only
        /// the first steps take effect.
        /// </summary>
        private void SwitchMainUI(int NewSelectedID)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    try
                    {
                        int selectpluginID = -1;
                        if (this.SelectedChildPlugin != null)
                        {
                            selectpluginID = this.SelectedChildPlugin.GetPluginID();
                        }

                        this.m_root.SwitchMainUI();
                        ShowFunctionFail(false);

                        if (selectpluginID != NewSelectedID)
                        {
                            // The loop stops at the first matching plugin whether or not the
                            // unclick event throws, so a failure there does not stop the switch
                            // below.
                            foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
                            {
                                if (plugin.GetPluginID() == selectpluginID)
                                {
                                    #region Some exceptions occurred in the SendMenuUnClickEvent().
                                    try
                                    {
                                        this.m_root.SendMenuUnClickEvent(plugin);
                                        break;
                                    }
                                    catch (Exception ex)
                                    {
                                        MiscUtils.WriteExceptionLog(ex, "", "SwitchMainUI");
                                        break;
                                    }
                                    #endregion
                                }
                            }
                        }

                        foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
                        {
                            if (plugin.GetPluginID() == NewSelectedID)
                            {
                                this.ResetPluginImage();
                                foreach (var item in this.PluginMenu.Items)
                                {
                                    if ((item as TabItem).Name == plugin.GetPluginName())
                                    {
                                        var child = plugin.GetPluginUI(m_root.GetPluginID(), null, null);
                                        ((item as TabItem).Content as Frame).Content = child;
                                        this.PluginMenu.SelectedItem = item;
                                        break;
                                    }
                                }

                                // Assigned after the tab has been selected, so this value stands
                                // once the method ends.
                                this.SelectedChildPlugin = plugin;
                                this.m_root.SetPluginImage(plugin);
                                this.m_root.SendMenuClickEvent(plugin);
                                this.m_root.ResetNavgation();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteExceptionLog(ex, "Dispatcher", "SwitchMainUI");
                    }

                }), System.Windows.Threading.DispatcherPriority.Send);
        }
        /// <summary>
        /// Copies each plugin's display name into the header of the tab with its name. The plugin
        /// named AppDeals also gives its display name to the quick tip title. A plugin without a
        /// matching tab changes nothing.
        /// </summary>
        private void UpdateDisplayName()
        {
            #region change displayname
            foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
            {
                foreach (var item in this.PluginMenu.Items)
                {
                    if ((item as TabItem).Name == plugin.GetPluginName())
                    {
                        (item as TabItem).Header = plugin.GetPluginDisplayName();
                        break;
                    }
                }

                if (plugin.GetPluginName() == "AppDeals")
                {
                    QuickTipControl.Title = plugin.GetPluginDisplayName();
                }

            }
            #endregion
        }
        /// <summary>
        /// For each plugin that has a tab, puts the result of GetPluginUI (called with the root's
        /// ID) into the tab's Frame and shows or collapses the tab. SelectNextVisibleTab skips
        /// collapsed tabs.
        /// </summary>
        public void ShowTheTabHeader(bool bshow)
        {
            foreach (IASUSPlugin plugin in PromotionPlugin.Instance().m_ChildPlugins)
            {
                foreach (var item in this.PluginMenu.Items)
                {
                    if ((item as TabItem).Name == plugin.GetPluginName())
                    {
                        var child = plugin.GetPluginUI(m_root.GetPluginID(), null, null);
                        ((item as TabItem).Content as Frame).Content = child;
                        (item as TabItem).Visibility = bshow ? Visibility.Visible : Visibility.Collapsed;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds PluginMenu with one tab per child plugin, in the plugins' order. The tab's Name
        /// is the plugin name, the key the other methods use to pair tabs and plugins. A name that
        /// is not a valid element name throws, is logged, and keeps the remaining tabs from being
        /// added. The style is a resource reference so it follows theme dictionary swaps, and the
        /// Frame first holds the plugin object itself.
        /// </summary>
        private void InsertPlguinsToMenuStackPanel()
        {
            try
            {
                this.PluginMenu.Items.Clear();
                foreach (var plugin in PromotionPlugin.Instance().m_ChildPlugins)
                {
                    TabItem item = new TabItem();
                    item.Name = plugin.GetPluginName();
                    item.SetResourceReference(TabItem.StyleProperty, "CommonTabItemStyle");
                    Frame frame = new Frame();
                    frame.Name = plugin.GetPluginName() + "Frame";
                    frame.IsTabStop = false;
                    frame.Content = plugin;
                    item.Content = frame;
                    item.Visibility = Visibility.Visible;
                    this.PluginMenu.Items.Add(item);
                }

            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "InsertPlguinsToMenuStackPanel");
            }
        }

        /// <summary>
        /// Clears the left icon; the callers shown here follow it with SetPluginImage for the new
        /// plugin.
        /// </summary>
        public void ResetPluginImage()
        {
            this.Sync_LeftPattern.IconImgSource = null;
        }
        /// <summary>
        /// Acts only while a tab header has keyboard focus. Left and Right move the selection to
        /// the nearest visible tab from index and stay put when there is none. Return re-sends the
        /// unclick, focus and click events and the image for the selected plugin.
        /// </summary>
        private void MenuStackPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            int idx = index;
            bool bMainMenutFocus = false;
            foreach (var item in this.PluginMenu.Items)
            {
                if ((item as TabItem).IsFocused)
                {
                    bMainMenutFocus = true;
                    break;
                }
            }

            if (!bMainMenutFocus)
            {
                return;
            }


            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                if (e.Key == Key.Right) idx = SelectNextVisibleTab(index, true);
                if (e.Key == Key.Left) idx = SelectNextVisibleTab(index, false);

                // If the stored index is outside the tab range, the move falls back to the first
                // or last tab instead.
                if (index < 0) idx = 0;
                if (index > this.PluginMenu.Items.Count - 1) idx = this.PluginMenu.Items.Count - 1;


                this.PluginMenu.SelectedIndex = idx;

                this.PluginMenu.UpdateLayout();
            }

            if (e.Key == Key.Return)
            {
                this.m_root.SendMenuUnClickEvent(this.SelectedChildPlugin);
                this.m_root.SendMenuFocusEvent(this.SelectedChildPlugin);
                this.m_root.SendMenuClickEvent(this.SelectedChildPlugin);
                this.m_root.SetPluginImage(this.SelectedChildPlugin);
            }


        }

        /// <summary>
        /// Returns the nearest index after start (or before it) whose tab is Visible, or start
        /// itself if there is none. With tabs [Visible, Collapsed, Visible], start 0 going forward
        /// checks tab 1 (collapsed), then tab 2, and returns 2; start 0 going backward checks
        /// nothing and returns 0.
        /// </summary>
        private int SelectNextVisibleTab(int start, bool bincrease)
        {
            int newidx = start;
            int startidx = start + ((bincrease) ? 1 : -1);

            while (bincrease ? startidx < this.PluginMenu.Items.Count : startidx >= 0)
            {
                if ((this.PluginMenu.Items[startidx] as TabItem).Visibility == Visibility.Visible)
                {
                    newidx = startidx;
                    break;
                }

                startidx += bincrease ? 1 : -1;
            }

            return newidx;

        }





        /// <summary>
        /// Ignores a selection equal to index or out of range, and records the new index before
        /// sending events. The old plugin gets an unclick event, the icon is cleared, and the
        /// plugin whose name matches the tab becomes current and gets a click event, its image and
        /// a navigation reset. If no plugin matches, SelectedChildPlugin keeps the old plugin,
        /// which has already been unclicked.
        /// </summary>
        private void PluginMenu_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.PluginMenu.SelectedIndex == index) return;
            if (this.PluginMenu.SelectedIndex < 0 || this.PluginMenu.SelectedIndex > this.PluginMenu.Items.Count - 1) return;
            index = this.PluginMenu.SelectedIndex;
            if (this.SelectedChildPlugin != null)
            {
                this.m_root.SendMenuUnClickEvent(this.SelectedChildPlugin);
            }
            ResetPluginImage();
            string target = (this.PluginMenu.SelectedItem as TabItem).Name;
            foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
            {
                if (plugin.GetPluginName() == target)
                {
                    this.SelectedChildPlugin = plugin;
                    this.m_root.SendMenuClickEvent(plugin);
                    this.m_root.SetPluginImage(plugin);
                    this.m_root.ResetNavgation();
                    MiscUtils.WritePromotionLog("child plugin is selected:" + target, "PluginMenu_SelectionChanged");
                    return;
                }
            }

        }

        private void QuickTips_AcceptButton_Click(object sender, RoutedEventArgs e)
        {
            this.QuickTipsGrid.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Makes the first visible tab's plugin current without changing PluginMenu's
        /// SelectedIndex; index, the events and the image follow that tab. With no visible tab
        /// nothing changes, and the navigation is reset even when no plugin matches the tab.
        /// </summary>
        public void ResetPluginMenu()
        {
            int selectedIndex = this.SelectNextVisibleTab(-1, true);
            if (selectedIndex < 0) return;

            index = selectedIndex;

            if (this.SelectedChildPlugin != null)
            {
                this.m_root.SendMenuUnClickEvent(this.SelectedChildPlugin);
            }

            ResetPluginImage();

            string target = (this.PluginMenu.Items[selectedIndex] as TabItem).Name;

            foreach (IASUSPlugin plugin in this.m_root.m_ChildPlugins)
            {
                if (plugin.GetPluginName() == target)
                {
                    this.SelectedChildPlugin = plugin;
                    this.m_root.SendMenuClickEvent(plugin);
                    this.m_root.SetPluginImage(plugin);

                    break;
                }
            }

            this.m_root.ResetNavgation();

        }

        /// <summary>
        /// Sets the page's Language from the region code, so WPF picks Simplified Chinese,
        /// Traditional Chinese, Japanese or Korean glyph forms for shared characters. Any other
        /// region leaves Language as it is.
        /// </summary>
        private void AdjustFont4LangugeForSomeUnicode()
        {
            try
            {
                if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hans");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-TW" || CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-HK")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hant");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "ja")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ja-JP");
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "ko")
                {
                    this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "AdjustFont4LangugeForSomeUnicode");
            }
        }
    }
}
