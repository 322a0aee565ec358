/*
 * Runs an email support form: it fills contact fields from the user's profile, checks what the
 * user entered, sends it as a new case through an API request, and then uploads up to five
 * attached files against the case id that comes back. The Loaded handler builds the country list,
 * the requirement types, the product categories from an embedded XML resource and the
 * problem-theme lists. It then asks for the user profile and, when the device serial passes a
 * format check, looks the product up by serial. Form values live in m_Model, the page's
 * DataContext, while the serial flag, the case id and the upload list are page fields shared
 * between handlers. Send runs CheckInputValid and then CreateCase, which has to succeed before any
 * upload because uploads need m_CaseId.
 */
using Newtonsoft.Json.Linq;
using HtmlAgilityPack;
using CustomerSupport.Api;
using CustomerSupport.Api.Products;
using CustomerSupport.Models;
using CustomerSupport.Resources.Strings;
using CustomerSupport.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.MDB;
using CydaVia.Params;
using CountryParams = CydaVia.Params.CountryParams;
using CydaVia.Utils.BasicParameter;
using CydaVia.Api.ProductRegistration;
using System.Windows;
using System.Windows.Controls;
using VelraLio;
using BaseUI;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Windows.Data.Json;


namespace CustomerSupport
{
    public sealed partial class CustomerSupportEMailPage : Page
    {
        #region private field
        // 功能頁我的路徑名稱
        private const string ClassName = "CustomerSupportPageEMail"; // 本Page名稱(再跟model不一樣的時候很方便抓)
        /// <summary>
        /// Holds the form values through data binding once Loaded makes it the DataContext;
        /// CheckInputValid and CreateCase read names, email, location index, theme and description
        /// from it rather than from the controls.
        /// </summary>
        CustomerSupportEMailModel m_Model;
        /// <summary>
        /// Case id taken from a successful CreateCase response. _UploadOneFile does nothing while
        /// it is 0, so files can only be uploaded after a case has been created.
        /// </summary>
        private int m_CaseId;
        /// <summary>
        /// Set to true only by the serial lookups, when the service returns a model or a category.
        /// It is set to false for short or badly formatted serials, failed lookups and lookup
        /// exceptions. Consult validation requires it, and CreateCase sends ptype and pmodel only
        /// when it is true.
        /// </summary>
        private bool m_Is_SN_Correct;
        private CustomerSupportRoot RootPlugin;
        /// <summary>
        /// Set by JumptoIssue after its first scroll and cleared at the start of CheckInputValid,
        /// so that one validation pass scrolls only to the first failing field.
        /// </summary>
        private bool IsJumpForIssue;
        /// <summary>
        /// Last visual state applied by Page_SizeChanged. It starts as "Normal", so the first
        /// resize into the middle width band does not call GoToElementState again.
        /// </summary>
        private String LayoutType = "Normal";
        /// <summary>
        /// Maps each requirement key (also the radio button Tag and the CreateCase switch value) to
        /// its localized label.
        /// </summary>
        private Dictionary<String, String> m_RequirementType = new Dictionary<string, string>();
        /// <summary>
        /// Category entries for the category combo box. Index 0 is always the placeholder added
        /// first by _InitProductCategoryDeprecatedAsync, and CreateCase skips index 0.
        /// </summary>
        private List<ProductCategoryItem> m_ProductCategory = new List<ProductCategoryItem>();
        /// <summary>
        /// Type lists keyed by the category's enString. Each list starts with a placeholder type,
        /// so index 0 means "no type chosen".
        /// </summary>
        private Dictionary<String, List<ProductTypeItem>> m_ProductCategoryType = new Dictionary<String, List<ProductTypeItem>>();
        #region Temp Hardcode
        private List<ProductTypeItem> m_ProductTypeItemSource = new List<ProductTypeItem>();
        /// <summary>
        /// While true, the category and type combo boxes stay hidden, the XML type entries are not
        /// loaded, and the product category and model come only from the serial lookup strings
        /// below.
        /// </summary>
        private bool USE_TEMP_CATEGORY_BEHAVIOR = true;
        /// <summary>
        /// Product category text from the last successful serial lookup. It is cleared when a
        /// lookup fails, and CreateCase sends it as ptype.
        /// </summary>
        private string m_ProductCategoryString = string.Empty;
        /// <summary>
        /// Model text from the last successful serial lookup. CreateCase sends it as pmodel.
        /// </summary>
        private string m_ProductTypeString = string.Empty;
        #endregion

        /// <summary>
        /// Complaint theme labels. Index 0 is the placeholder, so a theme index of 0 fails
        /// validation, and index 4 is the repair-quality entry that opens the RMA field.
        /// </summary>
        private List<String> m_ComplaintTheme = new List<string>();
        /// <summary>
        /// Before-sale theme labels, again with the placeholder at index 0.
        /// </summary>
        private List<String> m_BeforeSaleTheme = new List<string>();
        /// <summary>
        /// Files chosen for upload, in the order they were added. The add button is disabled when
        /// the count reaches 5, so the list never exceeds the five display slots.
        /// </summary>
        private List<Windows.Storage.StorageFile> m_UploadFiles = new List<Windows.Storage.StorageFile>();
        /// <summary>
        /// Display slots 0 to 4 for the names of the added files, filled in by InitGridAddedFiles.
        /// </summary>
        private Dictionary<int, VelraLio.CustomControls.TextField.TextField> m_UploadFileTextBoxs = new Dictionary<int, VelraLio.CustomControls.TextField.TextField>();
        /// <summary>
        /// Remove buttons for slots 0 to 4. Their position matches the index in m_UploadFiles that
        /// the remove handler parses from the button Tag.
        /// </summary>
        private Dictionary<Int32, System.Windows.Controls.Button> m_UploadFileRemoveButtons = new Dictionary<Int32, System.Windows.Controls.Button>();
        /// <summary>
        /// Country entries sorted by name. m_Model.Location is an index into this list, and -1
        /// means none was found.
        /// </summary>
        private List<EMailCountryCodeItem> m_Location = new List<EMailCountryCodeItem>();
        private bool IsChangeTypes = true;
        private static string className = "CustomerSupportEMailPage";
        static string EMAIL_REG_EX = "^([a-zA-Z0-9][a-zA-Z0-9_]?|[a-zA-Z0-9][a-zA-Z0-9\\-_\\.]*[a-zA-Z0-9])@[a-zA-Z0-9][a-zA-Z0-9\\-_]*(\\.[a-zA-Z0-9\\-_]+)*$";
        /// <summary>
        /// Allows only ASCII letters and digits. BasicCheckSN adds the length rule on top of this.
        /// </summary>
        static string SERIAL_NUMGER_REG_EX = "^[A-Za-z0-9]+$";
        /// <summary>
        /// Static, so it is shared by every instance of this page. It stores the last serial looked
        /// up or cleared, so LostFocus can skip a repeat lookup of the same text.
        /// </summary>
        private static string PrevSN = null;
        /// <summary>
        /// Country entry shown in the location combo box. Its ToString supplies the display text.
        /// </summary>
        private class EMailCountryCodeItem : CountryCodeItem
        {
            public string emailLang { get; }

            /// <summary>
            /// Builds the entry from an existing CountryCodeItem through the base constructor that
            /// takes an item.
            /// </summary>
            public EMailCountryCodeItem(CountryCodeItem item) : base(item)
            {

            }

            public override string ToString()
            {
                // Adds the local name in parentheses only when there is one, wrapping it with
                // U+200E left-to-right marks so the brackets stay in place next to right-to-left
                // names. An item whose country_local is blank displays as its country text alone.
                return country + (string.IsNullOrWhiteSpace(country_local) ? "" : "(\u200E" + country_local + ")\u200E");
            }
        }

        /// <summary>
        /// Country choices used everywhere except the zh-Hans-CN region. The first argument is the
        /// three-letter code that FindLocationByCode compares with countryabbr. The order written
        /// here does not matter because _InitLocation20211111 sorts by country.
        /// </summary>
        private static readonly List<CountryCodeItem> MailCountryList = new List<CountryCodeItem>()
        {
            new CountryCodeItem("DZA", "Algérie", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("ARG", "Argentina", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("ARM", "Armenia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("AUS", "Australia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("AZE", "Azerbaijan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("BGD", "Bangladesh", "English", "", "", false, false, "", ""),
            new CountryCodeItem("BEL", "België (nederland)", "Nederlands", "", "", false, false, "", ""),
            new CountryCodeItem("FRB", "Belgique (francais)", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("BOL", "Bolivia", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("BIH", "Bosna i Hercegovina", "Bosanski", "", "", false, false, "", ""),
            new CountryCodeItem("BRA", "Brazil", "Português", "", "", false, false, "", ""),
            new CountryCodeItem("BFA", "Burkina Faso", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("KHM", "Cambodia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("CZE", "Česká Republika", "Čeština", "", "", false, false, "", ""),
            new CountryCodeItem("CHL", "Chile", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("COL", "Colombia", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("CRI", "Costa Rica", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("DNK", "Danmark", "Dansk", "", "", false, false, "", ""),
            new CountryCodeItem("DEU", "Deutschland", "Deutsch", "", "", false, false, "", ""),
            new CountryCodeItem("ECU", "Ecuador", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("SLV", "El Salvador", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("ESP", "España", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("FRA", "France", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("GEO", "Country Georgia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("GTM", "Guatemala", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("HRV", "Hrvatska", "Hrvatski", "", "", false, false, "", ""),
            new CountryCodeItem("IND", "India", "English", "", "", false, false, "", ""),
            new CountryCodeItem("IDN", "Indonesia", "bahasa Indonesia", "", "", false, false, "", ""),
            new CountryCodeItem("IRL", "Ireland", "English", "", "", false, false, "", ""),
            new CountryCodeItem("ISL", "Ísland", "Íslenska", "", "", false, false, "", ""),
            new CountryCodeItem("ITA", "Italia", "Italiano", "", "", false, false, "", ""),
            new CountryCodeItem("KAZ", "Kazakhstan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("KEN", "Kenya", "English", "", "", false, false, "", ""),
            new CountryCodeItem("KGZ", "Kyrgyzstan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("LVA", "Latvia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("LTU", "Lithuania", "English", "", "", false, false, "", ""),
            new CountryCodeItem("HUN", "Magyarország", "Magyar", "", "", false, false, "", ""),
            new CountryCodeItem("MYS", "Malaysia", "English", "", "", false, false, "", ""),
            new CountryCodeItem("MDV", "Maldives", "English", "", "", false, false, "", ""),
            new CountryCodeItem("MAR", "Maroc", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("MUS", "Mauritius", "English", "", "", false, false, "", ""),
            new CountryCodeItem("MEX", "México", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("MNE", "Montenegro", "Montenegrin", "", "", false, false, "", ""),
            new CountryCodeItem("MMR", "Myanmar", "English", "", "", false, false, "", ""),
            new CountryCodeItem("NLD", "Nederland", "Nederlands", "", "", false, false, "", ""),
            new CountryCodeItem("NPL", "Nepal", "English", "", "", false, false, "", ""),
            new CountryCodeItem("NZL", "New Zealand", "English", "", "", false, false, "", ""),
            new CountryCodeItem("NIC", "Nicaragua", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("NGA", "Nigeria", "English", "", "", false, false, "", ""),
            new CountryCodeItem("NOR", "Norge", "Norsk", "", "", false, false, "", ""),
            new CountryCodeItem("AUT", "Österreich", "Deutsch", "", "", false, false, "", ""),
            new CountryCodeItem("PAK", "Pakistan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("PSE", "Palestine", "English", "", "", false, false, "", ""),
            new CountryCodeItem("PAN", "Panamá", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("PRY", "Paraguay", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("PER", "Perú", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("PHL", "Philippines", "English", "", "", false, false, "", ""),
            new CountryCodeItem("POL", "Polska", "Polski", "", "", false, false, "", ""),
            new CountryCodeItem("PRT", "Portugal", "Português", "", "", false, false, "", ""),
            new CountryCodeItem("ROM", "România", "Română", "", "", false, false, "", ""),
            new CountryCodeItem("ALB", "Shqiperia", "Shqiptare", "", "", false, false, "", ""),
            new CountryCodeItem("SGP", "Singapore", "English", "", "", false, false, "", ""),
            new CountryCodeItem("SVN", "Slovenija", "Slovenščina", "", "", false, false, "", ""),
            new CountryCodeItem("SVK", "Slovensko", "Slovenčina", "", "", false, false, "", ""),
            new CountryCodeItem("ZAF", "South Africa", "English", "", "", false, false, "", ""),
            new CountryCodeItem("LKA", "Sri Lanka", "English", "", "", false, false, "", ""),
            new CountryCodeItem("CHE", "Suisse (Suisse)", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("FIN", "Suomi", "Suomeksi", "", "", false, false, "", ""),
            new CountryCodeItem("SWE", "Sverige", "Svenska", "", "", false, false, "", ""),
            new CountryCodeItem("DEC", "Switzerland (Schweiz)", "Deutsch", "", "", false, false, "", ""),
            new CountryCodeItem("ITC", "Switzerland (Svizzera)", "Italiano", "", "", false, false, "", ""),
            new CountryCodeItem("ECH", "Switzerland (Switzerland)", "English", "", "", false, false, "", ""),
            new CountryCodeItem("TZA", "Tanzania", "English", "", "", false, false, "", ""),
            new CountryCodeItem("TUN", "Tunisie", "Français", "", "", false, false, "", ""),
            new CountryCodeItem("TUR", "Türkiye", "Türkçe", "", "", false, false, "", ""),
            new CountryCodeItem("TKM", "Turkmenistan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("GBR", "United Kingdom", "English", "", "", false, false, "", ""),
            new CountryCodeItem("URY", "Uruguay", "Español", "", "", false, false, "", ""),
            new CountryCodeItem("UZB", "Uzbekistan", "English", "", "", false, false, "", ""),
            new CountryCodeItem("VNM", "Việt Nam", "Tiếng việt", "", "", false, false, "", ""),
            new CountryCodeItem("GRC", "Ελλάδα", "Ελληνικά", "", "", false, false, "", ""),
            new CountryCodeItem("BLR", "Беларусь", "Беларуская", "", "", false, false, "", ""),
            new CountryCodeItem("BGR", "България", "Български", "", "", false, false, "", ""),
            new CountryCodeItem("MKD", "Македонија", "Македонски", "", "", false, false, "", ""),
            new CountryCodeItem("RUS", "Россия", "Русский", "", "", false, false, "", ""),
            new CountryCodeItem("SRB", "Србија", "Српски", "", "", false, false, "", ""),
            new CountryCodeItem("UKR", "Україна", "Українська", "", "", false, false, "", ""),
            new CountryCodeItem("ISR", "ישראל", "עִברִית", "", "", false, false, "", ""),
            new CountryCodeItem("JOR", "الأردن", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("ARE", "الإمارات العربية المتحدة\u200E", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("BHR", "\u200Fالبحرين", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("IRQ", "العراق", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("KWT", "الكويت", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("SAU", "المملكة العربية السعودية", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("QAT", "دولة قطر", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("OMN", "سلطنة عمان", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("LBN", "لبنان\u200E", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("EGY", "مصر", "العربية", "", "", false, false, "", ""),
            new CountryCodeItem("THA", "ไทย", "ไทย", "", "", false, false, "", ""),
            new CountryCodeItem("JPN", "日本", "日本語", "", "", false, false, "", ""),
            new CountryCodeItem("KOR", "대한민국", "한국어", "", "", false, false, "", ""),
            new CountryCodeItem("HKG", "香港", "繁體", "", "", false, false, "", "")
        };
        /// <summary>
        /// Single-country list used instead of MailCountryList when the current region is
        /// zh-Hans-CN.
        /// </summary>
        private static List<CountryCodeItem> CNMailCountryList = new List<CountryCodeItem>()
        {
            new CountryCodeItem("CHN", "中国", "简体中文", "", "", false, false, "", "")
        };
        #endregion //private field

        /// <summary>
        /// Sets the title, registers this page as the root's current item page and applies the
        /// current theme and flow direction straight away, before Loaded fills in the rest.
        /// </summary>
        public CustomerSupportEMailPage(CustomerSupportRoot root)
        {
            InitializeComponent();
            this.RootPlugin = root;
            // Hides the root's header while the email page is shown.
            this.RootPlugin.ShowHeaderControl(false);
            m_Model = new CustomerSupportEMailModel();
            EMailBoxTitle.Text = Strings.CSMTitle;
            this.RootPlugin.CurrentItemPage = this;
            // Removing the handler before adding it keeps a single subscription even if this code
            // runs more than once for the same page.
            RootPlugin.themeDelegator.UIThemeChanged -= RootPlugin_UIThemeChanged;
            RootPlugin.themeDelegator.UIThemeChanged += RootPlugin_UIThemeChanged;
            // Applies the current style and theme now, because the event only fires on later
            // changes.
            RootPlugin_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);
            if (FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
            RootPlugin.Log("Enter EMail page!");
        }

        /// <summary>
        /// Builds the form in a fixed order. Location list, requirement labels and product
        /// categories come first. Themes are built after the category list has loaded. The profile
        /// and serial lookup follow, then the upload slots, and finally the consult radio is
        /// checked, which sets the requirement type.
        /// </summary>
        private async void BaseNavigatePage_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes again here because Unloaded removes the handler, so a page that is
            // unloaded and reloaded still follows theme changes.
            RootPlugin.themeDelegator.UIThemeChanged -= RootPlugin_UIThemeChanged;
            RootPlugin.themeDelegator.UIThemeChanged += RootPlugin_UIThemeChanged;
            RootPlugin_UIThemeChanged(RootPlugin.themeStyle, RootPlugin.themeTheme);
            // Binding the model here means the profile callback and InitProblemItem update the
            // controls through the model.
            this.DataContext = m_Model;
            if (FlowDirection != CustomerSupportRoot.CurrentFlowDirection)
            {
                FlowDirection = CustomerSupportRoot.CurrentFlowDirection;
            }
            CSMContactFirstName.Text = Strings.CSMContactFirstName;
            CSMContactLastName.Text = Strings.CSMContactLastName;
            CSMContactEMail.Text = Strings.CSMContactEMail;

            CSMContactLocation.Text = Strings.CSMContactLocation;
            // The list has to exist before the combo box is bound and before UserInfoCallback
            // turns country codes into indexes.
            InitLocationList();
            ComboBox_location.ItemsSource = m_Location;

            CSMContactRequirement.Text = Strings.CSMContactRequirement;
            InitRequirementType();

            GridContent.Visibility = Visibility.Visible;
            GridSendOutResult.Visibility = Visibility.Collapsed;

            // Awaited so that m_ProductCategory is filled before it becomes the ItemsSource below.
            await _InitProductCategoryDeprecated();

            ComboBox_product_category.ItemsSource = m_ProductCategory;
            ComboBox_product_category.SelectedIndex = 0;
            TextBlock_problem_theme.Text = Strings.CSMProblemTheme;
            // Fills the theme lists that the complaint and before-sale radio handlers later bind
            // to ComboBox_problem_theme.
            InitProblemThemes();

            CheckBox_problem_provide_informationText.Text = Strings.CSMProvideInformation;
            CheckBox_problem_collect_contactText.Text = Strings.CSMCollectContact;

            TextBox_product_serial.PlaceholderText = Strings.CSMProductSerialPlaceHolder;

            TextBlock_problem_os.Text = Strings.CSMProblemOS;
            TextBox_problem_os.TextWrapping = TextWrapping.Wrap;

            TextBlock_problem_theme_rma.Text = Strings.CSMProblemThemeRma;

            CSMProblemDesc1.Text = Strings.CSMProblemDesc1;
            TextBox_problem_description.PlaceholderText = Strings.CSMProblemDescPlaceHolder;
            TextBox_problem_description.TextWrapping = TextWrapping.Wrap;

            Button_upload_file.Content = Strings.CSMProblemButtonAddFile;

            Button_Send.Content = Strings.CSMButtonSend;
            Button_Finish.Content = Strings.CSMButtonFinish;

            // Requests the profile, may run the serial lookup, and resets the problem fields in
            // the model.
            await InitProblemItem();
            // Fills the slot dictionaries that _UpdateGridAddedFiles indexes, so it must run
            // before the first file is added.
            InitGridAddedFiles();

            // Raises RadioButton_requirement_Checked, which sets m_Model.RequirementType to the
            // consult key. InitProblemItem cleared it to an empty string just before this, so the
            // order matters.
            RadioButton_requirement_technological.IsChecked = true;

            TextBlock_problem_title.Text = Strings.CSMProblemTitle;
        }

        /// <summary>
        /// 設定頁面的Style
        /// </summary>
        /// <param name="style"></param>
        /// <param name="theme"></param>
        void RootPlugin_UIThemeChanged(int style, int theme)
        {
            // Logs entry and exit around the theme change. A failure is logged and reported with
            // an error code instead of being thrown back to the event source.
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "RootPlugin_UIThemeChanged");
            try
            {
                ThemeDelegator.DoUIThemeChange(style, theme, this, null);
            }
            catch (Exception except)
            {
                MetroEventSource.Log.FunctionException(ClassName, except.Message, except.StackTrace, "RootPlugin_UIThemeChanged");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email Theme");
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "RootPlugin_UIThemeChanged");
        }
        
        /// <summary>
        /// Links slot indexes 0 to 4 to the XAML text fields and remove buttons, so
        /// _UpdateGridAddedFiles can address the slots by position.
        /// </summary>
        private void InitGridAddedFiles()
        {
            m_UploadFileTextBoxs[0] = TextBox_added_file0;
            m_UploadFileTextBoxs[1] = TextBox_added_file1;
            m_UploadFileTextBoxs[2] = TextBox_added_file2;
            m_UploadFileTextBoxs[3] = TextBox_added_file3;
            m_UploadFileTextBoxs[4] = TextBox_added_file4;
            m_UploadFileRemoveButtons[0] = Button_added_file_remove0;
            m_UploadFileRemoveButtons[1] = Button_added_file_remove1;
            m_UploadFileRemoveButtons[2] = Button_added_file_remove2;
            m_UploadFileRemoveButtons[3] = Button_added_file_remove3;
            m_UploadFileRemoveButtons[4] = Button_added_file_remove4;
        }

        private void InitRequirementType()
        {
            // The keys are the same strings the radio handler and CreateCase switch on.
            // StringGetter.GetString(key) in CreateCase resolves the subject from them.
            m_RequirementType["CSMContactRequirementConsult"] = Strings.CSMContactRequirementConsult;
            RadioButton_requirement_technological.Content = m_RequirementType["CSMContactRequirementConsult"];
            m_RequirementType["CSMContactRequirementComplaint"] = Strings.CSMContactRequirementComplaint;
            RadioButton_requirement_complaint.Content = m_RequirementType["CSMContactRequirementComplaint"];
            m_RequirementType["CSMContactRequirementBeforeSale"] = Strings.CSMContactRequirementBeforeSale;
            RadioButton_requirement_before.Content = m_RequirementType["CSMContactRequirementBeforeSale"];
        }

        private void InitProductType()
        {
        }

        private void InitProblemThemes()
        {
            // The placeholder goes first in both lists so that SelectedIndex 0 means "nothing
            // chosen". In the complaint list the fifth entry, at index 4, is the repair-quality
            // theme that CheckInputValid and CreateCase link to the RMA number.
            m_ComplaintTheme.Add(Strings.CSMProblemThemePlaceHolder);
            m_ComplaintTheme.Add(Strings.CSMProblemComplaintProductQuality);
            m_ComplaintTheme.Add(Strings.CSMProblemComplaintServiceQuality);
            m_ComplaintTheme.Add(Strings.CSMProblemComplaintOther);
            m_ComplaintTheme.Add(Strings.CSMProblemComplaintRepairQuality);

            m_BeforeSaleTheme.Add(Strings.CSMProblemThemePlaceHolder);
            m_BeforeSaleTheme.Add(Strings.CSMProblemBeforeSaleSpecification);
            m_BeforeSaleTheme.Add(Strings.CSMProblemBeforeSaleSellingQuery);
            m_BeforeSaleTheme.Add(Strings.CSMProblemBeforeSaleSuggestion);
        }

        /// <summary>
        /// Profile callback. It copies the first entry of the "Parameters" array into the model on
        /// the UI dispatcher at Render priority. The await waits for the dispatcher operation, so
        /// the Out log follows the copy.
        /// </summary>
        private async void UserInfoCallback(int dataFromID, JObject jsonParams)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "UserInfoCallback");
            await Application.Current.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Render, new Action(async () =>
                {
                    try
                    {
                        JObject jobjResult = jsonParams;
                        // A missing "Parameters" array or field makes the indexer throw. That is
                        // caught below, and the model fields keep whatever values they already
                        // had.
                        m_Model.FirstName = (string)jobjResult["Parameters"][0]["FirstName"];
                        m_Model.LastName = (string)jobjResult["Parameters"][0]["LastName"];
                        m_Model.EMail = (string)jobjResult["Parameters"][0]["EMail"];
                        m_Model.PhoneNumber = (string)jobjResult["Parameters"][0]["Mobile"];

                        // Turns the profile's country code into a list index. When the profile
                        // code is not in the list it falls back to the current region's ISO3 code.
                        // If that also misses, the index stays -1, which CheckInputValid reports
                        // as a blank location.
                        m_Model.Location = FindLocationByCode((string)jobjResult["Parameters"][0]["Country"]);
                        if (m_Model.Location == -1)
                        {
                            m_Model.Location = FindLocationByCode(CountryParams.RegionCode.CurrentRegion.ISO3CountryCode);
                        }
                    }
                    catch (Exception except)
                    {
                        RootPlugin.Log($"Email: {except.Message}, {except.StackTrace}");
                        RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email UserInfoCallback");
                        MetroEventSource.Log.FunctionException(ClassName, except.Message, except.StackTrace, "UserInfoCallback");
                    }
                }));
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "UserInfoCallback");
        }

        /// <summary>
        /// Starts the profile request, pre-fills and verifies the device serial when the device
        /// status allows it, and then resets the problem fields.
        /// </summary>
        private async Task InitProblemItem()
        {
            // The callback may run later, after the rest of this method, because it fills the
            // model through the dispatcher.
            RootPlugin.GetUserProfile(UserInfoCallback);
            m_Model.RequirementType = string.Empty;
            // The serial is only used when the device status is not NoService.
            if (RootPlugin.Plugin.configDeviceStatus != TaldeNoDeviceStatus.NoService)//如果抓回來的產品不是 NonExist 產品則做以下
            {
                // Only a serial that passes the length and character check is copied into the
                // model and sent for lookup. Any other serial leaves m_Is_SN_Correct at its
                // current value, which starts as false.
                if (BasicCheckSN(RootPlugin.Plugin.SSN))//如果抓回來的 SN 沒問題的話
                {
                    m_Model.ProductSn = RootPlugin.Plugin.SSN;
                    if (!string.IsNullOrEmpty(m_Model.ProductSn))
                    {
                        if (BasicCheckSN(m_Model.ProductSn))
                        {
                            // On success this sets m_Is_SN_Correct and the product strings, so a
                            // user with a valid device serial can pass consult validation without
                            // typing it.
                            await UpdateModelBySN(m_Model.ProductSn);
                        }
                        else
                        {
                            m_Is_SN_Correct = false;
                        }
                    }
                }
            }
            // Runs after the serial lookup, putting category, type and theme back to their
            // placeholder index 0 and clearing the OS and description text.
            m_Model.ProductCategory = 0;
            m_Model.ProductType = 0;
            m_Model.ProblemOs = string.Empty;
            m_Model.ProblemTheme = 0;
            m_Model.ProblemDescription = string.Empty;
            m_Model.AgreeSurvey = false;
        }

        private void InitLocationList()
        {
            // Replaces the list instead of adding to it, so calling this again does not create
            // duplicates.
            m_Location = _InitLocation20211111();
        }

        /// <summary>
        /// Returns the index of the first entry whose countryabbr equals the code with an ordinal,
        /// case-sensitive comparison, or -1 when there is none, including when the code is null.
        /// For example, "deu" does not match "DEU".
        /// </summary>
        private int FindLocationByCode(string code)
        {
            return m_Location.FindIndex(cci => cci.countryabbr.Equals(code));
        }

        /// <summary>
        /// Drops the theme subscription so the root's delegator no longer calls this page while it
        /// is off screen. Loaded adds it back.
        /// </summary>
        private void BaseNavigatePage_Unloaded(object sender, RoutedEventArgs e)
        {
            RootPlugin.themeDelegator.UIThemeChanged -= RootPlugin_UIThemeChanged;
        }

        /// <summary>
        /// Updates only the title and the model's language. The other labels set in Loaded keep
        /// their earlier text.
        /// </summary>
        public void LanguageChangeCallback(object sender, string languageCode)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "LanguageChangeCallback");
            EMailBoxTitle.Text = Strings.CSMTitle;
            m_Model.ChangeLanguage(languageCode);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "LanguageChangeCallback");
        }

        /// <summary>
        /// 按下Button_upload_file後上传檔案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_upload_file_Click(object sender, RoutedEventArgs e)
        {
            // The filter restricts the picker to the listed image, document, spreadsheet, text and
            // PDF extensions.
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.Filter = "(*.jpg;*.jpeg;*.png;*.gif;*.doc;*.docx;*.xls;*.xlsx;*.txt;*.pdf)|*.jpg;*.jpeg;*.png;*.gif;*.doc;*.docx;*.xls;*.xlsx;*.txt;*.pdf";
            if (openFileDialog.ShowDialog() == true)
            {
                // Opens the chosen path as a StorageFile so its size can be checked and it can
                // later be read with OpenReadAsync for upload.
                Windows.Storage.StorageFile file = await Windows.Storage.StorageFile.GetFileFromPathAsync(openFileDialog.FileName);
                Windows.Storage.FileProperties.BasicProperties fileProperties = await file.GetBasicPropertiesAsync();
                // 10485760 bytes is 10 × 1024 × 1024. A larger file is simply not added, and no
                // message is shown.
                if (fileProperties.Size <= 10485760)
                {
                    m_UploadFiles.Add(file);
                    m_Model.AddFile(file);
                    // Disabling at exactly five keeps the list within the five display slots. The
                    // remove handler enables the button again.
                    if (m_UploadFiles.Count() == 5)
                    {
                        Button_upload_file.IsEnabled = false;
                    }
                    _UpdateGridAddedFiles();
                }
                file = null;
            }
        }

        /// <summary>
        /// Switches the form between the three requirement kinds using the radio's Tag. The Tag
        /// string becomes m_Model.RequirementType, which CheckInputValid and CreateCase both switch
        /// on.
        /// </summary>
        private void RadioButton_requirement_Checked(object sender, RoutedEventArgs e)
        {
            var requirement = sender as System.Windows.Controls.RadioButton;
            if (requirement != null)
            {
                // Tag.ToString() throws if a radio has no Tag.
                string requirementTag = requirement.Tag.ToString();
                switch (requirementTag)
                {
                    // Consult: the product category, type and theme grids are hidden and the OS
                    // field is shown, because consult validation checks the serial and OS instead
                    // of a theme.
                    case "CSMContactRequirementConsult":
                        m_Model.RequirementType = requirementTag;
                        TextBlock_product_serial_title.Text = Strings.CSMProductSerialTitle;
                        GridProductCategory.Visibility = Visibility.Collapsed;
                        GridProductType.Visibility = Visibility.Collapsed;
                        GridProblemTheme.Visibility = Visibility.Collapsed;
                        GridProblemOs.Visibility = Visibility.Visible;
                        TextBlock_problem_title.Text = Strings.CSMProblemTitle;
                        break;
                    // Complaint: the serial warnings are hidden, because this path does not
                    // require a verified serial.
                    case "CSMContactRequirementComplaint":
                        m_Model.RequirementType = requirementTag;
                        TextBlock_product_serial_title.Text = Strings.CSMProductSerialTitle;
                        StackPanelProductSerialWrongFormat.Visibility = Visibility.Collapsed;
                        StackPanelProductSerialNoteError.Visibility = Visibility.Collapsed;
                        // The category and type pickers appear only when the serial-lookup
                        // behaviour is off.
                        if (!USE_TEMP_CATEGORY_BEHAVIOR)
                        {
                            GridProductCategory.Visibility = Visibility.Visible;
                            GridProductType.Visibility = Visibility.Visible;
                        }
                        
                        // Binds the complaint themes and resets the selection to the placeholder,
                        // so switching kinds always requires choosing a theme again.
                        ComboBox_problem_theme.ItemsSource = m_ComplaintTheme;
                        ComboBox_problem_theme.SelectedIndex = 0;
                        GridProblemTheme.Visibility = Visibility.Visible;
                        GridProblemOs.Visibility = Visibility.Collapsed;
                        TextBlock_problem_title.Text = Strings.CSMProblemCustomerCommentTitle;
                        break;
                    // Handles the radio whose Tag is "CSMContactRequirementBefore". CreateCase
                    // switches on the same string to choose its category code.
                    case "CSMContactRequirementBefore":
                        m_Model.RequirementType = requirementTag;
                        TextBlock_product_serial_title.Text = Strings.CSMProductSerialTitle;
                        StackPanelProductSerialWrongFormat.Visibility = Visibility.Collapsed;
                        StackPanelProductSerialNoteError.Visibility = Visibility.Collapsed;
                        if (!USE_TEMP_CATEGORY_BEHAVIOR)
                        {
                            GridProductCategory.Visibility = Visibility.Visible;
                            GridProductType.Visibility = Visibility.Visible;
                        }
                        ComboBox_problem_theme.ItemsSource = m_BeforeSaleTheme;
                        ComboBox_problem_theme.SelectedIndex = 0;
                        GridProblemTheme.Visibility = Visibility.Visible;
                        GridProblemOs.Visibility = Visibility.Collapsed;
                        TextBlock_problem_title.Text = Strings.CSMProblemCustomerCommentTitle;
                        break;
                    // Any other Tag leaves the form and the requirement type as they were.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Scrolls the content viewer so that the failing control sits at the top, but only for the
        /// first failure in a validation pass. Transforming the point (0, current offset) into
        /// viewer coordinates gives the control's position in the scrolled content. For example, a
        /// control 120 below the viewport top with an offset of 300 scrolls to 420.
        /// </summary>
        private void JumptoIssue(UIElement TargetControl)
        {
            if (!IsJumpForIssue)
            {
                IsJumpForIssue = true;
                RootPlugin.Log($"Faile in Sending Check. Go to {TargetControl.ToString()}");
                double VerticalOffset = ScrollerViewerContent.VerticalOffset;
                System.Windows.Point TargetPoint = new System.Windows.Point(0, VerticalOffset);
                System.Windows.Point TargetArrived = TargetControl.TransformToVisual(ScrollerViewerContent).Transform(TargetPoint);
                ScrollerViewerContent.ScrollToVerticalOffset(TargetArrived.Y);
            }
        }

        /// <summary>
        /// Checks every field in a fixed order so that all blank markers are updated in one pass.
        /// Only the first failure scrolls, because IsJumpForIssue is cleared here and then set by
        /// JumptoIssue. It returns true only if no check failed.
        /// </summary>
        private bool CheckInputValid()
        {
            // 風格更改為 faile 先不give up 
            bool CheckValid = true;
            IsJumpForIssue = false;
            if (string.IsNullOrWhiteSpace(m_Model.LastName))
            {
                TextBlock_last_name_blank.Visibility = Visibility.Visible;
                CheckValid = false;
                JumptoIssue(TextBlock_last_name_blank);
            }
            else
            {
                TextBlock_last_name_blank.Visibility = Visibility.Collapsed;
            }
            if (string.IsNullOrWhiteSpace(m_Model.FirstName))
            {
                TextBlock_first_name_blank.Visibility = Visibility.Visible;
                JumptoIssue(TextBlock_first_name_blank);
                CheckValid = false;
            }
            else
            {
                TextBlock_first_name_blank.Visibility = Visibility.Collapsed;
            }
            // A null or whitespace address, or one that does not match EMAIL_REG_EX, shows the
            // marker.
            if (string.IsNullOrWhiteSpace(m_Model.EMail) || !Regex.IsMatch(m_Model.EMail, EMAIL_REG_EX))
            {
                TextBlock_email_blank.Visibility = Visibility.Visible;
                JumptoIssue(TextBlock_email_blank);
                CheckValid = false;
            }
            else
            {
                TextBlock_email_blank.Visibility = Visibility.Collapsed;
            }
            // -1 means neither the profile country nor the region country was found and the user
            // has not picked one.
            if (m_Model.Location == -1)
            {
                TextBlock_location_blank.Visibility = Visibility.Visible;
                JumptoIssue(TextBlock_location_blank);
                CheckValid = false;
            }
            else
            {
                TextBlock_location_blank.Visibility = Visibility.Collapsed;
            }
            // RequirementType is set to an empty string by InitProblemItem and to a Tag by the
            // radio handler, so it is never null here. Any kind other than consult falls through
            // to the theme checks.
            if (m_Model.RequirementType.Equals("CSMContactRequirementConsult"))
            {
                // Consult requires a serial that the lookup accepted, not just one with a valid
                // format.
                if (!m_Is_SN_Correct)
                {
                    StackPanelProductSerialWrongFormat.Visibility = Visibility.Visible;
                    StackPanelProductSerialNoteError.Visibility = Visibility.Visible;
                    JumptoIssue(TextBox_product_serial);
                    CheckValid = false;
                }
                if (string.IsNullOrWhiteSpace(m_Model.ProblemOs))
                {
                    TextBlock_problem_os_blank.Visibility = Visibility.Visible;
                    JumptoIssue(TextBox_problem_os);
                    CheckValid = false;
                }
                else
                {
                    TextBlock_problem_os_blank.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                // Theme index 0 is the placeholder, so no real theme has been chosen.
                if (m_Model.ProblemTheme == 0)
                {
                    TextBlock_problem_theme_blank.Visibility = Visibility.Visible;
                    JumptoIssue(TextBlock_problem_theme_blank);

                    CheckValid = false;
                }
                else
                {
                    TextBlock_problem_theme_blank.Visibility = Visibility.Collapsed;
                    // Index 4 is the repair-quality complaint theme, which also needs an RMA
                    // number.
                    if (m_Model.ProblemTheme == 4 && string.IsNullOrWhiteSpace(m_Model.ProblemRmaNo))
                    {
                        TextBlock_problem_theme_rma_blank.Visibility = Visibility.Visible;
                        JumptoIssue(TextBlock_problem_theme_rma_blank);
                        CheckValid = false;
                    }
                }
            }
            // Only sets the marker visible. TextBox_problem_description_TextChanged hides it again
            // once text is entered.
            if (string.IsNullOrWhiteSpace(m_Model.ProblemDescription))
            {
                TextBlock_problem_description_blank.Visibility = Visibility.Visible;
                JumptoIssue(TextBlock_problem_description_blank);
                CheckValid = false;
            }
            return CheckValid;
        }

        /// <summary>
        /// 按下送出按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            // Validates first, and sends only when every check passes. The progress layer covers
            // the page for the whole CreateCase call, including the file uploads.
            CSLog.Log("Click Email Button_Send");
            if (CheckInputValid())
            {
                PbLayout.Visibility = Visibility.Visible;
                try
                {
                    // CreateCase already catches its own request errors and returns false. This
                    // catch handles anything else that is thrown.
                    bool result = await CreateCase();
                    if (result)
                    {
                        RootPlugin.Log("Sent Mail Success");
                        // On success the form is swapped for the result panel, whose Finish button
                        // leaves the page.
                        GridContent.Visibility = Visibility.Collapsed;
                        GridSendOutResult.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        RootPlugin.Log("Sending Mail Failed");
                        RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email send");
                    }
                }
                catch (Exception except)
                {
                    RootPlugin.Log($"{className}Send:{except.Message}, {except.StackTrace}");
                    RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email send exception");
                    MetroEventSource.Log.FunctionException("Exception when create case", except.Message, except.StackTrace, "Button_Send_Click");
                }
                finally
                {
                    // Runs on success, failure and exception alike, so the progress layer never
                    // stays visible.
                    PbLayout.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                CSLog.Log("CheckInputValid Failed!");
            }
        }

        /// <summary>
        /// Reads the whole file into memory and posts it with the file name to the current case,
        /// trying up to five times until a response has ReturnCode "1". It returns true only after
        /// such a response. With no case id, or on any exception, it returns false.
        /// </summary>
        private async Task<bool> _UploadOneFile(Windows.Storage.StorageFile file)
        {
            bool UploadSuccess = false;
            try
            {
                // A case id of 0 means CreateCase has not succeeded, so nothing is sent.
                if (m_CaseId != 0)
                {
                    using (Windows.Storage.Streams.IRandomAccessStreamWithContentType stream = await file.OpenReadAsync())
                    {
                        ulong size = stream.Size;
                        using (Windows.Storage.Streams.IInputStream inputStream = stream.GetInputStreamAt(0))
                        {
                            var dataReader = new Windows.Storage.Streams.DataReader(inputStream);
                            // The size is converted to UInt32, which is enough for files of 10 MiB
                            // or less.
                            uint bytesLoaded = await dataReader.LoadAsync(Convert.ToUInt32(size));
                            Windows.Storage.Streams.IBuffer buffer = dataReader.ReadBuffer(Convert.ToUInt32(size));
                            byte[] fileBytes = buffer.ToArray();
                            // Each attempt sends the same byte array again. The loop stops at the
                            // first success or after five failures.
                            for (int uploadRetry = 0; uploadRetry < 5; uploadRetry++)
                            {
                                JsonObject jsonRes = await ApiUtility.GetResults<JsonObject>(new UploadFile(m_CaseId, System.IO.Path.GetFileName(file.Path), fileBytes));
                                // Here the return code is read as the string "1", whereas
                                // CreateCase reads its code as a number.
                                if (jsonRes.GetNamedString("ReturnCode") == "1")
                                {
                                    UploadSuccess = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                RootPlugin.Log($"{className}File:{e.Message}, {e.StackTrace}");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email upload file");
                MetroEventSource.Log.FunctionException("Exception when _UploadOneFile", e.Message, e.StackTrace, "_UploadOneFile");
            }
            if (UploadSuccess)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a JSON body from the model and several controls, sends it as a create-case
        /// request, and records the case id on ReturnCode 1. It then uploads every file in
        /// m_UploadFiles, in order, against that id. The result reflects only the case creation:
        /// upload failures are logged but do not change it.
        /// </summary>
        private async Task<bool> CreateCase()
        {
            bool result = false;
            JsonObject mailBody = new JsonObject();
            try
            {
                mailBody.SetNamedValue("cust_first_name", JsonValue.CreateStringValue(m_Model.FirstName));
                // Validation has already required a non-blank last name, so once CheckInputValid
                // has passed this is always added.
                if (m_Model.LastName.Length > 0)
                {
                    mailBody.SetNamedValue("cust_last_name", JsonValue.CreateStringValue(m_Model.LastName));
                }
                mailBody.SetNamedValue("fromaddress", JsonValue.CreateStringValue(m_Model.EMail));
                // The phone number is taken straight from the text box rather than from the model,
                // and is left out when it is empty.
                if (TextBox_phone.Text.Length > 0)
                {
                    mailBody.SetNamedValue("telephone", JsonValue.CreateStringValue(TextBox_phone.Text));
                }
                // Validation guarantees the index is not -1 here. The country sent is the selected
                // entry's three-letter code, with "ROU" rewritten as "ROM".
                string langeString = m_Location.ElementAt(m_Model.Location).countryabbr;
                if (langeString == "ROU")
                    langeString = "ROM";
                mailBody.SetNamedValue("country", JsonValue.CreateStringValue(langeString));
                // The charset field carries the current region's LangFour value, not anything the
                // user selected.
                mailBody.SetNamedValue("charset", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.LangFour));
                mailBody.SetNamedValue("context", JsonValue.CreateStringValue(m_Model.ProblemDescription));
                // IsChecked is a nullable bool. Convert.ToBoolean turns a null value into false,
                // so an indeterminate box sends "N".
                mailBody.SetNamedValue("survey_agreement", JsonValue.CreateStringValue(Convert.ToBoolean(CheckBox_problem_collect_contact.IsChecked) ? "Y" : "N"));

                // Each requirement kind sends its own fixed category code. Consult also sends the
                // localized requirement label as subject and the OS text. Complaint and
                // before-sale send the chosen theme text as subject.
                var requirementType = m_Model.RequirementType;
                switch (requirementType)
                {
                    case "CSMContactRequirementConsult":
                        mailBody.SetNamedValue("category", JsonValue.CreateStringValue("TMSS-T"));
                        mailBody.SetNamedValue("subject", JsonValue.CreateStringValue(StringGetter.GetString(m_Model.RequirementType)));
                        mailBody.SetNamedValue("product_os", JsonValue.CreateStringValue(m_Model.ProblemOs));
                        break;
                    case "CSMContactRequirementComplaint":
                        mailBody.SetNamedValue("category", JsonValue.CreateStringValue("TMSS-C"));
                        // SelectedValue is the theme string itself, because the combo box is bound
                        // to a list of strings.
                        mailBody.SetNamedValue("subject", JsonValue.CreateStringValue(ComboBox_problem_theme.SelectedValue.ToString()));
                        // Index 4 is the repair-quality theme, the only case that adds the RMA
                        // number.
                        if (ComboBox_problem_theme.SelectedIndex == 4)
                        {
                            mailBody.SetNamedValue("rmano", JsonValue.CreateStringValue(TextBox_problem_theme_rma.Text));
                        }
                        break;
                    case "CSMContactRequirementBefore":
                        mailBody.SetNamedValue("category", JsonValue.CreateStringValue("TMSS-P"));
                        mailBody.SetNamedValue("subject", JsonValue.CreateStringValue(ComboBox_problem_theme.SelectedValue.ToString()));
                        break;
                    default:
                        break;
                }
                if (USE_TEMP_CATEGORY_BEHAVIOR)
                {
                    if (m_Is_SN_Correct)//如果序號被驗證正確的話
                    {
                        // If the serial was verified but the category string is empty, the lookup
                        // is repeated with the current text before the product fields are filled.
                        if (string.IsNullOrEmpty(m_ProductCategoryString))
                        {
                            await UpdateModelBySN(TextBox_product_serial.Text);
                        }
                        mailBody.SetNamedValue("psn", JsonValue.CreateStringValue(TextBox_product_serial.Text));
                        mailBody.SetNamedValue("ptype", JsonValue.CreateStringValue(m_ProductCategoryString));
                        mailBody.SetNamedValue("pmodel", JsonValue.CreateStringValue(m_ProductTypeString));
                    }
                    else
                    {
                        // An unverified serial is still sent as psn, even when it is empty, but
                        // without category or model.
                        mailBody.SetNamedValue("psn", JsonValue.CreateStringValue(TextBox_product_serial.Text));
                    }
                }
                else
                {
                    // With the pickers in use, each product field is sent only when it is filled:
                    // a non-empty serial and a non-placeholder category or type.
                    if (TextBox_product_serial.Text.Length > 0)
                    {
                        mailBody.SetNamedValue("psn", JsonValue.CreateStringValue(TextBox_product_serial.Text));
                    }
                    if (ComboBox_product_category.SelectedIndex != 0)
                    {
                        mailBody.SetNamedValue("ptype", JsonValue.CreateStringValue(ComboBox_product_category.SelectedItem.ToString()));
                    }
                    if (ComboBox_product_type.SelectedIndex != 0)
                    {
                        mailBody.SetNamedValue("pmodel", JsonValue.CreateStringValue(ComboBox_product_type.SelectedItem.ToString()));
                    }
                }
                
                JsonObject resultJson = await ApiUtility.GetResults<JsonObject>(new CreateCase(mailBody));
                // Only a numeric ReturnCode of 1 counts as success, and then the CaseId from the
                // same response is stored for the uploads.
                if ((int)resultJson.GetNamedNumber("ReturnCode") == 1)
                {
                    m_CaseId = (int)resultJson.GetNamedNumber("CaseId");
                    result = true;
                }
            }
            catch (Exception e)
            {
                RootPlugin.Log($"{className}CreateCase Failed :{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException("Exception when call Api CreateCase:", e.Message, e.StackTrace, "CreateCase");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email CreateCase");
                // Returns before the upload loop, so no files are sent when case creation fails.
                return false;
            }
            try
            {
                // Uploads run one after another. _UploadOneFile's result is ignored, so a failed
                // file does not stop the remaining ones.
                foreach (var file in m_UploadFiles)
                {
                    await _UploadOneFile(file);
                    RootPlugin.Log($"Upload email file {file.Name}");
                }
            }
            catch (Exception e)
            {
                RootPlugin.Log($"{className} Upload:{e.Message}, {e.StackTrace}");
                MetroEventSource.Log.FunctionException("Exception when call Api _UploadOneFile:", e.Message, e.StackTrace, "CreateCase");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email _UploadOneFile");
            }
            
            return result;
        }

        private void Button_Finish_Click(object sender, RoutedEventArgs e)
        {
            // Clears the navigation stack before moving to the lobby, so going back does not
            // return to the finished form.
            RootPlugin.ResetNavgation(null);
            RootPlugin.NavigateToPageForChild(RootPlugin.ContactBriveriaNewLobbyPath, RootPlugin.CustomerSupportPagePath, null);
        }

        private async void Button_find_serial_Click(object sender, RoutedEventArgs e)
        {
            // Opens the region's serial-number help URL in the default handler and shows a
            // no-response dialog if the launch reports failure.
            if (!await Windows.System.Launcher.LaunchUriAsync(new Uri(URLGetter.GetRegionURL("URL_RegisterFAQURL"))))
            {
                await MsgDialogCreator.ShowServerNoRespDialog();
            }
        }


        /// <summary>
        /// 刷新已經添加的檔案清單
        /// </summary>
        private void _UpdateGridAddedFiles()
        {
            // Shows the first min(5, count) file names and hides the remaining slots. With two
            // files, slots 0 and 1 show names and slots 2 to 4 are collapsed and cleared.
            for (int i = 0; i < Math.Min(5, m_UploadFiles.Count()); i++)
            {
                // The file name is shown as placeholder text, so the slot looks filled without
                // holding editable text.
                m_UploadFileTextBoxs[i].PlaceholderText = m_UploadFiles.ElementAt(i).Name;
                m_UploadFileTextBoxs[i].Visibility = Visibility.Visible;
                m_UploadFileRemoveButtons[i].Visibility = Visibility.Visible;
            }
            for (int i = Math.Min(5, m_UploadFiles.Count()); i < 5; i++)
            {
                m_UploadFileTextBoxs[i].PlaceholderText = string.Empty;
                m_UploadFileTextBoxs[i].Visibility = Visibility.Collapsed;
                m_UploadFileRemoveButtons[i].Visibility = Visibility.Collapsed;
            }
        }

        private void Button_added_file_remove_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Button;
            int index = -1;
            // The button Tag gives the slot index. Removing an entry shifts later files down one
            // place, so the grid is redrawn to match. A Tag that is not a number does nothing.
            if (int.TryParse(button.Tag.ToString(), out index))
            {
                m_UploadFiles.RemoveAt(index);
                _UpdateGridAddedFiles();
                // After a removal there are at most four files, so adding is allowed again.
                Button_upload_file.IsEnabled = true;
            }
        }

        /// <summary>
        /// 序號更改回來
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        private async Task UpdateModelBySN(string sn)
        {
            try
            {
                string Category = "";
                string Model = "";
                string Msg = await CSBaseApi.GetResults<string>(new GetModelBySN(sn));
                // Elements are parsed only when the response contains "SUCCESS". Any other
                // response leaves both strings empty and takes the failure branch below.
                if (Msg.Contains("SUCCESS"))
                {
                    // Wrapping the response in a root element lets a fragment with several
                    // top-level elements parse. For
                    // "SUCCESS<MODEL>M1</MODEL><PRODUCT>P1</PRODUCT>", Elements() yields MODEL and
                    // PRODUCT, and the bare text is skipped.
                    var MsgXml = XElement.Parse($"<a>{Msg}</a>");
                    foreach (var TmpXml in MsgXml.Elements())
                    {
                        switch (TmpXml.Name.ToString())
                        {
                            case "MODEL":
                                {
                                    Model = TmpXml.Value;
                                }
                                break;
                            case "PRODUCT":
                                {
                                    Category = TmpXml.Value;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                // A model or a category alone is enough to mark the serial as correct.
                if (!string.IsNullOrEmpty(Model) || !string.IsNullOrEmpty(Category))
                {
                    Category = Category.Trim();
                    Model = Model.Trim();
                    m_Is_SN_Correct = true;
                    IsChangeTypes = false;
                    if (USE_TEMP_CATEGORY_BEHAVIOR)
                    {
                        m_ProductCategoryString = Category;
                        m_ProductTypeString = Model;
                    }
                    else
                    {
                        // Detaching the handler stops the category change from rebinding the type
                        // list to index 0 before the looked-up type is selected. It is attached
                        // again below.
                        ComboBox_product_category.SelectionChanged -= ComboBox_product_category_SelectionChanged;
                        ComboBox_product_category.SelectedIndex = _FindCategoryIndex(Category);

                        // A category that is not a key of m_ProductCategoryType throws here. The
                        // catch then sets m_Is_SN_Correct back to false.
                        ComboBox_product_type.ItemsSource = m_ProductCategoryType[Category];
                        ComboBox_product_type.SelectedIndex = _FindTypeIndex(Category, Model);
                        // A picker is locked only when the looked-up value was found. Index 0
                        // means no match, so the user can still choose.
                        if (ComboBox_product_category.SelectedIndex != 0)
                        {
                            ComboBox_product_category.IsEnabled = false;
                        }
                        if (ComboBox_product_type.SelectedIndex != 0)
                        {
                            ComboBox_product_type.IsEnabled = false;
                        }
                        ComboBox_product_category.SelectionChanged += ComboBox_product_category_SelectionChanged;
                    }
                    IsChangeTypes = true;
                }
                else
                {
                    // Failed lookup: the product strings are cleared so that CreateCase and
                    // LostFocus do not reuse values from an earlier serial.
                    m_Is_SN_Correct = false;
                    if (USE_TEMP_CATEGORY_BEHAVIOR)
                    {
                        m_ProductCategoryString = string.Empty;
                        m_ProductTypeString = string.Empty;
                    }
                    StackPanelProductSerialWrongFormat.Visibility = Visibility.Visible;
                    StackPanelProductSerialNoteError.Visibility = Visibility.Visible;
                    ComboBox_product_category.SelectedIndex = 0;
                }
                // Recorded on success and on failure, so LostFocus skips a repeat lookup of the
                // same text unless the product strings are empty.
                PrevSN = sn;
            }
            catch (Exception e)
            {
                // On an exception, PrevSN is not updated, so the next LostFocus tries the same
                // serial again.
                m_Is_SN_Correct = false;
                RootPlugin.Log($"{className} CheckSN:{e.Message}, {e.StackTrace}");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01,  "Email CheckSN");
                MetroEventSource.Log.FunctionException("Exception when call Api GetProductInfoBySNApi:", e.Message, e.StackTrace, "UpdateModelBySN");
            }
        }

        /// <summary>
        /// Alternative lookup through GetProductInfoBySNApi. It needs a JSON result with both
        /// "type" and "model" keys, then follows the same success and failure branches as
        /// UpdateModelBySN. Unlike that method, its catch leaves m_Is_SN_Correct unchanged.
        /// </summary>
        private async Task UpdateModelBySN_old(string sn)
        {
            try
            {
                var result = await ApiUtility.GetResults<JsonObject>(new GetProductInfoBySNApi(sn));
                if (result != null && result.ContainsKey("type") && result.ContainsKey("model"))
                {
                    string Category = result.GetNamedString("type").Trim();
                    string Model = result.GetNamedString("model").Trim();
                    m_Is_SN_Correct = true;
                    IsChangeTypes = false;
                    if (USE_TEMP_CATEGORY_BEHAVIOR)
                    {
                        m_ProductCategoryString = Category;
                        m_ProductTypeString = Model;
                    }
                    else
                    {
                        ComboBox_product_category.SelectionChanged -= ComboBox_product_category_SelectionChanged;
                        ComboBox_product_category.SelectedIndex = _FindCategoryIndex(Category);

                        ComboBox_product_type.ItemsSource = m_ProductCategoryType[Category];
                        ComboBox_product_type.SelectedIndex = _FindTypeIndex(Category, Model);
                        if (ComboBox_product_category.SelectedIndex != 0)
                        {
                            ComboBox_product_category.IsEnabled = false;
                        }
                        if (ComboBox_product_type.SelectedIndex != 0)
                        {
                            ComboBox_product_type.IsEnabled = false;
                        }
                        ComboBox_product_category.SelectionChanged += ComboBox_product_category_SelectionChanged;
                    }
                    IsChangeTypes = true;
                }
                else
                {
                    m_Is_SN_Correct = false;
                    if (USE_TEMP_CATEGORY_BEHAVIOR)
                    {
                        m_ProductCategoryString = string.Empty;
                        m_ProductTypeString = string.Empty;
                    }
                    StackPanelProductSerialWrongFormat.Visibility = Visibility.Visible;
                    StackPanelProductSerialNoteError.Visibility = Visibility.Visible;
                    ComboBox_product_category.SelectedIndex = 0;
                }
                PrevSN = sn;
            }
            catch (Exception e)
            {
                RootPlugin.Log($"{className} CheckSN:{e.Message}, {e.StackTrace}");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email CheckSN");
                MetroEventSource.Log.FunctionException("Exception when call Api GetProductInfoBySNApi:", e.Message, e.StackTrace, "UpdateModelBySN_old");
            }
        }

        /// <summary>
        /// Runs the serial lookup when the serial box loses focus. Text shorter than 10 characters,
        /// or blank, unlocks and resets the pickers and marks the serial as unverified without
        /// calling the service.
        /// </summary>
        private async void TextBox_product_serial_LostFocus(object sender, RoutedEventArgs e)
        {
            string sn = TextBox_product_serial.Text;
            if (string.IsNullOrWhiteSpace(sn) || sn.Length < 10)
            {
                ComboBox_product_category.SelectedIndex = 0;
                ComboBox_product_category.IsEnabled = true;
                ComboBox_product_type.SelectedIndex = 0;
                ComboBox_product_type.IsEnabled = true;
                PrevSN = sn;
                m_Is_SN_Correct = false;
            }
            else if (!string.IsNullOrWhiteSpace(sn) && sn != PrevSN || (string.IsNullOrWhiteSpace(m_ProductCategoryString) || string.IsNullOrWhiteSpace(m_ProductTypeString)))
            {
                // A serial of 10 or more characters still has to pass the exact-length and
                // character check before the service is called.
                if (BasicCheckSN(TextBox_product_serial.Text))
                {
                    await UpdateModelBySN(sn);
                }
                else
                {
                    m_Is_SN_Correct = false;
                }
            }
        }

        /// <summary>
        /// Accepts only non-blank serials of exactly 10, 12 or 15 ASCII letters and digits.
        /// "ABC1234567" (10) passes, "ABC12345678" (11) fails on length, and "ABC-123456" fails the
        /// character rule.
        /// </summary>
        private bool BasicCheckSN(string sn)
        {
            if (!string.IsNullOrWhiteSpace(sn))
            {
                if ((sn.Length == 10 || sn.Length == 12 || sn.Length == 15))
                {
                    if (Regex.IsMatch(sn, SERIAL_NUMGER_REG_EX))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Uses the selected category's enString as the dictionary key and shows that category's
        /// types, starting at the placeholder.
        /// </summary>
        private void ComboBox_product_category_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            string sltStr = m_ProductCategory[ComboBox_product_category.SelectedIndex].enString;
            ComboBox_product_type.ItemsSource = m_ProductCategoryType[sltStr];
            ComboBox_product_type.SelectedIndex = 0;
        }

        /// <summary>
        /// Type choice: showString is displayed and matched by _FindTypeIndex, and submitString
        /// holds the XML value attribute.
        /// </summary>
        private class ProductTypeItem
        {
            public ProductTypeItem(string show, string submit)
            {
                showString = show;
                submitString = submit;
            }

            public string showString { get; set; }
            public string submitString { get; set; }
            public override string ToString()
            {
                return showString;
            }
        }

        /// <summary>
        /// Category choice: enString is the key into m_ProductCategoryType, and mlpString is the
        /// text shown in the combo box.
        /// </summary>
        private class ProductCategoryItem
        {
            public ProductCategoryItem(string en, string mlp)
            {
                enString = en;
                mlpString = mlp;
            }

            public string enString { get; set; }
            public string mlpString { get; set; }
            public override string ToString()
            {
                return mlpString;
            }
        }
        private async Task _InitProductCategoryDeprecated()
        {
            // Simply awaits the loader, so Loaded can await category loading through this name.
            await _InitProductCategoryDeprecatedAsync();
        }
        /// <summary>
        /// Loads CategoryType.xml from the assembly's embedded resources. It adds a placeholder
        /// category first and then one entry per category element, each with a placeholder type.
        /// The type elements are read only when the serial-lookup behaviour is off. Any failure is
        /// logged, and the lists keep what was added before it.
        /// </summary>
        private async Task _InitProductCategoryDeprecatedAsync()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "_InitProductCategoryDeprecatedAsync");
            try
            {
                System.Reflection.Assembly Ass = System.Reflection.Assembly.GetExecutingAssembly();
                XmlDocument xmlDoc = new XmlDocument();
                Stream xmlstream = Ass.GetManifestResourceStream("CustomerSupport.Assets.EMailAssets.CategoryType.xml");
                xmlDoc.Load(xmlstream);
                XmlNodeList categoryList = xmlDoc.DocumentElement.GetElementsByTagName("category");
                string cateKey = "CSMProductCategoryPlaceHolder";
                string cateType = Strings.CSMProductTypePlaceHolder;
                // The placeholder key doubles as the resource key for its localized label, and it
                // gets its own type list so the selection handler can find it at index 0.
                m_ProductCategory.Add(new ProductCategoryItem(cateKey, StringGetter.GetString(cateKey)));
                m_ProductCategoryType.Add(cateKey, new List<ProductTypeItem>());
                m_ProductCategoryType[cateKey].Add(new ProductTypeItem(cateType, cateType));
                foreach (XmlElement category in categoryList)
                {
                    string categoryName = category.GetAttribute("name");
                    m_ProductCategory.Add(new ProductCategoryItem(categoryName, categoryName));
                    // Dictionary.Add throws on a repeated category name, which ends the load at
                    // that point through the catch.
                    m_ProductCategoryType.Add(categoryName, new List<ProductTypeItem>());
                    m_ProductCategoryType[categoryName].Add(new ProductTypeItem(cateType, cateType));

                    if (!USE_TEMP_CATEGORY_BEHAVIOR)
                    {
                        XmlNodeList TypeList = category.GetElementsByTagName("type");
                        foreach (XmlElement type in TypeList)
                        {
                            // The element's inner text is displayed and its value attribute is
                            // kept as the submit string.
                            m_ProductCategoryType[categoryName].Add(new ProductTypeItem(Convert.ToString(type.InnerText), type.GetAttribute("value")));
                        }
                    }
                }
                MetroEventSource.Log.FunctionReturn(className, 0, "_InitProductCategoryDeprecatedAsync");
            }
            catch (Exception e)
            {
                RootPlugin.Log($"{className} ProductCategory:{e.Message}, {e.StackTrace}");
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "Email ProductCategory");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "_InitProductCategoryDeprecatedAsync");
            }
        }

        private int _FindTypeIndex(string en_category, string en_type)
        {
            // Matches the looked-up model against the displayed type text. When there is no match
            // it returns 0, the placeholder. A category that is not in the dictionary throws
            // instead.
            int result = m_ProductCategoryType[en_category].FindIndex(pti => pti.showString.Equals(en_type));
            if (result == -1)
            {
                return 0;
            }
            else
            {
                return result;
            }
        }

        private int _FindCategoryIndex(string en_category)
        {
            // Returns the index of the category whose enString equals the looked-up category, or 0
            // (the placeholder) when none does.
            int result = m_ProductCategory.FindIndex(pci => pci.enString.Equals(en_category));
            if (result == -1)
            {
                return 0;
            }
            else
            {
                return result;
            }
        }

        /// <summary>
        /// Chooses the China list only when the current region code is exactly "zh-Hans-CN", wraps
        /// each entry for display, and sorts by country with the default string comparer, which
        /// uses the current culture.
        /// </summary>
        private List<EMailCountryCodeItem> _InitLocation20211111()
        {
            List<EMailCountryCodeItem> mailCountryCodes = new List<EMailCountryCodeItem>();
            (CountryParams.RegionCode.Current == "zh-Hans-CN" ? CNMailCountryList : MailCountryList).ForEach(cco => mailCountryCodes.Add(new EMailCountryCodeItem(cco)));

            return mailCountryCodes.OrderBy(c => c.country).ToList();
        }

        /// <summary>
        /// Shows the last-name marker while the box is blank and hides it once text is typed,
        /// matching the rule in CheckInputValid.
        /// </summary>
        private void TextBox_last_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(TextBox_last_name.Text))
            {
                TextBlock_last_name_blank.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_last_name_blank.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The only place that hides the description marker after validation has shown it.
        /// </summary>
        private void TextBox_problem_description_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextBox_problem_description.Text))
            {
                TextBlock_problem_description_blank.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_problem_description_blank.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows or hides the RMA marker as the RMA box is edited. Validation only requires this
        /// box for theme index 4.
        /// </summary>
        private void TextBox_problem_theme_rma_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextBox_problem_theme_rma.Text))
            {
                TextBlock_problem_theme_rma_blank.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_problem_theme_rma_blank.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Index 4 opens a 24-unit row with the RMA label and box and hides the theme marker. Any
        /// other index collapses the row and clears the RMA marker, so a value typed earlier is no
        /// longer required.
        /// </summary>
        private void ComboBox_problem_theme_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (ComboBox_problem_theme.SelectedIndex == 4)
            {
                ProblemThemeRow2.Height = new GridLength(24);
                TextBlock_problem_theme_rmaTB.Visibility = Visibility.Visible;
                TextBox_problem_theme_rma.Visibility = Visibility.Visible;
                TextBlock_problem_theme_blank.Visibility = Visibility.Collapsed;
            }
            else
            {
                ProblemThemeRow2.Height = new GridLength(0);
                TextBlock_problem_theme_rmaTB.Visibility = Visibility.Collapsed;
                TextBox_problem_theme_rma.Visibility = Visibility.Collapsed;
                TextBlock_problem_theme_rma_blank.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Live feedback for the OS field, which only consult validation requires.
        /// </summary>
        private void TextBox_problem_os_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(TextBox_problem_os.Text))
            {
                TextBlock_problem_os_blank.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_problem_os_blank.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Each edit unlocks the pickers and updates only the format warnings. The service lookup
        /// waits for LostFocus, so m_Is_SN_Correct does not change here.
        /// </summary>
        private void TextBox_product_serial_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sn = TextBox_product_serial.Text;
            ComboBox_product_category.IsEnabled = true;
            ComboBox_product_type.IsEnabled = true;

            if (BasicCheckSN(sn))
            {
                StackPanelProductSerialWrongFormat.Visibility = Visibility.Collapsed;
                StackPanelProductSerialNoteError.Visibility = Visibility.Collapsed;
            }
            else
            {
                StackPanelProductSerialWrongFormat.Visibility = Visibility.Visible;
                StackPanelProductSerialNoteError.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Send is enabled only while the provide-information box is checked.
        /// </summary>
        private void CheckBox_problem_provide_information_Checked(object sender, RoutedEventArgs e)
        {
            Button_Send.IsEnabled = true;
        }

        /// <summary>
        /// Unchecking disables Send again, so validation cannot run without that consent.
        /// </summary>
        private void CheckBox_problem_provide_information_Unchecked(object sender, RoutedEventArgs e)
        {
            Button_Send.IsEnabled = false;
        }

        /// <summary>
        /// Uses the same blank-or-regex rule as CheckInputValid, so the marker matches what sending
        /// would accept.
        /// </summary>
        private void TextBox_email_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!(string.IsNullOrWhiteSpace(TextBox_email.Text) || !Regex.IsMatch(TextBox_email.Text, EMAIL_REG_EX)))
            {
                TextBlock_email_blank.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_email_blank.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Same live rule as the last name, for the first-name field.
        /// </summary>
        private void TextBox_first_name_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(TextBox_first_name.Text))
            {
                TextBlock_first_name_blank.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_first_name_blank.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Lays the requirement radios out in a row when their widths plus spacing fit the contact
        /// grid, and stacks them otherwise. For example, three 150-wide radios and a 100-wide label
        /// need 3 × 160 + 112 = 592, so a 600-wide grid stays horizontal.
        /// </summary>
        private void StackPanelRequirementType_SizeChanged(SizeChangedEventArgs e)
        {
            double availableWidth = GridContact.ActualWidth;
            double minimumWidth = 0;
            minimumWidth += RadioButton_requirement_technological.ActualWidth + 10;
            minimumWidth += RadioButton_requirement_complaint.ActualWidth + 10;
            minimumWidth += RadioButton_requirement_before.ActualWidth + 10;
            minimumWidth += RequirementTypeTb.ActualWidth + 12;
            if (availableWidth >= minimumWidth)
            {
                StackPanelRequirementType.Orientation = System.Windows.Controls.Orientation.Horizontal;
            }
            else
            {
                StackPanelRequirementType.Orientation = System.Windows.Controls.Orientation.Vertical;
            }
        }

        /// <summary>
        /// Width over 1600 selects "Full", over 840 "Normal", and anything else "Narrow". The state
        /// changes only when the band changes, so a resize from 1000 to 900 does nothing. The
        /// requirement layout is rechecked on every size change, including height-only changes.
        /// </summary>
        private void Page_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                if (e.NewSize.Width > 1600)
                {
                    if (LayoutType != "Full")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Full", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Full", false);
                        LayoutType = "Full";
                    }
                }
                else if (e.NewSize.Width > 840)
                {
                    if (LayoutType != "Normal")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Normal", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Normal", false);
                        LayoutType = "Normal";
                    }
                }
                else
                {
                    if (LayoutType != "Narrow")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "To Narrow", "Page_SizeChanged");
                        VisualStateManager.GoToElementState(this, "Narrow", false);
                        LayoutType = "Narrow";
                    }
                }
            }
            StackPanelRequirementType_SizeChanged(e);
        }
        private void ComboBox_location_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
