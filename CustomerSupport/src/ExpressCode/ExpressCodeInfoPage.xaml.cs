/*
 * Runs the express-code contact form: it collects name, e-mail, phone, serial number, purpose and
 * problem text, checks them, and sends them as a JSON request that creates a call case. The
 * constructor fills the static m_Model from the logged-in user's data, the device serial and the
 * shared service-flow state. Loaded then binds m_Model as the DataContext and looks up the model
 * for any serial already filled in. Text and focus handlers show or hide warnings as the user
 * types. Button_Send_Click runs CheckInputValid, posts the request, and moves to the success or
 * failure page depending on the keys in the response.
 */
using CustomerSupport.Api;
using CustomerSupport.Api.Products;
using CustomerSupport.NewServiceFlow;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;

namespace CustomerSupport.ExpressCode
{
    /// <summary>
    /// ExpressCodeInfoPage.xaml 的互動邏輯
    /// </summary>
    public partial class ExpressCodeInfoPage : Page
    {
        #region NotificationSetting
        /// <summary>
        /// Used as the prefix of the log message written when the serial lookup throws.
        /// </summary>
        private static string ClassName = "ExpressCodeInfoPage";

        private CustomerSupportRoot RootPlugin;

        /// <summary>
        /// Static, so the values survive when a new instance of the page is created; Loaded makes
        /// it the DataContext, and CheckInputValid and Button_Send_Click read the model rather than
        /// the controls.
        /// </summary>
        public static ExpressInfoMode m_Model = new ExpressInfoMode();

        /// <summary>
        /// Copied into m_Model.SerialNumber by InitInformation when non-empty; the device serial,
        /// if any, overrides it.
        /// </summary>
        private static string LastPageSN;
        /// <summary>
        /// Holds the serial last handled by LostFocus or the lookup, so an unchanged serial is not
        /// looked up again once its model is known.
        /// </summary>
        private static string PrevSN;

        private string CustomerName { get; set; }
        /// <summary>
        /// The local part is one or two characters starting with a letter or digit, or a run that
        /// starts and ends with one and may hold '-', '_' and '.'; the domain starts with a letter
        /// or digit and the dotted labels are optional, so "a@b" matches.
        /// </summary>
        private static string EMAIL_REG_EX = @"^([a-zA-Z0-9][a-zA-Z0-9_]?|[a-zA-Z0-9][a-zA-Z0-9\-_\.]*[a-zA-Z0-9])@[a-zA-Z0-9][a-zA-Z0-9\-_]*(\.[a-zA-Z0-9\-_]+)*$";
        /// <summary>
        /// One or more digits and nothing else, so "0912345678" passes while "+886..." or any
        /// number with spaces fails.
        /// </summary>
        private static string PHONE_REG_EX = @"^\d+$";
        /// <summary>
        /// Checks only the characters; BasicCheckSN checks the allowed lengths separately.
        /// </summary>
        private static string SERIAL_NUMGER_REG_EX = @"^[A-Za-z0-9]+$";
        /// <summary>
        /// Becomes true only when a lookup returns a model or product; sending is blocked while it
        /// is false, and each new page instance starts with false.
        /// </summary>
        private bool m_Is_SN_Correct = false;
        /// <summary>
        /// 紀錄產品線
        /// </summary>
        private string Category;
        /// <summary>
        /// 紀錄產品項目
        /// </summary>
        private string SubItem;
        /// <summary>
        /// 最後一次進行的 NSFKB Title
        /// </summary>
        private string NSFKBTitle;
        /// <summary>
        /// 最後一次進行的 NSFKB NO
        /// </summary>
        private string NSFKBNo;
        /// <summary>
        /// 要傳遞的聯絡原因
        /// </summary>
        private string Purpose;
        /// <summary>
        /// 產品線名字
        /// </summary>
        private string ProductLineName;
        /// <summary>
        /// 產品型號
        /// </summary>
        private string SerialName;
        /// <summary>
        /// 產品型號類型
        /// </summary>
        private string SerialTypeName;
        /// <summary>
        /// 控制讓焦點移動到 Input 處
        /// </summary>
        private bool IsJumpForIssue;

        /// <summary>
        /// Request body, rebuilt from scratch on every send.
        /// </summary>
        public static JObject ApplyJObj ;
        #endregion

        /// <summary>
        /// The labels are set from localized strings first, and then InitInformation fills the
        /// static model before Loaded binds it.
        /// </summary>
        public ExpressCodeInfoPage()
        {
            InitializeComponent();
            RootPlugin = CustomerSupportRoot.Instance();
            RootPlugin.ShowHeaderControlExpressCode(true);     
            CSMContactLastName.Text = CustomerSupport.Resources.Strings.Strings.CustomerNameTitle;
            CSEmailTitleName.Text = CustomerSupport.Resources.Strings.Strings.CSMContactEMail;
            CSMContactPhoneTitle.Text = CustomerSupport.Resources.Strings.Strings.CSMContactPhone_Text;
            SerialNumberTitle.Text = CustomerSupport.Resources.Strings.Strings.ProductSerialNumber;
            CheckBox_PrivacyPolicy_informationText.Text = CustomerSupport.Resources.Strings.Strings.AgreePrivacyPolicyText;
            ProblemDescriptionTxTitle.Text = CustomerSupport.Resources.Strings.Strings.CSMProblemTitle;
            ProposeTitle.Text = CustomerSupport.Resources.Strings.Strings.PurposeTitle;

            InitInformation();
        }
        private void InitInformation()
        {
            // Personal fields are filled only for a logged-in user, and an empty user field leaves
            // the value already in the model unchanged.
            if (RootPlugin.IsLogin())
            {
                var jobj = RootPlugin.Plugin.UserData;

                string firstName = (string)jobj.FirstName;
                string lastName = (string)jobj.LastName;
                string crmPhone = (string)jobj.Mobile;

                // Trim drops the joining space when one part is empty, e.g. "" and "Chen" give "
                // Chen" and then "Chen"; when both are empty the result is "" and the old name
                // stays.
                string cusName = (firstName + " " + lastName).Trim();
				
                string cusMail = (string)jobj.EMail;

                if (!string.IsNullOrEmpty(cusName))
                {
                    m_Model.CustomerName = cusName;
                }
                if (!string.IsNullOrEmpty(crmPhone))
                {
                    // A leading '+' cannot pass PHONE_REG_EX, so it becomes "00"; Replace changes
                    // every '+', e.g. "+886912" becomes "00886912", and inner spaces remain and
                    // still fail the check.
                    if(crmPhone.StartsWith("+"))
                    {
                        crmPhone = crmPhone.Replace("+", "00");
                    }
                    m_Model.PhoneNumber = crmPhone.Trim();
                }
                if (!string.IsNullOrEmpty(cusMail))
                {
                    m_Model.EMail = cusMail;
                }
            }

            // Order matters: the serial from the previous page is set first, and the device serial
            // overwrites it whenever the device status is neither NoService nor NonBRIVERIA.
            if (!string.IsNullOrEmpty(LastPageSN))
            {
                m_Model.SerialNumber = LastPageSN;
            }
            if (RootPlugin.Plugin.configDeviceStatus != TaldeNoDeviceStatus.NoService && RootPlugin.Plugin.configDeviceStatus != TaldeNoDeviceStatus.NonBRIVERIA)
            {
                m_Model.SerialNumber = RootPlugin.Plugin.SSN;
            }

            var NewServiceInfo = NewServiceInfor.Instance();
            //讀取 CSQuery 的資料注入
            ProductLineName = (NewServiceInfo.CurrentProductLine == null) ? "" : NewServiceInfo.CurrentProductLine.Name;
            SerialName = (NewServiceInfo.Product == null) ? "" : NewServiceInfo.Product.PDName;
            SerialTypeName = (NewServiceInfo.Series == null) ? "" : NewServiceInfo.Series.Name;

            // With product line "A" and series "B" the type is "A - B"; without a series it is
            // just "A"; without a product line ModelType is left unchanged.
            if (!string.IsNullOrEmpty(ProductLineName))
            {
                if (!string.IsNullOrEmpty(SerialTypeName))
                {
                    m_Model.ModelType = (ProductLineName + " - " + SerialTypeName);
                }
                else
                {
                    m_Model.ModelType = ProductLineName;
                }
            }
            if (!string.IsNullOrEmpty(SerialName))
            {
                m_Model.ModelName = SerialName;
            }

            Category = (NewServiceInfo.Category == null) ? "" : NewServiceInfo.Category.Name;
            SubItem = (NewServiceInfo.SubItem == null) ? "" : NewServiceInfo.SubItem.Name;
            // Built as "[line]category-subitem", e.g. "P", "C" and "S" give "[P]C-S", and with no
            // category "[P]-S". It is copied into the model only when a product line exists, but
            // the field is always sent as NSFPurpose, as "[]" when no line is set.
            Purpose = "[" + ProductLineName + "]";
            if (!string.IsNullOrEmpty(Category))
            {
                Purpose = Purpose + Category;
            }
            if (!string.IsNullOrEmpty(SubItem))
            {
                Purpose = Purpose + "-" + SubItem;
            }

            if (!string.IsNullOrEmpty(ProductLineName))
            {
                m_Model.Purpose = Purpose;
            }

            // Title and Url of the last FAQ item become the KB title and number in the request,
            // and both are empty when there is none.
            NSFKBTitle = (NewServiceInfo.LastFAQItem == null) ? string.Empty : NewServiceInfo.LastFAQItem.Title;
            NSFKBNo = (NewServiceInfo.LastFAQItem == null) ? string.Empty : NewServiceInfo.LastFAQItem.Url;
        }

        private bool CheckAllData()
        {

            return true;
        }

        #region InputValidAction
        /// <summary>
        /// Whitespace-only text passes this check, while the TextChanged handler below treats it as
        /// empty.
        /// </summary>
        private void TextBox_CustomerName_LostFocus(object sender, RoutedEventArgs e)
        {
            if (String.IsNullOrEmpty(CustomerNameTextInput.Text))
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Collapsed;
            }
        }

        private void TextBox_CustomerName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(CustomerNameTextInput.Text))
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Runs on every keystroke, so the warning stays visible until the whole address matches
        /// EMAIL_REG_EX.
        /// </summary>
        private void TextBox_CustomerEMail_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(EMailTextInput.Text) || !Regex.IsMatch(EMailTextInput.Text, EMAIL_REG_EX))
            {
                TextBlock_CustomerEMail_wrong_format.Visibility = Visibility.Visible;
            }
            else
            {
                TextBlock_CustomerEMail_wrong_format.Visibility = Visibility.Collapsed;
            }
        }

        private void TextBox_CustomerPhone_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_CustomerPhone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(CustomerPhoneTextInput.Text) && Regex.IsMatch(CustomerPhoneTextInput.Text, PHONE_REG_EX))
            {
                TextBlock_CustomerPhone_wrong_format.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_CustomerPhone_wrong_format.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The BI click event is logged before validation, so it is recorded even when the form is
        /// rejected.
        /// </summary>
        private async void Button_Send_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RootPlugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT,
                "Customer_contactBRIVERIA_callus_ExpressCode_Form", BI.Event.Defines.BI_BEHAVIOR.Click,
                BI.Event.Defines.BI_PAGES.TALDENO_CUSTOMER_CONTACTASUS, "3");

                // Validation reads m_Model, which the bindings update, so the request uses the
                // same values that were checked.
                if (CheckInputValid())
                {
                    DateTime StartTime;
                    StartTime = DateTime.Now;
                    // The fixed en-US culture keeps the 24-hour "yyyy-MM-dd HH:mm:ss" form the
                    // same whatever the user's regional settings.
                    string CreateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", new CultureInfo("en-US"));
                    // Contact and product fields come from m_Model, while RmaNo, the problem
                    // codes, status, owner, agreement and call type are fixed values.
                    ApplyJObj = new JObject();
                    ApplyJObj.Add("ContactName", m_Model.CustomerName);
                    ApplyJObj.Add("Email", m_Model.EMail);
                    ApplyJObj.Add("ProductSN", m_Model.SerialNumber);
                    ApplyJObj.Add("RmaNo", "");
                    ApplyJObj.Add("ProductType", m_Model.ModelType);
                    ApplyJObj.Add("ProductModel", m_Model.ModelName);                    
                    ApplyJObj.Add("Topic", m_Model.Purpose);
                    ApplyJObj.Add("ProblemGroup", "");
                    ApplyJObj.Add("ProblemType", "");
                    ApplyJObj.Add("ProblemCode", "");
                    ApplyJObj.Add("Problem", m_Model.ProblemDescription);
                    ApplyJObj.Add("CreateTime", CreateTime);
                    ApplyJObj.Add("LogFrom", "AccessCode");
                    ApplyJObj.Add("Status", "New");
                    ApplyJObj.Add("Owner", "SupportSite");
                    ApplyJObj.Add("CustomerAgreement", "Y");
                    ApplyJObj.Add("CallType", "IN");

                    // These fields come from the service-flow state read in InitInformation, not
                    // from what the user typed.
                    ApplyJObj.Add("NSFPurpose", this.Purpose);
                    ApplyJObj.Add("NSFPCatalog", this.ProductLineName);
                    ApplyJObj.Add("NSFPType", this.Category);
                    ApplyJObj.Add("NSFPCode", this.SubItem);
                    ApplyJObj.Add("NSFKBNo", this.NSFKBNo);
                    ApplyJObj.Add("NSFKBTitle", this.NSFKBTitle);

                    // The progress layer is shown before the awaited call and hidden only after
                    // navigating on the normal path.
                    PbLayout.Visibility = Visibility.Visible;
                    string res = await CustomerSupport.Api.CSBaseApi.GetResults<string>(new CustomerSupport.Api.ExpressCode.CreateCallCase(ApplyJObj));
                    TimeSpan Duration = DateTime.Now - StartTime;
                    RootPlugin.Log(string.Format("Finish CreateCallCase: time = {0} ms", Duration.TotalMilliseconds));
                    RootPlugin.Log(res);

                    // A response that is not JSON makes Parse throw, and the catch below sends the
                    // user to the failure page.
                    JObject jsonData = JObject.Parse(res);
                    // The parsed response is stored statically on ExpressCodeDisPage, where the
                    // success page can read it.
                    ExpressCodeDisPage.ExpressCodeJObj = jsonData;

                    bool shouldNavigateToSuccess = false;
                    // Success needs only the AccessCode and ValidTime keys to exist; their values
                    // are not checked.
                    if (jsonData.ContainsKey("AccessCode") && jsonData.ContainsKey("ValidTime") && jsonData.ContainsKey("ValidTime"))
                    {
                        shouldNavigateToSuccess = true;
                    }

                    // 成功進入下一頁面，否則導到失敗頁面。
                    if (shouldNavigateToSuccess)
                    {
                        // Both branches pass ContactExpressCodePath as the second argument and
                        // differ only in the target page.
                        RootPlugin.NavigateToPageForChild(RootPlugin.ContactExpressCodeDisPath, RootPlugin.ContactExpressCodePath);
                    }
                    else
                    {
                        RootPlugin.NavigateToPageForChild(RootPlugin.ContactExpressCodeFailPath, RootPlugin.ContactExpressCodePath);
                    }
                    PbLayout.Visibility = Visibility.Collapsed;
                }
                else
                {
                    RootPlugin.Log("Data is not Valid for Express Code!");
                }
            }
            catch (Exception ex)
            {
                // Any failure, whether in the request, parsing or navigation, is logged and routed
                // to the failure page.
                RootPlugin.LogException(ex, "Get Express Code for start");
                RootPlugin.NavigateToPageForChild(RootPlugin.ContactExpressCodeFailPath, RootPlugin.ContactExpressCodePath);
            }
        }

        private void CheckBox_PrivacyyPolicy_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_PrivacyyPolicy_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_AgreeAge_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void CheckBox_AgreeAge_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_ModelName_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        private void TextBox_ModelName_TextChanged(object sender, TextChangedEventArgs e)
        {
        }
        #endregion

        #region SubmiteValidCheck
        /// <summary>
        /// Every field is checked even after the first failure, so all warnings appear together.
        /// IsJumpForIssue is reset here, so only the first failing field in this order gets
        /// scrolled to: name, e-mail, phone, purpose, problem, serial, privacy.
        /// </summary>
        private bool CheckInputValid()
        {
            bool IsValid = true;
            IsJumpForIssue = false;

            if (String.IsNullOrEmpty(m_Model.CustomerName))
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Visible;
                IsValid = false;
                JumptoIssue(CustomerNameTextInput);
            }
            else
            {
                TextBlock_CustomerName_wrong_format.Visibility = Visibility.Collapsed;
            }

            //此欄位為 E-mail 且格式需驗證。
            if (String.IsNullOrEmpty(m_Model.EMail) || !Regex.IsMatch(m_Model.EMail, EMAIL_REG_EX))
            {
                TextBlock_CustomerEMail_wrong_format.Visibility = Visibility.Visible;
                IsValid = false;
                JumptoIssue(EMailTextInput);
            }
            else
            {
                TextBlock_CustomerEMail_wrong_format.Visibility = Visibility.Collapsed;
            }

            //此欄位不可為空白，內容為「0-9」
            if (String.IsNullOrEmpty(m_Model.PhoneNumber) || !Regex.IsMatch(m_Model.PhoneNumber, PHONE_REG_EX))
            {
                TextBlock_CustomerPhone_wrong_format.Visibility = Visibility.Visible;
                IsValid = false;
                JumptoIssue(CustomerPhoneTextInput);
            }
            else
            {
                TextBlock_CustomerPhone_wrong_format.Visibility = Visibility.Collapsed;
            }

            //此欄位不可為空白，需為一字串。
            if (String.IsNullOrEmpty(m_Model.Purpose))
            {
                IsValid = false;
                JumptoIssue(PurposeTextInput);
            }
            else
            {
                Purpose_wrong_format.Visibility = Visibility.Collapsed;
            }

            //此欄位不可為空白，需為一字串。
            if (String.IsNullOrEmpty(m_Model.ProblemDescription))
            {
                IsValid = false;
                JumptoIssue(ProblemDescriptionTextInput);
            }
            else
            {
                ProblemDescription_wrong_format.Visibility = Visibility.Collapsed;
            }

            // Validity comes from the last serial lookup, not from the text now in the box.
            if(!m_Is_SN_Correct)
            {
                IsValid = false;
                JumptoIssue(ProductSerialNumberTextInput);
            }
            else
            {
                TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Collapsed;
            }
            // IsChecked is nullable, so an indeterminate (null) state counts as not agreed.
            if (CheckBox_AgreePrivacyyPolicy.IsChecked != true)
            {
                IsValid = false;
                JumptoIssue(CheckBox_AgreePrivacyyPolicy);
            }

            return IsValid;
        }
        /// <summary>
        /// The point (0, current offset) is mapped from the target into scroller coordinates,
        /// giving the target's top in the content. With offset 200 and the target 150 below the
        /// viewport top, it scrolls to 350 and puts the target at the top.
        /// </summary>
        private void JumptoIssue(UIElement TargetControl)
        {
            if (!IsJumpForIssue)
            {
                IsJumpForIssue = true;
                RootPlugin.Log("Faile in Sending Check. Go to " + TargetControl.ToString());
                double nY = ScrollerViewerContent.VerticalOffset;
                Point p = new Point(0, nY);
                Point TargetP = TargetControl.TransformToVisual(ScrollerViewerContent).Transform(p);
                ScrollerViewerContent.ScrollToVerticalOffset(TargetP.Y);
            }
            
        }
        #endregion

        /// <summary>
        /// If the constructor filled in a serial, the lookup runs here, so the serial can count as
        /// valid without the user touching the field.
        /// </summary>
        private async void ExpressCodeInfoPage_Loaded(object sender, RoutedEventArgs e)
        {
            this.DataContext = m_Model;

            if (!string.IsNullOrEmpty(m_Model.SerialNumber))
            {
                await UpdateModelBySN(m_Model.SerialNumber);
            }
        }

        private void Phone_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text with any character other than a digit, '.' or '-' is swallowed; '.' and
            // '-' still fail PHONE_REG_EX, so typing them shows the warning.
            Regex regex = new Regex("[^0-9.-]+");
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// check sn length when focus leaves.
        /// if long enough and changed, then update model.
        /// </summary>
        private async void TextBox_SerialNumber_LostFocus(object sender, RoutedEventArgs e)
        {
            var sn = ProductSerialNumberTextInput.Text;

            // Under 10 characters the serial is marked invalid without a lookup. Otherwise a
            // lookup runs when the text differs from PrevSN or when the model name or type is
            // still blank, e.g. the same 12-character serial with ModelName empty is looked up
            // again.
            if (string.IsNullOrWhiteSpace(sn) || sn.Length < 10)
            {
                PrevSN = sn;
                m_Is_SN_Correct = false;
            }
            else if (!string.IsNullOrWhiteSpace(sn) && (sn != PrevSN || (string.IsNullOrWhiteSpace(m_Model.ModelName) || string.IsNullOrWhiteSpace(m_Model.ModelType))))
            {
                await UpdateModelBySN(sn);
            }
        }

        private async Task UpdateModelBySN(string sn)
        {
            try
            {
                // These locals hide the Category field, so the product-line category used in the
                // request is not changed by the lookup.
                string Category = "", Model = "";

                string res = await CustomerSupport.Api.CSBaseApi.GetResults<string>(new GetModelBySN(sn));
                // Only a reply containing "SUCCESS" is parsed; it is wrapped in an <a> root so
                // that several top-level elements parse as one fragment, and the MODEL and PRODUCT
                // elements are read from it.
                if (res.Contains("SUCCESS"))
                {
                    var oElement = XElement.Parse("<a>" + res + "</a>").Elements();
                    foreach (XElement El in oElement)
                    {
                        if (El.Name == "MODEL")
                        {
                            Model = El.Value;
                        }
                        else if (El.Name == "PRODUCT")
                        {
                            Category = El.Value;
                        }
                    }
                }

                // Either value alone is enough to accept the serial; the model fields are then
                // overwritten with the trimmed results, and an empty one replaces the earlier
                // value.
                if (!string.IsNullOrEmpty(Model) || !string.IsNullOrEmpty(Category))
                {
                    Category = Category.Trim();
                    Model = Model.Trim();

                    m_Is_SN_Correct = true;
                    TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Collapsed;

                    m_Model.ModelType = Category;
                    m_Model.ModelName = Model;
                }
                else
                {
                    TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Visible;
                    Model = string.Empty;
                    Category = string.Empty;
                    m_Is_SN_Correct = false;

                    m_Is_SN_Correct = false;

                    TextBlock_ProductSerial_wrong_format.Visibility = m_Is_SN_Correct ? Visibility.Collapsed : Visibility.Visible;
                }
                // PrevSN is not updated when the lookup throws, so the same serial is retried on
                // the next LostFocus. In that case m_Is_SN_Correct is cleared.
                PrevSN = sn;
            }
            catch (Exception ex)
            {
                m_Is_SN_Correct = false;
                RootPlugin.Log(ClassName + " CheckSN:" + ex.Message + ", " + ex.StackTrace);
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "ExpreesCode CheckSN");
            }
        }

        /// <summary>
        /// Queries a JSON API for "type" and "model". When either key is missing it falls back to
        /// the format check in BasicCheckSN, so a well-formed serial still counts as valid.
        /// </summary>
        private async Task UpdateModelBySN_old(string sn)
        {
            try
            {
                var result = await CydaVia.Api.ApiUtility.GetResults<Windows.Data.Json.JsonObject>(new CydaVia.Api.ProductRegistration.GetProductInfoBySNApi(sn));
                
                if (result != null
                    && result.ContainsKey("type") && result.ContainsKey("model"))
                {
                    string category = result.GetNamedString("type").Trim();

                    string model = result.GetNamedString("model").Trim();

                    m_Is_SN_Correct = true;
                    TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Collapsed;

                    m_Model.ModelType = category;
                    m_Model.ModelName = model;
                }
                else
                {
                    TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Visible;
                    string model = string.Empty;
                    string category = string.Empty;
                    m_Is_SN_Correct = false;

                    //check sn format
                    m_Is_SN_Correct = BasicCheckSN(sn);

                    TextBlock_ProductSerial_wrong_format.Visibility = m_Is_SN_Correct ? Visibility.Collapsed : Visibility.Visible;
                }
                PrevSN = sn;
            }
            catch (Exception ex)
            {
                RootPlugin.Log(ClassName + " CheckSN:" + ex.Message + ", " + ex.StackTrace);
                RootPlugin.LogError(ErrorCode.contactasus_onlineservice_01, "ExpreesCode CheckSN");
            }
        }

        /// <summary>
        /// Gives live format feedback only; it does not change m_Is_SN_Correct, which only the
        /// lookups set.
        /// </summary>
        private void TextBox_SerialNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            string sn = ProductSerialNumberTextInput.Text;
            if (BasicCheckSN(sn))
            {
                TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Collapsed;
            }
            else
            {
                TextBlock_ProductSerial_wrong_format.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 初步檢查 SN 格式等等。
        ///     1. 內容為「0-9、A-Z」
        ///     2. 需為 10、12 或 15 碼
        /// 不符合以上兩種，則直接輸出錯誤到使用者端。
        /// 成立才進行 API 的 SN 及 Model 檢查。
        /// </summary>
        /// <param name="sn"></param>
        /// <returns></returns>
        private bool BasicCheckSN(string sn)
        {
            if (!string.IsNullOrWhiteSpace(sn))
            {
                // Only lengths 10, 12 and 15 are accepted, so an 11-character alphanumeric serial
                // fails, and so does any 12-character one containing '-'.
                if ((sn.Length == 10 || sn.Length == 12 || sn.Length == 15) && Regex.IsMatch(sn, SERIAL_NUMGER_REG_EX))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Shows the warning that CheckInputValid leaves hidden when the problem description is
        /// empty.
        /// </summary>
        private void TextBox_ProblemDescription_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ProblemDescriptionTextInput.Text))
            {
                ProblemDescription_wrong_format.Visibility = Visibility.Collapsed;
            }
            else
            {
                ProblemDescription_wrong_format.Visibility = Visibility.Visible;
            }
        }

        private void TextBox_ProblemDescription_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Like the problem description, the purpose warning becomes visible only through this
        /// handler.
        /// </summary>
        private void TextBox_Purpose_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(PurposeTextInput.Text))
            {
                Purpose_wrong_format.Visibility = Visibility.Collapsed;
            }
            else
            {
                Purpose_wrong_format.Visibility = Visibility.Visible;
            }
        }

        private void TextBox_Purpose_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        async private void HowFindSNBtn_Click(object sender, RoutedEventArgs e)
        {
            // The link is looked up by key for the user's region and opened with the system's
            // default handler; the result of the launch is not checked.
            await Windows.System.Launcher.LaunchUriAsync(new Uri(CydaVia.URLGetter.GetRegionURL("URL_RegisterFAQURL")));
        }
    }
}
