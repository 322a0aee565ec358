/*
 * Shows one category of app cards as a grid that is either collapsed to a single row or expanded
 * to show every row. When the control loads, it sets the localized category title and the
 * accessibility names. The toggle button's click handler and the size-changed handler both work
 * out how many 230-pixel slots fit across the grid. From that count they either size the control
 * to fit every row or fix it to one row and collapse the cards beyond it. Both rely on
 * StretchControl.IsExpanded as shared state, and the unload handler detaches every handler and
 * clears the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Markup;
using VelraLio;
using VelraLio.CustomControls.ExpandAllButton;
using LorneTor.ZalreRio;
using AppDeals.Utils;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using GiftBox.Common;

namespace AppDeals.Control
{
    /// <summary>
    /// ExclusiveItemContainer.xaml 的互動邏輯
    /// </summary>
    public sealed partial class ExclusiveItemContainer : UserControl, IDisposable
    {
        /// <summary>
        /// 定義收合的清單
        /// </summary>
        private List<AppItem> CollapseList = new List<AppItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ExclusiveItemContainer"/> class.
        /// </summary>
        public ExclusiveItemContainer()
        {
            InitializeComponent();
            this.Loaded += StoreExclusiveItemContainerLoaded;
            this.Unloaded += StoreExclusiveItemContainerUnLoaded;
            SizeChanged += StoreExclusiveItemContainerSizeChanged;
            StretchControl.Click += OnStretchControlEvent;
        }

        /// <summary>
        /// 初始事件處理
        /// </summary>
        private void StoreExclusiveItemContainerLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The DataContext is expected to be an AppFeedItem; any other value leaves the
                // title, automation name and toggle untouched.
                AppFeedItem container = DataContext as AppFeedItem;
                if (container != null)
                {
                    AppCategoryName.Text = GetMultiLanguageCategoryName(container.CurrentAppFeedMetadata.Title);

                    StoreExclusiveAppGridView.SetValue(AutomationProperties.NameProperty, AppCategoryName.Text);

                    StretchControl.IsEnabled = true;
                    // The Tag is built as three comma-separated parts: the category title, the
                    // "show all" text, and the expand or collapse text matching the current
                    // IsExpanded state.
                    StretchControl.Tag = AppCategoryName.Text + "," + AppDeals.Resources.Resource.Showall + ",";
                    StretchControl.Tag += StretchControl.IsExpanded ? AppDeals.Resources.Resource.ExpandAllExpand : AppDeals.Resources.Resource.ExpandAllCollapse;
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "StoreExclusiveItemContainerLoaded");
            }
        }

        /// <summary>
        /// 按鈕卸載事件處理
        /// </summary>
        private void StoreExclusiveItemContainerUnLoaded(object sender, RoutedEventArgs e)
        {
            // Handlers are removed in the reverse of the order the constructor added them,
            // including Loaded and Unloaded themselves, so a later reload of the same instance
            // gets no handlers back.
            StretchControl.Click -= OnStretchControlEvent;
            SizeChanged -= StoreExclusiveItemContainerSizeChanged;
            this.Loaded -= StoreExclusiveItemContainerLoaded;
            this.Unloaded -= StoreExclusiveItemContainerUnLoaded;
            DataContext = null;

            if (StoreExclusiveAppGridView.Items != null)
            {
                StoreExclusiveAppGridView.ItemsSource = null;
            }

            // Dispose here only calls GC.SuppressFinalize and releases nothing else.
            Dispose();
        }

        /// <summary>
        /// 收合/展開按鈕事件處理
        /// </summary>
        private void OnStretchControlEvent(object sender, RoutedEventArgs e)
        {
            AppFeedItem cur_category = DataContext as AppFeedItem;
            if (cur_category == null)
            {
                return;
            }

            // IsExpanded is flipped before the layout checks, so the branches below test the new
            // state. The Tag is rebuilt to match it.
            StretchControl.IsExpanded = !StretchControl.IsExpanded;
            StretchControl.Tag = AppCategoryName.Text + "," + AppDeals.Resources.Resource.Showall + ",";
            StretchControl.Tag += StretchControl.IsExpanded ? AppDeals.Resources.Resource.ExpandAllExpand : AppDeals.Resources.Resource.ExpandAllCollapse;

            // One card slot is 230 pixels wide after a 2 pixel margin, so a 922 pixel grid gives
            // (920 / 230) = 4 slots per row. A width under 232 still counts as 1 slot.
            int lNum = Math.Max(1, (int)((StoreExclusiveAppGridView.RenderSize.Width - 2) / 230));

            // The layout counts one slot more than there are apps. If all of those slots fit in a
            // single row, there is nothing to expand, so the state is forced back to collapsed and
            // no sizes change. Example: 4 slots per row and 3 apps gives 4 >= 4.
            if (lNum >= cur_category.AppList.Count + 1)
            {
                StretchControl.IsExpanded = false;
                return;
            }

            if ((cur_category.AppList.Count + 1) > lNum && StretchControl.IsExpanded)
            {
                // Example: 922 px wide gives 4 slots per row. With 9 apps there are 10 slots, and
                // 10 % 4 = 2, so remainder is 1. Rows are 10 / 4 + 1 = 3, Height becomes 3 * 152 +
                // 44 = 500, and the grid gets 466.
                int remainder = ((cur_category.AppList.Count + 1) % lNum) > 0 ? 1 : 0;
                for (int i = 0; i < StoreExclusiveAppGridView.Items.Count; i++)
                {
                    (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem).Visibility = Visibility.Visible;
                }
                Height = (((cur_category.AppList.Count + 1) / lNum + remainder) * 152) + 44;
                StoreExclusiveAppGridView.Height = Height - 34;
            }
            else
            {
                // The size handler is detached while Height is changed so that this resize does
                // not run it, and it is reattached at the end of the branch.
                SizeChanged -= StoreExclusiveItemContainerSizeChanged;
                Height = 152;
                StoreExclusiveAppGridView.Height = Height;
                // Collapsed mode keeps lNum - 1 cards visible, capped at the app count. With 4
                // slots per row, cards 0 to 2 stay visible and cards from index 3 on are
                // collapsed.
                int count = (lNum - 1) > cur_category.AppList.Count ? cur_category.AppList.Count : lNum - 1;
                for (int i = 0; i < count; i++)
                {
                    (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem).Visibility = Visibility.Visible;
                }

                // ContainerFromIndex returns null for items whose containers are not generated
                // yet, and those items are skipped here.
                for (int i = count; i < cur_category.AppList.Count; i++)
                {
                    ListViewItem item = StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                    if (item != null)
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }

                SizeChanged += StoreExclusiveItemContainerSizeChanged;
            }
        }

        /// <summary>
        /// 按下任一卡片的執行處理
        /// </summary>
        /// <param name="sender">事件發動者</param>
        /// <param name="e">傳遞參數</param>
        private void OnExclusiveItemControlClick(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared, AddedItems is empty and nothing is done.
            if (e.AddedItems.Count == 0 || e.AddedItems[0] == null)
            {
                return;
            }

            // Any non-empty selection only raises the shared InternalNavigate flag; the selected
            // item itself is not used here.
            ZalreRioAdapter.Context.InternalNavigate = true;
        }

        /// <summary>
        /// 監聽尺寸有改變的處理
        /// </summary>
        /// <param name="sender">事件發動者</param>
        /// <param name="e">傳遞參數</param>
        private void StoreExclusiveItemContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Detaching at the start and reattaching in finally keeps the Height changes below
            // from running this handler again. The reattach happens on every exit path, including
            // the early return and a swallowed exception.
            SizeChanged -= StoreExclusiveItemContainerSizeChanged;
            try
            {
                AppFeedItem cur_category = DataContext as AppFeedItem;
                if (cur_category == null)
                {
                    return;
                }

                int Num = Math.Max(1, (int)((StoreExclusiveAppGridView.RenderSize.Width - 2) / 230));

                // The toggle is shown only when the apps plus one extra slot overflow a single
                // row. Example: 4 slots per row with 4 apps gives 4 <= 4, so it is visible.
                if (Num <= cur_category.AppList.Count)
                {
                    StretchControl.Visibility = Visibility.Visible;
                }
                else
                {
                    StretchControl.Visibility = Visibility.Collapsed;
                }

                if ((cur_category.AppList.Count + 1) > Num && StretchControl.IsExpanded)
                {
                    // Same row arithmetic as the toggle handler: rows times 152 plus 44 for the
                    // control, and 34 less for the grid.
                    int remainder = ((cur_category.AppList.Count + 1) % Num) > 0 ? 1 : 0;
                    Height = (((cur_category.AppList.Count + 1) / Num + remainder) * 152) + 44;
                    StoreExclusiveAppGridView.Height = Height - 34;
                    for (int i = 0; i < StoreExclusiveAppGridView.Items.Count; i++)
                    {
                        (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem).Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // In the collapsed layout the grid is one 152-pixel row tall and the control
                    // is 196 tall.
                    StoreExclusiveAppGridView.Height = 152;
                    Height = 196;
                    int count = (Num - 1) > cur_category.AppList.Count ? cur_category.AppList.Count : Num - 1;
                    for (int i = 0; i < count; i++)
                    {
                        (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem).Visibility = Visibility.Visible;
                    }

                    for (int i = count; i < cur_category.AppList.Count; i++)
                    {
                        (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem).Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                SizeChanged += StoreExclusiveItemContainerSizeChanged;
            }
        }

        /// <summary>
        /// 取得分類的多國語言名稱
        /// </summary>
        /// <param name="name">分類名稱</param>
        /// <returns>多國語言分類名稱</returns>
        private string GetMultiLanguageCategoryName(string name)
        {
            string MultiName = string.Empty;
            // A null or empty name returns an empty string, and no resource lookup is made.
            if (string.IsNullOrEmpty(name))
            {
                return MultiName;
            }

            try
            {
                ResourceManager rm = new ResourceManager("AppDeals.Resources.Resource", typeof(AppDeals.Resources.Resource).Assembly);
                // The key is the name with spaces turned into underscores plus "CategoryText". For
                // example, "Top Picks" looks up "Top_PicksCategoryText".
                MultiName = rm.GetString(name.Replace(' ', '_') + "CategoryText");
                if (string.IsNullOrEmpty(MultiName))
                {
                    // A missing resource falls back to the untranslated name, and so does an
                    // exception, which is also logged.
                    MultiName = name;
                }
            }
            catch (Exception ex)
            {
                MultiName = name;
                MiscUtils.WriteExceptionLog(ex, string.Empty, "GetMultiLanguageCategoryName");
            }

            return MultiName;
        }

        /// <summary>
        /// 釋放
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, string.Empty, "Dispose");
            }
        }

        /// <summary>
        /// the event of preview KeyDown (for enter key)
        /// </summary>
        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are handled only when the ListViewItem itself has focus, not one of its
            // children.
            if (!(sender as ListViewItem).IsFocused)
            {
                return;
            }

            // ImeProcessed is accepted alongside Return so that Enter still opens the card while
            // an input method editor is handling keys.
            if (e.Key == Key.Return ||
                e.Key == Key.ImeProcessed)
            {
                // The detail page gets the current style and theme, and its navigation handler is
                // set up, before Navigate is called. The item's content goes along as the
                // navigation state.
                StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
                StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, (sender as ListViewItem).Content);
                // The AppID is taken from the item's content cast to AppItem, forming
                // "DetailPage:" plus the id.
                AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + ((sender as ListViewItem).Content as AppItem).AppID);
            }
        }
    }
}
