/*
 * Drives one WPF button that gets, cancels or opens a single app item, and keeps the button in
 * step with that item's status. On Load, or through Initial, the control binds to an AppItem,
 * paints the button once from the item's current status, and subscribes to the item's
 * status-change event, so each later change repaints it through UpdateUiByAppStatus. A click first
 * checks both the wininet connected state and an RPC connection. It then looks at the item's
 * product GUID and status and does one of these: opens a store search, starts a download or
 * web-link launch, cancels a download, or launches the installed app. Each RPC action calls a
 * method by name, through reflection, on the shared RPC object. Failure statuses can show a retry
 * dialog that runs the click path again, and a separate selector picks one of two item templates
 * from a flag on the item.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Text.RegularExpressions;

using AppDeals;
using AppDeals.Utility;
using AppDeals.Utils;
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using BI.Event.Defines;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

namespace AppDeals.Control
{
    /// <summary>
    /// DeployButtonControl, button to install/download applications
    /// </summary>
    public sealed partial class DeployButtonControl
    {
        /// <summary>
        /// The wininet call returns true when the system reports an internet connection. The
        /// connection flags come back in Description, which this file ignores, and the reserved
        /// argument must be 0.
        /// </summary>
        [DllImport("wininet.dll")]
        private static extern bool InternetGetConnectedState(out int Description, int ReservedValue);


        #region local var
        /// <summary>
        /// Set to true by the cancel branch of the click path and back to false when a new download
        /// starts. The failure handlers read it, so a failure that follows a user cancel shows no
        /// retry dialog.
        /// </summary>
        private bool IsUserCanceled = false;
        /// <summary>
        /// Holds the last status recorded by UpdateUiByAppStatus. It lets InstallFailed tell
        /// whether it came straight after Installing. It is not updated on the early-return paths
        /// of that method.
        /// </summary>
        private GiftBox.Common.AppStatus itemstatus_pre;
        /// <summary>
        /// Starts as None, so the first layout change always applies one of the three width states.
        /// </summary>
        private VisualStates _visualStates = VisualStates.None;
        #endregion
        #region private functions
        /// <summary>
        /// Constructor
        /// </summary>
        public DeployButtonControl()
        {
            // Must run before the handlers below are attached, because GetItEventBtn is created by
            // the XAML load.
            this.InitializeComponent();
            // Event handling this respective class (like it had been derived class from XXControl).
            GetItEventBtn.Click                                                           += OnGetItEventBtnClick;
            // The visual state follows the width of the shared detail page, not the size of this
            // control.
            PageTemplate.StoreAppDetailPage.Instance.LayoutChanged += DeployButtonControlSizeChanged;
        }

        /// <summary>
        /// Rebinds DataContext to the instance that the shared app list returns for the bound item,
        /// so the status events subscribed to below come from that list's object. If the lookup
        /// yields null, DataContext becomes null, an error code is logged and the button is left
        /// unpainted.
        /// </summary>
        private void OnDeployEventControlLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                // Aligns the thread's UI culture with the resource culture, so the resource
                // strings that the status painters read resolve in that language.
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AppDeals.Resources.Resource.Culture.ToString());

                GiftBox.Common.AppItem item = ZalreRioAdapter.Context.StorexAppList.FindAppItemInList(this.DataContext as GiftBox.Common.AppItem);
                this.DataContext = item;

                if (item != null)
                {
                    // Paints before subscribing, so the button is correct even if no status event
                    // ever fires. Passing this as sender makes the handler's AppItem cast null,
                    // which skips its AppID filter.
                    UpdateUiByAppStatus(this, item.Status);
                    item.AppStatusChangedEvent += this.UpdateUiByAppStatus;
                }
                else
                {
                    // The error code is built from the module, function and failure constants, and
                    // the current method name is logged with it.
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_APPITEM_ERROR),
                                                "deploy button item error",
                                                MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Unhooks only when an item is bound: both the click handler and the status handler are
        /// removed. DataContext is then cleared, so a later status event finds no bound item.
        /// </summary>
        private void OnDeployEventControlUnLoad(object sender, RoutedEventArgs e)
        {
            try
            {
                GiftBox.Common.AppItem item = this.DataContext as GiftBox.Common.AppItem;

                if (item != null)
                {
                    GetItEventBtn.Click -= OnGetItEventBtnClick;
                    // A new delegate over the same target and method compares equal to the
                    // subscribed one, so this removal succeeds.
                    item.AppStatusChangedEvent -= new EventHandler<GiftBox.Common.AppStatus>(this.UpdateUiByAppStatus);
                }

                this.DataContext = null;
            }
            catch (Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Only suppresses finalization; the method releases no handlers or resources.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Binds the given item directly, without the shared-list lookup that Load does. It also
        /// paints the button, subscribes to status changes and gives the button keyboard focus. A
        /// null item only logs an error code.
        /// </summary>
        public void Initial(GiftBox.Common.AppItem item)
        {
            Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(AppDeals.Resources.Resource.Culture.ToString());

            this.DataContext = item;
            if (item != null)
            {
                UpdateUiByAppStatus(this, item.Status);
                item.AppStatusChangedEvent += this.UpdateUiByAppStatus;
                GetItEventBtn.Focus();
            }
            else
            {
                MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_APPITEM_ERROR),
                                            "deploy button item error",
                                            MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Maps the page width to a visual state: below 628 is Narrow, 628 to 1519 is Middle, and
        /// 1520 or more is Wide. For example, 1519.9 truncates to 1519 and gives Middle, while 1520
        /// gives Wide. GoToElementState runs only when the state actually changes, and it uses
        /// transitions.
        /// </summary>
        private void DeployButtonControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The int cast truncates the fractional width toward zero before the range checks.
            int width = (int)e.NewSize.Width;

            if (width < 628)
            {
                if (_visualStates != VisualStates.NarrowStates)
                {
                    _visualStates = VisualStates.NarrowStates;
                    VisualStateManager.GoToElementState(LayoutRoot, "NarrowStates", true);
                }
            }
            else if (width >= 628 && width < 1520)
            {
                if (_visualStates != VisualStates.MiddleStates)
                {
                    _visualStates = VisualStates.MiddleStates;
                    VisualStateManager.GoToElementState(LayoutRoot, "MiddleStates", true);
                }
            }
            else if (_visualStates != VisualStates.WideStates)
            {
                // Reached for any width of 1520 or more, as long as the control is not already in
                // the wide state.
                _visualStates = VisualStates.WideStates;
                VisualStateManager.GoToElementState(LayoutRoot, "WideStates", true);
            }
        }
        
        /// <summary>
        /// Event callback when we perform clicking action on GetItBtn button
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnGetItEventBtnClick(object sender, RoutedEventArgs e)
        {
            // Ignores the event arguments and forwards to the async void worker, which catches and
            // logs its own exceptions.
            DoGetItEventBtnClick();
        }

        /// <summary>
        /// Precedence is fixed: the availability check first, then the search-prefix test, then the
        /// item's status. The retry dialogs re-enter here too, so the status at that moment picks
        /// the branch.
        /// </summary>
        public async void DoGetItEventBtnClick()
        {
            try
            {
                // If either the network or the RPC check fails, the app item is left untouched and
                // the UI returns to the main page.
                if (await CheckFunctionAvailable() == false)
                {
                    NavigateToAppMainPage();
                    return;
                }

                GiftBox.Common.AppItem item = this.DataContext as GiftBox.Common.AppItem;

                if (item != null)
                {
                    #region webview app
                    // A ProductGuid that starts with "search:" (any case) opens a store search
                    // whatever the status is. The keyword is the text after the last colon:
                    // "search:abc" gives "abc", and "search:a:b" gives only "b". A null
                    // ProductGuid makes Regex.Match throw, which the outer catch logs.
                    if(Regex.Match(item.ProductGuid, @"^search:.*", RegexOptions.IgnoreCase).Success)
                    {
                        string keyword = item.ProductGuid.Split(':').Last<string>();
                        var uriToLaunch = string.Format("ms-windows-store://search/?query={0}", keyword);
                        AppDeals.Utils.MiscUtils.WriteAppDealsLog("Lauch store APP:" + item.AppID);
                        AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE,
                                                         item.DisplayName,
                                                         BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, 
                                                         BI_BEHAVIOR.Launch,
                                                         item.AppID,
                                                         string.Empty,
                                                         1);
                        
                        // The store search URI is opened through the Windows launcher, and the
                        // method returns without touching status or the download queue.
                        await Windows.System.Launcher.LaunchUriAsync(new Uri(uriToLaunch));

                        return;
                    }
                    #endregion

                    #region download,cancel app
                    // This is the start branch. A fresh attempt clears the cancel flag, so a later
                    // failure can prompt again.
                    if (item.Status == GiftBox.Common.AppStatus.NotInstalled ||
                        item.Status == GiftBox.Common.AppStatus.DownloadFailed ||
                        item.Status == GiftBox.Common.AppStatus.InstallFailed)
                    {
                        IsUserCanceled = false;

                        // The download RPC receives this wrapper, serialized to JSON, rather than
                        // the bare item.
                        GiftBox.Common.AppItemForBI _installAppItemForBI = new GiftBox.Common.AppItemForBI();
                        _installAppItemForBI.installAppItem = item;
                        
                        // Only items that are neither WebLink nor NgDeals are marked Pending. This
                        // happens before the queue update and before the RPC call.
                        if (item.AppType != GiftBox.Backend.ProtoBufSerializer.Application_Type.WebLink &&
                            item.AppType != GiftBox.Backend.ProtoBufSerializer.Application_Type.NgDeals)
                        {
                            item.Status = GiftBox.Common.AppStatus.Pending;
                        }

                        // Not awaited, so the RPC call below starts without waiting for the queue
                        // update.
                        DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(item);

                        if (item.AppType == GiftBox.Backend.ProtoBufSerializer.Application_Type.WebLink)
                        {
                            AppDeals.Utils.MiscUtils.WriteAppDealsLog("Lauch store WebLink:" + item.AppID);
                            AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE,
                                                             item.DisplayName,
                                                             BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, 
                                                             BI_BEHAVIOR.Launch,
                                                             item.AppID,
                                                             string.Empty,
                                                             1);
                            // Each RPC method is found by its name at runtime. If GetMethod finds
                            // no such method it returns null, and Invoke then throws, which the
                            // outer catch only logs. Whatever the invoked method returns is
                            // discarded.
                            ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("LaunchAppByUriAsync_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { GiftBox.Common.JsonSerializer.ToJSON(item) }); 
                        }
                        else
                        {
                            // The arguments are passed in order: the web API region, the JSON
                            // wrapper, null, and this progress callback.
                            Action<double> OnCustomProcessProgressReport = this.OnProgressReport;
                            AppDeals.Utils.MiscUtils.WriteAppDealsLog("DownLoad:" + item.AppID);
                            ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppV2Async_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { PageTemplate.StoreMainPage.Instance.webApiRegion, GiftBox.Common.JsonSerializer.ToJSON(_installAppItemForBI), null, OnCustomProcessProgressReport });
                        }
                    }
                    else if (item.Status == GiftBox.Common.AppStatus.Downloading || ((item.Status >= GiftBox.Common.AppStatus.LocalDownloading) && (item.Status <= GiftBox.Common.AppStatus.SetDeviceOwnerDownfinish)))
                    {
                        // Covers Downloading and every status in the LocalDownloading to
                        // SetDeviceOwnerDownfinish range, which depends on the enum's order. The
                        // flag is set before the cancel call, so the DownloadFailed status that
                        // may follow shows no retry dialog.
                        IsUserCanceled = true;
                        AppDeals.Utils.MiscUtils.WriteAppDealsLog("Cancel:" + item.AppID);
                        ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("DownloadAppCancelAsync").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { item.AppID }); 
                    }
                    else if (item.Status == GiftBox.Common.AppStatus.Installed)
                    {
                        // Pending, Downloaded, Installing and InstalledNoLaunch match no branch,
                        // so a click in those states does nothing.
                        AppDeals.Utils.MiscUtils.WriteAppDealsLog("Launch:" + item.AppID);

                        AppDealsPlugin.Instance().SendBI(BI_SUBJECTS.TALDENO_APPSTORE, 
                                                         item.DisplayName,
                                                         BI_PAGES.TALDENO_APPSTORE_APP_DETAIL, 
                                                         BI_BEHAVIOR.Launch, 
                                                         item.AppID, 
                                                         string.Empty,
                                                         1);

                        // Re-reads DataContext instead of using item. It is the same object,
                        // because nothing above reassigns DataContext.
                        ZalreRioAdapter.Context.RpcInstanceObj.GetType().GetMethod("LaunchAppAsync_Json").Invoke(ZalreRioAdapter.Context.RpcInstanceObj, new object[] { GiftBox.Common.JsonSerializer.ToJSON(this.DataContext as GiftBox.Common.AppItem) }); 
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Every failure in the click path is only logged. The user gets no feedback here.
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }
        }
        
        /// <summary>
        /// Both checks always run: the synchronous network check runs first, then the awaited RPC
        /// check, which is told the caller's class and method names. The result is true only if
        /// both pass.
        /// </summary>
        private async Task<bool> CheckFunctionAvailable()
        {
            bool netavailable   = this.NeedCheckInternetStatusAsync();
            bool rpcconnected   = await PageTemplate.StoreMainPage.Instance.CheckRPCConnect(this.GetType().Name, nameof(CheckFunctionAvailable));

            return (netavailable && rpcconnected);
        }

        /// <summary>
        /// Applies the current style and theme to the main page and wires its navigation handler to
        /// the frame's NavigationService before navigating. It then tells the plugin to reset its
        /// back button.
        /// </summary>
        private void NavigateToAppMainPage()
        {
            PageTemplate.StoreMainPage.Instance._StoreAppMainPage.UIThemeChangeCallback(PageTemplate.StoreMainPage.Instance._Style,
                                                                                         PageTemplate.StoreMainPage.Instance._Theme);
            PageTemplate.StoreMainPage.Instance._StoreAppMainPage.SetUpNavigationHandler(ZalreRioAdapter.Context.AppMainFrame.NavigationService);
            ZalreRioAdapter.Context.AppMainFrame.Navigate(PageTemplate.StoreMainPage.Instance._StoreAppMainPage);

            AppDealsPlugin.Instance().SendResetBackwardButton();
        }

        /// <summary>
        /// Runs synchronously. It logs a no-internet error code when the check reports no
        /// connection, and it returns false if the check throws.
        /// </summary>
        private bool NeedCheckInternetStatusAsync()
        {
            bool H_bRet = false;

            try
            {
                H_bRet = CheckInternetStatusAsync();

                if (H_bRet == false)
                {
                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_INTERNET, ERRORCODE.FAIL_NOINTERNET_ERROR),
                                                "check internet error",
                                                MethodBase.GetCurrentMethod().Name);
                }
            }
            catch (Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }

            return H_bRet;
        }

        /// <summary>
        /// Returns false if the native call throws, for example when the DLL cannot be loaded,
        /// after logging the exception.
        /// </summary>
        public bool CheckInternetStatusAsync()
        {
            try
            {
                int Description;
                return InternetGetConnectedState(out Description, 0);
            }
            catch (Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }

            return false;
        }

        /// <summary>
        /// Ignores events from a different item, but only when both the sender and the bound
        /// DataContext are AppItems and their AppIDs differ. Calls that pass this control as sender
        /// always go through.
        /// </summary>
        public void UpdateUiByAppStatus(object sender, GiftBox.Common.AppStatus status)
        {
            GiftBox.Common.AppItem item = sender as GiftBox.Common.AppItem;
            GiftBox.Common.AppItem appItemBelonged = this.DataContext as GiftBox.Common.AppItem;

            if (item != null && appItemBelonged != null && item.AppID != appItemBelonged.AppID)
            {
                return;
            }
            else
            {
                // Statuses in this range take the downloading look at once, without logging and
                // without updating itemstatus_pre. The range matches the cancel branch of the
                // click path, so the Cancel text and the click action agree.
                if (status >= GiftBox.Common.AppStatus.LocalDownloading && status <= GiftBox.Common.AppStatus.SetDeviceOwnerDownfinish)
                {
                    this.DownloadingStatus();
                    return;
                }

                switch (status)
                {
                    case GiftBox.Common.AppStatus.NotInstalled:
                        {
                            this.NotInstalledStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to NotInstalled:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.Pending:
                        {
                            this.PendingStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to Pending:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.Downloading:
                        {
                            this.DownloadingStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to Downloading:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.Downloaded:
                        {
                            this.DownloadedStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to Downloaded:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.Installing:
                        {
                            this.InstallingStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to Installing:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.Installed:
                        {
                            this.InstalledStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to Installed:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.InstalledNoLaunch:
                        {
                            this.InstalledNotLaunchStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to InstalledNoLaunch:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.DownloadFailed:
                        {
                            this.DownloadFailedStatus();
                            MiscUtils.WriteAppDealsLog("StatusChange to DownloadFailed:" + appItemBelonged.AppID);
                        }
                        break;

                    case GiftBox.Common.AppStatus.InstallFailed:
                        {
                            // Shows the install-failed prompt only if the previously recorded
                            // status was Installing. For example, Installing followed by
                            // InstallFailed prompts, while a first paint with InstallFailed, or
                            // Pending followed by InstallFailed, just resets the button.
                            this.NotInstalledStatus(itemstatus_pre == GiftBox.Common.AppStatus.Installing);
                            MiscUtils.WriteAppDealsLog("StatusChange to InstallFailed:" + appItemBelonged.AppID);
                        }
                        break;
                }

                // Recorded after the switch, so the InstallFailed case above still sees the status
                // before this one. A status that no case handles is still recorded here.
                itemstatus_pre = status;
            }
        }

        /// <summary>
        /// Resets the button to its get text, lets the per-app override apply, enables the button
        /// and hides progress. The retry prompt appears only while the plugin is showing and the
        /// failure did not follow a user cancel. Any exception in this method is swallowed without
        /// logging.
        /// </summary>
        private void DownloadFailedStatus()
        {
            try
            {
                GetItEventBtn.Content = AppDeals.Resources.Resource.Get_it_NowText;
                this.ChangeItEventBtnContentByAppItem();
                GetItEventBtn.IsEnabled = true;
                progressStateItem.Visibility = Visibility.Collapsed;

                if (PageTemplate.StoreMainPage.Instance.IsPluginShowing && IsUserCanceled == false)
                {
                    GiftBox.Common.AppItem item = this.DataContext as GiftBox.Common.AppItem;

                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_DOWNLOAD_ERROR),
                                                "download error:" + item.AppID,
                                                MethodBase.GetCurrentMethod().Name);

                    string strReason = AppDeals.Resources.Resource.DownLoadFailedDiagStr;
                    BaseUI.Dialog.CustomizedAlertDialog400 messageBox = MessageDialogCreator.Create2BtnDialog(PageTemplate.StoreMainPage.Instance.m_ThemeDelegator,
                                                                                                               strReason,
                                                                                                               AppDeals.Resources.Resource.RetryText,
                                                                                                               AppDeals.Resources.Resource.CancelText,
                                                                                                               AppDeals.Resources.Resource.DownLoadFailedStr);
                    try
                    {
                        // The loading overlay is shown in its pass-window mode while the modal
                        // dialog is open. The finally block cancels the overlay even if ShowDialog
                        // throws.
                        PageTemplate.StoreMainPage.Instance.EventAppLoadingPageShowForChild((int)LOADINGTYPE.PASSWIINDOW_LOADING);
                        messageBox.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
                    }
                    finally
                    {
                        PageTemplate.StoreMainPage.Instance.EventAppLoadingPageShowForChild((int)LOADINGTYPE.CANCEL_LOADING);
                    }

                    // Runs after the modal dialog closes. The status is still DownloadFailed, so
                    // the click path takes its start branch again and retries the download.
                    if (messageBox.Result == MessageBoxResult.OK)
                    {
                        DoGetItEventBtnClick();
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the button content with TryItNowStr for one fixed AppID. For every other item
        /// the content stays as the caller set it, so callers must set the default text first.
        /// </summary>
        private void ChangeItEventBtnContentByAppItem()
        {
            GiftBox.Common.AppItem tmp = this.DataContext as GiftBox.Common.AppItem;
            if (tmp != null)
            {
                if (tmp.AppID == "17530")
                {
                    GetItEventBtn.Content = AppDeals.Resources.Resource.TryItNowStr;
                }
            }
        }

        /// <summary>
        /// With the default false, this only resets the button to its get state. The InstallFailed
        /// case passes true when the status before it was Installing, which adds the error log and
        /// the retry prompt.
        /// </summary>
        private void NotInstalledStatus(bool bfailed = false)
        {
            try
            {
                GetItEventBtn.Content = AppDeals.Resources.Resource.Get_it_NowText;
                this.ChangeItEventBtnContentByAppItem();
                GetItEventBtn.IsEnabled = true;
                progressStateItem.Visibility = Visibility.Collapsed;

                if (bfailed && PageTemplate.StoreMainPage.Instance.IsPluginShowing && IsUserCanceled == false)
                {
                    GiftBox.Common.AppItem item = this.DataContext as GiftBox.Common.AppItem;

                    MiscUtils.WriteErrorCode(ERRORCODE.ErrorCode(ERRORCODE.MODULE_CODE, ERRORCODE.FUNC_SOFTWAREINFO, ERRORCODE.FAIL_INSTALL_ERROR),
                                                "install error:" + item.AppID,
                                                MethodBase.GetCurrentMethod().Name);

                    string strReason = AppDeals.Resources.Resource.InstallFailedDiagStr;
                    BaseUI.Dialog.CustomizedAlertDialog400 messageBox = MessageDialogCreator.Create2BtnDialog(PageTemplate.StoreMainPage.Instance.m_ThemeDelegator,
                                                                                                               strReason,
                                                                                                               AppDeals.Resources.Resource.RetryText,
                                                                                                               AppDeals.Resources.Resource.CancelText,
                                                                                                               AppDeals.Resources.Resource.InstallFailedStr);
                    try
                    {
                        PageTemplate.StoreMainPage.Instance.EventAppLoadingPageShowForChild((int)LOADINGTYPE.PASSWIINDOW_LOADING);
                        messageBox.ShowDialog();
                    }
                    catch (Exception ex)
                    {
                        AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
                    }
                    finally
                    {
                        PageTemplate.StoreMainPage.Instance.EventAppLoadingPageShowForChild((int)LOADINGTYPE.CANCEL_LOADING);
                    }

                    if (messageBox.Result == MessageBoxResult.OK)
                    {
                        // The status at this point is InstallFailed, so the click path takes its
                        // start branch and starts the download again.
                        DoGetItEventBtnClick();
                    }
                }
            }
            catch (Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Leaves the button text as it was, so it keeps showing the previous label, such as the
        /// get text. Clicking while Pending matches no branch of the click path.
        /// </summary>
        private void PendingStatus()
        {
            GetItEventBtn.IsEnabled = true;//must be set, avoiding no clickable next time
            progressStateItem.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The button becomes a Cancel button and the progress element is shown.
        /// </summary>
        private void DownloadingStatus()
        {
            //Cancel Btn
            GetItEventBtn.IsEnabled = true;//must be set, avoiding no clickable next time
            progressStateItem.Visibility = Visibility.Visible;
            GetItEventBtn.Content = AppDeals.Resources.Resource.CancelText;
        }

        /// <summary>
        /// Disables the button, shows the installing text and hides progress. Focus moves to the
        /// detail page's collect button. A null DataContext throws there, and the exception is
        /// caught and logged.
        /// </summary>
        private void DownloadedStatus()
        {
            try
            {
                GiftBox.Common.AppItem item = this.DataContext as GiftBox.Common.AppItem;
                item.Status = item.Status;
                PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.CollectBtnFocus();
                GetItEventBtn.IsEnabled = false;
                progressStateItem.Visibility = Visibility.Collapsed;
                GetItEventBtn.Content = AppDeals.Resources.Resource.InstallingText;
            }
            catch(Exception ex)
            {
                AppDeals.Utils.MiscUtils.WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Paints the same disabled installing look as Downloaded, but without a try block.
        /// </summary>
        private void InstallingStatus()
        {
            PageTemplate.StoreMainPage.Instance._StoreAppDetailPage.CollectBtnFocus();
            GetItEventBtn.IsEnabled = false;
            progressStateItem.Visibility = Visibility.Collapsed;
            GetItEventBtn.Content = AppDeals.Resources.Resource.InstallingText;
        }

        /// <summary>
        /// The button shows the open text and keeps focus; clicking it takes the launch branch of
        /// the click path.
        /// </summary>
        private void InstalledStatus()
        {
            GetItEventBtn.IsEnabled = true;//must be set, avoiding no clickable next time
            progressStateItem.Visibility = Visibility.Collapsed;
            GetItEventBtn.Content = AppDeals.Resources.Resource.Open_NowText;
            GetItEventBtn.Focus();
        }

        /// <summary>
        /// The button shows the installed text. Clicking it matches no branch of the click path, so
        /// nothing happens.
        /// </summary>
        private void InstalledNotLaunchStatus()
        {
            GetItEventBtn.IsEnabled = true;//must be set, avoiding no clickable next time
            progressStateItem.Visibility = Visibility.Collapsed;
            GetItEventBtn.Content = AppDeals.Resources.Resource.InstalledText;
            GetItEventBtn.Focus();
        }

        private void ErrorStatus()
        {

        }

        private void OnProgressReport(double progress)
        {
            if((int)progress == 4)
            {
                _ = this.DataContext;
            }
        }
        #endregion
    }


    /// <summary>
    /// Chooses ExclusiveFirstAppItemTemplate when the item's dt_version_display flag is true, and
    /// ExclusiveAppItemTemplate otherwise. FindResource searches from the container up through its
    /// resource scopes and throws if the key is not found.
    /// </summary>
    public class TaskListDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if ((item as GiftBox.Common.AppItem).dt_version_display)
            {
                return element.FindResource("ExclusiveFirstAppItemTemplate") as DataTemplate;
            }
            else
            {
                return element.FindResource("ExclusiveAppItemTemplate") as DataTemplate;
            }
        }
    }
}
