/*
 * Builds and adapts the customer-support page: a tab control that hosts child plugin pages, a row
 * of top buttons, a plugin title image and a warning bar. On first load, InitPluginMenu fills
 * matching tabs with plugin UIs and then SetTopButtonMenus rebuilds the button list; later loads
 * only refresh tab headers through ReloadPluginMenu. Size-change handlers choose one of three
 * layouts by width and decide through SetMenuButtonStatus whether the top buttons fit. Plugins are
 * reached with small JSON command objects, either sent directly with SetPluginData or routed
 * through Plugin.EventRequestPluginDataInvoke. Shared fields such as LayoutType, isLoadChildPlugin
 * and imSrc carry state between these calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Automation;
using Newtonsoft.Json.Linq;
using CustomerSupport.Utils;
using System.Windows.Threading;
using VelraLio;

namespace CustomerSupport
{
    /// <summary>
    /// Interaction logic for CustomerSupportRoot.xaml
    /// Hamberger Menu, TabControl
    /// </summary>
    public partial class CustomerSupportRoot : UserControl
    {
        /// <summary>
        /// Expects the reply to a GetPluginImage request; a missing or empty Parameters list, or an
        /// empty ImageNormalPath, shows DefaultTitleImage instead.
        /// </summary>
        public void HandleGetPluginImage(dynamic jsonReceiveObject)
        {
            String PluginImagePath;
            try
            {
                PluginImagePath = "";
                // The path is read here, off the UI thread if needed; only the image work below is
                // marshalled.
                if (jsonReceiveObject.Parameters.Count != 0)
                {
                    PluginImagePath = jsonReceiveObject.Parameters[0].ImageNormalPath;
                }

                // Dispatcher.Invoke is synchronous and rethrows exceptions, so a bad URI raised
                // inside the delegate still reaches the catch below and is logged.
                Dispatcher.Invoke(new Action(delegate
                {
                    if (string.IsNullOrEmpty(PluginImagePath))
                    {
                        PluginImage.Source = DefaultTitleImage;
                        return;
                    }

                    // BitmapImage properties must be set between BeginInit and EndInit; setting
                    // UriSource after EndInit would throw.
                    imSrc = new BitmapImage();
                    imSrc.BeginInit();
                    imSrc.CacheOption = BitmapCacheOption.None;
                    // new Uri needs an absolute path or URI; a relative string throws
                    // UriFormatException, which is logged and leaves the previous image in place.
                    imSrc.UriSource = new Uri(PluginImagePath);
                    imSrc.EndInit();
                    PluginImage.Source = imSrc;
                }));
            }
            catch (Exception ex)
            {
                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HandleGetPluginImage");
            }
        }

        /// <summary>
        /// The style and theme are stored before forwarding, so the fields keep the new values even
        /// if themeDelegator throws.
        /// </summary>
        public void UIThemeChangeCallback(int style, int theme)
        {
            Log(string.Format("{0} style: {1}, theme: {2}", ClassName, style, theme));
            try
            {
                themeStyle = style;
                themeTheme = theme;
                themeDelegator.UIThemeChangeCallback(style, theme);
            }
            catch (Exception e1)
            {
                LogException(e1, "UIThemeChangeCallback: ");
            }

        }

        /// <summary>
        /// Sums the rendered widths of the three plugin tabs, skipping any that is null; a tab that
        /// has not been laid out yet adds 0.
        /// </summary>
        private double PluginMenuActualWidth()
        {
            double width = 0;
            if (SystemDiagnosis != null)
            {
                width = width + SystemDiagnosis.ActualWidth;
            }
            if (LiveUpdate != null)
            {
                width = width + LiveUpdate.ActualWidth;
            }
            if (Switch != null)
            {
                width = width + Switch.ActualWidth;
            }

            return (width);
        }


        /// <summary>
        /// The top buttons count as not fitting when the page is narrower than 240 plus the tab
        /// widths plus the TopButtons width. Example: tabs of 130 each give 390, TopButtons 300, so
        /// the threshold is 930; at a width of 900 SetMenuButtonStatus(true) is called.
        /// </summary>
        private void CSTopMenuButtonSizeChanged(object sender, SizeChangedEventArgs e)
        {
            double width = this.ActualWidth;
            double PluginMenuActualWidthSize = PluginMenuActualWidth();
            double TopButtonsSize = TopButtons.ActualWidth;

            if (width < 240 + PluginMenuActualWidthSize + TopButtonsSize)
            {
                SetMenuButtonStatus(true);
            }
            else
            {
                SetMenuButtonStatus(false);
            }
        }
        /// <summary>
        /// Picks one of three layouts: below NarrowWidth gives "Narrow", above 820 gives "Normal",
        /// and anything in between gives "Normal2". Example: a width of 900 outside full-page mode
        /// gives "Normal", with 180-wide tabs and a right list margin of 60.
        /// </summary>
        private void CSTopPageSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Passes nulls, which is fine because the menu-button check reads only ActualWidth
            // values, not its arguments.
            CSTopMenuButtonSizeChanged(null, null);
            var newSize = e.NewSize;
            var width = newSize.Width;
            if (!bFullpage) //is tabcontrol page
            {
                if (width < NarrowWidth)
                {
                    // The LayoutType check applies margins and widths only when the layout
                    // changes, so repeated size events within one range do nothing.
                    if (LayoutType != "Narrow")
                    {
                        LayoutType = "Narrow";
                        // Narrow mode hides the decorative pattern and title image and pulls the
                        // tab headers in to a 24 left margin.
                        ShowLeftPatten(false);
                        this.PluginImage.Visibility = Visibility.Collapsed;
                        RightPattern.RightPatternImageVisibility = Visibility.Collapsed;
                        SetTabControlLeftMargin(24);
                        CSTips.Margin = new Thickness(0, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 130;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 24, 0);
                    }
                }
                else if (width > 820)
                {
                    if (LayoutType != "Normal")
                    {
                        LayoutType = "Normal";
                        ShowLeftTriangle(true);
                        ShowLeftPatten(true);
                        this.PluginImage.Visibility = Visibility.Visible;
                        RightPattern.RightPatternImageVisibility = Visibility.Visible;
                        SetTabControlLeftMargin(180);
                        CSTips.Margin = new Thickness(180, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 180;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 60, 0);
                    }
                }
                else
                {
                    if (LayoutType != "Normal2")
                    {
                        LayoutType = "Normal2";
                        ShowLeftTriangle(true);
                        ShowLeftPatten(true);
                        this.PluginImage.Visibility = Visibility.Visible;
                        RightPattern.RightPatternImageVisibility = Visibility.Visible;
                        SetTabControlLeftMargin(180);
                        CSTips.Margin = new Thickness(180, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 130;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 48,0);
                    }
                }
            }
            else //is fullpage
            {
                if (width < NarrowWidth)
                {
                    if (LayoutType != "Narrow")
                    {
                        LayoutType = "Narrow";
                        ShowLeftPatten(false);
                        this.PluginImage.Visibility = Visibility.Collapsed;
                        RightPattern.RightPatternImageVisibility = Visibility.Collapsed;
                        SetTabControlLeftMargin(24);
                        CSTips.Margin = new Thickness(0, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 130;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 24, 0);
                    }
                }
                else if (width > 820)
                {
                    if (LayoutType != "Normal")
                    {
                        LayoutType = "Normal";
                        ShowLeftTriangle(true);
                        SetTabControlLeftMargin(180);
                        CSTips.Margin = new Thickness(180, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 180;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 60, 0);
                    }
                }
                else
                {
                    if (LayoutType != "Normal2")
                    {
                        LayoutType = "Normal2";
                        ShowLeftTriangle(true);
                        SetTabControlLeftMargin(180);
                        CSTips.Margin = new Thickness(180, 0, 0, 0);

                        foreach (TabItem item in PluginMenu.Items)
                        {
                            item.Width = 130;
                        }

                        CSServiceList.Margin = new Thickness(16, 0, 48, 0);
                    }
                }

            }

            //Update Menu button 
            if (CSServiceList.IsVisible || TopButtons.IsVisible)
            {
                SetMenuButton();
            }

            // Subscribers are told about every size change, even when LayoutType stayed the same.
            LayoutChanged?.Invoke(sender, e);
        }

        /// <summary>
        /// Same fit test as CSTopMenuButtonSizeChanged, called without a size event, for example on
        /// Loaded.
        /// </summary>
        private void SetMenuButton()
        {
            double width = this.ActualWidth;
            double PluginMenuActualWidthSize = PluginMenuActualWidth();
            double TopButtonsSize = TopButtons.ActualWidth;
            if (width < 240 + PluginMenuActualWidthSize + TopButtonsSize)
            {
                SetMenuButtonStatus(true);
            }
            else
            {
                SetMenuButtonStatus(false);
            }
        }

        /// <summary>
        /// Rebuilds the top button list in a fixed order: FAQ, repair service, contact customer
        /// service.
        /// </summary>
        private void SetTopButtonMenus()
        {
            // Detaching ItemsSource first means the control does not react to the clear and the
            // adds; the list is reattached at the end.
            CSServiceList.ItemsSource = null;
            CSButtonBoxList.Clear();

            {
                var name = CustomerSupport.Utils.StringGetter.GetString("FaqQuestionBtn_Content");
                FAQBtn.Content = name;
                // The FAQ entry and button exist only when at least one child plugin was loaded;
                // the other two entries are always added.
                if (Plugin.UIChildPlugins.Count != 0)
                {
                    FAQBtn.Visibility = Visibility.Visible;
                    CSButtonBoxList.Add(new TopButtonItem() { ButtonIndex = CSTopButtonIndex.FAQ, Name = name });
                }
                else
                {
                    FAQBtn.Visibility = Visibility.Collapsed;
                }
            }

            {
                var name = CustomerSupport.Utils.StringGetter.GetString("RepairService");
                RMServiceBtn.Content = name;
                CSButtonBoxList.Add(new TopButtonItem() { ButtonIndex = CSTopButtonIndex.RMServiceBtn, Name = name });
            }

            {
                var name = CustomerSupport.Utils.StringGetter.GetString("ContactCutomerService");
                NewServiceBtn.Content = name;
                CSButtonBoxList.Add(new TopButtonItem() { ButtonIndex = CSTopButtonIndex.NewServiceFlow, Name = name });
            }

            AutomationProperties.SetName(CSServiceList, CustomerSupport.Resources.Strings.Strings.Checkbox_Show_All);
            CSServiceList.ItemsSource = CSButtonBoxList;
        }

        /// <summary>
        /// Runs once: the flag is set before loading so later calls are skipped, and it is reset on
        /// an exception so a later call can try again.
        /// </summary>
        private void InitPluginMenu()
        {
            if (!isLoadChildPlugin)
            {

                isLoadChildPlugin = true;
                ShowFunctionFail(false);
                try
                {
                    if (Plugin.UIChildPlugins != null && Plugin.UIChildPlugins.Count() > 0)
                    {
                        // Plugin pages are created only here; ReloadPluginMenu afterwards just
                        // renames existing tabs.
                        InsertPlguinsToMenuStackPanel(Plugin.UIChildPlugins, PluginMenu);
                    }
                    else
                    {
                        //For System Diagnostic Plugin is not exist can remove support header
                        ShowHeaderControlForFAQ(false);
                    }
                }
                catch (Exception ex)
                {
                    isLoadChildPlugin = false;
                    CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "InitPluginMenu");
                    Log(ex.Message + ex.StackTrace);
                }



                // Runs even after an exception, so the top buttons are rebuilt whatever the load
                // result.
                SetTopButtonMenus();
            }


        }
        /// <summary>
        /// With Reset false this does nothing once a load has succeeded; passing true forces tab
        /// headers and top buttons to be refreshed, for example with new display names.
        /// </summary>
        private void ReloadPluginMenu(bool Reset = false)
        {

            if (Reset || !isLoadChildPlugin)
            {

                isLoadChildPlugin = true;
                ShowFunctionFail(false);

                try
                {
                    if (Plugin.UIChildPlugins != null && Plugin.UIChildPlugins.Count > 0)
                    {
                        foreach (TabItem Item in PluginMenu.Items)
                        {
                            // Tabs are matched to plugins by comparing TabItem.Name with the
                            // plugin name; tabs without a matching plugin keep their header.
                            var LocalPlugin = Plugin.UIChildPlugins.Find(x => x.GetPluginName() == Item.Name);
                            if (LocalPlugin != null)
                            {
                                Item.Header = LocalPlugin.GetPluginDisplayName();
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    isLoadChildPlugin = false;
                    Log("Exception in ReloadPluginMenu " + ex.Message + ex.StackTrace);
                }



                SetTopButtonMenus();
            }


        }

        /// <summary>
        /// Sets the element's XmlLanguage from the current region code so text uses the right CJK
        /// fonts and forms; any other region leaves Language unchanged.
        /// </summary>
        public static void SetLanguageDisplay(FrameworkElement page)
        {
            if (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN")
            {
                page.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hans");
            }
            else if ((CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-TW") || (CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hant-HK"))
            {
                page.Language = System.Windows.Markup.XmlLanguage.GetLanguage("zh-Hant");
            }
            else if (CydaVia.Params.CountryParams.RegionCode.Current == "ja")
            {
                page.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ja-JP");
            }
            else if (CydaVia.Params.CountryParams.RegionCode.Current == "ko")
            {
                page.Language = System.Windows.Markup.XmlLanguage.GetLanguage("ko-KR");
            }
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            //Language for RTL
            this.FlowDirection = CurrentFlowDirection;
            //Language in Export
            CustomerSupportRoot.SetLanguageDisplay(this);

            CusstomerSupportText.Text = CustomerSupport.Resources.Strings.Strings.CustomerServiceAppBarTitle;

            ServicePromptArea.WarningBarString = CustomerSupport.Resources.Strings.Strings.uid_ServicePrompt_Text;


            // Loaded may fire more than once, so the window Closing handler is attached only on
            // the first pass, which keeps it from being added twice.
            if (!isInitLoaded) //this App will fix the win8's bug by loaded each time, so need to except once
            {
                isInitLoaded = true;

                System.Windows.Window MainWindow = System.Windows.Window.GetWindow(this);
                MainWindow.Closing += new CancelEventHandler(OtherDialogClose);
            }
            // Called without Reset, so it only does work when no successful load has happened yet.
            ReloadPluginMenu();
            SetMenuButton();

            // Quick tips need at least one plugin; with none they are turned off, otherwise the
            // tip is set up for whichever plugin comes first.
            if (QuickTipsForCustomerSupport)
            {
                if (Plugin.UIChildPlugins.Count == 0)
                {
                    DisableQuickTips();
                }
                else
                {
                    CSTips.CancelBtnText = CustomerSupport.Utils.StringGetter.GetString("PopupUpBtn_Cancel");
                    if (Plugin.UIChildPlugins[0] == Plugin.systemDiagnosisPlugin)
                    {
                        QuickTipsIndex = 0;
                        CSTips.Description = CustomerSupport.Utils.StringGetter.GetString("TipsForSystemDiagnostic");
                        CSTips.TriangleHorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                        CSTips.AcceptBtnText = CustomerSupport.Utils.StringGetter.GetString("TipsForNextButton");
                    }
                    else if (Plugin.UIChildPlugins[0] == Plugin.liveUpdatePlugin)
                    {
                        QuickTipsIndex = 0;
                        CSTips.Description = CustomerSupport.Utils.StringGetter.GetString("TipsForSystemDiagnostic");
                        CSTips.TriangleHorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                    }
                }
            }
        }

        public void ResetPluginImage()
        {

            PluginImage.Source = DefaultTitleImage;
        }

        /// <summary>
        /// Sends GetPluginImage to the plugin addressed as PluginCOMMPath, a colon, then the plugin
        /// name, with an empty Parameters array; the reply is delivered to EventReceivePluginData.
        /// </summary>
        public void SetPluginImage(IASUSPlugin plugin)
        {
            JObject jsonReceiveObject = new JObject
            {
                { "Command", "GetPluginImage" },
                { "Version", "1.0.0.0" },
            };
            jsonReceiveObject.Add("Parameters", new JArray());


            Plugin.EventRequestPluginDataInvoke(PluginID, Plugin.PluginCOMMPath + ":" + plugin.GetPluginName(), jsonReceiveObject, EventReceivePluginData);
        }

        public void SendMenuClickEvent(IASUSPlugin plugin)
        {
            JObject jsonReceiveObject = new JObject
            {
                { "Command", "OnHamburgerButtonClick" },
                { "Version", "1.0.0.0" },
            };
            Log("OnHamburgerButtonClick " + plugin.GetPluginName());
            plugin.SetPluginData(0, jsonReceiveObject);
        }
        public void SendMenuUnClickEvent(IASUSPlugin plugin)
        {
            JObject jsonReceiveObject = new JObject
            {
                { "Command", "OnHamburgerButtonUnClick" },
                { "Version", "1.0.0.0" },
            };
            plugin.SetPluginData(0, jsonReceiveObject);
        }
        public void SendMenuFocusEvent(IASUSPlugin plugin)
        {
            JObject jsonReceiveObject = new JObject
            {
                { "Command", "GetFocus" },
                { "Version", "1.0.0.0" },
            };
            plugin.SetPluginData(0, jsonReceiveObject);
        }
        /// <summary>
        /// Collapses the tab control when there are no plugins or it is already collapsed;
        /// otherwise it moves the header row by changing the left margin of the template's
        /// HeaderPanel.
        /// </summary>
        private void SetTabControlLeftMargin(double value)
        {

            if (Plugin.UIChildPlugins.Count == 0 || (PluginMenu.Visibility == Visibility.Collapsed))
            {
                PluginMenu.Visibility = Visibility.Collapsed;
            }
            else
            {
                try
                {

                    // FindName returns null until the template has been applied, which is logged;
                    // the control is not changed in that case.
                    var headerPanel = (System.Windows.Controls.Primitives.TabPanel)PluginMenu.Template.FindName("HeaderPanel", PluginMenu);
                    if (headerPanel != null)
                    {
                        // Thickness is a struct, so the margin is copied, edited and assigned
                        // back; editing headerPanel.Margin.Left in place would not compile.
                        var margin = headerPanel.Margin;
                        margin.Left = value;
                        headerPanel.Margin = margin;
                        Log(string.Format("SetTabControlLeftMargin: set Margin {0} by Find HeaderPanel", value));
                    }
                    else
                    {
                        Log("SetTabControlLeftMargin: Can not Find HeaderPanel");
                    }
                }
                catch (Exception e)
                {
                    Log("SetTabControlLeftMargin: Exception in Find HeaderPanel " + e.Message + e.StackTrace);
                }

            }
        }

        /// <summary>
        /// Hides every tab, then shows and fills only those whose Name matches a plugin name,
        /// placing the plugin's GetMainUI page in the tab's Frame.
        /// </summary>
        private void InsertPlguinsToMenuStackPanel(IEnumerable<IASUSPlugin> tmpPlugins, TabControl tmpStackPanel)
        {

            foreach (TabItem item in PluginMenu.Items)
            {
                item.Visibility = Visibility.Collapsed;
            }

            foreach (IASUSPlugin plugin in tmpPlugins)
            {
                foreach (TabItem item in PluginMenu.Items)
                {
                    if (item.Name == plugin.GetPluginName())
                    {
                        JObject jsonObjectRequest = new JObject();
                        jsonObjectRequest.Add("Command", "GetMainUI");
                        jsonObjectRequest.Add("Version", "1.0.0.0");
                        jsonObjectRequest.Add("Parameters", new JArray());
                        (item.Content as Frame).Content = plugin.GetPluginUI(Plugin.GetPluginID(), jsonObjectRequest, null);
                        item.Visibility = Visibility.Visible;
                        break;
                    }
                }
            }

            // Removes collapsed tabs one at a time, up to three, restarting the loop each time
            // because removing an item while enumerating Items would throw. Example: with one
            // matching plugin out of three tabs, two passes remove the other two and the third
            // pass finds none and stops.
            for (int i = 0; i < 3; i++)
            {
                bool bRemove = false;
                foreach (TabItem item in PluginMenu.Items)
                {
                    if (item.Visibility == Visibility.Collapsed)
                    {
                        PluginMenu.Items.Remove(item);
                        bRemove = true;
                        break;
                    }
                }
                if (bRemove == false)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Show Main Back Button
        /// </summary>
        /// <param name="Show"></param>
        public void SetBackButtonVisibility(bool Show)
        {
            // Message shape: Command SetNavigationStatus with a Parameters array holding one
            // object whose Status is "Show" or "Hide".
            JObject jsonObject = new JObject();
            jsonObject.Add("Command", "SetNavigationStatus");
            jsonObject.Add("Version", "1.0.0.0");

            JArray jsonParameters = new JArray();
            jsonParameters.Add(
                new JObject(
                new JProperty("Status", Show ? "Show" : "Hide")
                ));

            jsonObject.Add("Parameters", jsonParameters);

            //Thread-safe
            System.Windows.Application.Current.Dispatcher.Invoke((() =>
            {
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", jsonObject, null);
            }));
        }


        /// <summary>
        /// Show CSplugin main icon
        /// </summary>
        /// <param name="ImagePath"></param>
        public void ShowCSPluginMainIcon(string ImagePath)
        {
            // Unlike HandleGetPluginImage, this touches the image on the calling thread, so it
            // must be called on the UI thread.
            imSrc = new BitmapImage();
            imSrc.BeginInit();
            imSrc.CacheOption = BitmapCacheOption.None;
            imSrc.UriSource = new Uri(ImagePath);
            imSrc.EndInit();
            // The width is fixed at 108 here and in ShowCSDefaultIcon, so both icons take the same
            // space.
            PluginImage.Width = 108;
            PluginImage.Source = imSrc;
        }

        public void ShowCSDefaultIcon()
        {
            PluginImage.Source = DefaultTitleImage;
            PluginImage.Width = 108;
        }
        public void ShowFunctionFail(bool bShow)
        {
            // BeginInvoke returns at once; Send is the highest dispatcher priority, so the
            // visibility change is queued ahead of other pending UI work.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                Log(string.Format("ShowFunctionFail {0}", bShow));
                if (bShow)
                {
                    ServicePromptAreaG.Visibility = Visibility.Visible;
                }
                else
                {
                    ServicePromptAreaG.Visibility = Visibility.Collapsed;
                }


            }), System.Windows.Threading.DispatcherPriority.Send, null);

        }

    }
}
