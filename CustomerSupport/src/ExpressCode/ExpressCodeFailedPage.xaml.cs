/*
 * Code-behind for a page that lists contact-support options. On load it fills the list from
 * ServicePolicyPage.BackServices, leaving out Call entries. If that gives nothing, it fetches the
 * list from the server and filters it. Picking an entry by selection, Enter/Space or mouse-up runs
 * one handler that branches on GlobalName: chat logs the user in and navigates to the chat page,
 * Mail opens the e-mail flow, and the rest launch a URL. State is shared through the per-page
 * BackServices list and the CustomerSupportRoot singleton held in Root.
 */
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.MemberCenter;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CustomerSupport.NewServiceFlow;
using CustomerSupport.NewServiceFlow.Api;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CustomerSupport.ExpressCode
{
    public partial class ExpressCodeFailedPage : Page
    {
        private CustomerSupportRoot Root;
        /// <summary>
        /// Entries shown in the list. It starts empty, is filled in Page_Loaded, and
        /// RetryGetService may replace it as a whole.
        /// </summary>
        private List<ContentServiceItem> BackServices = new List<ContentServiceItem>();
        private static readonly string ClassName = nameof(ExpressCodeFailedPage);

        public ExpressCodeFailedPage()
        {
            InitializeComponent();
            this.Root = CustomerSupportRoot.Instance();
            Root.ShowHeaderControlExpressCode(true);
        }

        private async void ContactSupportListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ListBox listBox = sender as ListBox;
            if (listBox != null && listBox.Items.Count >= 1
                && (listBox.SelectedItem is ContentServiceItem item))
            {
                // Clearing the selection lets the same entry be picked again. Doing so raises
                // SelectionChanged once more, but SelectedItem is then null, so the pattern check
                // above skips that nested call.
                listBox.SelectedIndex = -1;
                // The list stays disabled while the branch below awaits, so further clicks can't
                // start a second action. It is re-enabled only after the branch completes.
                listBox.IsEnabled = false;
                // A null or empty GlobalName is handled the same as chat.
                if (string.IsNullOrEmpty(item.GlobalName) ||
                    (item.GlobalName == "Chat" || item.GlobalName == "chat"))
                {
                    Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT
                    , "Customer_contactBRIVERIA_callus_ExpressCode_Form_OnlineChat"
                    , BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3");
                    string URL = item.Url + "&platform=TALDENO_WIN";
                    // The plain chat URL is stored before the SSO step, so the chat page still
                    // gets a URL if the SSO call throws.
                    NewServiceInfor.Instance().OnlineChatUrl = URL;
                    CustomerSupportRoot.LogS("Base URL " + URL);

                    // Login state is checked again after the dialog. If the user is still not
                    // logged in, no navigation happens.
                    if (!Root.IsLogin())
                        Root.ShowLoginDialog("");
                    if (Root.IsLogin())
                    {
                        try
                        {
                            BriveriaSsoLoginManager ssoLoginMgr = BriveriaSsoLoginManager.GetInstance();
                            // The zh-Hans-CN region calls a separate SSO method. Both branches
                            // overwrite OnlineChatUrl with the URL returned for this customer id
                            // and ticket.
                            if (CountryParams.RegionCode.Current == "zh-Hans-CN")
                            {
                                string ssoUrl = await ssoLoginMgr.GetSSOCnLoginURL(Root.CusId(), Root.Ticket(), URL);
                                NewServiceInfor.Instance().OnlineChatUrl = ssoUrl;
                            }
                            else
                            {
                                string ssoUrl = await ssoLoginMgr.GetSSOLoginURL(Root.CusId(), Root.Ticket(), URL);
                                NewServiceInfor.Instance().OnlineChatUrl = ssoUrl;
                            }

                        }
                        catch (Exception ex)
                        {
                            Root.LogException(ex, "GetSSOLoginURL for onlinechat");
                        }

                        Root.NavigateToPageForChild(Root.ContactOnlineChat2Path, Root.ContactExpressCodeFailPath);
                    }
                }
                else if (item.GlobalName == "Mail")
                {
                    Root.Log("Click Mail to Briveria");
                    await Root.LoadEMail(Root.ContactExpressCodeFailPath, Root.NSFTopPage, "Customer_contactBRIVERIA_callus_ExpressCode_Form_Email");
                }
                else if (item.GlobalName == "Call")
                {
                    var callBriveriaUrl = new Uri(item.Url);
                    // Some region codes swap in a fixed regional call-us page. Every other region
                    // keeps the item's own Url.
                    if (CountryParams.RegionCode.Current == "ja")
                    {
                        callBriveriaUrl = new Uri("https://www.vendor.example/jp/support/callus");
                    }
                    else if (CountryParams.RegionCode.Current == "id")
                    {
                        callBriveriaUrl = new Uri("https://www.vendor.example/id/support/callus");
                    }
                    else if (CountryParams.RegionCode.Current == "vi")
                    {
                        callBriveriaUrl = new Uri("https://www.vendor.example/vn/support/callus");
                    }
                    else if (CountryParams.RegionCode.Current == "de-DE")
                    {
                        callBriveriaUrl = new Uri("https://www.vendor.example/de/support/callus");
                    }
                    // LaunchUriAsync returns false when the URI could not be launched, and that
                    // case shows the no-response dialog. The BI event below is sent in either
                    // case.
                    if (!await Windows.System.Launcher.LaunchUriAsync(callBriveriaUrl))
                    {
                        await MsgDialogCreator.ShowServerNoRespDialog();
                    }

                    Root.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT
                    , "Customer_contactBRIVERIA_callus_web"
                    , BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3");
                }
                else
                {
                    if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(item.Url)))
                    {
                        await MsgDialogCreator.ShowServerNoRespDialog();
                    }
                }
                listBox.IsEnabled = true;

                // Logs the chosen item's Name against this handler after the action finishes.
                MetroEventSource.Log.FunctionInner(ClassName, item.Name, nameof(ContactSupportListBox_SelectionChanged));
            }

        }

        /// <summary>
        /// Enter and Space re-run the selection handler with null args. That handler reads only the
        /// sender's SelectedItem, so nothing happens unless an item is currently selected.
        /// </summary>
        private void ContactSupportListBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                ContactSupportListBox_SelectionChanged(sender, null);
            }
        }

        private void ContactSupportListBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ContactSupportListBox_SelectionChanged(sender, null);
        }

        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Copies references from the list kept by ServicePolicyPage and skips entries whose
            // GlobalName is Call.
            if (ServicePolicyPage.BackServices != null)
                ServicePolicyPage.BackServices.ForEach(item => { if (item.GlobalName != "Call") { BackServices.Add(item); } }); // remove Call service

            #region retry get services
            // The server is queried only when nothing usable came from ServicePolicyPage.
            if (BackServices.Count == 0)
            {
                await RetryGetService();
            }
            #endregion retry get services

            // If the retry failed or left the list empty, ItemsSource is never set and the list
            // shows nothing.
            if (BackServices.Count != 0)
            {
                ContactSupportListBox.ItemsSource = BackServices;
            }
        }

        /// <summary>
        /// Used as a RemoveAll predicate, so true means drop the service. A service is kept only
        /// when its Url is non-empty, it is not Call, and Status is true with either Disable false,
        /// or Disable true while ShowSN is true. Example: Status=true, Disable=true, ShowSN=false
        /// matches neither false-return, so it is dropped.
        /// </summary>
        static bool CheckServiceStatus(ContentServiceItem service, bool ShowSN)
        {
            if (string.IsNullOrEmpty(service.Url))
                return true;
            if (service.GlobalName == "Call")
                return true;
            // On bools, & evaluates both operands, so the result is the same as &&.
            if ((service.Status & !service.Disable))
                return false;
            if ((service.Status && service.Disable) && ShowSN)
                return false;
            return true;
        }

        /// <summary>
        /// Requests the service list for the current product line. If the response has entries,
        /// they are filtered with CheckServiceStatus and BackServices is replaced by the filtered
        /// list, which may itself end up empty.
        /// </summary>
        private async System.Threading.Tasks.Task RetryGetService()
        {
            #region retry get services
            try
            {
                ContentServiceList Service = await ApiUtility.GetResults<ContentServiceList>(new GetContentSupport("", "1", CustomerSupport.NewServiceFlow.NewServiceInfor.Instance().CurrentProductLine.Id, null));
                if (Service.Services.Count != 0)
                {
                    Service.Services.RemoveAll(It => CheckServiceStatus(It, Service.ShowSn));
                    BackServices = Service.Services;
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged, including the NullReferenceException raised if the
                // response or its Services is null. BackServices then keeps its earlier empty
                // contents.
                Root.Log("Load service list failed!" + ex.Message + ex.StackTrace);
            }
            #endregion  retry get services
        }
    }
}
