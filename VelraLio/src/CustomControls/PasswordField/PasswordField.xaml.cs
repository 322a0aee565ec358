/*
 * Keeps one password in _password and mirrors it between a masked PasswordBox and a plain TextBox,
 * only one of which is visible at a time. Editing either box copies the text into the other and
 * shows or hides the placeholder. The Loaded handlers capture the two inner boxes, give them
 * automation names and widen their right padding by 36 when SwitchVisibility is Visible. Each
 * Loaded handler then calls ApplyStoredPassword, so a Password assigned before loading is written
 * into the masked box once both boxes exist.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelraLio.CustomControls.PasswordField
{
    /// <summary>
    /// PasswordField.xaml 的互動邏輯
    /// </summary>
    public partial class PasswordField : UserControl
    {
        /// <summary>
        /// Null until OriginPasswordBox_Loaded stores the sender; the Password and PlaceholderText
        /// setters and the switch handlers check for null before using it.
        /// </summary>
        private PasswordBox m_PasswordBox;
        /// <summary>
        /// Null until PasswordTextBox_Loaded stores the sender, which also collapses it so the
        /// masked view is the starting state.
        /// </summary>
        private TextBox m_TextBox;
        /// <summary>
        /// The single stored copy of the password, updated by both change handlers; the Password
        /// getter returns it even before the inner boxes exist.
        /// </summary>
        private string _password;

        public PasswordField()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Property for get or set the password
        /// </summary>
        public string Password
        {
            get { return _password; }
            // A plain CLR property, so it cannot be a binding target. Until OriginPasswordBox has
            // loaded, only _password changes; the Loaded handlers then copy it into the boxes.
            set
            {
                _password = value;
                if (m_PasswordBox != null)
                    m_PasswordBox.Password = value;
            }
        }

        /// <summary>
        /// Bubbling routed event, so handlers attached on ancestor elements also receive it; it is
        /// raised only from OriginPasswordBox_PasswordChanged.
        /// </summary>
        public static readonly RoutedEvent PasswordChangedEvent =
            EventManager.RegisterRoutedEvent("PasswordChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(PasswordField));

        public event RoutedEventHandler PasswordChanged
        {
            add { AddHandler(PasswordChangedEvent, value); }
            remove { RemoveHandler(PasswordChangedEvent, value); }
        }

        public static readonly DependencyProperty PlaceholderTextProperty =
            DependencyProperty.Register("PlaceholderText", typeof(string), typeof(PasswordField), new PropertyMetadata(string.Empty));

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            // XAML and bindings set a dependency property through SetValue without calling this
            // wrapper, so these automation-name updates run only for assignments made in code.
            // Control_Loaded and the two box Loaded handlers cover the other case. A null or empty
            // value leaves existing names as they are.
            set
            {
                SetValue(PlaceholderTextProperty, value);

                if (string.IsNullOrEmpty(PlaceholderText) == false)
                {
                    System.Windows.Automation.AutomationProperties.SetName(this, PlaceholderText);

                    if (m_PasswordBox != null)
                        System.Windows.Automation.AutomationProperties.SetName(m_PasswordBox, PlaceholderText);

                    if (m_TextBox != null)
                        System.Windows.Automation.AutomationProperties.SetName(m_TextBox, PlaceholderText);
                }
            }
        }

        public static readonly DependencyProperty PlaceholderVisibilityProperty =
            DependencyProperty.Register("PlaceholderVisibility", typeof(Visibility), typeof(PasswordField), new PropertyMetadata(Visibility.Visible));

        public Visibility PlaceholderVisibility
        {
            get { return (Visibility)GetValue(PlaceholderVisibilityProperty); }
            set { SetValue(PlaceholderVisibilityProperty, value); }
        }

        public static readonly DependencyProperty PlaceholderTextForegroundProperty =
            DependencyProperty.Register("PlaceholderTextForeground", typeof(SolidColorBrush), typeof(PasswordField), new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush PlaceholderTextForeground
        {
            get { return (SolidColorBrush)GetValue(PlaceholderTextForegroundProperty); }
            set { SetValue(PlaceholderTextForegroundProperty, value); }
        }

        public static readonly DependencyProperty CornerRadiusProperty =
            DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(PasswordField), new PropertyMetadata(new CornerRadius(0)));

        public CornerRadius CornerRadius
        {
            get { return (CornerRadius)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public static readonly DependencyProperty SwitchVisibilityProperty =
            DependencyProperty.Register("SwitchVisibility", typeof(Visibility), typeof(PasswordField), new PropertyMetadata(Visibility.Visible));

        public Visibility SwitchVisibility
        {
            get { return (Visibility)GetValue(SwitchVisibilityProperty); }
            set { SetValue(SwitchVisibilityProperty, value); }
        }

        public static readonly DependencyProperty SwitchNameProperty =
            DependencyProperty.Register("SwitchName", typeof(string), typeof(PasswordField), new PropertyMetadata(string.Empty));

        public string SwitchName
        {
            get { return (string)GetValue(SwitchNameProperty); }
            set { SetValue(SwitchNameProperty, value); }
        }

        /// <summary>
        /// Copies the PasswordBox value into _password and the TextBox, then sets the placeholder:
        /// any character hides it and an empty password shows it. It uses m_TextBox without a null
        /// check, so PasswordTextBox_Loaded must have run before the first change.
        /// </summary>
        private void OriginPasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var box = sender as PasswordBox;

            _password = box.Password;

            // Skipping identical text avoids raising TextChanged again, which would copy the same
            // value back into the PasswordBox.
            if (m_TextBox.Text.Equals(_password) == false)
                m_TextBox.Text = _password;

            if (_password.Length > 0)
                PlaceholderVisibility = Visibility.Hidden;
            else
                PlaceholderVisibility = Visibility.Visible;

            var args = new RoutedEventArgs();
            args.RoutedEvent = PasswordChangedEvent;
            this.RaiseEvent(args);
        }


        /// <summary>
        /// Mirrors the PasswordBox handler for the visible TextBox but raises no PasswordChanged
        /// itself. A change typed here reaches listeners only if the assignment to
        /// m_PasswordBox.Password triggers the other handler.
        /// </summary>
        private void PasswordTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var box = sender as TextBox;

            _password = box.Text;


            if (m_PasswordBox.Password.Equals(_password) == false)
                m_PasswordBox.Password = _password;

            if (_password.Length > 0)
                PlaceholderVisibility = Visibility.Hidden;
            else
                PlaceholderVisibility = Visibility.Visible;

        }

        /// <summary>
        /// Shows plain text by collapsing the masked box; does nothing until both boxes have
        /// loaded.
        /// </summary>
        private void PasswordSwitch_Checked(object sender, RoutedEventArgs e)
        {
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

        /// <summary>
        /// Expects sender to be the TextBox. When PlaceholderText is empty, the automation name
        /// falls back to this control's own automation name.
        /// </summary>
        private void PasswordTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_TextBox == null)
            {
                m_TextBox = sender as TextBox;
                m_TextBox.Visibility = Visibility.Collapsed;
            }

            if (string.IsNullOrEmpty(PlaceholderText) == false)
                System.Windows.Automation.AutomationProperties.SetName(m_TextBox, PlaceholderText);
            else
                System.Windows.Automation.AutomationProperties.SetName(m_TextBox, System.Windows.Automation.AutomationProperties.GetName(this));

            // Example: with Padding 10,5,10,5 the box gets 10,5,46,5, which keeps 36 units free on
            // the right while SwitchVisibility is Visible.
            if (SwitchVisibility == Visibility.Visible)
                m_TextBox.SetValue(PaddingProperty, new Thickness(this.Padding.Left, this.Padding.Top, this.Padding.Right + 36, this.Padding.Bottom));

            // Both Loaded handlers call this, so the stored password is applied by whichever box
            // loads second.
            ApplyStoredPassword();
        }

        /// <summary>
        /// Writes a password stored before loading into the masked box. An empty stored value never
        /// clears the box, and the TextBox is not written here.
        /// </summary>
        private void ApplyStoredPassword()
        {
            if (m_PasswordBox != null && m_TextBox != null && string.IsNullOrEmpty(_password) == false
                && m_PasswordBox.Password.Equals(_password) == false)
                m_PasswordBox.Password = _password;
        }

        private void OriginPasswordBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (m_PasswordBox == null)
                m_PasswordBox = sender as PasswordBox;

            if (string.IsNullOrEmpty(PlaceholderText) == false)
                System.Windows.Automation.AutomationProperties.SetName(m_PasswordBox, PlaceholderText);
            else
                System.Windows.Automation.AutomationProperties.SetName(m_PasswordBox, System.Windows.Automation.AutomationProperties.GetName(this));

            if (SwitchVisibility == Visibility.Visible)
                m_PasswordBox.SetValue(PaddingProperty, new Thickness(this.Padding.Left, this.Padding.Top, this.Padding.Right + 36, this.Padding.Bottom));

            ApplyStoredPassword();
        }

        /// <summary>
        /// Applies PlaceholderText as this control's automation name on load, covering values set
        /// through XAML or bindings that skip the CLR setter.
        /// </summary>
        private void Control_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(PlaceholderText) == false)
                System.Windows.Automation.AutomationProperties.SetName(this, PlaceholderText);
        }
    }
}
