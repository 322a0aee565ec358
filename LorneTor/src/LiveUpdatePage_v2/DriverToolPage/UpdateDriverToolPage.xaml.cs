/*
 * Hosts the driver and tools update page: it binds to the view model held by LiveUpdateManager,
 * shows only the visible driver categories, shows a spinner while waiting, follows theme changes,
 * and steers keyboard focus between its regions. initDriverPage is the entry point. It checks
 * connectivity, wires the view-model events, awaits the shared utmInitTask, checks connectivity
 * again, resets any search, and then refreshes the category list. The key handlers and the
 * SetFocusTo methods form one focus chain: search panel, region 1 (check box or one-button
 * download), category list, history list, then the next element in tab order. Each hidden or empty
 * region passes focus on to its neighbour in the direction of travel.
 */
using VelraLio;
using LorneTor.LiveUpdatePage_v2.Controls;
using LorneTor.LiveUpdatePage_v2.DriverToolPage;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.View;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Threading.Tasks;
using System.Windows.Automation;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage
{
    /// <summary>
    /// Interaction logic for UpdateDriverToolPage.xaml
    /// </summary>
    public partial class UpdateDriverToolPage : UserControl, IDisposable
    {
        /// <summary>
        /// Tag passed to every logger call so that this page's entries can be told apart in the
        /// log.
        /// </summary>
        private readonly string className = "UpdateDriverToolPage";
        /// <summary>
        /// The view model comes from LiveUpdateManager.Instance.utm and is also used as the
        /// DataContext. It is set by bindDataContext or initDriverPage, and the key handlers read
        /// it, so one of those must run before keyboard input arrives.
        /// </summary>
        public ViewModel.UpdateDriverToolPageVM Utm { get; set; }
  
        public UpdateDriverToolPage()
        {
            InitializeComponent();

            // Loaded only reapplies the current theme dictionary. Unloaded detaches these handlers
            // and the theme subscription.
            this.Loaded += new RoutedEventHandler(updateDriverToolPage_load);
            this.Unloaded += new RoutedEventHandler(updateDriverToolPage_unload);
            this.SizeChanged += UpdateDriverToolPage_SizeChanged;
        }

        /// <summary>
        /// Hides the title on narrow layouts. A width of 600 collapses it, while 640 or more shows
        /// it again.
        /// </summary>
        private void UpdateDriverToolPage_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if(e.NewSize.Width < 640)
                {
                    DriverToolPageTitleStr.Visibility = Visibility.Collapsed;
                }
                else
                {
                    DriverToolPageTitleStr.Visibility = Visibility.Visible;
                }
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Subscribed to Utm.controlLoadingHandler, where true shows the spinner and false hides
        /// it. The work is marshalled through Dispatcher.Invoke so the view model can raise the
        /// event from any thread, and the caller blocks until the UI thread has applied it.
        /// </summary>
        public void controlLoadanimationHandler(object sender, bool args)
        {
            try
            {
                this.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        if (args)
                        {
                            controlLoadingAnimation(Visibility.Visible);
                        }
                        else
                        {
                            controlLoadingAnimation(Visibility.Collapsed);
                        }
                    }
                    catch (Exception ex)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "controlLoadanimationHandler_dispatcher", ex.StackTrace);
                    }
                }));
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "controlLoadanimationHandler", ex.StackTrace);
            }
        }
        public delegate void ModifyDriverCategory();
        /// <summary>
        /// Rebuilds driverCategoryList from allDriverCategoryList, keeping only entries whose
        /// IsVisibility is Visible. For example, five categories with two collapsed give three
        /// items. It is raised by the view model's modifyCategoryHandler and also called directly
        /// near the end of initDriverPage.
        /// </summary>
        public void modifyCategoryList(object sender, EventArgs args)
        {
            try
            {
                this.Dispatcher.Invoke(async () =>
                {
                    try
                    {
                        // Clearing first means repeated raises replace the list rather than adding
                        // duplicates.
                        driverCategoryList.Items.Clear();

                        foreach (var dvm in LiveUpdateManager.Instance.utm.allDriverCategoryList)
                        {
                            if (dvm.IsVisibility == Visibility.Visible)
                            {
                                driverCategoryList.Items.Add(dvm);
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Visible dvm.Category: " + dvm.Category, "modifyCategoryList");
                            }
                        }

                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "driverCategoryList.Items.Count: " + driverCategoryList.Items.Count, "modifyCategoryList");
                    }
                    catch (Exception ex)
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "modifyCategory_dispatcher", ex.StackTrace);
                    }
                });
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "modifyCategory", ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets only the view model and DataContext. initDriverPage does the same and also wires
        /// the events.
        /// </summary>
        public void bindDataContext()
        {
            Utm = LiveUpdateManager.Instance.utm;
            this.DataContext = this.Utm;
        }

        /// <summary>
        /// Each early return still passes through finally, so the pivot is re-enabled and the
        /// spinner hidden on every exit.
        /// </summary>
        public async Task initDriverPage()
        {
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In);
            LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "Driver and Tools Page", BI.Event.Defines.BI_PAGES.TALDENO_ALU_DRIVER_UPDATE, BI.Event.Defines.BI_BEHAVIOR.EnterPage);
            try
            {
                // Slot 0 of MergedDictionaries is treated as the theme style dictionary. The
                // Loaded handler and themeChangedHandler replace the same slot.
                this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.currentThemeStyleUri;
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

                // Leaves before touching the view model when there is no connection, handing
                // control to the no-internet dialog state.
                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }

                Utm = LiveUpdateManager.Instance.utm;
                this.DataContext = this.Utm;

                // Removing before adding keeps exactly one subscription even when the page is
                // initialised several times. Removing a handler that was never added has no
                // effect.
                Utm.modifyCategoryHandler -= modifyCategoryList;
                Utm.modifyCategoryHandler += modifyCategoryList;

                Utm.controlLoadingHandler -= controlLoadanimationHandler;
                Utm.controlLoadingHandler += controlLoadanimationHandler;

                // The spinner stays up while the shared initialisation task runs. If that task has
                // already completed, the await returns at once.
                controlLoadingAnimation(Visibility.Visible);
                await LiveUpdateManager.Instance.utmInitTask;

                // Connectivity is checked again because the await above may have taken a long
                // time.
                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }

                // A keyword left over from an earlier visit is cleared, and an empty search is
                // applied so that every item becomes visible again.
                if (!String.IsNullOrWhiteSpace(Utm.CurrentSearchString))
                {
                    Utm.CurrentSearchString = string.Empty;
                    var searchBoxActionEvent = new DriverToolEventArgs.SearchTextChangedEventArgs { Keyword = string.Empty };
                    Utm.SetItemsVisibileBySearchBox(searchBoxActionEvent);
                }

                LiveUpdateUserControl.Instance.DriverCategoryComboBox.setCategoryItemSource();

                // The latest-driver filter is reapplied with the current IsShowLastestDriver value
                // only when the view model supports it and the check box is checked.
                if (Utm.isSupportLastestDrivers && CheckBox.isChecked())
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Run Utm.OnlyShowLastDriversCmd.Execute: " + Utm.IsShowLastestDriver.ToString(), "initDriverPage");
                    Utm.OnlyShowLastDriversCmd.Execute(Utm.IsShowLastestDriver);
                }

                // Fills the category list now rather than waiting for the view model to raise the
                // event. The delegate cannot be null here because modifyCategoryList was just
                // added to it.
                Utm.modifyCategoryHandler.Invoke(null, null);

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Utm.IsShowLastestDriver: " + Utm.IsShowLastestDriver.ToString(), "initDriverPage");
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "driverDownloadSection.Visibility: " + driverDownloadSection.Visibility.ToString(), "initDriverPage");

                // Paired with the call that passes true in finally, so the pivot is turned back on
                // on every path, including exceptions.
                LiveUpdateManager.Instance.ControlNavigatePivotCB(false);
                // Remove-then-add again keeps a single theme subscription. Removal with a new
                // delegate instance works because delegates compare by target and method.
                LiveUpdateManager.Instance.themeChangedEventHandler -= new EventHandler<ThemeChangedEventArgs>(themeChangedHandler);
                LiveUpdateManager.Instance.themeChangedEventHandler += new EventHandler<ThemeChangedEventArgs>(themeChangedHandler);

                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, className, "Utm status: " + Utm, "initDriverPage");

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "initDriverPage", ex.StackTrace);
            }
            finally
            {
                LiveUpdateManager.Instance.ControlNavigatePivotCB(true);
                controlLoadingAnimation(Visibility.Collapsed);
            }

            // The early returns skip this line, so the Out entry is written only when the try
            // block runs to its end or an exception is caught.
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out);
        }

        /// <summary>
        /// Unload removes the theme subscription, so reapplying the current theme URI here picks up
        /// any theme change made while the page was unloaded.
        /// </summary>
        async void updateDriverToolPage_load(object sender, RoutedEventArgs args)
        {
            try
            {
                this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.currentThemeStyleUri;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "updateDriverToolPage_load", ex.StackTrace);
            }
        }

        /// <summary>
        /// Once Loaded and Unloaded are detached, a later reload of this same instance no longer
        /// runs either handler. The theme subscription is only restored by calling initDriverPage
        /// again.
        /// </summary>
        private void updateDriverToolPage_unload(object sender, RoutedEventArgs args)
        {
            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In);
            try
            {
                this.Loaded -= new RoutedEventHandler(updateDriverToolPage_load);
                this.Unloaded -= new RoutedEventHandler(updateDriverToolPage_unload);
                LiveUpdateManager.Instance.themeChangedEventHandler -= new EventHandler<ThemeChangedEventArgs>(themeChangedHandler);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                GC.SuppressFinalize(this);
            }

            LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out);
        }

        /// <summary>
        /// Any value other than Visible, such as Hidden, collapses the spinner.
        /// </summary>
        private void controlLoadingAnimation(Visibility isOpen)
        {
            if(isOpen == Visibility.Visible)
            {
                this.RotatingIconPanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.RotatingIconPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Theme 0 loads the light dictionary and 1 loads the dark one. Any other value leaves the
        /// current dictionary in place. The work goes through the dispatcher because the event may
        /// arrive from another thread.
        /// </summary>
        private void themeChangedHandler(object sender, ThemeChangedEventArgs args)
        {
            var theme = args.Theme;
            this.Dispatcher.Invoke((Action)(() =>
            {
                try
                {
                    if (theme == 0)
                    {
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.lightThemeStyleUri;
                    }
                    else if (theme == 1)
                    {
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.darkThemeStyleUri;
                    }
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "themeChangedHandler", ex.StackTrace);
                }

            }), DispatcherPriority.Normal);
        }

        /// <summary>
        /// Only suppresses finalisation. Event detaching happens in the Unloaded handler instead.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Keys on the check box in region 1. Tab goes forward into the category chain and
        /// Shift+Tab goes back to the search panel. Handled is set only when the move succeeds, so
        /// otherwise default WPF navigation goes ahead.
        /// </summary>
        private void CheckBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string funcName = "CheckBox_PreviewKeyDown";

            try
            {
                // Clear focus to control panel
                if (e.Key == Key.Tab)
                {
                    if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        if (LiveUpdateUserControl.Instance.setFocusToSearchingPanel(false))
                        {
                            e.Handled = true;
                        }
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: setFocusToSearchingPanel(false)", funcName);
                    }
                    else if (SetFocusToAvailableDriversList(true))
                    {
                        e.Handled = true;
                    }
                    else
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToAvailableDriversList(true)", funcName);
                }
                // Move focus inside to next panel.
                else if (e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down)
                {
                    // Any arrow key jumps to the other region-1 control, the one-button download,
                    // but only when it is both shown and enabled.
                    if (Utm.IsShowOneBtnDownload == Visibility.Visible && Utm.IsEnableOneDownloadingBtn)
                    {
                        if (oneBtnDownload.MoveFocus(new TraversalRequest(FocusNavigationDirection.First)))
                        {
                            e.Handled = true;
                        }
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: oneBtnDownload MoveFocus First", funcName);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Mirrors the check box handler. Arrow keys here jump back to the check box when it is
        /// visible.
        /// </summary>
        private void oneBtnDownload_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string funcName = "oneBtnDownload_PreviewKeyDown";

            try
            {
                // Clear focus to control panel
                if (e.Key == Key.Tab)
                {
                    if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                    {
                        if (LiveUpdateUserControl.Instance.setFocusToSearchingPanel(false))
                        {
                            e.Handled = true;
                        }
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: setFocusToSearchingPanel(false)", funcName);
                    }
                    else if (SetFocusToAvailableDriversList(true))
                    {
                        e.Handled = true;
                    }
                    else
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToAvailableDriversList(true)", funcName);
                }
                // Move focus inside to next panel.
                else if (e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down)
                {
                    if (Utm.IsShowCheckBox == Visibility.Visible)
                    {
                        if (CheckBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.First)))
                        {
                            e.Handled = true;
                        }
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: CheckBox MoveFocus First", funcName);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Intercepts Tab only at the edges of the nested lists; everywhere else default navigation
        /// moves between drivers. Shift+Tab on the first driver of the first category goes to
        /// region 1. Tab on the last driver of the last category goes to the history list.
        /// </summary>
        private void driverCategoryList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string funcName = "driverCategoryList_PreviewKeyDown";

            try
            {
                // Move focus inside to next panel.
                if (e.Key == Key.Tab)
                {
                    var originalControl = e.OriginalSource as DependencyObject;
                    var controlCurrent = sender as ListView;

                    // After the loop, the index equals Items.Count when no category holds focus,
                    // and that case is checked below. For example, with three categories and focus
                    // in the second, the index is 1.
                    int indexOfFocusedControl = 0;
                    // Determine current focused control and index.
                    for (indexOfFocusedControl = 0; indexOfFocusedControl < controlCurrent.Items.Count; indexOfFocusedControl++)
                    {
                        // ContainerFromIndex gives null for items without a generated container,
                        // so such items never match here.
                        if (LiveUpdateUserControl.Instance.IsVisualParent(controlCurrent.ItemContainerGenerator.ContainerFromIndex(indexOfFocusedControl), originalControl))
                        {
                            break;
                        }
                    }

                    // Move focus as required
                    if (indexOfFocusedControl < controlCurrent.Items.Count)
                    {
                        // Reverse direction when pressing shift key.
                        if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                        {
                            // 1st category list item
                            if (indexOfFocusedControl == 0)
                            {
                                var container = controlCurrent.ItemContainerGenerator.ContainerFromIndex(indexOfFocusedControl) as ListViewItem;
                                // Finds the DriverCategoryView nested in the item container to
                                // reach that category's DriverInfoList.
                                var childNodes = LiveUpdateUserControl.Instance.GetChildOfType(container, typeof(DriverCategoryView)) as DriverCategoryView;

                                var driverInfoList = childNodes.DriverInfoList;
                                int indexOfChildFocusedControl = 0;
                                // Determine child focused control and index.
                                for (indexOfChildFocusedControl = 0; indexOfChildFocusedControl < driverInfoList.Items.Count; indexOfChildFocusedControl++)
                                {
                                    if (LiveUpdateUserControl.Instance.IsVisualParent(driverInfoList.ItemContainerGenerator.ContainerFromIndex(indexOfChildFocusedControl), originalControl))
                                    {
                                        break;
                                    }
                                }

                                // The inner index works the same way as the outer one: equal to
                                // Items.Count means focus is in none of the drivers.
                                if (indexOfChildFocusedControl < driverInfoList.Items.Count)
                                {
                                    // Only the first driver leaves the list backwards. Shift+Tab
                                    // on any later driver is left to WPF.
                                    if (indexOfChildFocusedControl == 0)
                                    {
                                        if (SetFocusToRegion1(false))
                                        {
                                            e.Handled = true;
                                        }
                                        else
                                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToRegion1(false)", funcName);
                                    }
                                }
                                else
                                {
                                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No driver matched.", funcName);
                                }
                            }
                        }
                        else //Trigger Tab key, default set focus to next panel.
                        {
                            // Last category list item
                            if (indexOfFocusedControl == controlCurrent.Items.Count - 1)
                            {
                                var container = controlCurrent.ItemContainerGenerator.ContainerFromIndex(indexOfFocusedControl) as ListViewItem;
                                var childNodes = LiveUpdateUserControl.Instance.GetChildOfType(container, typeof(DriverCategoryView)) as DriverCategoryView;

                                var driverInfoList = childNodes.DriverInfoList;
                                int indexOfChildFocusedControl = 0;
                                // Determine child focused control and index.
                                for (indexOfChildFocusedControl = 0; indexOfChildFocusedControl < driverInfoList.Items.Count; indexOfChildFocusedControl++)
                                {
                                    if (LiveUpdateUserControl.Instance.IsVisualParent(driverInfoList.ItemContainerGenerator.ContainerFromIndex(indexOfChildFocusedControl), originalControl))
                                    {
                                        break;
                                    }
                                }

                                if (indexOfChildFocusedControl < driverInfoList.Items.Count)
                                {
                                    // Only the last driver of the last category hands focus
                                    // forward to the history list.
                                    if (indexOfChildFocusedControl == driverInfoList.Items.Count - 1)
                                    {
                                        if (SetFocusToDriverHistoryList(true))
                                        {
                                            e.Handled = true;
                                        }
                                        else
                                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToDriverHistoryList(true)", funcName);
                                    }
                                }
                                else
                                {
                                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No driver matched.", funcName);
                                }
                            }
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No category matched.", funcName);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Shift+Tab on the first log entry moves back through the available drivers list, or
        /// further back if it is hidden or empty. Tab on the last entry is only logged and not
        /// handled, so WPF moves focus on by its own rules.
        /// </summary>
        private void driverLogList_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string funcName = "driverLogList_PreviewKeyDown";

            try
            {
                // Move focus inside to next panel.
                if (e.Key == Key.Tab)
                {
                    var originalControl = e.OriginalSource as DependencyObject;
                    var controlCurrent = sender as ListView;

                    int indexOfFocusedControl = 0;
                    // Determine current focused control and index.
                    for (indexOfFocusedControl = 0; indexOfFocusedControl < controlCurrent.Items.Count; indexOfFocusedControl++)
                    {
                        if (LiveUpdateUserControl.Instance.IsVisualParent(controlCurrent.ItemContainerGenerator.ContainerFromIndex(indexOfFocusedControl), originalControl))
                        {
                            break;
                        }
                    }

                    // Move focus as required
                    if (indexOfFocusedControl < controlCurrent.Items.Count)
                    {
                        // Reverse direction when pressing shift key.
                        if (e.Key == Key.Tab)
                        {
                            if (e.KeyboardDevice.Modifiers.HasFlag(ModifierKeys.Shift))
                            {
                                // 1st driver log list item, leave to previous control.
                                if (indexOfFocusedControl == 0)
                                {
                                    if (SetFocusToAvailableDriversList(false))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Failed: SetFocusToRegion1(false)", funcName);
                                }
                            }
                            // Last driver log list item, leave to next control.
                            else if (indexOfFocusedControl == controlCurrent.Items.Count - 1)
                            {
                                // leave to next control
                                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "Trigger Tab on last log. Move focus outside by build-in rule.", funcName);
                            }
                        }
                    }
                    else
                    {
                        LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, "No log matched.", funcName);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Prefers the check box, then the one-button download if it is both visible and enabled.
        /// Otherwise it skips region 1 in the given direction. Returns whether focus moved, and
        /// false if an exception was caught.
        /// </summary>
        public bool SetFocusToRegion1(bool forward)
        {
            string funcName = "SetFocusToRegion1";
            bool bRes = false;

            try
            {
                if (this.Utm.IsShowCheckBox == Visibility.Visible)
                {
                    bRes = CheckBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
                else if (this.Utm.IsShowOneBtnDownload == Visibility.Visible && Utm.IsEnableOneDownloadingBtn)
                {
                    bRes = oneBtnDownload.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                }
                else
                {
                    if (forward)
                        bRes = SetFocusToAvailableDriversList(true);
                    else
                        bRes = LiveUpdateUserControl.Instance.setFocusToSearchingPanel(false);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }

            return bRes;
        }

        private bool SetFocusToAvailableDriversList(bool forward)
        {
            string funcName = "SetFocusToAvailableDriversList";
            bool bRes = false;

            try
            {
                // A hidden section or an empty list sends focus to the neighbouring region
                // instead.
                if (Utm.DriverDownloadSectionVisibility == Visibility.Visible && driverCategoryList.Items.Count > 0)
                {
                    if (forward)
                    {
                        // Forward entry lands on the first focusable element inside the list, and
                        // backward entry on the last.
                        bRes = driverCategoryList.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                    else
                    {
                        bRes = driverCategoryList.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    // The delegation always ends. The backward chain stops at the search panel and
                    // the forward chain at the Next move from the history list.
                    if (forward)
                        bRes = SetFocusToDriverHistoryList(true);
                    else
                        bRes = SetFocusToRegion1(false);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }

            return bRes;
        }

        /// <summary>
        /// Works like SetFocusToAvailableDriversList but for the history list, and ends the forward
        /// chain.
        /// </summary>
        private bool SetFocusToDriverHistoryList(bool forward)
        {
            string funcName = "SetFocusToDriverHistoryList";
            bool bRes = false;

            try
            {
                if (Utm.DriverLogSectionVisibility == Visibility.Visible && driverLogList.Items.Count > 0)
                {
                    if (forward)
                    {
                        bRes = driverLogList.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
                    }
                    else
                    {
                        bRes = driverLogList.MoveFocus(new TraversalRequest(FocusNavigationDirection.Last));
                    }
                }
                else
                {
                    if (forward)
                        bRes = (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    else
                        bRes = SetFocusToAvailableDriversList(false);
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }

            return bRes;
        }
    }
}
