/*
 * Shows repair centers both as a paged list and as markers on a map hosted in a WebView2 control.
 * The interface callback stores the incoming list, region and location, sizes the page indicator,
 * picks an embedded HTML map page from location and region, and loads it with two images inlined
 * as base64. Once navigation completes, the whole list goes to the page's setServerCenterMarkers
 * script as JSON, and choosing a list entry calls setMapCenter. The loaded page URL, the region
 * and a navigated flag are shared state deciding when scripts may run.
 */
namespace CustomerSupport.Map
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.IO;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using BaseUI;
    using BaseUI.Utils;
    using VelraLio;
    using CustomerSupport.Utils;
    using Newtonsoft.Json.Linq;
    using CustomerSupport.MaintenanceService.Api.RepairCenter;
    using Microsoft.Web.WebView2.Wpf;
    using Microsoft.Web.WebView2.Core;

    /// <summary>
    /// RepairCenterMapPage2.xaml
    /// </summary>
    public partial class RepairCenterMapPage2 : Page, IRcInfoToShowOnMap
    {
        /// <summary>
        /// Manifest resource names of the embedded map pages; getMapEngineURL returns one of them,
        /// and ConvertRcInfo2JSON compares against them to choose how coordinates are written.
        /// </summary>
        private static string sGaoDeURL = "CustomerSupport.Map.gaode2.html";
        private static string sGoogleURL = "CustomerSupport.Map.google2.html";

        private CustomerSupportRoot RootPlugin;

        private const string taldeno_web = "YOUR_WEB_APP_KEY";
        private const string taldeno_js = "YOUR_JS_APP_KEY";

        /// <summary>
        /// Full list sent to the map as markers; the one-page list below holds only the slice shown
        /// in the list view.
        /// </summary>
        CSObservableCollection<RepairCenterItem> BriveriaServiceCenterList = new CSObservableCollection<RepairCenterItem>();
        CSObservableCollection<RepairCenterItem> BriveriaServiceCenterOnePageList = new CSObservableCollection<RepairCenterItem>();

        /// <summary>
        /// "none" matches no resource name, so the first supported callback always loads a page.
        /// </summary>
        string cur_mapengineurl = "none";
        int BriveriaServiceCentersInOnePage = 5;

        bool bRcInfoPaged = true;
        int nRcInfoMaxPagesToShow = 10;

        string cur_region = "";
        string cur_Location = "";

        /// <summary>
        /// False from a new NavigateToString until NavigationCompleted, so scripts are not run
        /// against a page whose functions may not exist yet.
        /// </summary>
        bool bnavigated = false;

        public RepairCenterMapPage2(CustomerSupportRoot root)
        {
            InitializeComponent();

            this.RootPlugin = root;
            mapWebView.NavigationCompleted += MapWebView_NavigationCompleted;

            this.numindicatorbar.NumIndicatorIndexChangedEvent += Numindicatorbar_NumIndicatorIndexChangedEvent;

            if (bRcInfoPaged)
            {
                this.numindicatorbar.Visibility = Visibility.Visible;
            }
            else
            {
                this.numindicatorbar.Visibility = Visibility.Collapsed;
            }
            MapNotSupported.Text = Utils.StringGetter.GetString("NoMapProvider");
        }

        private void mapWebView_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Marks the page ready and pushes the markers the callback stored before navigation
        /// finished.
        /// </summary>
        private void MapWebView_NavigationCompleted(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            bnavigated = true;
            RefreshMapView();
        }

        /// <summary>
        /// Builds one marker object whose coordinate fields depend on the current region and the
        /// engine getMapEngineURL picks for it, so cur_region and cur_Location must be set first.
        /// </summary>
        private object ConvertRcInfo2JSON(RepairCenterItem RcInfoRaw)
        {
            dynamic RcInfoInJson = new JObject();
            RcInfoInJson.comment = RcInfoRaw.COMMENT;
            RcInfoInJson.address = RcInfoRaw.ADDRESS;
            RcInfoInJson.phone = RcInfoRaw.PHONE;
            RcInfoInJson.hours = RcInfoRaw.HOURS;
            RcInfoInJson.products = RcInfoRaw.PRODUCTS;
            RcInfoInJson.sc_name = RcInfoRaw.SC_NAME;
            if (getMapEngineURL(cur_region, cur_Location) == sGoogleURL && cur_region == "zh-Hans-CN")
            {
                //Google 中国的坐标是一套自定义的坐标
                double Lng = double.Parse(RcInfoRaw.GPS_LNG);
                double Lati = double.Parse(RcInfoRaw.GPS_LAT);
                // Applies only when the sGoogleURL page is used with region zh-Hans-CN, which
                // needs a location other than "CN"; the stored GCJ-02 pair is converted to WGS-84.
                GPSPoint gp = GPSCodeChang.GCJ02_to_WGS84(Lng, Lati);
                RcInfoInJson.lng = gp.GetLng().ToString();
                RcInfoInJson.lat = gp.GetLat().ToString();
            }
            else if (getMapEngineURL(cur_region, cur_Location) == sGaoDeURL && cur_region == "zh-Hans-CN")
            {
                RcInfoInJson.lng = RcInfoRaw.GPS_LAT;
                RcInfoInJson.lat = RcInfoRaw.GPS_LNG;
            }
            else
            {
                RcInfoInJson.lng = RcInfoRaw.GPS_LNG;
                RcInfoInJson.lat = RcInfoRaw.GPS_LAT;
            }

            return RcInfoInJson;
        }
        /// <summary>
        /// Produces {"RcInfos":[...]} in list order; an empty collection yields an empty array.
        /// </summary>
        private string ConvertRcInfoList2JSONSString(CSObservableCollection<RepairCenterItem> RcInfoCollection)
        {
            dynamic RcInfosInJson = new JObject();
            RcInfosInJson.RcInfos = new JArray();

            for (int i = 0; i < RcInfoCollection.Count; i++)
            {
                dynamic RcInfo = ConvertRcInfo2JSON(RcInfoCollection[i]);
                RcInfosInJson.RcInfos.Add(RcInfo);
            }
            return RcInfosInJson.ToString();
        }

        /// <summary>
        /// Fire-and-forget; it does nothing while the map is hidden or before navigation completes,
        /// and it sends every center, not just the current page.
        /// </summary>
        private async void RefreshMapView()
        {
            if (mapWebView.Visibility != Visibility.Visible)
            {
                return;
            }

            if (bnavigated)
            {
                string RcListInJosn = ConvertRcInfoList2JSONSString(BriveriaServiceCenterList);

                CustomerSupportRoot.LogS("setServerCenterMarkers2('" + RcListInJosn + "')");
                // The JSON is spliced in as a JavaScript object literal argument, and the script's
                // returned value is logged.
                CustomerSupportRoot.LogS("setServerCenterMarkers " + await mapWebView.ExecuteScriptAsync("setServerCenterMarkers(" + RcListInJosn + ")"));
            }
        }

        /// <summary>
        /// Example: location "CN" with region "zh-Hans-CN" gives sGaoDeURL, "CN" with "en-US" gives
        /// "NotSupport", and any other location gives sGoogleURL whatever the region.
        /// </summary>
        private string getMapEngineURL(string region, string curLocation)
        {
            if (curLocation == "CN")
            {
                if (region == "zh-Hans-CN" || region == "zh-Hant-TW" || region == "zh-Hant-HK" || region == "zh-MO" || region == "en-HK")
                {
                    return sGaoDeURL;
                }
                else
                {
                    return "NotSupport";
                }
            }
            return sGoogleURL;
        }

        /// <summary>
        /// Reads the whole embedded resource into one buffer sized from the stream length and
        /// returns it as base64.
        /// </summary>
        private string imageToBase64String(string imgUrl)
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(imgUrl);
            byte[] data = new byte[stream.Length];
            stream.Read(data, 0, (int)stream.Length);
            return Convert.ToBase64String(data);
        }
        /// <summary>
        /// Each image's base64 text is inserted just before the closing quote of the attribute that
        /// precedes the marker id, first occurrence only; a page lacking a marker is left unchanged
        /// for that image.
        /// </summary>
        private string insertResourceIntoHtml(string maphtml)
        {
            string newMapHtml = maphtml;
            int index = newMapHtml.IndexOf("\" id=\"normal-embedding-image\"");
            if (index != -1)
            {
                string imgbase64 = imageToBase64String("CustomerSupport.Map.Assets.Normal.png");
                CSLog.LogDebug("Normal.png " + imgbase64);
                newMapHtml = newMapHtml.Insert(index, imgbase64);
            }

            index = newMapHtml.IndexOf("\" id=\"satellite-embedding-image\"");
            if (index != -1)
            {
                string imgbase64 = imageToBase64String("CustomerSupport.Map.Assets.Satellite.png");
                CSLog.LogDebug("Satellite.png " + imgbase64);
                newMapHtml = newMapHtml.Insert(index, imgbase64);
            }

            return newMapHtml;
        }

        /// <summary>
        /// Replaces the list, region and location, refreshes paging, and then either loads a new
        /// map page or refreshes markers on the loaded one.
        /// </summary>
        async void IRcInfoToShowOnMap.RcInfoListChangedCallBack(List<RepairCenterItem> RcInfoList, string region, string curLocation)
        {
            try
            {
                CSLog.Log("call RcInfoListChangedCallBack Enter");

                // CoreWebView2 must exist before NavigateToString or ExecuteScriptAsync can be
                // used.
                await mapWebView.EnsureCoreWebView2Async();
                // List, paging and WebView updates run on the UI thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    BriveriaServiceCenterList.Clear();
                    BriveriaServiceCenterList.AddRange(RcInfoList);

                    BriveriaServiceCenterOnePageList.Clear();

                    cur_Location = curLocation;
                    cur_region = region;

                    if (bRcInfoPaged)
                    {
                        // Example: 23 centers at 5 per page give ceil(4.6) = 5 pages; 60 centers
                        // give 12, capped at 10 indicators.
                        int TotalPages = (int)Math.Ceiling((double)BriveriaServiceCenterList.Count / BriveriaServiceCentersInOnePage);
                        numindicatorbar.IndicatorCount = Math.Min(TotalPages, nRcInfoMaxPagesToShow);
                        numindicatorbar.IndicatorSelectedIndex = 0;
                        // With one page or none there is nothing to switch, so the bar is hidden.
                        if (numindicatorbar.IndicatorCount <= 1)
                        {
                            numindicatorbar.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            numindicatorbar.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {
                        RcInfoLV.ItemsSource = BriveriaServiceCenterList;
                    }

                    string mapengineurl = null;
                    mapengineurl = getMapEngineURL(region, curLocation);
                    // Returning here leaves cur_mapengineurl as it was, so a later callback for
                    // that same engine only refreshes markers.
                    if (mapengineurl == "NotSupport")
                    {
                        mapWebView.Visibility = Visibility.Collapsed;
                        MapNotSupported.Visibility = Visibility.Visible;
                        return;
                    }
                    else
                    {
                        mapWebView.Visibility = Visibility.Visible;
                        MapNotSupported.Visibility = Visibility.Collapsed;
                    }
                    // The page is reloaded only when the engine changes; otherwise it is already
                    // loaded and only the markers are replaced.
                    if (cur_mapengineurl != mapengineurl)
                    {
                        bnavigated = false;
                        var htmlStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(mapengineurl);

                        bnavigated = false;

                        byte[] buffer = new byte[htmlStream.Length];
                        htmlStream.Read(buffer, 0, buffer.Length);
                        string html = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);
                        html = insertResourceIntoHtml(html);
                        mapWebView.NavigateToString(html);

                        // Stored right after the navigation starts, so a callback arriving before
                        // it completes takes the refresh branch, which waits for bnavigated.
                        cur_mapengineurl = mapengineurl;
                    }
                    else
                    {
                        RefreshMapView();
                    }

                });
            }
            catch (Exception ex)
            {
                // Any failure, including WebView2 initialisation, swaps the map for the
                // not-supported message.
                CSLog.LogException(ex, "Call back for webview2");
                mapWebView.Visibility = Visibility.Collapsed;
                MapNotSupported.Visibility = Visibility.Visible;
            }
        }

        private void Numindicatorbar_NumIndicatorIndexChangedEvent(object sender, BaseUI.Control.NumIndicatorIndexEventArgs e)
        {
            BriveriaServiceCenterOnePageList.Clear();
            // Example: index 2 with 5 per page copies from item 10, five items, into the list
            // view's source.
            BriveriaServiceCenterOnePageList.AddRange(BriveriaServiceCenterList, e.IndicatorIndex * BriveriaServiceCentersInOnePage, BriveriaServiceCentersInOnePage);
            RcInfoLV.ItemsSource = BriveriaServiceCenterOnePageList;
        }

        /// <summary>
        /// Centres the map on the selected center, using the same coordinate conversion as the
        /// markers.
        /// </summary>
        private async void LocateARcOnMap()
        {
            if (mapWebView.Visibility != Visibility.Visible || RcInfoLV.SelectedItem == null)
            {
                return;
            }

            RepairCenterItem RcInfo = RcInfoLV.SelectedItem as RepairCenterItem;
            string RcInfoInJson = ConvertRcInfo2JSON(RcInfo).ToString();

            CSLog.LogDebug("setMapCenter(" + RcInfoInJson + ")");

            CustomerSupportRoot.LogS("LocateARcOnMap " + await mapWebView.ExecuteScriptAsync("setMapCenter(" + RcInfoInJson + ")"));
        }

        private void RcInfoLV_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Both mouse-up and any key-down re-centre on the current selection.
            LocateARcOnMap();
        }

        private void RcInfoLV_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            LocateARcOnMap();
        }

        void Page_Loaded(object sender, RoutedEventArgs args)
        {
            if (this.FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
                this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;

            // Removing before adding keeps a single subscription when the page is loaded more than
            // once.
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
            RootPlugin.themeDelegator.UIThemeChanged += Root_UIThemeChanged;

            // Applies the current theme right away, since the event fires only on later changes.
            Root_UIThemeChanged(RootPlugin.themeDelegator.Style, RootPlugin.themeDelegator.Theme);
        }
        // Briveria UI theme style and theme change:
        void Root_UIThemeChanged(int style, int theme)
        {
            // Applies the given style and theme to this page.
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        void Page_Unloaded(object sender, RoutedEventArgs args)
        {
            // Detaching lets the root's theme delegator stop calling this page after it leaves the
            // visual tree.
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
