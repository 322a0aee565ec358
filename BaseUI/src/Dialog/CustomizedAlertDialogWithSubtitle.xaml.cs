/*
 * Shows a modal, borderless alert window with a title, subtitle, message, icon and one or two
 * buttons, and reports which button closed it. The constructor fills a private
 * INotifyPropertyChanged model from its arguments, picks an icon from the window's resources and
 * sets flow direction from the theme's language code. Only after that does it make the model the
 * DataContext. ShowAsync waits in ShowDialog until a button handler stores Result and closes the
 * window, then returns that Result. The Set methods change texts later through the same model, and
 * the Loaded and Unloaded handlers keep the window subscribed to theme changes only while it is
 * loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace BaseUI.Dialog
{
    /// <summary>
    /// CustomizedAlertDialogWithSubtitle.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizedAlertDialogWithSubtitle : CustomDialogBase
    {
        private const string ClassName = "CustomizedAlertDialogWithSubtitle";

        /// <summary>
        /// ClickYesBtn subscribers get the OK button's sender and event args passed through
        /// unchanged.
        /// </summary>
        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);

        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// The constructor, the Set methods and the XAML bindings all share this one model
        /// instance, so replacing it after construction would leave DataContext pointing at the old
        /// object.
        /// </summary>
        private CustomizedAlertDialogWithSubtitleModel m_Model = new CustomizedAlertDialogWithSubtitleModel();

        /// <summary>
        /// Only the two button handlers write this; if the window closes any other way, it keeps
        /// its previous value, which is MessageBoxResult.None unless a caller set it.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public event OnYesBtnClicked ClickYesBtn;

        public event OnNoBtnClicked ClickNoBtn;

        public enum DialogIconType
        {
            TYPE_ALERT,
            TYPE_OK,
            TYPE_LOGOUT,
            TYPE_CUSTOM,
            /// <summary>
            /// This alias has the same underlying value as TYPE_CUSTOM, so passing either name
            /// reaches the TYPE_CUSTOM case in the constructor.
            /// </summary>
            Custom = TYPE_CUSTOM, // the name other callers use
        }

        /// <summary>
        /// type = TwoButton or OneButton
        /// title = Dialog Title
        /// message = Dialog Content
        /// oktext = button 1 content
        /// canceltxt = button 2 content
        /// icon = DialogIconType
        /// customeIcon = your custom image source(only work for TYPE_CUSTOM)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="oktext"></param>
        /// <param name="canceltext"></param>
        /// <param name="icon"></param>
        /// <param name="customeIcon"></param>
        public CustomizedAlertDialogWithSubtitle(ThemeDelegator themeControler, string type, string title, string subTitle, string message, string oktext, string canceltext, DialogIconType icon = DialogIconType.TYPE_ALERT, BitmapImage customeIcon = null) : base(themeControler)
        {
            // Must run first so that the resource entries looked up below and the named elements
            // such as OkBtn exist.
            InitializeComponent();

            WindowStyle = WindowStyle.None;
            // The owner is whichever window the application reports as main at construction time,
            // and CenterOwner places the dialog over that window.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Width = 500;
            Height = 289;

            // Only the exact, case-sensitive string "TwoButton" shows the cancel button;
            // "twobutton", null or any other value gives a one-button dialog.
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
                // A custom icon is used only with TYPE_CUSTOM, and a null customeIcon falls back
                // to the caution image; a customeIcon passed with any other type is ignored.
                case DialogIconType.TYPE_CUSTOM:
                    if (customeIcon != null)
                        m_Model.MessageImage = customeIcon;
                    else
                        m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;

                case DialogIconType.TYPE_OK:
                    // The as cast yields null when the resource entry is not a BitmapImage, which
                    // leaves the dialog with no image.
                    m_Model.MessageImage = Resources["SuccessImageSource"] as BitmapImage;
                    break;

                case DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = Resources["LogoutImageSource"] as BitmapImage;
                    break;

                case DialogIconType.TYPE_ALERT:
                default:
                    m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;
            }

            // Null arguments are skipped, so the model keeps its string.Empty default instead of
            // binding null.
            if (title != null)
            {
                m_Model.Title = title;
            }

            if (subTitle != null)
            {
                m_Model.SubTitle = subTitle;
            }

            if (message != null)
            {
                m_Model.Message = message;
            }

            if (oktext != null)
            {
                m_Model.OkButtonText = oktext;
            }

            if (canceltext != null)
            {
                m_Model.CancelButtonText = canceltext;
            }

            // The match against the theme's language code is exact: "ar-SA" switches to
            // right-to-left, while "ar" or "ar-sa" stay left-to-right.
            List<string> rightToLeftLangs = new List<string>(new string[] { "ar-EG", "ar-AE", "ar-SA", "he-IL" });
            if (rightToLeftLangs.Contains(themeControler.LanguageCode))
            {
                FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                FlowDirection = FlowDirection.LeftToRight;
            }

            // Assigned last so that the bindings first read a fully populated model.
            DataContext = m_Model;
        }

        /// <summary>
        /// Result is stored before Close so that GetResult returns OK once ShowDialog ends; the
        /// window is already closed when ClickYesBtn subscribers run.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.OK;
            Close();
            ClickYesBtn?.Invoke(sender, e);
        }

        /// <summary>
        /// Waits in the modal loop until the window closes. Any exception from ShowDialog is caught
        /// and dropped, and the current Result is returned in every case.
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
        /// Nothing is awaited, so this runs synchronously on the caller's thread and hands back an
        /// already completed task holding the result.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync()
        {
            return GetResult();
        }

        /// <summary>
        /// Follows the same order as OkBtn_Click, with Cancel: set the result, close the window,
        /// then raise ClickNoBtn.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            Result = MessageBoxResult.Cancel;
            Close();
            ClickNoBtn?.Invoke(sender, e);
        }

        /// <summary>
        /// Unlike the constructor, the Set methods assign without a null check, so passing null
        /// replaces the bound text with null.
        /// </summary>
        public void SetTitle(string title)
        {
            m_Model.Title = title;
        }

        public void SetSubTitle(string subTitle)
        {
            m_Model.SubTitle = subTitle;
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

        /// <summary>
        /// Holds the window's bindable state. Each setter stores its value and raises
        /// PropertyChanged with its own property name, even when the value did not change.
        /// </summary>
        private class CustomizedAlertDialogWithSubtitleModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;

            protected void NotifyPropertyChanged([CallerMemberName]String propertyName = "")
            {
                // Copying the handler to a local keeps a concurrent unsubscribe from turning it
                // null between the check and the call.
                var handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            private BitmapImage _MessageImage;

            public BitmapImage MessageImage
            {
                get
                {
                    return _MessageImage;
                }

                set
                {
                    _MessageImage = value;
                    NotifyPropertyChanged("MessageImage");
                }
            }

            private String _Title = string.Empty;

            public String Title
            {
                get
                {
                    return _Title;
                }

                set
                {
                    _Title = value;
                    NotifyPropertyChanged("Title");
                }
            }

            private String _SubTitle = string.Empty;

            public String SubTitle
            {
                get
                {
                    return _SubTitle;
                }

                set
                {
                    _SubTitle = value;
                    NotifyPropertyChanged("SubTitle");
                }
            }

            private String _Message = string.Empty;

            public String Message
            {
                get
                {
                    return _Message;
                }

                set
                {
                    _Message = value;
                    NotifyPropertyChanged("Message");
                }
            }

            private String _OkButtonText = string.Empty;

            public String OkButtonText
            {
                get
                {
                    return _OkButtonText;
                }

                set
                {
                    _OkButtonText = value;
                    NotifyPropertyChanged("OkButtonText");
                }
            }

            private String _CancelButtonText = string.Empty;

            public String CancelButtonText
            {
                get
                {
                    return _CancelButtonText;
                }

                set
                {
                    _CancelButtonText = value;
                    NotifyPropertyChanged("CancelButtonText");
                }
            }

            /// <summary>
            /// Collapsed by default, but the constructor always overwrites it from the type
            /// argument.
            /// </summary>
            private Visibility _CancelButtonVisibility = Visibility.Collapsed;

            public Visibility CancelButtonVisibility
            {
                get
                {
                    return _CancelButtonVisibility;
                }

                set
                {
                    _CancelButtonVisibility = value;
                    NotifyPropertyChanged("CancelButtonVisibility");
                }
            }

            private SolidColorBrush _Background;
            public SolidColorBrush Background
            {
                get
                {
                    return _Background;
                }

                set
                {
                    _Background = value;
                    NotifyPropertyChanged("Background");
                }
            }

            private SolidColorBrush _TitleForeground;
            public SolidColorBrush TitleForeground
            {
                get
                {
                    return _TitleForeground;
                }

                set
                {
                    _TitleForeground = value;
                    NotifyPropertyChanged("TitleForeground");
                }
            }

            private SolidColorBrush _SubTitleForeground;
            public SolidColorBrush SubTitleForeground
            {
                get
                {
                    return _SubTitleForeground;
                }

                set
                {
                    _SubTitleForeground = value;
                    NotifyPropertyChanged("SubTitleForeground");
                }
            }

            private SolidColorBrush _TextForeground;
            public SolidColorBrush TextForeground
            {
                get
                {
                    return _TextForeground;
                }

                set
                {
                    _TextForeground = value;
                    NotifyPropertyChanged("TextForeground");
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription if Loaded fires
        /// more than once. The direct call applies the controller's current style and theme at once
        /// instead of waiting for the next change. Keyboard focus then starts on the OK button.
        /// </summary>
        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
                UIThemeControler.UIThemeChanged += DoUIThemeChanged;
                DoUIThemeChanged(UIThemeControler.Style, UIThemeControler.Theme);
            }

            OkBtn.Focus();
        }

        /// <summary>
        /// Forwards each theme change to the shared ThemeDelegator routine, with this window as the
        /// target.
        /// </summary>
        private void DoUIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this);
        }

        /// <summary>
        /// Unsubscribes so the theme controller stops calling into this window once it is unloaded;
        /// Loaded subscribes again if the window loads again.
        /// </summary>
        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                UIThemeControler.UIThemeChanged -= DoUIThemeChanged;
            }
        }
    }
}
