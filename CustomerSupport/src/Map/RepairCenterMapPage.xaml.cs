/*
 * Shows repair centers in a list and as markers on an embedded web map. The map page is an HTML
 * file stored as an assembly resource, with images inlined as base64. RcInfoListChangedCallBack
 * stores the new list and picks a map page from the region and location. If the page is unchanged
 * it redraws the markers at once; otherwise it navigates, and the NavigationCompleted handler
 * pushes the markers after loading. The list view either shows all items or one page chosen
 * through the number indicator bar, and selecting a row centers the map on that repair center.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CustomerSupport.Utils;
using BaseUI;
using BaseUI.Utils;
using CustomerSupport.MaintenanceService.Api.RepairCenter;
using Newtonsoft.Json.Linq;
using Microsoft.Toolkit.Wpf.UI.Controls;
using System.Reflection;

namespace CustomerSupport.Map
{
    /// <summary>
    /// RepairCenterMapPage.xaml 的互動邏輯
    /// </summary>
    public partial class RepairCenterMapPage : Page, IRcInfoToShowOnMap
    {
        private CustomerSupportRoot RootPlugin;

        public RepairCenterMapPage(CustomerSupportRoot root)
        {
            InitializeComponent();
            RootPlugin = root;
            mapWebView.NavigationCompleted += MapWebView_NavigationCompleted;
            numindicatorbar.NumIndicatorIndexChangedEvent += Numindicatorbar_NumIndicatorIndexChangedEvent;
            // bRcInfoPaged is set by its field initializer before this body runs, so the bar
            // starts visible; the list callback later hides it when there is at most one page.
            if (bRcInfoPaged)
                numindicatorbar.Visibility = Visibility.Visible;
            else
                numindicatorbar.Visibility = Visibility.Collapsed;
            MapNotSupported.Text = StringGetter.GetString("NoMapProvider");
        }

        const string taldeno_web = "YOUR_WEB_KEY";
        const string taldeno_js = "YOUR_JS_KEY";

        static string sGaoDeURL = "CustomerSupport.Map.gaode.html";

        static string sGoogleURL = "CustomerSupport.Map.google.html";

        /// <summary>
        /// Full list received from the last callback; the map always gets markers for all of it,
        /// not only the visible page.
        /// </summary>
        private CSObservableCollection<RepairCenterItem> BriveriaServiceCenterList = new CSObservableCollection<RepairCenterItem>();

        /// <summary>
        /// Current list page, refilled from the full list whenever the indicator index changes.
        /// </summary>
        private CSObservableCollection<RepairCenterItem> BriveriaServiceCenterOnePageList = new CSObservableCollection<RepairCenterItem>();

        /// <summary>
        /// Resource name of the map page loaded now; the starting value matches no page, so the
        /// first callback always navigates.
        /// </summary>
        private string cur_mapengineurl = "none";

        private int BriveriaServiceCentersInOnePage = 5;

        private bool bRcInfoPaged = true;

        private int nRcInfoMaxPagesToShow = 10;

        /// <summary>
        /// False from the start of a navigation until it completes; scripts are only invoked once
        /// this is true.
        /// </summary>
        private bool bnavigated = false;

        private string cur_region = "";

        private string cur_Location = "";

        private void mapWebView_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Marks the page ready and sends the stored markers, which covers a list that arrived
        /// while the page was still loading.
        /// </summary>
        private void MapWebView_NavigationCompleted(object sender, Microsoft.Toolkit.Win32.UI.Controls.Interop.WinRT.WebViewControlNavigationCompletedEventArgs e)
        {
            bnavigated = true;
            RefreshMapView();
        }

        /// <summary>
        /// Builds one JSON object for the page scripts from the item's fields. When the Google page
        /// is used with region zh-Hans-CN (only when location is not CN), the coordinates are
        /// parsed and converted from GCJ-02 to WGS-84; a value that is not a valid number makes
        /// double.Parse throw.
        /// </summary>
        private dynamic ConvertRcInfo2JSON(RepairCenterItem RcInfoRaw)
        {
            dynamic tmpObject = new JObject();
            tmpObject.comment = RcInfoRaw.COMMENT;
            tmpObject.address = RcInfoRaw.ADDRESS;
            tmpObject.phone = RcInfoRaw.PHONE;
            tmpObject.hours = RcInfoRaw.HOURS;
            tmpObject.products = RcInfoRaw.PRODUCTS;
            tmpObject.sc_name = RcInfoRaw.SC_NAME;
            if (getMapEngineURL(cur_region, cur_Location) == sGoogleURL && cur_region == "zh-Hans-CN")
            {
                double lng = double.Parse(RcInfoRaw.GPS_LNG);
                double lat = double.Parse(RcInfoRaw.GPS_LAT);
                GPSPoint newPoint = GPSCodeChang.GCJ02_to_WGS84(lng, lat);
                tmpObject.lng = newPoint.GetLng().ToString();
                tmpObject.lat = newPoint.GetLat().ToString();
            }
            else if(getMapEngineURL(cur_region, cur_Location) == sGaoDeURL && cur_region == "zh-Hans-CN")
            {
                tmpObject.lng = RcInfoRaw.GPS_LAT;
                tmpObject.lat = RcInfoRaw.GPS_LNG;
            }
            else
            {
                tmpObject.lng = RcInfoRaw.GPS_LNG;
                tmpObject.lat = RcInfoRaw.GPS_LAT;
            }
            return tmpObject;
        }
        /// <summary>
        /// Wraps every item in an RcInfos array, for example {"RcInfos":[{...},{...}]} for two
        /// items; an empty collection gives an empty array.
        /// </summary>
        private string ConvertRcInfoList2JSONSString(CSObservableCollection<RepairCenterItem> RcInfoCollection)
        {
            dynamic tmpObject = new JObject();
            tmpObject.RcInfos = new JArray();
            for (int i = 0; i < RcInfoCollection.Count; i++)
            {
                dynamic tmpJsonObject = ConvertRcInfo2JSON(RcInfoCollection[i]);
                tmpObject.RcInfos.Add(tmpJsonObject);
            }
            return tmpObject.ToString();
        }

        /// <summary>
        /// Does nothing when the map is hidden or not yet loaded; the navigation handler calls it
        /// again later.
        /// </summary>
        private void RefreshMapView()
        {
            if (mapWebView.Visibility != Visibility.Visible)
                return;
            if (bnavigated == true)
            {
                string jsonString = ConvertRcInfoList2JSONSString(BriveriaServiceCenterList);
                mapWebView.InvokeScriptAsync("setServerCenterMarkers", new string[] { jsonString });
            }
        }

        /// <summary>
        /// Location CN with one of the five listed regions gives the GaoDe page, and CN with any
        /// other region gives NotSupport. Any location other than CN gives the Google page,
        /// whatever the region.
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
            else
            {
                return sGoogleURL;
            }
        }

        /// <summary>
        /// Reads the whole manifest resource into one buffer with a single Read call and returns it
        /// as base64.
        /// </summary>
        private string imageToBase64String(string imgUrl)
        {
            var image = Assembly.GetExecutingAssembly().GetManifestResourceStream(imgUrl);
            byte[] buffer = new byte[image.Length];
            image.Read(buffer, 0, (int)image.Length);
            return Convert.ToBase64String(buffer);
        }

        // GAODE's version does not support local image link, one way is to embed the image in html before navigating :|
        // reference: https://lbs.amap.com/faq/web/marker/how-to/1591 
        // Google works well with it.
        // so we keep this function to make it more general
        private string insertResourceIntoHtml(string maphtml)
        {
            string modifiedhtml = maphtml;
            int pos = 0;
            // Finds the closing quote of the attribute just before the id, so the base64 text is
            // inserted at the end of that attribute value. Only the first match of each id is
            // filled.
            pos = modifiedhtml.IndexOf("\" id=\"normal-embedding-image\"");
            if (pos != -1)
            {
                string image_base64 = imageToBase64String("CustomerSupport.Map.Assets.Normal.png");
                modifiedhtml = modifiedhtml.Insert(pos, image_base64);
            }
            pos = modifiedhtml.IndexOf("\" id=\"satellite-embedding-image\"");
            if (pos != -1)
            {
                string image_base64 = imageToBase64String("CustomerSupport.Map.Assets.Satellite.png");
                modifiedhtml = modifiedhtml.Insert(pos, image_base64);
            }
            return modifiedhtml;
        }

        /// <summary>
        /// Order matters: region and location are stored before any marker JSON is built, because
        /// the coordinate conversion reads them.
        /// </summary>
        void IRcInfoToShowOnMap.RcInfoListChangedCallBack(List<RepairCenterItem> RcInfoList, string region, string curLocation)
        {
            BriveriaServiceCenterList.Clear();
            BriveriaServiceCenterList.AddRange(RcInfoList);
            BriveriaServiceCenterOnePageList.Clear();
            cur_Location = curLocation;
            cur_region = region;
            if (bRcInfoPaged)
            {
                // Pages are rounded up and capped. For example, 23 items at 5 per page gives
                // ceil(4.6) = 5 pages, and 60 items gives 12, capped to 10, so the list cannot
                // show items past the 50th.
                numindicatorbar.IndicatorCount = (int)Math.Min(Math.Ceiling(BriveriaServiceCenterList.Count / (double)BriveriaServiceCentersInOnePage), nRcInfoMaxPagesToShow);
                numindicatorbar.IndicatorSelectedIndex = 0;
                if (numindicatorbar.IndicatorCount <= 1)
                    numindicatorbar.Visibility = Visibility.Collapsed;
                else
                    numindicatorbar.Visibility = Visibility.Visible;
            }
            else
            {
                // Without paging the list binds straight to the full collection.
                RcInfoLV.ItemsSource = BriveriaServiceCenterList;
            }
            string maphtml = getMapEngineURL(region, curLocation);
            // Hides the web view and shows the no-provider text; the markers are not refreshed,
            // because RefreshMapView also skips a hidden view.
            if (maphtml == "NotSupport")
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
            // The same page is still loaded, so only the markers are sent again.
            if (cur_mapengineurl == maphtml)
            {
                RefreshMapView();
            }
            else
            {
                bnavigated = false;
                var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(maphtml);
                bnavigated = false;
                byte[] buffer = new byte[stream.Length];
                stream.Read(buffer, 0, (int)stream.Length);  //将流读取到缓冲区中     
                // The resource is decoded as UTF-8, the images are inlined, and the result is
                // loaded as a string rather than from a file path.
                var tmpurl = System.Text.Encoding.UTF8.GetString(buffer, 0, buffer.Length);   //通过指定字符编码方式获取相应的字符串。
                tmpurl = insertResourceIntoHtml(tmpurl);
                mapWebView.NavigateToString(tmpurl);
                // Recorded after NavigateToString, so the next callback with the same engine skips
                // navigation.
                cur_mapengineurl = maphtml;
            }
        }

        private void Numindicatorbar_NumIndicatorIndexChangedEvent(object sender, BaseUI.Control.NumIndicatorIndexEventArgs e)
        {
            BriveriaServiceCenterOnePageList.Clear();
            // Fills the visible page from offset index times page size, taking up to
            // BriveriaServiceCentersInOnePage items. Page 2 at 5 per page starts at item 10.
            BriveriaServiceCenterOnePageList.AddRange(BriveriaServiceCenterList, e.IndicatorIndex * BriveriaServiceCentersInOnePage, BriveriaServiceCentersInOnePage);
            RcInfoLV.ItemsSource = BriveriaServiceCenterOnePageList;
        }

        private void LocateARcOnMap()
        {
            if (mapWebView.Visibility != Visibility.Visible)
                return;
            // With no selection, for example after the list is replaced, there is nothing to
            // center on.
            if (RcInfoLV.SelectedItem == null)
                return;
            RepairCenterItem selectedItem = RcInfoLV.SelectedItem as RepairCenterItem;
            // Uses the same conversion as the markers, so the center point matches the marker.
            string jsonString = ConvertRcInfo2JSON(selectedItem).ToString();
            mapWebView.InvokeScriptAsync("setMapCenter", new string[] { jsonString });
        }

        private void RcInfoLV_MouseUp(object sender, MouseButtonEventArgs e)
        {
            LocateARcOnMap();
        }
        private void RcInfoLV_KeyDown(object sender, KeyEventArgs e)
        {
            LocateARcOnMap();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (this.FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
            // Removing the handler before adding it stops it from being added twice when the page
            // is loaded again; the current theme is then applied right away.
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
            RootPlugin.themeDelegator.UIThemeChanged += Root_UIThemeChanged;
            Root_UIThemeChanged(RootPlugin.themeDelegator.Style, RootPlugin.themeDelegator.Theme);
        }

        private void Root_UIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this);
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaches from the theme source so an unloaded page gets no theme updates.
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
        }
    }
}
