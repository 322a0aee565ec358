/*
 * Shows the support articles for the chosen FAQ category or sub-item and opens a picked article
 * with the system URI launcher. The constructor reads the shared NewServiceInfor singleton,
 * preferring SubItem over Category, fills the header texts and derives HashName from the last URL
 * segment. Page_Loaded uses HashName to fetch service policies, then fetches detail items for each
 * policy of type "2" into FAQListLv; an empty result or any exception calls HideFAQ to show the
 * no-data layout instead. Mouse-up and Enter on the list both run the selection handler. The
 * breadcrumb buttons pop a number of pages that depends on flags in NewServiceInfor.
 */
using VelraLio.CustomControls.CustomScrollViewer;
using CydaVia;
using CydaVia.Api;
using BI.Event.Defines;
using CustomerSupport.Faq;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;
using System;
using System.Collections.Generic;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using static CydaVia.MetroEventSource;

namespace CustomerSupport.NewServiceFlow
{
    public partial class ServicePolicyModelPage : Page
    {
        private Api.FaqCategory Category;

        private FaqSubItem CurrentSubItem;
        /// <summary>
        /// An empty value makes Page_Loaded skip the API calls and go straight to the no-data
        /// layout.
        /// </summary>
        private string HashName;
        private CustomerSupportRoot Root;
        private NewServiceInfor NSFInfo;

        public static List<ContentServiceItem> BackServices;

        private readonly string ClassName = "ServicePolicyPage";


        public ServicePolicyModelPage()
        {
            InitializeComponent();

            Root = CustomerSupportRoot.Instance();
            this.FlowDirection = Root.FlowDirection;
            NSFInfo = NewServiceInfor.Instance();
            CurrentSubItem = NSFInfo.SubItem;
            Category = NSFInfo.Category;

            Root.ShowHeaderControl(false);
            // SubItem wins over Category for the question text and HashName, but Category still
            // feeds CategoryHb.
            if (CurrentSubItem == null)
            {
                if (Category != null)
                {
                    HashName = GetHashNameFromUrl(Category.Url);
                    QuestionTb.Text = Category.Name;
                    Question2Tb.Text = Category.Name;
                }
                else
                {
                    HashName = string.Empty;
                    QuestionTb.Text = string.Empty;
                    Question2Tb.Text = string.Empty;
                    // With neither sub-item nor category and NoCategory unset, the category
                    // breadcrumb is swapped for the product-line text.
                    if (!NewServiceInfor.Instance().NoCategory)
                    {
                        CategoryHb.Visibility = Visibility.Collapsed;
                        ProductLineTb.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                QuestionTb.Text = CurrentSubItem.Name;
                Question2Tb.Text = CurrentSubItem.Name;
                HashName = GetHashNameFromUrl(CurrentSubItem.Url);
            }

            // Stays null when Category is null, so the breadcrumb shows nothing.
            CategoryHb.Content = Category?.Name;
            TopPathHb.Content = CustomerSupportPlugin.ModelName;
            SupportArticlesTb.Text = Strings.SupportArticles;

            // Passing true for handledEventsToo lets the wheel reach the handler even after the
            // list's own scrolling marks it handled, so the outer viewer can scroll.
            FAQListLv.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(ListBox_MouseWheel), true);
            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        private void ListBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            var listbox = (ItemsControl)sender;
            
             // A positive Delta means the wheel turned up, so subtracting it moves the view up:
             // offset 300 with Delta 120 becomes 180.
             if (ServicePoliciesSv != null)
                ServicePoliciesSv.ScrollToVerticalOffset(ServicePoliciesSv.VerticalOffset - e.Delta);


        }

        /// <summary>
        /// Returns the text after the last slash: "a/b/c" gives "c", a URL ending in "/" gives "",
        /// and one with no slash comes back whole because LastIndexOf returns -1 and -1 + 1 is 0.
        /// Null or empty input gives "".
        /// </summary>
        public static string GetHashNameFromUrl(string Url)
        {
            string HashName = string.Empty;
            if (!string.IsNullOrEmpty(Url))
            {
                HashName = Url.Substring(Url.LastIndexOf("/") + 1);
            }
            return HashName;
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Page_Loaded");
            // The progress layout stays up through both requests and is collapsed at the end on
            // every path, because the catch does not rethrow.
            PbLayout.Visibility = System.Windows.Visibility.Visible;
            NoDataLayout.Visibility = Visibility.Collapsed;

            // Becomes true only when some type "2" policy returns a non-empty list, and stays
            // false for no policies or no matching type.
            bool bFAQList = false;
            try
            {
                if (!string.IsNullOrEmpty(HashName))
                {
                    var result = await ApiUtility.GetResults<ServicePolicy>(new GetServicePolicy(HashName));
                    // A null ServicePolicyList throws here, and the catch then falls back to the
                    // no-data layout.
                    foreach (var item in result.ServicePolicyList)
                    {
                        if (((ServicePolicyItem)item).Type == "2")
                        {
                            // Each matching policy makes its own request, and every non-empty
                            // result replaces the ItemsSource, so the last one is shown.
                            var FAQList = await ApiUtility.GetResults<List<ServicePolicyDetailItem>>(new GetServicePolicyDetail(((ServicePolicyItem)item).id, ((ServicePolicyItem)item).Type, "1", "10"));

                            if(FAQList.Count == 0)
                            {
                                HideFAQ();
                            }
                            else
                            {
                                bFAQList = true;
                                FAQListLv.ItemsSource = FAQList;
                                FAQListLv.Visibility = Visibility.Visible;
                                if (FAQList.Count > 0)
                                {
                                    // The container may not be generated yet, so Focus is skipped
                                    // when ContainerFromIndex returns null.
                                    FAQListLv.SelectedIndex = 0;
                                    (FAQListLv.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem)?.Focus();
                                }
                            }
                        }
                    }

                    if (bFAQList == false)
                        HideFAQ();
                }
                else
                {
                    HideFAQ();
                }
            }
            catch (Exception ex)
            {
                Root.Log("Load Faq detail for FAQ device failed!" + ex.Message + ex.StackTrace);
                HideFAQ();
            }

            PbLayout.Visibility = System.Windows.Visibility.Collapsed;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Page_Loaded");
        }
        /// <summary>
        /// Collapses the second question line, its rule, the articles heading and the list, and
        /// shows NoDataLayout in their place.
        /// </summary>
        private void HideFAQ()
        {
            Question2Tb.Visibility = Visibility.Collapsed;
            Question2TbLine.Visibility = Visibility.Collapsed;
            SupportArticlesTb.Visibility = Visibility.Collapsed;
            FAQListLv.Visibility = Visibility.Collapsed;
            NoDataLayout.Visibility = Visibility.Visible;
        }

        private static bool CheckServiceStatus(ContentServiceItem service, bool ShowSN)
        {
            if(string.IsNullOrEmpty(service.Url))
            {
                return true;
            }
            if (service.Status && (!service.Disable))
            {
                return false;
            }
            else if (service.Status && service.Disable && ShowSN)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void FAQListLv_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The null event args are never read; the handler works only from the list's
            // SelectedItem.
            FAQListListBox_SelectionChanged(sender, null);
        }

        private void FAQListLv_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Enter || e.Key == System.Windows.Input.Key.Return)
            {
                FAQListListBox_SelectionChanged(sender, null);
            }
        }

        private async void FAQListListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox lb = (ListBox)sender;
            if (lb != null && lb.Items.Count >= 1)
            {
                ServicePolicyDetailItem url = lb.SelectedItem as ServicePolicyDetailItem;
                if (url != null)
                {
                    var Uri = url.Url;
                    string strFAQId = FAQUtils.GetFAQId(Uri);
                    Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "FAQ_Device_" + strFAQId, BI_BEHAVIOR.Click, BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN);
                    
                    // Clearing the selection before launching lets the same article be picked
                    // again; if the handler runs again, SelectedItem is null and it does nothing.
                    lb.SelectedIndex = -1;
                    // LaunchUriAsync returns false when no handler opens the URI, and the
                    // server-no-response dialog is shown in that case.
                    bool bLaunched = await Windows.System.Launcher.LaunchUriAsync(new Uri(Uri));
                    if (bLaunched == false)
                    {
                        await MsgDialogCreator.ShowServerNoRespDialog();
                    }
                    // Recorded whether or not the launch succeeded.
                    NSFInfo.LastFAQItem = url;

                    MetroEventSource.Log.FunctionInner(this.ClassName, "Click the item" + url.Title, "FAQListListBox_SelectionChanged");
                }
            }

        }

        private void TopPathHb_Click(object sender, RoutedEventArgs e)
        {
            // Pops one page more when EnableModelSelection is set, 3 instead of 2.
            if (NewServiceInfor.EnableModelSelection)
            {
                Root.NavigateBack(3);
            }
            else
            {
                Root.NavigateBack(2);
            }
        }
        private void OperationHb_Click(object sender, RoutedEventArgs e)
        {
            // NoCategory adds one page to the pop, 2 instead of 1, as this page was reached
            // without the category step.
            if (NSFInfo.NoCategory)
            {
                Root.NavigateBack(2);
            }
            else
            {
                Root.NavigateBack(1);
            }
        }
        private void ProductLineHb_Click(object sender, RoutedEventArgs e)
        {
            Root.NavigateBack(1);
        }

    }
}
