/*
 * A row control for one download-log entry, a DriverDownloadLog taken from DataContext. The
 * SizeChanged handler collapses the LogVersion element when the row is narrower than 640 units.
 * The arrow-key handler moves focus between the row's focusable elements. The SpeeckAccess click
 * toggles the entry's description between shown and hidden and updates its icon and accessible
 * name. Loaded does nothing, and Unloaded removes only the Loaded and Unloaded subscriptions.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;

using LorneTor.LiveUpdatePage_v2.DriverToolPage.Model;

namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// DriverDownloadLogView.xaml 的互動邏輯
    /// </summary>
    public sealed partial class DriverDownloadLogView : UserControl, IDisposable
    {
        /// <summary>
        /// Passed as the class argument to the log calls in the key handler.
        /// </summary>
        readonly String className = "DriverDownloadLogView";


        public DriverDownloadLogView()
        {
            try
            {
                InitializeComponent();
                this.Loaded += DriverDownloadLogView_Loaded;
                this.Unloaded += DriverDownloadLogView_Unloaded;
                this.SizeChanged -= DriverDownloadLogView_SizeChanged;
                // Removing and then adding keeps one SizeChanged subscription. Unlike Loaded and
                // Unloaded, it is not removed on unload, so it stays active if the control is
                // reloaded.
                this.SizeChanged += DriverDownloadLogView_SizeChanged;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL,"DriverDownloadLogView", ex.Message, "DriverDownloadLogView", ex.StackTrace, 31);
            }
        }

        private void DriverDownloadLogView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // The test uses the new width: 639.5 collapses LogVersion, while 640 or more shows
                // it.
                if (e.NewSize.Width < 640)
                {
                    LogVersion.Visibility = Visibility.Collapsed;
                    //reflash layout
                    this.UpdateLayout();
                    
                }
                else
                {
                    LogVersion.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Nothing re-subscribes these two handlers after this runs; SizeChanged stays attached.
        /// </summary>
        private void DriverDownloadLogView_Unloaded(object sender, RoutedEventArgs e)
        {
            // unregist loaded event handle
            this.Loaded -= DriverDownloadLogView_Loaded;
            this.Unloaded -= DriverDownloadLogView_Unloaded;
        }


        public void Dispose()
        {
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Arrow keys move focus through the row like Tab and Shift+Tab: Left and Up move to the
        /// previous element, Right and Down to the next. e.OriginalSource is the element that has
        /// focus. MoveFocus is defined separately on FrameworkElement and FrameworkContentElement,
        /// so both types are tried. Any other source leaves isMoveSuccess false, and the failure is
        /// logged. Other keys pass through untouched.
        /// </summary>
        private void DriverDownloadLog_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            String logAreaStr = "DriverDownloadLog_PreviewKeyDown";
            try
            {
                Boolean isMoveSuccess = false;
                if (e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down)
                {
                    DependencyObject currentItem = e.OriginalSource as DependencyObject;               
                    // The sender is used as the row container whose tab navigation is switched
                    // around each move.
                    Grid currentRow = sender as Grid;

                    if (e.Key == Key.Left || e.Key == Key.Up)
                    {
                        
                        // Cycle makes focus wrap inside the row instead of leaving it; for
                        // example, Left on the first element moves to the last. The mode is set
                        // back to Once afterwards so that Tab treats the row as a single stop.
                        KeyboardNavigation.SetTabNavigation(currentRow, KeyboardNavigationMode.Cycle);
                        if(currentItem is FrameworkElement)
                        {
                            isMoveSuccess = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }else if(currentItem is FrameworkContentElement)
                        {
                            isMoveSuccess = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        
                        // A successful move marks the key handled, so it does not also trigger
                        // default arrow handling further up the tree. A failed move lets the key
                        // through and records the source at CRITICAL level.
                        if (isMoveSuccess)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, String.Format("Failed: currentItem[{0}] MoveFocus Previous", currentItem), logAreaStr, null, 108);
                        }
                        // The reset runs whether or not the move succeeded.
                        KeyboardNavigation.SetTabNavigation(currentRow, KeyboardNavigationMode.Once);
                    }
                    else if (e.Key == Key.Right || e.Key == Key.Down)
                    {
                        // Uses the same Cycle-then-Once bracketing as the Left/Up branch; Right on
                        // the last element wraps to the first.
                        KeyboardNavigation.SetTabNavigation(currentRow, KeyboardNavigationMode.Cycle);
                        if (currentItem is FrameworkElement)
                        {
                            isMoveSuccess = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        else if (currentItem is FrameworkContentElement)
                        {
                            isMoveSuccess = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }

                        if (isMoveSuccess)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL,className, String.Format("Failed: currentItem[{0}] MoveFocus Next", currentItem), logAreaStr, null, 131);
                        }
                        KeyboardNavigation.SetTabNavigation(currentRow, KeyboardNavigationMode.Once);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, logAreaStr, ex.StackTrace, 140);
            }
        }


        /// <summary>
        /// Empty; it is subscribed in the constructor and removed on Unloaded.
        /// </summary>
        private void DriverDownloadLogView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void SpeeckAccess_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A DataContext of another type throws InvalidCastException. The empty catch
                // swallows it, so the click has no effect.
                DriverDownloadLog driverDownloadLog = (DriverDownloadLog)this.DataContext;

                // The entry toggles only when there is a DataContext and its Description is not
                // empty; otherwise the click changes nothing.
                if (driverDownloadLog != null && driverDownloadLog != null && driverDownloadLog.Description != "")
                {
                    // IsHide holds a Visibility, and Collapsed means the description is hidden, so
                    // this branch expands it. Each branch sets the Icon glyph, flips IsHide, and
                    // sets the button's automation name to the entry Name followed by a localized
                    // suffix.
                    if (driverDownloadLog.IsHide == Visibility.Collapsed)
                    {
                        driverDownloadLog.Icon = "\uE70E";
                        driverDownloadLog.IsHide = Visibility.Visible;
                        String description = driverDownloadLog.Name + LiveUpdateManager.Instance.resourceLoader.GetString("ExpandDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, description);
                    }
                    else
                    {
                        // The collapse branch mirrors the expand branch, using the other glyph and
                        // CollapseDescStr as the suffix.
                        driverDownloadLog.Icon = "\uE70D";
                        driverDownloadLog.IsHide = Visibility.Collapsed;
                        String description = driverDownloadLog.Name + LiveUpdateManager.Instance.resourceLoader.GetString("CollapseDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, description);
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
