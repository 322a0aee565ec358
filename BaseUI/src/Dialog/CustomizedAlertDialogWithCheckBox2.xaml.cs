/*
 * Alert dialog with a check box, built on CustomDialogBase. The constructor fills a private
 * bindable model, sets it as the DataContext, and places the caller's TextBlock in the check box.
 * The check box handler recomputes YesButtonEnabled from the box's state while YesButtonLimit is
 * true, and it always raises CheckChange with that state. ShowAsync blocks in ShowDialog until the
 * OK or Cancel handler stores a MessageBoxResult, closes the window and raises ClickYesBtn or
 * ClickNoBtn. While loaded, the window follows theme changes from the ThemeDelegator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BaseUI.Dialog
{
#pragma warning disable 0168
#pragma warning disable 1998
#pragma warning disable SA1516

    /// <summary>
    /// Interaction logic for CustomizedAlertDialogWithCheckBox2.xaml
    /// </summary>
    public partial class CustomizedAlertDialogWithCheckBox2 : CustomDialogBase
    {
        private const string ClassName = "CustomizedAlertDialogWithCheckBox";

        // UI model
        private CustomizedAlertDialogWithCheckBoxModel m_Model = new CustomizedAlertDialogWithCheckBoxModel();

        /// <summary>
        /// The button handlers set this to OK or Cancel just before Close; it stays
        /// MessageBoxResult.None, the enum's default, if the window closes any other way.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        /// <summary>
        /// Has no None member, so every case assigns an image; values outside these four take the
        /// caution image.
        /// </summary>
        public enum DialogIconType
        {
            TYPE_ALERT,
            TYPE_OK,
            TYPE_LOGOUT,
            TYPE_CUSTOM,
        }

        /// <summary>
        /// Defaults to true, so the check box state gates the OK button. SetYesButtonLimit(false)
        /// stops the handler from changing YesButtonEnabled and leaves the state already applied.
        /// </summary>
        private bool YesButtonLimit = true;

        /// <summary>
        /// checkedcontent must not be null, because it becomes the check box content and its Tag is
        /// read. "TwoButton" shows the cancel button, and any other type including null hides it;
        /// null texts keep the model's empty strings.
        /// </summary>
        public CustomizedAlertDialogWithCheckBox2(ThemeDelegator themeControler, string type, string title, string message, string oktext, string canceltext, TextBlock checkedcontent, DialogIconType icon = DialogIconType.TYPE_ALERT, BitmapImage customImage = null)
            : base(themeControler)
        {
            // Runs first so that the Resources used for the icon images are loaded from the XAML.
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

            // TYPE_CUSTOM with a null customImage falls back to the caution image; a missing
            // resource key yields null through as.
            switch (icon)
            {
                case DialogIconType.TYPE_CUSTOM:
                    if (customImage != null)
                    {
                        m_Model.MessageImage = customImage;
                    }
                    else
                    {
                        m_Model.MessageImage = this.Resources["CautionImageSource"] as BitmapImage;
                    }

                    break;
                case DialogIconType.TYPE_OK:
                    m_Model.MessageImage = this.Resources["SuccessImageSource"] as BitmapImage;
                    break;
                case DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = this.Resources["LogoutImageSource"] as BitmapImage;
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

            // Exact match only: "he-IL" gives RightToLeft, while "he" or "en-US" give LeftToRight.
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
            // pass; later changes arrive through PropertyChanged.
            this.DataContext = m_Model;

            // A WPF element has a single logical parent, so the TextBlock passed in cannot already
            // be placed in another element.
            this.Checked.Content = checkedcontent;

            // The TextBlock's Tag becomes the check box's automation name, which takes precedence
            // over a name derived from its content.
            this.Checked.SetValue(AutomationProperties.NameProperty, checkedcontent.Tag);
        }

        public event OnYesBtnClicked ClickYesBtn;

        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);

        public event OnNoBtnClicked ClickNoBtn;

        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// Raised from the check box handler with the state it computed, where indeterminate counts
        /// as unchecked.
        /// </summary>
        public event OnCheckChanged CheckChange;

        public delegate void OnCheckChanged(object sender, RoutedEventArgs e, bool isChecked);

        /// <summary>
        /// Result is stored before Close so that the value GetResult returns once ShowDialog ends
        /// is OK; ClickYesBtn runs after Close.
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
        /// Contains no await, so the dialog is shown and closed within this call, and the returned
        /// task is already complete.
        /// </summary>
        public async Task<MessageBoxResult> ShowAsync()
        {
            return this.GetResult();
        }

        /// <summary>
        /// Same order as OkBtn_Click, using Cancel and ClickNoBtn.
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
        /// Works before or during display through PropertyChanged. Unlike the constructor, a null
        /// value is stored as is.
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

        /// <summary>
        /// Sets the OK button's enabled state directly; while YesButtonLimit is true, the next
        /// check box change replaces it.
        /// </summary>
        public void SetYesButtonEnable(bool enable)
        {
            m_Model.YesButtonEnabled = enable;
        }

        public void SetYesButtonLimit(bool limit)
        {
            this.YesButtonLimit = limit;
        }

        public void SetNoButtonText(string notext)
        {
            m_Model.CancelButtonText = notext;
        }

        /// <summary>
        /// IsChecked is a nullable bool: true gives true, while false and the indeterminate null
        /// both give false. Example: with YesButtonLimit true, checking sets YesButtonEnabled to
        /// true; with it false, only CheckChange is raised.
        /// </summary>
        private void Checked_Checked(object sender, RoutedEventArgs e)
        {
            var ischecked = this.Checked.IsChecked.HasValue && this.Checked.IsChecked.Value;

            if (this.YesButtonLimit)
            {
                m_Model.YesButtonEnabled = ischecked;
            }

            if (this.CheckChange != null)
            {
                this.CheckChange(sender, e, ischecked);
            }
        }

        /// <summary>
        /// Drops the subscription so the ThemeDelegator's event no longer references this closed
        /// window.
        /// </summary>
        private void CustomDialogBase_Unloaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
            }
        }

        /// <summary>
        /// Besides hooking theme changes, gives the check box keyboard focus once the window is
        /// loaded, so the user reaches it before the buttons.
        /// </summary>
        private void CustomDialogBase_Loaded(object sender, RoutedEventArgs e)
        {
            if (UIThemeControler != null)
            {
                this.UIThemeControler.UIThemeChanged -= this.DoUIThemeChanged;
                this.UIThemeControler.UIThemeChanged += this.DoUIThemeChanged;
                this.DoUIThemeChanged(this.UIThemeControler.Style, this.UIThemeControler.Theme);
            }

            this.Checked.Focus();
        }

        private void DoUIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        /// <summary>
        /// Bindable state of the dialog. Each setter stores its value and raises PropertyChanged
        /// with the property's name, even when the value has not changed.
        /// </summary>
        private class CustomizedAlertDialogWithCheckBoxModel : INotifyPropertyChanged
        {
            private string _Title = string.Empty;

            private string _Message = string.Empty;

            private string _OkButtonText = string.Empty;

            private string _CancelButtonText = string.Empty;

            private Visibility _CancelButtonVisibility = Visibility.Collapsed;

            private BitmapImage _MessageImage;

            private object _CheckedContent;

            private SolidColorBrush _Background;

            private SolidColorBrush _TitleForeground;

            private SolidColorBrush _TextForeground;

            /// <summary>
            /// Starts false and the constructor does not set it, so it stays false until the check
            /// box handler or SetYesButtonEnable changes it.
            /// </summary>
            private bool _YesButtonEnabled;

            public event PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Reads the event into a local once, so the null check and the call use the same
            /// delegate list.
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

            public object CheckedContent
            {
                get
                {
                    return this._CheckedContent;
                }

                set
                {
                    this._CheckedContent = value;
                    this.NotifyPropertyChanged("CheckedContent");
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

            public bool YesButtonEnabled
            {
                get
                {
                    return this._YesButtonEnabled;
                }

                set
                {
                    this._YesButtonEnabled = value;
                    this.NotifyPropertyChanged("YesButtonEnabled");
                }
            }
        }
    }
}
