/*
 * Alert dialog window built on CustomDialogBase. The constructor fills a private bindable model
 * with the title, message, button texts, cancel-button visibility and header image, then makes
 * that model the DataContext. The caller shows the window with ShowAsync, which blocks in
 * ShowDialog until one of the two button handlers stores a MessageBoxResult and closes the window;
 * that handler then raises ClickYesBtn or ClickNoBtn. The Set methods change the model later, and
 * PropertyChanged carries each change to the bound view. While loaded, the window follows theme
 * changes from the ThemeDelegator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BaseUI.Dialog
{
#pragma warning disable 0168
#pragma warning disable 1998
#pragma warning disable SA1516

    /// <summary>
    /// Interaction logic for CustomizedAlertDialog400.xaml, refer to Design 400.
    /// </summary>
    public partial class CustomizedAlertDialog400 : CustomDialogBase
    {
        private const string ClassName = "CustomizedAlertDialog";

        // UI model
        private CustomizedAlertDialogModel m_Model = new CustomizedAlertDialogModel();

        /// <summary>
        /// The button handlers set this to OK or Cancel just before Close; it stays
        /// MessageBoxResult.None, the enum's default, if the window closes any other way.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Selects the header icon. TYPE_CUSTOM uses customeIcon and falls back to the caution
        /// image when that is null. None shows no icon.
        /// </summary>
        public enum DialogIconType
        {
            TYPE_ALERT,
            TYPE_OK,
            TYPE_LOGOUT,
            TYPE_CUSTOM,
            None,

            // Names other callers use for TYPE_CUSTOM.
            Custom = TYPE_CUSTOM,
            CustomizedImageIcon = TYPE_CUSTOM,
        }

        /// <summary>
        /// Button layout as an enum; its names are the type strings the constructor takes.
        /// </summary>
        public enum ButtonScenario
        {
            OneButton,
            TwoButton,
        }

        /// <summary>
        /// type selects the layout: "TwoButton" shows the cancel button, while "OneButton", null or
        /// any other string keeps it collapsed. A null title, message or button text leaves the
        /// model's empty-string default in place. themeControler must not be null, since its
        /// LanguageCode is read.
        /// </summary>
        public CustomizedAlertDialog400(ThemeDelegator themeControler, string type, string title, string message, string oktext, string canceltext = null, DialogIconType icon = DialogIconType.TYPE_ALERT, BitmapImage customeIcon = null)
            : base(themeControler)
        {
            // Runs first so that the Resources used below for the icon images are already loaded
            // from the XAML.
            this.InitializeComponent();

            // Centers the window inside the Leader Window
            this.WindowStyle = WindowStyle.None;
            this.Owner = Application.Current.MainWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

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

            // The aliases Custom and CustomizedImageIcon equal TYPE_CUSTOM and take the first
            // branch; a numeric value outside the enum takes the default branch and gets the
            // caution image.
            switch (icon)
            {
                case DialogIconType.TYPE_CUSTOM:
                    if (customeIcon != null)
                    {
                        m_Model.MessageImage = customeIcon;
                    }
                    else
                    {
                        // Lookups use as, so a missing key or a resource that is not a BitmapImage
                        // yields null, and the model then has no image.
                        m_Model.MessageImage = this.Resources["CautionImageSource"] as BitmapImage;
                    }

                    break;
                case DialogIconType.TYPE_OK:
                    m_Model.MessageImage = this.Resources["SuccessImageSource"] as BitmapImage;
                    break;
                case DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = this.Resources["LogoutImageSource"] as BitmapImage;
                    break;
                // No image is assigned, so MessageImage keeps its initial null.
                case DialogIconType.None:
                    break;
                case DialogIconType.TYPE_ALERT:
                default:
                    m_Model.MessageImage = this.Resources["CautionImageSource"] as BitmapImage;
                    break;
            }

            if (title != null)
            {
                m_Model.Title = title;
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

            // Exact match only: "ar-SA" gives RightToLeft, while "ar" or "en-US" give LeftToRight.
            var RTL_LANGUAGES = new List<string> { "ar-EG", "ar-AE", "ar-SA", "he-IL" };

            if (RTL_LANGUAGES.Contains(themeControler.LanguageCode))
            {
                this.FlowDirection = FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = FlowDirection.LeftToRight;
            }

            // Assigned after every field is filled, so the bindings read the complete model in one
            // pass; later changes reach the view through PropertyChanged.
            this.DataContext = m_Model;
        }

        /// <summary>
        /// One-button form with the icon given by name (dialogIconType, customizedImageIcon).
        /// </summary>
        public CustomizedAlertDialog400(ThemeDelegator themeControler, string type, string title, string message, string oktext, DialogIconType dialogIconType, BitmapImage customizedImageIcon)
            : this(themeControler, type, title, message, oktext, null, dialogIconType, customizedImageIcon)
        {
        }

        /// <summary>
        /// Form taking the button layout as a ButtonScenario.
        /// </summary>
        public CustomizedAlertDialog400(ThemeDelegator themeControler, ButtonScenario type, string title, string message, string oktext, string canceltext, DialogIconType icon = DialogIconType.TYPE_ALERT, BitmapImage customImage = null)
            : this(themeControler, type.ToString(), title, message, oktext, canceltext, icon, customImage)
        {
        }

        /// <summary>
        /// Raised after the window is closed and Result is already OK, with the OK button's sender
        /// and event args.
        /// </summary>
        public event OnYesBtnClicked ClickYesBtn;

        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// Raised after Close, with Result already Cancel.
        /// </summary>
        public event OnNoBtnClicked ClickNoBtn;

        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// Result is stored before Close so that the value GetResult returns once ShowDialog ends
        /// is OK.
        /// </summary>
        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.OK;
            this.Close();
            if (this.ClickYesBtn != null)
            {
                this.ClickYesBtn(sender, e);
            }
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. Any exception it throws is discarded, and
        /// Result is returned as it stands, which is None unless a handler or caller set it.
        /// </summary>
        private MessageBoxResult GetResult()
        {
            try
            {
                this.ShowDialog();
            }
            catch
            {
            }

            return this.Result;
        }

        /// <summary>
        /// Contains no await, so the dialog is shown modally and closed within this call, and the
        /// returned task is already complete.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync()
        {
            return this.GetResult();
        }

        /// <summary>
        /// Same order as OkBtn_Click, using MessageBoxResult.Cancel and ClickNoBtn.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Result = MessageBoxResult.Cancel;
            this.Close();
            if (this.ClickNoBtn != null)
            {
                this.ClickNoBtn(sender, e);
            }
        }

        /// <summary>
        /// Works before or during display, because the change reaches the view through
        /// PropertyChanged. Unlike the constructor, a null value is stored as is.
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

        /// <summary>
        /// Besides hooking theme changes, gives OkBtn keyboard focus once the window is loaded, so
        /// keyboard input goes to the OK button first.
        /// </summary>
        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                // Unsubscribing first keeps a single subscription if Loaded fires again.
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
                this.UIThemeControler.UIThemeChanged += this.DoUIThemeChanged;
                this.DoUIThemeChanged(this.UIThemeControler.Style, this.UIThemeControler.Theme);
            }

            this.OkBtn.Focus();
        }

        private void DoUIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        /// <summary>
        /// Drops the subscription so the ThemeDelegator's event no longer references this closed
        /// window.
        /// </summary>
        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (this.UIThemeControler != null)
            {
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
            }
        }

        /// <summary>
        /// Bindable state of the dialog. Each setter stores its value and raises PropertyChanged
        /// with the property's name, even when the value has not changed.
        /// </summary>
        private class CustomizedAlertDialogModel : INotifyPropertyChanged
        {
            private string _Title = string.Empty;

            private string _Message = string.Empty;

            private string _OkButtonText = string.Empty;

            private string _CancelButtonText = string.Empty;

            /// <summary>
            /// Starts collapsed; the constructor always sets it from the type string.
            /// </summary>
            private Visibility _CancelButtonVisibility = Visibility.Collapsed;

            /// <summary>
            /// Null until the constructor picks an image; it stays null for DialogIconType.None or
            /// a failed resource lookup.
            /// </summary>
            private BitmapImage _MessageImage;

            private SolidColorBrush _Background;

            private SolidColorBrush _TitleForeground;

            private SolidColorBrush _TextForeground;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Reads the event into a local once, so the null check and the call use the same
            /// delegate list. The setters pass their names explicitly, so CallerMemberName is not
            /// relied on.
            /// </summary>
            protected void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
            {
                PropertyChangedEventHandler handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs(propertyName));
                }
            }

            public BitmapImage MessageImage
            {
                get
                {
                    return this._MessageImage;
                }

                set
                {
                    this._MessageImage = value;
                    this.NotifyPropertyChanged("MessageImage");
                }
            }

            public string Title
            {
                get
                {
                    return this._Title;
                }

                set
                {
                    this._Title = value;
                    this.NotifyPropertyChanged("Title");
                }
            }

            public string Message
            {
                get
                {
                    return this._Message;
                }

                set
                {
                    this._Message = value;
                    this.NotifyPropertyChanged("Message");
                }
            }

            public string OkButtonText
            {
                get
                {
                    return this._OkButtonText;
                }

                set
                {
                    this._OkButtonText = value;
                    this.NotifyPropertyChanged("OkButtonText");
                }
            }

            public string CancelButtonText
            {
                get
                {
                    return this._CancelButtonText;
                }

                set
                {
                    this._CancelButtonText = value;
                    this.NotifyPropertyChanged("CancelButtonText");
                }
            }

            public Visibility CancelButtonVisibility
            {
                get
                {
                    return this._CancelButtonVisibility;
                }

                set
                {
                    this._CancelButtonVisibility = value;
                    this.NotifyPropertyChanged("CancelButtonVisibility");
                }
            }

            public SolidColorBrush Background
            {
                get
                {
                    return this._Background;
                }

                set
                {
                    this._Background = value;
                    this.NotifyPropertyChanged("Background");
                }
            }

            public SolidColorBrush TitleForeground
            {
                get
                {
                    return this._TitleForeground;
                }

                set
                {
                    this._TitleForeground = value;
                    this.NotifyPropertyChanged("TitleForeground");
                }
            }

            public SolidColorBrush TextForeground
            {
                get
                {
                    return this._TextForeground;
                }

                set
                {
                    this._TextForeground = value;
                    this.NotifyPropertyChanged("TextForeground");
                }
            }
        }
    }
}
