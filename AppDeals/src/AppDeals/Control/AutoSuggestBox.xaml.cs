/*
 * Implements a search box with a popup of suggestions and navigation to a search results page. On
 * each key release it rebuilds the suggestion list from app display names and category keys that
 * start with the typed text, sizes the popup to the number of matches, and reattaches window move
 * and resize handlers so the popup follows the window. A query is submitted by Return, the search
 * icon or choosing a suggestion. Submitting checks connectivity, refreshes the product feed when
 * the download queue is empty, then builds the result set and navigates to the results page. If a
 * check fails it navigates to the main page instead. A layout-width threshold switches the control
 * between two named visual states.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AppDeals.PageTemplate;
using AppDeals.Resources;
using AppDeals.Utils;
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using CommonLib;
using GiftBox.Common;
using Windows.Storage;
using GiftBox.Backend.ProtoBufSerializer;

namespace AppDeals.Control
{
    public partial class AutoSuggestBox : UserControl, IDisposable
    {
        // Tasks for get server recorders
        CancellationTokenSource _tokenSource = null;
        /// <summary>
        /// Replaced by the token of a fresh source on each submitted search, and checked after
        /// every feed-fetch attempt to stop the retry loop early.
        /// </summary>
        CancellationToken _cancelToken = new CancellationToken();
        private enum VisualStates
        {
            /// <summary>
            /// Starting at None, which matches neither real state, makes the first resize always
            /// apply a visual state.
            /// </summary>
            None = -1,
            NarrowStates,
            MiddleStates
        }
        private VisualStates _visualStates = VisualStates.None;
        /// <summary>
        /// Upper bound on feed-fetch attempts per search when the download queue is empty.
        /// </summary>
        private readonly int MaxRetryCount = 30;
        CancellationTokenSource _tokenMitigationSource = null;
        CancellationToken _cancelMitigationToken = new CancellationToken();

        /// <summary>
        /// The Windows wininet call reports whether the machine has a connection; the flags written
        /// to the out parameter are discarded by the caller.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);

        public AutoSuggestBox()
        {
            this.InitializeComponent();
            this.Loaded += this.OnAutoSuggestBoxLoad;
            this.Unloaded += this.OnAutoSuggestBoxUnload;
            // The singleton's event holds a delegate to this control until Dispose removes it, so
            // layout changes keep reaching the control after it unloads.
            StoreMainPage.Instance.LayoutChanged += AutoSuggestBoxSizeChanged;
        }

        private void OnAutoSuggestBoxLoad(object sender, RoutedEventArgs e)
        {
            // Each load starts with an empty box, which also makes the text-changed handler show
            // the placeholder.
            this.textBox.Text = "";
            this.SearchBtn.SetValue(AutomationProperties.NameProperty, Resource.SearchonGIFTBOX);
        }

        private void OnAutoSuggestBoxUnload(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Undoes every subscription made here, in the constructor and in the key handler; the
        /// window handlers can only be removed while the control is still attached to a window.
        /// </summary>
        public void Dispose()
        {
            this.Loaded -= this.OnAutoSuggestBoxLoad;
            this.Unloaded -= this.OnAutoSuggestBoxUnload;
            StoreMainPage.Instance.LayoutChanged -= AutoSuggestBoxSizeChanged;
            Window window = Window.GetWindow(Border1);
            if (window != null)
            {
                window.LocationChanged -= MovePopup;
                window.SizeChanged -= MovePopup;
            }
            GC.SuppressFinalize(this);
        }

        public void LanguageChangeCallback()
        {
            // Refreshes the visible placeholder and the accessible name together so both follow
            // the current resource language.
            this.PlaceHolder.Text = Resource.SearchonGIFTBOX;
            this.textBox.SetValue(AutomationProperties.NameProperty, Resource.SearchonGIFTBOX);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Return starts a search but does not return, so the suggestion list below is still
            // rebuilt from the current text.
            if (e.Key == Key.Return)
            {
                this.NavigateToSearchResult();
            }
            if (e.Key == Key.Down)
            {
                // Down moves keyboard focus into the list on its first item; the container is null
                // if no item has been generated, and the null-conditional then skips the focus
                // call.
                resultStack.SelectedIndex = 0;
                (this.resultStack.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem)?.Focus();
                return;
            }

            bool isFinded = false;
            Border boder = (this.resultStack.Parent as ScrollViewer).Parent as Border;
            // Suggestions are already prefix-filtered in upper case; the loop below filters them
            // again in lower case against the sender's text.
            ObservableCollection<string> source = this.UpdateSuggestions(this.textBox.Text);
            string text = (sender as TextBox).Text;
            if (text.Length == 0)
            {
                this.resultStack.Items.Clear();
                boder.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Any non-empty text opens the popup even when nothing matches; the height set
                // below then hides the empty list.
                this.Popup1.IsOpen = true;
                boder.Visibility = Visibility.Visible;
            }
            
            this.resultStack.Items.Clear();
            foreach (string item in source)
            {
                if (item.ToLower().StartsWith(text.ToLower()))
                {
                    this.addItem(item);
                    isFinded = true;
                }
            }
            if (isFinded == true)
            {
                // Each row is 28 units plus 5 for padding, so 3 matches give 3 * 28 + 5 = 89.
                resultBorder.Height = (this.resultStack.Items.Count * 28) + 5;
            }
            else
            {
                resultBorder.Height = 0;
            }
            // These handlers are removed and attached again on every key release, so the window
            // holds one of each.
            Window window = Window.GetWindow(Border1);
            if (window != null)
            {
                window.LocationChanged -= MovePopup;
                window.SizeChanged -= MovePopup;
                window.LocationChanged += MovePopup;
                window.SizeChanged += MovePopup;
            }
        }

        /// <summary>
        /// Changing the horizontal offset and restoring it makes the popup recompute its position,
        /// so it moves with the window after a move or resize.
        /// </summary>
        public void MovePopup(object sender, EventArgs args)
        {
            double val2B = Popup1.HorizontalOffset;
            Popup1.HorizontalOffset = val2B + 1.0;
            Popup1.HorizontalOffset = val2B;
        }


        /// <summary>
        /// Rows are plain TextBlocks, which is why the selection and click handlers cast
        /// SelectedItem and the sender to TextBlock.
        /// </summary>
        private void addItem(string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Margin = new Thickness(2, 3, 2, 3);
            textBlock.Cursor = Cursors.Hand;
            this.resultStack.Items.Add(textBlock);
        }

        public void RemoveText(object sender, EventArgs e)
        {
            // Clears the literal hint text on entry; any other content, including user text, is
            // left untouched.
            if ((string)this.textBox.Text == "Enter text here...")
            {
                this.textBox.Text = "";
            }
        }

        public void AddText(object sender, EventArgs e)
        {
            // Whitespace-only text also counts as empty and is replaced by the hint.
            if (string.IsNullOrWhiteSpace(this.textBox.Text))
            {
                this.textBox.Text = "Enter text here...";
            }
        }

        private void resultStack_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return && this.resultStack.SelectedItem is TextBlock selected)
            {
                // SelectedItem is null when Return is pressed with nothing selected, and nothing
                // is then searched.
                this.textBox.Text = selected.Text;
                this.NavigateToSearchResult();
            }
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click on a row only copies its text and hides the list; it does not search, unlike
            // MouseButtonRelease.
            Border boder = (this.resultStack.Parent as ScrollViewer).Parent as Border;
            textBox.Text = (sender as TextBlock).Text;
            boder.Visibility = Visibility.Collapsed;
        }

        private void MouseButtonRelease(object sender, MouseButtonEventArgs e)
        {
            // Releasing the mouse with no row selected does nothing.
            if (!(this.resultStack.SelectedItem is TextBlock selected))
            {
                return;
            }
            this.textBox.Text = selected.Text;
            this.NavigateToSearchResult();
        }

        private void textBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The placeholder is a separate element shown only while the box is empty; emptying
            // the box also collapses the result border.
            if ((string)this.textBox.Text == "")
            {
                this.PlaceHolder.Visibility = Visibility.Visible;
                this.resultBorder.Visibility = Visibility.Collapsed;
            }
            else
            {
                this.PlaceHolder.Visibility = Visibility.Collapsed;
            }
        }

        private ObservableCollection<string> UpdateSuggestions(string queryText)
        {
            try
            {
                // Case-insensitive prefix match on app display names via ToUpper; apps without a
                // display name are skipped.
                List<string> listTmp = ((IEnumerable<AppItem>)ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values).
                        Where(item => item.DisplayName != null && item.DisplayName.ToUpper().StartsWith(queryText.ToUpper())).
                        Select(item => item.DisplayName).ToList();

                Dictionary<string, string> categoryList = ZalreRioAdapter.Context.StorexAppList.CategoryMapping;
                if (categoryList != null)
                {
                    // Category keys go through the same prefix match and are appended after app
                    // names, so a name that is both an app and a category appears twice.
                    List<string> categoryItems = ((IEnumerable<string>)categoryList.Keys).
                            Where(item => !string.IsNullOrEmpty(item) && item.ToUpper().StartsWith(queryText.ToUpper())).
                            Select(item => item).ToList();

                    if (categoryItems != null && categoryItems.Count > 0)
                    {
                        listTmp.AddRange(categoryItems);
                    }
                }

                ObservableCollection<string> ob = new ObservableCollection<string>(listTmp);
                return ob;
            }
            catch (Exception ex)
            {
                // Any failure, for example a missing product feed, is logged and yields an empty
                // list, which leaves the popup with no rows.
                MiscUtils.WriteExceptionLog(ex);
                return new ObservableCollection<string>();
            }
        }

        private SearchResultData SearchCategoryAndAppName(string queryText)
        {
            try
            {
                // An empty query returns a result object without an app list.
                if (string.IsNullOrEmpty(queryText))
                {
                    return new SearchResultData("");
                }

                SearchResultData searchResultData = new SearchResultData(queryText);
                List<AppItem> appList = new List<AppItem>();
                var CategoryList = ZalreRioAdapter.Context.StorexAppList.CategoryMapping;
                if (CategoryList != null)
                {
                    // Categories must match the query exactly, ignoring case; each match is mapped
                    // to its feed name, and every feed with that name contributes all its apps.
                    List<string> categoryItems = ((IEnumerable<string>)CategoryList.Keys).
                        Where(item => !string.IsNullOrEmpty(item) && item.ToUpper().Equals(queryText.ToUpper())).
                        Select(item => CategoryList[item]).ToList();
                    foreach (var item in categoryItems)
                    {
                        foreach (var feed in ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppFeeds)
                        {
                            if (feed.Name.Equals(item))
                            {
                                appList.AddRange(feed.AppList);
                            }
                        }
                    }
                }

                // Apps also match when the query appears anywhere, ignoring case, in the display
                // name, description, summary or exclusive text; these follow the category apps in
                // the list.
                List<AppItem> subList = ((IEnumerable<AppItem>)ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppItemList.Values).
                     Where(item => (item.DisplayName != null &&
                                    item.DisplayName.ToUpper().Contains(queryText.ToUpper()))
                                    || (item.CurrentMuiData != null && item.CurrentMuiData.Description != null && item.CurrentMuiData.Description.ToUpper().Contains(queryText.ToUpper()))
                                    || (item.CurrentMuiData != null && item.CurrentMuiData.Summary != null && item.CurrentMuiData.Summary.ToUpper().Contains(queryText.ToUpper()))
                                    || (item.CurrentMuiData != null && item.CurrentMuiData.ExclusiveText != null && item.CurrentMuiData.ExclusiveText.ToUpper().Contains(queryText.ToUpper()))).
                     ToList();
                if (subList.Count > 0)
                {
                    appList.AddRange(subList);
                }

                // Walking backwards lets RemoveAt drop an item without shifting the indexes still
                // to be visited. Pre-install apps are kept only when installed, on-demand apps
                // only when not installed.
                for (int i = appList.Count - 1; i >= 0; i--)
                {
                    if ((appList[i].DisplayCondition == Launch_Type.PRE_INSTALL && appList[i].Status != AppStatus.INSTALLED) ||
                        (appList[i].DisplayCondition == Launch_Type.ON_DEMAND && appList[i].Status == AppStatus.INSTALLED))
                    {
                        appList.RemoveAt(i);
                    }
                }

                // Duplicates are matched by display name, keeping the earlier entry, so an app
                // found through a category wins over the same app found by text.
                for (var i = 0; i < appList.Count; i++)
                {
                    for (var j = i+1; j < appList.Count; j++)
                    {
                        if (appList[i].DisplayName.Equals(appList[j].DisplayName))
                        {
                            appList.RemoveAt(j);
                        }
                    }
                }

                searchResultData.AppList = new ObservableCollection<AppItem>();

                foreach (var app in appList)
                {
                    // Each result is replaced by whatever FindAppItemInList returns for it from
                    // the app list.
                    searchResultData.AppList.Add(ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(app));
                }

                return searchResultData;
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
                // On failure null is returned and passed to the results page as its navigation
                // data.
                return null;
            }
        }

        /// <summary>
        /// Resize event which switches the search box between its narrow and middle visual states
        /// </summary>
        private void AutoSuggestBoxSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The width is truncated before the comparison: 627.9 becomes 627 and goes narrow,
            // 628.4 becomes 628 and goes middle.
            if ((int)e.NewSize.Width < 628)
            {
                // The state is applied only when it changes, so repeated resizes on one side of
                // the threshold do not replay the transition.
                if (_visualStates != VisualStates.NarrowStates)
                {
                    _visualStates = VisualStates.NarrowStates;
                    VisualStateManager.GoToElementState(this.MainGrid, "NarrowStates", true);
                }
            }
            else
            {
                if (_visualStates != VisualStates.MiddleStates)
                {
                    _visualStates = VisualStates.MiddleStates;
                    VisualStateManager.GoToElementState(this.MainGrid, "MiddleStates", true);
                }
            }
        }

        private void SearhIconClick(object sender, RoutedEventArgs e)
        {
            NavigateToSearchResult();
        }

        private async void NavigateToSearchResult()
        {
            // An empty box submits nothing, so no check, fetch or navigation runs.
            if (textBox.Text == "")
            {
                return;
            }
            bool netAvailable = NeedCheckInternetStatusAsync();
            //Check RPC connect status
            bool result = await StoreMainPage.Instance.CheckRPCConnect("AutoSuggestBox","NavigateToSearchResult");
            // With no connection or no RPC link, it returns to the main page and resets the back
            // button instead of searching.
            if (!netAvailable || !result)
            {
                StoreMainPage.Instance._StoreAppMainPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
                StoreMainPage.Instance._StoreAppMainPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
                ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppMainPage);
                AppDealsPlugin.Instance().SendResetBackwardButton();
                return;
            }

            bool getServerRecorders = false;

            _tokenSource = new CancellationTokenSource();
            _cancelToken = _tokenSource.Token;
            // The feed is refreshed only when no download is queued; otherwise the search runs on
            // the feed already loaded.
            if (DownloadQueueManager.Context.GetQueueCount() == 0) //download is not running
            {
                for (int retryCount = 0; retryCount < MaxRetryCount; retryCount++)
                {
                    // Each attempt runs on the thread pool, so the blocking reflective call and
                    // the read of its Result keep the UI thread free.
                    await Task.Run(() =>
                    {
                        try
                        {
                            //Update product feed
                            var fetchTask = ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("GetStoreRecommendAppsV2Async_Json").
                                                Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { StoreMainPage.Instance.webApiRegion });
                             
                            // The method is found and called by name, and its return value's
                            // Result property is read by reflection and cast to string.
                            string responseJson = (string)fetchTask.GetType().GetProperty("Result").GetValue(fetchTask);
                            if (responseJson != null)
                            {
                                ZalreRioAdapter.Context.StorexAppList.SetProductFeed(responseJson, StoreMainPage.Instance.language);
                                // An attempt counts as a success only when the reparsed feed has
                                // at least one app feed; otherwise the loop retries, up to
                                // MaxRetryCount times.
                                if (ZalreRioAdapter.Context.StorexAppList.ProductFeed != null && ZalreRioAdapter.Context.StorexAppList.ProductFeed.AppFeeds.Count > 0)
                                {
                                    getServerRecorders = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MiscUtils.WriteExceptionLog(ex);
                        }
                    }, _cancelToken);

                    if (_cancelToken.IsCancellationRequested || getServerRecorders)
                    {
                        break;
                    }
                }

                // After all attempts fail the error is logged and the search goes on with whatever
                // feed is loaded.
                if (!getServerRecorders)
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_GETRECOMMENDAPPS_ERROR),
                        " GetStoreRecommendAppsV2Async_Json return nothing", "NavigateToSearchResult", 405);
                }
            }

            StoreMainPage.Instance._SearchResultPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._SearchResultPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            // The search runs after the refresh so it sees the new feed, and the text is read here
            // and for the back-button message before it is cleared.
            ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._SearchResultPage, SearchCategoryAndAppName(textBox.Text));
            AppDealsPlugin.Instance().SendBackwardButton("ResultPage:" + textBox.Text);
            // Clearing the box shows the placeholder again, ready for the next query.
            textBox.Text = "";
        }

        private bool NeedCheckInternetStatusAsync()
        {
            bool blnNeedCheckInternetStatus = false;
            try
            {
                // Despite the name, the check runs synchronously; a false result is logged with an
                // error code before it is returned.
                blnNeedCheckInternetStatus = CheckInternetStatusAsync();
                if (!blnNeedCheckInternetStatus)
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE,
                            ERRORCODE.FUNC_INTERNET, ERRORCODE.FAIL_NOINTERNET_ERROR), "check internet error", "NeedCheckInternetStatusAsync", 426);
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }

            // Stays false if the check throws, so an exception counts as no connection.
            return blnNeedCheckInternetStatus;
        }

        public bool CheckInternetStatusAsync()
        {
            try
            {
                // Any exception from the native call, such as a failure to load the library, is
                // logged and reported as no connection.
                return InternetGetConnectedState(out int ed, 0);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex);
            }

            return false;
        }
    }
}
