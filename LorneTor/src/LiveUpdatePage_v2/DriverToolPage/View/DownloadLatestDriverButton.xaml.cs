/*
 * A one-button download control that sets its localized caption and accessible name on load and
 * returns keyboard focus to the button after a click. A click sets isClicked. When the button
 * becomes enabled again, the IsEnabledChanged handler sees the flag, clears it and focuses the
 * button, so focus is restored only after a click and not on every enable. The constructor
 * subscribes by removing and then adding each handler, which keeps one subscription per event.
 */
using LorneTor.LiveUpdatePage_v2.DriverToolPage.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;


namespace LorneTor.LiveUpdatePage_v2.DriverToolPage.View
{
    /// <summary>
    /// DownloadLatestDriverBtn.xaml 的互動邏輯
    /// </summary>
    public partial class downloadLatestDriverBtn : UserControl
    {
        /// <summary>
        /// issue: If waiting screen change enable property to "true" at " excuting new thread" 
        ///        It will cause we can't set button focus
        /// </summary>
        private Boolean isClicked = false;

        public downloadLatestDriverBtn()
        {
            try
            {
                InitializeComponent();
                this.Loaded -= DownloadLatestDriverBtn_Loaded;
                // The Loaded handler is never removed, so the caption is set again on every load.
                this.Loaded += DownloadLatestDriverBtn_Loaded;

                // event for set focus when button enable
                oneBtnDownload.IsEnabledChanged -= OneBtnDownload_IsEnabledChanged;
                oneBtnDownload.IsEnabledChanged += OneBtnDownload_IsEnabledChanged;

                // event for set isClicked
                oneBtnDownload.Click -= OneBtnDownload_Click;
                oneBtnDownload.Click += OneBtnDownload_Click;
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.CRITICAL, "downloadLatestDriverBtn", ex.Message, "downloadLatestDriverBtn", ex.StackTrace, 44);
            }

        }

        private void OneBtnDownload_Click(object sender, RoutedEventArgs e)
        {
            // The flag is set only here and cleared only in OneBtnDownload_IsEnabledChanged; a
            // second click before the button is enabled again leaves it unchanged.
            if(!isClicked)
            {
                isClicked = true;
            }
 
        }
        private void DownloadLatestDriverBtn_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                String _name = LiveUpdateManager.Instance.resourceLoader.GetString("oneBtnDownloadLatestStr");
                // The same localized string is used for the visible content and the UI Automation
                // name, so the announced name matches the caption.
                oneBtnDownload.Content = _name;
                oneBtnDownload.SetValue(AutomationProperties.NameProperty, _name);

            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "downloadLatestDriverBtn", ex.Message, "DownloadLatestDriverBtn_Loaded", ex.StackTrace, 67);
            }

        }

        private void OneBtnDownload_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                // Both conditions are needed. The event also fires when the button is disabled,
                // and Focus does not succeed on a disabled element; the flag stops enables that no
                // click caused from taking focus. Trace: click sets isClicked, disabling is
                // ignored, re-enabling focuses the button.
                if (isClicked && oneBtnDownload.IsEnabled)
                {
                    // The flag is cleared before focusing, so a later enable without a new click
                    // does not move focus.
                    isClicked = false;
                    oneBtnDownload.Focus();
                }
            }
            catch(Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, "downloadLatestDriverBtn", ex.Message, "OneBtnDownload_IsEnabledChanged", ex.StackTrace, 86);
            }
        }
    }
}
