/*
 * Renders one app card in the exclusives area of the store. On load it swaps its DataContext for
 * the matching entry in the shared app list and uses that entry for everything else. The
 * background comes from the item's e_bg image, or else from one of eight colored card images
 * chosen from the AppID. It also sets the icon and narrator names and subscribes to the item's
 * status-changed event. Every layout pass repeats the fallback background, the one-time view
 * tracking and the status refresh. Clicks navigate to the detail page, the heart button adds or
 * removes the app from the tagged list with a BI event, and unloading unsubscribes and clears
 * images, handlers and DataContext.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Interop;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;
using LorneTor.ZalreRio;
using AppDeals.Utils;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using GiftBox.Common;

namespace AppDeals.Control
{
    /// <summary>
    /// ExclusiveItemControl.xaml 的互動邏輯
    /// </summary>
    public sealed partial class ExclusiveItemControl : Border, IDisposable
    {
        /// <summary>
        /// 是否已發送檢視BI
        /// </summary>
        private bool _hasViewed;
        /// <summary>
        /// Set to true once a background has been settled, either by the fallback card or by
        /// finding an e_bg image. After that, SelectTempCardPlan returns without doing anything.
        /// </summary>
        private bool _setCardPlan;

        /// <summary>
        /// 保存的App狀態
        /// </summary>
        private AppStatus _appStatus;

        /// <summary>
        /// 主卡片ImageBrush
        /// </summary>
        private ImageBrush imageBrush;

        /// <summary>
        /// 定義顯示項目代理
        /// </summary>
        /// <returns>true顯示overlay，false隱藏overlay</returns>
        public delegate bool ViewItemHandle();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusiveItemControl"/> class.
        /// </summary>
        public ExclusiveItemControl()
        {
            InitializeComponent();
            _hasViewed = false;
            _setCardPlan = false;
            // UpdateUiByAppStatus changes the glyph only when the status differs from this stored
            // value. A first status of NotInstalled therefore leaves the glyph as the markup
            // defines it.
            _appStatus = AppStatus.NotInstalled;
            imageBrush = new ImageBrush();
            this.Loaded += OnExclusiveItemControlLoaded;
            this.Unloaded += OnExclusiveItemControlUnLoaded;
            this.LayoutUpdated += UserControl_LayoutUpdated;
            this.LostMouseCapture += StoreExclusiveItemPointerExited;
        }

        /// <summary>
        /// 初始加載Store卡片處理
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        public void OnExclusiveItemControlLoaded(object sender, RoutedEventArgs e)
        {
            // The bound item is replaced by the shared list's entry for it, so status events and
            // later lookups use that instance. If no entry is found, the card is hidden and no
            // handlers are attached.
            DataContext = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(DataContext as AppItem);
            AppItem item = DataContext as AppItem;

            if (item == null)
            {
                Visibility = Visibility.Hidden;
                return;
            }

            try
            {
                if (string.IsNullOrEmpty(item.CurrentMuiData.e_bg))
                {
                    // With no e_bg image, a fallback colored card is chosen from the AppID.
                    // Otherwise the e_bg URI is loaded into the reusable brush that Dispose later
                    // clears.
                    SelectTempCardPlan(item.AppID);
                }
                else
                {
                    imageBrush.ImageSource = StoreMainPage.Instance.GetBitmapImage(new Uri(item.CurrentMuiData.e_bg));
                    mainGrid.Background = imageBrush;
                }

                if (!string.IsNullOrEmpty(item.CurrentMuiData.Icon))
                {
                    appImage.Source = StoreMainPage.Instance.GetBitmapImage(new Uri(item.CurrentMuiData.Icon));
                }
            }
            catch (Exception)
            {
            }

            ExclusiveTextBlock.Visibility = Visibility.Collapsed;
            FocusBtn.SetValue(AutomationProperties.NameProperty, item.CurrentMuiData.narrator);

            // The UI is brought in line with the current status first. The unsubscribe before
            // subscribing keeps the handler attached only once, even if Loaded runs again.
            UpdateUiByAppStatus(this, item.Status);
            item.AppStatusChangedEvent -= UpdateUiByAppStatus;
            item.AppStatusChangedEvent += UpdateUiByAppStatus;
            SetValue(AutomationProperties.NameProperty, item.CurrentMuiData.narrator);
        }

        /// <summary>
        ///按鈕卸載事件
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        public void OnExclusiveItemControlUnLoaded(object sender, RoutedEventArgs e)
        {
            AppItem item = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(DataContext as AppItem);
            if (item != null)
            {
                item.AppStatusChangedEvent -= UpdateUiByAppStatus;
            }

            Dispose();
        }

        /// <summary>
        /// 按下任一鍵的區塊(滑鼠模式)
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void FocusBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            // SummaryGrid acts as a hover overlay: it appears on mouse enter and is collapsed on
            // leave. Losing mouse capture also collapses it.
            if (SummaryGrid.Visibility == Visibility.Collapsed)
            {
                SummaryGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 離開任一鍵的區塊(滑鼠模式)
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void FocusBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Visible)
            {
                SummaryGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 滑鼠進入區塊
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void StoreExclusiveItemPointerEntered(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Collapsed)
            {
                SummaryGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 滑鼠離開區塊
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void StoreExclusiveItemPointerExited(object sender, MouseEventArgs e)
        {
            if (SummaryGrid.Visibility == Visibility.Visible)
            {
                SummaryGrid.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 監聽更新Layout的處理
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void UserControl_LayoutUpdated(object sender, object e)
        {
            try
            {
                // This runs on every layout pass of the window, so each step here is guarded. The
                // fallback and view event happen once, the event handler is re-added without
                // duplicates, and the glyph changes only when the status changes.
                AppItem item = DataContext as AppItem;
                if (item != null)
                {
                    if (string.IsNullOrEmpty(item.CurrentMuiData.e_bg))
                    {
                        SelectTempCardPlan(item.AppID);
                    }
                    else
                    {
                        // A card with e_bg already got its image at load time; marking the plan as
                        // set stops any later fallback from replacing it.
                        _setCardPlan = true;
                    }

                    IsViewed();
                    item.AppStatusChangedEvent -= UpdateUiByAppStatus;
                    item.AppStatusChangedEvent += UpdateUiByAppStatus;
                    // Exceptions here, including those from the visibility transform in IsViewed,
                    // are caught and logged below instead of escaping the layout pass.
                    UpdateUiByAppStatus(sender, item.Status);
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "UserControl_LayoutUpdated");
            }
        }

        /// <summary>
        /// 更新App顯示按鈕
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="status">按鈕狀態</param>
        private void UpdateUiByAppStatus(object sender, AppStatus status)
        {
            // A null DataContext, such as after Dispose, skips every update.
            if (DataContext == null)
            {
                return;
            }

            // The heart button's checked state and automation name are refreshed on every call,
            // even when the status is unchanged, because tagging is separate from install status.
            TagButton.IsChecked = StoreMainPage.Instance.CheckTagApp((DataContext as AppItem).AppID);
            if (TagButton.IsChecked.Value)
            {
                TagButton.SetValue(AutomationProperties.NameProperty, AppDeals.Resources.Resource.UnfavoriteText);
            }
            else
            {
                TagButton.SetValue(AutomationProperties.NameProperty, AppDeals.Resources.Resource.AddToFavorateText);
            }

            if (_appStatus == status)
            {
                return;
            }

            // The installed glyph is shown only for InstalledSame and Updatable, and hidden for
            // every other status.
            if (status == AppStatus.InstalledSame || status == AppStatus.Updatable)
            {
                AppGlyphStatus.Visibility = Visibility.Visible;
            }
            else
            {
                AppGlyphStatus.Visibility = Visibility.Collapsed;
            }

            _appStatus = status;
        }

        /// <summary>
        /// 由AppID選擇目前沒作用的卡片顏色(當APP沒給卡片資料時使用)
        /// </summary>
        /// <param name="id">App ID</param>
        private void SelectTempCardPlan(string id)
        {
            if (_setCardPlan)
            {
                return;
            }

            int idInt = 0;
            try
            {
                // An id that is not numeric or is null fails to parse and falls back to 0.
                idInt = int.Parse(id);
            }
            catch (System.Exception)
            {
                idInt = 0;
            }
            finally
            {
                _setCardPlan = true;
                // The finally block runs on both paths, picking a card file numbered (id % 8) + 1.
                // For non-negative ids that is 1 to 8; for example, id 13 gives 13 % 8 = 5, so
                // file 6. A fresh brush is made for each call rather than reusing imageBrush.
                string path = string.Format("briveria_taldeno_cards_color{0}.png", (idInt % 8) + 1);
                ImageBrush imgBrush = new ImageBrush();
                imgBrush.ImageSource = StoreMainPage.Instance.GetBitmapImage(new Uri("pack://application:,,,/BriveriaAPPDeals;component/Assets/HDCardPlan/" + path, UriKind.Absolute));
                mainGrid.Background = imgBrush;
            }
        }

        /// <summary>
        /// 釋放
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Handlers are detached, the shared brush and icon are cleared, and DataContext is
                // set to null so later status callbacks return early. This is called from the
                // Unloaded handler.
                this.Loaded -= OnExclusiveItemControlLoaded;
                this.Unloaded -= OnExclusiveItemControlUnLoaded;
                this.LayoutUpdated -= UserControl_LayoutUpdated;
                this.LostMouseCapture -= StoreExclusiveItemPointerExited;
                imageBrush.ImageSource = null;

                appImage.Source = null;               
                this.DataContext = null;
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "Dispose");
            }
        }

        /// <summary>
        /// 如果父容器可看到這卡片，就發送BI
        /// </summary>
        /// <returns>true有找父容器，false沒找到父容器</returns>
        private bool IsViewed()
        {
            // Once the view event has been sent it is never sent again for this instance, so later
            // layout passes return straight away.
            if (_hasViewed)
            {
                return _hasViewed;
            }

            // The view BI event is sent only when the whole card lies inside its window, and the
            // window name is tied to the exclusives area page.
            if (IsUserVisible(this, Window.GetWindow(this)) && !_hasViewed)
            {
                AppItem item = DataContext as AppItem;
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, item.DisplayName, BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_EXCLUSIVES_AREA, BI.Event.Defines.BI_BEHAVIOR.View, item.AppID, string.Empty, 1);
                _hasViewed = true;
            }

            return _hasViewed;
        }

        /// <summary>
        /// 顯示區塊比對
        /// </summary>
        /// <param name="element">比對的區塊</param>
        /// <param name="container">要被比對的容器</param>
        /// <returns>true就是完全被顯示，false就是沒有完全被顯示</returns>
        private static bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            // An element that is not visible returns false before any coordinate transform is
            // tried.
            if (!element.IsVisible)
            {
                return false;
            }

            //// 元素TOP LEFT與BOTTOM RIGHT
            var bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            var rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);

            //// 元素TOP LEFT與BOTTOM RIGHT,都在window範圍內才算顯示在視窗
            return rect.Contains(bounds.TopLeft) && rect.Contains(bounds.BottomRight);
        }

        /// <summary>
        /// 比對元素水平區塊有沒有在容器內
        /// </summary>
        /// <param name="element">需要比對的項目</param>
        /// <param name="container">容器</param>
        /// <returns>在不在可視範圍內</returns>
        private bool IsVisibleToUserLeftRight(FrameworkElement element, FrameworkElement container)
        {
            if (element == null ||
                container == null)
            {
                return false;
            }

            if (element.Visibility != Visibility.Visible)
            {
                return false;
            }

            Rect bound = element.TransformToVisual(container).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0, 0, container.ActualWidth, container.ActualHeight);

            // A card counts as visible horizontally when it overlaps the container and at least 75
            // percent of its width is inside. Example: a 200-wide card at left -40 has 160 / 200 =
            // 0.8 showing, so it counts. At left -60 it has 0.7, so it does not.
            if ((bound.Right > rect.Left && bound.Left < rect.Right))
            {
                if (bound.Left < rect.Left)
                {
                    if ((bound.Right - rect.Left) / bound.Width < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (bound.Right > rect.Right)
                {
                    if ((rect.Right - bound.Left) / bound.Width < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 比對元素垂直區塊有沒有在容器內
        /// </summary>
        /// <param name="element">需要比對的項目</param>
        /// <param name="container">容器</param>
        /// <returns>在不在可視範圍內</returns>
        private bool IsVisibleToUserTopBottom(FrameworkElement element, FrameworkElement container)
        {
            if (element == null ||
                container == null)
            {
                return false;
            }

            if (element.Visibility != Visibility.Visible)
            {
                return false;
            }

            Rect bound = element.TransformToVisual(container).TransformBounds(new Rect(0, 0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0, 0, container.ActualWidth, container.ActualHeight);

            // This is the same 75 percent rule applied vertically. For example, a 152-tall card
            // with 114 pixels inside gives exactly 0.75, which counts as visible.
            if ((bound.Bottom > rect.Top && bound.Top < rect.Bottom))
            {
                if (bound.Top < rect.Top)
                {
                    if ((bound.Bottom - rect.Top) / bound.Height < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else if (bound.Bottom > rect.Bottom)
                {
                    if ((rect.Bottom - bound.Top) / bound.Height < 0.75)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 按下卡片事件
        /// </summary>
        /// <param name="sender">觸發者</param>
        /// <param name="e">傳遞參數</param>
        private void FocusButtonRelease(object sender, MouseButtonEventArgs e)
        {
#pragma warning disable
            // Mouse release opens the detail page the same way the card's Click handler does.
            // Theme and navigation handler are set first, then Navigate is called with this card's
            // AppItem, then "DetailPage:" plus the AppID is sent.
            StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, this.DataContext);
            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (this.DataContext as AppItem).AppID);
#pragma warning restore
        }

        /// <summary>
        /// 按下愛心事件
        /// </summary>
        /// <param name="sender">觸發者[friend:ExclusiveItemControl.xaml]</param>
        /// <param name="e">傳遞參數</param>
        private void TagButton_Click(object sender, RoutedEventArgs e)
        {
            #pragma warning disable
            // IsChecked is read as the heart's new state. Checked adds the AppID to the tagged
            // apps and sends an ADDLIKE_ event; unchecked removes it and sends CANCELLIKE_. Both
            // events carry the display name and report the home page.
            if (TagButton.IsChecked.Value == true)
            {
                StoreMainPage.Instance.AddTagApp((this.DataContext as AppItem).AppID);
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, "ADDLIKE_" + (this.DataContext as AppItem).DisplayName, BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_HOME, BI.Event.Defines.BI_BEHAVIOR.Click, (this.DataContext as AppItem).AppID, string.Empty, 1);
            }
            else
            {
                StoreMainPage.Instance.RemoveTagApp((this.DataContext as AppItem).AppID);
                AppDealsPlugin.Instance().SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE, "CANCELLIKE_" + (this.DataContext as AppItem).DisplayName, BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_HOME, BI.Event.Defines.BI_BEHAVIOR.Click, (this.DataContext as AppItem).AppID, string.Empty, 1);
            }
            #pragma warning restore
        }

        /// <summary>
        /// 按下卡片事件
        /// </summary>
        /// <param name="sender">觸發者[friend:ExclusiveItemControl.xaml]</param>
        /// <param name="e">傳遞參數</param>
        private void FocusBtn_Click(object sender, RoutedEventArgs e)
        {
#pragma warning disable
            // Same navigation sequence as FocusButtonRelease, so a click and a mouse release both
            // lead to the same detail page.
            StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, this.DataContext);
            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + (this.DataContext as AppItem).AppID);
#pragma warning restore
        }
    }
}
