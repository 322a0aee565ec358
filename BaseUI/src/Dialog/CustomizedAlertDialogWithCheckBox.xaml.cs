/*
 * Shows a modal alert window with a checkbox, an icon, a title, a message and one or two buttons,
 * all filled from constructor arguments into a private notifying model that becomes the
 * DataContext. ShowAsync blocks in ShowDialog until a button handler stores OK or Cancel in Result
 * and closes the window, then returns that value. ClickYesBtn and ClickNoBtn are raised after the
 * close. CheckChange reports the checkbox state as a plain bool whenever its handler runs. Unlike
 * the plain alert dialog, this one can show no icon, sets no fixed size and gives initial focus to
 * the checkbox. While the window is loaded it follows theme changes from the ThemeDelegator passed
 * to the base.
 */
using VelraLio;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;

namespace BaseUI.Dialog
{
    /// <summary>
    /// CustomizedAlertDialogWithCheckBox.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizedAlertDialogWithCheckBox : CustomDialogBase
    {
        private const string ClassName = "CustomizedAlertDialogWithCheckBox";

        /// <summary>
        /// None is the only extra member. It leaves MessageImage unset.
        /// </summary>
        public enum DialogIconType { TYPE_ALERT, TYPE_OK, TYPE_LOGOUT, TYPE_CUSTOM, None };

        public delegate void OnCheckChanged(object sender, RoutedEventArgs e, bool isChecked);
        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);
        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// Result stays None unless the OK or Cancel handler runs, so closing the window another
        /// way returns None from ShowAsync.
        /// </summary>
        public MessageBoxResult Result { get; set; } = MessageBoxResult.None;

        /// <summary>
        /// Each setter stores the value and raises PropertyChanged with its own name so bindings
        /// refresh. Texts start empty and the cancel button starts collapsed.
        /// </summary>
        private class CustomizedAlertDialogWithCheckBoxModel : INotifyPropertyChanged
        {
            [field: NonSerialized]
            public event PropertyChangedEventHandler PropertyChanged;

            protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }

            private BitmapImage _MessageImage;
            public BitmapImage MessageImage { get { return _MessageImage; } set { _MessageImage = value; NotifyPropertyChanged("MessageImage"); } }
            private string _Title = string.Empty;
            public string Title { get { return _Title; } set { _Title = value; NotifyPropertyChanged("Title"); } }
            private string _Message = string.Empty;
            public string Message { get { return _Message; } set { _Message = value; NotifyPropertyChanged("Message"); } }

            private string _CheckedText = string.Empty;
            public string CheckedText { get { return _CheckedText; } set { _CheckedText = value; NotifyPropertyChanged("CheckedText"); } }

            private string _OkButtonText = string.Empty;
            public string OkButtonText { get { return _OkButtonText; } set { _OkButtonText = value; NotifyPropertyChanged("OkButtonText"); } }
            private string _CancelButtonText = string.Empty;
            public string CancelButtonText { get { return _CancelButtonText; } set { _CancelButtonText = value; NotifyPropertyChanged("CancelButtonText"); } }
            private Visibility _CancelButtonVisibility = Visibility.Collapsed;
            public Visibility CancelButtonVisibility { get { return _CancelButtonVisibility; } set { _CancelButtonVisibility = value; NotifyPropertyChanged("CancelButtonVisibility"); } }
            private System.Windows.Media.SolidColorBrush _Background;
            public System.Windows.Media.SolidColorBrush Background { get { return _Background; } set { _Background = value; NotifyPropertyChanged("Background"); } }
            private System.Windows.Media.SolidColorBrush _TitleForeground;
            public System.Windows.Media.SolidColorBrush TitleForeground { get { return _TitleForeground; } set { _TitleForeground = value; NotifyPropertyChanged("TitleForeground"); } }

            private System.Windows.Media.SolidColorBrush _TextForeground;
            public System.Windows.Media.SolidColorBrush TextForeground { get { return _TextForeground; } set { _TextForeground = value; NotifyPropertyChanged("TextForeground"); } }
        }

        /// <summary>
        /// The model is created with the field so the constructor can fill it before DataContext is
        /// set.
        /// </summary>
        private CustomizedAlertDialogWithCheckBoxModel m_Model = new CustomizedAlertDialogWithCheckBoxModel();

        public CustomizedAlertDialogWithCheckBox(ThemeDelegator themeControler, string type, string title, string message, string oktext, string canceltext, string checkedtext, DialogIconType icon = DialogIconType.TYPE_ALERT, BitmapImage customImage = null) : base (themeControler)
        {
            InitializeComponent();
            WindowStyle = WindowStyle.None;
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Only the exact string "TwoButton" shows the cancel button. "OneButton", other
            // strings and null all collapse it.
            switch (type)
            {
                case "TwoButton":
                    m_Model.CancelButtonVisibility = Visibility.Visible;
                    break;
                case "OneButton":
                default:
                    m_Model.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }
            // Icons are read from the window resources, and `as` gives null if the key holds no
            // BitmapImage. TYPE_CUSTOM without an image falls back to caution, and None keeps
            // MessageImage null.
            switch (icon)
            {
                case DialogIconType.TYPE_ALERT:
                default:
                    m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;
                case DialogIconType.TYPE_OK:
                    m_Model.MessageImage = Resources["SuccessImageSource"] as BitmapImage;
                    break;
                case DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = Resources["LogoutImageSource"] as BitmapImage;
                    break;
                case DialogIconType.None:
                    break;
                case DialogIconType.TYPE_CUSTOM:
                    if (customImage != null)
                        m_Model.MessageImage = customImage;
                    else
                        m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;
            }
            // Null arguments keep the empty-string defaults, so a null checkedtext leaves the
            // checkbox label empty.
            if (title != null)
                m_Model.Title = title;
            if (message != null)
                m_Model.Message = message;
            if (oktext != null)
                m_Model.OkButtonText = oktext;
            if (canceltext != null)
                m_Model.CancelButtonText = canceltext;
            if (checkedtext != null)
                m_Model.CheckedText = checkedtext; 
            // Only these exact Arabic and Hebrew culture codes turn the layout right to left. Any
            // other code, including a bare "ar", stays left to right.
            if (new List<string>() { "ar-EG", "ar-AE", "ar-SA", "he-IL" }.Contains(themeControler.LanguageCode))
            {
                FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            // DataContext is set after the model is complete, so the first binding pass sees the
            // final texts and icon.
            DataContext = m_Model;
            Checked.Focus();
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // OK is stored before Close so that GetResult reads it once ShowDialog returns.
            // ClickYesBtn handlers run after the window has closed.
            Result = MessageBoxResult.OK;
            Close();
            ClickYesBtn?.Invoke(sender, e);
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. Any exception from it is caught and dropped,
        /// and the current Result is returned.
        /// </summary>
        private MessageBoxResult GetResult()
        {
            try
            {
                ShowDialog();
            }
            catch
            {
            }
            return Result;
        }

        /// <summary>
        /// Returns the value GetResult produced after the modal window closed.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync()
        {
            return GetResult();
        }
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {

            // Mirrors the OK handler. Cancel is stored first, then the window closes, then
            // ClickNoBtn runs.
            Result = MessageBoxResult.Cancel;
            Close();
            ClickNoBtn?.Invoke(sender, e);
        }

        /// <summary>
        /// The setters go through the model, so a shown dialog updates its bound text as soon as
        /// they are called.
        /// </summary>
        public void SetTitle(string title)
        {
            m_Model.Title = title;
        }
        public void SetMessage(string message)
        {
            m_Model.Message = message;
        }
        public void SetYesButtonText(string yestext)
        {
            m_Model.OkButtonText = yestext;
        }
        public void SetNoButtonText(string notext)
        {
            m_Model.CancelButtonText = notext;
        }
        public event OnYesBtnClicked ClickYesBtn;
        public event OnNoBtnClicked ClickNoBtn;

        /// <summary>
        /// Raised from Checked_Checked with the checkbox's state at the moment the handler runs.
        /// </summary>
        public event OnCheckChanged CheckChange;

        private void Checked_Checked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, and comparing it with true maps both false and null to
            // false. For example, an indeterminate box reports false.
            CheckChange?.Invoke(sender, e, Checked.IsChecked == true);
        }

        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            // Removing the handler drops the controller's event reference to this window once it
            // is unloaded.
            if (UIThemeControler != null)
            {
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
            }
        }

        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                // Removing before adding keeps one subscription if Loaded fires more than once.
                // The direct call then applies the current style and theme without waiting for a
                // change event.
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
                UIThemeControler.UIThemeChanged += DoUIThemeChanged;
                DoUIThemeChanged(UIThemeControler.Style, UIThemeControler.Theme);
            }
        }

        /// <summary>
        /// Forwards each style and theme change to ThemeDelegator.DoUIThemeChange for this window.
        /// </summary>
        private void DoUIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }
    }
}
