/*
 * Shows the result of a repair-order lookup on a WPF page and lets the user run new lookups by
 * serial number or by order number. The constructor fills the page model and the one-item result
 * list with an item it is given, and builds a read-only rich-text notice. For items whose CSRFlag
 * is "Y" it also appends a region-specific hyperlink to that notice. New lookups go from the click
 * handlers through Search to the static SearchRMA, which calls the RMA list API, may override
 * status fields from a second API, and attaches a default product image picked by
 * FindDefaultImage. The static RootPlugin is shared by instance code and the static search; the
 * constructor sets it, or SearchRMA fills it lazily when it is still null.
 */
using VelraLio.CustomControls;
using VelraLio.CustomControls.HyperlinkButton;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.RepairProgress;
using BaseUI;
using CustomerSupport.MaintenanceService.Api.RepairProgress;
using CustomerSupport.MaintenanceService.Models;
using TaldeNo.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Threading.Tasks;
using System.Windows.Input;
using Windows.Data.Json;
using Windows.System;
using CustomerSupport.Resources.Strings;

namespace CustomerSupport.MaintenanceService
{
    public partial class NewRepairProgressResultPage : Page
    {
        #region Static Property
        private const string ClassName = "NewRepairProgressResultPage";
        /// <summary>
        /// Static, so it is shared by every instance and by static SearchRMA; each constructor call
        /// overwrites it with the root it receives.
        /// </summary>
        private static CustomerSupportRoot RootPlugin;
        /// <summary>
        /// Set only in the constructor, when CSRFlag is "Y" and the region code matches one of the
        /// listed cases; otherwise it stays null, which CSRDetailBtn_Click checks before launching.
        /// </summary>
        private string CSRURI;
        /// <summary>
        /// Defaults to 0.0 and is refreshed from ActualWidth on every size change, so XAML bindings
        /// can follow the page width.
        /// </summary>
        public static DependencyProperty WinWidthProperty = DependencyProperty.Register("WinWidth", typeof(double), typeof(NewRepairProgressResultPage), new PropertyMetadata(0.0));
        private RepairProgressResultModel m_Model = new RepairProgressResultModel();
        /// <summary>
        /// Holds at most one item, because every fill clears it before adding.
        /// </summary>
        private CustomObservableCollection<RepairResultItem> ResultList = new CustomObservableCollection<RepairResultItem>();
        /// <summary>
        /// Exact-match table from product type text to the image file suffix appended by
        /// FindDefaultImage. The default Dictionary comparer is case-sensitive, so a type that
        /// differs only in letter case misses this table and falls through to the substring checks
        /// there.
        /// </summary>
        public static Dictionary<string, string> ProductMap = new Dictionary<string, string>()
        {
            { "LCD Monitor Material & Module","monitor.png" },
            { "Mobile Phone (System)","phone.png" },
            { "NoteBook (System)","nb.png" },
            { "Skype Phone (System)","phone.png" },
            { "EeePC LCD panel","nb.png" },
            { "EeePC Material & Module","nb.png" },
            { "PDA Phone&Smart Phone (System)","phone.png" },
            { "PADFONE (System)","pad.png" },
            { "ZENFONE-D (System)","phone.png" },
            { "NoteBook Material & Module","nb.png" },
            { "Notebook LCD Panel","nb.png" },
            { "Skype Phone Main Board","phone.png" },
            { "PADFONE Material & Module","pad.png" },
            { "ZenFone(Material & Module)","phone.png" },
            { "NOTEBOOK(COMMERCIAL) material & module","nb.png" },
            { "Phone Accessory material & module","phone.png" },
            { "Mobile Phone Main Board","phone.png" },
            { "LCD Monitor Material & Module RTV","monitor.png" },
            { "Mobile Phone Material & Module","phone.png" },
            { "Mobile Phone Material & Module RTV","phone.png" },
            { "Notebook Main Board","nb.png" },
            { "Skype Phone Material & Module","phone.png" },
            { "ANDROID PHONE Material & Module","phone.png" },
            { "MS WM PHONE(Main board)","phone.png" },
            { "ZenPad (System)","pad.png" },
            { "ZenPad main board","pad.png" },
            { "ZenPad material & Module","pad.png" },
            { "ZENFONE-P","phone.png" },
            { "ZENFONE-P Main Board","phone.png" },
            { "GAMING NOTEBOOK (System)","nb.png" },
            { "GAMING NOTEBOOK (Material & Module)","nb.png" },
            { "ZENFONE-E (System)","phone.png" },
            { "Premium Phone Material & Module","phone.png" },
            { "EeePC Material & Module RTV","nb.png" },
            { "ANDROID PHONE","phone.png" },
            { "MS WM PHONE","phone.png" },
            { "Eeepad Material & Module","pad.png" },
            { "PADFONE Main Board","pad.png" },
            { "ZENFONE-D Material & Module","phone.png" },
            { "ZenFone(Main Board)","phone.png" },
            { "NOTEBOOK(COMMERCIAL) main board","nb.png" },
            { "LCD Monitor Panel","monitor.png" },
            { "ZENFONE-E  (Main Board)","phone.png" },
            { "ZENFONE-E  (Material & Module)","phone.png" },
            { "ZenFone Accessory OEM","phone.png" },
            { "ANDROID PHONE(Main board)","phone.png" },
            { "ANDROID PHONE Material & Module RTV","phone.png" },
            { "MS WM PHONE Material & Module RTV","phone.png" },
            { "MS WM PHONE Material & Module","phone.png" },
            { "PDA Phone&Smart Phone Main Board","phone.png" },
            { "PDA Phone&Smart Phone Material & Module","phone.png" },
            { "PDA Phone&Smart Phone Material & Module RTV","phone.png" },
            { "Eeepad (System)","pad.png" },
            { "Eeepad Main Board","pad.png" },
            { "ZenFone(System)","phone.png" },
            { "Phone Accessory","phone.png" },
            { "Phone Accessory main board","phone.png" },
            { "MONITOR ACCESSORY","monitor.png" },
            { "ZENFONE-P Material & Module","phone.png" },
            { "ZENFONE-P-ODM (System)","phone.png" },
            { "ZENFONE-P-ODM Main Board","phone.png" },
            { "ZENFONE-P-ODM Material & Module","phone.png" },
            { "Premium Phone Main Board","phone.png" },
            { "Premium Phone (System)","phone.png" },
            { "LCD Monitor (System)","monitor.png" },
            { "Skype Phone Material & Module RTV","phone.png" },
            { "ZENFONE-D Main Board","phone.png" },
            { "Notebook Material & Module RTV","nb.png" },
            { "DT LCD Monitor","monitor.png" },
            { "GAMING NOTEBOOK (Main Board)","nb.png" },
            { "NOTEBOOK (COMMERCIAL) (System)","nb.png" }
        };

        public double WinWidth
        {
            get { return (double)GetValue(WinWidthProperty); }
            set { SetValue(WinWidthProperty, value); }
        }
        #endregion
        #region Constructor method
        /// <summary>
        /// Shows an item that was already found elsewhere; the page's own search boxes can later
        /// replace it through Search.
        /// </summary>
        public NewRepairProgressResultPage(CustomerSupportRoot root, RepairResultItem item)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            // Must run before any named control below is touched, since it creates them from the
            // XAML.
            InitializeComponent();
            CustomerSupportRoot.SetLanguageDisplay(this);
            TextBlock_SN.Text = Strings.InQuireBySN_Text;
            TextBlock_RN.Text = Strings.InQuireByOrderNo;

            InquireBySN.SetPlaceHolder(Strings.ProductSerialNumber);
            InquireByOrderNo.SetPlaceHolder(Strings.CSMProblemThemeRma);
            this.DataContext = m_Model;
            RootPlugin = root;
            // Applies the root's current theme once right away; Loaded applies it again and
            // subscribes to later theme changes.
            Root_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);

            m_Model.SetRepairItem(item);
            ResultList.Clear();
            ResultList.Add(item);
            RepaireResultLB.ItemsSource = ResultList;

            #region RTB style and text setting
            // EnabledFlowDocument overrides IsEnabledCore to return true, so the document keeps
            // its enabled styling inside the notice box.
            EnabledFlowDocument flowDoc = new EnabledFlowDocument();
            RepairNoticeRTb.Document = flowDoc;

            FontFamily fontFamily = new FontFamily("Segoe UI");
            flowDoc.FontSize = 15;
            // With the document not focusable, the notice acts as display text rather than an
            // input target.
            flowDoc.Focusable = false;
            flowDoc.FontFamily = fontFamily;
            //Read text
            string text = (string)m_Model.GetDynamicMember("USACAC_CSR_Notify_More_Detail");
            // Strips this fixed address out of the notice text, so the only link shown is the
            // region-specific button appended below.
            text = text.Replace("https://www.briveria.com/support/rma-location", "");
            //Add text to RTB
            Paragraph paragraph = new Paragraph();
            paragraph.Inlines.Add(new Run(text));
            // The paragraph is kept in a local variable so the flag-"Y" branch can append the
            // hyperlink to this same paragraph.
            flowDoc.Blocks.Add(paragraph);
            #endregion

            // The hyperlink below is built in every flag-"Y" case. When no region matches, CSRURI
            // is null and the notice box is collapsed. Any flag other than exactly "Y" collapses
            // the box and adds no link.
            if (m_Model.RepairItem.CSRFlag == "Y")
            {
                //Decide URL by region code
                if (CydaVia.Params.CountryParams.RegionCode.Current == "en-CA")
                {
                    // Region codes are matched by exact, case-sensitive equality with the current
                    // code; each match sets the address and shows the notice box.
                    CSRURI = "https://www.briveria.com/ca-en/support/Repair-Status-Inquiry/?cname=Canada%20(English)";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "en-US")
                {
                    CSRURI = "https://www.briveria.com/us/support/Repair-Status-Inquiry/?cname=USA";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "fr-CA")
                {
                    CSRURI = "https://www.briveria.com/ca-fr/support/Repair-Status-Inquiry/?cname=Canada%20(French)";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "ro")
                {
                    CSRURI = "https://www.briveria.com/ro/support/Repair-Status-Inquiry/?cname=Romania";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "cs")
                {
                    CSRURI = "https://www.briveria.com/cz/support/Repair-Status-Inquiry/?cname=Czech";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "pl")
                {
                    CSRURI = "https://www.briveria.com/pl/support/Repair-Status-Inquiry/?cname=Poland";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else if (CydaVia.Params.CountryParams.RegionCode.Current == "pt-PT")
                {
                    CSRURI = "https://www.briveria.com/pt/support/Repair-Status-Inquiry/?cname=Portugal";
                    RepairNoticeRTb.Visibility = Visibility.Visible;
                }
                else
                {
                    // An unmatched region hides the notice box while CSRURI stays null.
                    RepairNoticeRTb.Visibility = Visibility.Collapsed;
                }

                //url style
                Style style = FindResource("CommonHyperlinkButtonStyle") as Style;
                // The button shows the address itself as its visible text as well as using it as
                // the navigation target.
                HyperlinkButton CSRHyperlinkBtn = new HyperlinkButton();
                CSRHyperlinkBtn.NavigateUri = CSRURI;
                CSRHyperlinkBtn.Content = CSRURI;
                CSRHyperlinkBtn.Style = style;

                //URL BaselineAlignment Center
                InlineUIContainer inLine = new InlineUIContainer();
                // An InlineUIContainer lets a UI element sit inside the paragraph's text flow.
                // Centering its baseline keeps the button level with the surrounding line of text.
                inLine.Child = CSRHyperlinkBtn;
                inLine.BaselineAlignment = BaselineAlignment.Center;
                // Added after the Run, so the link follows the notice text in the same paragraph.
                paragraph.Inlines.Add(inLine);
            }
            else
            {
                RepairNoticeRTb.Visibility = Visibility.Collapsed;
            }
        }
        #endregion
        #region UI Theme
        /// <summary>
        /// Passes this page as the target to ThemeDelegator. It is called directly from the
        /// constructor and Loaded, and it is also the handler for the root's theme-change event.
        /// </summary>
        private void Root_UIThemeChanged(int style, int theme)
        {
            ThemeDelegator.DoUIThemeChange(style, theme, this, null);
        }
        #endregion
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Copies the rendered width into WinWidth so bindings on WinWidth see the current
            // size.
            WinWidth = this.ActualWidth;
        }
        #region Page Event
        private void ProgressResultPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Brings the page in line with the root's current text direction each time it is
            // loaded.
            if (this.FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                this.FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
            // Removing before adding leaves at most one subscription from this page even if Loaded
            // fires several times. Unloaded removes it again so the root's delegator stops calling
            // this page.
            RootPlugin.themeDelegator.UIThemeChanged -= new VelraLio.EventHandlerUIThemeChange(Root_UIThemeChanged);
            RootPlugin.themeDelegator.UIThemeChanged += new VelraLio.EventHandlerUIThemeChange(Root_UIThemeChanged);
            Root_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);
        }

        private void ProgressResultPage_Unloaded(object sender, RoutedEventArgs e)
        {
            RootPlugin.themeDelegator.UIThemeChanged -= new VelraLio.EventHandlerUIThemeChange(Root_UIThemeChanged);
        }
        #endregion
        //Jump to CSR URL
        private async void CSRDetailBtn_Click(object sender, RoutedEventArgs e)
        {
            // Guards against the null CSRURI left by a non-"Y" flag or an unmatched region; the
            // click is only logged.
            if (string.IsNullOrEmpty(CSRURI))
            {
                RootPlugin.Log("CSR URI is not exist");
                return;
            }
            // LaunchUriAsync returns false when the launch does not succeed; that case is logged
            // and nothing is shown to the user.
            if (!await Launcher.LaunchUriAsync(new Uri(CSRURI)))
            {
                RootPlugin.Log("Load CSR URI failed!" + CSRURI);
            }
        }

        #region Input of Box
        private void InquireBySN_MouseExited(object sender, MouseEventArgs e)
        {

        }
        private void InquireBySN_MouseEntered(object sender, MouseEventArgs e)
        {

        }
        private void InquireBySN_FaqKeyword_KeyDownAsync(object sender, KeyEventArgs e)
        {
            //Don't to do anything, process at page
        }
        private void InquireByOrderNo_MouseExited(object sender, MouseEventArgs e)
        {

        }
        private void InquireByOrderNo_MouseEntered(object sender, MouseEventArgs e)
        {

        }

        private void InquireByOrderNo_KeyDownAsync(object sender, KeyEventArgs e)
        {
            //Don't to do anything, process at page
        }
        #endregion
        /// <summary>
        /// Static, so it can run without a page instance. Both numbers are upper-cased before the
        /// API calls; either may be empty, but neither may be null, because ToUpper is called on
        /// each. Exceptions from the API calls or the parser are not caught here and reach the
        /// caller.
        /// </summary>
        public static async Task<RepairResultItem> SearchRMA(string SN, string RN)
        {
            if (RootPlugin == null)
                RootPlugin = CustomerSupportRoot.Instance();
            RootPlugin.Log(string.Format("query SN:{0}  RN:{1} ", SN, RN));
            JsonObject jsonObject = await ApiUtility.GetResults<JsonObject>(new GetRmaListApi(SN.ToUpper(), RN.ToUpper()));
            // The parser receives only the serial number, even for a search by order number.
            RepairResultParser ResultParser = new RepairResultParser(SN);
            RepairResultItem item = ResultParser.GetFirstItemFromJobj(jsonObject);
            // Only items flagged "Y" get the second lookup, and only its first entry is used.
            if (item.CSRFlag == "Y")
            {
                List<csrItem> ReList = await ApiUtility.GetResults<List<csrItem>>(new GetRmaS27Api(SN.ToUpper(), RN.ToUpper()));
                if (ReList.Count >= 1)
                {
                    // When the second source disagrees, its status wins and R1 to R5 are
                    // recomputed. Each is Visible once the status reaches its number: status 3
                    // gives R1, R2 and R3 Visible, and R4 and R5 Collapsed.
                    if (item.RepaireStatusNumber != ReList[0].csrStatusInfo.csrStatusNumber)
                    {
                        RootPlugin.Log(string.Format("rma status is diff from csr status {0} .vs. {1}", item.RepaireStatusNumber, ReList[0].csrStatusInfo.csrStatusNumber));
                        item.RepaireStatusNumber = ReList[0].csrStatusInfo.csrStatusNumber;
                        item.R1 = item.RepaireStatusNumber >= 1 ? Visibility.Visible : Visibility.Collapsed;
                        item.R2 = item.RepaireStatusNumber >= 2 ? Visibility.Visible : Visibility.Collapsed;
                        item.R3 = item.RepaireStatusNumber >= 3 ? Visibility.Visible : Visibility.Collapsed;
                        item.R4 = item.RepaireStatusNumber >= 4 ? Visibility.Visible : Visibility.Collapsed;
                        item.R5 = item.RepaireStatusNumber >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    }
                    // Runs whether or not the status differed, so status number, header text and
                    // model come from the first entry whenever that list is not empty.
                    item.RepaireStatusNumber = ReList[0].csrStatusInfo.csrStatusNumber;
                    item.HeaderStatus = ReList[0].csrStatusInfo.csrStatusStr;
                    item.Model = ReList[0].itemInfo.model;
                }
            }
            // A failure to build the image is only logged; the item is still returned, and no
            // ProductImage is set here.
            try
            {
                string file = FindDefaultImage(item.ProductType);
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                // The pack URI from FindDefaultImage points at a resource compiled into the
                // application, not at a file on disk.
                img.UriSource = new Uri(file);
                img.EndInit();
                item.ProductImage = img;
            }
            catch (System.Exception)
            {
                RootPlugin.Log("Search Product Image failed");
            }
            return item;
        }

        /// <summary>
        /// Builds the image pack URI. It tries an exact map lookup first, then case-insensitive
        /// substring checks in a fixed order, and falls back to othersimage_cell.png. For example,
        /// "gaming notebook x" misses the case-sensitive map but contains "notebook", giving
        /// nb.png. Because the order matters, "Phone Pad" gives pad.png, since "pad" is tested
        /// before "phone".
        /// </summary>
        private static string FindDefaultImage(string ProductType)
        {
            string defaultImgPath = "pack://application:,,,/IxnoBex;component/MaintenanceService/Image/taldeno_defaultimg_";

            //Set Image name
            if (ProductMap.ContainsKey(ProductType))
            {
                defaultImgPath += ProductMap[ProductType];
            }
            else if (ProductType.ToLower().Contains("notebook"))
            {
                defaultImgPath += "nb.png";
            }
            else if (ProductType.ToLower().Contains("nb"))
            {
                defaultImgPath += "nb.png";
            }
            else if (ProductType.ToLower().Contains("pad"))
            {
                defaultImgPath += "pad.png";
            }
            else if (ProductType.ToLower().Contains("phone"))
            {
                defaultImgPath += "phone.png";
            }
            else if (ProductType.ToLower().Contains("monitor"))
            {
                defaultImgPath += "monitor.png";
            }
            else
            {
                defaultImgPath += "othersimage_cell.png";
            }
            return defaultImgPath;
        }

        /// <summary>
        /// Shows the progress ring and hides the status grid while the lookup runs. On success it
        /// refreshes the model, the one-item list and the status text and image, then shows the
        /// content. NoDataException shows the no-data layout. Any other exception also opens a
        /// server-no-response dialog. Both catches swallow the exception, so the ring is always
        /// hidden afterwards.
        /// </summary>
        private async Task Search(string SN, string RN)
        {
            GridProgressRing.Visibility = Visibility.Visible;
            StatusGrid.Visibility = Visibility.Collapsed;

            try
            {
                RepairResultItem item = await SearchRMA(SN, RN);
                // The model and the list are updated together so data bindings and the list box
                // show the same item.
                m_Model.SetRepairItem(item);
                ResultList.Clear();
                ResultList.Add(item);
                RepairItemStatusTb.Text = item.Status;
                RepairStatusImage.Source = item.RepairStatusImg;
                // Sets ItemsSource to the same collection every time; its contents were already
                // replaced above.
                RepaireResultLB.ItemsSource = ResultList;
                ContentSv.Visibility = Visibility.Visible;
                NoDataLayout.Visibility = Visibility.Collapsed;
                StatusGrid.Visibility = Visibility.Visible;
            }
            catch (NoDataException e)
            {
                RootPlugin.Log(string.Format("Repair: No Data for SN:{0} RN {1} ", SN, RN));
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Search");
                NoDataLayout.Visibility = Visibility.Visible;
                // Hides the earlier result so the no-data message is not shown next to stale
                // content.
                ContentSv.Visibility = Visibility.Collapsed;
            }
            catch (System.Exception e)
            {
                RootPlugin.Log(string.Format("Repair: Exception for SN:{0} RN {1} ", SN, RN));
                RootPlugin.Log("Repair: " + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Search");
                // The dialog call returns without waiting, so the visibility changes below happen
                // at once.
                MsgDialogCreator.ShowServerNoRespDialogNotWait();
                NoDataLayout.Visibility = Visibility.Visible;
                ContentSv.Visibility = Visibility.Collapsed;
            }
            GridProgressRing.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Searches by order number only, passing an empty serial number. The analytics event is
        /// sent after the search finishes, whereas SN_Search_Click sends it before.
        /// </summary>
        private async void RN_Search_Click(object sender, System.EventArgs e)
        {
            string RN = "";
            RN = InquireByOrderNo.GetInputString();
            // Trimming stops stray spaces from reaching the API, where the value is upper-cased.
            RN = RN.Trim();
            await Search(string.Empty, RN);
            RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_RMAno_send", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3");
        }

        /// <summary>
        /// Searches by serial number only and passes an empty order number. The search event is
        /// sent before the lookup, so it fires even if the lookup later fails.
        /// </summary>
        private async void SN_Search_Click(object sender, System.EventArgs e)
        {
            string SN = "";
            SN = InquireBySN.GetInputString();
            SN = SN.Trim();
            RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_repairservice_SN_send", BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_REPAIR_SERVICE, "3");
            await Search(SN, string.Empty);
        }

        private void RepaireResultLB_KeyDown(object sender, KeyEventArgs e)
        {

        }

        private void RepaireResultLB_MouseUp(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
