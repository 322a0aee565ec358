/*
 * Wraps a text box, a search button and a clear button into a search field with a drop-down of
 * suggestions. Callers fill the drop-down through SetResultStackItems, which shows it in Popup1,
 * and react to the re-raised Click, KeyUp and TextChanged events. Pressing Down moves focus into
 * the suggestion list. Enter or a mouse release there copies the chosen suggestion back into the
 * text box and hides the list. The border color follows hover and focus: focus handlers detach and
 * re-attach the hover handlers so the highlight holds while the field is focused.
 * PlaceHolderVisibility decides whether the placeholder may appear at all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelraLio.CustomControls.SearchBox_Resident
{
    /// <summary>
    /// Interaction logic for SearchBox_Resident.xaml
    /// </summary>
    public partial class SearchBox_Resident : UserControl
    {
        /// <summary>
        /// default(Visibility) is Visible, because Visible is the enum's zero value, so the
        /// placeholder is allowed unless a caller sets otherwise. The field is only read in Loaded
        /// and TextChanged, so a later change takes effect at the next load or text change.
        /// </summary>
        private Visibility placeHolderVisibility;

        public event EventHandler SearchButton_Click;
        public event EventHandler ClearButton_Click;
        public event EventHandler InputTextBox_KeyUp;
        public event EventHandler InputTextBox_TextChanged;

        public SearchBox_Resident()
        {
            InitializeComponent();
            Loaded += SearchBox_Loaded;
            Unloaded += SearchBox_Unloaded;
            // The hover handlers are attached here once; SearchBox_GotFocus and
            // SearchBox_LostFocus then remove and restore them.
            MouseEnter += SearchBox_MouseEnter;
            MouseLeave += SearchBox_MouseLeave;
            LostFocus += SearchBox_LostFocus;
            GotFocus += SearchBox_GotFocus;
        }
        /// <summary>
        /// The same string is both the visible hint and the text box's automation name for screen
        /// readers.
        /// </summary>
        public void SetPlaceHolder(string str)
        {
            PlaceHolderText.Text = str;
            InputArea.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        public void SetClearButtonNameProperty(string str)
        {
            ClearSearchBtn.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        public void SetSearchButtonNameProperty(string str)
        {
            SearchBtn.SetValue(System.Windows.Automation.AutomationProperties.NameProperty, str);
        }

        public string GetInputString()
        {
            return InputArea.Text;
        }

        /// <summary>
        /// The popup is given the grid's width so the suggestion list lines up under the box.
        /// </summary>
        public void SetSearchBoxWidth(int w)
        {
            MainGrid.Width = w;
            Popup1.Width = w;
        }

        /// <summary>
        /// listResults must not be null, since Count is read without a check. For example,
        /// ["apple","apricot"] replaces the old items with two TextBlocks, opens Popup1 and shows
        /// resultBorder. An empty list only collapses resultBorder and leaves Popup1.IsOpen as it
        /// was.
        /// </summary>
        public void SetResultStackItems(List<string> listResults)
        {
            resultStack.Items.Clear();
            if(listResults.Count > 0)
            {
                foreach (var item in listResults)
                    addItem(item);
                Popup1.IsOpen = true;
                resultBorder.Visibility = Visibility.Visible;
            }
            else
                resultBorder.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Only the border is collapsed; Popup1.IsOpen is not changed.
        /// </summary>
        public void CloseResultStack()
        {
            resultBorder.Visibility = Visibility.Collapsed;
        }

        public void ClearInputArea()
        {
            InputArea.Text = string.Empty;
        }

        /// <summary>
        /// Items are stored as TextBlocks, which is why resultStack_KeyUp and MouseButtonRelease
        /// read SelectedItem as TextBlock to get the text.
        /// </summary>
        private void addItem(string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.Margin = new Thickness(2, 3, 2, 3);
            textBlock.Cursor = Cursors.Hand;
            resultStack.Items.Add(textBlock);
        }

        #region --- Internal Events ---

        /// <summary>
        /// Event : On load of search box
        /// </summary>
        private void SearchBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only Visible shows the placeholder here; Hidden and Collapsed both collapse it.
                if (placeHolderVisibility == Visibility.Visible)
                    PlaceHolderText.Visibility = Visibility.Visible;
                else
                    PlaceHolderText.Visibility = Visibility.Collapsed;

                InputArea.KeyUp += InputArea_KeyUp;
                InputArea.TextChanged += InputArea_TextChanged;
                SearchBtn.Click += SearchBtn_Click;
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
                InputArea.KeyUp -= InputArea_KeyUp;
                InputArea.TextChanged -= InputArea_TextChanged;
                SearchBtn.Click -= SearchBtn_Click;
                ClearSearchBtn.Click -= ClearSearchBtn_Click;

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
                // While focused, the hover handlers are removed so that moving the pointer out
                // cannot reset the border to BorderColor. FindResource throws if a key is missing,
                // and that exception is caught and logged below.
                this.MouseEnter -= SearchBox_MouseEnter;
                this.MouseLeave -= SearchBox_MouseLeave;

                Border1.BorderBrush = (SolidColorBrush)FindResource("UnderLineHovorColor");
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
                // Re-attaching the hover handlers restores hover coloring once focus leaves.
                this.MouseEnter += SearchBox_MouseEnter;
                this.MouseLeave += SearchBox_MouseLeave;

                Border1.BorderBrush = (SolidColorBrush)FindResource("BorderColor");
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
                Border1.BorderBrush = (SolidColorBrush)FindResource("BorderColor");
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
                Border1.BorderBrush = (SolidColorBrush)FindResource("UnderLineHovorColor");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region --- UI Events ---

        /// <summary>
        /// Event : KeyUp event comes when user key up on the text typed.
        /// </summary>
        private void InputArea_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Down selects the first suggestion and moves keyboard focus into the list, so
                // Enter there can commit it. Down is not forwarded to InputTextBox_KeyUp.
                if (e.Key == Key.Down)
                {
                    resultStack.SelectedIndex = 0;
                    (resultStack.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem).Focus();
                }
                else
                {
                    InputTextBox_KeyUp?.Invoke(sender, e);
                }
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
                // With the placeholder collapsed, it stays hidden, but the suggestions are still
                // hidden on empty text and InputTextBox_TextChanged is still raised.
                bool showPlaceHolder = placeHolderVisibility != Visibility.Collapsed;

                // showPlaceHolder is true for both Visible and Hidden. Emptying the text also
                // collapses resultBorder, so stale suggestions vanish.
                if (string.IsNullOrWhiteSpace(InputArea.Text))
                {
                    if (showPlaceHolder)
                        PlaceHolderText.Visibility = Visibility.Visible;
                    resultBorder.Visibility = Visibility.Collapsed;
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
        /// Event : When user clicks on search button.
        /// </summary>
        private void SearchBtn_Click(object sender, RoutedEventArgs e)
        {
            SearchButton_Click?.Invoke(sender, e);
        }

        /// <summary>
        /// Event : When user clicks on clear search box button.
        /// </summary>
        private void ClearSearchBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Clearing raises TextChanged first, which hides the suggestions and fires
                // InputTextBox_TextChanged before ClearButton_Click.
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
        /// Event : When user presses enter it replaces searchBox text
        /// </summary>
        private void resultStack_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Enter commits a suggestion; other keys in the list are ignored, and no public
            // event is raised.
            if (e.Key == Key.Return)
            {
                TextBlock selected = resultStack.SelectedItem as TextBlock;
                if (selected == null) return;
                // Setting Text raises TextChanged, so InputTextBox_TextChanged subscribers see the
                // chosen suggestion. The border is collapsed afterwards because TextChanged with
                // non-empty text would not hide it. SelectionStart set to the text length puts the
                // caret at the end, e.g. position 5 for "apple".
                InputArea.Text = selected.Text;
                resultBorder.Visibility = Visibility.Collapsed;
                InputArea.Focus();
                InputArea.SelectionStart = InputArea.Text.Length;
            }
        }

        /// <summary>
        /// Event : When mouse clicks on a link from result stack
        /// </summary>
        private void MouseButtonRelease(object sender, MouseButtonEventArgs e)
        {
            // Same commit steps as the Enter path in resultStack_KeyUp, run on mouse release; with
            // nothing selected it does nothing.
            TextBlock selected = resultStack.SelectedItem as TextBlock;
            if (selected == null) return;
            InputArea.Text = selected.Text;
            resultBorder.Visibility = Visibility.Collapsed;
            InputArea.Focus();
            InputArea.SelectionStart = InputArea.Text.Length;
        }


        #endregion


        #region --- Public data members ---

        /// <summary>
        /// Property : for Search Box place holder visibility
        /// </summary>
        public Visibility PlaceHolderVisibility
        {
            get { return placeHolderVisibility; }
            set { placeHolderVisibility = value; }
        }
        #endregion
    }
}
