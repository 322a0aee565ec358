/*
 * Routes navigation requests either to a child plugin or to a customer-support page shown in
 * ContentFrame, and talks to the host window through Plugin.EventRequestPluginDataInvoke. Plugin
 * names are checked first; only when none matches is the path upper-cased and looked up in a table
 * of page keys. The NSFTopPage and MaintenancePage fields are set by some keys and reused by later
 * "B_" and sub-page keys, so those keys depend on an earlier navigation. The rest sends BI event
 * commands, reads login data from Plugin.UserData, and stores or forwards profile and product
 * updates to subscribed callbacks.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using CustomerSupport.Faq;
using CustomerSupport.NewServiceFlow;
using CustomerSupport.MaintenanceService;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using system = VelraLio;
using CustomerSupport.Utils;
using CydaVia;
using VelraLio;
using CustomerSupport.ExpressCode;
using VelraLio.CustomControls.QuickTips;
using BI.Event.Defines;
using BI.Event;
using CydaVia;

namespace CustomerSupport
{
    /// <summary>
    /// Interaction logic for CustomerSupportRoot.xaml
    /// </summary>
    public partial class CustomerSupportRoot
    {
        /// <summary>
        /// Matches RelativePath twice. The first match is exact and case-sensitive against each
        /// child plugin's name; a hit activates that plugin and returns. Otherwise the path is
        /// upper-cased and matched against the page keys in the switch. BasePath never picks the
        /// page: it only decides whether the host is asked to switch to the main UI and, for
        /// plugins, whether the menu selection moves.
        /// </summary>
        public void _HandleNavigationEvent(string BasePath, string RelativePath)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerEnter, "_HandleNavigationEvent");
            CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "Go to " + RelativePath, "_HandleNavigationEvent");

            // Counts plugins in iteration order so SwitchPluginMenu gets the matched plugin's
            // position; a match on the third plugin passes 2.
            int index = 0;
            foreach (IASUSPlugin plugin in Plugin.UIChildPlugins)
            {
                if (RelativePath == plugin.GetPluginName())
                {
                    // Customer-support pages are hidden before the plugin is activated so that the
                    // plugin's UI is what remains visible.
                    HideCSPages();
                    ActivePlugin(RelativePath);
                    // Only requests that come from the main window or a briveria-support link ask
                    // the host to bring the main UI forward; other callers switch the page without
                    // that request.
                    if (BasePath.StartsWith("MainWindow:") || BasePath.StartsWith("briveria-support:"))
                    {
                        dynamic m = new JObject();
                        m.Command = "SwitchMainUI";
                        m.Version = "1.0.0.0";
                        Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", m, EventReceivePluginData);
                        // Only a briveria-support link moves the plugin menu selection, since
                        // other sources are expected to have set it already.
                        if (BasePath.StartsWith("briveria-support:"))
                        {
                            SwitchPluginMenu(index);
                        }
                        // PageLevel is reset only in this branch; a plugin reached from any other
                        // BasePath leaves PageLevel unchanged.
                        PageLevel = 0;


                    }
                    // Returning here skips the page switch below and the closing trace entry for
                    // every plugin match.
                    return;
                }
                index++;
            }

            if (QuickTipsForCustomerSupport)
            {
                this.CSTips.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Same host request as in the plugin branch, but no plugin menu selection is changed
            // for page keys.
            if (BasePath.StartsWith("MainWindow:") || BasePath.StartsWith("briveria-support:"))
            {
                dynamic m = new JObject();
                m.Command = "SwitchMainUI";
                m.Version = "1.0.0.0";
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", m, EventReceivePluginData);
            }
            // These preparation steps run for every non-plugin path, including the empty key and
            // unknown keys, before the switch decides what to load.
            ShowFunctionFail(false);
            PrepareShowCSPage();
            // Upper-casing with the culture held in enCultureInfo, instead of the thread's current
            // culture, makes keys case-insensitive; "faq2" becomes "FAQ2" and opens FAQ2Page.
            var relativepath = RelativePath.ToUpper(enCultureInfo);
            // Every page key starts at level 1; keys that end in LoadCSHomePage set it back to 0.
            PageLevel = 1;

            switch (relativepath)
            {
                case ("CONTACTASUSICRLOBBYPAGE"):
                case ("ICR"):
                case ("NSF"):
                case ("NEWSERVICEPAGE"):
                    // These four keys build a new NSFHomePage each time and keep it in NSFTopPage,
                    // which the NSF, online-chat and service-policy keys below work on.
                    ShowHeaderControlNSF(false);
                    NSFTopPage = new NSFHomePage();
                    ContentFrame.Navigate(NSFTopPage);
                    break;
                // Navigates back to the existing NSFTopPage rather than creating one, so the state
                // built up in that page is kept.
                case ("B_NEWSERVICEPAGE"):
                    ShowHeaderControlNSF(false);
                    ContentFrame.Navigate(NSFTopPage);
                    break;
                case ("MODELSELECTIONPAGE"):
                    // This key and the NSF-related keys after it delegate to NSFTopPage and do
                    // nothing when no NSF page has been created yet.
                    if (null != NSFTopPage) { NSFTopPage.LoadModelSelectionPage(); }
                    break;
                case ("SUPPORTCATEGORYPAGE"):
                    if (null != NSFTopPage) { NSFTopPage.LoadSupportCategoryPage(); }
                    break;
                case ("SERVICEPOLICYPAGE"):
                    if (null != NSFTopPage) { NSFTopPage.LoadServicePolicyPage(); }
                    break;
                case ("B_SERVICEPOLICYPAGE"):
                    // B_SERVICEPOLICYPAGE only brings the NSF page back into the frame, while
                    // B_SERVICEPOLICYPAGE2 reloads the service policy page inside it without
                    // navigating.
                    if (null != NSFTopPage) { ContentFrame.Navigate(NSFTopPage); }
                    break;
                case ("B_SERVICEPOLICYPAGE2"):
                    if (null != NSFTopPage) { NSFTopPage.LoadServicePolicyPage(); }
                    break;


                /**在线支援*/

                case ("ONLINECHATLOBBYPAGE"):
                    // The chat lobby key reuses the model selection loader of the NSF page.
                    if (null != NSFTopPage) { NSFTopPage.LoadModelSelectionPage(); }
                    break;
                case ("ONLINECHAT"):
                    if (null != NSFTopPage) { NSFTopPage.LoadOnlineChatPage(); }
                    break;
                case ("ONLINECHAT2"):
                    // Unlike ONLINECHAT, this variant first puts NSFTopPage back into ContentFrame
                    // and then loads the chat page inside it.
                    if (null != NSFTopPage)
                    {
                        ContentFrame.Navigate(NSFTopPage);
                        NSFTopPage.LoadOnlineChatPage();
                    }
                    break;

                /**发送-EMAIL*/
                case ("MAIL"):
                    // The email page receives this root object as its constructor argument.
                    ContentFrame.Navigate(new CustomerSupportEMailPage(this));
                    break;
                /**快速代码*/
                case ("EXPRESSCODEINFO"):
                    ContentFrame.Navigate(new ExpressCodeInfoPage());
                    break;
                case ("EXPRESSCODEFAILPATH"):
                    ContentFrame.Navigate(new ExpressCodeFailedPage());
                    break;
                case ("EXPRESSCODEDISPAGE"):
                    ContentFrame.Navigate(new ExpressCodeDisPage());
                    break;
                case ("RM"):
                    // RM, RC, MAINTENANCESERVICEPAGE and MAINTENANCESERVICECENTERPAGE each build a
                    // fresh NMaintenanceServicePage and keep it in MaintenancePage. RC calls
                    // ChangeToRC before navigating, while the service-center key navigates first
                    // and then calls SwitchTabControlasRC.
                    MaintenancePage = new NMaintenanceServicePage(this);
                    ContentFrame.Navigate(MaintenancePage);
                    break;
                case ("RC"):
                    MaintenancePage = new NMaintenanceServicePage(this);
                    MaintenancePage.ChangeToRC();
                    ContentFrame.Navigate(MaintenancePage);

                    break;

                case ("MAINTENANCESERVICEPAGE"):
                    MaintenancePage = new NMaintenanceServicePage(this);
                    ContentFrame.Navigate(MaintenancePage);
                    break;
                case ("B_REPAIREPROGRESSPAGE"):

                    // Works on the MaintenancePage stored by one of the maintenance keys above
                    // rather than creating a new one.
                    MaintenancePage.ReloadProgressPage();
                    break;
                case ("MAINTENANCESERVICECENTERPAGE"):
                    MaintenancePage = new NMaintenanceServicePage(this);
                    ContentFrame.Navigate(MaintenancePage);
                    MaintenancePage.SwitchTabControlasRC();
                    break;
                case ("FAQPAGEOLD"):
                    ShowHeaderControlForFAQ2Welcome();
                    var faqp = new CustomerSupport.Faq.FAQPage();
                    ContentFrame.Navigate(faqp);
                    break;
                case ("FAQ2PAGE"):
                case ("FAQ2"):
                    ShowHeaderControlForFAQ2Welcome();
                    var faq2Page = new FAQ2Page();
                    ContentFrame.Navigate(faq2Page);
                    break;
                case ("FAQPAGE"):
                case ("FAQ"):
                case ("FAQ2WELCOME"):
                    ShowHeaderControlForFAQ2Welcome();
                    // With no child plugins, the button menu is shown and SecondGridRow is raised
                    // to Z-index 3 before the welcome page is loaded.
                    if (Plugin.UIChildPlugins.Count == 0)
                    {
                        ShowCSButtonMenu(true);
                        SecondGridRow.SetValue(Panel.ZIndexProperty, 3);
                    }
                    var faqWelcomePage = new FAQWelcomePage();
                    ContentFrame.Navigate(faqWelcomePage);
                    break;
                case ("MYASUSFAQPAGE"):
                    ShowHeaderControlForFAQ2Welcome();
                    var faqmyasus = new MyASUSFAQPage();
                    ContentFrame.Navigate(faqmyasus);
                    break;
                case ("SERVICEPOLICYMODELPAGE"):
                    ServicePolicyModelPage spm = new ServicePolicyModelPage();
                    ContentFrame.Navigate(spm);
                    break;
                case ("B_CUSTOMERSUPPORTPAGE"):
                    // All three customer-support keys lead to the same home-page reset.
                    LoadCSHomePage();
                    break;

                case ("CUSTOMERSUPPORTPAGE"):
                    LoadCSHomePage();
                    break;
                case ("CUSTOMERSUPPORTPAGECHAT"):
                    LoadCSHomePage();
                    break;
                case ("B_CUSTOMERSUPPORTPAGEFORSWITCH"):
                    // Raises EventBackFromSwith when something is subscribed; otherwise this key
                    // does nothing beyond the preparation steps.
                    if (null != EventBackFromSwith)
                    {
                        EventBackFromSwith();
                    }
                    break;
                case ("SWITCH"):
                    Log(string.Format("Switch {0}", BRIVERIASwitchEnabled));
                    // The home page is loaded only when BRIVERIASwitchEnabled is false; when it is
                    // true, this key changes nothing further.
                    if (!BRIVERIASwitchEnabled)
                    {
                        LoadCSHomePage();
                    }
                    break;
                case ("CUSTOMERSUPPORTEMAILPAGE"):
                case ("LIVECHAT_ROOMPAGERECONNECT"):
                case ("NEWLIVECHAT_ROOMPAGE"):
                case ("RMNEWRESULTPAGE"):
                // These keys, the empty string among them, do nothing after the preparation steps,
                // which keeps them out of the default error logging.
                case (""):
                    break;
                default:
                    // Unknown keys are logged with an error code and fall back to the
                    // customer-support home page.
                    Log(string.Format("maybe error to path '{0}/{1}' ", BasePath, RelativePath));
                    LogError(ErrorCode.CustomerSupportMain_URI_error_01, "wrong path " + BasePath + "  " + RelativePath);
                    LoadCSHomePage();
                    break;
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerLeave, "_HandleNavigationEvent");
        }
        private void LoadCSHomePage()
        {
            // Resets the menu buttons and PageLevel to 0. Without child plugins the FAQ header is
            // shown; otherwise the child-plugin header is shown and the first plugin menu entry,
            // index 0, is selected.
            SetMenuButton();
            PageLevel = 0;
            if (Plugin.UIChildPlugins.Count == 0)
            {
                ShowHeaderControlForFAQ(false);
            }
            else
            {
                ShowHeaderControlForChildPlugin(true);
                SwitchPluginMenu(0);
            }
        }
        private void HandleHamburgerButtonUnClick()
        {
        }

        public void BISendEvent(BI.Event.Defines.BI_SUBJECTS subject, string category, BI.Event.Defines.BI_BEHAVIOR action, BI.Event.Defines.BI_PAGES page, string appid, string label = "", UInt32 count = 1)
        {
            try
            {
                dynamic obj = new JObject();
                obj.Command = "SendBIEvent";
                obj.Version = "1.0.0.0";

                dynamic param = new JArray();
                obj.Parameters = param;

                dynamic biEvent = new JObject();
                biEvent.Subject = (int)subject;
                biEvent.Category = category;
                biEvent.Page = (int)page;
                biEvent.Action = (int)action;
                biEvent.Count = count;

                Log(string.Format("BI: {0} {1}", subject, category));

                param.Add(biEvent);
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", obj, EventReceivePluginData);

            }
            catch (Exception e) { CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "BISendEvent"); Log("Send BI exception: " + e.Message + e.StackTrace); }
        }
        public void BISendEvent(BI.Event.Defines.BI_SUBJECTS subject, string category, BI.Event.Defines.BI_BEHAVIOR action, BI.Event.Defines.BI_PAGES page, uint count = 1)
        {
            try
            {
                // Builds the same single-element SendBIEvent message as the overload above, for
                // callers that pass no appid or label.
                dynamic obj = new JObject();
                obj.Command = "SendBIEvent";
                obj.Version = "1.0.0.0";

                dynamic param = new JArray();
                obj.Parameters = param;

                dynamic biEvent = new JObject();
                biEvent.Subject = (int)subject;
                biEvent.Category = category;
                biEvent.Page = (int)page;
                biEvent.Action = (int)action;
                biEvent.Count = count;

                Log(string.Format("BI: {0} {1}", subject, category));

                param.Add(biEvent);
                Plugin.EventRequestPluginDataInvoke(PluginID, "MainWindow", obj, EventReceivePluginData);

            }
            catch (Exception e) { CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "BISendEvent"); Log("Send BI exception: " + e.Message + e.StackTrace); }
        }


        private string GetPluginDisplayName()
        {
            // Returns the localized app bar title from the string resources.
            return CustomerSupport.Resources.Strings.Strings.CustomerServiceAppBarTitle;
        }

        public bool IsLogin()
        {
            try
            {
                // The user counts as logged in when CusId in Plugin.UserData casts to a non-empty
                // string. Any exception while reading it is logged and yields false.
                if (!string.IsNullOrEmpty((string)Plugin.UserData.CusId))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e) { CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "IsLogin"); }
            return false;
        }

        public string CusId()
        {
            try
            {
                // Returns the customer id as stored; null, empty and failed reads all give the
                // empty string.
                string cusId = (string)Plugin.UserData.CusId;
                if (!string.IsNullOrEmpty(cusId))
                {
                    return cusId;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e) { LogSE(e, "Get Cusid failed"); }
            return "";
        }
        public string Ticket()
        {
            try
            {
                // Same contract as CusId for the Ticket value of Plugin.UserData: the value when
                // non-empty, otherwise the empty string, with failures logged.
                string ticket = (string)Plugin.UserData.Ticket;
                if (!string.IsNullOrEmpty(ticket))
                {
                    return ticket;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception e) { LogSE(e, "Get Ticket failed"); }
            return "";
        }

        private void HandleUserProfileChangedEvent(JObject JsonReceivedData)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerEnter, "HandleUserProfileChangedEvent");
            try
            {
                // Replaces Plugin.UserData with the first element of the message's Parameters
                // array; IsLogin, CusId and Ticket read this stored value. If Parameters is
                // missing or empty, the indexing throws before the assignment, so UserData keeps
                // its previous value and ReceiveUserProfileData is not raised.
                Plugin.UserData = JsonReceivedData["Parameters"][0];
                Log("Save User Profile Data");
                if (null != ReceiveUserProfileData)
                {
                    ReceiveUserProfileData();
                }
            }
            catch (Exception ex) { CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HandleUserProfileChangedEvent"); }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerLeave, "HandleUserProfileChangedEvent");
        }


        private void HandleUserProductsChangedEvent(JObject JsonReceivedData)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerEnter, "HandleUserProductsChangedEvent");
            try
            {
                Log("HandleUserProductsChangedEvent");
                // Nothing is stored here: the whole received message is forwarded as JSON text to
                // ReceiveProductsData, and only when something is subscribed.
                if (null != ReceiveProductsData)
                {
                    ReceiveProductsData(JsonReceivedData.ToString());
                }
            }
            catch (Exception ex) { CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "HandleUserProductsChangedEvent"); }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.InnerLeave, "HandleUserProductsChangedEvent");
        }

        public void GetUserProfile(EventHandlerReceivePluginData receiveEvent)
        {
            // This method and the two after it pass the request straight to Plugin, and the reply
            // is delivered to the given receiveEvent handler.
            Plugin.GetUserProfile(receiveEvent);
        }

        public void NotifySwitchDisplay(EventHandlerReceivePluginData receiveEvent)
        {
            Plugin.NotifySwitchDisplay(receiveEvent);
        }

        public void GetProductList(EventHandlerReceivePluginData receiveEvent)
        {
            Plugin.GetProductList(receiveEvent);
        }
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
