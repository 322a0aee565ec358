/*
 * Shows the FAQ categories for the product or product line picked earlier in the service flow, and
 * routes the user onward. The constructor copies the current product line, series and product from
 * the NewServiceInfor singleton. On load, the page fetches categories by the product's hashed id
 * when a product is set, and by the product line id otherwise. An empty result or an exception
 * clears the shared category state and jumps to the service policy page. Choosing a category by
 * click, Enter or Space either navigates on with that category stored or opens a modal question
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using VelraLio.CustomControls.CustomScrollViewer;
using VelraLio.CustomControls.HyperlinkButton;
using BI.Event.Defines;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;
using CydaVia.Api;

namespace CustomerSupport.NewServiceFlow
{
    public partial class SupportCategoryPage : Page
    {
        private CustomerSupportRoot Root;
        private ProductLineItem ProductLine;
        private ProductItem Product;
        private PDLevelItem Series;
        /// <summary>
        /// Filled in Page_Loaded and bound as the list's items source.
        /// </summary>
        private List<FaqCategory> FaqCategoryList;

        public SupportCategoryPage()
        {
            this.InitializeComponent();
            Root = CustomerSupportRoot.Instance();
            this.FlowDirection = Root.FlowDirection;
            // These are copied once at construction, and Page_Loaded reads the copies rather than
            // the singleton.
            ProductLine = NewServiceInfor.Instance().CurrentProductLine;
            Series = NewServiceInfor.Instance().Series;
            Product = NewServiceInfor.Instance().Product;
            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        /// <summary>
        /// The progress layout is shown before the fetch and collapsed in finally, so it hides on
        /// success, on empty data and on failure alike.
        /// </summary>
        private async void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PbLayout.Visibility = System.Windows.Visibility.Visible;
            try
            {
                this.TopPathHb.Content = Strings.SelectYourProduct_Text;
                this.OperationHb.Content = Strings.SelectProductSeriesProduct_Text;

                this.ProductLineTb.Text = ProductLine.Name;
                string categoryText = Strings.SupportCateGory;
                // The "{}" placeholder takes the line name, so "{} support" with "Notebook" gives
                // "Notebook support".
                categoryText = categoryText.Replace("{}", ProductLine.Name);
                this.ProductCategoryTb.Text = categoryText;

                if (Product != null)
                {
                    // A chosen product takes precedence and narrows the query to that product.
                    // Otherwise the whole product line is queried.
                    FaqCategoryList = await ApiUtility.GetResults<List<FaqCategory>>(new GetFaqFilters("1", Product.PDHashedId, "", null));
                }
                else
                {
                    FaqCategoryList = await ApiUtility.GetResults<List<FaqCategory>>(new GetFaqFilters("1", "", ProductLine.Id, null));
                }

                this.FAQClassGv.ItemsSource = FaqCategoryList;
                // A null result throws here. The catch then logs it and also leaves through
                // GotoLast.
                if (FaqCategoryList.Count == 0)
                {
                    NoDataLayout.Visibility = System.Windows.Visibility.Visible;
                    GotoLast();
                }
                else
                {
                    // Set to true only when categories exist. GotoLast resets it to false.
                    NewServiceInfor.Instance().NoCategory = true;
                    this.FAQClassGv.SelectedIndex = 0;
                    (this.FAQClassGv.ItemContainerGenerator.ContainerFromIndex(0) as ListBoxItem)?.Focus();
                }
            }
            catch (Exception ex)
            {
                Root.Log("Init Support Category Page " + ex.Message + ex.StackTrace);
                GotoLast();
            }
            finally
            {
                this.PbLayout.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        private void Page_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }
        
        /// <summary>
        /// Clears the stored category, sub-item and flag before navigating, so the next page sees
        /// no category selection.
        /// </summary>
        private void GotoLast()
        {
            NewServiceInfor.Instance().Category = null;
            NewServiceInfor.Instance().SubItem = null;
            NewServiceInfor.Instance().NoCategory = false;
            Root.NavigateToPageForChild(Root.ContactBriveriaServicePolicyPagePath, "", null);
        }

        /// <summary>
        /// Enter and Space reuse the selection logic with null event args, since that handler reads
        /// only the sender.
        /// </summary>
        private void FAQClassGv_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                FAQClassGv_SelectionChanged(sender, null);
            }
        }

        private void FAQClassGv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            FAQClassGv_SelectionChanged(sender, null);
        }

        private void FAQClassGv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = (ListBox)sender;
            if (listBox == null || listBox.Items.Count < 1)
            {
                return;
            }

            FaqCategory category = listBox.SelectedItem as FaqCategory;
            if (category == null)
            {
                return;
            }

            // Clearing the selection lets the same category be chosen again. Any re-entry then
            // finds no selected item and returns early.
            listBox.SelectedIndex = -1;
            // The event name carries the category's GlobalName, so "Battery" gives
            // "Customer_contactBRIVERIA_ProductCategory_Battery".
            Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, string.Format("Customer_contactBRIVERIA_ProductCategory_{0}", category.GlobalName), BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1u);

            // A category with no FAQ items skips the dialog. It is stored with SubItem cleared,
            // and the category page path is passed along to the service policy page.
            if (category.FaqItemList.Count == 0)
            {
                NewServiceInfor.Instance().Category = category;
                NewServiceInfor.Instance().SubItem = null;
                Root.NavigateToPageForChild(Root.ContactBriveriaServicePolicyPagePath, Root.ContactLorneTorCategoryPagePath, null);
                return;
            }

            QuestionListDlg dialog = new QuestionListDlg(Root, category);
            // Called with 2 before the dialog and with 0 after it. ShowDialog blocks until the
            // dialog closes, so the second call runs only after the user finishes.
            Root.EventAppLoadingPageShowForChild(2, string.Empty);
            AutomationProperties.SetName(dialog, Strings.PopoutTitle);
            dialog.ShowDialog();
            Root.EventAppLoadingPageShowForChild(0, string.Empty);
        }

        private void TopPathHb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Steps back two pages when model selection is enabled, otherwise one.
            if (NewServiceInfor.EnableModelSelection)
            {
                Root.NavigateBack(2, null);
                return;
            }
            Root.NavigateBack(1, null);
        }

        /// <summary>
        /// Always steps back exactly one page.
        /// </summary>
        private void OperationHb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            Root.NavigateBack(1, null);
        }
    }
}
