/*
 * Finds repair centers for a chosen country or region and product line, and shows them either as a
 * list or on a map page hosted in a frame. LoadData resolves the IP-based location and the region
 * list, using the server list or a local fallback, then selects a region. The selection handlers
 * chain from there: the region choice runs LoadProductLine, which fills the product-line box and
 * selects its first entry, and that choice runs GetRepairCenterInfo. Regions found in the
 * no-repair-center table get a paragraph with a link instead of a list. TopGrid_SizeChanged
 * rearranges the filter bar as the page width changes.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using CydaVia;
using CydaVia.Api;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils;
using BI.Event.Defines;
using CustomerSupport.Map;
using CustomerSupport.MaintenanceService.Api;
using CustomerSupport.MaintenanceService.Api.RepairCenter;
using CustomerSupport.MaintenanceService.Models;
using CustomerSupport.MaintenanceService.Utils;
using CustomerSupport.Utils;
using TaldeNo.Utils;
using Newtonsoft.Json.Linq;
using Windows.System;

namespace CustomerSupport.MaintenanceService
{
    public partial class RepairCenterPage:Page
    {
        /// <summary>
        /// Tag passed to the trace calls so their entries name this page.
        /// </summary>
        private const string ClassName = "RepairCenterPage";
        private static bool bTest = false;

        private CustomerSupportRoot RootPlugin;
        /// <summary>
        /// Serves as the page's DataContext, so XAML bindings resolve against it.
        /// </summary>
        private RepairCenterModel m_Model = new RepairCenterModel();
        /// <summary>
        /// GetLocationMap gives a map with "Lat" and "Lng" keys, or null when no position is
        /// available.
        /// </summary>
        private LocationManager manager = new LocationManager();
        /// <summary>
        /// Set by RcFilterLV_SelectionChanged and reset to null by LoadProductLine; null or an id
        /// of "all" means no product-line filter.
        /// </summary>
        private RepairCenterProductLineItem currentProductLine;
        //this was binded with listview and cscombobox
        private CustomObservableCollection<RepairCenterItem> ServiceCenterList = new CustomObservableCollection<RepairCenterItem>();
        /// <summary>
        /// Stays "" unless InitIPLocation reports "CN"; "CN" restricts the region list to the
        /// zh-Hans-CN entry and is passed on to the map page.
        /// </summary>
        private string curLocation = "";
        /// <summary>
        /// Disabled while a fetch runs so the user cannot switch tabs halfway through a load.
        /// </summary>
        private UIElement MaintenanceTabPanel;
        /// <summary>
        /// Created once in the constructor and reused; the frame navigates to it in map mode and it
        /// receives results through IRcInfoToShowOnMap.
        /// </summary>
        private Page MapPage;
        private bool bInChina;
        private const bool MAP_UNSUPPORTRESION_DISABLEMODE = false;
        /// <summary>
        /// Entry from the no-repair-center table whose CName equals the selected region's English
        /// country name, or null; recomputed at the start of LoadProductLine and
        /// GetRepairCenterInfo.
        /// </summary>
        private NoRepairCenterParameter NoServiceRegion;

        /// <summary>
        /// Backing store for WinWidth, default 0.0; Page_SizeChanged keeps it equal to ActualWidth
        /// so markup can bind to the page width.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(RepairCenterPage), new PropertyMetadata(0.0));
        /// <summary>
        /// Binds the model and the result list, sets up the view-switch buttons and builds the map
        /// page up front, so later mode switches only navigate the frame.
        /// </summary>
        public RepairCenterPage(CustomerSupportRoot root,TabControl tab)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            InitializeComponent();
            DataContext = m_Model;
            RootPlugin = root;
            MaintenanceTabPanel =tab;
            // Clearing or adding to ServiceCenterList updates the list view directly;
            // GetRepairCenterInfo relies on this and never rebinds it.
            RcInfoLV.ItemsSource = ServiceCenterList;
            if (CustomerSupport.UtilsAPI.WebView2Checker.CheckWebView2IsInstalled())
            {
                CSLog.Log("Webview2 runtime is installed now!");
                this.MapSwitchButton.Visibility = Visibility.Visible;
                this.MapSwitchButton.IsEnabled = true;
            }
            else
            {
                CSLog.Log("Webview2 runtime is not installed now!");
                this.MapSwitchButton.Visibility = Visibility.Visible;
                this.MapSwitchButton.IsEnabled = true;
			}
			this.ListSwitchButton.Visibility = Visibility.Visible;
            // Attached after InitializeComponent, so a checked state set in markup does not run
            // these handlers while the page is being built.
            ListSwitchButton.Checked += ListSwitchButton_Checked;
            MapSwitchButton.Checked += MapSwitchButton_Checked;
            MapPage = new RepairCenterMapPage2(root);
        }

        #region Method
        /// <summary>
        /// Load Data
        /// </summary>
        public async void LoadData()
        {
            int index = 0;
            PbLayout.Visibility = Visibility.Visible;
            // Sorted local copy of the known regions; it supplies Bcp47 codes for server entries
            // and becomes the list itself when the server list cannot be fetched.
            List<RepairCenterInforParameter> localRegionList = RepairCenterParameter.RepairCenterParameters.OrderBy(x => x.DisplayName).ToList();

            // A failed attempt is only logged; after two failures curLocation stays "" and loading
            // goes on. InitIPLocation shows the network panel on failure, and the SetNoData(0)
            // below hides it again once the region list arrives.
            int TryCount = 0;
            while (TryCount < 2)
			{
				try
				{
                    await InitIPLocation();
                    break;
                }
				catch (Exception e)
				{
                    CSLog.Log("InitIPLocation Failed: " + e.Message + e.StackTrace);
                }

                TryCount++;
            }

            // Retry trace: a null result on the first pass sets TryCount to 1 and loops; a null on
            // the second pass throws, and the catch sees TryCount 1 and uses the local list. An
            // exception on the first pass has the catch raise TryCount to 1 and loop once more.
            TryCount = 0;
            while (TryCount < 2)
			{
				try
				{
					CSLog.Log("Get RC Region list");
                    List<RepairCenterInforParameter> serverRegionList = await ApiUtility.GetResults<List<RepairCenterInforParameter>>(new GetServiceCenterRegionsAndCountriesApi(null));
                    if (serverRegionList == null)
                    {
                        CSLog.Log("Get RC region failed");
                        if (TryCount >= 1)
                        {
                            throw new Exception();
                        }
                        TryCount++;
                        continue;
                    }

                    // Hides both no-data panels, including a network panel left by a failed
                    // location attempt.
                    this.SetNoData(0);
                    // Each server entry takes the Bcp47Code of the local entry with the same
                    // CName; entries with no local match keep the value they came with.
                    foreach (RepairCenterInforParameter item in serverRegionList)
                    {
                        RepairCenterInforParameter repairCenterInforParameter = localRegionList.Find(c => c.CName == item.CName);
                        if (repairCenterInforParameter != null)
                        {
                            item.Bcp47Code = repairCenterInforParameter.Bcp47Code;
                        }
                    }

                    //We need filter again
                    if (RootPlugin.WebApiRegion == "CN" || curLocation == "CN")
                    {
                        serverRegionList.RemoveAll(s => s.Bcp47Code != "zh-Hans-CN");
                    }

                    // Entries with a null CountryName sort first, the rest by CompareTo on the
                    // name; for example null, "France", "Brazil" becomes null, "Brazil", "France".
                    serverRegionList.Sort((x, y) =>
                    {
                        if((x.CountryName==null) && (y.CountryName == null))
                        {
                            return 0;
                        }
						else if(x.CountryName == null)
						{
                            return -1;
						}
						else
						{
                            if(y.CountryName==null)
							{
                                return 1;
							}
                            else
							{
                                return x.CountryName.CompareTo(y.CountryName);
							}
						}
					});

                    this.CountryFilterLV.ItemsSource = serverRegionList;
                    // First tries an exact match on the current region code. The fallback below
                    // looks only at entries without a code, matches CName against the current
                    // region's SupportParamCName, and writes that region's language code into the
                    // matched entry.
                    index = serverRegionList.FindIndex((RepairCenterInforParameter item) => item.Bcp47Code == CountryParams.RegionCode.Current);
                    CSLog.Log(string.Format("Find the Region by BCP47 {0}", index));
                    if (index == -1)
                    {
                        CountryParams.Region currentRegion = CountryParams.RegionCode.CurrentRegion;
                        index = serverRegionList.FindIndex(delegate (RepairCenterInforParameter item)
                        {
                            if (item.Bcp47Code == null)
                            {
                                CSLog.LogDebug("Find the RegionName " + item.CName + " " + currentRegion.SupportParamCName);
                                if (item.CName == currentRegion.SupportParamCName)
                                {
                                    item.Bcp47Code = currentRegion.Bcp47LangCode;
                                    return true;
                                }
                                return false;
                            }
                            return false;
                        });
                    }
                }
                catch (Exception e)
                {
                    // The first exception costs one retry; the second falls through to the local
                    // list.
                    if (TryCount == 0)
                    {
                        TryCount++;
                        continue;
                    }

                    RootPlugin.Log("Load Region list " + e.Message + e.StackTrace);
                    RootPlugin.LogError(ErrorCode.repairservice_repaircenter_00, "Get RepairCenter Info");
                    //Network error
                    
                    if (this.RootPlugin.WebApiRegion == "CN" || curLocation == "CN")
                    {
                        localRegionList.RemoveAll(s => s.Bcp47Code != "zh-Hans-CN");
                    }
                    else
                    {
                        foreach (NoRepairCenterParameter parameter in NoRepairCenterParameter.RepairInformationParameters)
                        {
                            localRegionList.Add(new RepairCenterInforParameter(parameter));
                        }
                    }
                    index = localRegionList.FindIndex((RepairCenterInforParameter item) => item.Bcp47Code == CountryParams.RegionCode.Current);
                    if (index == -1)
                    {
                        index = localRegionList.FindIndex(c => c.CountryName == CountryParams.RegionCode.CurrentRegion.SupportParamCName);
                    }
                    this.CountryFilterLV.ItemsSource = localRegionList;
                    RootPlugin.Log(string.Format("Load Region List {0}", TryCount));
                }

                // Leaves the loop after either a successful server load or the fallback; only the
                // paths that call continue loop again.
                break;
            }
 
            // An index of -1 falls back to the first entry. Setting the selection raises
            // CountryFilterLV_SelectionChanged, which starts the product-line load.
            this.CountryFilterLV.SelectedIndex = index == -1 ? 0 : index;
        }

        /// <summary>
        /// Asks the IP geolocation query for "location_code", passing true when the web API region
        /// is CN. Only "CN" changes state, setting bInChina and curLocation; any other code leaves
        /// them as they are. On any failure, including a null result, it shows the network panel,
        /// hides the progress layout and rethrows, so LoadData counts the attempt.
        /// </summary>
        private async Task InitIPLocation()
        {
            try
            {
                JToken result = (JToken)await Win32Utils.ApiUtils.QueryIP2Location(RootPlugin.WebApiRegion == "CN");
                string str = result.Value<string>("location_code");
                RootPlugin.Log("Position is " + str);
                if (( str == "CN" ))
                {
                    this.bInChina = true;
                    curLocation = "CN";
                }
            }
            catch (Exception e)
            {
                RootPlugin.Log("IPLocation Exception: " + e.Message + e.StackTrace);
                RootPlugin.LogError(ErrorCode.repairservice_repaircenter_00, "IPLocation");
                this.SetNoData(1);
                this.PbLayout.Visibility = Visibility.Collapsed;
                throw e;
            }
        }

        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.WinWidth = ActualWidth;
        }
        public double WinWidth
        {
            get { return (double)GetValue(WinWidthProperty); }
            set { SetValue(WinWidthProperty, value); }
        }
        /// <summary>
        /// Load ProductLine
        /// </summary> 
        private async Task LoadProductLine(RepairCenterInforParameter regionItem, string regionCode = null)
        {
            this.PbLayout.Visibility = Visibility.Visible;
            this.RepairInformationSP.Visibility = Visibility.Collapsed;
            this.MaintenanceTabPanel.IsEnabled = false;
            this.IsEnabled = false;
            try
            {
                NoServiceRegion = null;
                if (regionItem != null)
                {
                    NoServiceRegion = NoRepairCenterParameter.RepairInformationParameters.Find(c => c.CName == regionItem.EN_CountryName);
                }

                List<RepairCenterProductLineItem> productLine = null;
                // A no-service region gets just the "all" entry, with the filter disabled, because
                // it has no repair centers to filter.
                if (NoServiceRegion != null)
                {
                    productLine = new List<RepairCenterProductLineItem>();
                    productLine.Insert(0, new RepairCenterProductLineItem("all", StringGetter.GetString("ProductLineFilter_Content")));
                    this.RcFilterLV.ItemsSource = productLine;
                    this.RcFilterLV.IsEnabled = false;
                }
                else
                {
                    // A null result from the server makes Insert throw, so control goes to the
                    // catch.
                    productLine = await ApiUtility.GetResults<List<RepairCenterProductLineItem>>(new GetRepairCenterProductLineDirectApi(regionItem));
                    productLine.Insert(0, new RepairCenterProductLineItem("all", StringGetter.GetString("ProductLineFilter_Content")));
                    this.RcFilterLV.ItemsSource = productLine;
                    this.RcFilterLV.IsEnabled = true;
                    this.CountryFilterLV.IsEnabled = true;
                }

                if (((productLine != null) && (productLine.Count > 0)))
                {
                    // Replacing ItemsSource can clear the selection first and raise a change with
                    // index -1, which RcFilterLV_SelectionChanged ignores. Selecting index 0
                    // ("all") then runs GetRepairCenterInfo with no filter.
                    this.RcFilterLV.SelectedIndex = 0;
                    currentProductLine = null;
                    return;
                }

                CSLog.Log("ProductList is null");
            }
            catch (Exception e)
            {
                RootPlugin.LogException(e, "RepairCenter Productline");
                RootPlugin.LogError(ErrorCode.repairservice_repaircenter_00, "RepairCenter Productline");
                this.PbLayout.Visibility = Visibility.Collapsed;
                this.MaintenanceTabPanel.IsEnabled = true;
                this.IsEnabled = true;
                // Mirrors the end of GetRepairCenterInfo: the button of the view now shown is
                // disabled, so the only switch offered is to the other view.
                if (this.MapSwitchButton.Visibility == Visibility.Visible)
                {
                    if ((bool)this.MapSwitchButton.IsChecked)
                    {
                        this.MapSwitchButton.IsEnabled = false;
                    }
                    else
                    {
                        this.ListSwitchButton.IsEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// A null _FilterList means every product line. Either a text-and-link paragraph or a
        /// fetched list is shown, and the shared block at the end always restores the enabled state
        /// and the switch buttons.
        /// </summary>
        private async Task GetRepairCenterInfo(List<string> _FilterList = null)
        {
            this.PbLayout.Visibility = Visibility.Visible;
            this.MapFrame.Visibility = Visibility.Collapsed;
            this.MaintenanceTabPanel.IsEnabled = false;
            this.IsEnabled = false;
            try
            {
                RepairCenterInforParameter regionItem = (RepairCenterInforParameter)this.CountryFilterLV.SelectedItem;
                NoServiceRegion = null;
                if (regionItem != null)
                {
                    NoServiceRegion = NoRepairCenterParameter.RepairInformationParameters.Find(c => c.CName == regionItem.EN_CountryName);
                }
                
                if (NoServiceRegion != null)
                {
                    ServiceCenterList.Clear();
                    NoDataLayout1.Visibility = Visibility.Collapsed;
                    ListTitleGrid.Visibility = Visibility.Collapsed;
                    RcInfoLV.Visibility = Visibility.Collapsed;


                    // Builds a fresh read-only document each time, so the text of a previously
                    // selected region does not remain.
                    EnabledFlowDocument enabledFlowDocument = new EnabledFlowDocument();
                    RepairInformationRTb.Document = enabledFlowDocument;
                    FontFamily fontFamily = new FontFamily("Segoe UI");

                    enabledFlowDocument.FontSize = 15;
                    enabledFlowDocument.Focusable = false;
                    enabledFlowDocument.FontFamily = fontFamily;
 
                    string str = NoServiceRegion.Information;

                    // Splits Information around LinkString. Example: Information "Visit our site
                    // for help" with LinkString "our site" gives idx 6, before "Visit ", after "
                    // for help". When LinkString is absent, both parts stay empty and only the
                    // link is shown.
                    int idx = str.IndexOf(NoServiceRegion.LinkString);
                    string textBeforeLink = string.Empty;
                    string textAfterLink = string.Empty;
                    if (idx >= 0)
                    {
                        textBeforeLink = str.Substring(0, idx);
                        textAfterLink = str.Substring(idx + NoServiceRegion.LinkString.Length);
                    }          

                    Paragraph paragraph = new Paragraph();
                    paragraph.Inlines.Add(new Run(textBeforeLink));
                    enabledFlowDocument.Blocks.Add(paragraph);


                    enabledFlowDocument.TextAlignment = TextAlignment.Center;

                    // The link opens the selected region's URL and shows LinkString as its text,
                    // so it reads in place of the text removed by the split.
                    HyperlinkButton hyperlinkButton = new HyperlinkButton()
                    {
                        NavigateUri = new Uri(regionItem.URL),
                        Content = NoServiceRegion.LinkString,
                        Style = FindResource("CommonHyperlinkButtonStyle") as Style,
                        FontSize = 15
                    };


                    InlineUIContainer inlineUIContainer = new InlineUIContainer()
                    {
                        Child = hyperlinkButton,
                        BaselineAlignment = BaselineAlignment.Center
                    };

                    paragraph.Inlines.Add(inlineUIContainer);
                    paragraph.Inlines.Add(new Run(textAfterLink));


                    // If the list button was not already checked, this runs
                    // ListSwitchButton_Checked, which calls this method again; that second pass
                    // takes this same branch.
                    this.ListSwitchButton.IsChecked = true;
                    this.MapSwitchButton.IsEnabled = false;

                    RepairInformationSP.Visibility = Visibility.Visible;
                }
                else
                {
                    this.ListTitleGrid.Visibility = Visibility.Collapsed;
                    this.RcInfoLV.Visibility = Visibility.Collapsed;
                    Dictionary<string, string> location = await this.manager.GetLocationMap();
                    // The location button appears only when no position is known, so the user can
                    // turn location on and get results sorted by distance.
                    this.LocationBtn.Visibility = ((location == null) ? Visibility.Visible : Visibility.Collapsed);
                    string bcp47Code = regionItem == null ? CountryParams.RegionCode.CurrentRegion.Bcp47LangCode : regionItem.Bcp47Code;
                    string latitude;
                    string longitude;
                    if (location == null)
                    {
                        // With no known position, "0" is sent for both coordinates.
                        latitude = (longitude = "0");
                    }
                    else
                    {
                        latitude = location["Lat"];
                        longitude = location["Lng"];
                    }
                    List<RepairCenterItem> results = await ApiUtility.GetResults<List<RepairCenterItem>>(new GetRepairCenterInfoDirectApi(latitude, longitude, regionItem, _FilterList));
                    // Replaces the whole list instead of merging it, so results from an earlier
                    // region or filter never remain.
                    this.ServiceCenterList.Clear();
                    this.ServiceCenterList.AddRange(results);
                    RepairInformationSP.Visibility = Visibility.Collapsed;
                    if (this.ServiceCenterList.Count == 0)
                    {
                        this.NoDataLayout1.Visibility = Visibility.Visible;
                        // With no results the map has nothing to plot, so map mode is turned off.
                        this.MapSwitchButton.IsEnabled = false;
                    }
                    else
                    {
                        this.SetNoData(0);
                        this.ListTitleGrid.Visibility = Visibility.Visible;
                        this.RcInfoLV.Visibility = Visibility.Visible;
                        this.MapSwitchButton.IsEnabled = true;
                        (MapPage as IRcInfoToShowOnMap).RcInfoListChangedCallBack(results, bcp47Code, curLocation);
                        // The frame is shown only in map mode; in list mode it stays collapsed
                        // even though the map page has been given the new results.
                        if (this.MapSwitchButton.IsChecked.Value)
                        {
                            this.MapFrame.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            this.MapFrame.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
            catch(Exception e)
            {
                RootPlugin.LogException(e, "Get RepairCenter Info");
                RootPlugin.LogError(ErrorCode.repairservice_repaircenter_00, "Get RepairCenter Info");
                this.NoDataLayout1.Visibility = Visibility.Visible;
                this.MapFrame.Visibility = Visibility.Collapsed;
            }

            // Runs after every path, including failures. In the no-service path the list is
            // checked and the map button was disabled above, so both switch buttons end up
            // disabled.
            this.PbLayout.Visibility = Visibility.Collapsed;
            this.MaintenanceTabPanel.IsEnabled = true;
            this.IsEnabled = true;
            if (this.MapSwitchButton.Visibility == Visibility.Visible)
            {
                if ((bool)this.MapSwitchButton.IsChecked)
                {
                    this.MapSwitchButton.IsEnabled = false;
                }
                else
                {
                    this.ListSwitchButton.IsEnabled = false;
                }
            }
        }
        #endregion
        #region Method
        /// <summary>
        /// Turns the chosen product line into the API filter. Example: id "P12" gives ["P12"];
        /// "all" or no choice gives null, meaning no filter.
        /// </summary>
        private List<string> GetSelectedFilterItemId()
        {
            List<string> result = null;
            if (currentProductLine != null)
            {
                result = ((currentProductLine.id == "all") ? null : new List<string> { currentProductLine.id });
            }
            return result;
        }

        /// <summary>
        /// Sends the refresh click event, then reloads with the current region and product-line
        /// filter.
        /// </summary>
        private async void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_servicelocation_Refresh", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3");
            await GetRepairCenterInfo(GetSelectedFilterItemId());
        }

        private void Root_UIThemeChanged(int style, int theme)
        {
            BaseUI.ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        /// <summary>
        /// Removing the handler before adding it keeps a single subscription when the page is
        /// loaded more than once. The current theme is applied at once instead of waiting for the
        /// next change.
        /// </summary>
        private void CenterPage_Loaded(object sender, RoutedEventArgs e)
        {
            if (FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
            RootPlugin.themeDelegator.UIThemeChanged += Root_UIThemeChanged;
            Root_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);
        }

        /// <summary>
        /// Detaches from the theme source so theme changes no longer reach the page while it is
        /// unloaded.
        /// </summary>
        private void CenterPage_Unloaded(object sender, RoutedEventArgs e)
        {
            RootPlugin.themeDelegator.UIThemeChanged -= Root_UIThemeChanged;
        }

        /// <summary>
        /// Switches to map mode without fetching again: it unchecks and enables the list button,
        /// navigates the frame to the cached map page and sends it a copy of the current results.
        /// Unchecking the list button does not run ListSwitchButton_Checked.
        /// </summary>
        private void MapSwitchButton_Checked(object sender, RoutedEventArgs e)
        {
            RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_AMAP_check", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3");
            ListLayout.Visibility = Visibility.Collapsed;
            MapFrame.Visibility = Visibility.Visible;
            ListSwitchButton.IsChecked = false;
            ListSwitchButton.IsEnabled = true;
            MapSwitchButton.IsEnabled = false;
            RepairCenterInforParameter repairCenterInforParameter = (RepairCenterInforParameter)CountryFilterLV.SelectedItem;
            string bcp47Code = repairCenterInforParameter == null ? CountryParams.RegionCode.CurrentRegion.Bcp47LangCode : repairCenterInforParameter.Bcp47Code;
            MapFrame.Navigate(MapPage);
            (MapPage as IRcInfoToShowOnMap).RcInfoListChangedCallBack(this.ServiceCenterList.ToList(), bcp47Code, curLocation);
        }

        /// <summary>
        /// The map button is unchecked before the fetch, so GetRepairCenterInfo sees list mode,
        /// keeps the frame collapsed and disables the list button. The frame is cleared only after
        /// the fetch has finished.
        /// </summary>
        private async void ListSwitchButton_Checked(object sender, RoutedEventArgs e)
        {
            ListLayout.Visibility = Visibility.Visible;
            MapFrame.Visibility = Visibility.Collapsed;
            MapSwitchButton.IsChecked = false;
            MapSwitchButton.IsEnabled = true;
            ListSwitchButton.IsEnabled = false;
            await GetRepairCenterInfo(GetSelectedFilterItemId());
            MapFrame.Navigate(null);
        }

        /// <summary>
        /// A null selection, such as the one raised when ItemsSource is replaced, is ignored so no
        /// load runs without a region.
        /// </summary>
        private async void CountryFilterLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.CountryFilterLV.SelectedItem != null)
            {
                RepairCenterInforParameter repairCenterInforParameter = this.CountryFilterLV.SelectedItem as RepairCenterInforParameter;
                string bcp47Code = repairCenterInforParameter == null ? CountryParams.RegionCode.CurrentRegion.Bcp47LangCode : repairCenterInforParameter.Bcp47Code;
                await LoadProductLine(repairCenterInforParameter, bcp47Code);
            }
        }

        /// <summary>
        /// Index -1 comes from a cleared selection, as when LoadProductLine replaces the items, and
        /// is skipped so only a real choice starts a fetch.
        /// </summary>
        private async void RcFilterLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox.SelectedIndex != -1)
            {
                currentProductLine = comboBox.SelectedItem as RepairCenterProductLineItem;
                await GetRepairCenterInfo(GetSelectedFilterItemId());
            }
        }

        /// <summary>
        /// Remembers which layout was last applied ("None", "Full", "Narrow", "Narrow2" or "Normal"
        /// to "Normal4"), so each layout's properties are set only when the band changes.
        /// </summary>
        private string TopGridStatus = "None";

        /// <summary>
        /// Picks a layout band from the page width. Example with a 574-wide stack and an 80-wide
        /// refresh button (total 664): width 900 is over 884 and gives Normal, 860 gives Normal2,
        /// 830 gives Normal3, and 800 gives Normal4 with Refresh on the second row.
        /// </summary>
        private void TopGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Width of the filter row: both switch buttons, both combo boxes and the location
            // button, plus fixed gaps of 20, 20, 4 and 10.
            double expandStackPanelWidth = MapSwitchButton.ActualWidth + ListSwitchButton.ActualWidth + 20
                + CountryFilterLV.ActualWidth + 20
                + RcFilterLV.ActualWidth + 4
                + LocationBtn.ActualWidth + 10;
            double expendAllButtonWidth = expandStackPanelWidth + RefreshBtn.ActualWidth + 10;

            MetroEventSource.Log.FunctionInner(ClassName, string.Format("Width: all {0} stack {1}",expendAllButtonWidth,expandStackPanelWidth), "TopGrid_SizeChanged");
            MetroEventSource.Log.FunctionInner(ClassName, string.Format("Width: win {0} Grid {1}", this.ActualWidth, TopGrid.ActualWidth), "TopGrid_SizeChanged");
            if (this.ActualWidth >= 1600)
            {
                if(TopGridStatus != "Full")
                {
                    TopGridStatus = "Full";
                    ComboxSP.Orientation = Orientation.Horizontal;
                    RefreshBtn.SetValue(Grid.RowProperty, 0);
                    RefreshBtn.Margin = new Thickness(0, 0, 0, 0);
                    TopGrid.Margin = new Thickness(200, 28, 54, 28);
                }
            }
            else if (this.ActualWidth < 640)
            {
                // Below 640, the combo boxes stay in one row if the page is more than 36 wider
                // than the stack; otherwise they stack vertically, aligned to the right.
                if (this.ActualWidth > expandStackPanelWidth + 36)
                {
                    if (TopGridStatus != "Narrow")
                    {
                        TopGridStatus = "Narrow";
                        TopGrid.Margin = new Thickness(18, 28, 18, 28);

                        RefreshBtn.SetValue(Grid.RowProperty, 1);
                        this.CountryFilterLV.Margin = new Thickness(0,0,20,4);
                        ComboxSP.Orientation = Orientation.Horizontal;
                    }

                    // Worked out on every resize, not only on a band change: the right margin of
                    // Refresh is the grid width left after the stack, clamped at 0. Example: grid
                    // 700 and stack 574 give 126.
                    double x = TopGrid.ActualWidth - expandStackPanelWidth;
                    if (x < 0)
                    {
                        x = 0;
                    }

                    RefreshBtn.Margin = new Thickness(0, 8, x, 0);
                }
                else
                {
                    if (TopGridStatus != "Narrow2")
                    {
                        TopGridStatus = "Narrow2";
                        TopGrid.Margin = new Thickness(18, 28, 18, 28);
                        this.CountryFilterLV.Margin = new Thickness(0, 0, 0, 4);
                        ComboxSP.Orientation = Orientation.Vertical;
                        RefreshBtn.SetValue(Grid.RowProperty, 1);
                        ComboxSP.HorizontalAlignment = HorizontalAlignment.Right;
                        RefreshBtn.Margin = new Thickness(0, 8, 0, 0);
                    }
                }
            }
            else
            {
                // The left margin of the grid shrinks from 200 to 160 to 140 as the spare width
                // beyond the full row falls past 220, 180 and 160.
                if (this.ActualWidth > expendAllButtonWidth + 220)
                {
                    if (TopGridStatus != "Normal")
                    {
                        TopGridStatus = "Normal";
                        this.CountryFilterLV.Margin = new Thickness(0, 0, 20, 4);
                        ComboxSP.Orientation = Orientation.Horizontal;
                        RefreshBtn.SetValue(Grid.RowProperty, 0);
                        RefreshBtn.Margin = new Thickness(0, 0, 0, 0);
                        TopGrid.Margin = new Thickness(200, 28, 36, 28);
                    }
                }
                else if (this.ActualWidth > expendAllButtonWidth + 180)
                {
                    if (TopGridStatus != "Normal2")
                    {
                        TopGridStatus = "Normal2";
                        this.CountryFilterLV.Margin = new Thickness(0, 0, 20, 4);
                        ComboxSP.Orientation = Orientation.Horizontal;
                        RefreshBtn.SetValue(Grid.RowProperty, 0);
                        TopGrid.Margin = new Thickness(160, 28, 36, 28);
                        RefreshBtn.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
                else if (this.ActualWidth > expendAllButtonWidth + 160)
                {
                    if (TopGridStatus != "Normal3")
                    {
                        TopGridStatus = "Normal3";
                        this.CountryFilterLV.Margin = new Thickness(0, 0, 20, 4);
                        ComboxSP.Orientation = Orientation.Horizontal;
                        RefreshBtn.SetValue(Grid.RowProperty, 0);
                        TopGrid.Margin = new Thickness(140, 28, 36, 28);
                        RefreshBtn.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
                else
                {
                    if (TopGridStatus != "Normal4")
                    {
                        TopGridStatus = "Normal4";
                        this.CountryFilterLV.Margin = new Thickness(0, 0, 20, 4);
                        ComboxSP.Orientation = Orientation.Horizontal;
                        TopGrid.Margin = new Thickness(140, 28, 18, 28);
                        RefreshBtn.SetValue(Grid.RowProperty, 1);
                    }

                    

                    // Same leftover-width margin as the narrow band, worked out again on each
                    // resize while in Normal4.
                    double x = TopGrid.ActualWidth - expandStackPanelWidth;
                    if (x < 0)
                    {
                        x = 0;
                    }

                    RefreshBtn.Margin = new Thickness(0, 8, x , 0);
                }
            }
        }

        /// <summary>
        /// Sets the two no-data panels: 0 hides both, 1 shows the network panel, 2 shows the data
        /// panel, 3 shows both; any other value changes nothing.
        /// </summary>
        private void SetNoData(int s)
        {
            switch (s)
            {
                //NoInformation
                case 0:
                    NoDataLayoutNet.Visibility = Visibility.Collapsed;
                    NoDataLayout1.Visibility = Visibility.Collapsed;
                    break;
                //Network
                case 1:
                    NoDataLayoutNet.Visibility = Visibility.Visible;
                    NoDataLayout1.Visibility = Visibility.Collapsed;
                    break;
                //BackData
                case 2:
                    NoDataLayoutNet.Visibility = Visibility.Collapsed;
                    NoDataLayout1.Visibility = Visibility.Visible;
                    break;
                //NoneInfoandNetwork
                case 3:
                    NoDataLayoutNet.Visibility = Visibility.Visible;
                    NoDataLayout1.Visibility = Visibility.Visible;
                    break;
            }
        }
        #endregion
        #region Event
        /// <summary>
        /// Dismissing the network message shows the no-data panel in its place.
        /// </summary>
        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            this.SetNoData(2);
        }

        /// <summary>
        /// Runs the whole startup sequence again, from location through region selection; it is not
        /// awaited.
        /// </summary>
        private void TryAgainBtn_Click(object sender, RoutedEventArgs e)
        {
            this.LoadData();
        }

        private async void LocationBtn_Click(object sender, RoutedEventArgs e)
        {
            //if Local turned off,ms-settings:privacy-location will be call local service to turn on;

            RootPlugin.BISendEvent(BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_servicelocation_accurate", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3");
            // Opens the Windows location privacy settings page so the user can turn location on;
            // the page itself does not reload when the user returns.
            bool bRet = await Windows.System.Launcher.LaunchUriAsync(new Uri("ms-settings:privacy-location"));
        }
        #endregion
    }
}
