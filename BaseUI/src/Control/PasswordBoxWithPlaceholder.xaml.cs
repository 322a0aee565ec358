/*
 * Pairs a PasswordBox and a TextBox that hold the same text, so a switch can show the password
 * either masked or in plain text, and shows a placeholder while the text is empty. Each box's
 * change handler copies its text into _password and into the other box, then sets
 * PlaceholderVisibility. The PasswordBox handler also raises the bubbling PasswordChanged routed
 * event. The two box references are captured in their Loaded handlers. Until both are captured,
 * Password only stores the field, and each Loaded handler writes the stored value back through the
 * setter. The placeholder text doubles as the automation name of the control and of both boxes.
 */
namespace BaseUI.Control
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Automation;

    /// <summary>
    /// Interaction logic for PasswordBoxWithPlaceholder.xaml.
    /// </summary>
    public partial class PasswordBoxWithPlaceholder : UserControl
    {
        /// <summary>
        /// The routed event carries no password, so handlers read Password from the control.
        /// </summary>
        public static readonly RoutedEvent PasswordChangedEvent = EventManager.RegisterRoutedEvent("PasswordChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PasswordBoxWithPlaceholder));

        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register("PlaceholderText", typeof(string), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty PlaceholderTextForegroundProperty = DependencyProperty.Register("PlaceholderTextForeground", typeof(SolidColorBrush), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        /// <summary>
        /// The change handlers set this to Hidden when text is present and Visible when it is
        /// empty. Hidden keeps the placeholder's layout space.
        /// </summary>
        public static readonly DependencyProperty PlaceholderVisibilityProperty = DependencyProperty.Register("PlaceholderVisibility", typeof(Visibility), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(Visibility.Visible));

        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(new CornerRadius(0)));

        /// <summary>
        /// When this is Visible at load, both boxes get 36 extra right padding.
        /// </summary>
        public static readonly DependencyProperty SwitchVisibilityProperty = DependencyProperty.Register("SwitchVisibility", typeof(Visibility), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(Visibility.Collapsed));

        public static readonly DependencyProperty SwitchNameProperty = DependencyProperty.Register("SwitchName", typeof(string), typeof(PasswordBoxWithPlaceholder), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Both references stay null until their Loaded handlers run. The Password setter, the
        /// PlaceholderText setter and the switch handlers check for null first.
        /// </summary>
        private PasswordBox m_PasswordBox = null;
        private TextBox m_TextBox = null;

        /// <summary>
        /// This is a plain field kept in step with whichever inner box was edited last. Writing
        /// Password also updates both boxes once they have loaded.
        /// </summary>
        private string _password;

        /// <summary>
        /// Initializes a new instance of the <see cref="PasswordBoxWithPlaceholder" /> class.
        /// </summary>
        public PasswordBoxWithPlaceholder()
        {
            this.InitializeComponent();
        }

        public string Password
        {
            // Returns the field, so a value set before load can be read back.
            get { return this._password; }
            set
            {
                this._password = value;
                // Writes only when the text differs, with null compared as empty. Setting null
                // while the box is empty therefore writes nothing, and a change handler that calls
                // this setter with the box's own text does not write again. The TextBox is not
                // written here.
                if (m_PasswordBox != null && m_TextBox != null && !m_PasswordBox.Password.Equals(value ?? string.Empty))
                {
                    m_PasswordBox.Password = value;
                }
            }
        }

        public event RoutedEventHandler PasswordChanged
        {
            add { this.AddHandler(PasswordBoxWithPlaceholder.PasswordChangedEvent, value); }
            remove { this.RemoveHandler(PasswordBoxWithPlaceholder.PasswordChangedEvent, value); }
        }

        public string PlaceholderText
        {
            get { return (string)this.GetValue(PasswordBoxWithPlaceholder.PlaceholderTextProperty); }
            set
            {
                this.SetValue(PasswordBoxWithPlaceholder.PlaceholderTextProperty, value);
                // Names are applied only for non-empty text, so clearing the placeholder leaves
                // the previous automation names in place.
                if (!string.IsNullOrEmpty(this.PlaceholderText))
                {
                    //can be used by control
                    AutomationProperties.SetName(this, this.PlaceholderText);
                    //can be used by passwordbox
                    if (m_PasswordBox != null)
                        AutomationProperties.SetName(m_PasswordBox, this.PlaceholderText);
                    if (m_TextBox != null)
                        AutomationProperties.SetName(m_TextBox, this.PlaceholderText);
                }
            }
        }

        public Visibility PlaceholderVisibility
        {
            get { return (Visibility)this.GetValue(PasswordBoxWithPlaceholder.PlaceholderVisibilityProperty); }
            set { this.SetValue(PasswordBoxWithPlaceholder.PlaceholderVisibilityProperty, value); }
        }

        public SolidColorBrush PlaceholderTextForeground
        {
            get { return (SolidColorBrush)this.GetValue(PasswordBoxWithPlaceholder.PlaceholderTextForegroundProperty); }
            set { this.SetValue(PasswordBoxWithPlaceholder.PlaceholderTextForegroundProperty, value); }
        }

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)this.GetValue(PasswordBoxWithPlaceholder.CornerRadiusProperty); }
            set { this.SetValue(PasswordBoxWithPlaceholder.CornerRadiusProperty, value); }
        }

        public Visibility SwitchVisibility
        {
            get { return (Visibility)this.GetValue(PasswordBoxWithPlaceholder.SwitchVisibilityProperty); }
            set { this.SetValue(PasswordBoxWithPlaceholder.SwitchVisibilityProperty, value); }
        }

        public string SwitchName
        {
            get { return (string)this.GetValue(PasswordBoxWithPlaceholder.SwitchNameProperty); }
            set { this.SetValue(PasswordBoxWithPlaceholder.SwitchNameProperty, value); }
        }

        /// <summary>
        /// Password changed event.
        /// </summary>
        /// <param name="sender">Passwordbox.</param>
        /// <param name="e">Event arg.</param>
        private void OriginPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pb = sender as PasswordBox;
            // The setter finds the box already holds this text and does not write it back.
            this.Password = pb.Password;

            // Copies only on a real difference, so the TextBox handler that this triggers finds
            // the PasswordBox already equal and stops.
            if (!m_TextBox.Text.Equals(this.Password))
            {
                m_TextBox.Text = pb.Password;
            }

            if (pb.Password.Length > 0)
            {
                this.PlaceholderVisibility = Visibility.Hidden;
            }
            else
            {
                this.PlaceholderVisibility = Visibility.Visible;
            }

            // Raised on every change to the PasswordBox, including changes made by the Password
            // setter or copied from the TextBox.
            RoutedEventArgs arg = new RoutedEventArgs();
            arg.RoutedEvent = PasswordChangedEvent;
            this.RaiseEvent(arg);
        }

        /// <summary>
        /// TextBox's Text changed event.
        /// </summary>
        /// <param name="sender">Textbox.</param>
        /// <param name="e">Event arg.</param>
        private void PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text_box = sender as TextBox;
            // As in the PasswordBox handler, the setter sees the same text and skips writing.
            this.Password = text_box.Text;

            // Copies only when the texts differ, which stops the two handlers from triggering each
            // other endlessly.
            if (!m_PasswordBox.Password.Equals(this.Password))
            {
                m_PasswordBox.Password = this.Password;
            }
            // This handler raises no routed event itself.
            if (text_box.Text.Length > 0)
            {
                this.PlaceholderVisibility = Visibility.Hidden;
            }
            else
            {
                this.PlaceholderVisibility = Visibility.Visible;
            }
        }

        private void PasswordSwitch_Checked(object sender, RoutedEventArgs e)
        {
            // Checked shows the plain TextBox and hides the masked box. The null check covers a
            // switch that fires before both boxes have loaded.
            if (m_PasswordBox != null && m_TextBox != null)
            {
                m_PasswordBox.Visibility = Visibility.Collapsed;
                m_TextBox.Visibility = Visibility.Visible;
            }
        }

        private void PasswordSwitch_Unchecked(object sender, RoutedEventArgs e)
        {
            if (m_PasswordBox != null && m_TextBox != null)
            {
                m_PasswordBox.Visibility = Visibility.Visible;
                m_TextBox.Visibility = Visibility.Collapsed;
            }
        }

        private void PasswordTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The TextBox is captured on its first Loaded only and starts collapsed, so the masked
            // box shows first. A later Loaded reapplies the name, padding and password.
            if (m_TextBox == null)
            {
                m_TextBox = sender as TextBox;
                m_TextBox.Visibility = Visibility.Collapsed;
            }
            if (!string.IsNullOrEmpty(this.PlaceholderText))
            {
                AutomationProperties.SetName(m_TextBox, this.PlaceholderText);
            }
            else
            {
                // Without placeholder text, the control's own automation name is used instead.
                AutomationProperties.SetName(m_TextBox, AutomationProperties.GetName(this));
            }
            if (this.SwitchVisibility == Visibility.Visible)
            {
                // The padding is computed once from the control's Padding. For example, a right
                // padding of 4 becomes 40, and later Padding changes are not applied.
                m_TextBox.SetValue(Control.PaddingProperty, new Thickness(this.Padding.Left, this.Padding.Top, this.Padding.Right + 36, this.Padding.Bottom));
            }
            // Writes a value stored before load into the PasswordBox, but only once both boxes are
            // captured, so it takes effect in whichever Loaded handler runs second.
            this.Password = this._password;
        }

        private void OriginPasswordBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_PasswordBox == null)
            {
                // Captured on the first Loaded only. Later Loaded events reapply the name, padding
                // and password.
                m_PasswordBox = sender as PasswordBox;
            }
            if (!string.IsNullOrEmpty(this.PlaceholderText))
            {
                AutomationProperties.SetName(m_PasswordBox, this.PlaceholderText);
            }
            else
            {
                AutomationProperties.SetName(m_PasswordBox, AutomationProperties.GetName(this));
            }
            if (this.SwitchVisibility == Visibility.Visible)
            {
                m_PasswordBox.SetValue(Control.PaddingProperty, new Thickness(this.Padding.Left, this.Padding.Top, this.Padding.Right + 36, this.Padding.Bottom));
            }
            // Same write as in the TextBox Loaded handler. It does nothing until the TextBox has
            // also loaded.
            this.Password = this._password;
        }

        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            // An empty placeholder leaves any automation name set elsewhere untouched.
            if (!string.IsNullOrEmpty(this.PlaceholderText))
            {
                 AutomationProperties.SetName(this, this.PlaceholderText);
            }
        }
    }
}
