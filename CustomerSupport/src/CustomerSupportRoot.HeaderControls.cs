/*
 * Drives the header and layout of the customer support root control. Depending on the page mode,
 * it shows or hides the title row, the left and right patterns, the plugin image, the tab header
 * and the button row, and picks a compact or wide layout by comparing the current width with
 * NarrowWidth. Child-plugin switching goes through SwitchMainUI, which notifies the host, sends
 * unclick and click events, and selects the matching tab. The methods share the fields bFullpage,
 * NarrowWidth, MenuButtonStatus and PageLevel. Some methods queue their work on the Dispatcher at
 * Send priority; the rest touch WPF elements directly and must run on the UI thread. The
 * navigation helpers build Command/Version/Parameters JSON objects and hand them to
 * Plugin.EventRequestPluginDataInvoke.
 */
using CydaVia;
using CydaVia.Utils;
using VelraLio;
using VelraLio.CustomControls.DropDownMenu;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using CustomerSupport.Faq;
using Newtonsoft.Json;

namespace CustomerSupport
{
    public partial class CustomerSupportRoot : UserControl
    {
        /// <summary>
        /// The work is queued with BeginInvoke, so this method returns before the switch happens.
        /// Inside, it records the old plugin ID, tells the host "MainWindow" to switch, and
        /// restores the child-plugin header. It sends an unclick event to the previous plugin only
        /// when the plugin changes, then selects the first visible tab whose plugin has the new ID.
        /// If no tab matches, nothing is selected and the plugin image stays reset, but HideCSPages
        /// still runs.
        /// </summary>
        public void SwitchMainUI(int NewSelectedID)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {


                // -1 means no child plugin is currently selected, and in that case the unclick
                // step below is skipped.
                int OldID = -1;
                if (SelectedChildPlugin != null)
                {
                    OldID = SelectedChildPlugin.GetPluginID();
                }
                JObject jsonObject;

                jsonObject = new JObject
                    {
                        { "Command", "SwitchMainUI" },
                        { "Version", "1.0.0.0" },
                    };

                // The host request goes out before any local UI change, and the reply comes back
                // through EventReceivePluginData.
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", jsonObject, EventReceivePluginData);
                try
                {
                    ShowFunctionFail(false);
                    // ShowHeaderControlForChildPlugin queues its own dispatcher item at Send
                    // priority, so its layout changes run after this lambda completes, not inline
                    // here.
                    ShowHeaderControlForChildPlugin(true);
                    // Example: switching from plugin 3 to plugin 5 sends unclick to plugin 3.
                    // Reselecting plugin 3 while 3 is current sends no unclick, but the loop below
                    // still sends it a click event.
                    if (OldID != -1 && OldID != NewSelectedID)
                    {
                        foreach (IASUSPlugin p in Plugin.UIChildPlugins)
                        {
                            if (p.GetPluginID() == OldID)
                            {
                                // This inner catch keeps a failure in one plugin's unclick handler
                                // from aborting the rest of the switch. The break stops at the
                                // first plugin with the old ID.
                                try
                                {
                                    SendMenuUnClickEvent(p);
                                }
                                catch (Exception e)
                                {
                                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "SwitchMainUI");
                                }

                                break;
                            }
                        }
                    }
                    // The image is cleared before the search, so it ends up showing only the newly
                    // selected plugin, or nothing if no tab matches.
                    ResetPluginImage();
                    foreach (var obj in PluginMenu.Items)
                    {
                        // The loop expects every item in PluginMenu to be a TabItem; hidden tabs
                        // are skipped.
                        TabItem Item = obj as TabItem;
                        if (Item.Visibility == System.Windows.Visibility.Visible)
                        {
                            // Tabs are tied to plugins by matching the TabItem's Name to the
                            // plugin name; Find returns the first such plugin.
                            IASUSPlugin child = Plugin.UIChildPlugins.Find(x => x.GetPluginName() == Item.Name);
                            if (child != null && child.GetPluginID() == NewSelectedID)
                            {
                                // The flag is set before SelectedItem changes, so it is already
                                // true while the selection change is processed.
                                IgnoreTableChangeBI = true;
                                PluginMenu.SelectedItem = obj;
                                Log(String.Format("SwitchMainUI Switch Plugin to {0} ", NewSelectedID) + child.GetPluginName());
                                SetPluginImage(child);
                                SendMenuClickEvent(child);
                                (child as UserControl)?.Focusable = false;
                                break;
                            }
                        }
                    }
                    // This runs whether or not a tab matched. It collapses the content frame,
                    // shows the tab menu again and sets NarrowWidth back to TabNarrowWidth.
                    HideCSPages();
                }
                catch (Exception e)
                {
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "SwitchMainUI");
                }
            }), DispatcherPriority.Send, null);
        }

        /// <summary>
        /// MenuButtonStatus holds either "Menu" or "Button", and the check makes repeated calls
        /// with the same mode do nothing, with no log entry and no visibility change. In menu mode
        /// TopButtons are collapsed and CSServiceList is shown. In button mode TopButtons are shown
        /// and CSServiceList is Hidden rather than Collapsed, so it keeps its layout space.
        /// </summary>
        private void SetMenuButtonStatus(bool ShowMenu)
        {
            if (ShowMenu)
            {
                if (MenuButtonStatus != "Menu")
                {
                    MenuButtonStatus = "Menu";
                    Log("TopButtons Hidden");
                    TopButtons.Visibility = Visibility.Collapsed;
                    CSServiceList.Visibility = Visibility.Visible;
                }

            }
            else
            {
                if (MenuButtonStatus != "Button")
                {
                    MenuButtonStatus = "Button";
                    Log("TopButtons Display");
                    TopButtons.Visibility = Visibility.Visible;
                    CSServiceList.Visibility = Visibility.Hidden;
                }

            }
        }

        /// <summary>
        /// Picks the compact menu when the grid is narrower than NarrowWidth. Example: with
        /// NarrowWidth 800, a width of 640 gives menu mode and 1024 gives button mode. The width is
        /// truncated to int first, so 799.9 becomes 799 and counts as narrow. Hiding only hides the
        /// tab header and leaves the menu mode unchanged.
        /// </summary>
        public void ShowRootMenu(bool bShow)
        {


            if (bShow)
            {
                if ((int)MainGrid.ActualWidth < NarrowWidth)
                {
                    SetMenuButtonStatus(true);
                }
                else
                {
                    SetMenuButtonStatus(false);
                }


                ShowTabContrlHeader(true);
            }
            else
            {
                ShowTabContrlHeader(false);
            }

        }

        /// <summary>
        /// With no child plugins, PluginMenu becomes Hidden and the method returns whatever show
        /// is. Otherwise show controls the visibility of both PluginMenu and the template's
        /// HeaderPanel, and the top margin becomes 56 or 0. FindName returns null when the template
        /// has no element of that name, which is only logged. A failed cast to TabPanel is caught
        /// and logged, after PluginMenu's visibility has already been changed.
        /// </summary>
        public void ShowTabItemHeader(bool show)
        {
            if (Plugin.UIChildPlugins.Count == 0)
            {
                PluginMenu.Visibility = Visibility.Hidden;
                return;
            }
            try
            {
                var tabTemplate = PluginMenu.Template;
                PluginMenu.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                var headerpanel = (TabPanel)tabTemplate.FindName("HeaderPanel", PluginMenu);
                if (headerpanel != null)
                {
                    headerpanel.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
                }
                else
                {
                    Log("SetTabControlLeftMargin: Can not Find HeaderPanel");
                }

                if (show)
                {
                    // SetPluginMenuMargin adjusts this value when there is exactly one child
                    // plugin.
                    SetPluginMenuMargin(56);

                }
                else
                {
                    SetPluginMenuMargin(0);
                }
            }
            catch (Exception e)
            {
                Log("ShowTabItemHeader " + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// Sets PluginMenu and the button row together from show, with true making both visible.
        /// Unlike ShowTabContrlHeader, it does not touch the HeaderPanel, the margin or the
        /// empty-plugin rule.
        /// </summary>
        public void HideTabContrlForCS(bool show)
        {
            PluginMenu.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            ShowCSButtonMenu(show);

        }

        /// <summary>
        /// Goes through ShowTabItemHeader, so the no-plugin case, the header panel and the menu
        /// margin are all applied before the button row follows show.
        /// </summary>
        public void ShowTabContrlHeader(bool show)
        {



            ShowTabItemHeader(show);

            ShowCSButtonMenu(show);

        }


        /// <summary>
        /// The title lives in FirstGridRow; collapsing it frees its space.
        /// </summary>
        public void ShowCSTitle(bool show = true)
        {
            FirstGridRow.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Sets both the image and the whole pattern container from show, regardless of PageLevel.
        /// </summary>
        public void ShowLeftTriangle2(bool show = true)
        {
            Log("set LeftPatternImgVisibility as " + (show ? "Visible " : "Collapsed ") + PageLevel);
            Sync_LeftPattern.LeftPatternImgVisibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            Sync_LeftPattern.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only changes the pattern image, never its container. Above PageLevel 0 the image is
        /// always collapsed, so show=true has an effect only at level 0. Use ShowLeftPatten to
        /// change the container.
        /// </summary>
        public void ShowLeftTriangle(bool show = true)
        {
            Log("set LeftPatternImgVisibility as " + (show ? "Visible " : "Collapsed ") + PageLevel);
            if (PageLevel == 0)
            {
                Sync_LeftPattern.LeftPatternImgVisibility = (show) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                Sync_LeftPattern.LeftPatternImgVisibility = Visibility.Collapsed;
            }
        }

        public void ShowLeftPatten(bool show = true)
        {
            Log(string.Format("ShowLeftPatten {0}", show));
            Sync_LeftPattern.Visibility = (show) ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Hides the button row, the plugin image and both patterns while keeping their space, and
        /// collapses the title row. PluginMenu is left as it is.
        /// </summary>
        public void ShowTabForOnlineLabby()
        {
            ShowCSButtonMenu(false);
            PluginImage.Visibility = System.Windows.Visibility.Hidden;
            RightPattern.Visibility = System.Windows.Visibility.Hidden;
            Sync_LeftPattern.Visibility = System.Windows.Visibility.Hidden;
            FirstGridRow.Visibility = System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// bShow is ignored, so every call gives the same layout.
        /// </summary>
        public void ShowRootItemsForOnlineLabby(bool bShow)
        {
            ShowTabForOnlineLabby();
        }

        /// <summary>
        /// bEnable is the enabled state given to SecondGridRow, so true enables it. Because the
        /// change is queued on the control's dispatcher, callers need not be on the UI thread.
        /// </summary>
        public void DisableHeaderControlAsync(bool bEnable)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                SecondGridRow.IsEnabled = bEnable;


            }), DispatcherPriority.Send, null);

        }

        /// <summary>
        /// Queued at Send priority. bFullpage becomes the inverse of bShow. Showing turns on the
        /// title, the patterns and the tab header; hiding collapses the tabs and the button row
        /// through HideTabContrlForCS(false).
        /// </summary>
        public void ShowHeaderControl(bool bShow)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                bFullpage = !bShow;
                if (bShow)
                {
                    ShowLeftTriangle(true);
                    PluginImage.Visibility = System.Windows.Visibility.Visible;
                    RightPattern.Visibility = System.Windows.Visibility.Visible;
                    ShowCSTitle(true);

                    ShowTabContrlHeader(true);

                }
                else
                {
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.Visibility = System.Windows.Visibility.Hidden;
                    ShowCSTitle(false);

                    HideTabContrlForCS(false);
                }
                // This block runs only when bShow was true, and it overrides the branch above.
                // Example: with NarrowWidth 800 and width 700, the left image, plugin image and
                // right pattern image are hidden and the left margin is 24. At width 900 they are
                // shown and the margin is 180.
                if (!bFullpage)
                {
                    if (this.ActualWidth < NarrowWidth)
                    {
                        ShowLeftTriangle(false);
                        PluginImage.Visibility = System.Windows.Visibility.Hidden;
                        RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Hidden;
                        SetTabControlLeftMargin(24);
                    }
                    else
                    {
                        ShowLeftTriangle(true);
                        PluginImage.Visibility = System.Windows.Visibility.Visible;
                        RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;
                        SetTabControlLeftMargin(180);
                    }

                }
            }), DispatcherPriority.Send, null);

        }

        /// <summary>
        /// Runs synchronously. The left pattern container is hidden first, but
        /// ShowLeftTriangle2(true) shows it again in both branches, so it always ends up visible.
        /// Unlike ShowHeaderControl, the title stays visible even when hiding.
        /// </summary>
        public void ShowHeaderControlNSF(bool bShow)
        {
            bFullpage = !bShow;
            ShowLeftPatten(false);
            if (bShow)
            {
                ShowLeftTriangle2(true);
                PluginImage.Visibility = System.Windows.Visibility.Visible;
                RightPattern.Visibility = System.Windows.Visibility.Visible;
                ShowCSTitle(true);
                ShowTabContrlHeader(true);

            }
            else
            {
                ShowLeftTriangle2(true);
                PluginImage.Visibility = System.Windows.Visibility.Hidden;
                RightPattern.Visibility = System.Windows.Visibility.Hidden;
                ShowCSTitle(true);
                HideTabContrlForCS(false);

            }
            // Same width rule as ShowHeaderControl. Here ShowLeftTriangle affects only the image,
            // and only at PageLevel 0.
            if (!bFullpage)
            {
                if (this.ActualWidth < NarrowWidth)
                {
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Hidden;
                    SetTabControlLeftMargin(24);
                }
                else
                {
                    ShowLeftTriangle(true);
                    PluginImage.Visibility = System.Windows.Visibility.Visible;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;
                    SetTabControlLeftMargin(180);
                }
            }
        }

        /// <summary>
        /// Hides every header part with no condition. It does not change bFullpage and does not
        /// check the width, so margins stay as they were.
        /// </summary>
        public void ShowHeaderControlRM()
        {
            ShowLeftPatten(false);
            PluginImage.Visibility = System.Windows.Visibility.Hidden;
            RightPattern.Visibility = System.Windows.Visibility.Hidden;
            ShowCSTitle(false);

            HideTabContrlForCS(false);

        }

        /// <summary>
        /// The tab header stays hidden even in show mode, and the title is shown in both branches.
        /// There is no width block, so the left margin and the right pattern image are not updated.
        /// </summary>
        public void ShowHeaderControlExpressCode(bool bShow)
        {
            bFullpage = !bShow;
            ShowLeftPatten(false);
            if (bShow)
            {
                ShowLeftTriangle(true);
                PluginImage.Visibility = System.Windows.Visibility.Visible;
                RightPattern.Visibility = System.Windows.Visibility.Visible;
                ShowCSTitle(true);
                ShowTabContrlHeader(false);

            }
            else
            {
                ShowLeftTriangle(false);
                PluginImage.Visibility = System.Windows.Visibility.Hidden;
                RightPattern.Visibility = System.Windows.Visibility.Hidden;
                ShowCSTitle(true);
                HideTabContrlForCS(false);
            }
        }

        /// <summary>
        /// Only the top margin is set; the other sides are zero. Example: with one child plugin,
        /// Top 20 becomes 56 and Top 0 stays 0. With two plugins, Top 20 is used as given.
        /// </summary>
        private void SetPluginMenuMargin(double Top)
        {

            if (Plugin.UIChildPlugins.Count == 1)
            {
                if (Top != 0)
                {
                    PluginMenu.Margin = new Thickness(0, 56, 0, 0);
                }
                else
                {
                    PluginMenu.Margin = new Thickness(0, 0, 0, 0);
                }
               
            }
            else
            {
                PluginMenu.Margin = new Thickness(0, Top, 0, 0);
            }
        }

        /// <summary>
        /// Queued at Send priority. HideCSPages runs first, so the content frame is gone and
        /// NarrowWidth is TabNarrowWidth before the width comparison below. In hide mode PluginMenu
        /// stays visible with only its HeaderPanel collapsed, so the plugin content remains without
        /// tabs. This differs from ShowTabItemHeader, which collapses the whole menu.
        /// </summary>
        public void ShowHeaderControlForChildPlugin(bool bShow)
        {
            this.Dispatcher.BeginInvoke((Action)(() =>
            {

                HideCSPages();
                bFullpage = !bShow;
                if (bShow)
                {
                    ShowLeftPatten(true);
                    PluginImage.Visibility = System.Windows.Visibility.Visible;
                    RightPattern.Visibility = System.Windows.Visibility.Visible;
                    ShowCSTitle(true);

                    ShowTabContrlHeader(true);

                }
                else
                {
                    ShowLeftPatten(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.Visibility = System.Windows.Visibility.Hidden;
                    ShowCSTitle(false);
                    try
                    {
                        var tabTemplate = PluginMenu.Template;
                        PluginMenu.Visibility = System.Windows.Visibility.Visible;
                        var headerpanel = (TabPanel)tabTemplate.FindName("HeaderPanel", PluginMenu);
                        if (headerpanel != null)
                        {
                            headerpanel.Visibility = Visibility.Collapsed;
                        }

                        SetPluginMenuMargin(0);
                    }
                    catch (Exception e)
                    {
                        Log("ShowHeaderControlForChildPlugin " + e.Message);
                    }
                    ShowCSButtonMenu(false);
                }
                // Runs only in show mode, and after applying the width layout it shows the button
                // row again.
                if (!bFullpage)
                {
                    if (this.ActualWidth < NarrowWidth)
                    {

                        ShowLeftTriangle(false);
                        PluginImage.Visibility = System.Windows.Visibility.Hidden;
                        RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Hidden;
                        SetTabControlLeftMargin(24);
                    }
                    else
                    {
                        ShowLeftTriangle(true);
                        PluginImage.Visibility = System.Windows.Visibility.Visible;
                        RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;
                        SetTabControlLeftMargin(180);
                    }

                    ShowCSButtonMenu(true);
                }

            }), DispatcherPriority.Send, null);
        }

        /// <summary>
        /// The button row is SecondGridRow; when collapsed it takes no space.
        /// </summary>
        private void ShowCSButtonMenu(bool Show)
        {
            SecondGridRow.Visibility = Show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Counterpart of HideCSPages: the frame is shown, the tabs are collapsed and NarrowWidth
        /// becomes NormailNarrowWidth. Setting SelectedIndex to -1 deselects any plugin tab, and
        /// the guard avoids a needless selection change when nothing is selected.
        /// </summary>
        private void PrepareShowCSPage()
        {
            ContentFrame.Visibility = Visibility.Visible;
            PluginMenu.Visibility = Visibility.Collapsed;
            NarrowWidth = NormailNarrowWidth;
            Log("PrepareShowCSPage Switch Plugin to -1");
            if (PluginMenu.SelectedIndex != -1)
            {
                PluginMenu.SelectedIndex = -1;
            }
        }

        private void HideCSPages()
        {
            ContentFrame.Visibility = Visibility.Collapsed;
            // Navigating the frame to an empty string swaps out the previous page before the tab
            // menu returns.
            ContentFrame.Navigate("");
            PluginMenu.Visibility = Visibility.Visible;
            NarrowWidth = TabNarrowWidth;
        }

        /// <summary>
        /// Sets the header according to bShow, then in both modes calls PrepareShowCSPage and
        /// navigates the frame to a new FAQWelcomePage. The width comparison runs before
        /// PrepareShowCSPage, so it uses the NarrowWidth in effect before the switch.
        /// </summary>
        public void ShowHeaderControlForFAQ(bool bShow)
        {

            bFullpage = !bShow;
            if (bShow)
            {
                ShowLeftPatten(false);
                PluginImage.Visibility = System.Windows.Visibility.Visible;
                RightPattern.Visibility = System.Windows.Visibility.Visible;
                ShowCSTitle(true);
                ShowTabContrlHeader(true);

            }
            else
            {
                ShowLeftPatten(false);
                PluginImage.Visibility = System.Windows.Visibility.Hidden;
                RightPattern.Visibility = System.Windows.Visibility.Hidden;
                ShowCSTitle(false);


                HideTabContrlForCS(false);
                // With no child plugins, ShowTabContrlHeader makes ShowTabItemHeader hide
                // PluginMenu while showing the button row again.
                if (Plugin.UIChildPlugins.Count == 0)
                {
                    ShowTabContrlHeader(true);
                }
            }
            if (!bFullpage)
            {
                if (this.ActualWidth < NarrowWidth)
                {
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Hidden;
                    SetTabControlLeftMargin(24);
                }
                else
                {
                    // In the wide layout the left image and plugin image stay hidden, unlike the
                    // other modes; only the right pattern image is shown.
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;
                    SetTabControlLeftMargin(180);
                }

            }

            // With no plugins the button row is raised to ZIndex 3, so it draws above siblings
            // with a lower ZIndex in the same panel.
            if (Plugin.UIChildPlugins.Count == 0)
            {
                ShowTabContrlHeader(true);
                SecondGridRow.SetValue(Panel.ZIndexProperty, 3);
            }
            PrepareShowCSPage();

            ContentFrame.Navigate(new FAQWelcomePage());
        }

        

        /// <summary>
        /// Always non-full-page, so the width block below always runs. It does not navigate the
        /// frame, so the frame keeps whatever page it already shows.
        /// </summary>
        public void ShowHeaderControlForFAQ2()
        {
            bFullpage = false;

            ShowLeftPatten(true);
            ShowCSTitle(true);
            HideTabContrlForCS(false);
            if (Plugin.UIChildPlugins.Count == 0)
            {
                ShowTabContrlHeader(true);
            }
            PluginImage.Visibility = System.Windows.Visibility.Visible;
            RightPattern.Visibility = System.Windows.Visibility.Visible;


            if (!bFullpage)
            {
                if (this.ActualWidth < NarrowWidth)
                {
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Hidden;
                    SetTabControlLeftMargin(24);
                }
                else
                {
                    ShowLeftTriangle(false);
                    PluginImage.Visibility = System.Windows.Visibility.Hidden;
                    RightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;
                    SetTabControlLeftMargin(180);
                }
            }
            // Repeats the no-plugin handling from above, after the width layout, and raises the
            // button row's ZIndex.
            if (Plugin.UIChildPlugins.Count == 0)
            {
                ShowTabContrlHeader(true);
                SecondGridRow.SetValue(Panel.ZIndexProperty, 3);
            }
            PrepareShowCSPage();

        }

        /// <summary>
        /// Full-page mode: the title, the patterns, the tabs and the button row are all hidden, and
        /// PrepareShowCSPage leaves only the content frame visible.
        /// </summary>
        public void ShowHeaderControlForFAQ2Welcome()
        {
            bFullpage = true;
            ShowLeftPatten(false);
            ShowCSTitle(false);
            HideTabContrlForCS(false);
            ShowTabContrlHeader(false);
            PluginImage.Visibility = System.Windows.Visibility.Hidden;
            RightPattern.Visibility = System.Windows.Visibility.Hidden;

            PrepareShowCSPage();
        }

        public JObject GetChildPluginPath()
        {
            JObject jsonObject;

            jsonObject = new JObject
            {
                { "Command", "GetChildPluginPath" },
                { "Version", "1.0.0.0" },
            };


            JArray jsonArray = new JArray();
            jsonObject.Add("Parameters", jsonArray);
            foreach (KeyValuePair<string, string> entry in m_ChildPluginPath)
            {
                jsonArray.Add(new JObject(
                    new JProperty("PluginPath", entry.Value)));
            }

            return jsonObject;
        }


        /// <summary>
        /// Log and the static LogS make the same FileLogger3.WriteLog call under
        /// Module_CustomerSupport; LogS is for callers without an instance.
        /// </summary>
        public void Log(string LogContent)
        {

            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, LogContent);
        }

        /// <summary>
        /// Instance form of LogSE; the exception and the message are passed to WriteExceptionLog
        /// together.
        /// </summary>
        public void LogException(Exception ex, string LogContent)
        {
            FileLogger3.WriteExceptionLog(FileLogger3.Module_CustomerSupport, ex, LogContent);
        }

        /// <summary>
        /// The ErrorCode is passed on as its integer value.
        /// </summary>
        public void LogError(ErrorCode errorCode, string LogContent)
        {
            FileLogger3.WriteErrorCode(FileLogger3.Module_CustomerSupport, (int)errorCode, LogContent);
        }

        public static void LogS(string LogContent)
        {
            FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, LogContent);
        }

        public static void LogSE(Exception ex, string LogContent)
        {
            FileLogger3.WriteExceptionLog(FileLogger3.Module_CustomerSupport, ex, LogContent);
        }

        /// <summary>
        /// Sends a NavigationByPath command with one parameter object holding BackwardCOMMPath and
        /// ForwardCOMMPath. Dispatcher.Invoke is synchronous, so the caller waits until the request
        /// has been made on the application's UI thread. receiveEvent may be left null.
        /// </summary>
        public void NavigateToPageForChild(string toPath, string backPath = "", EventHandlerReceivePluginData receiveEvent = null)
        {
            JObject jsonObject;

            jsonObject = new JObject
            {
                { "Command", "NavigationByPath" },
                { "Version", "1.0.0.0" },
            };


            JArray jsonArray = new JArray();
            jsonObject.Add("Parameters", jsonArray);
            jsonArray.Add(new JObject(
                new JProperty("BackwardCOMMPath", backPath),
                new JProperty("ForwardCOMMPath", toPath)
                ));


            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", jsonObject, receiveEvent);
            }));

        }

        /// <summary>
        /// The forward path is always "MainWindow:Settings". The back path is
        /// "MainWindow:&lt;plugin name&gt;:&lt;page&gt;", where the page is ToSettingPath or, when
        /// that is null or empty, the lobby page path field. Example: plugin name P and
        /// ToSettingPath "Q" give "MainWindow:P:Q".
        /// </summary>
        public void NavigateToSettings(EventHandlerReceivePluginData receiveEvent)
        {
            JObject jsonObject;

            jsonObject = new JObject
            {
                { "Command", "NavigationByPath" },
                { "Version", "1.0.0.0" },
            };


            JArray jsonArray = new JArray();
            jsonObject.Add("Parameters", jsonArray);

            string backPath;
            if (String.IsNullOrEmpty(ToSettingPath))
            {
                backPath = "MainWindow:" + GetPluginName() + ":" + ContactBriveriaICRLobbyPagePath;
            }
            else
            {
                backPath = "MainWindow:" + GetPluginName() + ":" + ToSettingPath;
            }
          
            jsonArray.Add(new JObject(
                new JProperty("BackwardCOMMPath", backPath),
                new JProperty("ForwardCOMMPath", "MainWindow:Settings")
                ));


            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", jsonObject, receiveEvent);
            }));
        }

        /// <summary>
        /// Unlike the other requests, this one targets "MainWindow:UserCenterRoot", carries an
        /// empty Parameters array, has no callback, and is sent from the calling thread without a
        /// dispatcher hop.
        /// </summary>
        public void NotifyOnlineHistory()
        {

            JObject jsonObject;

            jsonObject = new JObject
            {
                { "Command", "NotifyOnlineHistory" },
                { "Version", "1.0.0.0" },
                { "Parameters", new JArray { } }
            };


            Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow:UserCenterRoot", jsonObject, null);

        }

        /// <summary>
        /// Reads UserDataPath from Plugin.UserData through dynamic binding at run time. Null or
        /// empty gives "", and a non-empty value is logged and returned. Any exception, including a
        /// binding failure when the member is missing or is not a string, is logged and also gives
        /// "".
        /// </summary>
        public string BaseUserPath()
        {
            try
            {
                dynamic userdata = Plugin.UserData;
                if (string.IsNullOrEmpty((string)userdata.UserDataPath))
                {
                    return "";
                }
                else
                {
                    Log("BaseUserPath " + (string)userdata.UserDataPath);

                    return (string)userdata.UserDataPath;
                }


            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "BaseUserPath");
                return "";
            }

        }
    }


}
