/*
 * Code-behind for one driver row. On Loaded it reads its DriverInfoVM from the DataContext and
 * subscribes to three events: the driver model's icon-change event, the view model's focus request
 * and the manager's theme change. On Unloaded it drops the icon and theme subscriptions. Mouse-up,
 * Enter or Space, and the accessibility button each toggle the driver's description between
 * collapsed and visible and swap the icon glyph. The download button style comes from resources
 * and depends on whether the driver has been downloaded. Arrow keys move focus inside the row's
 * grid, and the two converters scale a double and detect trimmed TextBlock text.
 */
using LorneTor.LiveUpdatePage_v2.Controls;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// Interaction logic for DriverInfoView.xaml
    /// </summary>
    public sealed partial class DriverInfoView : UserControl, IDisposable
    {
        /// <summary>
        /// Set once in the Loaded handler and then used by the icon, theme and Unloaded handlers.
        /// The key-up, mouse-up and click handlers declare a local vm from the DataContext that
        /// hides this field.
        /// </summary>
        DriverInfoVM vm;
        /// <summary>
        /// Source name for the log entries written by the arrow-key and accessibility-button
        /// handlers.
        /// </summary>
        private readonly string className = "DriverInfoView";
        public DriverInfoView()
        {
            // If InitializeComponent throws, the error is logged and construction still completes,
            // so later handlers may find their named elements unset.
            try
            {
                InitializeComponent();

                // Only the view's own events are hooked here. The model subscriptions wait for
                // Loaded, where the DataContext is read.
                this.Loaded += DriverInfoView_Loaded;
                this.Unloaded += DriverInfoView_Unloaded;
                this.SizeChanged += DriverInfoView_SizeChanged;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverInfoView", ex.Message, "DriverInfoView", ex.StackTrace);
            }

        }
        
        private void DriverInfoView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Only Enter and Space toggle the description. This is the same toggle as mouse-up
                // and, unlike the accessibility button, it does not update the accessible name.
                if (e.Key != Key.Enter && e.Key != Key.Space) return;

                var vm = this.DataContext as DriverInfoVM;
                if (vm != null)
                {
                    // An empty Description means there is nothing to expand, so the toggle is
                    // skipped. A null Description is not equal to "" and still toggles.
                    if (vm.Driver.Description != "")
                    {
                        // IsHide is the description's current visibility. Collapsed is switched to
                        // Visible with the E70E glyph, and anything else is switched to Collapsed
                        // with E70D.
                        if (vm.Driver.IsHide == System.Windows.Visibility.Collapsed)
                        {
                            vm.Driver.Icon = "\uE70E";
                            vm.Driver.IsHide = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            vm.Driver.Icon = "\uE70D";
                            vm.Driver.IsHide = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }


        }

        /// <summary>
        /// Below 640 px the version and size columns collapse and the name area gets 60% of
        /// DriverInfoArea's current width. For example, an area 500 wide gives the name area 300.
        /// UpdateLayout applies this in the same pass.
        /// </summary>
        private void DriverInfoView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                if (e.NewSize.Width < 640)
                {
                    DriverVersion.Visibility = Visibility.Collapsed;
                    DriverSize.Visibility = Visibility.Collapsed;
                    DriverNameArea.Width = DriverInfoArea.ActualWidth * 0.6;
                    this.UpdateLayout();
                }
                else
                {
                    // At 640 px or wider the columns reappear, but DriverNameArea.Width keeps the
                    // last value set in the narrow branch.
                    DriverVersion.Visibility = Visibility.Visible;
                    DriverSize.Visibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverInfoView", ex.Message, "DriverInfoView_SizeChanged", ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the icon and theme handlers so the driver model and the manager singleton no
        /// longer call into an unloaded view. vm is still null if Loaded failed before assigning
        /// it.
        /// </summary>
        private void DriverInfoView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (vm != null)
                vm.Driver.IconChangeEventHandler -= DriverIconChanged_Handler;
            LiveUpdateManager.Instance.themeChangedEventHandler -= themeChangedHandler;
        }

        private void DriverInfoView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var vm = this.DataContext as DriverInfoVM;
                if (vm != null)
                {
                    if (vm.Driver.Description != "")
                    {
                        if (vm.Driver.IsHide == System.Windows.Visibility.Collapsed)
                        {
                            vm.Driver.Icon = "\uE70E";
                            vm.Driver.IsHide = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            vm.Driver.Icon = "\uE70D";
                            vm.Driver.IsHide = System.Windows.Visibility.Collapsed;
                        }
                    }
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Runs when the driver model raises its icon-change event. If the driver is downloaded,
        /// the button gets the success style, the view model receives e.fullPath and the button
        /// takes focus. Otherwise the upgrade style is restored and the command is reset. The early
        /// return on a null vm skips the closing In/Out log.
        /// </summary>
        private void DriverIconChanged_Handler(object sender, DownloadPathEventArgs e)
        {
            LiveUpdateManager.Instance.MetroInOutLogger("DriverInfoView", InAndOut.In, "DriverIconChanged_Handler");
            try
            {
                if(vm == null)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, "DriverInfoView", "vm == null", "DriverIconChanged_Handler");
                    return;
                }
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.DEBUG, "DriverInfoView", "vm.Driver.DriverName: " + vm.Driver.DriverName, "DriverIconChanged_Handler");

                if (vm.Driver.isHaveDownloaded)
                {
                    // FindResource throws if the key is missing, which lands in the catch below.
                    // "as Style" yields null if the resource is not a Style.
                    DriverDownloadButton.Style = this.FindResource("DriverDownloadedSuccessButtonStyle") as Style;

                    vm.setDwonloadDriverCmd(e.fullPath);

                    DriverDownloadButton.Focus();
                }
                else
                {
                    DriverDownloadButton.Style = this.FindResource("UpgradeButtonStyle") as Style;

                    vm.resetDownloadDriverCmd();
                }
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverInfoView", ex.Message, "DriverIconChanged_Handler", ex.StackTrace);
            }          
            LiveUpdateManager.Instance.MetroInOutLogger("DriverInfoView", InAndOut.Out, "DriverIconChanged_Handler");
        }       

        /// <summary>
        /// Raised by the view model to move keyboard focus onto the SpeeckAccess element.
        /// </summary>
        private void GetFocusHandler(object sender, EventArgs args)
        {
            SpeeckAccess.Focus();
        }        

        private void DriverInfoView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The hard cast throws InvalidCastException for a DataContext of another type, and
                // a null DataContext fails at vm.Driver. Both cases are logged, and no
                // subscriptions are made.
                vm = (DriverInfoVM)this.DataContext;

                // Removing before adding keeps exactly one subscription of each handler when
                // Loaded fires again after an unload.
                vm.Driver.IconChangeEventHandler -= DriverIconChanged_Handler;
                vm.Driver.IconChangeEventHandler += DriverIconChanged_Handler;

                vm.GetFocusEventHandler -= GetFocusHandler;
                vm.GetFocusEventHandler += GetFocusHandler;

                if (vm.Driver.isHaveDownloaded)
                {
                    // On load a downloaded driver gets DriverHaveDownloadedButtonStyle, while the
                    // icon-change handler uses DriverDownloadedSuccessButtonStyle.
                    DriverDownloadButton.Style = this.FindResource("DriverHaveDownloadedButtonStyle") as Style;
                }
                else
                {
                    DriverDownloadButton.Style = this.FindResource("UpgradeButtonStyle") as Style;
                }

                // Runs after the style is chosen, whatever the download state.
                vm.resetDownloadDriverCmd();

                LiveUpdateManager.Instance.themeChangedEventHandler -= themeChangedHandler;
                LiveUpdateManager.Instance.themeChangedEventHandler += themeChangedHandler;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverInfoView", ex.Message, "DriverInfoView_Loaded", ex.StackTrace);
            }           
        }

        /// <summary>
        /// Repeats the Loaded style choice on a theme change so the button picks up the resource
        /// values now in effect. Dispatcher.Invoke runs the lookup on the view's thread and blocks
        /// the caller until it finishes.
        /// </summary>
        private void themeChangedHandler(object sender, ThemeChangedEventArgs args)
        {
            int theme = args.Theme;

            this.Dispatcher.Invoke(() =>
            {
                try
                {
                    if (vm.Driver.isHaveDownloaded)
                    {
                        DriverDownloadButton.Style = this.FindResource("DriverHaveDownloadedButtonStyle") as Style;
                    }
                    else
                    {
                        DriverDownloadButton.Style = this.FindResource("UpgradeButtonStyle") as Style;
                    }
                }
                catch (Exception ex)
                {
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "DriverInfoView", ex.Message, "themeChangedHandler", ex.StackTrace);
                }
            }
            , System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Suppresses finalization and detaches the Loaded and Unloaded handlers; the model and
        /// theme handlers are released in the Unloaded handler.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.Loaded -= DriverInfoView_Loaded;
                this.Unloaded -= DriverInfoView_Unloaded;
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The sender is treated as the row's Grid. Tab navigation is set to Cycle only for the
        /// MoveFocus call, so focus wraps from the last element to the first and back, and is then
        /// restored to Once. Left/Up moves to Previous and Right/Down to Next. A failed move leaves
        /// the key unhandled so it keeps routing, and the failure is logged. If the sender is not a
        /// Grid, SetTabNavigation receives null and throws, which is logged below.
        /// </summary>
        private void DriverInfo_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string function = "DriverInfo_PreviewKeyDown";

            try
            {
                bool focusResult = false;

                if (e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down)
                {
                    var currentItem = e.OriginalSource as DependencyObject;
                    Grid grid = sender as Grid;

                    if (e.Key == Key.Left || e.Key == Key.Up)
                    {
                        KeyboardNavigation.SetTabNavigation(grid, KeyboardNavigationMode.Cycle);

                        if (currentItem is FrameworkElement)
                            focusResult = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        else if (currentItem is FrameworkContentElement)
                            focusResult = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));

                        if (focusResult)
                            e.Handled = true;
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, string.Format("Failed: currentItem[{0}] MoveFocus Previous", currentItem), function);

                        KeyboardNavigation.SetTabNavigation(grid, KeyboardNavigationMode.Once);
                    }
                    else if (e.Key == Key.Right || e.Key == Key.Down)
                    {
                        KeyboardNavigation.SetTabNavigation(grid, KeyboardNavigationMode.Cycle);

                        if (currentItem is FrameworkElement)
                            focusResult = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        else if (currentItem is FrameworkContentElement)
                            focusResult = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

                        if (focusResult)
                            e.Handled = true;
                        else
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, string.Format("Failed: currentItem[{0}] MoveFocus Next", currentItem), function);

                        KeyboardNavigation.SetTabNavigation(grid, KeyboardNavigationMode.Once);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, function, ex.StackTrace);
            }

        }        

        /// <summary>
        /// Does the same toggle as mouse-up and also sets the button's accessible name. The name is
        /// the driver name joined directly, with no separator, to the localized ExpandDescStr or
        /// CollapseDescStr, so the narrator reports the new state.
        /// </summary>
        private void SpeeckAccess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var vm = this.DataContext as DriverInfoVM;
                if (vm != null)
                {
                    if (vm.Driver.Description != "")
                    {
                        if (vm.Driver.IsHide == System.Windows.Visibility.Collapsed)
                        {
                            vm.Driver.Icon = "\uE70E";
                            vm.Driver.IsHide = System.Windows.Visibility.Visible;

                            string description = vm.Driver.DriverName + LiveUpdateManager.Instance.resourceLoader.GetString("ExpandDescStr");
                            SpeeckAccess.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, description);
                        }
                        else
                        {
                            vm.Driver.Icon = "\uE70D";
                            vm.Driver.IsHide = System.Windows.Visibility.Collapsed;

                            string description = vm.Driver.DriverName + LiveUpdateManager.Instance.resourceLoader.GetString("CollapseDescStr");
                            SpeeckAccess.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, description);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, "SpeeckAccess_Click", ex.StackTrace);
            }
        }
    }

    /// <summary>
    /// Multiplies the bound value by the ConverterParameter, and ConvertBack divides. For example,
    /// 400 with parameter 0.6 gives 240, and 240 / 0.6 gives 400 again. Both must be boxed doubles,
    /// so a string parameter written in XAML throws InvalidCastException. A parameter of 0 makes
    /// ConvertBack return infinity or NaN.
    /// </summary>
    [ValueConversion(typeof(double), typeof(double))]
    public class PartConv : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value * (double)parameter;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (double)value / (double)parameter;
        }
    }

    /// <summary>
    /// Binds to the TextBlock itself, not to its text, and returns Visible only when that block's
    /// text does not fit its width. A null source gives Collapsed.
    /// </summary>
    public class TrimmedTextBlockVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Visibility.Collapsed;
            }

            // Any other source type throws InvalidCastException here.
            TextBlock txtblk = (TextBlock)value;

            if (IsTextTrimmed(txtblk))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private bool IsTextTrimmed(TextBlock txtblk)
        {
            // Measures the text as one unbroken line with the block's font family, style, weight,
            // stretch and size, using the thread culture instead of the block's Language.
            Typeface typeface = new Typeface(txtblk.FontFamily, txtblk.FontStyle, txtblk.FontWeight, txtblk.FontStretch);

            FormattedText formattedText = new FormattedText(
                txtblk.Text,
                System.Threading.Thread.CurrentThread.CurrentCulture,
                txtblk.FlowDirection,
                typeface,
                txtblk.FontSize,
                txtblk.Foreground);

            // For example, ActualWidth 200 with padding 5 on each side leaves 190, so text 195
            // wide counts as trimmed. Before layout ActualWidth is 0, so any non-empty text counts
            // as trimmed.
            return formattedText.Width > txtblk.ActualWidth - txtblk.Padding.Left - txtblk.Padding.Right;
        }
    }

}
