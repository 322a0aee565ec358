/*
 * A TextBox subclass that adds placeholder text and a placeholder brush as dependency properties.
 * It copies a non-blank placeholder into the UI Automation name, so assistive tools can read a
 * label for the field. The name is set in two places. The Loaded handler covers values that XAML,
 * styles or bindings applied, since those go through SetValue directly. The CLR setter covers
 * values assigned from code. Blank or whitespace placeholders are skipped, which leaves any
 * earlier automation name in place.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;

namespace VelraLio.CustomControls.TextField
{
    public class TextField : TextBox
    {
        public TextField()
            : base()
        {
            // Keying the default style to this type makes the control look up a theme style for
            // TextField instead of inheriting TextBox's.
            this.DefaultStyleKey = typeof(TextField);
            this.Loaded += TextField_Loaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        void TextField_Loaded(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.PlaceholderText))
            {
                AutomationProperties.SetName(this, this.PlaceholderText);
            }
        }

        public string PlaceholderText
        {
            get { return (string)GetValue(PlaceholderTextProperty); }
            set
            {
                SetValue(PlaceholderTextProperty, value);
                // This runs only when code assigns through the wrapper; other sources of the value
                // skip it, which is why Loaded repeats the same check.
                if (!string.IsNullOrWhiteSpace(this.PlaceholderText))
                {
                    AutomationProperties.SetName(this, this.PlaceholderText);
                }
            }
        }

        public static readonly DependencyProperty PlaceholderTextProperty =
            DependencyProperty.Register("PlaceholderText", typeof(string), typeof(TextField),
                new PropertyMetadata(string.Empty));

        //The color of PlaceholderText.
        public static readonly DependencyProperty PlaceholderTextForegroundProperty =
            DependencyProperty.Register("PlaceholderTextForeground", typeof(SolidColorBrush), typeof(TextField),
                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public SolidColorBrush PlaceholderTextForeground
        {
            get { return GetValue(PlaceholderTextForegroundProperty) as SolidColorBrush; }
            set { SetValue(PlaceholderTextForegroundProperty, value); }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);

        }

    }
}
