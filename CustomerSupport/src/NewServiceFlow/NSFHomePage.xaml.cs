/*
 * Hosts the tabbed home page of the service flow: one tab frame shows a ContactBriveriaLobby page
 * and another a ChatHistory page, both built in the constructor. The shared CustomerSupportRoot
 * instance supplies flow direction, logging and events, and its profile-data event rebuilds the
 * history frame. Width changes switch the page among three visual states and adjust the tab header
 * margin and side patterns. The public Load methods replace the lobby in its frame with other
 * pages.
 */
using VelraLio.CustomControls.BackgroundPattern;
using VelraLio.CustomControls.IconField;
using CydaVia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// Interaction logic for NSFHomePage.xaml
    /// </summary>
    public partial class NSFHomePage : Page
    {
        /// <summary>
        /// Passed as the class label in every layout log entry written by Page_SizeChanged.
        /// </summary>
        private readonly string ClassName = "ContactBriveriaLobby";

        private CustomerSupportRoot Root;

        private ContactBriveriaLobby Lobby;

        private ChatHistory History;

        /// <summary>
        /// Starts as "NONE", which matches no state, so the first width change always applies
        /// "Full", "Normal" or "Narrow".
        /// </summary>
        private string LayoutType = "NONE";

        /// <summary>
        /// Starts as "NONE" like LayoutType and then holds "Full" or "Narrow" from the menu-width
        /// test, so each change is logged once.
        /// </summary>
        private string MenuStatus = "NONE";

        public NSFHomePage()
        {
            // Named elements from the XAML exist only after this call, so InitUI and the frame
            // assignments must follow it.
            InitializeComponent();
            Root = CustomerSupportRoot.Instance();
            InitUI();
            Lobby = new ContactBriveriaLobby();
            OnlineServiceFrame.Content = Lobby;
            History = new ChatHistory();
            ChatHistoryFrame.Content = History;
            FlowDirection = Root.FlowDirection;

            CustomerSupportRoot.SetLanguageDisplay(this);

            // Removing before adding leaves at most one copy of this page's handler on the shared
            // root's event.
            Root.ReceiveUserProfileData -= EventHandlerReceiveUserProfileData;
            Root.ReceiveUserProfileData += EventHandlerReceiveUserProfileData;
        }

        public void EventHandlerReceiveUserProfileData()
        {
            Root.Log("Reload history data");
            // Dispatcher.Invoke blocks until the UI thread has run the rebuild, whichever thread
            // raises the event. Only the frame content changes here; the history tab's visibility
            // is set in Page_Loaded.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                History = new ChatHistory();
                ChatHistoryFrame.Content = History;
            }));
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitUI()
        {
            SizeChanged += Page_SizeChanged;
            OnlineService.Header = CustomerSupport.Resources.Strings.Strings.OnlineService;
            ChatHistoryTI.Header = CustomerSupport.Resources.Strings.Strings.OnlineChatHistory_Text;
        }

        private void NSFTab_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }

        private void NSFTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 is the second tab item; the event is sent each time it becomes selected, not
            // only the first time.
            if (NSFTab.SelectedIndex == 1)
            {
                Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA_OnlineChatHistory", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", "", 1);
            }
        }

        public void ShowHistory(bool show = true)
        {
            // Hiding also removes the item from the tab control, and nothing here adds it back, so
            // a later call with true makes it visible but leaves it out of the tabs.
            ChatHistoryTI.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            if (!show)
            {
                NSFTab.Items.Remove(ChatHistoryTI);
            }
        }

        private void TitleButtonList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Root.ShowRootItemsForOnlineLabby(true);
            ShowHistory(History.HasHistory);
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Sums the widths of visible header items; a collapsed or removed item adds 0. Headers of
        /// 120 and 150 give 270.
        /// </summary>
        private double PluginMenuActualWidth()
        {
            double width = 0;
            if (OnlineService.IsVisible)
                width += OnlineService.ActualWidth;
            if (ChatHistoryTI.IsVisible)
                width += ChatHistoryTI.ActualWidth;
            return width;
        }

        private void SetTabControlLeftMargin(double value)
        {
            try
            {
                // FindName returns null when the template has no part named "HeaderPanel" or is
                // not yet applied, and that case is logged; a part of another type throws on the
                // cast and the empty catch swallows it.
                TabPanel headerPanel = (TabPanel)NSFTab.Template.FindName("HeaderPanel", NSFTab);
                if (headerPanel != null)
                {
                    // Thickness is a struct, so the margin is copied, changed and assigned back;
                    // setting headerPanel.Margin.Left directly would not compile.
                    Thickness margin = headerPanel.Margin;
                    margin.Left = value;
                    headerPanel.Margin = margin;
                }
                else
                {
                    Root.Log("Set NSF TabControl LeftMargin: Can not Find HeaderPanel");
                }
            }
            catch (Exception)
            {
            }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Above 1600 is Full, above 640 up to 1600 is Normal, and 640 or less is Narrow, so
            // 1000 gives Normal. Each branch acts only when LayoutType changes, so resizes within
            // one band do nothing. Full and Normal set the same margin and patterns.
            if (e.WidthChanged)
            {
                if (e.NewSize.Width > 1600)
                {
                    if (LayoutType != "Full")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Full", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Full", false);
                        SetTabControlLeftMargin(180);
                        NSF_LeftPattern.Visibility = System.Windows.Visibility.Visible;
                        NSFRightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;

                        LayoutType = "Full";
                    }
                }
                else if (e.NewSize.Width > 640)
                {
                    if (LayoutType != "Normal")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Normal", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Normal", false);
                        SetTabControlLeftMargin(180);
                        NSF_LeftPattern.Visibility = System.Windows.Visibility.Visible;
                        NSFRightPattern.RightPatternImageVisibility = System.Windows.Visibility.Visible;

                        LayoutType = "Normal";
                    }
                }
                else
                {
                    if (LayoutType != "Narrow")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Narrow", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Narrow", false);
                        LayoutType = "Narrow";

                        SetTabControlLeftMargin(24);
                        NSF_LeftPattern.Visibility = System.Windows.Visibility.Collapsed;
                        NSFRightPattern.RightPatternImageVisibility = System.Windows.Visibility.Collapsed;
                    }
                }

                // The menu counts as Full when the width exceeds 268 plus the visible header
                // widths. Headers of 270 give a limit of 538, so 600 is Full and 500 is Narrow.
                // The widths are read on each resize, so a tab removed by ShowHistory lowers the
                // limit.
                if (e.NewSize.Width > 268 + PluginMenuActualWidth())
                {
                    if (MenuStatus != "Full")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "MenuStatus To Full", "Page_SizeChanged");
                        MenuStatus = "Full";
                    }
                }
                else
                {
                    if (MenuStatus != "Narrow")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "MenuStatus To Narrow", "Page_SizeChanged");
                        MenuStatus = "Narrow";
                    }
                }
            }
        }

        public void LoadModelSelectionPage()
        {
            Root.Log("Load ModelSelectionPage ");
            // Navigate takes the lobby out of OnlineServiceFrame. A false result means the
            // navigation was cancelled, and that is only logged.
            bool success = OnlineServiceFrame.Navigate(new ModelSelectionPage());
            Root.Log("Load ModelSelectionPage " + (success ? "Success" : "Failed"));
        }

        public void LoadSupportCategoryPage()
        {
            Root.Log("Load SupportCategoryPage ");
            bool success = OnlineServiceFrame.Navigate(new SupportCategoryPage());
            Root.Log("Load SupportCategoryPage " + (success ? "Success" : "Failed"));
        }

        public void LoadOnlineChatPage()
        {
            Root.Log("Load OnlineChat ");
            // The URL is read from the NewServiceInfor singleton at call time, so it must be set
            // before this runs.
            string url = NewServiceInfor.Instance().OnlineChatUrl;
            bool success = OnlineServiceFrame.Navigate(new CustomerSupport.OnlineChat.ChatFrame(url));
            Root.Log("Load OnlineChat " + (success ? "Success" : "Failed"));
        }

        public void LoadServicePolicyPage()
        {
            Root.Log("Load ServicePolicyPage ");
            bool success = OnlineServiceFrame.Navigate(new ServicePolicyPage());
            Root.Log("Load ServicePolicyPage " + (success ? "Success" : "Failed"));
        }
    }
}
