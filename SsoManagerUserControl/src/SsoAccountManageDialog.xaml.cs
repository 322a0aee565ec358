/*
 * Holds the code-behind for three WPF dialogs. SsoAccountManageDialog shows one SSO account's apps
 * and launches an app, or its Store page when the app is missing. It also confirms "log out all"
 * through SsoLogoutAlertDialog and then calls the shared login manager. The two alert dialogs show
 * caller-supplied text, record which button was pressed in Result, and close. A caller reads
 * Result after ShowDialog returns.
 */
using BaseUI;
using BaseUI.Dialog;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SsoManagerUserControl
{
    /// <summary>
    /// Interaction logic for SsoAccountManageDialog.xaml
    /// </summary>
    public partial class SsoAccountManageDialog : CustomDialogBase
    {
        List<SsoAccountItem> CurrentAccount = new List<SsoAccountItem>();
        SsoAccountItem CurrentManageSsoAccount;
        /// <summary>
        /// This is a shared instance obtained through GetInstance, not one owned by the dialog.
        /// </summary>
        CydaVia.Api.MemberCenter.BriveriaSsoLoginManager m_LoginManager = CydaVia.Api.MemberCenter.BriveriaSsoLoginManager.GetInstance();
        ResourceDictionary PrevLanguageDict;

        public event ButtonClick LogoutAllYesHandler;
        public event ButtonClick LogoutAllNoHandler;

        public SsoAccountManageDialog(SsoAccountItem item, ThemeDelegator delegator) : base(delegator)
        {
            InitializeComponent();
            CurrentManageSsoAccount = item;
            // This changes the caller's item object itself, so the change remains after the dialog
            // closes.
            CurrentManageSsoAccount.ShowShadow = false;

            Loaded += SsoAccountManageDialog_Loaded;
            Unloaded += SsoAccountManageDialog_Unloaded;
        }

        private void SsoAccountManageDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Binding waits for Loaded so that the XAML elements exist and the account passed to
            // the constructor is displayed.
            ManagementAccountGrid.DataContext = CurrentManageSsoAccount;
            CurrentAccountTextBlock.Visibility = CurrentManageSsoAccount.IsCurrentAccount ? Visibility.Visible : Visibility.Collapsed;

            AccountLoginAppItemsControl.ItemsSource = CurrentManageSsoAccount.AppNames;

            LogoutAllButton.Focus();
        }

        private void SsoAccountManageDialog_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        public void SetLanguage(string languageCode)
        {
            // string.Empty is passed as the previous code. The lambda runs once per string value,
            // deciding right-to-left from the current language's culture name and Chinese naming
            // from the "zh-Hans-CN" region.
            LanguageManager.SetLanguageDictionary(languageCode, string.Empty, this, (v) =>
            {
                var rtl_code = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };
                var isRtl = rtl_code.Contains(CydaVia.Params.CountryParams.RegionCode.GetRegionFromCode(CydaVia.Params.CountryParams.RegionCode.CurrentLanguage).CultureInfoName);
                return LanguageManager.ModifyAppName(v, CydaVia.Params.CountryParams.RegionCode.Current == "zh-Hans-CN", isRtl);
            });
        }

        private async void LaunchButton_Click(object sender, RoutedEventArgs e)
        {
            // The button's DataContext is the SsoAccountAppItem that the item template generated
            // from AppNames; any other type makes this cast throw.
            var info = (SsoAccountAppItem)((Button)sender).DataContext;
            string launchName = info.AppName;
            string pfn = info.PFN;
            string url = info.LaunchURI;
            // When the app is not installed, the launch URI becomes the Store product page for its
            // PFN. launchName changes only what the logs say.
            if (!await Win32Utils.MiscUtils.CheckAppInstalled(pfn, url))
            {
                url = "ms-windows-store://pdp/?PFN=" + pfn;
                launchName = "Store";
            }

            try
            {
                // UseShellExecute lets the shell resolve URI schemes. A null return means no new
                // process was started, and that is logged rather than thrown.
                var p = Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = url });
                if (p == null)
                    MiscUtils.WriteSsoLog("Launch " + launchName + " error");
            }
            catch (Exception ex)
            {
                // This is an async void handler, so exceptions are caught and logged here instead
                // of reaching the dispatcher.
                MiscUtils.WriteSsoExceptionLog(ex, "Launch " + launchName);
            }
        }

        private async void LogoutAllButton_Click(object sender, RoutedEventArgs e)
        {
            // The message depends on IsCurrentAccount. FlowDirection is copied so the alert's
            // layout matches this dialog in right-to-left languages.
            SsoLogoutAlertDialog dlg = new SsoLogoutAlertDialog(new BaseUI.ThemeDelegator(this),
                CurrentManageSsoAccount.IsCurrentAccount ? (string)FindResource("StringLogoutAllMessage") : (string)FindResource("StringLogoutAllTitle"),
                (string)FindResource("StringConfirm"),
                (string)FindResource("StringCancel"))
            {
                DataContext = CurrentManageSsoAccount,
                FlowDirection = FlowDirection
            };
            // ShowDialog blocks until the alert closes. Result stays at its default, None, if the
            // alert closes without a button click, and that case takes the else branch.
            dlg.ShowDialog();
            if (dlg.Result == MessageBoxResult.OK)
            {
                // The event fires and this dialog closes before the logout request runs. A failure
                // of that awaited call is only logged, so listeners never learn of it.
                LogoutAllYesHandler?.Invoke(sender, new RoutedEventArgs(ButtonBase.ClickEvent));
                Close();
                try
                {
                    await m_LoginManager.LogoutForAllProviders(CurrentManageSsoAccount.CusId, CurrentManageSsoAccount.Ticket, CurrentManageSsoAccount.Ticket_Region);
                }
                catch (Exception ex)
                {
                    MiscUtils.WriteSsoExceptionLog(ex , "Logout all sso account");
                }

            }
            else
            {
                LogoutAllNoHandler?.Invoke(sender, new RoutedEventArgs(ButtonBase.ClickEvent));
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }

    public partial class SsoReplaceAlertDialog : CustomDialogBase
    {
        public SsoReplaceAlertDialog(ThemeDelegator themeControler, string title, string message, string oktext, string canceltext) : base(themeControler)
        {
            InitializeComponent();
            TitleTextBlock.Text = title;
            MessageTextBlock.Text = message;
            OKButton.Content = oktext;
            CancelButton.Content = canceltext;

            Loaded += SsoReplaceAlertDialog_Loaded;
        }

        private void SsoReplaceAlertDialog_Loaded(object sender, RoutedEventArgs e)
        {
            OKButton.Focus();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Result is set before Close so that the caller can read it after ShowDialog returns.
            Result = MessageBoxResult.OK;
            base.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// The default is MessageBoxResult.None until a button sets it.
        /// </summary>
        public MessageBoxResult Result { get; set; }
    }

    public partial class SsoLogoutAlertDialog : CustomDialogBase
    {
        public SsoLogoutAlertDialog(ThemeDelegator themeControler, string message, string oktext, string canceltext) : base(themeControler)
        {
            InitializeComponent();
            MessageTextBlock.Text = message;
            OKButton.Content = oktext;
            CancelButton.Content = canceltext;

            Loaded += SsoLogoutAlertDialog_Loaded;
        }

        private void SsoLogoutAlertDialog_Loaded(object sender, RoutedEventArgs e)
        {
            OKButton.Focus();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // The caller's OK test in LogoutAllButton_Click depends on this value being set before
            // Close.
            Result = MessageBoxResult.OK;
            base.Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            base.Close();
        }

        /// <summary>
        /// The value stays None if the dialog is closed without either button.
        /// </summary>
        public MessageBoxResult Result { get; set; }
    }



}
