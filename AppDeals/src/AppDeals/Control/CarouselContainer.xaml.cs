/*
 * A WPF carousel control for a bound AppFeedItem. It shows the app at _currentIndex in the middle,
 * with the apps before and after it (wrapping around) to each side, and a row of dot buttons, one
 * per app. Side arrows, dots, keys and focus change _currentIndex and then call
 * OnUpdateGridViewStatus, which redraws the images and narrator names, sends a view event and
 * restyles the dots. Choosing the already-selected app, pressing Enter or Space, or using the
 * focus button opens the shared detail page through the main frame. The width picks a narrow,
 * middle or wide visual state.
 */
using AppDeals.PageTemplate;
using AppDeals.Resources;
using AppDeals.Utils;
using LorneTor.ZalreRio;
using LoopbackLib;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace AppDeals.Control
{
    public sealed partial class CarouselContainer : UserControl, IDisposable
    {
        private List<GiftBox.Common.AppItem> _applList;

        /// <summary>
        /// Holds the last state that was applied, so GoToVisualState only switches when the width
        /// moves into another band.
        /// </summary>
        private VisualStates _visualStates = VisualStates.None;

        private bool _needUpdate;

        /// <summary>
        /// Index into AppList of the centered app; it also equals the Tag of the dot that is styled
        /// as selected.
        /// </summary>
        private int _currentIndex;

        private int _maxContent;

        private int[] _randomIndex;

        /// <summary>
        /// Set on each load whose DataContext is an AppFeedItem, so it points to the carousel that
        /// loaded last.
        /// </summary>
        public static CarouselContainer Instance;

        public CarouselContainer()
        {
            InitializeComponent();
            Loaded += StoreCarouselContainerLoaded;
            Unloaded += StoreCarouselContainerUnLoaded;
            SizeChanged += StoreCarouselContainerSizeChanged;
        }

        private void StoreCarouselContainerLoaded(object sender, RoutedEventArgs e)
        {
            // Reset so the GoToVisualState call below applies a state even when the width band has
            // not changed since an earlier load.
            _visualStates = VisualStates.None;
            if (DataContext is GiftBox.Common.AppFeedItem carouselList)
            {
                _currentIndex = 0;
                _maxContent = carouselList.AppList.Count;
                _needUpdate = false;
                // The dots built below give the selected style to index 0, which matches the
                // _currentIndex reset above.
                OnUpdateGridViewStatus();
                IndexBtnStack.Children.Clear();
                for (int i = 0; i < _maxContent; i++)
                {
                    // Tag holds the app index that the click, focus and restyle code read back.
                    // Only the selected dot is a tab stop, so Tab lands on one dot and the arrow
                    // keys move along the row.
                    Button btn = new Button
                    {
                        Style = ((i == 0) ? ((Style)Resources["CarouselSelectedButtonStyle"]) : ((Style)Resources["CarouselNormalButtonStyle"])),
                        Tag = i,
                        IsTabStop = (i == 0)
                    };
                    btn.Click += TempBtn_Click;
                    btn.KeyDown += Grid_PreviewKeyDown;
                    btn.GotFocus += IndexBtn_GotFocus;
                    // The narrator name is the app's narrator text followed by the Resource.Apps
                    // suffix.
                    btn.SetValue(AutomationProperties.NameProperty, carouselList.AppList[i].CurrentMuiData.narrator + Resource.Apps);
                    IndexBtnStack.Children.Add(btn);
                }

                Instance = this;
            }

            // Runs even when DataContext is not an AppFeedItem, so the layout state is set in
            // either case.
            GoToVisualState((int)ActualWidth);

            // The main page sets this flag to ask for focus on the previous arrow; clearing it
            // means only the next load takes the focus.
            if (StoreMainPage.Instance._GetFocused)
            {
                PreviousFocusBtn.Focus();
                StoreMainPage.Instance._GetFocused = false;
            }

            StoreMainPage.Instance._StoreAppMainPage.AddToAccessibilityGroup("CarouselGroup", CarouselBar, CarouselBar);
            StoreMainPage.Instance._StoreAppMainPage.AddToAccessibilityGroup("HelperGroup", StoreMainPage.Instance._StoreAppMainPage, IndexBtnStack, true);
        }

        /// <summary>
        /// Clicking a different dot selects that app. Clicking the dot that is already selected
        /// opens its detail page.
        /// </summary>
        private void TempBtn_Click(object sender, RoutedEventArgs e)
        {
            int btnIndex = (int)(sender as System.Windows.Controls.Button).Tag;
            if (_currentIndex != btnIndex)
            {
                _currentIndex = btnIndex;
                OnUpdateGridViewStatus();
            }
            else
            {
                NavigateToDetail();
            }
        }

        private void StoreCarouselContainerUnLoaded(object sender, RoutedEventArgs e)
        {
            if (_applList != null)
            {
                _applList.Clear();
                _applList = null;
            }

            // Dispose only suppresses finalization, and the event handlers stay attached, so a
            // later Loaded builds the dots again.
            this.Dispose();
        }

        private void StoreCarouselContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            int pageWidth = (int)e.NewSize.Width;
            GoToVisualState(pageWidth);
        }

        /// <summary>
        /// Width bands: below 628 is narrow, 628 to 1519 is middle, and 1520 or more is wide. For
        /// example, 1000 gives middle. The middle and wide states share one focus button style.
        /// </summary>
        private void GoToVisualState(int w)
        {
            if (w < 628)
            {
                if (_visualStates != VisualStates.NarrowStates)
                {
                    _visualStates = VisualStates.NarrowStates;
                    VisualStateManager.GoToElementState(LayoutRoot, "NarrowStates", true);
                    FocusBtn.Style = (Style)Resources["NarrawStateFocusBtn"];
                }
            }
            else if (w >= 628 && w < 1520)
            {
                if (_visualStates != VisualStates.MiddleStates)
                {
                    _visualStates = VisualStates.MiddleStates;
                    VisualStateManager.GoToElementState(LayoutRoot, "MiddleStates", true);
                    FocusBtn.Style = (Style)Resources["MidStateFocusBtn"];
                }
            }
            else if (w >= 1520)
            {
                if (_visualStates != VisualStates.WideStates)
                {
                    _visualStates = VisualStates.WideStates;
                    VisualStateManager.GoToElementState(LayoutRoot, "WideStates", true);
                    FocusBtn.Style = (Style)Resources["MidStateFocusBtn"];
                }
            }
        }

        /// <summary>
        /// Fills up to five slots with distinct app indices, drawn without replacement. It starts
        /// from the list 0..n-1 and removes one randomly chosen entry in each round. With 3 apps,
        /// slots 3 and 4 stay -1.
        /// </summary>
        private void SetRandomShowIndex(GiftBox.Common.AppFeedItem carouselList)
        {
            _randomIndex = new int[5] { -1, -1, -1, -1, -1 };
            List<int> _indexList = new List<int>(carouselList.AppList.Count);
            for (int i = 0; i < carouselList.AppList.Count; i++)
            {
                _indexList.Add(i);
            }
            for (int i = 0; i < 5 && i < carouselList.AppList.Count; i++)
            {
                // Each round seeds a new Random from the hash of a new Guid.
                int index = new Random(Guid.NewGuid().GetHashCode()).Next(_indexList.Count);
                _randomIndex[i] = _indexList[index];
                _indexList.RemoveAt(index);
            }
        }

        public void Dispose()
        {
            try
            {
                // Exceptions are logged, not rethrown.
                GC.SuppressFinalize(this);
            }
            catch (Exception exc)
            {
                MiscUtils.WriteExceptionLog(exc);
            }
        }

        /// <summary>
        /// Wraps around in both directions. Adding Count before the plus or minus one keeps the
        /// dividend non-negative. For example, with Count 5, backward from 0 gives (0+5-1)%5 = 4,
        /// and forward from 4 gives (4+5+1)%5 = 0. Count is the divisor, so the list must not be
        /// empty.
        /// </summary>
        private int GetImageIndex(bool bDirection)
        {
            // Direction : true for backward / false for forward
            GiftBox.Common.AppFeedItem carouselButton = this.DataContext as GiftBox.Common.AppFeedItem;
            if (!bDirection)
                return (_currentIndex + carouselButton.AppList.Count + 1) % carouselButton.AppList.Count;
            return (_currentIndex + carouselButton.AppList.Count - 1) % carouselButton.AppList.Count;
        }

        /// <summary>
        /// The sender is a Border or Button whose Tag is "Forward" or "Backward". Any other Tag
        /// leaves the index unchanged but still triggers a redraw.
        /// </summary>
        private void OnScrollAction(Object sender, RoutedEventArgs e)
        {
            string sbtnpos = "";
            if (sender is System.Windows.Controls.Border)
            {
                sbtnpos = ((System.Windows.Controls.Border)sender).Tag.ToString();
            }
            if (sender is System.Windows.Controls.Button)
            {
                sbtnpos = ((System.Windows.Controls.Button)sender).Tag.ToString();
            }

            GiftBox.Common.AppFeedItem carouselButton = this.DataContext as GiftBox.Common.AppFeedItem;
            if (carouselButton == null)
                return;
            // Returning here on an empty list keeps GetImageIndex from dividing by zero.
            if (carouselButton.AppList.Count == 0)
                return;

            switch (sbtnpos)
            {
                case "Forward":
                    {
                        _currentIndex = GetImageIndex(false);
                        break;
                    }
                case "Backward":
                    {
                        _currentIndex = GetImageIndex(true);
                        break;
                    }
            }
            // The redraw is queued on the dispatcher at Send priority, and its exceptions are
            // logged instead of propagating.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Send,
                new Action(() =>
                {
                    try
                    {
                        OnUpdateGridViewStatus();
                    }
                    catch (Exception exc)
                    {
                        MiscUtils.WriteUnhandleExceptionLog(exc, "Dispatcher");
                    }
                    finally { }
                }));
        }

        /// <summary>
        /// Any exception in the body is logged, for example from a missing DataContext, an
        /// out-of-range index or a bad cover URI. The finally block still restyles the dots.
        /// </summary>
        private void OnUpdateGridViewStatus()
        {
            GiftBox.Common.AppFeedItem carouselButton = this.DataContext as GiftBox.Common.AppFeedItem;
            try
            {
                // Refreshes the count from the list on every redraw.
                _maxContent = carouselButton.AppList.Count;

                AppDealsPlugin.Instance().SendBI(
                    BI.Event.Defines.BI_SUBJECTS.TALDENO_APPSTORE,
                    carouselButton.AppList[_currentIndex].DisplayName,
                    BI.Event.Defines.BI_PAGES.TALDENO_APPSTORE_CAROUSEL_AREA,
                    BI.Event.Defines.BI_BEHAVIOR.View,
                    carouselButton.AppList[_currentIndex].AppID,
                    string.Empty,
                    1);

                FocusBtn.SetValue(AutomationProperties.NameProperty, carouselButton.AppList[_currentIndex].CurrentMuiData.narrator);
                // The back image shows the previous wrapped app, the middle shows the current app
                // and the forward image shows the next wrapped app. Each is requested at 430x240.
                BackImage.Source = StoreMainPage.Instance.GetBitmapImage(new Uri(carouselButton.AppList[GetImageIndex(true)].CurrentMuiData.CarouselCover), 430, 240);
                MidImage.ImageSource = StoreMainPage.Instance.GetBitmapImage(new Uri(carouselButton.AppList[_currentIndex].CurrentMuiData.CarouselCover), 430, 240);
                ForwardImage.Source = StoreMainPage.Instance.GetBitmapImage(new Uri(carouselButton.AppList[GetImageIndex(false)].CurrentMuiData.CarouselCover), 430, 240);

                // Each arrow's name is a localized prefix followed by the name of the app it would
                // move to.
                PreviousFocusBtn.SetValue(AutomationProperties.NameProperty, Resource.PreviousImageBtn + carouselButton.AppList[GetImageIndex(true)].DisplayName);
                NextFocusBtn.SetValue(AutomationProperties.NameProperty, Resource.NextImageBtn + carouselButton.AppList[GetImageIndex(false)].DisplayName);

            }
            catch (Exception exc)
            {
                MiscUtils.WriteExceptionLog(exc);
            }
            finally
            {
                OnUpdateRadioBtnStatus();
            }
        }

        /// <summary>
        /// Moves the selected style and the single tab stop to the dot whose Tag equals
        /// _currentIndex. Every child is expected to be a Button with an int Tag.
        /// </summary>
        private void OnUpdateRadioBtnStatus()
        {
            foreach (object radioBtnObj in this.IndexBtnStack.Children)
            {
                (radioBtnObj as System.Windows.Controls.Button).Style = (((int)(radioBtnObj as System.Windows.Controls.Button).Tag) == _currentIndex) ? (Style)Resources["CarouselSelectedButtonStyle"] : (Style)Resources["CarouselNormalButtonStyle"];
                (radioBtnObj as System.Windows.Controls.Button).IsTabStop = (((int)(radioBtnObj as System.Windows.Controls.Button).Tag) == _currentIndex);
            }
        }

        private void UpadteScrollButton()
        {

        }

        private void OnCarouselContainerSizeChanged(object sender, SizeChangedEventArgs e)
        {
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.RadioButton button = sender as System.Windows.Controls.RadioButton;
            // The index comes from the sender's Tag, as with the dots.
            _currentIndex = (int)button.Tag;
            OnUpdateGridViewStatus();
        }

        /// <summary>
        /// Applies the main page's current style and theme to the shared detail page and attaches
        /// its navigation handler to the main frame. It then navigates with the current AppItem as
        /// extra data and reports a backward target of "DetailPage:" plus that app's ID.
        /// </summary>
        private void NavigateToDetail()
        {
            GiftBox.Common.AppFeedItem carouselButton = this.DataContext as GiftBox.Common.AppFeedItem;

            StoreMainPage.Instance._StoreAppDetailPage.UIThemeChangeCallback(StoreMainPage.Instance._Style, StoreMainPage.Instance._Theme);
            StoreMainPage.Instance._StoreAppDetailPage.SetUpNavigationHandler(LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            LorneTor.ZalreRio.ZalreRioAdapter.Context.AppMainFrame.Navigate(StoreMainPage.Instance._StoreAppDetailPage, carouselButton.AppList[_currentIndex]);
            AppDealsPlugin.Instance().SendBackwardButton("DetailPage:" + carouselButton.AppList[_currentIndex].AppID);
        }

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Left and Right step through the dots and clamp at the ends instead of wrapping,
            // unlike the side arrows. With 4 dots and the index at 3, Right keeps it at 3.
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                if (e.Key == Key.Right)
                {
                    _currentIndex += 1;
                }
                if (e.Key == Key.Left)
                {
                    _currentIndex -= 1;
                }

                if (_currentIndex < 0)
                {
                    _currentIndex = 0;
                }
                if (_currentIndex > (IndexBtnStack.Children.Count - 1))
                {
                    _currentIndex = IndexBtnStack.Children.Count - 1;
                }
                ((IndexBtnStack.Children[_currentIndex]) as System.Windows.Controls.Button).Focus();
                OnUpdateGridViewStatus();
                // Marking the event handled stops the default arrow-key focus movement from also
                // acting.
                e.Handled = true;
            }
            else if (e.Key == Key.Enter || e.Key == Key.ImeProcessed || e.Key == Key.Space)
            {
                NavigateToDetail();
                e.Handled = true;
            }

        }

        private void FocusButtonRelease(object sender, RoutedEventArgs e)
        {
            NavigateToDetail();
        }

        private void IndexBtn_GotFocus(object sender, RoutedEventArgs e)
        {
            // Focusing a dot selects it, so tabbing onto the one tab-stop dot or arrowing along
            // the row changes the shown app without a click. Focus from a mouse press is left to
            // the Click handler.
            if (Mouse.LeftButton == MouseButtonState.Pressed)
            {
                return;
            }
            _currentIndex = (int)(sender as System.Windows.Controls.Button).Tag;
            OnUpdateGridViewStatus();
            ((IndexBtnStack.Children[_currentIndex]) as System.Windows.Controls.Button).Focus();
        }

        private void BackBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            // The previous arrow shows only while the pointer is over the back border.
            PreviousBtn.Visibility = Visibility.Visible;
        }

        private void BackBorder_MouseLeave(object sender, MouseEventArgs e) 
        { 
            PreviousBtn.Visibility = Visibility.Collapsed; 
        }

        private void ForwardBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            // The next arrow shows only while the pointer is over the forward border.
            NextBtn.Visibility = Visibility.Visible;
        }

        private void ForwardBorder_MouseLeave(object sender, MouseEventArgs e) 
        { 
            NextBtn.Visibility = Visibility.Collapsed; 
        }
    }
}
