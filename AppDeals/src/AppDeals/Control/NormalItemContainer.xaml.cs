/*
 * Lays out one category row of app tiles in a list view that can either show a single row or
 * expand to show every tile. Loaded sets the localized category title and the expand button's
 * accessible text, and the button's Click switches between the two layouts. SizeChanged works out
 * how many 230-pixel tiles fit in a row and shows the expand button only when tiles overflow.
 * _bStretchControlChecked carries the chosen state across resizes. Enter on a tile opens the
 * shared detail page, and Unloaded detaches every handler and clears the data.
 */
using System;
using System.Resources;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using VelraLio.CustomControls.ExpandAllButton;
using LorneTor.ZalreRio;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using GiftBox.Common;
using AppDeals.Utils;

namespace AppDeals.Control
{
    public sealed partial class NormalItemContainer : UserControl, IDisposable
    {
        /// <summary>
        /// Expanded state last chosen through the button. The SizeChanged handler writes it back to
        /// StretchControl.IsExpanded after rebuilding the collapsed row.
        /// </summary>
        private bool _bStretchControlChecked = false;

        /// <summary>
        /// bStretchControlChecked sets the initial expanded state. The handlers attached here are
        /// detached again in the Unloaded handler.
        /// </summary>
        public NormalItemContainer(bool bStretchControlChecked = false)
        {
            this.InitializeComponent();

            this.Loaded += StoreExclusiveItemContainerLoaded;
            this.Unloaded += StoreExclusiveItemContainerUnLoaded;

            this.SizeChanged += StoreExclusiveItemContainerSizeChanged;
            StretchControl.Click += new RoutedEventHandler(this.OnStretchControlEvent);
            _bStretchControlChecked = bStretchControlChecked;
        }

        private void StoreExclusiveItemContainerLoaded(object sender, RoutedEventArgs e)
        {
            // Only an AppFeedItem data context fills in the title and enables the button; with any
            // other context both are left untouched.
            AppFeedItem item = this.DataContext as AppFeedItem;
            if (item != null)
            {
                AppCategoryName.Text = GetMultiLanguageCategoryName(item.CurrentAppFeedMetadata.Title);
                StoreExclusiveAppGridView.SetValue(AutomationProperties.NameProperty, AppCategoryName.Text);
                StretchControl.IsEnabled = true;
                // Tag is a comma-joined accessible label: the category name, the show-all text,
                // then the expand or collapse text for the current state, for example
                // "Games,<Showall>,<ExpandAllExpand>".
                StretchControl.Tag = AppCategoryName.Text + "," + Resource.Showall + ",";
                StretchControl.Tag += StretchControl.IsExpanded ? Resource.ExpandAllExpand : Resource.ExpandAllCollapse;
            }
        }

        private void StoreExclusiveItemContainerUnLoaded(object sender, RoutedEventArgs e)
        {
            // A new delegate over the same target and method compares equal to the one added in
            // the constructor, so this removes that handler.
            StretchControl.Click -= new RoutedEventHandler(this.OnStretchControlEvent);
            this.SizeChanged -= StoreExclusiveItemContainerSizeChanged;
            this.Loaded -= StoreExclusiveItemContainerLoaded;
            this.Unloaded -= StoreExclusiveItemContainerUnLoaded;
            // Clearing DataContext and ItemsSource drops this control's references to the feed
            // item and its app list.
            this.DataContext = null;
            if (StoreExclusiveAppGridView.Items != null)
            {
                StoreExclusiveAppGridView.ItemsSource = null;
            }
            Dispose();
        }

        private void OnStretchControlEvent(object sender, RoutedEventArgs e)
        {
            AppFeedItem item = this.DataContext as AppFeedItem;
            StretchControl.IsExpanded = !StretchControl.IsExpanded;
            _bStretchControlChecked = StretchControl.IsExpanded;
            if (item == null)
            {
                return;
            }
            StretchControl.Tag = AppCategoryName.Text + "," + Resource.Showall + ",";
            StretchControl.Tag += StretchControl.IsExpanded ? Resource.ExpandAllExpand : Resource.ExpandAllCollapse;
            // Tiles per row are the list width less 2 pixels, divided by a 230-pixel tile, and
            // never fewer than 1. For example, a width of 952 gives 950/230 = 4 tiles.
            int num = Math.Max(1, (int)((StoreExclusiveAppGridView.RenderSize.Width - 2.0) / 230.0));
            // When one row already holds every app there is nothing to expand, so the state is
            // forced back to collapsed.
            if (num >= item.AppList.Count)
            {
                StretchControl.IsExpanded = false;
                _bStretchControlChecked = StretchControl.IsExpanded;
                return;
            }
            if (item.AppList.Count > num && StretchControl.IsExpanded)
            {
                // num2 adds one row for a partly filled last row. For example, 10 apps at 4 per
                // row give 10/4 = 2 full rows plus 1, so 3 rows.
                int num2 = (item.AppList.Count % num > 0) ? 1 : 0;
                for (int i = 0; i < StoreExclusiveAppGridView.Items.Count; i++)
                {
                    ListViewItem listViewItem = StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                    listViewItem.Visibility = Visibility.Visible;
                }
                // The container height is the row count times the list's current rendered height,
                // plus 44, and the list gets 34 less. For example, 3 rows with the list rendering
                // 152 high give 3*152+44 = 500 for the container and 466 for the list.
                Height = (double)(item.AppList.Count / num + num2) * StoreExclusiveAppGridView.RenderSize.Height + 44.0;
                StoreExclusiveAppGridView.Height = Height - 34;
                return;
            }
            // SizeChanged is detached while the fixed height is set, so the resize it causes does
            // not rerun the size handler. It is attached again once the tiles are updated.
            this.SizeChanged -= StoreExclusiveItemContainerSizeChanged;
            Height = 152.0;
            StoreExclusiveAppGridView.Height = Height;
            // Only the first min(num, count) tiles, one row, stay visible; the rest are collapsed.
            int num3 = (num > item.AppList.Count) ? item.AppList.Count : num;
            for (int j = 0; j < num3; j++)
            {
                ListViewItem listViewItem2 = (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(j) as ListViewItem);
                listViewItem2.Visibility = Visibility.Visible;
            }
            for (int k = num3; k < item.AppList.Count; k++)
            {
                ListViewItem listViewItem3 = (StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(k) as ListViewItem);
                listViewItem3.Visibility = Visibility.Collapsed;
            }
            this.SizeChanged += StoreExclusiveItemContainerSizeChanged;
        }
        /// <summary>
        /// When an item is newly selected, sets the shared InternalNavigate flag on the adapter
        /// context. A change that only removes items is ignored.
        /// </summary>
        private void OnExclusiveItemControlClick(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0 || e.AddedItems[0] == null)
                return;

            ZalreRioAdapter.Context.InternalNavigate = true;
        }

        private void StoreExclusiveItemContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                AppFeedItem item = this.DataContext as AppFeedItem;
                if (item == null)
                {
                    return;
                }
                // This count is not raised to a minimum of 1 as in the click handler. A list
                // narrower than 232 pixels gives 0, so the button shows whenever there is any app
                // and the collapsed row shows no tiles.
                int num = (int)((StoreExclusiveAppGridView.RenderSize.Width - 2.0) / 230.0);
                if (num < item.AppList.Count)
                {
                    StretchControl.Visibility = Visibility.Visible;
                }
                else
                {
                    StretchControl.Visibility = Visibility.Collapsed;
                }
                // In the expanded layout every container is made visible and the height set by the
                // click handler is kept.
                if (StretchControl.IsExpanded)
                {
                    for (int i = 0; i < StoreExclusiveAppGridView.Items.Count; i++)
                    {
                        ListViewItem listViewItem = StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                        listViewItem.Visibility = Visibility.Visible;
                    }
                    return;
                }
                // The collapsed layout uses fixed sizes: a 152-pixel list inside a 196-pixel
                // container.
                StoreExclusiveAppGridView.Height = 152.0;
                Height = this.Height = 196.0;
                int num2 = (num > item.AppList.Count) ? item.AppList.Count : num;
                for (int j = 0; j < num2; j++)
                {
                    ListViewItem listViewItem2 = StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(j) as ListViewItem;
                    listViewItem2.Visibility = Visibility.Visible;
                }
                for (int k = num2; k < item.AppList.Count; k++)
                {
                    ListViewItem listViewItem3 = StoreExclusiveAppGridView.ItemContainerGenerator.ContainerFromIndex(k) as ListViewItem;
                    listViewItem3.Visibility = Visibility.Collapsed;
                }
                // Restores the user's chosen expanded state after the collapsed row is rebuilt.
                StretchControl.IsExpanded = _bStretchControlChecked;
            }
            catch (Exception ex)
            {
                // A container that has not been generated yet comes back null from
                // ContainerFromIndex and throws when its Visibility is set. The exception is
                // logged and the rest of the layout work is skipped.
                MiscUtils.WriteExceptionLog(ex, string.Empty, "StoreExclusiveItemContainerSizeChanged");
            }
        }
        private string GetMultiLanguageCategoryName(string name)
        {
            string retval = "";
            if (string.IsNullOrEmpty(name))
            {
                return retval;
            }

            try
            {
                // Looks up the localized text by key. Spaces in the title become underscores and
                // "CategoryText" is appended, so "Top Free" becomes "Top_FreeCategoryText". A
                // missing key or a failed lookup falls back to the raw title.
                System.Resources.ResourceManager resMan = new System.Resources.ResourceManager(typeof(AppDeals.Resources.Resource).FullName, typeof(Resource).Assembly);
                retval = resMan.GetString(name.Replace(' ', '_') + "CategoryText");

                if (string.IsNullOrEmpty(retval))
                {
                    retval = name;
                }
            }
            catch (Exception ex)
            {
                retval = name;
                MiscUtils.WriteExceptionLog(ex, string.Empty, "GetMultiLanguageCategoryName");
            }

            return retval;
        }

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

        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            System.Windows.Controls.ListViewItem listViewItem = sender as System.Windows.Controls.ListViewItem;
            // Acts only when the tile itself has focus, not one of its child elements.
            if (!listViewItem.IsFocused) return;

            if (e.Key == Key.Return || e.Key == Key.ImeProcessed)
            {
                // Before navigating, the shared detail page gets the main page's current style and
                // theme and the main frame's navigation service. The tile's content is passed as
                // the navigation's extra data.
                AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(AppDeals.PageTemplate.StoreMainPage.Instance._Style, AppDeals.PageTemplate.StoreMainPage.Instance._Theme);
                AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                ZalreRioAdapter.Context.AppMainFrame.Navigate(AppDeals.PageTemplate.StoreMainPage.Instance._StoreAppDetailPage, (sender as System.Windows.Controls.ListViewItem).Content);

                // Sends "DetailPage:" plus the app ID to the plugin's SendBackwardButton.
                AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + ((sender as System.Windows.Controls.ListViewItem).Content as AppItem).AppID);
            }
        }
    }
}
