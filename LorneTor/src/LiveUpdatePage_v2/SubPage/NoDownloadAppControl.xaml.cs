/*
 * Shows the page for when no downloaded updates are listed: on load it fills a localized title and
 * a message, splitting the message around a %-marked segment into prefix text, a middle button and
 * postfix text, and sets the automation names. The check-update button first checks connectivity
 * and sends the user to the no-internet state if there is none. Otherwise it shows a rotating icon
 * while awaiting LiveUpdateManager.checkUpdate. If the service then reports any log entries or
 * update items, it hands off to the view model and hides itself; if not, focus returns to the
 * button. Exceptions in the handlers are logged, not rethrown.
 */
using System;
using System.Text;

using System.Windows;
using System.Windows.Controls;
using LorneTor.LiveUpdatePage_v2;
using static LiveUpdate.LiveUpdatePage_v2.Managers.ResourceFileManager;
using static LorneTor.LiveUpdatePage_v2.LiveUpdateUserControl;
using System.Windows.Automation;
using LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;
using System.Windows.Media.Animation;

namespace LorneTor.LiveUpdatePage_v2.SubPage
{
    /// <summary>
    /// NoDownloadAppControl.xaml 的互動邏輯
    /// </summary>
    public partial class NoDownloadAppControl : UserControl, IDisposable
    {
        /// <summary>
        /// Passed as the class name in every log call made by this control.
        /// </summary>
        private string className = "NoDownloadAppControl";
        public NoDownloadAppControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(this.NoDownloadAppControl_Loaded);
            this.Unloaded += new RoutedEventHandler(this.NoDownloadAppControl_Unloaded);
        }
        private void NoDownloadAppControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
        private void NoDownloadAppControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Taken from the manager on every load, so right-to-left languages mirror the
                // layout.
                this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;

                /// change language
                String title = LiveUpdateManager.Instance.resourceLoader.GetString("CompleteAllUpdatesStr");
                this.title.Text = title;
                String message = LiveUpdateManager.Instance.resourceLoader.GetString("ClickLatestForMoreStr");
                String messageAsTips = String.Empty;
                if (!String.IsNullOrEmpty(message))
                {
                    // The segment between the first and last % becomes the button text, and the
                    // single character just outside each % is moved into it. For example
                    // "ab(%xy%)cd" gives start=3 and end=6, so the button is "(xy)", the prefix
                    // "ab" and the postfix "cd".
                    int start = message.IndexOf("%");
                    int end = message.LastIndexOf("%");
                    // A single % gives start == end and is skipped, so messageAsTips stays empty.
                    // A % in the first position, or a last % with nothing after it, makes
                    // Substring throw, and the outer catch logs it before the later labels are
                    // set.
                    if ((start != end) && (start != -1) && (end != -1))
                    {
                        string infixColor = message.Substring((start - 1), 1)
                                          + message.Substring((start + 1), (end - start - 1))
                                          + message.Substring((end + 1), 1);
                        string prefix = message.Substring(0, (start - 1));
                        string postfix = message.Substring(end + 2);

                        this.messagePrefix.Text = prefix;
                        this.messageInfixBtn.Content = infixColor;
                        this.messagePostfix.Text = postfix;

                        // The joined text is what the screen reader announces for the whole
                        // message, since it is split across three elements.
                        messageAsTips = prefix + infixColor + postfix;
                    }
                }
                // If the message could not be split, a separate resource string is used as the
                // accessible name.
                if (!String.IsNullOrEmpty(messageAsTips))
                {
                    this.message.SetValue(AutomationProperties.NameProperty, messageAsTips);
                }
                else
                {
                    this.message.SetValue(AutomationProperties.NameProperty, LiveUpdateManager.Instance.resourceLoader.GetString("NoDownloadAppMesg"));
                }
                var checkUpdateBtnStr = LiveUpdateManager.Instance.resourceLoader.GetString("CheckUpdateBtnText");
                var narratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("narratorCheckUpdateStr");
                this.checkUpdateBtn.Content = checkUpdateBtnStr;
                this.checkUpdateBtn.SetValue(AutomationProperties.NameProperty, narratorStr);
                // The icon is announced with the same text as the title.
                this.DownloadedAppsIcon.SetValue(AutomationProperties.NameProperty, title);

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "NoDownloadAppControl_Loaded", ex.StackTrace);
            }
        }

        private void SwitchToDriverToolPage(object sender, EventArgs e)
        {
            // Switches the outer pivot to index 1.
            LiveUpdateUserControl.Instance.navigatePivot.SelectedIndex = 1;//DriverTool
        }

        /// <summary>
        /// Runs on every IsEnabled change of the button, including those made by
        /// setCkUpdateBtnProgressing.
        /// </summary>
        private void CheckUpdateBtn_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            /// Operate A11Y switch page logic
            try
            {
                // NewValue is the new IsEnabled value. Once the button is disabled, focus is moved
                // to the first item so it does not stay on a control that cannot be used.
                if (!(bool)e.NewValue)
                {
                    LiveUpdateUserControl.Instance.setFocusToFirstItem();
                }
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, className, ex.Message, "CheckUpdateBtn_IsEnabledChanged", ex.StackTrace);
            }
        }

        private async void checkUpdate_Click(object sender, RoutedEventArgs e)
        {
            var funcName = "checkUpdate_Click";
            try
            {
                LiveUpdateManager.Instance.MetroInOutLogger(this.className, InAndOut.In, funcName);
                // The result is used directly as a bool here; nothing is awaited.
                if (!LiveUpdateManager.Instance.CheckInternetStatusAsync())
                {
                    // Perform no Internet error event
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_NOOINTERNETCONTROL);
                    return;
                }
                LiveUpdatePlugin.Instance.SendBI(BI.Event.Defines.BI_SUBJECTS.TALDENO_ALU, "Checking Update Button", BI.Event.Defines.BI_PAGES.TALDENO_ALU_NO_UPDATE_AND_LOG, BI.Event.Defines.BI_BEHAVIOR.Click);
                // Focus is moved before the button is disabled on the next line.
                LiveUpdateUserControl.Instance.setFocusToFirstItem();

                this.setCkUpdateBtnProgressing(true);
                // The finally block re-enables the button and restores the panel even if
                // checkUpdate throws; the outer catch then logs the exception.
                try
                {
                    await LiveUpdateManager.Instance.checkUpdate(true);
                }
                finally
                {
                    this.setCkUpdateBtnProgressing(false);
                }

                LiveUpdateManager.Instance.MetroEventLogger(
                    LOG_LEVEL.INFO, "NoDownloadAppPage",
                    "m_LUItems.Count: " + Service.ALU_Service.Instance.g_ALUInfo.m_LUItems.Count.ToString() + 
                    " logCount: " + Service.ALU_Service.ALU_rpcClient.GetLogCount().ToString(),
                    "checkUpdate_Click");
                // The two counts are read after the check finishes. Either count being non-zero
                // means there is something to show, so the view model takes over.
                if (Service.ALU_Service.ALU_rpcClient.GetLogCount() != 0 || Service.ALU_Service.Instance.g_ALUInfo.m_LUItems.Count != 0)
                {
                    LiveUpdateManager.Instance.uvm.ckUpdateBtn_Click();
                    this.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Nothing was found, so the user stays here and focus returns to the
                    // re-enabled button.
                    checkUpdateBtn.Focus();
                }
                LiveUpdateManager.Instance.MetroInOutLogger(this.className, InAndOut.Out, funcName);
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, this.className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Processing Animation for CkeckUpdate Button(Manual triggers)
        /// </summary>
        private void setCkUpdateBtnProgressing(bool isProgress = false)
        {
            // The button is disabled before the panels are swapped and re-enabled only after they
            // are restored. Disabling it triggers CheckUpdateBtn_IsEnabledChanged.
            if (isProgress)
            {
                checkUpdateBtn.IsEnabled = false;
                this.CheckPanel.Visibility = Visibility.Hidden;
                RotatingIconPanel.Visibility = Visibility.Visible;
            }
            else
            {
                this.CheckPanel.Visibility = Visibility.Visible;
                RotatingIconPanel.Visibility = Visibility.Hidden;
                checkUpdateBtn.IsEnabled = true;
            }
        }

        public void Dispose()
        {
            // Releases nothing; it only suppresses finalization.
            try { GC.SuppressFinalize(this); } catch (Exception) { }
        }

    }
}
