/*
 * Code-behind for a page that loads a related-FAQ list once, lets the user filter it by keyword,
 * and opens a chosen entry's Url through the system launcher. On load the list comes from
 * GetRelativeFaqApi, is parsed by RelativeFaqItemParser and stored in AllRelativeFaqlist.
 * HandlerRelativeFaqData then copies a filtered and possibly shortened slice into RelativeFaqlist,
 * which the list view is bound to. Search, clear, the show-all toggle and width changes all rerun
 * that method, so the visible list always comes from AllRelativeFaqlist, the keyword box, the
 * toggle state and LayoutType. Usage events are sent on page entry, on search and when an item is
 * opened.
 */
using CydaVia;
using CydaVia.Api;
using BI.Event.Defines;
using CustomerSupport.Faq.Api;
using CustomerSupport.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Windows.Data.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation.Peers;
using System.Windows.Automation;
using TaldeNo.Utils;

namespace CustomerSupport.Faq
{
    /// <summary>
    /// MyASUSFAQPage.xaml 的互動邏輯
    /// </summary>
    public partial class MyASUSFAQPage : Page
    {
        /// <summary>
        /// Singleton root used here for region checks, logging and usage events.
        /// </summary>
        private CustomerSupportRoot RootPlugin;

        //Width DependencyProperty
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(MyASUSFAQPage), new PropertyMetadata(0.0));
        /// <summary>
        /// Set from ActualWidth on every size change, height-only changes included, before the
        /// width check returns early.
        /// </summary>
        public double WinWidth
        {
            get { return (double)GetValue(WinWidthProperty); }
            set { SetValue(WinWidthProperty, value); }
        }

        public MyASUSFAQPage()
        {
            InitializeComponent();
            this.RootPlugin = CustomerSupportRoot.Instance();
            this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            Bdr_FaqKeyword.SetPlaceHolder(CustomerSupport.Resources.Strings.Strings.FAQ_search_placeholder);
            Bdr_FaqKeyword.SetClearButtonNameProperty(CustomerSupport.Resources.Strings.Strings.ClearButtonContent);
            // The CN web-API region gets its own title; other regions put LorneTorName in place of
            // the <%TaldeNo%> placeholder.
            if (RootPlugin.WebApiRegion == "CN")
            {
                RelativeFaqTBlock.Text = CustomerSupport.Resources.Strings.Strings.CustomerSupport_RelativeFaq_CNTitle;
            }
            else
            {
                // For regions whose code starts with "ar", the name is wrapped in U+200E
                // (left-to-right mark) and U+200F (right-to-left mark).
                if(RootPlugin.CurrentRegion.StartsWith("ar"))
                    //To prevent from text panel display the wrong direction, corrected with unicode
                    RelativeFaqTBlock.Text = CustomerSupport.Resources.Strings.Strings.CustomerSupport_RelativeFaq_Title.Replace("<%TaldeNo%>", "\u200e" + CustomerSupport.Resources.Strings.Strings.LorneTorName + "\u200f");
                else
                    RelativeFaqTBlock.Text = CustomerSupport.Resources.Strings.Strings.CustomerSupport_RelativeFaq_Title.Replace("<%TaldeNo%>", CustomerSupport.Resources.Strings.Strings.LorneTorName);
            }
            ShowRelativeFaqCheckBtn.Content = CustomerSupport.Resources.Strings.Strings.Checkbox_Show_All;
            // Gives the toggle an automation name that matches its starting state before any data
            // arrives.
            SetRelativeCheck();
            // Passing true for handledEventsToo means wheel events that the list view handles
            // itself still scroll the outer FaqSv viewer.
            RelativeFaqListLv.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(RelativeListView_MouseWheel), true);
            // Binding once is enough because later updates clear and refill this same collection
            // rather than replacing it.
            RelativeFaqListLv.ItemsSource = RelativeFaqlist;
        }

        private void RelativeListView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;
            if (FaqSv != null)
            {
                // Delta is positive when the wheel turns away from the user, so subtracting it
                // scrolls up; for example, Delta 120 at offset 300 moves the view to 180.
                FaqSv.ScrollToVerticalOffset(FaqSv.VerticalOffset - e.Delta);
            }
        }

        /// <summary>
        /// The visible subset of AllRelativeFaqlist; only HandlerRelativeFaqData changes its
        /// contents.
        /// </summary>
        private CustomObservableCollection<RelativeFaqItem> RelativeFaqlist = new CustomObservableCollection<RelativeFaqItem>();

        /// <summary>
        /// The full, unfiltered list from the last load; only ShowDefaultRelativeList replaces it.
        /// </summary>
        private List<RelativeFaqItem> AllRelativeFaqlist = new List<RelativeFaqItem>();
        /// <summary>
        /// Holds "None", "Full", "Normal" or "Narrow". It starts at "None", so the first width
        /// change always applies a layout.
        /// </summary>
        private string LayoutType = "None";
        /// <summary>
        /// Rows shown while collapsed: 2 in the Narrow layout and 4 in every other layout, "Full"
        /// and "None" included.
        /// </summary>
        enum ListCount
        {
            Narrow = 2,
            Normal = 4,
            All = -1,
        }

        /// <summary>
        /// Drops the bottom border only when the box is still empty, which undoes the hover border
        /// set in MouseEntered.
        /// </summary>
        private void Bdr_FaqKeyword_MouseExited(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Bdr_FaqKeyword.GetInputString()))
            {
                Bdr_FaqKeyword.BorderThickness = new Thickness(0, 0, 0, 0);
            }
        }
        /// <summary>
        /// Only Return starts a search; typing alone does not refilter the list.
        /// </summary>
        private void Tbx_FaqKeyword_KeyDownAsync(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                HandlerKeywordAsync();
            }
        }
        /// <summary>
        /// Filters first, then sends the search event; if either step fails, the error is logged
        /// with FAQ_Commonquestion_00 and not rethrown.
        /// </summary>
        public void HandlerKeywordAsync()
        {
            try
            {
                HandlerRelativeFaqData();
                RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_TaldeNo_Search_Filter", BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
            }
            catch (Exception ex)
            {
                RootPlugin.LogException(ex, "HandlerKeywordAsync ");
                RootPlugin.LogError(ErrorCode.FAQ_Commonquestion_00, "HandlerKeywordAsync");
            }
        }
        /// <summary>
        /// A null or "" keyword keeps every item. Any other keyword, a whitespace-only one
        /// included, keeps only items whose Name contains it, ignoring case.
        /// </summary>
        public void HandlerRelativeFaqData()
        {
            StringComparison comparsion = StringComparison.OrdinalIgnoreCase;
            List<RelativeFaqItem> keywordlist = new List<RelativeFaqItem>();
            if (string.IsNullOrEmpty(Bdr_FaqKeyword.GetInputString()))
            {
                keywordlist.Clear();
                keywordlist.AddRange(AllRelativeFaqlist);
            }
            else
            {
                foreach (var item in AllRelativeFaqlist)
                {
                    if (item.Name.Contains(Bdr_FaqKeyword.GetInputString(), comparsion))
                    {
                        keywordlist.Add(item);
                    }
                }
            }
            // Collapsed: take the first 4 matches, or 2 in Narrow, or fewer when fewer matched.
            // For example, 3 matches in Normal show 3, and 7 matches in Narrow show 2.
            if (ShowRelativeFaqCheckBtn.IsExpanded == false)
            {
                List<RelativeFaqItem> list = new List<RelativeFaqItem>();
                int count = (int)ListCount.Normal;
                if (LayoutType == "Narrow")
                {
                    count = (int)ListCount.Narrow;
                }
                if (keywordlist.Count < count)
                {
                    count = keywordlist.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    var item = keywordlist[i];
                    list.Add(item);
                };
                RelativeFaqlist.Clear();
                RelativeFaqlist.AddRange(list);
            }
            else
            {
                // Expanded: show every match.
                RelativeFaqlist.Clear();
                RelativeFaqlist.AddRange(keywordlist);
            }
            // The no-data layout covers both an empty source list and a keyword with no matches;
            // Hidden keeps its layout space reserved, unlike Collapsed.
            if (RelativeFaqlist.Count == 0)
                RelativeNoDataLayout.Visibility = System.Windows.Visibility.Visible;
            else
                RelativeNoDataLayout.Visibility = System.Windows.Visibility.Hidden;
        }

        private void Btn_Search_Click(object sender, EventArgs e)
        {
            HandlerKeywordAsync();
        }
        private void Bdr_FaqKeyword_MouseEntered(object sender, MouseEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Bdr_FaqKeyword.GetInputString()))
            {
                Bdr_FaqKeyword.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }
        
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
        }

        /// <summary>
        /// The flag flips first so that both the automation name and the row limit read the new
        /// state.
        /// </summary>
        private void ShowRelativeFaqCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            ShowRelativeFaqCheckBtn.IsExpanded = !ShowRelativeFaqCheckBtn.IsExpanded;
            SetRelativeCheck();
            HandlerRelativeFaqData();
        }
        /// <summary>
        /// Must run after each IsExpanded change so the accessible name matches what the toggle
        /// will do next.
        /// </summary>
        private void SetRelativeCheck()
        {
            if (ShowRelativeFaqCheckBtn.IsExpanded == true)
            {
                AutomationProperties.SetName(ShowRelativeFaqCheckBtn, CustomerSupport.Resources.Strings.Strings.ExpandStr);
            }
            else
            {
                AutomationProperties.SetName(ShowRelativeFaqCheckBtn, CustomerSupport.Resources.Strings.Strings.CollapseStr);
            }
        }

        /// <summary>
        /// Passes null event args, which is enough because the handler reads only the list view's
        /// SelectedItem.
        /// </summary>
        private void RelativeFaqList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                RelativeFaqList_SelectionChanged(sender, null);
            }
        }

        /// <summary>
        /// Opens the selected item's Url and shows the no-response dialog when the launcher reports
        /// false, then sends a usage event named after the FAQ id taken from that Url; any
        /// exception is only logged.
        /// </summary>
        private async void RelativeFaqList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                RelativeFaqItem item;
                item = (RelativeFaqItem)RelativeFaqListLv.SelectedItem;
                if (item != null)
                {
                    var result = Windows.System.Launcher.LaunchUriAsync(new Uri(item.Url)); 
                    if (await result == false)
                    {
                        await MsgDialogCreator.ShowServerNoRespDialog();
                    }                    
                }
                var faqid = FAQUtils.GetFAQId(item.Url);
                RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, string.Format("FAQ_TaldeNo_{0}", faqid), BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
                item = null;
            }
            catch (Exception ex)
            {
                RootPlugin.LogException(ex, "Show FAQ TaldeNo Item ");
            }
        }

        /// <summary>
        /// Mouse-up also opens the selection, so clicking a row that is already selected opens it
        /// again without a selection change.
        /// </summary>
        private void RelativeFaqList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            RelativeFaqList_SelectionChanged(sender, null);
        }

        

        #region Event Handler
        /// <summary>
        /// Widths above 1600 use Full, widths above 640 up to 1600 use Normal, and 640 or less use
        /// Narrow; for example, 1000 gives Normal and 640 gives Narrow. Work runs only when the
        /// layout type actually changes.
        /// </summary>
        private void MyASUSFAQMain_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            WinWidth = ActualWidth;
            if (!e.WidthChanged) return;
            double dWidth = e.NewSize.Width;

            if (dWidth > 1600.0d)
            {
                if (LayoutType != "Full")
                {
                    LayoutType = "Full";
                    RightPattern.RightPatternImageVisibility = Visibility.Visible;
                    ShowRelativeFaqCheckBtn.Margin = new Thickness(0, 0, 40, 0);
                    DisplayIconAndLeft(true);
                }
            }
            else if (dWidth > 640.0d)
            {
                if (LayoutType != "Normal")
                {
                    LayoutType = "Normal";
                    DisplayIconAndLeft(true);
                    // Normal and Narrow refilter because each sets a different collapsed row
                    // count.
                    HandlerRelativeFaqData();
                    RightPattern.RightPatternImageVisibility = Visibility.Visible;
                    ShowRelativeFaqCheckBtn.Margin = new Thickness(0, 0, 40, 0);
                }
            }
            else
            {
                if (LayoutType != "Narrow")
                {
                    LayoutType = "Narrow";
                    DisplayIconAndLeft(false);
                    HandlerRelativeFaqData();
                    RightPattern.RightPatternImageVisibility = Visibility.Collapsed;
                    ShowRelativeFaqCheckBtn.Margin = new Thickness(0, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Only the title icon changes here; it is hidden in the Narrow layout and shown in the
        /// others.
        /// </summary>
        private void DisplayIconAndLeft(bool bShow)
        {
            if (bShow)
            {
                titleIcon.Visibility = Visibility.Visible;
            }
            else
            {
                titleIcon.Visibility = Visibility.Collapsed;
            }
        }

        #endregion

        #region RelativeFaq
        /// <summary>
        /// Replaces the full list, then redisplays it with the current keyword, toggle and layout
        /// applied.
        /// </summary>
        public void ShowDefaultRelativeList(ObservableCollection<RelativeFaqItem> list)
        {
            AllRelativeFaqlist.Clear();
            AllRelativeFaqlist.AddRange(list);
            HandlerRelativeFaqData();
        }
        #endregion

        /// <summary>
        /// Shows the progress layout while loading. A fetch or parse failure, such as the
        /// NoDataException for an empty Obj array, shows the no-data layout. The progress layout is
        /// hidden and the page-entry event is sent whether or not loading succeeds.
        /// </summary>
        private async void MyASUSFAQPage_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                PbLayout.Visibility = System.Windows.Visibility.Visible;
                JsonObject jObj = await ApiUtility.GetResults<JsonObject>(new GetRelativeFaqApi());
                ShowDefaultRelativeList(RelativeFaqItem.RelativeFaqItemParser.Execute(jObj));
                RelativeNoDataLayout.Visibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception)
            {
                RelativeNoDataLayout.Visibility = System.Windows.Visibility.Visible;
            }
            finally
            {
                PbLayout.Visibility = System.Windows.Visibility.Collapsed;
                RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_TaldeNo", BI_BEHAVIOR.EnterPage, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
            }
        }

        /// <summary>
        /// Refilters with whatever the keyword box now holds, and any error is logged instead of
        /// rethrown.
        /// </summary>
        private void Bdr_FaqKeyword_ClearButton_Click(object sender, EventArgs e)
        {
            try
            {
                HandlerRelativeFaqData();
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex, "Clear Search");
            }
        }
    }
}
