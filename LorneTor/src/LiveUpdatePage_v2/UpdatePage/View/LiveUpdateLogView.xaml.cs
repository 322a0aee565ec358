/*
 * Code-behind for one entry of the update log, whose DataContext is a LiveUpdateLog. A mouse-up on
 * the entry's grid, Return or Space, or a click on SpeeckAccess each switch the entry's
 * description between shown and hidden by swapping IsHide and Icon. The click also updates the
 * control's automation name so screen readers announce the new state. Arrow keys move focus among
 * the children of the log area and wrap inside it. The version column is hidden when the control
 * is narrower than 640 pixels, and handler failures are logged as critical through
 * LiveUpdateManager.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;

namespace LorneTor.LiveUpdatePage_v2.UpdatePage.View
{
    /// <summary>
    /// Logica di interazione per LiveUpdateLogView.xaml
    /// </summary>
    public partial class LiveUpdateLogView : UserControl, IDisposable
    {
        private readonly string className = "LiveUpdateLogView";
        public LiveUpdateLogView()
        {
            InitializeComponent();
            // Removing the handler before adding it keeps one Loaded handler, so each Loaded event
            // runs the setup once.
            Loaded -= LiveUpdateLogView_Loaded;
            Loaded += LiveUpdateLogView_Loaded;
        }

        private void LiveUpdateLogView_Loaded(object sender, RoutedEventArgs e)
        {
            FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;//215286 [Secondary UI] Follow right-to-left language display setting of TaldeNo.
            // Loaded can fire again when the control is reloaded, and unsubscribing first keeps
            // only one SizeChanged handler.
            SizeChanged -= LiveUpdateLogView_SizeChanged;
            SizeChanged += LiveUpdateLogView_SizeChanged;
        }
        private void LiveUpdateLogView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            try
            {
                // For example, a new width of 600 collapses LogVersion and forces an immediate
                // layout pass, while a width of 640 or more shows it again.
                if (e.NewSize.Width < 640)
                {
                    LogVersion.Visibility = Visibility.Collapsed;
                    UpdateLayout();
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
        /// Uses the same toggle as Grid_MouseUp and SpeeckAccess_Click but reads the entry from
        /// this control's DataContext. Keep the three in step when changing the icon or visibility
        /// rules.
        /// </summary>
        private void LiveUpdateLogView_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                LiveUpdateLog obj = this.DataContext as LiveUpdateLog;
                // Only Return and Space toggle the entry, and any other key leaves it unchanged.
                if (e.Key != Key.Return && e.Key != Key.Space) return;
                // An entry whose Description is empty has nothing to show and is never toggled. A
                // null Description is not equal to "" and does get toggled.
                if (obj != null && obj.Description != "")
                {
                    // Only Collapsed counts as hidden, so an entry that is Visible or Hidden gets
                    // collapsed.
                    if (obj.IsHide == Visibility.Collapsed)
                    {
                        obj.Icon = "\xE70E";
                        obj.IsHide = Visibility.Visible;
                    }
                    else
                    {
                        obj.Icon = "\xE70D";
                        obj.IsHide = Visibility.Collapsed;
                    }

                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, "LiveUpdateLogView_KeyUp", ex.Message, "LiveUpdateLogView_KeyUp", ex.StackTrace);
            }
        }

        /// <summary>
        /// Reads the entry from the DataContext of the grid that was clicked, not from this
        /// control's DataContext.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Grid item = sender as Grid;
                LiveUpdateLog obj = item.DataContext as LiveUpdateLog;
                if (obj != null && obj.Description != "")
                {
                    if (obj.IsHide == Visibility.Collapsed)
                    {
                        obj.Icon = "\xE70E";
                        obj.IsHide = Visibility.Visible;
                    }
                    else
                    {
                        obj.Icon = "\xE70D";
                        obj.IsHide = Visibility.Collapsed;
                    }

                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, "LiveUpdateLogView", ex.Message, "Grid_MouseUp", ex.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same toggle as the key and mouse handlers and also rewrites SpeeckAccess's
        /// automation name to match the new state.
        /// </summary>
        private void SpeeckAccess_Click(object sender, RoutedEventArgs e)
        {
            try 
            {
                LiveUpdateLog obj = this.DataContext as LiveUpdateLog;
                if (obj != null && obj.Description != "")
                {
                    if (obj.IsHide == Visibility.Collapsed)
                    {
                        obj.Icon = "\xE70E";
                        obj.IsHide = Visibility.Visible;

                        // The automation name becomes the entry's Name followed by the localized
                        // expand text, so assistive tools read which entry changed and its new
                        // state.
                        string speackString = obj.Name + LiveUpdateManager.Instance.resourceLoader.GetString("ExpandDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, speackString);
                    }
                    else
                    {
                        obj.Icon = "\xE70D";
                        obj.IsHide = Visibility.Collapsed;

                        // Built the same way as the expand case, but with the localized collapse
                        // text.
                        string speackString = obj.Name + LiveUpdateManager.Instance.resourceLoader.GetString("CollapseDescStr");
                        SpeeckAccess.SetValue(AutomationProperties.NameProperty, speackString);
                    }

                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, "LiveUpdateLogView", ex.Message, "SpeeckAccess_Click", ex.StackTrace);
            }
        }

        /// <summary>
        /// Only suppresses finalization and releases nothing else.
        /// </summary>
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
        /// Catches arrow keys before the focused child sees them and turns them into previous or
        /// next focus moves inside the log area grid.
        /// </summary>
        private void LiveUpdateLogArea_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            string funcName = "LiveUpdateLogArea_PreviewKeyDown";
            try
            {
                bool result = false;
                // Keys other than the four arrows pass through untouched.
                if ( e.Key == Key.Left || e.Key == Key.Up || e.Key == Key.Right || e.Key == Key.Down)
                {
                    var currentItem = e.OriginalSource as DependencyObject;
                    Grid parentsInfo = sender as Grid;
                    if (e.Key == Key.Left || e.Key == Key.Up)
                    {
                        // Cycle is set only for this move, so stepping back from the first child
                        // wraps to the last instead of leaving the grid. Once is restored
                        // afterwards so Tab still treats the grid as a single stop.
                        KeyboardNavigation.SetTabNavigation(parentsInfo, KeyboardNavigationMode.Cycle);
                        // The source may be a content element rather than a control. If it is
                        // neither, result stays false and the failed move is logged.
                        if (currentItem is FrameworkElement)
                        {
                            result = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        else if (currentItem is FrameworkContentElement)
                        {
                            result = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                        }
                        // Marking the event handled only after a successful move stops the default
                        // arrow handling from moving focus a second time. A failed move leaves the
                        // key to the default handling.
                        if (result)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className,
                                string.Format("Failed: currentItem[{0}] MoveFocus Previous", currentItem),
                                funcName);
                        }
                        KeyboardNavigation.SetTabNavigation(parentsInfo, KeyboardNavigationMode.Once);
                    }
                    else if (e.Key == Key.Right || e.Key == Key.Down)
                    {
                        // Works like the Left/Up branch, with Cycle letting Next wrap from the
                        // last child to the first.
                        KeyboardNavigation.SetTabNavigation(parentsInfo, KeyboardNavigationMode.Cycle);
                        if (currentItem is FrameworkElement)
                        {
                            result = ((FrameworkElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        else if (currentItem is FrameworkContentElement)
                        {
                            result = ((FrameworkContentElement)currentItem).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                        if (result)
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className,
                                string.Format("Failed: currentItem[{0}] MoveFocus Next", currentItem),
                                funcName);
                        }
                        KeyboardNavigation.SetTabNavigation(parentsInfo, KeyboardNavigationMode.Once);
                    }   //end if(e.Key == Key.Left || e.Key == Key.Up)
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as critical together with its stack trace.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, funcName, ex.StackTrace);
            }
        }   //end LiveUpdateLogArea_PreviewKeyDown
    }
}
