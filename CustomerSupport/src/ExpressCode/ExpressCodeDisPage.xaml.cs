/*
 * Shows an issued express code and the support details that go with it. When the page loads, the
 * first part reads static state: ExpressCodeJObj on this class, and m_Model and ApplyJObj on
 * ExpressCodeInfoPage. From these it fills the access-code digits, the trimmed validity time, the
 * serial number, the model name and the apply time, so that state has to be set before the page
 * loads. The second part awaits a request for the current product line and fills the service
 * hours, up to three phone sections and up to four memo sections. Each part has its own try block,
 * so a failure in the first is logged and the request still runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Newtonsoft.Json.Linq;
using CustomerSupport.Api;
using CustomerSupport.NewServiceFlow.Api;
using CustomerSupport.Resources.Strings;
using System.Text.RegularExpressions;
using CustomerSupport.NewServiceFlow;
using CustomerSupport.Utils;

namespace CustomerSupport.ExpressCode
{
    public partial class ExpressCodeDisPage : Page
    {
        private CustomerSupportRoot RootPlugin;
        /// <summary>
        /// Holds the response from the last product-line request made in Page_Loaded.
        /// </summary>
        ProductLineExpressInfo ContentMsg;
        /// <summary>
        /// Static, so it is shared by every instance of this page; Page_Loaded reads its
        /// "AccessCode" and "ValidTime" keys.
        /// </summary>
        public static JObject ExpressCodeJObj;
        /// <summary>
        /// The dot is unescaped, so it matches any character: "12:34:56.789" matches at "56.789",
        /// and so does "12:34:56:789".
        /// </summary>
        private static string MILLISECOND_REG_EX = "\\d\\d.\\d\\d\\d$";

        public ExpressCodeDisPage()
        {
            InitializeComponent();
            this.RootPlugin = CustomerSupportRoot.Instance();
            this.RootPlugin.ShowHeaderControlExpressCode(true);
        }

        /// <summary>
        /// Drops the last four characters only when the string ends with the pattern, so
        /// "12:34:56.789" becomes "12:34:56" and "12:34:56" is returned unchanged. A null argument
        /// makes Regex.IsMatch throw, and the catch in Page_Loaded logs it.
        /// </summary>
        private string AdjustTime(string ValidateTime)
        {
            if (Regex.IsMatch(ValidateTime, MILLISECOND_REG_EX))
            {
                ValidateTime = ValidateTime.Substring(0, ValidateTime.Length - 4);
            }

            return ValidateTime;
        }
        /// <summary>
        /// An async void event handler, so exceptions cannot reach the caller; both try blocks log
        /// failures through the root plugin instead.
        /// </summary>
        private async void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                ExpressInfoMode ApplyInfo = ExpressCodeInfoPage.m_Model;
                JObject Apply = ExpressCodeInfoPage.ApplyJObj;
                // Casting a missing key gives null, so ToCharArray then throws and the rest of
                // this block is skipped.
                string AccessCodeNos = ((string)ExpressCodeJObj["AccessCode"]);
                List<AccessCodeItem> codeItems = new List<AccessCodeItem>();
                // Creates one list item per character, so "4821" binds four items: "4", "8", "2"
                // and "1".
                foreach (char number in AccessCodeNos.ToCharArray())
                {
                    codeItems.Add(new AccessCodeItem { Number = number.ToString() });
                }
                AccessCodeLB.ItemsSource = codeItems;

                string valiTime = ((string)ExpressCodeJObj["ValidTime"]);
                valiTime = AdjustTime(valiTime);
                ValidateTimeTb.Text = Strings.ExpressCodeExpireTitle + " : " + valiTime;
                ExpireWarningMsgTbTitle.Text = Strings.ExpressCodeExpireWarningMsg;

                SerialNumberTb.Text = Strings.ExpressCodeDisplaySN + " : " + ApplyInfo.SerialNumber;

                ProductModelNameTb.Text = Strings.ExpressCodeDisplayProductType + " : " + ApplyInfo.ModelName;

                // CreateTime is shown exactly as stored, without the millisecond trimming used for
                // ValidTime.
                string ServiceTime = (string)Apply["CreateTime"];
                ApplyTimeTb.Text = Strings.ExpressCodeServiceTimeTitle + " : " + ServiceTime;
            }
            catch (Exception ex)
            {
                this.RootPlugin.LogException(ex, "display express Code");
            }
            // get service info
            try
            {
                this.RootPlugin.Log("call  GetExpressInfoByProductLine");

                // Awaiting here yields to the UI while the request runs; the fields filled above
                // are already visible.
                ProductLineExpressInfo m_results = await CSBaseApi.GetResults<ProductLineExpressInfo>(new GetExpressInfoByProductLine(
                    NewServiceInfor.Instance().CurrentProductLine.Id));
                ContentMsg = m_results;
                // add service timing
                if (string.IsNullOrEmpty(m_results.Hours))
                {
                    ServiceTimeSP.Visibility = Visibility.Visible;
                }
                else
                {
                    ServiceTimeSP.Visibility = Visibility.Visible; ;
                    ServiceTimeTb.Text = m_results.Hours;
                }

                //add phone Numbers
                if (m_results.Phones.Count > 3)
                {
                    this.RootPlugin.Log("ExpressInfo.Phones issue!");
                }

                // Index 2 fills CellPhone2Tb, index 1 fills CellPhoneTb and index 0 fills
                // LocalTelTb. The text is written even when it is empty, but a section is made
                // visible only for a non-empty Tel, and this code never collapses a phone section.
                if (m_results.Phones.Count >= 3)
                {
                    CellPhone2Tb.Text = m_results.Phones[2].Tel;
                    if (!string.IsNullOrEmpty(m_results.Phones[2].Tel))
                    {
                        SectionPhone3.Visibility = Visibility.Visible;
                    }
                }
                if (m_results.Phones.Count >= 2)
                {
                    CellPhoneTb.Text = m_results.Phones[1].Tel;
                    if (!string.IsNullOrEmpty(m_results.Phones[1].Tel))
                    {
                        SectionPhone2.Visibility = Visibility.Visible;
                    }
                }
                if (m_results.Phones.Count >= 1)
                {
                    LocalTelTb.Text = m_results.Phones[0].Tel;
                    if (!string.IsNullOrEmpty(m_results.Phones[0].Tel))
                    {
                        SectionPhone1.Visibility = Visibility.Visible;
                    }
                }
                // Memo index n drives Sectionmemo n, and entries past index 3 are ignored. For
                // example, a Count of 2 runs only the blocks for indexes 1 and 0, leaving sections
                // 2 and 3 untouched.
                int numRow = m_results.Memo.Count;
                if (numRow >= 4)
                {
                    // A memo whose title and content are both empty collapses its whole section;
                    // otherwise each part is shown or collapsed on its own.
                    if (string.IsNullOrEmpty(m_results.Memo[3].Content)
                        &&
                        string.IsNullOrEmpty(m_results.Memo[3].Title))
                    {
                        Sectionmemo3.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Sectionmemo3.Visibility = Visibility.Visible;
                        // Unlike indexes 0 to 2, index 3 has no rich-text branch, so its Content
                        // is always shown as plain text.
                        if (string.IsNullOrEmpty(m_results.Memo[3].Content))
                        {
                            Memo3Content.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Memo3Content.Text = m_results.Memo[3].Content;
                            Memo3Content.Visibility = Visibility.Visible;
                        }
                        if (string.IsNullOrEmpty(m_results.Memo[3].Title))
                        {
                            Memo3Title.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Memo3Title.Text = m_results.Memo[3].Title;
                            Memo3Title.Visibility = Visibility.Visible;
                        }
                    }
                }
                if (numRow >= 3)
                {
                    if (string.IsNullOrEmpty(m_results.Memo[2].Content)
                        &&
                        string.IsNullOrEmpty(m_results.Memo[2].Title))
                    {
                        Sectionmemo2.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Sectionmemo2.Visibility = Visibility.Visible;
                        if (string.IsNullOrEmpty(m_results.Memo[2].Content))
                        {
                            Memo2Content.Visibility = Visibility.Collapsed;
                        }
                        else if (m_results.Memo[2].Content == m_results.Memo[2].OriginContent)
                        {
                            Memo2Content.Text = m_results.Memo[2].Content;
                            Memo2Content.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            SetHtmlData(Memo2ContentRich, m_results.Memo[2].OriginContent);
                            Memo2ContentRich.Visibility = Visibility.Visible;
                        }
                        if (string.IsNullOrEmpty(m_results.Memo[2].Title))
                        {
                            Memo2Title.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Memo2Title.Text = m_results.Memo[2].Title;
                            Memo2Title.Visibility = Visibility.Visible;
                        }
                    }
                }
                if (numRow >= 2)
                {
                    if (string.IsNullOrEmpty(m_results.Memo[1].Content)
                        &&
                        string.IsNullOrEmpty(m_results.Memo[1].Title))
                    {
                        Sectionmemo1.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Sectionmemo1.Visibility = Visibility.Visible;
                        if (string.IsNullOrEmpty(m_results.Memo[1].Content))
                        {
                            Memo1Content.Visibility = Visibility.Collapsed;
                        }
                        else if (m_results.Memo[1].Content == m_results.Memo[1].OriginContent)
                        {
                            Memo1Content.Text = m_results.Memo[1].Content;
                            Memo1Content.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            SetHtmlData(Memo1ContentRich, m_results.Memo[1].OriginContent);
                            Memo1ContentRich.Visibility = Visibility.Visible;

                        }

                        if (string.IsNullOrEmpty(m_results.Memo[1].Title))
                        {
                            Memo1Title.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Memo1Title.Text = m_results.Memo[1].Title;
                            Memo1Title.Visibility = Visibility.Visible;
                        }
                    }
                }
                if (numRow >= 1)
                {
                    if (string.IsNullOrEmpty(m_results.Memo[0].Content)
                        &&
                        string.IsNullOrEmpty(m_results.Memo[0].Title))
                    {
                        Sectionmemo0.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Sectionmemo0.Visibility = Visibility.Visible;
                        if (string.IsNullOrEmpty(m_results.Memo[0].Content))
                        {
                            Memo0Content.Visibility = Visibility.Collapsed;
                        }
                        else if (m_results.Memo[0].Content == m_results.Memo[0].OriginContent)
                        {
                            Memo0Content.Text = m_results.Memo[0].Content;
                            Memo0Content.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            SetHtmlData(Memo0ContentRich, m_results.Memo[0].OriginContent);
                            Memo0ContentRich.Visibility = Visibility.Visible;
                        }

                        if (string.IsNullOrEmpty(m_results.Memo[0].Title))
                        {
                            Memo0Title.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            Memo0Title.Text = m_results.Memo[0].Title;
                            Memo0Title.Visibility = Visibility.Visible;
                        }
                    }
                }

            }
            catch (Exception e1)
            {
                this.RootPlugin.LogException(e1, "GetExpressInfoByProductLine");
            }
        }


        /// <summary>
        /// Converts markup into WPF blocks and shows them in a new read-only-focus document on the
        /// given rich text box.
        /// </summary>
        private void SetHtmlData(RichTextBox richText, string xhtml)
        {
            // BoldTag is static on CustomProperties, so it keeps its value between calls; it is
            // cleared before each conversion.
            CustomProperties.BoldTag = false;
            string str = "";
            var blocks = CustomProperties.GenerateBlocksForHtml(xhtml, str);
            var doc = new EnabledFlowDocument();
            // A new document replaces the old one each time, so calling this twice shows only the
            // latest content instead of appending to it.
            richText.Document = doc;
            // Sets a fixed 12-unit font for the rendered memo text and makes the document
            // non-focusable, so it does not take keyboard focus.
            doc.FontSize = 12;
            doc.Focusable = false;
            foreach (var block in blocks)
            {
                richText.Document.Blocks.Add(block);
            }
        }

    }
}
