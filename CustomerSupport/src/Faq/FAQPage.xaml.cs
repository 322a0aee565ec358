/*
 * Shows the FAQ list for the current model with keyword search, a popular/latest sort, a show-all
 * toggle, width-based layouts and paged loading on scroll. Page_Loaded subscribes to the
 * presenter's events and asks it for the first list. Results come back through those events:
 * ShowDefaultList replaces AllFaqlist, and HandlerFaqData copies either a short prefix or all of
 * it into Faqlist, which the list control displays. While the list is expanded, scrolling past 70%
 * asks the presenter for more, guarded by LoadingLock until ReleaseLoadingLock or StopLoadingData
 * runs. Selecting an item opens its URL and sends a BI event tagged with the last URL segment.
 */
using VelraLio.CustomControls.CustomScrollViewer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using TaldeNo.Utils;
using BI.Event.Defines;
using System.Windows.Automation;
using VelraLio.CustomControls.DropDownMenu;

namespace CustomerSupport.Faq
{
    /// <summary>
    /// FAQPage.xaml 的互動邏輯
    /// </summary>
    public partial class FAQPage : Page
    {
        #region init
        public FAQPage()
        {
            InitializeComponent();

            // Root is the shared support instance; later steps use it for logging and BI events.
            this.Root = CustomerSupportRoot.Instance();
            this.Root.Log("Initial Old FAQ");

            FlowDirection = CustomerSupportRoot.CurrentFlowDirection;

            this.Bdr_FaqKeyword.SetPlaceHolder(CustomerSupport.Resources.Strings.Strings.FAQ_search_placeholder);
            this.Bdr_FaqKeyword.SetClearButtonNameProperty(CustomerSupport.Resources.Strings.Strings.ClearButtonContent);
           
            this.FaqSortItemList.Add(new FaqSortItem(CustomerSupport.Resources.Strings.Strings.FAQ_SORT_POPULAR,"popular"));
            this.FaqSortItemList.Add(new FaqSortItem(CustomerSupport.Resources.Strings.Strings.FAQ_SORT_LATEST, "latest"));

            this.ShowFaqCheckBtn.Content = CustomerSupport.Resources.Strings.Strings.Checkbox_Show_All;
            SetFAQCheck();

            // The handler is detached while the source and initial index are set, so this setup
            // does not count as a user sort change; it is reattached afterwards.
            Cbx_FaqSort.SelectionChanged -= new SelectionChangedEventHandler(this.FaqSort_SelectionChanged);
            Cbx_FaqSort.ItemsSource = FaqSortItemList;
            // sqortListIndex starts at 1, which is the "latest" item added above and matches the
            // FaqSortSelected default.
            Cbx_FaqSort.SelectedIndex = sqortListIndex;
            Cbx_FaqSort.SelectionChanged += new SelectionChangedEventHandler(this.FaqSort_SelectionChanged);


            this.ModelTitle.Text = CustomerSupportPlugin.ModelName;

            CustomerSupportRoot.SetLanguageDisplay(this);


            // Passing true for handledEventsToo makes the handler run even after the list's own
            // scrolling has marked the wheel event handled.
            FaqList.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(ListView_MouseWheel), true);

        }


        // 防止進入這個頁面的時候滑鼠在清單上時下滑整個內容捲軸會直接快速滑到最底部
        private void RelativeListView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Same outer-scroll behaviour as ListView_MouseWheel.
            ItemsControl itemsControl = sender as ItemsControl;

            if (FaqSv != null)
            {
                FaqSv.ScrollToVerticalOffset(FaqSv.VerticalOffset - e.Delta);
            }
        }


        // 防止進入這個頁面的時候滑鼠在清單上時下滑整個內容捲軸會直接快速滑到最底部
        private void ListView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            ItemsControl itemsControl = sender as ItemsControl;

            if (FaqSv != null)
            {
                // Wheel-down gives a negative Delta, so offset 300 with Delta -120 moves the outer
                // viewer to 420.
                FaqSv.ScrollToVerticalOffset(FaqSv.VerticalOffset - e.Delta);
            }
        }

        private void SetFAQCheck()
        {
            // The accessible name follows IsExpanded, so it must be called after every toggle.
            if (ShowFaqCheckBtn.IsExpanded)
            {
                AutomationProperties.SetName(ShowFaqCheckBtn, CustomerSupport.Resources.Strings.Strings.ExpandStr);
            }
            else
            {
                AutomationProperties.SetName(ShowFaqCheckBtn, CustomerSupport.Resources.Strings.Strings.CollapseStr);
            }

        }
        #endregion init



        #region SizeChanged
        /// <summary>
        /// Narrow and Normal are how many items the collapsed list shows.
        /// </summary>
        enum ListCount {
            Narrow = 2,
            Normal = 4,
            All = -1
        };


        /// <summary>
        /// Holds the window width, refreshed on every size change.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(FAQPage), new PropertyMetadata(0.0d));
        public double WinWidth
        {
            get { return (double)base.GetValue(FAQPage.WinWidthProperty); }
            set { base.SetValue(FAQPage.WinWidthProperty, value); }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // WinWidth is refreshed on any size change, while the layout is only recomputed when
            // the width itself changed.
            WinWidth = WindowWidth;
            if (e.WidthChanged)
            {
                SetLayout(e.NewSize.Width);
            }
        }

        private void SetFaqSortWidth(double width)
        {
            Cbx_FaqSort.Width = width;
        }

        private void DisplayIconAndLeft(bool bShow)
        {
            titleIcon.Visibility = bShow ? Visibility.Visible : Visibility.Collapsed;
            RightPattern.RightPatternImageVisibility = bShow ? Visibility.Visible : Visibility.Collapsed;
        }



        /// <summary>
        /// Starts as "None" so the first SetLayout call always applies one of the three layouts.
        /// </summary>
        string LayoutType = "None";
        /// <summary>
        /// Widths above 1600 give Full, above 640 Normal, otherwise Narrow. LayoutType makes each
        /// branch run only when a threshold is crossed: going from 800 to 900 does nothing, but
        /// going to 600 switches to Narrow, hides the icon, rebuilds the list with 2 items and
        /// narrows the sort box to 140.
        /// </summary>
        private void SetLayout(double NewWidth)
        {
            if (NewWidth > 1600)
            {
                if (LayoutType != "Full")
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "To Full", "SetLayout");
                    DisplayIconAndLeft(true);
                    LayoutType = "Full";
                    HandlerFaqData();
                    SetFaqSortWidth(180);
                }
            }
            else if (NewWidth > 640)
            {
                if (LayoutType != "Normal")
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "To Normal", "SetLayout");
                    LayoutType = "Normal";
                    DisplayIconAndLeft(true);
                    // Switching between Normal and Narrow changes how many items the short list
                    // shows, so the list is rebuilt here. Full uses the Normal count and is
                    // rebuilt too, since it can be reached directly from Narrow.
                    HandlerFaqData();
                    SetFaqSortWidth(180);
                }
            }
            else
            {
                if (LayoutType != "Narrow")
                {
                    CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "To Narrow", "SetLayout");
                    LayoutType = "Narrow";
                    DisplayIconAndLeft(false);
                    HandlerFaqData();
                    SetFaqSortWidth(140);
                }
            }

        }

        #endregion SizeChanged


        #region Loaded

        async private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // The page progress overlay covers the whole load and is hidden after the try block,
            // even when an exception was logged.
            PbLayout.Visibility = Visibility.Visible;
            try
            {
                AppBarLayout.Text = $"{CustomerSupport.Resources.Strings.Strings.FaqQuestionBtn_Content}-{CustomerSupportPlugin.ModelName}";
                ModelTitle.Text = CustomerSupportPlugin.ModelName;

                //滑鼠滾輪往下滾
                FaqList.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(ListView_MouseWheel));
                // Removing before adding keeps a repeated Loaded from registering the wheel
                // handler twice.
                FaqList.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(ListView_MouseWheel), true);

                Bdr_FaqKeyword.SetPlaceHolder(CustomerSupport.Resources.Strings.Strings.FAQ_search_placeholder);
                Bdr_FaqKeyword.SetClearButtonNameProperty(CustomerSupport.Resources.Strings.Strings.ClearButtonContent);

                Cbx_FaqSort.ItemsSource = FaqSortItemList ;
                Cbx_FaqSort.SelectedIndex = sqortListIndex;

                // Each presenter event is unsubscribed before it is subscribed, so reloading the
                // page never stacks duplicate handlers; delegate removal matches on target and
                // method.
                presenter.ShowLoadingView -= new FaqListPresenter.ShowLoadingViewEventHandler(List_ShowLoadingView);
                presenter.ShowLoadingView += new FaqListPresenter.ShowLoadingViewEventHandler(List_ShowLoadingView);

                presenter.HideLoadingView -= new FaqListPresenter.HideLoadingViewEventHandler(List_HideLoadingView);
                presenter.HideLoadingView += new FaqListPresenter.HideLoadingViewEventHandler(List_HideLoadingView);

                presenter.ShowNoDataView -= new FaqListPresenter.ShowNoDataViewEventHandler(List_ShowNoDataView);
                presenter.ShowNoDataView += new FaqListPresenter.ShowNoDataViewEventHandler(List_ShowNoDataView);

                presenter.HideNoDataView -= new FaqListPresenter.HideNoDataViewEventHandler(List_HideNoDataView);
                presenter.HideNoDataView += new FaqListPresenter.HideNoDataViewEventHandler(List_HideNoDataView);

                presenter.HideDataView -= new FaqListPresenter.HideDataViewEventHandler(List_HideDataView);
                presenter.HideDataView += new FaqListPresenter.HideDataViewEventHandler(List_HideDataView);

                presenter.ShowDefaultList -= new FaqListPresenter.ShowDefaultListEventHandler(ShowDefaultList);
                presenter.ShowDefaultList += new FaqListPresenter.ShowDefaultListEventHandler(ShowDefaultList);

                presenter.StopLoadingData -= new FaqListPresenter.StopLoadingDataEventHandler(StopLoadingData);
                presenter.StopLoadingData += new FaqListPresenter.StopLoadingDataEventHandler(StopLoadingData);

                presenter.ShowMoreData -= new FaqListPresenter.ShowMoreDataEventHandler(ShowMoreData);
                presenter.ShowMoreData += new FaqListPresenter.ShowMoreDataEventHandler(ShowMoreData);

                presenter.ReleaseLoadingLock -= new FaqListPresenter.ReleaseLoadingLockEventHandler(ReleaseLoadingLock);
                presenter.ReleaseLoadingLock += new FaqListPresenter.ReleaseLoadingLockEventHandler(ReleaseLoadingLock);

                // Setting ItemsSource here is also what enables FaqSort_SelectionChanged, which
                // ignores changes while ItemsSource is null.
                FaqList.ItemsSource = Faqlist;

                // The presenter reports results through the events wired above rather than by a
                // return value.
                await presenter.GetModeNameAndFindDefaultList(Root,FaqKeyword,FaqSortSelected);
            }
            catch (Exception ex)
            {
                Root.LogException(ex, "FAQ Old Page loaded: ");
            }
            PbLayout.Visibility = Visibility.Collapsed;  
        }


        public void ShowMoreData(ObservableCollection<FaqItem> list)
        {
            // Appends to both the displayed list and AllFaqlist, so a later HandlerFaqData
            // call rebuilds from AllFaqlist and keeps pages loaded this way.
            AllFaqlist.AddRange(list);
            // Any new items are shown even in the collapsed view until the next rebuild.
            Faqlist.AddRange(list);
        }

        public void ReleaseLoadingLock()
        {
            // Lets the next scroll past the threshold request another page.
            LoadingLock = false;
        }

        public void StopLoadingData()
        {
            LoadingLock = true;  //後面已無資料
            // Detaching the scroll handler along with setting the lock means scrolling no longer
            // requests pages.
            FaqSv.ScrollChanged -= ScrollViewer_ScrollChanged;
        }

        public void ShowDefaultList(ObservableCollection<FaqItem> list)
        {
            FaqListGrid.Visibility = Visibility.Visible;
            // Replaces rather than appends, so a new search or sort discards earlier pages.
            AllFaqlist.Clear();
            AllFaqlist.AddRange(list);
            HandlerFaqData();
        }

        public void List_ShowNoDataView()
        {
            // Only the displayed list is cleared; AllFaqlist is left as it was.
            Faqlist.Clear();
            NoDataLayout.Visibility = Visibility.Visible;
        }

        public void List_HideNoDataView()
        {
            NoDataLayout.Visibility = Visibility.Collapsed;
        }

        public void List_HideDataView()
        {

        }

 
        public void List_HideLoadingView()
        {
            FaqPbLayout.Visibility = Visibility.Collapsed;
        }

        public void List_ShowLoadingView()
        {
            // The minimum height keeps room for the progress indicator, and the view scrolls to
            // the top because a fresh list is coming.
            FaqListGrid.MinHeight = 160;
            FaqPbLayout.Visibility = Visibility.Visible;
            FaqSv.ScrollToVerticalOffset(0);
        }




        #endregion Loaded

        #region Unloaded

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            
        }

        #endregion Unloaded

        #region keyword events
        private void Bdr_FaqKeyword_MouseExited(object sender, MouseEventArgs e)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.IN, "Bdr_FaqKeyword_MouseExited");

            // The bottom underline is removed on mouse exit only when the box is empty, and typed
            // text keeps whatever border it has.
            if (string.IsNullOrWhiteSpace(this.Bdr_FaqKeyword.GetInputString()))
            {
                Bdr_FaqKeyword.BorderThickness = new Thickness(0, 0, 0, 0);
            }

            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.OUT, "Bdr_FaqKeyword_MouseExited");
        }

        private void Bdr_FaqKeyword_MouseEntered(object sender, MouseEventArgs e)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.IN, "Bdr_FaqKeyword_MouseEntered");

            if (string.IsNullOrWhiteSpace(this.Bdr_FaqKeyword.GetInputString()))
            {
                Bdr_FaqKeyword.BorderThickness = new Thickness(0, 0, 0, 1);
            }

            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.OUT, "Bdr_FaqKeyword_MouseEntered");
        }

        private void Tbx_FaqKeyword_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.Bdr_FaqKeyword.GetInputString()))
            {
                Bdr_FaqKeyword.BorderThickness = new Thickness(0, 0, 0, 1);
            }
        }
        async private void Tbx_FaqKeyword_KeyDownAsync(object sender, KeyEventArgs e)
        {
            // Only Return starts a search; other keys only edit the text.
            if (e.Key == Key.Return)
            {
                await HandlerKeywordAsync();
            }
        }
        #endregion keyword events

        #region ScrollViewer event
        bool LoadingLock = false;
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer scrollViewer = sender as ScrollViewer;
            // For example, offset 750 over ScrollableHeight 1000 gives 0.75 and triggers loading.
            // When the content cannot scroll both are 0, and 0/0 is NaN, which compares false.
            if (scrollViewer.VerticalOffset / scrollViewer.ScrollableHeight > 0.7)
            {
                // Paging only runs in the expanded view. The lock is set before the request so
                // scroll events during it do not send it again.
                if (!LoadingLock && ShowFaqCheckBtn.IsExpanded)
                {
                    LoadingLock = true;
                    StartBgLoading();
                }
            }
        }

        private void StartBgLoading()
        {
            // Uses the keyword and sort saved by the last GetFAQData, not the current text box, so
            // text typed but not submitted does not affect paging.
            this.presenter.FindMoreData(this.FaqKeyword, this.FaqSortSelected);
        }
        #endregion ScrollViewer event

        #region Sort & Search Condition

        async private void FaqSort_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (Cbx_FaqSort.SelectedItem != null)
            {
                if (FaqList.ItemsSource != null)
                {
                    // Saving the index lets Page_Loaded restore the same selection.
                    sqortListIndex = Cbx_FaqSort.SelectedIndex;
                    await GetFAQData();
                    // Index 0 is the popular item added in the constructor, and any other index is
                    // reported as the time sort.
                    Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, sqortListIndex == 0 ? "FAQ_Device_FilterByPop" : "FAQ_Device_FilterByTime", BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
                }
            }
        }


        async private void Btn_Search_Click(object sender, EventArgs e)
        {
            await HandlerKeywordAsync();
        }



        public async Task HandlerKeywordAsync()
        {
            try
            {
                
                await GetFAQData();
                // GetFAQData logs and swallows its own exceptions, so this BI event is sent even
                // when the fetch failed.
                Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_Device_Search_Filter", BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
                
            }
            catch (Exception ex)
            {
                Root.LogException(ex, "HandlerKeywordAsync ");
                Root.LogError(ErrorCode.FAQ_Commonquestion_00, "HandlerKeywordAsync");
            }
        }
        #endregion Sort & Search Condition

        #region FaqList click
        private void FaqList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                // Enter and mouse-up both reuse the open logic with null arguments, which the
                // handler does not read.
                FaqList_SelectionChanged(sender, null);
            }

        }
        private void FaqList_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Reading SelectedItem here means clicking an already selected item opens it again.
            FaqList_SelectionChanged(sender, null);
        }

        async private void FaqList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FaqItem item = (FaqItem)FaqList.SelectedItem;
            if (item != null)
            {
                // LaunchUriAsync returns false when the launch fails, and a server-not-responding
                // dialog is shown then; the BI event below is sent either way.
                if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(item.Url)))
                {
                    await MsgDialogCreator.ShowServerNoRespDialog();
                }
                // For example, ".../faq/1234" yields "1234".
                string FAQId = FAQUtils.GetFAQId(item.Url);
                Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_Device_" + FAQId, BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, 1);
            }
        }

        #endregion FaqList click


        #region Search FAQ
        public async Task GetFAQData()
        {
            try
            {
                // The keyword and sort are stored in fields so later paging requests in
                // StartBgLoading use the same criteria.
                this.FaqKeyword = this.Bdr_FaqKeyword.GetInputString();
                // With no selected item the cast gives null, .Value throws, and the catch below
                // logs it.
                this.FaqSortSelected = ((FaqSortItem)Cbx_FaqSort.SelectedItem).Value;
                await this.presenter.FindDefaultList(FaqKeyword, FaqSortSelected,CustomerSupportPlugin.ModelName);
            }
            catch (Exception ex)
            {
                Root.LogException(ex, "GetFAQData ");
                Root.LogError(ErrorCode.FAQ_Commonquestion_00, "GetFAQData");
            }
        }

        #endregion Search FAQ



        #region Show All
        private void ShowFaqCheckBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggling comes first so SetFAQCheck and HandlerFaqData both see the new state.
            this.ShowFaqCheckBtn.IsExpanded = !ShowFaqCheckBtn.IsExpanded;
            SetFAQCheck();
            HandlerFaqData();

        }

        #endregion Show All
        /// <summary>
        /// Rebuilds Faqlist from AllFaqlist. When collapsed it takes the first min(limit,
        /// AllFaqlist.Count) items, where the limit is 2 in Narrow and 4 otherwise: Narrow with 3
        /// items shows 2, Normal with 3 shows all 3. When expanded it copies everything.
        /// </summary>
        public void HandlerFaqData()
        {
            if (ShowFaqCheckBtn.IsExpanded == false)
            {
                List<FaqItem> filterData = new List<FaqItem>();
                int count = (int)ListCount.Normal;
                if (LayoutType == "Narrow")
                {
                    count = (int)ListCount.Narrow;
                }
                if (AllFaqlist.Count<count)
                {
                    count = AllFaqlist.Count;
                }
                for (int i = 0; i < count; i++)
                {
                    FaqItem item = AllFaqlist[i];
                    filterData.Add(item);
                }
                Faqlist.Clear();
                Faqlist.AddRange(filterData);
            }
            else
            {
                Faqlist.Clear();
                Faqlist.AddRange(AllFaqlist);
            }
        }

        /// <summary>
        /// Source tag for the MetroEventSource log calls in this class.
        /// </summary>
        private const string ClassName = "FAQOldPage";
        CustomerSupportRoot Root;

        /// <summary>
        /// Faqlist is bound to the list control; AllFaqlist holds every item fetched so far.
        /// </summary>
        CustomObservableCollection<FaqItem> Faqlist = new CustomObservableCollection<FaqItem>();
        List<FaqItem> AllFaqlist = new List<FaqItem>();

        FaqListPresenter presenter = new FaqListPresenter();
        /// <summary>
        /// FaqSortSelected and FaqKeyword are the criteria of the last fetch and are passed
        /// unchanged to Page_Loaded's first request and to paging.
        /// </summary>
        string FaqSortSelected = "latest";

        List<FaqSortItem> FaqSortItemList = new List<FaqSortItem>();
        int sqortListIndex = 1;
        string FaqKeyword = "";
    }

    internal class FAQUtils
    {
        /// <summary>
        /// Returns the text after the last '/', or the whole string when there is none. A null Url
        /// throws inside the try, so the error is logged and "WrongID" is returned.
        /// </summary>
        public static string GetFAQId(string Url)
        {
            try
            {
                int index = Url.LastIndexOf("/");
                if (index != -1)
                {
                    return Url.Substring(index+1);
                }
                else
                {
                    return Url;
                }
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex,"GetFAQId "+Url);
                return "WrongID";
            }
        }
    }

    /// <summary>
    /// Plain data holder with an id, a title, a description and an image path.
    /// </summary>
    internal class FAQTypeItem
    {
        public int Id { get;set; }
        public string TypeTitle { get; set; }
        public string Description { get; set; }

        public string ImagePath { get; set; }
    }
}
