/*
 * Hosts a horizontal strip of app screenshots with backward and forward scroll buttons, plus
 * dispatcher helper extensions. On load it builds one screenshot entry per image URL in the bound
 * AppItem and aligns the controls for right-to-left cultures. When the detail page's layout
 * changes, it works out how many screenshots fit in the new width, resizes the list, places the
 * buttons and re-scrolls. The fields _MaxContent, _CurrentIndex and _ItemsShowedCount are shared
 * by the layout, button-click, selection and public update paths, which all keep the scroll window
 * and button visibility in step.
 */
using AppDeals.PageTemplate;
using AppDeals.Resources;
using AppDeals.Utils;
using GiftBox.Common;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
namespace AppDeals.Control
{
    public partial class ScreenShotViewContainer : UserControl
    {
        /// <summary>
        /// Number of screenshot URLs in the bound data; it is refreshed on load and on every layout
        /// change, and used as the upper bound for index arithmetic.
        /// </summary>
        int _MaxContent;
        /// <summary>
        /// Index of the leftmost screenshot in the visible window; the button and selection
        /// handlers move it, and UpadteScrollButton clamps it so the window ends at the last item.
        /// </summary>
        int _CurrentIndex;
        /// <summary>
        /// How many full-size items fit across the current width (0 to 4), set by
        /// CalculateShowedCount; it stays 0 until the first layout change arrives.
        /// </summary>
        int _ItemsShowedCount;

        public ScreenShotViewContainer()
        {
            InitializeComponent();
            // Gives every generated item container the same automation name, so screen readers
            // announce each entry as a screenshot.
            ScreenShotsListView.ItemContainerStyle.Setters.Add(new Setter(AutomationProperties.NameProperty, Resource.ScreenshotsText));
            this.Loaded += new RoutedEventHandler(ScreenShotViewContainer_Loaded);
            this.Unloaded += new RoutedEventHandler(ScreenShotViewContainer_Unloaded);
            // Layout is driven by the detail page's LayoutChanged event rather than this control's
            // own size, so the width in the event args is the page's width.
            StoreAppDetailPage.Instance.LayoutChanged += new EventHandler<SizeChangedEventArgs>(ScreenShotViewContainer_SizeChanged);
        }


        #region Event Handler
        private void ScreenShotViewContainer_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // If DataContext is not an AppItem, currentData is null and the following access
                // throws; the outer catch logs it, and the list is left without items.
                var currentData = this.DataContext as AppItem;

                _MaxContent = currentData.CurrentMuiData.Content.Count;
                _CurrentIndex = 0;
                var screenShots = new List<AppItemMuiDataScreenshot>();
                for (int i = 0; i < currentData.CurrentMuiData.Content.Count; i++)
                {
                    var screenshot = new AppItemMuiDataScreenshot();
                    screenshot.URL = currentData.CurrentMuiData.Content[i];
                    
                    // The narrator list is indexed in parallel with the URL list; when it is
                    // shorter or absent, the lookup throws and the entry falls back to the generic
                    // click-to-enlarge text.
                    try
                    {
                        screenshot.Narrator = currentData.CurrentMuiData.screenshots_narrator[i];
                    }
                    catch(Exception ex)
                    {
                        screenshot.Narrator = Resource.Click2EnlargeScreenShotText;
                        MiscUtils.WriteExceptionLog(ex, "", "ScreenShotViewContainer_Loaded");
                    }

                    screenShots.Add(screenshot);
                }

                ScreenShotsListView.ItemsSource = screenShots;
                ScreenShotsListView.SetValue(AutomationProperties.NameProperty, Resource.ScreenshotsText);
                PreviousBtn.SetValue(AutomationProperties.NameProperty, Resource.PreviousImageBtn);
                NextBtn.SetValue(AutomationProperties.NameProperty, Resource.NextImageBtn);

                
                // For right-to-left cultures the buttons and list are anchored to the right edge,
                // which is why CalculateShowedCount then sets right margins instead of left ones.
                if (IsOriginalFlowDirectionRightToLeft())
                {
                    BackwardBtn.HorizontalAlignment = HorizontalAlignment.Right;
                    ForwardBtn.HorizontalAlignment = HorizontalAlignment.Right;
                    ScreenShotsListView.HorizontalAlignment = HorizontalAlignment.Right;
                }
                else
                {
                    BackwardBtn.HorizontalAlignment = HorizontalAlignment.Left;
                    ForwardBtn.HorizontalAlignment = HorizontalAlignment.Left;
                    ScreenShotsListView.HorizontalAlignment = HorizontalAlignment.Left;
                }
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "ScreenShotViewContainer_Loaded");
            }
        }

        /// <summary>
        /// Returns true only when the resource culture name exactly equals one of the four listed
        /// names; any other culture, including a neutral name, counts as left-to-right.
        /// </summary>
        bool IsOriginalFlowDirectionRightToLeft()
        {
            bool result = false;
            var cult = Resource.Culture.ToString();
            if (cult == "ar-EG" || cult == "ar-AE" || cult == "ar-SA" || cult == "he-IL")
            {
                result = true;
            }
            else
            {
                result = false;
            }

            return result;
        }

        private void ScreenShotViewContainer_Unloaded(object sender, RoutedEventArgs e)
        {

            // Only tells the garbage collector to skip this object's finalizer; nothing else is
            // released when the control unloads.
            GC.SuppressFinalize(this);
        }

        private void ScreenShotViewContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                var currentData = this.DataContext as AppItem;

                _MaxContent = currentData.CurrentMuiData.Content.Count;
                // Reset before recalculating. If the width falls in no range, CalculateShowedCount
                // leaves it at 0 and the list width becomes 1.
                _ItemsShowedCount = 0;

                var newWidth = (int)e.NewSize.Width;
                
                // Dispatcher.Invoke runs the delegate synchronously on the UI thread. The layout
                // is therefore recalculated, the buttons updated and the current window scrolled
                // back into view before the selection check below runs.
                this.Dispatcher.Invoke((Action)(() =>
                {
                    try
                    {
                        CalculateShowedCount(newWidth);
                        UpadteScrollButton();
                        ScreenShotsListView.ScrollIntoView(this.ScreenShotsListView.Items[this._CurrentIndex]);
                    }
                    catch (Exception ex)
                    {
                        MiscUtils.WriteUnhandleExceptionLog(ex, "Dispatcher", "ScreenShotViewContainer_SizeChanged");
                    }
                }));

                // Called directly with null arguments to re-check, after the resize, whether the
                // selected item is still fully visible, and to correct the buttons and
                // _CurrentIndex if not.
                this.ScreenShotsListView_SelectionChanged(null, null);
            }
            catch (Exception ex)
            {
                MiscUtils.WriteExceptionLog(ex, "", "ScreenShotViewContainer_SizeChanged");
            }
        }

        /// <summary>
        /// Chooses the item template and list size from the container width. Full-size items take
        /// 432 px and the list adds 16 px on each side, so the thresholds are 464, 896, 1328 and
        /// 1760 px for 1 to 4 items. Example: a width of 1000 gives 2 items (896 ≤ 1000 &lt; 1328),
        /// a list width of 432 * 2 + 1 = 865, and a forward-button offset of 864 - 12 = 852.
        /// </summary>
        void CalculateShowedCount(int containerWidth)
        {
            int marginLeft = 16;
            int marginRight = 16;
            int itemWidth = 432; // 402 + 15 + 15 = 432
            int itemMargin = 0;
            // Extra pixel added to the computed list width.
            int walkAround = 1;

            // Small resolation
            if (containerWidth < marginLeft + marginRight + itemWidth + itemMargin)
            {
                // SmallItem.
                this.ScreenShotsListView.ItemTemplate = (DataTemplate)this.Resources["ScreenShotItemTemplateSmall"];
                // Below 464 px the small template is used, with a fixed 240 x 382 list showing
                // exactly one item, whatever _MaxContent is.
                this.ScreenShotsListView.Height = 240;
                this.ScreenShotsListView.Width = 382; // 320 + 30 + 30 = 382

                this._ItemsShowedCount = 1;
                if (IsOriginalFlowDirectionRightToLeft())
                {
                    this.BackwardBtn.Margin = new Thickness(0, 0, 364, 0);
                    this.ForwardBtn.Margin = new Thickness(0, 0, 6, 0);
                }
                else
                {
                    this.BackwardBtn.Margin = new Thickness(6, 0, 0, 0);
                    this.ForwardBtn.Margin = new Thickness(364, 0, 0, 0); // = 382 - 24 + 6 = 364 
                }
                return;
            }

            // Big resolation
            this.ScreenShotsListView.ItemTemplate = (DataTemplate)this.Resources["ScreenShotItemTemplate"];
            // Every branch below caps the count with Math.Min, so a short list is sized to its
            // real number of items. For example, 2 screenshots in a 2000 px width give 2, not 4.
            this.ScreenShotsListView.Height = 264;// 240 + 12 + 12 = 264

            if (containerWidth >= marginLeft + marginRight + itemWidth + itemMargin &&
                containerWidth < marginLeft + marginRight + (itemWidth + itemMargin) * 2)
            {
                // 1 items.    432 = width  
                this._ItemsShowedCount = Math.Min(1, this._MaxContent);
            }
            else if (containerWidth >= marginLeft + marginRight + (itemWidth + itemMargin) * 2 &&
                containerWidth < marginLeft + marginRight + (itemWidth + itemMargin) * 3)
            {
                // 2 items
                this._ItemsShowedCount = Math.Min(2, this._MaxContent);
            }
            else if (containerWidth >= marginLeft + marginRight + (itemWidth + itemMargin) * 3 &&
                containerWidth < marginLeft + marginRight + (itemWidth + itemMargin) * 4)
            {
                // 3 items
                this._ItemsShowedCount = Math.Min(3, this._MaxContent);
            }
            else if (containerWidth >= marginLeft + marginRight + (itemWidth + itemMargin) * 4)
            {
                // more than 4 items.
                this._ItemsShowedCount = Math.Min(4, this._MaxContent);  // No more than max layouts.
            }

            this.ScreenShotsListView.Width = (itemWidth + itemMargin) * this._ItemsShowedCount + walkAround;

            // Knowing the count to show. Set the position of scroll buttons. The button size is 24 x 24
            // -12 = eScrollbuttonSize / 2 = 24 / 2
            if (IsOriginalFlowDirectionRightToLeft())
            {
                // In right-to-left layouts the backward button is pushed from the right edge by
                // the width of the shown items minus half the 24 px button, mirroring the forward
                // button's left margin in the other branch.
                this.BackwardBtn.Margin = new Thickness(0, 0, itemWidth * this._ItemsShowedCount + itemMargin * (_ItemsShowedCount - 1) - 12, 0);
                this.ForwardBtn.Margin = new Thickness(0, 0, 0, 0);
            }
            else
            {
                this.BackwardBtn.Margin = new Thickness(0, 0, 0, 0);
                this.ForwardBtn.Margin = new Thickness(itemWidth * this._ItemsShowedCount + itemMargin * (_ItemsShowedCount - 1) - 12, 0, 0, 0);
            }
            
        }

        /// <summary>
        /// Hides backward at the first item and forward when the window already reaches the end. In
        /// the second case it also pulls _CurrentIndex back so the window ends on the last item.
        /// Example: 5 items, 2 shown, index 4 gives 4 + 2 ≥ 5, so the index becomes 3.
        /// </summary>
        private void UpadteScrollButton()
        {
            // Hide scroll buton if no need for scrolling.
            if (this._CurrentIndex == 0)
            {
                this.BackwardBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                this.BackwardBtn.Visibility = Visibility.Visible;
            }

            if (this._CurrentIndex + this._ItemsShowedCount < this._MaxContent)
            {
                this.ForwardBtn.Visibility = Visibility.Visible;
            }
            else
            {
                this._CurrentIndex = this._MaxContent - this._ItemsShowedCount; // Adjust the current index, when container has been resize.
                this.ForwardBtn.Visibility = Visibility.Hidden;
            }
            // Automation names append item positions to the button text: the current index for
            // backward, and the one-based position of the first item past the window for forward.
            this.BackwardBtn.SetValue(AutomationProperties.NameProperty, Resource.PreviousImageBtn + Resource.ScreenshotsText + _CurrentIndex);
            this.ForwardBtn.SetValue(AutomationProperties.NameProperty, Resource.NextImageBtn + Resource.ScreenshotsText + (_CurrentIndex + _ItemsShowedCount + 1));
        }
        
        /// <summary>
        /// Public entry used with an image path. It sets _CurrentIndex to the first screenshot
        /// whose URL equals imgPath, and leaves the index unchanged when none matches. It then sets
        /// the button state from what is actually on screen rather than from index arithmetic.
        /// </summary>
        public void UpadteScrollButton(string imgPath) 
        {
            var currentData = this.DataContext as AppItem;
            for (int i = 0; i < currentData.CurrentMuiData.Content.Count; i++)
            {
                if (currentData.CurrentMuiData.Content[i] == imgPath)
                {
                    this._CurrentIndex = i;
                    break;
                }
            }

            // Forces a layout pass so the item containers have current positions before the
            // visibility tests below measure them.
            this.ScreenShotsListView.UpdateLayout();

            // The first and last items are tested for full visibility; a partly clipped item
            // counts as not visible, so its button stays shown.
            bool isFirstVisiable = IsUserVisible((ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[0]), ScreenShotsListView);
            bool isLastVisiable = IsUserVisible((ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[_MaxContent - 1]), ScreenShotsListView);
            if (isFirstVisiable)
            {
                this.BackwardBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                this.BackwardBtn.Visibility = Visibility.Visible; 
            }

            if (isLastVisiable)
            {
                this.ForwardBtn.Visibility = Visibility.Hidden;
            }
            else
            {
                this.ForwardBtn.Visibility = Visibility.Visible;
            }

            for (int i = 0; i < _MaxContent; i++)
            {
                var item = (ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[i]);
                
                if (IsUserVisible(item, ScreenShotsListView))
                {
                    this.BackwardBtn.SetValue(AutomationProperties.NameProperty, Resource.PreviousImageBtn + Resource.ScreenshotsText + i);  
                    break;
                }
            }

            // Walks back from the last item to find the rightmost fully visible one. The forward
            // name uses i + 2, the one-based position of the next item. Index 0 is not examined by
            // this loop.
            for (int i = _MaxContent - 1; i > 0; i--)
            {
                var item = (ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[i]);

                if (IsUserVisible(item, ScreenShotsListView))
                {
                    this.ForwardBtn.SetValue(AutomationProperties.NameProperty, Resource.NextImageBtn + Resource.ScreenshotsText + (i + 2));
                    break;
                }
            }
            
        }

        /// <summary>
        /// Steps the window one item left, clamped at 0. It selects the new leftmost item, which
        /// raises SelectionChanged, and refreshes the buttons.
        /// </summary>
        private void BackwardBtn_Click(object sender, RoutedEventArgs e)
        {
            this._CurrentIndex--;

            if (this._CurrentIndex < 0)
            {
                this._CurrentIndex = 0;
            }
            this.ScreenShotsListView.ScrollIntoView(this.ScreenShotsListView.Items[this._CurrentIndex]);   // only "1" to scroll a grid at a time.
            this.ScreenShotsListView.SelectedIndex = this._CurrentIndex;
            this.UpadteScrollButton(); // Update scroll button
            
            // At the start the backward button is hidden by UpadteScrollButton, so focus moves to
            // the forward button and keyboard users are not left on a hidden control.
            if (this._CurrentIndex == 0)
            {
                ForwardBtn.Focus();
            }
        }

        private void ForwardBtn_Click(object sender, RoutedEventArgs e)
        {
            this._CurrentIndex++;

            // When the window would run past the end, the index is reset to Count - shown - 1.
            // Example: 5 items, 2 shown, index 4 after the increment gives 4 + 2 > 5, so the index
            // becomes 2.
            if (this._CurrentIndex + this._ItemsShowedCount > ScreenShotsListView.Items.Count)
            {
                this._CurrentIndex = ScreenShotsListView.Items.Count - this._ItemsShowedCount - 1;
            }
            // Scrolls the last item of the new window into view, so the whole window ends up on
            // screen when moving right.
            this.ScreenShotsListView.ScrollIntoView(this.ScreenShotsListView.Items[this._CurrentIndex + this._ItemsShowedCount - 1]);  // "rest of showByIndex" is for last item. "-1" is offsite.
            this.ScreenShotsListView.SelectedIndex = this._CurrentIndex;
            this.UpadteScrollButton(); // Update scroll button

            // Once the window reaches the last item, the forward button is hidden, so focus is
            // moved to the backward button.
            if (this._CurrentIndex + this._ItemsShowedCount == _MaxContent)
            {
                BackwardBtn.Focus();
            }
        }

        private void ListViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Ignores keys while focus is on a child element inside the item rather than on the
            // item container itself.
            if (!(sender as ListViewItem).IsFocused)
            {
                return;
            }

            if (e.Key == Key.Return ||
                e.Key == Key.ImeProcessed ||
                e.Key == Key.Space)
            {
                // Enter, Space or an IME-processed key opens the detail view at the selected
                // screenshot. Index 0 is used when nothing is selected.
                StoreMainPage.Instance._StoreAppDetailPage.Show(this.ScreenShotsListView.SelectedIndex < 0 ? 0 : this.ScreenShotsListView.SelectedIndex);
            }
        }

        private void ScreenShotsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Also reached with null arguments from the resize path. An out-of-range or missing
            // selection is forced to the first item, and setting SelectedIndex here raises this
            // handler again.
            if (this.ScreenShotsListView.SelectedIndex < 0 ||
            this.ScreenShotsListView.SelectedIndex >= this.ScreenShotsListView.Items.Count)
            {
                this.ScreenShotsListView.SelectedIndex = 0;
            }

            // A fully visible selection needs no scrolling and leaves the buttons and
            // _CurrentIndex as they are.
            bool isVisiable = IsUserVisible((ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[ScreenShotsListView.SelectedIndex]), ScreenShotsListView);
            if (isVisiable)
            {
                return;
            }
            else
            {
                ScreenShotsListView.ScrollIntoView(ScreenShotsListView.Items[ScreenShotsListView.SelectedIndex]);
                this.ScreenShotsListView.UpdateLayout();
                bool isFirstVisiable = IsUserVisible((ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[0]), ScreenShotsListView);
                bool isLastVisiable = IsUserVisible((ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[_MaxContent - 1]), ScreenShotsListView);
                if (isFirstVisiable)
                {
                    this.BackwardBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.BackwardBtn.Visibility = Visibility.Visible;
                }

                if (isLastVisiable)
                {
                    this.ForwardBtn.Visibility = Visibility.Hidden;
                }
                else
                {
                    this.ForwardBtn.Visibility = Visibility.Visible;
                }

                // update current
                for (int i = 0; i < _MaxContent; i++)
                {
                    var item = (ListViewItem)ScreenShotsListView.ItemContainerGenerator.ContainerFromItem(ScreenShotsListView.Items[i]);
                    if (IsUserVisible(item, ScreenShotsListView))
                    {
                        this._CurrentIndex = i;
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// True only when the element is visible and both its top-left and bottom-right corners,
        /// mapped into the container's coordinates, lie inside the container's bounds. A partly
        /// clipped item therefore returns false.
        /// </summary>
        private static bool IsUserVisible(FrameworkElement element, FrameworkElement container)
        {
            if (!element.IsVisible)
                return false;

            Rect bounds = element.TransformToAncestor(container).TransformBounds(new Rect(0.0, 0.0, element.ActualWidth, element.ActualHeight));
            Rect rect = new Rect(0.0, 0.0, container.ActualWidth, container.ActualHeight);
            return rect.Contains(bounds.TopLeft) && rect.Contains(bounds.BottomRight);
        }

        #endregion

    }

    public static class Extensions
    {
        /// <summary>
        /// This extension method simplifies working with the dispatcher by 
        /// removing the need to specify an Action delegate.  Also, the function
        /// is only sent through the dispatcher if the caller is not on the dispatcher's thread.
        /// </summary>
        public static T Invoke<T>(this DispatcherObject dispatcherObject, Func<T> func)
        {
            // Null checks run first, so a bad argument throws ArgumentNullException even when the
            // call would run inline.
            if (dispatcherObject == null)
            {
                throw new ArgumentNullException("dispatcherObject");
            }

            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // On the dispatcher's own thread the function runs directly. From any other thread it
            // is marshalled and the caller blocks until the result is returned.
            if (dispatcherObject.Dispatcher.CheckAccess())
            {
                return func();
            }
            else
            {
                return dispatcherObject.Dispatcher.Invoke(func);
            }
        }

        // Eliminate delegate construction by adding a new version of Invoke()
        // without the return value. 
        //
        // Look up "Action" family delegates in MSDN.
        public static void Invoke(this DispatcherObject dispatcherObject, Action invokeAction)
        {
            if (dispatcherObject == null)
            {
                throw new ArgumentNullException("dispatcherObject");
            }

            if (invokeAction == null)
            {
                throw new ArgumentNullException("invokeAction");
            }

            if (dispatcherObject.Dispatcher.CheckAccess())
            {
                invokeAction();
            }
            else
            {
                dispatcherObject.Dispatcher.Invoke(invokeAction);
            }
        }

        /// <summary>
        /// This extension method simplifies working with the dispatcher by 
        /// removing the need to specify an Action delegate.  In addition, a 
        /// priority parameter has been added that defaults to 
        /// DispatcherPriority.Background if not specified.
        /// </summary>
        public static void BeginInvoke(this DispatcherObject dispatcherObject, Action invokeAction, DispatcherPriority priority = DispatcherPriority.Background)
        {
            if (dispatcherObject == null)
            {
                throw new ArgumentNullException("dispatcherObject");
            }

            if (invokeAction == null)
            {
                throw new ArgumentNullException("invokeAction");
            }

            // Always queues the action, even when called from the UI thread, so it runs after the
            // current work at the given priority, which defaults to Background.
            dispatcherObject.Dispatcher.BeginInvoke(priority, invokeAction);
        }

        /// <summary>
        /// This extension method simplifies working with the dispatcher by 
        /// removing the need to specify an Action delegate and reducing the 
        /// invoke call specification to a lambda function. In addition, a 
        /// priority parameter has been added that defaults to 
        /// DispatcherPriority.Background if not specified.
        /// </summary>
        public static void BeginInvoke<T>(this T dispatcherObject, Action<T> invokeAction, DispatcherPriority priority = DispatcherPriority.Background) where T : DispatcherObject
        {
            if (dispatcherObject == null)
            {
                throw new ArgumentNullException("dispatcherObject");
            }

            if (invokeAction == null)
            {
                throw new ArgumentNullException("invokeAction");
            }

            // The target object is passed into the action, so callers can use it without capturing
            // it. The ?. skips queuing entirely when the object has no dispatcher.
            dispatcherObject.Dispatcher?.BeginInvoke(priority, new Action(() => invokeAction(dispatcherObject)));
        }

        /// <summary>
        /// Runs the action at once when the element is already loaded. Otherwise it defers the
        /// action to the first Loaded event. A null element throws NullReferenceException rather
        /// than ArgumentNullException.
        /// </summary>
        public static void ExecuteWhenLoaded(this FrameworkElement element, Action invokeAction)
        {
            if (element.IsLoaded)
                element.Invoke(invokeAction);
            else
            {
                RoutedEventHandler elementLoaded = null;
                elementLoaded = (o, a) =>
                {
                    // The handler removes itself before running the action, so the action runs
                    // only once even if the element is later unloaded and loaded again.
                    element.Loaded -= elementLoaded;
                    element.Invoke(invokeAction);
                };
                element.Loaded += elementLoaded;
            }
        }
    }
}
