/*
 * Drives a repair-progress lookup page where the user identifies a repair in one of three ways: a
 * typed repair number, a typed serial number, or a serial number taken from their own product
 * list. Submitting searches for that key and navigates the supplied frame to a result page. The
 * product list is fetched only when the root plugin reports a login. It arrives asynchronously,
 * either through the callback given to RootPlugin.GetProductList or through the
 * ReceiveProductsData event, and both routes end in ProductListCallback, which fills MyProductList
 * on the UI dispatcher. Theme, login, network and product-data handlers are attached in
 * ProgressPage_Loaded and detached in ProgressPage_Unloaded, and the submit button's enabled state
 * is recomputed from three checks whenever text or selection changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CydaVia.Utils;
using Newtonsoft.Json.Linq;
using Windows.Data.Json;
using Windows.Storage;
using System.Windows.Threading;
using Windows.Networking.Connectivity;
using CustomerSupport.MaintenanceService;
using CustomerSupport.MaintenanceService.Models;
using TaldeNo.Utils;
using VelraLio;
using CustomerSupport.MaintenanceService.Utils;
using BaseUI;
using System.Windows.Controls.Primitives;
using CustomerSupport.Utils;

namespace CustomerSupport.MaintenanceService
{
    /// <summary>
    /// RepairProgressPage.xaml 的互動邏輯
    /// </summary>
    public partial class RepairProgressPage : Page
    {
        /// <summary>
        /// Tag passed to the event-source log calls in this class so their entries can be
        /// attributed to it.
        /// </summary>
        private const string ClassName = "RepairProgressPage";

        /// <summary>
        /// Serves as the page's DataContext and as the source of the localized status strings read
        /// through GetDynamicMember on load.
        /// </summary>
        private RepairProgressModel m_Model = new RepairProgressModel();
        private CustomerSupportRoot RootPlugin;
        private Frame frame;
        /// <summary>
        /// Bound as MyProductListBox's ItemsSource; ProductListCallback and OnConnectivityChanged
        /// only load products while this list is empty.
        /// </summary>
        private CustomObservableCollection<ProductInfoItem> MyProductList = new CustomObservableCollection<ProductInfoItem>();

        /// <summary>
        /// root supplies login state, theme values, product data, logging and navigation;
        /// repairProgressFrame is the frame the result page is navigated into on submit.
        /// </summary>
        public RepairProgressPage(CustomerSupportRoot root, Frame repairProgressFrame)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Called, ".ctor");
            // 此為設計工具所需的呼叫。
            InitializeComponent();

            CustomerSupportRoot.SetLanguageDisplay(this);
            DataContext = m_Model;

            RootPlugin = root;
            // Applies the current theme at construction; it is applied again on each load and on
            // every UIThemeChanged event.
            Root_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);

            frame = repairProgressFrame;

            MyProductListBox.ItemsSource = MyProductList;

            // Registered with handledEventsToo set to true, so ListBox_MouseWheel still runs after
            // the ListBox's own scrolling has marked the wheel event handled.
            MyProductListBox.AddHandler(MouseWheelEvent, new MouseWheelEventHandler(this.ListBox_MouseWheel), true);  //跳過滾輪拖放select影響列表滾動問題
        }

        private void Root_UIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }

        /// <summary>
        /// Branches on login state: when logged in it hides the login button and starts loading
        /// products, otherwise it hides the list and shows the login button.
        /// </summary>
        public async void LoadData()
        {
            if (RootPlugin.IsLogin())
            {
                NeedToLoginButton.Visibility = Visibility.Collapsed;

                await LoadMyProducts();
            }
            else
            {
                MyProductListBox.Visibility = Visibility.Collapsed;
                NeedToLoginButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Moves the outer Scroll viewer by the wheel delta; because Delta is subtracted, a
        /// downward notch of -120 raises the vertical offset by 120.
        /// </summary>
        private void ListBox_MouseWheel(object sender, MouseWheelEventArgs e)  //跳過滾輪拖放select影響列表滾動問題
        {
            ItemsControl lb = (ItemsControl)sender;
            if (Scroll != null)
                Scroll.ScrollToVerticalOffset(Scroll.VerticalOffset - e.Delta);
        }

        private bool isInternetConnected = false;
        /// <summary>
        /// Reacts only to transitions of isInternetConnected: going from offline to online reloads
        /// products if none are loaded yet, and going from online to offline just clears the flag.
        /// </summary>
        private void OnConnectivityChanged(object Sender)
        {
            bool isLoginAccount = false;

            // A null profile counts as offline, and so does any connectivity level below
            // InternetAccess; isLoginAccount only records whether the profile reports
            // InternetAccess.
            var profiles = NetworkInformation.GetInternetConnectionProfile();
            if ((null != profiles) && (profiles.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess))
            {
                isLoginAccount = true;
            }

            if (this.isInternetConnected == false & isLoginAccount == true)
            {
                this.isInternetConnected = true;
                // NetworkStatusChanged is not raised on the UI thread, so the reload is marshalled
                // through the page's Dispatcher because it touches bound collections and controls.
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() =>
                {
                    // Skips the reload when products are already present, so regaining a
                    // connection does not refetch a filled list.
                    if (MyProductList.Count == 0)
                        LoadMyProducts();
                    else
                        return;
                }));
            }
            else if (this.isInternetConnected && isLoginAccount == false)
            {
                this.isInternetConnected = false;
            }
        }

        /// <summary>
        /// Backs WinWidth and defaults to 0.0 until the first SizeChanged event copies in the
        /// page's actual width.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(RepairProgressPage), new PropertyMetadata(0.0));
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            WinWidth = this.ActualWidth;
        }
        public double WinWidth
        {
            get { return (double)GetValue(WinWidthProperty); }
            set { SetValue(WinWidthProperty, value); }
        }

        /// <summary>
        /// Same login branch as LoadData, but wrapped in entry and exit logging;
        /// Root_LoginSuccessed calls it so that a successful login loads products here.
        /// </summary>
        private async void CheckLogin()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Called, "CheckLogin");

            if (RootPlugin.IsLogin())
            {
                NeedToLoginButton.Visibility = Visibility.Collapsed;

                await LoadMyProducts();
            }
            else
            {
                MyProductListBox.Visibility = Visibility.Collapsed;
                NeedToLoginButton.Visibility = Visibility.Visible;
            }
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Return, "CheckLogin");
        }

        /// <summary>
        /// Toggles only the login button and leaves the list and the progress ring alone;
        /// ProductListCallback calls it before showing data.
        /// </summary>
        public void ReCheckLogin()
        {
            if (RootPlugin.IsLogin())
            {
                NeedToLoginButton.Visibility = Visibility.Collapsed;
            }
            else
            {
                NeedToLoginButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the progress ring and starts the product request. The ring is hidden by
        /// ProductListCallback and not here, because GetMyProductsList only starts the request. The
        /// catch here sees only exceptions thrown while starting it.
        /// </summary>
        private async Task LoadMyProducts()
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Called, "LoadMyProducts");

            GridProgressRing.Visibility = Visibility.Visible;

            try
            {
                // Cleared first because ProductListCallback ignores any response that arrives
                // while the list is non-empty.
                MyProductList.Clear();

                GetMyProductsList();
            }
            catch (Exception e)
            {
                CydaVia.Utils.FileLogger3.WriteLog(FileLogger3.Module_CustomerSupport, "Repair Product: " + e.Message + ", " + e.StackTrace);

                CydaVia.MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "LoadMyProducts");

                NoDataLayout.Visibility = Visibility.Visible;
            }

            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Return, "LoadMyProducts");
        }

        private void GetMyProductsList()
        {
            // Hands ProductListCallback to the root plugin as the handler that receives the
            // product JSON.
            RootPlugin.GetProductList(new EventHandlerReceivePluginData(ProductListCallback));
        }

        /// <summary>
        /// Handler for the ReceiveProductsData event: parses the raw string and routes it through
        /// ProductListCallback with id 0. A malformed string throws from JObject.Parse here, before
        /// the callback's try block is reached.
        /// </summary>
        public void EventHandlerReceiveProductsData(string jsonReceiveData)
        {
            JObject obj = JObject.Parse(jsonReceiveData);
            ProductListCallback(0, obj);
        }

        private async void ProductListCallback(int dataFromID, JObject jsonReceiveData)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Called, "ProductListCallback");

            // The work is posted to the application dispatcher at Render priority because it
            // updates controls. The awaited operation completes once the dispatcher has run the
            // delegate, so the return log entry follows it.
            await System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Render, new System.Action(async() =>
            {
                try
                {
                    CustomerSupportRoot.LogS("RM ProductListCallback: ");
                    // A non-empty list means products were already delivered, so a second
                    // delivery, through the callback or the event, is ignored.
                    if (MyProductList.Count != 0)
                        return;

                    ReCheckLogin();

                    String jsonStr = jsonReceiveData.ToString();
                    RootPlugin.Log(jsonStr);

                    // Reparses the text with Windows.Data.Json and takes the array under
                    // "Parameters"; a missing key or a non-array value throws into the catch,
                    // which shows NoDataLayout.
                    JsonArray myProductsdata = JsonObject.Parse(jsonStr).GetNamedArray("Parameters");
                    // ToCollection2 drops non-object entries, so an array holding only strings
                    // leaves the list empty and takes the no-data branch below.
                    ObservableCollection<ProductInfoItem> newProducts = ToCollection2(myProductsdata);
                    MyProductList.AddRange(newProducts);

                    // The no-data layout is shown only when logged in, so a logged-out user sees
                    // the login button instead; in both cases the empty list is hidden.
                    if (MyProductList == null || MyProductList.Count == 0)
                    {
                        CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "ysc 1", "ProductListCallback");
                        if (RootPlugin.IsLogin())
                        {
                            NoDataLayout.Visibility = Visibility.Visible;
                        }
                        MyProductListBox.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        CydaVia.MetroEventSource.Log.FunctionInner(ClassName, "ysc 2", "ProductListCallback");

                        NoDataLayout.Visibility = Visibility.Collapsed;

                        MyProductListBox.Visibility = Visibility.Visible;
                        // The choose-from-products radio button is enabled only once at least one
                        // product has been loaded.
                        SelectFromProduct_RBtn.IsEnabled = true;
                    }
                }
                catch (Exception ex)
                {
                    CustomerSupportRoot.LogSE(ex, "Repair Product: ");
                    NoDataLayout.Visibility = Visibility.Visible;
                }

                // Runs after both the success path and the caught-error path, ending the spinner
                // started in LoadMyProducts.
                GridProgressRing.Visibility = Visibility.Collapsed;
            }));

            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Return, "ProductListCallback");
        }

        /// <summary>
        /// Builds one ProductInfoItem per object entry, in array order, and skips strings, numbers,
        /// arrays and nulls; for example [{..}, 5, {..}] yields two items.
        /// </summary>
        private ObservableCollection<ProductInfoItem> ToCollection2(JsonArray jsonArray)
        {
            ObservableCollection<ProductInfoItem> myStringIndexedItems = new ObservableCollection<ProductInfoItem>();
            foreach (var item in jsonArray)
            {
                if (item.ValueType == JsonValueType.Object)
                {
                    ProductInfoItem n = new ProductInfoItem(item.GetObject());
                    myStringIndexedItems.Add(n);
                }
            }
            return myStringIndexedItems;
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Submit is enabled when the checked option has its input: a non-empty repair number,
            // a non-empty serial number, or a selected product.
            SubmitBtn.IsEnabled = CheckRmaNo() || CheckSN() || CheckSelectedProduct();
        }
        private void NeedToLoginButton_Click(object sender, RoutedEventArgs e)
        {
            ShowLoginPage();
        }
        private void ShowLoginPage()
        {
            // On a later LoginSuccessed event, Root_LoginSuccessed reloads the page through
            // CheckLogin.
            RootPlugin.ShowLoginDialog("CustomerSupport/MaintenanceServicePage");  //呼叫登入程式
        }

        private void MyProductListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex becomes -1 when the text-box mouse handlers clear the selection, so
            // clearing it does not switch the radio button back to the product list.
            if (MyProductListBox.SelectedIndex >= 0)
            {
                SelectFromProduct_RBtn.IsChecked = true;
                SubmitBtn.IsEnabled = CheckRmaNo() || CheckSN() || CheckSelectedProduct();
            }
        }

        /// <summary>
        /// Takes the search key from whichever radio button is checked and sends a BI click event
        /// for that path. It then calls SearchRMA and, on success, navigates the frame to a result
        /// page and tells the root about the child page. NoDataException shows a not-found message,
        /// and any other exception shows the server-no-response dialog.
        /// </summary>
        private async void SubmitBtn_Click(object sender, RoutedEventArgs e)
        {
            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Called, "SubmitBtn_Click");

            GridProgressRing.Visibility = Visibility.Visible;

            string SN = "";
            string repairId = "";
            if (RN_RBtn.IsChecked.Value == true)
            {
                repairId = TextBox_RN.Text;
                // Only the repair number is trimmed; the serial number path sends TextBox_SN.Text
                // as typed.
                repairId = repairId.Trim();

                // BI: 維修進度->RMA NO.
                RootPlugin.BISendEvent(
                    BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                    "Customer_repairservice_RMAno_send",
                    BI.Event.Defines.BI_BEHAVIOR.Click,
                    BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE,
                    "3",
                    string.Empty,
                    1);
            }
            else if (SN_RBtn.IsChecked.Value == true)
            {
                SN = TextBox_SN.Text;

                // BI: 維修進度->SN
                RootPlugin.BISendEvent(
                    BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                    "Customer_repairservice_SN_send",
                    BI.Event.Defines.BI_BEHAVIOR.Click,
                    BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE,
                    "3",
                    string.Empty,
                    1);
            }
            else if (SelectFromProduct_RBtn.IsChecked.Value == true)
            {
                // Shows the incomplete-data message and stops if no product is selected.
                ProductInfoItem selectedProduct = MyProductListBox.SelectedItem as ProductInfoItem;
                if (selectedProduct == null)
                {
                    MsgDialogCreator.ShowMessageDialogNotWait(StringGetter.GetString("Error_IncompleteData_SNorID"), null);
                    GridProgressRing.Visibility = Visibility.Collapsed;
                    return;
                }
                // The serial number comes from the selected product, and repairId stays empty on
                // this path.
                SN = selectedProduct.SerialNo;

                // BI: 維修進度->我的產品
                RootPlugin.BISendEvent(
                    BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                    "Customer_repairservice_myproduct_send",
                    BI.Event.Defines.BI_BEHAVIOR.Click,
                    BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE,
                    "3",
                    string.Empty,
                    1);
            }
            else
            {
                MsgDialogCreator.ShowMessageDialogNotWait(StringGetter.GetString("Error_IncompleteData_SNorID"), null);
            }

            try
            {
                // Both keys are passed, and on each of the three radio paths only one of them is
                // filled.
                var repairProgressResult = await NewRepairProgressResultPage.SearchRMA(SN, repairId);

                // ret is the bool returned by Frame.Navigate and is written to the log below.
                var ret = frame.Navigate(new NewRepairProgressResultPage(RootPlugin, repairProgressResult));

                RootPlugin.NavigateToPageForChild(RootPlugin.RMNewResultPath, RootPlugin.BackRMStartPage, null);

                RootPlugin.Log("Load NewRepairProgressResultPage " + ret);
            }
            catch (CydaVia.NoDataException ex)
            {
                RootPlugin.Log("Repair: No Data");

                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SubmitBtn_Click");
                MsgDialogCreator.ShowMessageDialogNotWait(CustomerSupport.Resources.Strings.Strings.Error_RepairProgressFail, CustomerSupport.Resources.Strings.Strings.Home_fixprogress);
            }
            catch (Exception ex)
            {
                RootPlugin.Log("Repair: " + ex.Message + ", " + ex.StackTrace);

                CydaVia.MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "SubmitBtn_Click");
                MsgDialogCreator.ShowServerNoRespDialogNotWait();
            }

            // Reached after success or either handled failure, so the ring is hidden whenever the
            // search finishes.
            GridProgressRing.Visibility = Visibility.Collapsed;

            CydaVia.MetroEventSource.Log.FunctionInAndOut(ClassName, CydaVia.InAndOut.Return, "SubmitBtn_Click");
        }

        /// <summary>
        /// Clicking the repair-number box checks its radio button and clears any product selection,
        /// which makes CheckSelectedProduct return false.
        /// </summary>
        private void TextBox_RN_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RN_RBtn.IsChecked = true;
            if (this.MyProductList.Count > 0)
                MyProductListBox.SelectedIndex = -1;
        }

        /// <summary>
        /// Same as the repair-number box, but for the serial-number option.
        /// </summary>
        private void TextBox_SN_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SN_RBtn.IsChecked = true;
            if (this.MyProductList.Count > 0)
                MyProductListBox.SelectedIndex = -1;
        }

        private bool CheckRmaNo()
        {
            if (!string.IsNullOrEmpty(TextBox_RN.Text) && RN_RBtn.IsChecked.Value == true)
            {
                return true;
            }
            return false;
        }
        private bool CheckSN()
        {
            if (!string.IsNullOrEmpty(TextBox_SN.Text) && SN_RBtn.IsChecked.Value == true)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True only with a selected index, the product radio button checked and a non-empty
        /// product list.
        /// </summary>
        private bool CheckSelectedProduct()
        {
            if (MyProductListBox.SelectedIndex >= 0 && SelectFromProduct_RBtn.IsChecked.Value == true)
            {
                if (this.MyProductList.Count > 0)
                    return true;
            }
            return false;
        }

        private void ProgressPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Syncs the page's flow direction with the root's current setting on each load.
            if (this.FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }

            // For the four listed region codes, an extra notice string is appended to the status
            // text after a space.
            if (CydaVia.Params.CountryParams.RegionCode.Current == "ro" || CydaVia.Params.CountryParams.RegionCode.Current == "pt-PT" || CydaVia.Params.CountryParams.RegionCode.Current == "cs" || CydaVia.Params.CountryParams.RegionCode.Current == "pl")
            {
                RepairStatusTb.Text = (string)m_Model.GetDynamicMember("repair_status_Text") + " " + (string)m_Model.GetDynamicMember("USACAC_CSR_Notify");
            }
            else
                RepairStatusTb.Text = (string)m_Model.GetDynamicMember("repair_status_Text");

            // Loading is started here rather than in the constructor, so each time the page is
            // loaded it reflects the current login state.
            LoadData();

            // Removing before adding keeps one handler per page even when it is loaded several
            // times. The new delegate equals the earlier one because both wrap the same method on
            // this instance, so the removal matches.
            RootPlugin.themeDelegator.UIThemeChanged -= new EventHandlerUIThemeChange(Root_UIThemeChanged);
            RootPlugin.themeDelegator.UIThemeChanged += new EventHandlerUIThemeChange(Root_UIThemeChanged);
            Root_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);

            RootPlugin.LoginSuccessed -= Root_LoginSuccessed;
            RootPlugin.LoginSuccessed += Root_LoginSuccessed;

            NetworkInformation.NetworkStatusChanged -= OnConnectivityChanged;
            NetworkInformation.NetworkStatusChanged += OnConnectivityChanged;
            RootPlugin.ReceiveProductsData -= new CustomerSupportRoot.EventHandlerReceiveProductsData(EventHandlerReceiveProductsData);
            RootPlugin.ReceiveProductsData += new CustomerSupportRoot.EventHandlerReceiveProductsData(EventHandlerReceiveProductsData);

            // Seeds isInternetConnected so that the first status change while already online is
            // not treated as a reconnect that triggers a reload.
            var profiles = NetworkInformation.GetInternetConnectionProfile();
            if ((null != profiles) && (profiles.GetNetworkConnectivityLevel() == NetworkConnectivityLevel.InternetAccess))
            {
                this.isInternetConnected = true;
            }
        }

        /// <summary>
        /// Detaches the handlers attached in ProgressPage_Loaded, so root and network events stop
        /// calling into the page once it is unloaded.
        /// </summary>
        private void ProgressPage_Unloaded(object sender, RoutedEventArgs e)
        {
            RootPlugin.themeDelegator.UIThemeChanged -= new EventHandlerUIThemeChange(Root_UIThemeChanged);
            RootPlugin.LoginSuccessed -= Root_LoginSuccessed;
            NetworkInformation.NetworkStatusChanged -= OnConnectivityChanged;
            RootPlugin.ReceiveProductsData -= new CustomerSupportRoot.EventHandlerReceiveProductsData(EventHandlerReceiveProductsData);
        }

        private void Root_LoginSuccessed(object sender, EventArgs e)
        {
            CheckLogin();
        }

        /// <summary>
        /// Gives keyboard focus to the repair-number radio button.
        /// </summary>
        public void FocusFirstElement()
        {
            this.RN_RBtn.Focus();
        }
    }
}
