/*
 * Shows FAQ articles and contact options for the product line, category and FAQ sub-item held in
 * the shared NewServiceInfor singleton. The constructor picks the sub-item or, failing that, the
 * category, takes a hash name from the last segment of its URL and fills the header text.
 * Page_Loaded uses that hash name to request a service policy, fills the article list from a type
 * "2" entry at position 0 and the contact list from a type "3" entry or a type "2" entry at
 * position 2, then makes a separate contact-service request if no type "3" entry started one. List
 * clicks and key presses launch URLs, open chat after login or navigate, and the breadcrumb
 * buttons step back by counts that depend on flow flags.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.MemberCenter;
using CydaVia.Params;
using CydaVia.Params.CountryParams;
using BI.Event.Defines;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;

namespace CustomerSupport.NewServiceFlow
{
    /// <summary>
    /// ServicePolicyPage.xaml 的交互逻辑
    /// </summary>
    public partial class ServicePolicyPage : Page
    {
        /// <summary>
        /// Tag passed to the FunctionInAndOut and FunctionInner trace calls so their entries can be
        /// attributed to this page.
        /// </summary>
        private readonly string ClassName = "ServicePolicyPage";
        private FaqCategory Category;
        /// <summary>
        /// 用于备份当前选择的FAQ子项目
        /// </summary>
        private FaqSubItem CurrentSubItem;
        private ProductLineItem ProductLine;
        /// <summary>
        /// Key sent to GetServicePolicy; when it is empty, Page_Loaded skips the policy request and
        /// hides the FAQ area.
        /// </summary>
        private string HashName;
        private readonly CustomerSupportRoot Root;
        /// <summary>
        /// Shared flow state: the constructor reads SubItem, Category, CurrentProductLine and
        /// NoCategory from it, Page_Loaded reads the product line id, and opening an article writes
        /// LastFAQItem back.
        /// </summary>
        private NewServiceInfor NSFInfo;

        /// <summary>
        /// Static, so it holds the filtered contact list from the most recent load of any instance
        /// of this page; it is set in both places where the contact-service list is bound.
        /// </summary>
        public static List<ContentServiceItem> BackServices;



        public ServicePolicyPage()
        {
            InitializeComponent();
            Root = CustomerSupportRoot.Instance();
            FlowDirection = Root.FlowDirection;

            NSFInfo = NewServiceInfor.Instance();
            CurrentSubItem = NSFInfo.SubItem;
            ProductLine = NSFInfo.CurrentProductLine;
            Category = NSFInfo.Category;
            // The sub-item takes precedence: when set, its name and URL drive the headers and hash
            // name. Otherwise the category's are used, and with neither the question header is
            // hidden and the hash name left empty.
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
                    QuestionTb.Visibility = Visibility.Hidden;
                    Question2Tb.Text = string.Empty;

                    // With no category and the NoCategory flag off, the product line appears as
                    // plain text instead of as the clickable breadcrumb.
                    if (!NewServiceInfor.Instance().NoCategory)
                    {
                        ProductLineHb.Visibility = Visibility.Hidden;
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
            TopPathHb.Content = Strings.SelectYourProduct_Text;
            OperationHb.Content = Strings.SelectProductSeriesProduct_Text;
            ProductLineHb.Content = ProductLine.Name;
            ProductLineTb.Text = ProductLine.Name;
            SupportArticlesTb.Text = Strings.SupportArticles;

            // Registering with handledEventsToo set to true lets this handler run even after the
            // list's own scrolling has marked the wheel event handled, so the wheel also scrolls
            // the outer ServicePoliciesSv.
            QuestionLv.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(ListBox_MouseWheel), true);

            CustomerSupportRoot.SetLanguageDisplay(this);
        }

        private void ListBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            System.Windows.Controls.ItemsControl listView = (ItemsControl)sender;
            if (ServicePoliciesSv != null)
            {
                // Delta is positive when the wheel rolls away from the user, so subtracting it
                // scrolls up: an offset of 300 with a Delta of 120 becomes 180.
                ServicePoliciesSv.ScrollToVerticalOffset(ServicePoliciesSv.VerticalOffset - e.Delta);
            }
        }

        /// <summary>
        /// Returns the text after the last "/": "a/b/c" gives "c", a URL with no slash gives the
        /// whole string because LastIndexOf returns -1 and -1 + 1 is 0, and a trailing slash gives
        /// an empty string. A null or empty URL also gives an empty string.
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
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.InFunction, "Page_Loaded");

            ContactServiceListBox.IsEnabled = true;
            PbLayout.Visibility = Visibility.Visible;
            NoDataLayout.Visibility = Visibility.Hidden;
            // Set before the count check, so once the type "3" request returns, even with no
            // services, the fallback request below is skipped; if that request throws first, the
            // flag stays false and the fallback tries again.
            bool bContentServiceList = false;
            try
            {
                if (!string.IsNullOrEmpty(HashName))
                {
                    var Result = await ApiUtility.GetResults<ServicePolicy>(
                        new GetServicePolicy(HashName));
                    // Counts every policy entry whatever its type, so the checks for 0 and 2 below
                    // refer to positions in ServicePolicyList, not to the order among type "2"
                    // entries.
                    int Index = 0;
                    foreach (ServicePolicyItem item in Result.ServicePolicyList)
                    {
                        if (item.Type == "3")
                        {
                            try
                            {
                                var serviceResult = await ApiUtility.GetResults<ContentServiceList>(
                    new GetContentSupport("", "1", NSFInfo.CurrentProductLine.Id));
                                var Service = serviceResult;

                                bContentServiceList = true;
                                if (Service.Services.Count != 0)
                                {
                                    // RemoveAll drops each entry for which CheckServiceStatus
                                    // returns true; the one-on-one item is appended afterwards, so
                                    // it is not filtered.
                                    Service.Services.RemoveAll(It => CheckServiceStatus(It, Service.ShowSn));
                                    AddServiceOneonOne(Service.Services);
                                    ContactServiceTitle.Text = item.Name;
                                    ContactServiceTitle.Visibility = Visibility.Visible;
                                    ContactServiceListBox.ItemsSource = Service.Services;
                                    BackServices = Service.Services;
                                }
                            }
                            catch (Exception ex)
                            {
                                Root.Log("Load service list failed!" + ex.Message + ex.StackTrace);
                            }
                        }
                        else if (item.Type == "2")
                        {
                            // Unlike the type "3" request, a failure here has no inner catch, so
                            // it ends the loop and falls to the outer catch, which hides the FAQ
                            // area while later entries stay unprocessed.
                            var ServicePolicy = await ApiUtility.GetResults<List<ServicePolicyDetailItem>>(
                                    new GetServicePolicyDetail(item.id, item.Type, "1", "10"));
                            if (Index == 0)
                            {
                                SupportArticlesTb.Text = item.Name;
                                SupportArticlesTb.Visibility = Visibility.Visible;
                                QuestionLv.ItemsSource = ServicePolicy;
                                QuestionLv.Visibility = Visibility.Visible;

                                if (ServicePolicy.Count > 0)
                                {
                                    // ContainerFromIndex returns null when the item container has
                                    // not been generated yet, which the null-conditional call
                                    // tolerates; the first article is still selected either way.
                                    QuestionLv.SelectedIndex = 0;
                                    (QuestionLv.ItemContainerGenerator.ContainerFromIndex(0) as ListViewItem)
                                        ?.Focus();
                                }
                            }
                            // A type "2" entry at position 2 fills the contact list with its
                            // detail items instead of the article list, and only when it returned
                            // any.
                            if (Index == 2)
                            {
                                if (ServicePolicy.Count != 0)
                                {
                                    ContactServiceTitle.Text = item.Name;
                                    ContactServiceTitle.Visibility = Visibility.Visible;
                                    ContactServiceListBox.ItemsSource = ServicePolicy;
                                    ContactServiceListBox.Visibility = Visibility.Visible;
                                }
                            }
                        }
                        Index++;
                    }
                }
                else
                {
                    HideFAQ();
                }
            }
            catch (Exception ex2)
            {
                // Any failure in the policy stage hides the FAQ area, but execution continues to
                // the contact-service fallback below.
                Root.Log("Load Faq detail and service policy failed!" + ex2.Message + ex2.StackTrace);
                HideFAQ();
            }

            // Reached when no type "3" entry was processed, including when the hash name was empty
            // or the policy request failed.
            if (!bContentServiceList)
            {
                try
                {
                    var serviceResult = await ApiUtility.GetResults<ContentServiceList>(
        new GetContentSupport("", "1", NSFInfo.CurrentProductLine.Id));
                    var Service = serviceResult;
                    bContentServiceList = true;
                    if (Service.Services.Count != 0)
                    {
                        Service.Services.RemoveAll(It => CheckServiceStatus(It, Service.ShowSn));
                        AddServiceOneonOne(Service.Services);
                        // Only in this fallback path, and only for zh-Hant-TW, is a fixed title
                        // set; the title's visibility is not changed here.
                        if (RegionCode.CurrentRegion.Bcp47LangCode == "zh-Hant-TW")
                        {
                            ContactServiceTitle.Text = "聯絡我們";
                        }
                        ContactServiceListBox.ItemsSource = Service.Services;
                        BackServices = Service.Services;
                    }
                }
                catch (Exception ex)
                {
                    Root.Log("Load service list failed!"+ex.Message + ex.StackTrace);
                }
            }
            // Both stages catch their own exceptions, so the progress layout is hidden after the
            // load whether or not the requests succeeded.
            PbLayout.Visibility = Visibility.Hidden;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.OutFunction, "Page_Loaded");
        }


        /// <summary>
        /// Appends a one-on-one expert item in zh-Hans-CN for a fixed set of product-line ids; its
        /// GlobalName of OneOnOne routes a click on it to the branch that launches its URL and
        /// sends the Remote1on1 event.
        /// </summary>
        private void AddServiceOneonOne(List<ContentServiceItem> Services)
        {
            if (RegionCode.Current == "zh-Hans-CN")
            {
                ContentServiceItem contentServiceItem = new ContentServiceItem
                {
                    Url = "https://www.vendor.example/store/product-1641133917.html",
                    Name = Strings.Expert1v1Title,
                    GlobalName = OneOnOne,
                    Description = Strings.Expert1v1Message,
                    Status = true,
                    Disable = false
                };
                var ProductLine = NewServiceInfor.Instance().CurrentProductLine;
                // Any other id, or any other region, leaves the list unchanged.
                if (ProductLine.Id == "155" || ProductLine.Id == "1464" || ProductLine.Id == "2696" || ProductLine.Id == "1618" || ProductLine.Id == "4313" || ProductLine.Id == "4390" || ProductLine.Id == "4005")
                {
                    Services.Add(contentServiceItem);
                }
            }
        }

        /// <summary>
        /// Hides only the question heading and the article section; the contact list and its title
        /// are left as they are.
        /// </summary>
        private void HideFAQ()
        {
            Question2Tb.Visibility = Visibility.Hidden;
            Question2TbLine.Visibility = Visibility.Hidden;
            SupportArticlesTb.Visibility = Visibility.Hidden;
            QuestionLv.Visibility = Visibility.Hidden;
        }



        /// <summary>
        /// Returns true for services to remove. Traced: an empty Url is removed; Status true with
        /// Disable false is kept; Status true with Disable true is kept only when ShowSN is true;
        /// Status false is removed.
        /// </summary>
        private static bool CheckServiceStatus(ContentServiceItem service, bool ShowSN)
        {
            if (string.IsNullOrEmpty(service.Url))
            {
                return true;
            }
            if (((service.Status && (!service.Disable))))
            {
                return false;
            }
            if (((service.Status && service.Disable)) & ShowSN)
            {
                return false;
            }
            return true;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clicking forwards to the selection handler with null event arguments, which the handler
        /// never reads.
        /// </summary>
        private void Sevice1LB_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Service1ListBox_SelectionChanged(sender, null);

        }

        /// <summary>
        /// Enter or Space opens the article here, while the contact list below reacts to Enter
        /// only.
        /// </summary>
        private void Sevice1LB_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                Service1ListBox_SelectionChanged(sender, null);
            }
        }

        private async void Service3ListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            await Service3ListBox_SelectionChanged(sender, null);

        }

        private async void Service3ListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                await Service3ListBox_SelectionChanged(sender, null);
            }
        }
        private static readonly string OneOnOne = "OneOnOne";
        /// <summary>
        /// Dispatches on GlobalName: chat (also when GlobalName is empty), mail, call and
        /// one-on-one have their own branches, and anything else launches the item's URL. The try
        /// block keeps a thrown exception from leaving the list disabled.
        /// </summary>
        private async Task Service3ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listView = (ListBox)sender;
            if ((listView != null) && (listView.Items.Count >= 1))
            {
                var selectedService = listView.SelectedItem as ContentServiceItem;
                if (selectedService != null)
                {

                    // Disabling the list keeps repeated clicks or Enter presses from starting a
                    // second launch while one is awaited. It is enabled again at the end, even
                    // when a branch throws.
                    listView.IsEnabled = false;
                    try
                    {

                    if (string.IsNullOrEmpty(selectedService.GlobalName) || "Chat".Equals(selectedService.GlobalName) || "chat".Equals(selectedService.GlobalName))
                    {
                        Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA_Chat_" + ProductLine.GlobalName, BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1);
                        // The platform parameter is appended with "&", and this URL is stored as
                        // OnlineChatUrl first, so it remains in place if the sign-in URL request
                        // below fails.
                        var BaseUrl = selectedService.Url + "&platform=TALDENO_WIN";
                        NewServiceInfor.Instance().OnlineChatUrl = BaseUrl;
                        CustomerSupportRoot.LogS("Base URL " + BaseUrl);
                        // Login state is checked again after the dialog call, and the chat page is
                        // opened only if the user is then logged in; otherwise only the stored
                        // base URL remains.
                        if (!Root.IsLogin())
                        {
                            Root.ShowLoginDialog("");
                        }

                        if (Root.IsLogin())
                        {
                            try
                            {
                                string finalUrl;
                                var SsoApi = BriveriaSsoLoginManager.GetInstance();
                                // zh-Hans-CN uses a separate sign-in URL method; if either call
                                // throws, the error is logged and navigation still proceeds with
                                // the base URL.
                                if (RegionCode.Current == "zh-Hans-CN")
                                {
                                    finalUrl = await SsoApi.GetSSOCnLoginURL(Root.CusId(), Root.Ticket(), BaseUrl);
                                }
                                else
                                {
                                    finalUrl = await SsoApi.GetSSOLoginURL(Root.CusId(), Root.Ticket(), BaseUrl, "");
                                }
                                NewServiceInfor.Instance().OnlineChatUrl = finalUrl;

                            }
                            catch (Exception ex)
                            {
                                Root.LogException(ex, "GetSSOLoginURL for onlinechat");
                            }

                            Root.NavigateToPageForChild(Root.ContactOnlineChatPath, Root.NSFServicePolicy2BackPath);
                        }
                    }
                    else if ("Mail".Equals(selectedService.GlobalName))
                    {
                        Root.Log("Click Mail to Briveria");

                        await Root.LoadEMail(Root.ContactBriveriaNewLobby_BPath, Root.NSFTopPage, "Customer_contactBRIVERIA_mailus_web");
                    }
                    else if ("Call".Equals(selectedService.GlobalName))
                    {
                        // An invalid or missing Url makes the Uri constructor throw, which the
                        // outer catch logs before the list is re-enabled.
                        Uri u = new Uri(selectedService.Url);
                        if (RegionCode.Current == "de-DE")
                        {
                            u = new Uri("https://www.vendor.example/de/support/callus");
                        }
                        // For ja, id and vi no URL is launched; the page navigates to the express
                        // code page instead, and the event is still sent below.
                        if (RegionCode.Current == "ja" || RegionCode.Current == "id" || RegionCode.Current == "vi")
                        {
                            u = null;
                            Root.NavigateToPageForChild(Root.ContactExpressCodePath, Root.NSFServicePolicyBackPath);
                        }

                        // LaunchUriAsync returns false when no launch took place, which shows the
                        // server-no-response dialog.
                        if (u != null && !await Windows.System.Launcher.LaunchUriAsync(u))
                        {
                            await MsgDialogCreator.ShowServerNoRespDialog();
                        }
                        Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA_callus_web", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1);
                    }
                    else if (OneOnOne.Equals(selectedService.GlobalName))
                    {
                        if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(selectedService.Url)))
                        {
                            await MsgDialogCreator.ShowServerNoRespDialog();
                        }
                        Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_contactBRIVERIA_Remote1on1", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1);
                    }
                    else
                    {
                        if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(selectedService.Url)))
                        {
                            await MsgDialogCreator.ShowServerNoRespDialog();
                        }
                    }

                    }
                    catch (Exception ex3)
                    {
                        Root.LogException(ex3, "Service3ListBox_SelectionChanged");
                    }
                    finally
                    {
                        listView.IsEnabled = true;
                    }

                    MetroEventSource.Log.FunctionInner(ClassName, selectedService.Name, "Service3ListBox_SelectionChanged");
                }
            }
        }

        /// <summary>
        /// Opens the selected article in the default handler, logs it and records it as the last
        /// FAQ item.
        /// </summary>
        private async void Service1ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listView = (ListBox)sender;
            if ((listView != null) && (listView.Items.Count >= 1))
            {
                var selectedService = listView.SelectedItem as ServicePolicyDetailItem;
                if (selectedService != null)
                {
                    listView.IsEnabled = false;
                    try
                    {
                        // Clearing the selection lets the same article be chosen again; the
                        // SelectionChanged this raises finds no selected item and returns early,
                        // while the captured selectedService is still used below.
                        listView.SelectedIndex = -1;

                        if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(selectedService.Url)))
                        {
                            await MsgDialogCreator.ShowServerNoRespDialog();
                        }
                        Root.Log("Load NSF FAQ Url" + selectedService.Title);
                        Root.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, $"Customer_contactBRIVERIA_Article_{selectedService.Url}", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3", string.Empty, 1);
                        // Recorded even when the launch reported failure, but not when an
                        // exception was thrown earlier in the block.
                        NSFInfo.LastFAQItem = selectedService;
                    }
                    catch (Exception ex77)
                    {
                        Root.LogException(ex77, "Load NSF FAQ Url");
                    }
                    finally
                    {
                        listView.IsEnabled = true;
                    }
                }

            }
        }

        /// <summary>
        /// Steps back three pages when EnableModelSelection is set and two otherwise.
        /// </summary>
        private void TopPathHb_Click(object sender, RoutedEventArgs e)
        {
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
            // Steps back two pages when the flow has no category and one otherwise.
            Root.NavigateBack(NSFInfo.NoCategory ? 2 : 1);
        }

        private void ProductLineHb_Click(object sender, RoutedEventArgs e)
        {
            Root.NavigateBack(1);
        }
    }
}
