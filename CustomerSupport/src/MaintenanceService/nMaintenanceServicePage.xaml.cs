/*
 * Hosts two tabs in one page, one for repair progress and one for the repair center, each showing
 * a sub-page created once in the constructor and kept in its own frame. The arrow-key handler and
 * the selection handler both keep RMTabIndex in step with RMTabControl and then call TabSwitch.
 * TabSwitch logs the switch, sends an event through RootPlugin and loads data for the chosen tab.
 * Progress data is reloaded on every visit, while center data loads only on the first visit.
 * WinWidth follows the page's ActualWidth so bindings can react to the width.
 */
using CustomerSupport.MaintenanceService.Models;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CustomerSupport.MaintenanceService
{
    public partial class NMaintenanceServicePage : Page
    {

        private const string ClassName = "NMaintenanceServicePage";

        private CustomerSupportRoot RootPlugin = null;

        MaintenanceServiceModel m_Model = new MaintenanceServiceModel();
        
        private RepairCenterPage CenterPage = null;
        private RepairProgressPage OldProgressPage = null;

        private Boolean CenterPageInit = false;

        /// <summary>
        /// Starts at 0.0 and is set from ActualWidth in Page_SizeChanged on each resize.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(NMaintenanceServicePage), new PropertyMetadata(0.0));

        /// <summary>
        /// The index TabSwitch was last run for, always clamped to the range 0 to TabCount - 1.
        /// </summary>
        private int RMTabIndex = 0;
        private int TabCount = 2;
        public NMaintenanceServicePage(CustomerSupportRoot root)
        {
            InitializeComponent();

            this.DataContext = m_Model;

            RootPlugin = root;

            OldProgressPage = new RepairProgressPage(RootPlugin, RepairProgressContentFrame);            
            RepairProgressContentFrame.Content = OldProgressPage;
                 
            CenterTabButton.Visibility = Visibility.Visible;

            CenterPage = new RepairCenterPage(RootPlugin, RMTabControl);
            RepairCenterContentFrame.Content = CenterPage;
            // Center data is deferred until its tab is first shown, so opening the page doesn't
            // load it.
            CenterPageInit = false;

            RootPlugin.ShowHeaderControlRM();

            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        public void SwitchTabControlasRC()
        {
        }
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            WinWidth = ActualWidth;
        }

        public double WinWidth
        {
            get { return (double)GetValue(WinWidthProperty); }
            set { SetValue(WinWidthProperty, value); }
        }

        private void RMTabControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            RootPlugin.Log("Tab PreviewKeyDown " + e.Key.ToString());

            // Arrow keys are handled only while one of the tab headers has focus, so arrows inside
            // the sub-pages are left alone.
            if (!ProgressTabButton.IsFocused && !CenterTabButton.IsFocused)
            {
                return;
            }
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                if (e.Key == Key.Right)
                {
                    RMTabIndex += 1;
                }
                if (e.Key == Key.Left)
                {
                    RMTabIndex -= 1;
                }

                // Clamping stops at the ends rather than wrapping. For example, at index 1, Right
                // gives 2, which is clamped back to 1, and TabSwitch still runs for that same tab.
                if (RMTabIndex < 0)
                {
                    RMTabIndex = 0;
                }

                if (RMTabIndex >= TabCount)
                {
                    RMTabIndex = TabCount - 1;
                }
                // RMTabIndex is updated before SelectedIndex is set, so the SelectionChanged this
                // triggers sees a match and returns, and TabSwitch runs only once.
                RMTabControl.SelectedIndex = RMTabIndex;
                RMTabControl.UpdateLayout();

                TabSwitch();
            }
        }

        private void RMTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Skips changes already handled by the key handler, and also skips reselecting the
            // current tab.
            if (RMTabControl.SelectedIndex == RMTabIndex)
            {
                return;
            }
            // A SelectedIndex of -1, which means no selection, or any index at or beyond TabCount
            // is ignored.
            if ((RMTabControl.SelectedIndex < 0) || (RMTabControl.SelectedIndex >= TabCount))
            {
                return;
            }

            RMTabIndex = RMTabControl.SelectedIndex;
            TabSwitch();
        }

        private void TabSwitch()
        {
            // The cases below match the TabItem's Name, so they must match the names of the tab
            // items.
            string currentTab = (RMTabControl.SelectedItem as TabItem).Name;
            RootPlugin.Log("Switching to tab " + currentTab);
            switch (currentTab)
            {
                case "ProgressTabButton":
                    RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_RMAstatus",
                        BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE);

                    OldProgressPage.LoadData();
                    break;
                case "CenterTabButton":
                    RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_servicelocation",
                        BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE);

                    // The flag is set before LoadData, so the center page is loaded only once for
                    // the life of this page.
                    if (CenterPageInit == false)
                    {
                        CenterPageInit = true;
                        CenterPage.LoadData();
                    }

                    break;
            }
        }

        private void ServicePage_Loaded(Object sender, RoutedEventArgs e)
        {
            // Applies the flow direction shared by CustomerSupportRoot each time the page loads,
            // so a change made elsewhere reaches this page.
            if (FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
        }

        private void ServicePage_Unloaded(Object sender, RoutedEventArgs e)
        {
        }


        public void ReloadProgressPage()
        {
            // Puts back the same progress page instance that was created in the constructor,
            // instead of building a new one.
            RepairProgressContentFrame.Content = OldProgressPage;
        }

        public void ChangeToRC()
        {
            // This triggers RMTabControl_SelectionChanged, which updates RMTabIndex and runs
            // TabSwitch unless index 1 is already current.
            RMTabControl.SelectedIndex = 1;
        }
    }
}
