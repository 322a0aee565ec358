/*
 * Drives the update page's view, which has an update-available or no-update panel, a list of
 * available updates and an update-history list, all bound to the view model held by the
 * LiveUpdateManager singleton. The theme is applied by replacing the Source of the first merged
 * resource dictionary: at load, in initUpdatePage, and whenever the manager raises a theme change.
 * Below 640 pixels of width, the page hides its text titles and dates. The PreviewKeyDown handlers
 * build a custom Tab order: panel, then available updates, then history, then out of the page.
 * Shift+Tab walks back along the same chain, and the SetFocusTo helpers skip any section that is
 * hidden or empty.
 */
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage
{
    /// <summary>
    /// UpdatePage.xaml 的互動邏輯
    /// </summary>
    public partial class UpdatePage : UserControl, IDisposable
    {
        /// <summary>
        /// Set by bindDataContext or initUpdatePage. The focus helpers read it, so a null here
        /// makes them throw. They catch the exception and report false.
        /// </summary>
        UpdatePageViewModel uvm;
        string className = "UpdatePage";
        /// <summary>
        /// Only the Loaded, Unloaded and SizeChanged handlers are wired here. The theme
        /// subscription is added in initUpdatePage.
        /// </summary>
        public UpdatePage()
        {
            InitializeComponent();
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Create UpdatePage", "UpdatePage");
            this.Loaded += UpdatePage_Loaded;
            this.Unloaded += UpdatePage_Unloaded;
            this.SizeChanged += UpdatePage_SizeChanged;
        }

        /// <summary>
        /// Example: at width 600 the titles and dates become Hidden, while at 640 or more they are
        /// Visible. Hidden keeps their layout space. Both icons stay visible either way.
        /// </summary>
        private void UpdatePage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Width < 640)
            {
                this.needTobeUpdated_titleIcon.Visibility = Visibility.Visible;
                this.needUpdateTitle.Visibility = Visibility.Hidden;
                this.lastCheckDateTitle.Visibility = Visibility.Hidden;
                this.lastCheckDate.Visibility = Visibility.Hidden;
                this.iconUpdateComplete.Visibility = Visibility.Visible;
                this.updatedLastStatusTitle.Visibility = Visibility.Hidden;
                this.lastCheckDateTitle2.Visibility = Visibility.Hidden;
                this.lastCheckDate2.Visibility = Visibility.Hidden;
            }
            else
            {
                this.needTobeUpdated_titleIcon.Visibility = Visibility.Visible;
                this.needUpdateTitle.Visibility = Visibility.Visible;
                this.lastCheckDateTitle.Visibility = Visibility.Visible;
                this.lastCheckDate.Visibility = Visibility.Visible;
                this.iconUpdateComplete.Visibility = Visibility.Visible;
                this.updatedLastStatusTitle.Visibility = Visibility.Visible;
                this.lastCheckDateTitle2.Visibility = Visibility.Visible;
                this.lastCheckDate2.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Removes the theme subscription and its own Loaded and Unloaded handlers. A page loaded
        /// again after unloading therefore no longer reapplies the theme in UpdatePage_Loaded.
        /// SizeChanged stays attached. Exceptions are swallowed.
        /// </summary>
        private void UpdatePage_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                LiveUpdateManager.Instance.themeChangedEventHandler -= themeChangedHandler;

                this.Loaded -= this.UpdatePage_Loaded;
                this.Unloaded -= UpdatePage_Unloaded;
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Only binds the shared view model. It applies no theme, checks no connectivity and does
        /// not wait for the view model's initialization.
        /// </summary>
        public void bindDataContext()
        {
            this.uvm = LiveUpdateManager.Instance.uvm;
            this.DataContext = this.uvm;
        }

        /// <summary>
        /// Order matters. Theme and flow direction are applied first, then the theme handler is
        /// subscribed and the view model bound. Only then does the method wait for the view model's
        /// initialization. Exceptions are logged as critical and not rethrown, so a caller's await
        /// still completes normally.
        /// </summary>
        public async Task initUpdatePage()
        {
            string methodName = "initUpdatePage";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, methodName);

                // Assumes the first merged dictionary is the theme dictionary. An empty collection
                // throws here, and the catch below logs it.
                this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.currentThemeStyleUri;
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

                // Removing before adding keeps repeated calls from subscribing the handler more
                // than once.
                LiveUpdateManager.Instance.themeChangedEventHandler -= themeChangedHandler;
                LiveUpdateManager.Instance.themeChangedEventHandler += themeChangedHandler;

                this.uvm = LiveUpdateManager.Instance.uvm;
                this.DataContext = this.uvm;

                // Checked before the wait so an offline start goes straight to the no-internet
                // dialog state. The early return skips the exit log.
                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }
                await LiveUpdateManager.Instance.uvmInitTask;
                // Checked again because connectivity can change while the initialization task is
                // awaited.
                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "uvm status: " + this.uvm?.ToString(), methodName);


                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, methodName);

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }


        }
        /// <summary>
        /// Reapplies the current theme URI on each load. The method is async void but contains no
        /// await, so it runs synchronously.
        /// </summary>
        private async void UpdatePage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.currentThemeStyleUri;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "UpdatePage_Loaded", ex.StackTrace);
            }
        }
        /// <summary>
        /// Theme events may arrive off the UI thread, so the change is made through the Dispatcher.
        /// Invoke blocks the raising thread until it completes. Theme 0 selects light and 1 selects
        /// dark; any other value leaves the dictionary unchanged. Errors are swallowed.
        /// </summary>
        private void themeChangedHandler(object sender, ThemeChangedEventArgs args)
        {
            int theme = args.Theme;
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (theme == 0)
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.lightThemeStyleUri;
                    else if (theme == 1)
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.darkThemeStyleUri;
                }
                catch (Exception ex)
                {

                }

            }, DispatcherPriority.Normal);
        }
        /// <summary>
        /// Releases nothing; it only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Shift+Tab sends focus to the first item of the enclosing LiveUpdateUserControl. Tab
        /// enters the available-updates chain. Up and Down are marked handled so arrow keys cannot
        /// move focus out of the panel. When a focus move fails, the event stays unhandled, so
        /// WPF's default Tab navigation still runs; the failure is logged.
        /// </summary>
        private void StackPanel_BtnHaveUpdatePanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string methodName = "StackPanel_BtnHaveUpdatePanel_PreviewKeyDown";
            try
            {
                if (e.Key == Key.Tab || e.Key == Key.Up || e.Key == Key.Down)
                {
                    if (e.Key == Key.Tab)
                    {
                        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            if (LiveUpdateUserControl.Instance.setFocusToFirstItem())
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: setFocusToFirstItem()", methodName);
                            }
                        }
                        else
                        {
                            if (SetFocusToAvailableUpdatesList(true))
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToAvailableUpdatesList(true)", methodName);
                            }
                        }
                    }
                    else if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Gives the no-update panel the same key handling as the update-available panel.
        /// </summary>
        private void StackPanel_BtnNoUpdatePanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string methodName = "StackPanel_BtnHaveUpdatePanel_PreviewKeyDown";
            try
            {
                if (e.Key == Key.Tab || e.Key == Key.Up || e.Key == Key.Down)
                {
                    if (e.Key == Key.Tab)
                    {
                        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            if (LiveUpdateUserControl.Instance.setFocusToFirstItem())
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: setFocusToFirstItem()", methodName);
                            }
                        }
                        else
                        {
                            if (SetFocusToAvailableUpdatesList(true))
                            {
                                e.Handled = true;
                            }
                            else
                            {
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToAvailableUpdatesList(true)", methodName);
                            }
                        }
                    }
                    else if (e.Key == Key.Up || e.Key == Key.Down)
                    {
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }
        }
        /// <summary>
        /// Finds which item holds focus, then leaves the list only at its edges. Shift+Tab on the
        /// first item goes back to the panel, and Tab on the last item goes on to the history list.
        /// Any other position keeps the default Tab movement within the list. Example: with 3 items
        /// and focus inside index 2, Tab calls SetFocusToUpdateHistoryList(true).
        /// </summary>
        private void liveUpdateListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string methodName = "liveUpdateListView_PreviewKeyDown";
            try
            {
                if (e.Key == Key.Tab)
                {
                    DependencyObject focusedElement = e.OriginalSource as DependencyObject;
                    ListView listView = sender as ListView;

                    //use loop to find item with focus inside the list
                    int itemIndex = 0;
                    // After the loop, itemIndex equals Items.Count when no container holds the
                    // focused element, and the else branch below logs that case.
                    for (itemIndex = 0; itemIndex < listView.Items.Count; itemIndex++)
                    {
                        var item = listView.ItemContainerGenerator.ContainerFromIndex(itemIndex);
                        if (LiveUpdateUserControl.Instance.IsVisualParent(item, focusedElement))
                            break;
                    }

                    if (itemIndex < listView.Items.Count)
                    {
                        if (e.Key == Key.Tab)
                        {
                            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                            {
                                if (itemIndex == 0)
                                {
                                    if (SetFocusToPanel(false))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToPanel(false)", methodName);
                                    }
                                }
                            }
                            else
                            {
                                if (itemIndex == listView.Items.Count - 1)
                                {
                                    if (SetFocusToUpdateHistoryList(true))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToUpdateHistoryList(true)", methodName);
                                    }

                                }
                            }
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No update matched.", methodName);
                    }

                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same scan as the available-updates list. Shift+Tab on the first log moves to
        /// the last available update, or further back when that list is hidden or empty. Tab on the
        /// last log is only logged and left unhandled, so default navigation carries focus out of
        /// the page.
        /// </summary>
        private void LiveUpdateLogs_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string methodName = "LiveUpdateLogs_PreviewKeyDown";
            try
            {
                if (e.Key == Key.Tab)
                {
                    DependencyObject focusedElement = e.OriginalSource as DependencyObject;
                    ListView listView = sender as ListView;

                    //use loop to find item with focus inside the list
                    int itemIndex = 0;
                    for (itemIndex = 0; itemIndex < listView.Items.Count; itemIndex++)
                    {
                        var item = listView.ItemContainerGenerator.ContainerFromIndex(itemIndex);
                        if (LiveUpdateUserControl.Instance.IsVisualParent(item, focusedElement))
                            break;
                    }

                    if (itemIndex < listView.Items.Count)
                    {
                        if (e.Key == Key.Tab)
                        {
                            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                            {
                                if (itemIndex == 0)
                                {
                                    if (SetFocusToAvailableUpdatesList(false))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToAvailableUpdatesList(false)", methodName);
                                    }
                                }
                            }
                            else
                            {
                                if (itemIndex == listView.Items.Count - 1)
                                {
                                    //move focus outside the list by build-in rule
                                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Trigger Tab on last log. Move focus outside by build-in rule.", methodName);
                                }
                            }
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No update matched.", methodName);
                    }

                }

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Focuses the first focusable child of whichever panel is visible, checking the
        /// update-available panel first. When neither panel is visible, a forward move continues to
        /// the available-updates list. A backward move goes to the first element of
        /// LiveUpdateUserControl. Returns false if an exception is caught.
        /// </summary>
        private Boolean SetFocusToPanel(Boolean forward)
        {
            string methodName = "SetFocusToPanel";
            bool result = false;

            try
            {
                if (uvm.HaveUpdatePanelVisibility == Visibility.Visible)
                {
                    result = haveUpdatePanel.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
                else if (uvm.NoUpdatePanelVisibility == Visibility.Visible)
                {
                    result = noUpdatePanel.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
                else
                {
                    if (forward)
                    {
                        result = SetFocusToAvailableUpdatesList(true);
                    }
                    else
                    {
                        result = LiveUpdateUserControl.Instance.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// When the section is visible and has items, focuses its first item going forward or its
        /// last item going backward. Otherwise the section is skipped: forward moves on to history,
        /// backward moves to the panel. Neither chain loops, because SetFocusToPanel(false) never
        /// calls back into the lists.
        /// </summary>
        private Boolean SetFocusToAvailableUpdatesList(Boolean forward)
        {
            string methodName = "SetFocusToAvailableUpdatesList";
            bool result = false;

            try
            {
                if (uvm.UpdateServiceSectionVisibility == Visibility.Visible && liveUpdateListView.Items.Count > 0)
                {
                    if (forward)
                    {
                        result = liveUpdateListView.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                    else
                    {
                        result = liveUpdateListView.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    if (forward)
                    {
                        result = SetFocusToUpdateHistoryList(true);
                    }
                    else
                    {
                        result = SetFocusToPanel(false);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Targets the first or last log when the history section is visible and not empty.
        /// Otherwise backward moves go to the available-updates list. Forward moves step from the
        /// currently focused element to the next one in tab order.
        /// </summary>
        private Boolean SetFocusToUpdateHistoryList(Boolean forward)
        {
            string methodName = "SetFocusToUpdateHistoryList";
            bool result = false;

            try
            {
                if (uvm.UpdateLogSectionVisibility == Visibility.Visible && LiveUpdateLogs.Items.Count > 0)
                {
                    if (forward)
                    {
                        result = LiveUpdateLogs.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                    else
                    {
                        result = LiveUpdateLogs.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    if (forward)
                    {
                        // If no element has focus, or the focused element is not a UIElement, the
                        // cast yields null. The resulting exception is caught and the method
                        // returns false.
                        result = (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                    else
                    {
                        result = SetFocusToAvailableUpdatesList(false);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, methodName, ex.StackTrace);
            }

            return result;
        }
    }
}
