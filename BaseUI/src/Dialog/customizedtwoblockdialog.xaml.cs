/*
 * Shows a borderless modal dialog, 500 by 289 and centred over the application's main window, with
 * a title, two message lines, an icon and one or two buttons. The constructor fills a private
 * notifying model from its arguments and makes it the DataContext. The XAML reads every text, the
 * image and the cancel button's visibility from that model, and the Set methods can change them
 * later. ShowAsync opens the window with ShowDialog and returns the Result that the OK or Cancel
 * handler stored before closing it; each handler then raises its own public event. While loaded,
 * the dialog follows the theme controller's UIThemeChanged event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BaseUI.Dialog
{
    /// <summary>
    /// CustomizedTwoBlockDialog.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizedTwoBlockDialog : CustomDialogBase
    {
        /// <summary>
        /// Holds every value the XAML binds to; it exists from construction, so the Set methods
        /// work before or after the dialog is shown.
        /// </summary>
        CustomizedTwoBlockDialogModel m_Model = new CustomizedTwoBlockDialogModel();
        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);
        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);

        public event OnYesBtnClicked ClickYesBtn;
        public event OnNoBtnClicked ClickNoBtn;

        private const string ClassName = "CustomizedTwoBlockDialog";
        /// <summary>
        /// Stays at MessageBoxResult.None, its default, unless a button handler or a caller sets
        /// it; closing the window any other way leaves it unchanged.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public CustomizedTwoBlockDialog(ThemeDelegator themeControler, string type, string title, string message1, string message2, string oktext, string canceltext, CustomizedAlertDialog.DialogIconType icon = CustomizedAlertDialog.DialogIconType.TYPE_ALERT, BitmapImage customImage = null)
            : base(themeControler)
        {
            InitializeComponent();
            this.WindowStyle = WindowStyle.None;
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Width = 500;
            this.Height = 289;

            // Only the exact string "TwoButton" shows the cancel button; "OneButton", any other
            // text and null all reach the default branch and collapse it.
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

            switch (icon)
            {
                // A custom icon with no image supplied falls back to the caution image. Each
                // lookup uses as, so a resource that is not a BitmapImage leaves MessageImage
                // null.
                case CustomizedAlertDialog.DialogIconType.TYPE_CUSTOM:
                    if (customImage != null)
                        m_Model.MessageImage = customImage;
                    else
                        m_Model.MessageImage = this.Resources["CautionImageSource"] as BitmapImage;
                    break;
                case CustomizedAlertDialog.DialogIconType.TYPE_OK:
                    m_Model.MessageImage = this.Resources["SuccessImageSource"] as BitmapImage;
                    break;
                    
                  case CustomizedAlertDialog.DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = this.Resources["LogoutImageSource"] as BitmapImage;
                    break;

                case CustomizedAlertDialog.DialogIconType.TYPE_ALERT:
                default:
                    m_Model.MessageImage = this.Resources["CautionImageSource"] as BitmapImage;
                    break;
            }

            // Null arguments are skipped, so those fields keep their empty-string defaults; the
            // Set methods further down assign null as given.
            if (title != null)
            {
                m_Model.Title = title;
            }
            if (message1 != null)
            {
                m_Model.Message1 = message1;
            }

            if (message2 != null)
            {
                m_Model.Message2 = message2;
            }

            if (oktext != null)
            {
                m_Model.OkButtonText = oktext;
            }

            if (canceltext != null)
            {
                m_Model.CancelButtonText = canceltext;
            }

            // Exact culture codes only: "he-IL" turns the dialog right-to-left, while "ar-JO" or
            // plain "ar" stays left-to-right.
            if (new List<string>() { "ar-EG", "ar-AE", "ar-SA", "he-IL" }.Contains(themeControler.LanguageCode))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
            }

            // From here the XAML bindings read the model; later changes reach them through the
            // model's PropertyChanged event.
            this.DataContext = m_Model;
        }

        /// <summary>
        /// Result is stored before Close, so the ShowDialog call in GetResult returns with it
        /// already set; ClickYesBtn is raised only after the window has closed.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            this.Close();
            if (ClickYesBtn != null)
                ClickYesBtn(sender, e);
        }

        /// <summary>
        /// Blocks in ShowDialog until the window closes, then returns Result. An exception from
        /// ShowDialog is swallowed, and whatever Result holds at that moment, None unless something
        /// set it, is returned instead.
        /// </summary>
        private MessageBoxResult GetResult()
        {
            try
            {
                this.ShowDialog();
            }
            catch
            { }
            return Result;
        }
        /// <summary>
        /// Contains no await, so the whole modal loop runs on the calling thread and the task is
        /// already complete when the caller gets it.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync()
        {
            return GetResult();
        }

        /// <summary>
        /// Same order as OkBtn_Click: Cancel is stored, the window closes, and only then is
        /// ClickNoBtn raised.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            this.Close();
            if (ClickNoBtn != null)
                ClickNoBtn(sender, e);
        }

        public void SetTitle(string title)
        {
            m_Model.Title = title;
        }

        public void SetMessage(string message1, string message2)
        {
            m_Model.Message1 = message1;
            m_Model.Message2 = message2;
        }
        public void SetYesButtonText(string yestext)
        {
            m_Model.OkButtonText = yestext;
        }

        public void SetNoButtonText(string notext)
        {
            m_Model.CancelButtonText = notext;
        }

        #region UIThemeChange
        /// <summary>
        /// Removing the handler before adding it keeps one subscription even if Loaded fires more
        /// than once; the current style and theme are then applied at once instead of waiting for
        /// the next change. The OK button receives keyboard focus.
        /// </summary>
        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
                UIThemeControler.UIThemeChanged += DoUIThemeChanged;
                DoUIThemeChanged(UIThemeControler.Style, UIThemeControler.Theme);
            }
            this.OkBtn.Focus();
        }

        private void DoUIThemeChanged(int style, int theme)
        {
            // Passes this window and a null fourth argument to the shared static
            // ThemeDelegator.DoUIThemeChange.
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        /// <summary>
        /// Unsubscribing stops the theme controller from calling into this dialog, and from keeping
        /// a reference to it through the handler, after it unloads.
        /// </summary>
        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
            }
        }
        #endregion

        /// <summary>
        /// Bindable state for the dialog. Each setter raises PropertyChanged with its own property
        /// name on every assignment, even when the value has not changed. Strings start empty and
        /// the cancel button starts collapsed.
        /// </summary>
        private class CustomizedTwoBlockDialogModel : System.ComponentModel.INotifyPropertyChanged
        {

            private string _Title = string.Empty;
            private string _Message1 = string.Empty;
            private string _Message2 = string.Empty;
            private string _OkButtonText = string.Empty;
            private string _CancelButtonText = string.Empty;
            private BitmapImage _MessageImage = null;
            private Visibility _CancelButtonVisibility = Visibility.Collapsed;
            private SolidColorBrush _Background = null;
            private SolidColorBrush _TitleForeground = null;
            private SolidColorBrush _TextForeground = null;

            /// <summary>
            /// Every setter passes its name explicitly, so the CallerMemberName default is not
            /// relied on here.
            /// </summary>
            protected void NotifyPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }

            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            public BitmapImage MessageImage
            {
                get { return _MessageImage; }
                set
                {
                    _MessageImage = value;
                    NotifyPropertyChanged("MessageImage");
                }
            }
            public string Title
            {
                get { return _Title; }
                set
                {
                    _Title = value;
                    NotifyPropertyChanged("Title");
                }
            }

            public string Message1
            {
                get { return _Message1; }
                set
                {
                    _Message1 = value;
                    NotifyPropertyChanged("Message1");
                }
            }
            public string Message2
            {
                get { return _Message2; }
                set
                {
                    _Message2 = value;
                    NotifyPropertyChanged("Message2");
                }
            }

            public string OkButtonText
            {
                get { return _OkButtonText; }
                set
                {
                    _OkButtonText = value;
                    NotifyPropertyChanged("OkButtonText");
                }
            }

            public string CancelButtonText
            {
                get { return _CancelButtonText; }
                set
                {
                    _CancelButtonText = value;
                    NotifyPropertyChanged("CancelButtonText");
                }
            }

            public Visibility CancelButtonVisibility
            {
                get { return _CancelButtonVisibility; }
                set
                {
                    _CancelButtonVisibility = value;
                    NotifyPropertyChanged("CancelButtonVisibility");
                }
            }

            public SolidColorBrush Background
            {
                get { return _Background; }
                set
                {
                    _Background = value;
                    NotifyPropertyChanged("Background");
                }
            }

            public SolidColorBrush TitleForeground
            {
                get { return _TitleForeground; }
                set
                {
                    _TitleForeground = value;
                    NotifyPropertyChanged("TitleForeground");
                }
            }

            public SolidColorBrush TextForeground
            {
                get { return _TextForeground; }
                set
                {
                    _TextForeground = value;
                    NotifyPropertyChanged("TextForeground");
                }
            }
        }
    }
}
