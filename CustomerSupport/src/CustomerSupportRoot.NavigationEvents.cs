/*
 * Routes navigation requests that arrive as JSON payloads, either a plugin path or a custom-scheme
 * URI, to the shared _HandleNavigationEvent. The path handler accepts this plugin's base name or
 * the current switch plugin's name, and the URI handler accepts only this plugin's own URI. The
 * URI handler first rewrites bare or legacy URIs to the CustomerSupportPage and sets enterByURI
 * before dispatching. Both handlers log entry and exit through MetroEventSource. ActivePlugin
 * selects the PluginMenu tab with a given name.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using System.Web;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Net.Http;
using System.Management;
using CydaVia;
using CS = CydaVia;

namespace CustomerSupport
{
    /// <summary>
    /// CustomerSupportRoot.xaml 的互動邏輯
    /// </summary>
    public partial class CustomerSupportRoot : UserControl
    {
        /// <summary>
        /// 各指令介接方法 START
        /// </summary>

        #region 註冊 事件：navigationPath、navigationUri
        //
        // Summary:
        //     Process navigation path event
        //
        // Parameters:
        //   JsonReceivedData:
        //     Json formatted data
        private void HandleNavigationPathEvent(dynamic JsonReceivedData)
        {
            CS.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "HandleNavigationPathEvent");
            // Reading the payload and parsing it happen before the try block, so errors here go to
            // the caller and do not trigger the home-page fallback.
            string navigationPath = JsonReceivedData.Parameters[0].PluginPath;
            dynamic commPath = ParseCommPath(navigationPath);
            Log("NavigationPath " + navigationPath);
            string CliamedPluginName = commPath.BasePath;
            string RelativePath = commPath.RelativePath;
            try
            {
                // The name is compared after its last colon: "A:B" compares "B", and a name with
                // no colon compares whole because LastIndexOf returns -1.
                if (CliamedPluginName.Substring(CliamedPluginName.LastIndexOf(":") + 1) == GetPluginBaseName())
                {
                    _HandleNavigationEvent(CliamedPluginName, RelativePath);
                }
                else if (Plugin.SwitchPlugin != null && CliamedPluginName.Substring(CliamedPluginName.LastIndexOf(":") + 1) == Plugin.SwitchPlugin.GetPluginName())
                {
                    // For the switch plugin, its bare name is passed as the relative path in place
                    // of RelativePath.
                    _HandleNavigationEvent(CliamedPluginName, CliamedPluginName.Substring(CliamedPluginName.LastIndexOf(":") + 1));
                }
            }
            catch (Exception ex)
            {
                // Any failure in matching or navigation, including a null CliamedPluginName, is
                // logged and the home page is loaded instead.
                LogException(ex, "HandleNavigationPathEvent");
                LoadCSHomePage();
            }
            CS.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "HandleNavigationPathEvent");
        }

        // Summary:
        //     Process navigation URI event
        //
        // Parameters:
        //   JsonReceivedData:
        //     Json formatted data
        private void HandleNavigationURIEvent(dynamic JsonReceivedData)
        {
            CS.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "HandleNavigationURIEvent");
            string navigationURI = JsonReceivedData.Parameters[0].URIString;
            // Any URI starting with the legacy page form is replaced by the canonical page URI,
            // dropping any suffix or query.
            if(navigationURI.StartsWith("briveria-support://CustomerSupportPage"))
            {
                navigationURI = "briveria-support://CustomerSupport/CustomerSupportPage";
            }
            // The bare plugin URI, with or without a trailing slash, opens the default page.
            if(navigationURI == "briveria-support://CustomerSupport" || navigationURI == "briveria-support://CustomerSupport/")
            {
                navigationURI = "briveria-support://CustomerSupport/CustomerSupportPage";
            }
            dynamic BriveriaProtocal = ParseProtocalPath(navigationURI);
            string CliamedPluginName = BriveriaProtocal.BasePath;
            string RelativePath = BriveriaProtocal.RelativePath;
            Log("BriveriaProtocal " + navigationURI);
            // URIs for other plugins are ignored without logging beyond the BriveriaProtocal line.
            if (CliamedPluginName.Equals("briveria-support://" + GetPluginBaseName()))    // 若 URI 是自己的，就開啟
            {
                // The flag is set before dispatch, so it is already true while
                // _HandleNavigationEvent runs.
                enterByURI = true;
                _HandleNavigationEvent(CliamedPluginName, RelativePath);
            }
            CS.MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "HandleNavigationURIEvent");
        }
        #endregion

        #region Owner Function 
        private void ActivePlugin(string PluginName)
        {
            //////////////去更換現正上架的Plugin;
            foreach (TabItem MyItem in PluginMenu.Items)
            {
                // The loop does not break, so every tab with a matching name is selected in turn
                // and the last one stays selected.
                if (MyItem.Name == PluginName)
                {
                    try
                    {
                        // The flag is set before SelectedItem changes, so it is already true when
                        // the menu's selection changes.
                        this.IgnoreTableChangeBI = true;
                        this.PluginMenu.SelectedItem = MyItem;
                        Log("ActivePlugin Switch Plugin to " + PluginName);
                    }
                    catch (Exception ex)
                    {
                        // A failure is logged and the loop goes on with the remaining tabs.
                        CS.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "ActivePlugin");
                    }
                }
            }
        }
        #endregion
    }
}
