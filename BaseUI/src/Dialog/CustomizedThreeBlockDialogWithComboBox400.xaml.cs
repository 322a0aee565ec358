/*
 * Shows a modal, borderless dialog with a title, three message blocks, an icon, one or two buttons
 * and a region combo box, and reports which button closed it. The constructor fills a private
 * INotifyPropertyChanged model and picks the icon from CustomizedAlertDialog400's enum. It also
 * fills the combo from RegionManager, preselecting the saved region or one derived from the OS
 * language. The combo's SelectionChanged handler copies the model's index into RegionManager.
 * ShowAsync waits in ShowDialog until a button handler stores Result and closes the window, and
 * Loaded and Unloaded manage the theme subscription.
 */
using CydaVia.Utils;
using VelraLio.CustomControls.DropDownMenu;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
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
    /// CustomizedThreeBlockDialogWithComboBox400.xaml 的互動邏輯
    /// </summary>
    public partial class CustomizedThreeBlockDialogWithComboBox400 : CustomDialogBase
    {
        private const string ClassName = "CustomizedTwoBlockDialog";

        public delegate void OnYesBtnClicked(object sender, RoutedEventArgs e);

        public delegate void OnNoBtnClicked(object sender, RoutedEventArgs e);

        /// <summary>
        /// The constructor, the region setup, the Set methods and the XAML bindings all share this
        /// one model instance.
        /// </summary>
        private CustomizedThreeBlockDialogWithComboBoxModel m_Model = new CustomizedThreeBlockDialogWithComboBoxModel();

        /// <summary>
        /// Only the two button handlers write this; if the window closes any other way, it keeps
        /// its previous value, which is MessageBoxResult.None unless a caller set it.
        /// </summary>
        public MessageBoxResult Result { get; set; }

        public event OnYesBtnClicked ClickYesBtn;

        public event OnNoBtnClicked ClickNoBtn;

        /// <summary>
        /// type = TwoButton or OneButton
        /// title = Dialog Title
        /// message = Dialog Content
        /// oktext = button 1 content
        /// canceltxt = button 2 content
        /// icon = DialogIconType
        /// customImage = your custom image source(only work for TYPE_CUSTOM)
        /// </summary>
        /// <param name="type"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="oktext"></param>
        /// <param name="canceltext"></param>
        /// <param name="icon"></param>
        /// <param name="customImage"></param>
        public CustomizedThreeBlockDialogWithComboBox400(ThemeDelegator themeControler, string type, string title, string message1, string message2, string message3, string oktext, string canceltext, CustomizedAlertDialog400.DialogIconType icon = CustomizedAlertDialog400.DialogIconType.TYPE_ALERT, BitmapImage customImage = null) : base(themeControler)
        {
            // Must run first so that RegionComboBox, OkBtn and the resource entries used below
            // exist.
            InitializeComponent();

            WindowStyle = WindowStyle.None;
            // The owner is whichever window the application reports as main at construction time,
            // and CenterOwner places the dialog over that window.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // Only the exact, case-sensitive string "TwoButton" shows the cancel button; null or
            // any other value gives a one-button dialog.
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

            // The icon enum belongs to CustomizedAlertDialog400, so callers pass that class's
            // values here.
            switch (icon)
            {
                // A custom image is used only with TYPE_CUSTOM, and a null customImage falls back
                // to the caution image; a customImage passed with any other type is ignored.
                case CustomizedAlertDialog400.DialogIconType.TYPE_CUSTOM:
                    if (customImage != null)
                        m_Model.MessageImage = customImage;
                    else
                        m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;

                case CustomizedAlertDialog400.DialogIconType.TYPE_OK:
                    // The as cast yields null when the resource entry is not a BitmapImage, which
                    // leaves the dialog with no image.
                    m_Model.MessageImage = Resources["SuccessImageSource"] as BitmapImage;
                    break;

                case CustomizedAlertDialog400.DialogIconType.TYPE_LOGOUT:
                    m_Model.MessageImage = Resources["LogoutImageSource"] as BitmapImage;
                    break;

                case CustomizedAlertDialog400.DialogIconType.TYPE_ALERT:
                default:
                    m_Model.MessageImage = Resources["CautionImageSource"] as BitmapImage;
                    break;
            }

            // Null arguments are skipped, so the model keeps its string.Empty default for that
            // text.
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

            if (message3 != null)
            {
                m_Model.Message3 = message3;
            }

            if (oktext != null)
            {
                m_Model.OkButtonText = oktext;
            }

            if (canceltext != null)
            {
                m_Model.CancelButtonText = canceltext;
            }

            // The handler is detached while the list and index are set up, so filling the combo
            // cannot push an interim index into RegionManager. It is reattached after the try
            // block, even when that block throws.
            RegionComboBox.SelectionChanged -= RegionComboBox_SelectionChanged;

            // Any exception here silently skips the remaining steps, so the combo may end up with
            // no items and the model index still at its default of 0.
            try
            {
                // Restores the region saved in local settings; a null, empty or whitespace value
                // triggers the fallback below.
                RegionManager.LastWWRegion = Win32Utils.MiscUtils.GetLocalSettingStringValue("LastWWRegion");
                if (string.IsNullOrWhiteSpace(RegionManager.LastWWRegion))
                {
                    // This is the default when the OS tag cannot be read. "zh-Hans-CN" is also
                    // mapped to it, while any other tag is kept as read, so "en-US" stays "en-US".
                    string tempTag = "zh-Hant-TW";
                    try
                    {
                        tempTag = Win32Utils.MiscUtils.GetOSLanguageTag();
                        if (tempTag == "zh-Hans-CN") tempTag = "zh-Hant-TW";
                    }
                    catch (Exception)
                    {
                    }
                    RegionManager.LastWWRegion = tempTag;
                    // Writing the fallback back means later runs read it from settings instead of
                    // deriving it again.
                    Win32Utils.MiscUtils.SetLocalSettingValue("LastWWRegion", RegionManager.LastWWRegion);
                }

                var list = RegionManager.FindDialogSortedWWRegionList();
                RegionComboBox.ItemsSource = list;
                // FindIndex compares Bcp47Code exactly with the saved tag and returns -1 when
                // nothing matches. A saved "en-US" with no such entry sets both indices to -1, and
                // a match at position 3 sets both to 3.
                RegionManager.SelectedRegionIndex = m_Model.SelectedRegionIndex = list.FindIndex(item => item.Bcp47Code == RegionManager.LastWWRegion);
            }
            catch (Exception)
            {
            }

            RegionComboBox.SelectionChanged += RegionComboBox_SelectionChanged;

            List<string> rightToLeftLangs = new List<string>(new string[] { "ar-EG", "ar-AE", "ar-SA", "he-IL" });
            // The match against the theme's language code is exact: "he-IL" switches to
            // right-to-left, while "he" stays left-to-right.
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
        /// Reads the model's SelectedRegionIndex, not the combo's own SelectedIndex, so
        /// RegionManager receives whatever index the model holds when the event fires.
        /// </summary>
        public void RegionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RegionManager.SelectedRegionIndex = m_Model.SelectedRegionIndex;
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

        public void SetTitle(string title)
        {
            m_Model.Title = title;
        }

        /// <summary>
        /// Updates only the first two message blocks and leaves Message3 as it was. There is no
        /// null check here, unlike in the constructor.
        /// </summary>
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

        /// <summary>
        /// Holds the window's bindable state, including the region index. Each setter stores its
        /// value and raises PropertyChanged with its own property name, even when the value did not
        /// change.
        /// </summary>
        private class CustomizedThreeBlockDialogWithComboBoxModel : INotifyPropertyChanged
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

            private String _Message1 = string.Empty;

            public String Message1
            {
                get
                {
                    return _Message1;
                }

                set
                {
                    _Message1 = value;
                    NotifyPropertyChanged("Message1");
                }
            }

            private String _Message2 = string.Empty;

            public String Message2
            {
                get
                {
                    return _Message2;
                }

                set
                {
                    _Message2 = value;
                    NotifyPropertyChanged("Message2");
                }
            }

            private String _Message3 = string.Empty;

            public String Message3
            {
                get
                {
                    return _Message3;
                }

                set
                {
                    _Message3 = value;
                    NotifyPropertyChanged("Message3");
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

            /// <summary>
            /// Starts at 0 and is overwritten by the constructor's lookup, which may store -1 when
            /// the saved region is not in the list.
            /// </summary>
            private int _SelectedRegionIndex = 0;

            public int SelectedRegionIndex
            {
                get
                {
                    return _SelectedRegionIndex;
                }

                set
                {
                    _SelectedRegionIndex = value;
                    NotifyPropertyChanged("SelectedRegionIndex");
                }
            }
        }

        /// <summary>
        /// Removing the handler before adding it keeps at most one subscription if Loaded fires
        /// more than once. The direct call applies the controller's current style and theme at
        /// once, and keyboard focus then starts on the OK button.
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
