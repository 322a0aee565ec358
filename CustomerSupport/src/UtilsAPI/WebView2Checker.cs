/*
 * Checks whether the WebView2 runtime is installed and usable, and clears a WebView2 control's
 * cookies for a list of URLs. Installation is judged from registry values. Usability is reported
 * true at once when a newer platform API contract is present. Otherwise one check at a time,
 * guarded by a semaphore, builds a throwaway control on the UI thread and caches the outcome in
 * static flags that later calls reuse unless forced.
 */
using Microsoft.Web.WebView2.Wpf;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CustomerSupport.UtilsAPI
{
    internal class WebView2Checker
    {
        static string ClassName = "WebView2Checker";
        /// <summary>
        /// Initial count 1, so it works as a lock that lets only one usability check run at a time.
        /// </summary>
        static SemaphoreSlim _oSignalEvent = new SemaphoreSlim(1);
        static bool _isWebview2OK = false;
        /// <summary>
        /// Set once any check has finished, whether it succeeded or threw; while it is set, later
        /// calls return the cached result unless forced.
        /// </summary>
        static bool _isWebview2OKChecked = false;
        static public bool CheckWebView2IsInstalled()
        {
            bool ret = false;
            try
            {
                // The same EdgeUpdate client key is looked up in the current user's hive and in
                // the 32-bit view of the local machine hive; either call returns null when the key
                // is absent.
                Microsoft.Win32.RegistryKey key1 = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", false);
                Microsoft.Win32.RegistryKey key2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\EdgeUpdate\Clients\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}", false);

                bool key1_ret = false;
                if (key1 != null)
                {
                    if (!string.IsNullOrWhiteSpace((string)key1.GetValue("Name")))
                    {
                        key1_ret = true;
                    }
                }

                bool key2_ret = false;
                if (key2 != null)
                {
                    if (!string.IsNullOrWhiteSpace((string)key2.GetValue("Name")))
                    {
                        key2_ret = true;
                    }
                }

                // Counts as installed when either key has a non-blank Name value; a registry error
                // is logged and reported as not installed.
                if (!key1_ret && !key2_ret) { ret = false; } else { ret = true; }
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex, "CheckWebView2IsInstalled");
            }
            return ret;
        }

        public async static Task<bool> ClearAllCookiesIfNeeded(WebView2 WfWebView, List<Uri> Uris)
        {
            try
            {
                /*clear URL and all subdomin cookies*/
                foreach (var item in Uris)
                {
                    // Cookies are touched only once the control's core exists; for a null control
                    // or an uninitialized core every URL is skipped.
                    if ((WfWebView != null) && (WfWebView.CoreWebView2 != null))
                    {
                        /*remove subdomin cookies first*/
                        var cookies = await WfWebView.CoreWebView2.CookieManager.GetCookiesAsync(item.ToString());
                        if (cookies != null)
                        {
                            // Each cookie the manager returns for the full URL is deleted one by
                            // one before the bulk delete below.
                            for (int i = 0; i < cookies.Count; i++)
                            {
                                WfWebView.CoreWebView2.CookieManager.DeleteCookie(cookies[i]);
                            }
                        }
                        WfWebView.CoreWebView2.CookieManager.DeleteCookies(item.Host, item.ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex, "CheckWebView2IsInstalled");
            }
            // Always reports true; errors, such as a null URL list, are logged rather than passed
            // to the caller.
            return true;
        }

        private static bool IsWin11()
        {
            /*Win11_Version_21996_or_higher*/
            return Windows.Foundation.Metadata.ApiInformation.IsApiContractPresent("Windows.Foundation.UniversalApiContract", 14);
        }

        async public static Task<bool> CheckWebView2CanBeUse(bool bforce = false)
        {
            if (IsWin11() == true)
            {
                CustomerSupportRoot.LogS("Check WebView2 Can Be Use: Win11 OK");
                return true;
            }
            // The wait blocks the calling thread rather than awaiting, and the finally releases it
            // on every return path, including the cached early return.
            _oSignalEvent.Wait();
            try
            {
                if ((_isWebview2OKChecked == true) && (bforce == false))
                {
                    /*Only check once during APP live time*/
                    return _isWebview2OK;
                }
                else
                {
                    CustomerSupportRoot.LogS("Check WebView2 Can Be Use: EnsureCoreWebView2Async");
                    WebView2 webviewSample = null;
                    // The control is created, initialized and disposed inside Dispatcher.Invoke
                    // because a WPF control belongs to the application's UI thread; VerifyAccess
                    // throws on any other thread.
                    System.Windows.Application.Current.Dispatcher.Invoke(() =>
                    {
                        webviewSample = new WebView2();
                        webviewSample.VerifyAccess();
                        Task T = webviewSample.EnsureCoreWebView2Async(null);
                        // Initialization gets 500 ms, and WaitAny returns -1 when that time runs
                        // out. Both branches mark the check as done, so either outcome is cached.
                        if (Task.WaitAny(new Task[] { T }, TimeSpan.FromMilliseconds(500)) == (-1))
                        {
                            CustomerSupportRoot.LogS("Check WebView2 Can Be Use: wait EnsureCoreWebView2Async Timeout 500:" );
                            _isWebview2OK = true;
                            _isWebview2OKChecked = true;
                        }
                        else
                        {
                            CustomerSupportRoot.LogS("Check WebView2 Can Be Use: wait EnsureCoreWebView2Async Success:");
                            _isWebview2OK = false;
                            _isWebview2OKChecked = true;
                        }
                        webviewSample.Dispose();
                    });
                }
                return _isWebview2OK;
            }
            catch (Exception ex)
            {
                CustomerSupportRoot.LogSE(ex, "CheckWebView2CanBeUse");
                // A failure is cached as unusable, so later unforced calls return false without
                // retrying.
                _isWebview2OK = false;
                _isWebview2OKChecked = true;
                return false;
            }
            finally
            {
                _oSignalEvent.Release();
            }
        }

        async static private void WebviewSample_CoreWebView2InitializationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2InitializationCompletedEventArgs e)
        {
            if (e.IsSuccess == false)
            {
                _isWebview2OK = false;
            }
            else
            {
                _isWebview2OK = true;
            }
            CustomerSupportRoot.LogS("Check WebView2 Can Be Use: CoreWebView2InitializationCompleted is called:" + e.IsSuccess.ToString());
        }
    }
}
