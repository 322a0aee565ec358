/*
 * Shows a borderless window, centred on the main window, that lists the items of one FAQ category.
 * Picking an item with a mouse release or Enter closes the window and stores the category and item
 * in the NewServiceInfor singleton. If ClickSubItem has a subscriber, the window raises it with
 * the item. Otherwise it sends a BISendEvent and asks the root to navigate.
 */
using VelraLio.CustomControls.CustomScrollViewer;
using CustomerSupport.Resources.Strings;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// Interaction logic for QuestionListDlg.xaml
    /// </summary>
    public partial class QuestionListDlg : Window
    {
        public delegate void OnCheckChanged(Api.FaqSubItem subItem);

        /// <summary>
        /// Any subscriber replaces the default logging and navigation in
        /// FAQQuestionsGv_SelectionChanged.
        /// </summary>
        public event OnCheckChanged ClickSubItem;

        private Api.FaqCategory CateGory;

        private CustomerSupportRoot Root;

        public QuestionListDlg(CustomerSupportRoot root, Api.FaqCategory category)
        {
            WindowStyle = WindowStyle.None;
            // The owner is set before the window is shown, so CenterOwner can centre it on the
            // main window.
            Owner = Application.Current.MainWindow;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            InitializeComponent();
            Root = root;
            this.FlowDirection = Root.FlowDirection;
            CateGory = category;
            AutomationProperties.SetName(this, Strings.PopoutTitle);
            FAQQuestionsGv.ItemsSource = category.FaqItemList;
            QustionTitle.Text = CateGory.Name;

            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        private void QuestionListDlg_Loaded(object sender, RoutedEventArgs e)
        {
            if (FAQQuestionsGv.Items.Count > 0)
            {
                // Selecting and focusing the first item lets arrow keys and Enter work at once.
                FAQQuestionsGv.SelectedIndex = 0;
                (FAQQuestionsGv.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem).Focus();
            }
        }

        private void QuestionListDlg_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void FAQQuestionsGv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // A null argument is passed because the selection logic reads only sender.
                FAQQuestionsGv_SelectionChanged(sender, null);
            }
        }

        private void FAQQuestionsGv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click on the item that is already selected changes no selection, so re-running the
            // logic still opens that item.
            FAQQuestionsGv_SelectionChanged(sender, null);
        }

        private void FAQQuestionsGv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox FAQQuestionsGv = (ListBox)sender;
            if (FAQQuestionsGv == null || FAQQuestionsGv.Items.Count < 1)
            {
                return;
            }
            Api.FaqSubItem selItem = FAQQuestionsGv.SelectedItem as Api.FaqSubItem;
            if (selItem == null)
            {
                return;
            }
            // The window closes first, but the method keeps running. The category and item are
            // stored before the event or navigation, so either one can read them.
            Close();
            NewServiceInfor.Instance().Category = CateGory;
            NewServiceInfor.Instance().SubItem = selItem;
            if (ClickSubItem == null)
            {
                // The event name ends with the item's GlobalName, so "Battery" gives
                // "Customer_contactBRIVERIA_CategoryDetail_Battery".
                Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, string.Format("Customer_contactBRIVERIA_CategoryDetail_{0}", selItem.GlobalName), BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", "", 1);
                Root.NavigateToPageForChild(Root.ContactBriveriaServicePolicyPagePath, Root.ContactLorneTorCategoryPagePath, null);
            }
            else
            {
                ClickSubItem?.Invoke(selItem);
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                Close();
            }
        }
    }
}
