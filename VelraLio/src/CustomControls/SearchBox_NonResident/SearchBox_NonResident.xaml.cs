/*
 * Wraps a text box, a search button and a clear button into one search field, and manages which
 * parts are visible as the pointer and focus move. When the text is empty and the pointer leaves,
 * the field shrinks to just the search button. Mouse, focus and text events toggle the
 * placeholder, two underlines, the clear button and the input box. The inner controls' Click,
 * KeyUp and TextChanged events are re-raised as public events. Those inner handlers are attached
 * in Loaded and removed in Unloaded, while the setters expose placeholder text and UI Automation
 * names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelraLio.CustomControls.SearchBox_NonResident
{
    /// <summary>
    /// Interaction logic for SearchBox_NonResident.xaml
    /// </summary>
    public partial class SearchBox_NonResident : UserControl
    {
        /// <summary>
        /// Each event passes on the inner control's original sender and arguments, but is typed as
        /// EventHandler, so a subscriber must cast e back to RoutedEventArgs, KeyEventArgs or
        /// TextChangedEventArgs to read details such as the key.
        /// </summary>
        public event EventHandler SearchButton_Click;
        public event EventHandler ClearButton_Click;
        public event EventHandler InputTextBox_KeyUp;
        public event EventHandler InputTextBox_TextChanged;

        public SearchBox_NonResident()
        {
            InitializeComponent();
            // Loaded can fire again whenever the control re-enters the visual tree, so inner
            // handlers are attached there and detached in Unloaded. This keeps one subscription
            // per load rather than piling up.
            Loaded += SearchBox_Loaded;
            Unloaded += SearchBox_Unloaded;
        }

        /// <summary>
        /// The same string is both the visible hint and the text box's automation name, so screen
        /// readers announce it even while PlaceHolderText is collapsed.
        /// </summary>
        public void SetPlaceHolder(string str)
        {
            PlaceHolderText.Text = str;
            InputArea.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        /// <summary>
        /// Only the automation name changes; nothing visible on the button is affected.
        /// </summary>
        public void SetClearButtonNameProperty(string str)
        {
            ClearSearchBtn.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        public void SetSearchButtonNameProperty(string str)
        {
            SearchBtn.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        public void ClearInputArea()
        {
            // Assigning Text raises TextChanged, so the placeholder is re-evaluated and
            // InputTextBox_TextChanged fires as if the user had cleared it.
            InputArea.Text = string.Empty;
        }

        public string GetInputString()
        {
            return InputArea.Text;
        }


        #region --- Internal Events ---

        /// <summary>
        /// Event : On load of search box
        /// </summary>
        private void SearchBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InputArea.KeyUp += InputArea_KeyUp;
                InputArea.TextChanged += InputArea_TextChanged;
                SearchBtn.Click += SearchBtn_Click;
                SearchBtn.MouseEnter += SearchBtn_MouseEnter;
                SearchBtn.MouseLeave += SearchBtn_MouseLeave;
                // The tunnelling Preview events are used because Button marks the bubbling
                // mouse-down as handled for its own click logic, so a plain MouseDown handler
                // would not run.
                SearchBtn.PreviewMouseDown += SearchBtn_MouseDown;
                SearchBtn.PreviewMouseUp += SearchBtn_MouseUp;
                ClearSearchBtn.Click += ClearSearchBtn_Click;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : When unloading of search box
        /// </summary>
        private void SearchBox_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each removal mirrors an attach in SearchBox_Loaded; removing a handler that is
                // not attached does nothing.
                InputArea.KeyUp -= InputArea_KeyUp;
                InputArea.TextChanged -= InputArea_TextChanged;
                SearchBtn.Click -= SearchBtn_Click;
                SearchBtn.MouseEnter -= SearchBtn_MouseEnter;
                SearchBtn.MouseLeave -= SearchBtn_MouseLeave;
                SearchBtn.PreviewMouseDown -= SearchBtn_MouseDown;
                SearchBtn.PreviewMouseUp -= SearchBtn_MouseUp;
                ClearSearchBtn.Click -= ClearSearchBtn_Click;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region --- UI Events ---

        /// <summary>
        /// Event : When user clicks on search button
        /// </summary>
        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the other forwarders, this one has no try/catch, so an exception thrown by a
            // subscriber propagates out of the click.
            SearchButton_Click?.Invoke(sender, e);
        }

        /// <summary>
        /// Event : When user clicks on clear search box button.
        /// </summary>
        private void ClearSearchBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing the text first raises TextChanged, so subscribers see
                // InputTextBox_TextChanged before ClearButton_Click, and focus moves to the search
                // button in between.
                InputArea.Text = string.Empty;
                SearchBtn.Focus();
                ClearButton_Click?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : KeyUp event comes when user key up on the text typed.
        /// </summary>
        private void InputArea_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Every key is forwarded, Enter included; any filtering is left to the subscriber.
                InputTextBox_KeyUp?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : TextChanged event comes when user input text
        /// </summary>
        private void InputArea_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Whitespace-only text counts as empty, so "   " shows the placeholder just as ""
                // does.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    PlaceHolderText.Visibility = Visibility.Visible;
                }
                else
                {
                    PlaceHolderText.Visibility = Visibility.Collapsed;
                }
                InputTextBox_TextChanged?.Invoke(sender, e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On got focus this event comes
        /// </summary>
        private void SearchBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Gaining focus can show the placeholder but never hides it, and it swaps the
                // hover underline for the click underline.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    PlaceHolderText.Visibility = Visibility.Visible;
                }
                UnderLineHover.Visibility = Visibility.Collapsed;
                UnderLineClick.Visibility = Visibility.Visible;
                InputArea.Visibility = Visibility.Visible;
                ClearSearchBtn.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On lost focus this event comes
        /// </summary>
        private void SearchBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // With text present, nothing changes on focus loss, so a typed query keeps its
                // underline and clear button. With empty text, InputArea itself stays visible
                // until the pointer leaves.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    PlaceHolderText.Visibility = Visibility.Collapsed;
                    UnderLineHover.Visibility = Visibility.Collapsed;
                    UnderLineClick.Visibility = Visibility.Collapsed;
                    ClearSearchBtn.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Mouse Leave
        /// </summary>
        private void SearchBox_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // The placeholder is collapsed whatever the text; when text is present,
                // TextChanged has already collapsed it.
                PlaceHolderText.Visibility = Visibility.Collapsed;
                // Only an empty field collapses to the bare search button; a field holding a query
                // stays fully shown so the text remains readable.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    UnderLineHover.Visibility = Visibility.Collapsed;
                    UnderLineClick.Visibility = Visibility.Collapsed;
                    InputArea.Visibility = Visibility.Collapsed;
                    ClearSearchBtn.Visibility = Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Mouse Enter
        /// </summary>
        private void SearchBox_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    PlaceHolderText.Visibility = Visibility.Visible;
                }
                // Hovering always shows the hover underline and hides the click underline, even
                // while the field has focus.
                UnderLineHover.Visibility = Visibility.Visible;
                UnderLineClick.Visibility = Visibility.Collapsed;
                InputArea.Visibility = Visibility.Visible;
                ClearSearchBtn.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Search Btn Mouse Leave
        /// </summary>
        private void SearchBtn_MouseLeave(object sender, MouseEventArgs e)
        {
            try
            {
                // HoverCircle marks the pointer over the search button; SearchBtn_MouseEnter shows
                // it again.
                HoverCircle.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Search Btn Mouse Enter
        /// </summary>
        private void SearchBtn_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                HoverCircle.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Search Button Mouse Down
        /// </summary>
        private void SearchBtn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // While the button is pressed, the pressed circle replaces the hover circle.
                HoverCircle.Visibility = Visibility.Collapsed;
                PressedCircle.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Event : On Search Button Mouse Up.
        /// </summary>
        private void SearchBtn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // On release the pointer is normally still over the button, so the hover circle
                // comes back.
                HoverCircle.Visibility = Visibility.Visible;
                PressedCircle.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Event : On click somewhere other than Search Box
        /// </summary>
        private void SearchBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The placeholder follows the same empty-text rule as InputArea_TextChanged, and
                // the click underline takes over from the hover underline.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    PlaceHolderText.Visibility = Visibility.Visible;
                }
                else
                {
                    PlaceHolderText.Visibility = Visibility.Collapsed;
                }
                UnderLineHover.Visibility = Visibility.Collapsed;
                UnderLineClick.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion
    }
}
