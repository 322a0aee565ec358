/*
 * Shows a single dialog control whose text, icon and buttons depend on the format that
 * LiveUpdateManager holds when the control loads. The Loaded handler fills the labels from the
 * resource loader and calls OneButtonDialog or TwoButtonDialog, which attach the click handlers
 * for that format. Most handlers settle a waiting update or download flow: they store a continue
 * or cancel value on the uvm or utm view model, signal its flowControlResetEvent, then close the
 * dialog through CloseDialogCB. The close-app path instead shuts the main window. A power-status
 * subscription made in the constructor lets a newly connected adapter continue the update while a
 * cancel-only dialog is shown, and Dispose removes that subscription.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LorneTor.LiveUpdatePage_v2.Managers;
using LorneTor.LiveUpdatePage_v2.UpdatePage;
using LorneTor.Service;
using LiveUpdateViewModel = LorneTor.LiveUpdatePage_v2.UpdatePage.LiveUpdateViewModel;

namespace LorneTor.LiveUpdatePage_v2.SubPage
{
    public partial class LowBatteryDialog : UserControl, System.IDisposable
    {
        /// <summary>
        /// Source tag passed to every MetroEventLogger call here; it is also the prefix of the
        /// control's Name set on load.
        /// </summary>
        private const string className = "ALUGeneralDialog";
        /// <summary>
        /// Format captured once in the Loaded handler; it selects the texts, icon and button
        /// wiring.
        /// </summary>
        private LOWBATTERY_DIALOG_FORMAT dlgForm;

        public LowBatteryDialog()
        {
            this.InitializeComponent();

            this.Loaded += LowBatteryDialog_Loaded;
            this.Unloaded += LowBatteryDialog_Unloaded;

            // Removing before adding keeps this instance from being subscribed twice. Delegate
            // equality includes the target object, so other dialog instances' handlers are not
            // affected. The subscription lasts until Dispose, not until Unloaded, so the singleton
            // keeps a reference to this control until then.
            ACPluginManager.Instance.powerStatusChanged -= adapter_status_changedHandler;
            ACPluginManager.Instance.powerStatusChanged += adapter_status_changedHandler;
        }

        /// <summary>
        /// Detaches the button handlers and also this control's own Loaded and Unloaded handlers.
        /// If the same instance is put back into the visual tree, Loaded no longer fires, so its
        /// texts and buttons are not rebuilt.
        /// </summary>
        private void LowBatteryDialog_Unloaded(object sender, RoutedEventArgs e)
        {
            NotPreferFuunctionBtn.Click -= CancelBtn_Click; //Battery
            NotPreferFuunctionBtn.Click -= FirstLaunchDialogCancelBtn_Click; //Adapter
            NotPreferFuunctionBtn.Click -= NoCloseBtn_Click; //Close App
            PreferFunctionBtn.Click -= DoUpdateBtn_Click; //Battery
            PreferFunctionBtn.Click -= YesCloseBtn_Click; //Close App

            this.Loaded -= LowBatteryDialog_Loaded;
            this.Unloaded -= LowBatteryDialog_Unloaded;
        }

        private void LowBatteryDialog_Loaded(object sender, RoutedEventArgs e)
        {
            string funcName = "LowBatteryDialog_Loaded";
            string bat_image_uri = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/dialog/briveria_taldeno_img_battery.png";
            string img_info_uri = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/ico/briveria_taldeno_img_info.png";
            string bios_download_uri = "pack://application:,,,/BriveriaLiveUpdate;component/LiveUpdatePage_v2/LiveUpdateIcons/ico/taldeno_img_bios_download.png";

            // The format is read from the manager at load time, so the caller must set
            // currentLowBatteryDialogFormat before the control enters the visual tree.
            this.dlgForm = LiveUpdateManager.Instance.currentLowBatteryDialogFormat;
            LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.INFO, className, "Show ALU dialog: " + this.dlgForm.ToString(), funcName);
            this.FlowDirection = LiveUpdateManager.Instance.currentFlowDirection;
            // Enum ToString gives the member name, so for LOWBATTERY_ONLY_CANCEL the Name becomes
            // "ALUGeneralDialog_LOWBATTERY_ONLY_CANCEL", the same text that was just logged.
            this.Name = "ALUGeneralDialog_" + this.dlgForm.ToString();

            String dialogNarratorStr = LiveUpdateManager.Instance.resourceLoader.GetString("DialogNarratorStr");
            this.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, dialogNarratorStr);

            // Default button labels; OneButtonDialog and TwoButtonDialog overwrite them for every
            // format listed in the switch below.
            NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("CancelText");
            PreferFunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateBtnContent_bg");

            // Default accessible name for the icon; each case below replaces it with the title
            // text it shows.
            string iconName = LiveUpdateManager.Instance.resourceLoader.GetString("uid_batteryInformTxt.Text");
            MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, iconName);

            // A format not listed here keeps the XAML texts and these defaults, and no click
            // handlers are attached by this code.
            switch (this.dlgForm)
            {
                // The two one-button formats, LOWBATTERY_ONLY_CANCEL and NOADAPTER_ONLY_CANCEL,
                // are also the only ones the adapter-status handler acts on.
                case LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_batteryInformTxt.Text");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_batteryDesc_dlg.Text");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(bat_image_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    OneButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_CANCEL_WITH_CONTINUE:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_batteryInformTxt.Text");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_batteryDesc_dlg.Text");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(bat_image_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    TwoButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.CRITICAL_UPDATE_CONFIRMATION:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateDescrip_Toast");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateDescip_bg");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(img_info_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    TwoButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.LIVEUPDATE_CLOSE_APP_DIALOG:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_closeInform_dlg.Text");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_closeDescrip_dlg.Text");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(img_info_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    TwoButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.SELF_UPDATE_CONTINUE:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("NoticesStr");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("SelfUpdateDescStr");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(img_info_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    TwoButtonDialog(this.dlgForm);
                    break;
                // The no-adapter case reuses the battery image; only its texts differ from the
                // low-battery one-button case.
                case LOWBATTERY_DIALOG_FORMAT.NOADAPTER_ONLY_CANCEL:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_adapterInformTxt.Text");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("uid_adapterDesc_dlg.Text");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(bat_image_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    OneButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_INSTALLER_CONFIRM:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("DownloadBiosTitle");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("DownloadBiosInstallerDesc");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(bios_download_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    // Both BIOS download formats widen the icon to 400 and restyle the title.
                    // Loaded runs once per instance, so these changes are never reverted.
                    MainIcon.Width = 400;
                    // FindResource throws if the key is not found; the "as" cast only yields null
                    // when the resource exists but is not a Style.
                    batteryInformTxt.Style = FindResource("UpdateItemServiceDescriptionStyle") as System.Windows.Style;
                    TwoButtonDialog(this.dlgForm);
                    break;
                case LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_AS_CONFIRM:
                    batteryInformTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("DownloadBiosTitle");
                    batteryDescripTxt.Text = LiveUpdateManager.Instance.resourceLoader.GetString("DownloadBiosEZFlashDesc");
                    MainIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(bios_download_uri)) as System.Windows.Media.ImageSource;
                    MainIcon.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, batteryInformTxt.Text);
                    MainIcon.Width = 400;
                    batteryInformTxt.Style = FindResource("UpdateItemServiceDescriptionStyle") as System.Windows.Style;
                    TwoButtonDialog(this.dlgForm);
                    break;
            }
        }

        /// <summary>
        /// Runs on every power-status change while subscribed. It does nothing unless a one-button
        /// battery or adapter dialog is current and the adapter is now connected. In that case it
        /// resolves the flow as if the user had chosen to continue.
        /// </summary>
        private async void adapter_status_changedHandler(object sender, EventArgs s)
        {
            // Checks the manager's current format, not dlgForm, so it follows whatever dialog the
            // manager reports now rather than the one this control was built for.
            if (LiveUpdateManager.Instance.currentLowBatteryDialogFormat != LOWBATTERY_DIALOG_FORMAT.LOWBATTERY_ONLY_CANCEL &&
                LiveUpdateManager.Instance.currentLowBatteryDialogFormat != LOWBATTERY_DIALOG_FORMAT.NOADAPTER_ONLY_CANCEL)
            {
                return;
            }

            if (ACPluginManager.Instance.isConnectAdapter())//AC update, user click Start update, then connect adapter, auto update, don't show low battery
            {
                // Same AlreadyCallUpdate reset that the cancel handlers perform, made here before
                // the flow is resumed.
                Service.ALU_Service.Instance.AlreadyCallUpdate = false;
                LiveUpdateManager.Instance.uvm.isContinueUpdate = LiveUpdateViewModel.UPDATE_FLOW_CONTROL.CONTINUE_UPDATE;
                // The waiting code reads isContinueUpdate after this event is signalled, so the
                // value has to be stored before Set is called.
                LiveUpdateManager.Instance.uvm.flowControlResetEvent.Set();
                await LiveUpdateManager.Instance.CloseDialogCB();
            }
        }

        /// <summary>
        /// Strips the battery, adapter and close-app handlers first, so calling this again on the
        /// same buttons does not stack duplicate handlers.
        /// </summary>
        private void TwoButtonDialog(LOWBATTERY_DIALOG_FORMAT style)
        {
            NotPreferFuunctionBtn.Click -= CancelBtn_Click; //Battery
            NotPreferFuunctionBtn.Click -= FirstLaunchDialogCancelBtn_Click; //Adapter
            NotPreferFuunctionBtn.Click -= NoCloseBtn_Click; //Close App
            PreferFunctionBtn.Click -= DoUpdateBtn_Click; //Battery
            PreferFunctionBtn.Click -= YesCloseBtn_Click; //Close App

            // In the close-app dialog the roles are mapped across: the NotPrefer button gets the
            // leave label and YesCloseBtn_Click, which closes the app, while the Prefer button
            // gets the cancel label and NoCloseBtn_Click, which keeps it open.
            if (style == LOWBATTERY_DIALOG_FORMAT.LIVEUPDATE_CLOSE_APP_DIALOG)
            {
                NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("uid_LeaveBtn_dlg.Content");
                NotPreferFuunctionBtn.Click += YesCloseBtn_Click;
                PreferFunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("uid_cancelBtn_dlg.Content");
                PreferFunctionBtn.Click += NoCloseBtn_Click;
                PreferFunctionBtn.Visibility = Visibility.Visible;
            }
            else if (style == LOWBATTERY_DIALOG_FORMAT.SELF_UPDATE_CONTINUE)
            {
                NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("CancelText");
                NotPreferFuunctionBtn.Click += CancelBtn_Click;
                PreferFunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("ProceedBtnStr");
                PreferFunctionBtn.Click += DoUpdateBtn_Click;
                PreferFunctionBtn.Visibility = Visibility.Visible;
            }
            else if (style == LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_INSTALLER_CONFIRM || style == LOWBATTERY_DIALOG_FORMAT.DOWNLOAD_BIOS_AS_CONFIRM)
            {
                NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("CancelText");
                NotPreferFuunctionBtn.Click += CancelDownloadBtn_Click;
                PreferFunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("ConformBtnStr");
                PreferFunctionBtn.Click += DoDownloadBtn_Click;
                PreferFunctionBtn.Visibility = Visibility.Visible;
            }
            else
            {
                NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("CancelText");
                NotPreferFuunctionBtn.Click += CancelBtn_Click;
                PreferFunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("UpdateBtnContent_bg");
                PreferFunctionBtn.Click += DoUpdateBtn_Click;
                PreferFunctionBtn.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Hidden, unlike Collapsed, keeps the Prefer button's layout space, so the remaining
        /// button stays in place. Cancel is then routed to the adapter cancel handler for both
        /// one-button formats.
        /// </summary>
        private void OneButtonDialog(LOWBATTERY_DIALOG_FORMAT style) //Adapter disconnect
        {
            PreferFunctionBtn.Visibility = Visibility.Hidden;
            NotPreferFuunctionBtn.Content = LiveUpdateManager.Instance.resourceLoader.GetString("CancelText");
            NotPreferFuunctionBtn.Click -= CancelBtn_Click; //Battery
            NotPreferFuunctionBtn.Click -= FirstLaunchDialogCancelBtn_Click; //Adapter
            NotPreferFuunctionBtn.Click -= NoCloseBtn_Click; //Close App
            NotPreferFuunctionBtn.Click += FirstLaunchDialogCancelBtn_Click; //Adapter
        }

        /// <summary>
        /// Checks service availability before continuing. NotSupport or SoftwareNotAvailable closes
        /// the dialog and moves to the RPC-failed page, while any other status resumes the waiting
        /// update flow with CONTINUE_UPDATE.
        /// </summary>
        private async void DoUpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            string funcName = "DoUpdateBtn_Click";
            try
            {
                ServiceStatus srvStatus = await Service.ALU_Service.Instance.IsAvailableAsync();
                if (srvStatus == ServiceStatus.NotSupport || srvStatus == ServiceStatus.SoftwareNotAvailable)
                {
                    // The timestamp uses a 12-hour clock with milliseconds and an AM/PM
                    // designator, and it is appended straight after the status name.
                    LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, "Service rpc failed: " + srvStatus.ToString() + DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt"), funcName);
                    await LiveUpdateManager.Instance.CloseDialogCB();
                    // The dialog is closed before the state change, so the failure page is not
                    // shown underneath it.
                    LiveUpdateManager.Instance.directToNextState(DIALGENUM.DLG_RPC_FAILED_PAGE);
                }
                else
                {
                    LiveUpdateManager.Instance.uvm.isContinueUpdate = LiveUpdateViewModel.UPDATE_FLOW_CONTROL.CONTINUE_UPDATE;
                    LiveUpdateManager.Instance.uvm.flowControlResetEvent.Set();
                    await LiveUpdateManager.Instance.CloseDialogCB();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed; one escaping an async void handler would be
                // rethrown on the dispatcher.
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        private async void DoDownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            string funcName = "DoDownloadBtn_Click";
            try
            {
                // Download counterpart of the update continue path: the value is stored first,
                // then the event wakes the code waiting on utm.
                LiveUpdateManager.Instance.utm.isContinueDownload = DriverToolPage.ViewModel.Download_FLOW_CONTROL.CONTINUE_DOWNLOAD;
                LiveUpdateManager.Instance.utm.flowControlResetEvent.Set();
                await LiveUpdateManager.Instance.CloseDialogCB();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Confirms closing the application. It raises a toast carrying the dialog's description
        /// text, records that the dialog caused the close, and clears the self-updating and
        /// critical-area flags. These are all set before Close, so handlers run during the window's
        /// closing can already see them.
        /// </summary>
        private void YesCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            NotificationHelper nh = new NotificationHelper();
            nh.SendCloseEventToast(batteryDescripTxt.Text);
            LiveUpdateManager.Instance.closeByLiveUpdateDialog = true;
            LiveUpdateManager.Instance.uvm.clearSelfUpdatingFlag();
            LiveUpdateManager.Instance.closeDialogCriticalAreaFlag = false;
            Application.Current.MainWindow.Close();
        }

        /// <summary>
        /// AlreadyCallUpdate is reset before the try, so it is cleared even if the steps inside
        /// fail.
        /// </summary>
        private async void CancelBtn_Click(object sender, RoutedEventArgs e) // Battery
        {
            string funcName = "CancelBtn_Click";
            Service.ALU_Service.Instance.AlreadyCallUpdate = false;
            try
            {
                LiveUpdateManager.Instance.uvm.isContinueUpdate = LiveUpdateViewModel.UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                LiveUpdateManager.Instance.uvm.flowControlResetEvent.Set();
                await LiveUpdateManager.Instance.CloseDialogCB();
                // Focus is moved only after the dialog has been closed, returning keyboard focus
                // to the first item of the list.
                LiveUpdateUserControl.Instance.setFocusToFirstItem();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancels the BIOS download confirmation: it stores CANCEL_DOWNLOAD, wakes the waiting
        /// download flow, closes the dialog and refocuses the list.
        /// </summary>
        private async void CancelDownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            string funcName = "CancelDownloadBtn_Click";
            try
            {
                LiveUpdateManager.Instance.utm.isContinueDownload = DriverToolPage.ViewModel.Download_FLOW_CONTROL.CANCEL_DOWNLOAD;
                LiveUpdateManager.Instance.utm.flowControlResetEvent.Set();
                await LiveUpdateManager.Instance.CloseDialogCB();
                LiveUpdateUserControl.Instance.setFocusToFirstItem();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel for the one-button battery and adapter dialogs. It does the same steps as
        /// CancelBtn_Click, with the AlreadyCallUpdate reset inside the try.
        /// </summary>
        private async void FirstLaunchDialogCancelBtn_Click(object sender, RoutedEventArgs e)
        { //Adapter
            string funcName = "FirstLaunchDialogCancelBtn_Click";
            try
            {
                Service.ALU_Service.Instance.AlreadyCallUpdate = false;
                LiveUpdateManager.Instance.uvm.isContinueUpdate = LiveUpdateViewModel.UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
                LiveUpdateManager.Instance.uvm.flowControlResetEvent.Set();
                await LiveUpdateManager.Instance.CloseDialogCB();
                LiveUpdateUserControl.Instance.setFocusToFirstItem();
            }
            catch (Exception ex)
            {
                LiveUpdateManager.Instance.MetroEventLogger(LOG_LEVEL.ERROR, className, ex.Message, funcName, ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps the application open. It clears both close flags and stores CANCEL_UPDATE, then
        /// closes the dialog; unlike the other cancel handlers it does not signal
        /// flowControlResetEvent.
        /// </summary>
        private async void NoCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            LiveUpdateManager.Instance.closeByLiveUpdateDialog = false;
            LiveUpdateManager.Instance.closeDialogCriticalAreaFlag = false;
            LiveUpdateManager.Instance.uvm.isContinueUpdate = LiveUpdateViewModel.UPDATE_FLOW_CONTROL.CANCEL_UPDATE;
            await LiveUpdateManager.Instance.CloseDialogCB();
            LiveUpdateUserControl.Instance.setFocusToFirstItem();
        }

        /// <summary>
        /// Dispose detaches the power-status handler and suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            // Removing the subscription releases the singleton's reference to this control and
            // stops the adapter handler from acting on later power changes.
            ACPluginManager.Instance.powerStatusChanged -= adapter_status_changedHandler;
            try
            {
                GC.SuppressFinalize(this);
            }
            catch (Exception)
            {
            }
        }
    }
}
