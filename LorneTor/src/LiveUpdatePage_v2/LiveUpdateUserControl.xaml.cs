/*
 * Hosts the live-update plugin's root view. The first Loaded event initializes LiveUpdateManager
 * with six UI callbacks, creates the view models, and runs the internet, service-version and
 * service checks in that order. If every check passes, it binds the tab bar and shows the selected
 * page; a failed check instead sends its state to directToNextState, and the manager fills
 * subPageFrame and dialogFrame through the callbacks given to Init. Tab switches go through
 * showSelectedPage, which reuses one page object per kind held on LiveUpdateManager and uses
 * isPageChanging to refuse overlapping runs. The remaining members give the pages focus and
 * tree-search helpers and reapply the theme dictionary when the manager raises a theme change.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage;
using LorneTor.LiveUpdatePage_v2.SubPage;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using LorneTor.Service;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace LorneTor.LiveUpdatePage_v2
{
    /// <summary>
    /// Root of the plugin's UI (GetPluginUI "GetMainUI"): the tab bar of the Essentials and Latest
    /// pages, the driver search panel, and the frames where LiveUpdateManager shows the
    /// no-internet / service pages and the dialogs.
    /// </summary>
    public partial class LiveUpdateUserControl : UserControl
    {
        public static LiveUpdateUserControl Instance { get; set; }

        private const string className = "LiveUpdateUserControl";
        /// <summary>
        /// Set on the first Loaded event before any await. Later Loaded events and SelectionChanged
        /// rely on it to tell setup from tab switching.
        /// </summary>
        private bool isInitialized = false;
        /// <summary>
        /// True while showSelectedPage runs; a call that arrives meanwhile returns without doing
        /// anything and is not queued.
        /// </summary>
        private bool isPageChanging = false;

        public LiveUpdateUserControl()
        {
            InitializeComponent();
            this.Loaded += LiveUpdateUserControl_Loaded;
        }

        /// <summary>
        /// The first load sets up the manager and the view models and checks internet, service
        /// version and service; a failed check shows its page instead of the tabs. Later loads (the
        /// parent switching back to this plugin) only pick the tab the host asked for.
        /// </summary>
        private async void LiveUpdateUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            string funcName = "LiveUpdateUserControl_Loaded";
            if (isInitialized)
            {
                selectRequestedTab();
                return;
            }
            // Set before the first await, so a second Loaded event raised while setup is still
            // awaiting only selects a tab instead of starting setup again.
            isInitialized = true;
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.In, funcName);
                // Slot 0 of the merged dictionaries is treated as the theme dictionary, and
                // themeChangedHandler writes to the same slot. If that slot is missing, the
                // exception is caught below.
                this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.currentThemeStyleUri;
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;
                // Removing before adding keeps exactly one subscription of this handler on the
                // manager.
                LiveUpdateManager.Instance.themeChangedEventHandler -= themeChangedHandler;
                LiveUpdateManager.Instance.themeChangedEventHandler += themeChangedHandler;
                RotatingIconPanel.Visibility = Visibility.Visible;
                // The finally block clears this flag and hides the spinner on every path,
                // including the early returns after a failed check.
                LiveUpdateManager.Instance.IsPageLoading = true;

                await LiveUpdateManager.Instance.Init(frameChange, frameClear, popupDialog, closeDialog, controlNavigatePivot, resetNavigateTab);
                LiveUpdateManager.Instance.createViewModel();

                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }

                VersionStatus versionStatus = await ALU_Service.Instance.GetVersionStatusAsync();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "versionStatus: " + versionStatus, funcName);
                // Only Consistency and NoHwId let setup continue; any other version status shows
                // the invalid-service-version page.
                if (versionStatus != VersionStatus.Consistency && versionStatus != VersionStatus.NoHwId)
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_INVALID_SERVICE_VERSION_PAGE);
                    return;
                }

                ServiceStatus serviceStatus = await ALU_Service.Instance.IsAvailableAsync();
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "serviceStatus: " + serviceStatus, funcName);
                // Only NotSupport and SoftwareNotAvailable stop setup here; every other service
                // status goes on to the tabs.
                if (serviceStatus == ServiceStatus.NotSupport || serviceStatus == ServiceStatus.SoftwareNotAvailable)
                {
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_RPC_FAILED_PAGE);
                    return;
                }

                // The DataContext is bound to the new view model before its init task is awaited.
                // The tab is then chosen and its page shown only after that task finishes.
                LiveUpdateManager.Instance.initAllViewModel();
                this.DataContext = LiveUpdateManager.Instance.lvm;
                await LiveUpdateManager.Instance.lvmInitTask;
                selectRequestedTab();
                await showSelectedPage();
                LiveUpdateManager.Instance.MetroInOutLogger(className, InAndOut.Out, funcName);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
            finally
            {
                LiveUpdateManager.Instance.IsPageLoading = false;
                RotatingIconPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The host's SwitchUIContent commands set isShowDefaultTab: the Essentials tab, else the
        /// Latest (driver) tab.
        /// </summary>
        private void selectRequestedTab()
        {
            var lvm = LiveUpdateManager.Instance.lvm;
            // Returns without changing the selection while the view model, its tab list or the
            // plugin instance is missing.
            if (lvm == null || lvm.TabList == null || LiveUpdatePlugin.Instance == null)
            {
                return;
            }
            // Example: with isShowDefaultTab true the first tab whose state is DLG_UPDATEDETAILS
            // is selected. If no tab carries the wanted state, the selection is left unchanged.
            DIALGENUM wanted = LiveUpdatePlugin.Instance.isShowDefaultTab ? DIALGENUM.DLG_UPDATEDETAILS : DIALGENUM.DLG_DRIVERUPDATE;
            for (int i = 0; i < lvm.TabList.Count; i++)
            {
                if (lvm.TabList[i].correponsedState == wanted)
                {
                    lvm.SelectedIndex = i;
                    return;
                }
            }
        }

        private async void navigatePivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the tab bar's own selection; the pages' lists raise the same routed event.
            if (e.OriginalSource != navigatePivot || !isInitialized || LiveUpdateManager.Instance.lvm == null)
            {
                return;
            }
            await showSelectedPage();
        }

        /// <summary>
        /// Puts the page of the selected tab in place and runs its init, which also records the
        /// page entry.
        /// </summary>
        private async Task showSelectedPage()
        {
            string funcName = "showSelectedPage";
            NavigateTab tab = navigatePivot.SelectedItem as NavigateTab;
            // Returns when nothing is selected or another page switch is still running.
            if (tab == null || isPageChanging)
            {
                return;
            }
            isPageChanging = true;
            try
            {
                // The manager records the selected index and state before the page is created or
                // initialized.
                LiveUpdateManager.Instance.pivotSelectedIndexCache = navigatePivot.SelectedIndex;
                LiveUpdateManager.Instance.currentState = tab.correponsedState;
                if (tab.correponsedState == DIALGENUM.DLG_DRIVERUPDATE)
                {
                    // Each page object is created once and kept on the manager for reuse across
                    // tab switches, while its init runs every time it is shown.
                    if (LiveUpdateManager.Instance.driverPageObj == null)
                    {
                        LiveUpdateManager.Instance.driverPageObj = new UpdateDriverToolPage();
                    }
                    // The search panel is visible only while the driver tab is shown.
                    searchingPanel.Visibility = Visibility.Visible;
                    pageContent.Content = LiveUpdateManager.Instance.driverPageObj;
                    await LiveUpdateManager.Instance.driverPageObj.initDriverPage();
                }
                else
                {
                    if (LiveUpdateManager.Instance.updatePageObj == null)
                    {
                        LiveUpdateManager.Instance.updatePageObj = new UpdatePage.UpdatePage();
                    }
                    searchingPanel.Visibility = Visibility.Collapsed;
                    pageContent.Content = LiveUpdateManager.Instance.updatePageObj;
                    await LiveUpdateManager.Instance.updatePageObj.initUpdatePage();
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
            finally
            {
                // Resets the flag even when the page init throws, so later tab switches are not
                // blocked.
                isPageChanging = false;
            }
        }

        #region Callbacks given to LiveUpdateManager.Init
        private void frameChange(Type pageType, object para)
        {
            UserControl page;
            // The page type is tested only for NoInternetControl; otherwise the para value
            // "invalidServiceVersion" selects that page, and any other combination shows
            // ServiceFailedControl. Each call builds a new instance.
            if (pageType == typeof(NoInternetControl))
            {
                page = new NoInternetControl();
            }
            else if ((para as string) == "invalidServiceVersion")
            {
                page = new InvalidServiceVersionControl();
            }
            else
            {
                page = new ServiceFailedControl();
            }
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Show " + page.GetType().Name, "frameChange");
            subPageFrame.Content = page;
        }

        private void frameClear(Type pageType, object para)
        {
            // Both arguments are ignored; the sub-page frame is simply emptied.
            subPageFrame.Content = null;
        }

        private void popupDialog(UserControl dialog)
        {
            // Works on the UI directly, so callers must already be on the UI thread, unlike
            // closeDialog and controlNavigatePivot, which go through the Dispatcher themselves.
            dialogFrame.Content = dialog;
            dialogMask.Visibility = Visibility.Visible;
            dialog.Focus();
        }

        private Task closeDialog()
        {
            // The returned Task completes only after the UI thread has disposed the dialog (when
            // it is IDisposable), cleared the frame and hidden the mask, so it can be awaited from
            // any thread.
            return this.Dispatcher.InvokeAsync(() =>
            {
                (dialogFrame.Content as IDisposable)?.Dispose();
                dialogFrame.Content = null;
                dialogMask.Visibility = Visibility.Collapsed;
            }).Task;
        }

        private void controlNavigatePivot(bool enable)
        {
            // Dispatcher.Invoke blocks the caller until the pivot's enabled state is applied.
            this.Dispatcher.Invoke(() => navigatePivot.IsEnabled = enable);
        }

        /// <summary>
        /// Called after reinitAllViewModel (for example from the no-internet page's retry): the tabs
        /// are rebuilt from the new view model and the page shown again.
        /// </summary>
        private void resetNavigateTab(bool enable)
        {
            // The queued work is not awaited, so this method returns before the tabs are rebuilt.
            // The queued code clears the sub-page frame and rebinds to the manager's current view
            // model.
            this.Dispatcher.InvokeAsync(async () =>
            {
                subPageFrame.Content = null;
                navigatePivot.IsEnabled = enable;
                this.DataContext = LiveUpdateManager.Instance.lvm;
                selectRequestedTab();
                await showSelectedPage();
            });
        }
        #endregion

        #region Focus helpers for the pages
        public bool setFocusToFirstItem()
        {
            // A selected index of -1 is treated as the first tab.
            int index = navigatePivot.SelectedIndex < 0 ? 0 : navigatePivot.SelectedIndex;
            UIElement header = navigatePivot.ItemContainerGenerator.ContainerFromIndex(index) as UIElement;
            if (header != null)
            {
                return header.Focus();
            }
            // Falls back to moving focus to the pivot's first focusable element when the header
            // container has not been generated.
            return navigatePivot.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        /// <summary>
        /// forward true goes to the first element of the search panel, false (coming back with
        /// Shift+Tab) to its last.
        /// </summary>
        public bool setFocusToSearchingPanel(bool forward)
        {
            // Returns false while the panel is hidden, which is whenever the driver tab is not
            // shown.
            if (searchingPanel.Visibility != Visibility.Visible)
            {
                return false;
            }
            return searchingPanel.MoveFocus(new TraversalRequest(forward ? FocusNavigationDirection.First : FocusNavigationDirection.Last));
        }

        /// <summary>
        /// True when child is parent or lies under it in the visual tree.
        /// </summary>
        public bool IsVisualParent(DependencyObject parent, DependencyObject child)
        {
            if (parent == null)
            {
                return false;
            }
            while (child != null)
            {
                if (child == parent)
                {
                    return true;
                }
                // Visual elements are walked through their visual parent and other elements, such
                // as a Run inside text, through their logical parent, so the walk does not stop at
                // content elements.
                child = (child is Visual) ? VisualTreeHelper.GetParent(child) : LogicalTreeHelper.GetParent(child);
            }
            return false;
        }

        /// <summary>
        /// The first element under depObj (breadth first) that is of the given type, or null.
        /// </summary>
        public object GetChildOfType(DependencyObject depObj, Type type)
        {
            if (depObj == null)
            {
                return null;
            }
            // Breadth-first order returns a nearer match before a deeper one. depObj itself is
            // never tested, only its descendants.
            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(depObj);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(current); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    if (type.IsInstanceOfType(child))
                    {
                        return child;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }
        #endregion

        private void themeChangedHandler(object sender, ThemeChangedEventArgs args)
        {
            int theme = args.Theme;
            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    // 0 selects light and 1 dark. Any other value leaves the dictionary as it is
                    // but still passes that value on to setTabListIcon.
                    if (theme == 0)
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.lightThemeStyleUri;
                    else if (theme == 1)
                        this.Resources.MergedDictionaries[0].Source = LiveUpdateManager.Instance.darkThemeStyleUri;
                    LiveUpdateManager.Instance.lvm?.setTabListIcon(theme);
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "themeChangedHandler", ex.StackTrace);
                }
            }, DispatcherPriority.Normal);
        }
    }
}
