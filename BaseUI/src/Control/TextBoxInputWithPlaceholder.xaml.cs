/*
 * Extends TextBox with a placeholder string and a brush for drawing it, both dependency properties
 * that a style keyed to this type can bind to. Whenever the placeholder is non-blank, it is also
 * copied into the automation name so assistive tools announce the field by it. The copy happens in
 * the property setter and again when the control loads.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Media;

namespace BaseUI.Control
{
    public class TextBoxInputWithPlaceholder : TextBox
    {
        public static readonly DependencyProperty PlaceholderTextProperty = DependencyProperty.Register(
                                                   "PlaceholderText",
                                                   typeof(string),
                                                   typeof(TextBoxInputWithPlaceholder),
                                                    new PropertyMetadata(string.Empty));

        /// <summary>
        /// The default brush in the metadata is one black instance shared by every control that
        /// doesn't set its own.
        /// </summary>
        public static readonly DependencyProperty PlaceholderTextForegroundProperty = DependencyProperty.Register("PlaceholderTextForeground",
                                                                typeof(SolidColorBrush),
                                                                typeof(TextBoxInputWithPlaceholder),
                                                                new PropertyMetadata(new SolidColorBrush(Colors.Black)));

        public TextBoxInputWithPlaceholder()
        {
            // Makes WPF look for a default style keyed by this type instead of TextBox's.
            this.DefaultStyleKey = typeof(TextBoxInputWithPlaceholder);
            this.Loaded += TextBoxInputWithPlaceholder_Loaded;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }


        private void TextBoxInputWithPlaceholder_Loaded(object sender, RoutedEventArgs e)
        {
            // XAML and bindings assign PlaceholderText through SetValue without calling the CLR
            // setter, so this handler repeats the copy for those cases; empty or whitespace text
            // leaves the automation name untouched.
            if (!string.IsNullOrWhiteSpace(PlaceholderText))
            {
                AutomationProperties.SetName(this, this.PlaceholderText);
            }
        }

        public string PlaceholderText
        {
            get
            {
                return (string)GetValue(PlaceholderTextProperty);
            }
            set
            {
                SetValue(PlaceholderTextProperty, value);
                if (!string.IsNullOrWhiteSpace(PlaceholderText))
                {
                    AutomationProperties.SetName(this, this.PlaceholderText);
                }
            }
        }

        public SolidColorBrush PlaceholderTextForeground
        {
            get
            {
                return (SolidColorBrush)GetValue(PlaceholderTextForegroundProperty);
            }
            set
            {
                SetValue(PlaceholderTextForegroundProperty, value);
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
        }
    }
}
