/*
 * Code-behind for one update row whose DataContext is a CanUpdateService, plus two binding
 * converters. Mouse-up, Enter/Space and the accessibility button each toggle the row's description
 * by flipping IsHide and Icon on the bound model. Arrow keys move focus within the row, and a
 * width threshold hides the type, version and size columns and resizes the name column. When the
 * update button becomes hidden, focus moves to the first item of the list control. PartConv scales
 * a double by its parameter, and TrimmedTextBlockVisibilityConverter reports whether a TextBlock's
 * text is wider than its room.
 */
using LorneTor.LiveUpdatePage_v2.Controls;
using LorneTor.LiveUpdatePage_v2.UpdatePage;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.View
{
    /// <summary>
    /// CanUpdateServiceView.xaml 的互動邏輯
    /// </summary>
    public partial class CanUpdateServiceView : UserControl, IDisposable
    {
        private string className = "CanUpdateServiceView";

        /// <summary>
        /// Removing the Loaded handler before adding it keeps a single subscription; SizeChanged is
        /// added only here, once per instance.
        /// </summary>
        public CanUpdateServiceView()
        {
            InitializeComponent();
            this.Loaded -= CanUpdateServiceView_Loaded;
            this.Loaded += CanUpdateServiceView_Loaded;
            this.SizeChanged += CanUpdateServiceView_SizeChanged;
        }


        /// <summary>
        /// Return or Space toggles the description like a click does. A DataContext that is not a
        /// CanUpdateService gives null and does nothing; a null Description still passes the != ""
        /// check.
        /// </summary>
        private void CanUpdateServiceView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                var custCtrl = this.DataContext as CanUpdateService;
                if (e.Key == Key.Return || e.Key == Key.Space)
                {
                    if (custCtrl != null && custCtrl.Description != "")
                    {
                        if (custCtrl.IsHide == System.Windows.Visibility.Collapsed)
                        {
                            custCtrl.Icon = "\uE70E";
                            custCtrl.IsHide = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            custCtrl.Icon = "\uE70D";
                            custCtrl.IsHide = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "Grid_MouseUp", ex.StackTrace);
            }
        }

        /// <summary>
        /// Fractions of the row width used in the wide layout: name 0.4 plus type, version and size
        /// at 0.1 each, 0.7 in all.
        /// </summary>
        private double nameColumnShare = 0.4;
        private double typeColumnShare = 0.1;
        private double versionColumnShare = 0.1;
        private double sizeColumnShare = 0.1;
        private double r5 = 0.25;
        private void CanUpdateServiceView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // Below 640 wide, only the name column shows, at 0.6 of
                // CanUpdateServiceArea.ActualWidth, e.g. 600 gives 360. Widths use that area's
                // current ActualWidth, not e.NewSize. Any exception is swallowed.
                if (e.NewSize.Width < 640)
                {
                    ServiceType.Visibility = Visibility.Collapsed;
                    ServiceVersion.Visibility = Visibility.Collapsed;
                    ServiceSize.Visibility = Visibility.Collapsed;
                    ServiceNameArea.Width = CanUpdateServiceArea.ActualWidth * 0.6;
                    this.UpdateLayout();
                }
                else
                {
                    ServiceType.Visibility = Visibility.Visible;
                    ServiceVersion.Visibility = Visibility.Visible;
                    ServiceSize.Visibility = Visibility.Visible;
                    // For example, an ActualWidth of 1000 gives name 400 and type, version and
                    // size 100 each.
                    ServiceNameArea.Width = CanUpdateServiceArea.ActualWidth * nameColumnShare;
                    ServiceType.Width = CanUpdateServiceArea.ActualWidth * typeColumnShare;
                    ServiceVersion.Width = CanUpdateServiceArea.ActualWidth * versionColumnShare;
                    ServiceSize.Width = CanUpdateServiceArea.ActualWidth * sizeColumnShare;
                }

            }
            catch (Exception)
            {
                // eat exception
            }
        }
        /// <summary>
        /// Applies the manager's flow direction on every load. The -=/+= pair keeps one
        /// IsVisibleChanged handler even if the control is loaded again.
        /// </summary>
        private void CanUpdateServiceView_Loaded(object sender, RoutedEventArgs e)
        {
            this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

            updateSingleBtn.IsVisibleChanged -= UpdateSingleBtn_IsVisibleChanged;
            updateSingleBtn.IsVisibleChanged += UpdateSingleBtn_IsVisibleChanged;

        }

        /// <summary>
        /// Only a bool NewValue is handled. When the button turns invisible, e.g. after a Waiting
        /// state collapses it, keyboard focus is sent to the first item of LiveUpdateUserControl.
        /// </summary>
        private void UpdateSingleBtn_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                if (e.NewValue.GetType() != typeof(bool))
                {
                    return;
                }

                if (!(bool)e.NewValue)
                {
                    LiveUpdateUserControl.Instance.setFocusToFirstItem();
                }

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "UpdateSingleBtn_IsVisibleChanged", ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the DataContext of the clicked Grid; a sender that is not a Grid throws here, and
        /// the exception is caught and logged.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var custCtrl = (sender as Grid).DataContext as CanUpdateService;
                if (custCtrl != null && custCtrl.Description != "")
                {
                    if (custCtrl.IsHide == System.Windows.Visibility.Collapsed)
                    {
                        custCtrl.Icon = "\uE70E";
                        custCtrl.IsHide = System.Windows.Visibility.Visible;
                    }
                    else
                    {
                        custCtrl.Icon = "\uE70D";
                        custCtrl.IsHide = System.Windows.Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message
                    , "Grid_MouseUp", ex.StackTrace);
            }

        }

        /// <summary>
        /// Toggles the description like Grid_MouseUp, and also rewrites the button's
        /// AutomationProperties.Name to the item name plus a localized expand or collapse text, so
        /// screen readers announce the new state.
        /// </summary>
        private void SpeeckAccess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var custCtrl = this.DataContext as CanUpdateService;

                if (custCtrl != null && custCtrl.Description != "")
                {
                    if (custCtrl.IsHide == System.Windows.Visibility.Collapsed)
                    {
                        custCtrl.Icon = "\uE70E";
                        custCtrl.IsHide = System.Windows.Visibility.Visible;


                        string sStr = custCtrl.Name + LiveUpdateManager.Instance.resourceLoader.GetString("ExpandDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, sStr);
                    }
                    else
                    {
                        custCtrl.Icon = "\uE70D";
                        custCtrl.IsHide = System.Windows.Visibility.Collapsed;

                        string sStr = custCtrl.Name + LiveUpdateManager.Instance.resourceLoader.GetString("CollapseDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, sStr);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message
                    , "SpeeckAccess_Click", ex.StackTrace);
            }
        }
        /// <summary>
        /// Only suppresses finalization; the Loaded, SizeChanged and IsVisibleChanged handlers stay
        /// attached.
        /// </summary>
        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
                // eat exception
            }
        }

        /// <summary>
        /// For arrow keys, the row's TabNavigation is switched to Cycle for the move, so focus
        /// wraps inside the Grid, and then set back to Once so Tab still enters the row only once.
        /// The key is marked handled only when focus moved; otherwise the failure is logged and the
        /// key keeps routing. Other keys pass through untouched.
        /// </summary>
        private void CanUpdateServiceArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string methodName = "CanUpdateServiceArea_PreviewKeyDown";
            try
            {
                bool bFocus = false;

                if ((e.Key == Key.Left) || (e.Key == Key.Up) || (e.Key == Key.Right) || (e.Key == Key.Down))
                {
                    // MoveFocus is attempted only when the original source is a FrameworkElement
                    // or FrameworkContentElement; any other source leaves bFocus false, which is
                    // logged as a failed move.
                    var otherEvent = e.OriginalSource as DependencyObject;
                    Grid serviceArea = sender as Grid;

                    // Left 鍵與 Up 鍵 都是向前一個 focus
                    if ((e.Key == Key.Left) || (e.Key == Key.Up))
                    {
                        KeyboardNavigation.SetTabNavigation(serviceArea, KeyboardNavigationMode.Cycle);

                        if (otherEvent is FrameworkElement)
                        {
                            bFocus = ((FrameworkElement)otherEvent).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        else if (otherEvent is FrameworkContentElement)
                        {
                            bFocus = ((FrameworkContentElement)otherEvent).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }

                        if (bFocus) { e.Handled = true; }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className
                                , $"Failed: currentItem[{otherEvent}] MoveFocus Previous"
                                , methodName, null);
                        }

                        KeyboardNavigation.SetTabNavigation(serviceArea, KeyboardNavigationMode.Once);
                    }
                    // Right 鍵與 Down 鍵 都是向後一個 focus
                    else if ((e.Key == Key.Right) || (e.Key == Key.Down))
                    {
                        KeyboardNavigation.SetTabNavigation(serviceArea, KeyboardNavigationMode.Cycle);

                        if (otherEvent is FrameworkElement)
                        {
                            bFocus = ((FrameworkElement)otherEvent).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        else if (otherEvent is FrameworkContentElement)
                        {
                            bFocus = ((FrameworkContentElement)otherEvent).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }

                        if (bFocus) { e.Handled = true; }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className
                                , $"Failed: currentItem[{otherEvent}] MoveFocus Next"
                                , methodName, null);
                        }

                        KeyboardNavigation.SetTabNavigation(serviceArea, KeyboardNavigationMode.Once);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message
                    , methodName, ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Convert multiplies the bound double by the parameter and ConvertBack divides by it, e.g. 800
    /// and 0.4 give 320 and back. The parameter must be a boxed double; a string parameter fails
    /// the cast.
    /// </summary>
    [ValueConversion(typeof(Double), typeof(Double))]
    public class PartConv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Double)value * (Double)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (Double)value / (Double)parameter;
        }
    }

    #region [TextBlock IsTriimed Converten]

    /// <summary>
    /// The bound value must be the TextBlock itself; null gives Collapsed. ConvertBack throws, so
    /// only one-way bindings work.
    /// </summary>
    public class TrimmedTextBlockVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }
            else
            {
                TextBlock txtblk = (TextBlock)value;
                return IsTextTrimmed(txtblk) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Measures the whole text as one line in the TextBlock's font, culture and flow direction,
        /// then compares it with the width left after horizontal padding. E.g. text 210 wide in
        /// ActualWidth 200 with padding 5+5 gives 210 &gt; 190, so it counts as trimmed.
        /// </summary>
        private bool IsTextTrimmed(TextBlock txtblk)
        {
            var typeface = new Typeface(txtblk.FontFamily, txtblk.FontStyle, txtblk.FontWeight, txtblk.FontStretch);
            FormattedText test = new FormattedText(
                txtblk.Text,
                System.Threading.Thread.CurrentThread.CurrentCulture,
                txtblk.FlowDirection,
                typeface, txtblk.FontSize, txtblk.Foreground);
            return test.Width > txtblk.ActualWidth - txtblk.Padding.Left - txtblk.Padding.Right;
        }
    }


    #endregion
}
