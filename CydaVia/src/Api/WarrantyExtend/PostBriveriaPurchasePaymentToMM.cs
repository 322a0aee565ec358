/*
 * Posts a purchase payment as an XML body to .asmx endpoints and keeps the decoded detail message.
 * The constructor picks one of three body templates (US/Canada, general without a promo code, or
 * general with one) and fills it by position. GetApiUrl and ParseResponseXml make the same choice
 * again from isUsCanada and promoteCode, so the body, the endpoint and the expected response
 * element stay matched. Start posts the body, finds the response element, parses its text as JSON
 * and stores Detail_Msg when the status is "P". It throws IncorrectResponseStatusException when
 * the reply has an ERR_MSG key or any other status.
 */
using CydaVia.Params;
using CydaVia.Params.CountryParams;
using CydaVia.Utils;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    /// <summary>
    /// Every value is a string that is XML-escaped and placed into the body as given, so amounts
    /// and dates must already be formatted by the caller.
    /// </summary>
    public class PaymentData
    {
        public string TotalPrice { get; set; }
        public string Price { get; set; }
        public string Currency { get; set; }
        public string Type { get; set; }
        public string WarrantyPeriod { get; set; }
        public string Model { get; set; }
        public string PurchaseCountry { get; set; }
        public string LangCode { get; set; }
        public string Account { get; set; }
        public string EMail { get; set; }
        public string BuyerFullName { get; set; }
        public string PayerFullName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Phone { get; set; }
        public string Country { get; set; }
        public string Serial_no { get; set; }
        public string ProductId { get; set; }
        public string ProductDesc { get; set; }
        public string RequestDate { get; set; }
        public string CusId { get; set; }
        public string MemberCountry { get; set; }
        public string MemberCountryLang3 { get; set; }
        public string AuthCode { get; set; }
        public string OrderNo { get; set; }
        public string PromoteCode { get; set; }
        public string DiscountedPrice { get; set; }
        public string TAX_P { get; set; }
        public string TAX_AMT { get; set; }
    }

    public class PostBriveriaPurchasePaymentToMM : BaseApi
    {
        const string className = "PostBriveriaPurchasePaymentToMM";
        const string contentType = "text/xml; charset=utf-8";

        /// <summary>
        /// Each namespace is both the last template argument and the namespace used to find the
        /// response element, so the two must agree.
        /// </summary>
        const string nsGeneral = "http://tempuri.org/";
        const string nsNA = "https://payment-na.example/";
        const string ApiSecret = "<ENCRYPTED_API_SECRET>";

        string body;
        XElement element;
        string purchase;
        bool isDebug;
        bool isUsCanada;
        string promoteCode = String.Empty;
        string authenticationCodePrefix = string.Empty;

        /// <summary>
        /// Sets only the body, so isUsCanada stays false and promoteCode stays empty, which selects
        /// the general endpoint and the plain response element name.
        /// </summary>
        PostBriveriaPurchasePaymentToMM(string body)
        {
            this.body = body;
        }

        public PostBriveriaPurchasePaymentToMM(PaymentData data, bool isNA)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");

            // Stored before the branch because GetApiUrl and ParseResponseXml rely on it later.
            promoteCode = data.PromoteCode;
            isUsCanada = isNA;
            // US/Canada is tested first, so that template is used whether or not a promo code is
            // set. Otherwise a null, empty or whitespace promo code selects the plain template,
            // whose last data field is OrderNo at {27} with the namespace at {28}.
            if (isUsCanada)
            {
				// Placeholders are positional: TotalPrice is {0}, Currency fills both {1} and
				// {20}, the fixed "1" is {21}, OrderNo {27}, PromoteCode {28}, DiscountedPrice
				// {29}, TAX_P {30}, TAX_AMT {31} and the namespace {32}. Inserting an argument
				// shifts every index after it.
				body = String.Format(
                    URLGetter.GetURL("URL_PostBriveriaPurchasePaymentToMMNABody"),
                    XmlEscape(data.TotalPrice),
                    XmlEscape(data.Currency),
                    XmlEscape(data.Type),
                    XmlEscape(data.WarrantyPeriod),
                    XmlEscape(data.Model),
                    XmlEscape(data.PurchaseCountry),
                    XmlEscape(data.LangCode),
                    XmlEscape(data.EMail),

                    XmlEscape(data.BuyerFullName),
                    XmlEscape(data.PayerFullName),
                    XmlEscape(data.Address1),
                    XmlEscape(data.Address2),
                    XmlEscape(data.State),
                    XmlEscape(data.City),
                    XmlEscape(data.ZipCode),
                    XmlEscape(data.Phone),
                    XmlEscape(data.Country),

                    XmlEscape(data.Serial_no),
                    XmlEscape(data.ProductId),
                    XmlEscape(data.Price),
                    XmlEscape(data.Currency),
                    "1", //EC 1:WEP 
                    XmlEscape(data.RequestDate),
                    XmlEscape(data.CusId),
                    XmlEscape(data.MemberCountry),
                    XmlEscape(data.MemberCountryLang3),
                    XmlEscape(data.AuthCode),
                    XmlEscape(data.OrderNo),
                    XmlEscape(data.PromoteCode),
                    XmlEscape(data.DiscountedPrice),
                    XmlEscape(data.TAX_P),
                    XmlEscape(data.TAX_AMT),
                    nsNA
                    );
            }
            else if (String.IsNullOrWhiteSpace(data.PromoteCode))
                body = String.Format(
                    URLGetter.GetURL("URL_PostBriveriaPurchasePaymentToMMBody"),
                            XmlEscape(data.TotalPrice),
                            XmlEscape(data.Currency),
                            XmlEscape(data.Type),
                            XmlEscape(data.WarrantyPeriod),
                            XmlEscape(data.Model),
                            XmlEscape(data.PurchaseCountry),
                            XmlEscape(data.LangCode),
                            XmlEscape(data.EMail),

                            XmlEscape(data.BuyerFullName),
                            XmlEscape(data.PayerFullName),
                            XmlEscape(data.Address1),
                            XmlEscape(data.Address2),
                            XmlEscape(data.State),
                            XmlEscape(data.City),
                            XmlEscape(data.ZipCode),
                            XmlEscape(data.Phone),
                            XmlEscape(data.Country),

                            XmlEscape(data.Serial_no),
                            XmlEscape(data.ProductId),
                            XmlEscape(data.Price),
                            XmlEscape(data.Currency),
                            "1", //EC 1:WEP 
                            XmlEscape(data.RequestDate),
                            XmlEscape(data.CusId),
                            XmlEscape(data.MemberCountry),
                            XmlEscape(data.MemberCountryLang3),
                            XmlEscape(data.AuthCode),
                            XmlEscape(data.OrderNo),
                            nsGeneral);
            else
            {
                // Reached only outside US/Canada with a promo code that is not blank. This
                // template ends at DiscountedPrice {29} with the namespace at {30}, so no tax
                // values are sent in this case.
                promoteCode = data.PromoteCode;
                body = String.Format(URLGetter.GetURL("URL_PostBriveriaPurchasePaymentToMMwPromoCodeBody"),
                        XmlEscape(data.TotalPrice),
                        XmlEscape(data.Currency),
                        XmlEscape(data.Type),
                        XmlEscape(data.WarrantyPeriod),
                        XmlEscape(data.Model),
                        XmlEscape(data.PurchaseCountry),
                        XmlEscape(data.LangCode),
                        XmlEscape(data.EMail),

                        XmlEscape(data.BuyerFullName),
                        XmlEscape(data.PayerFullName),
                        XmlEscape(data.Address1),
                        XmlEscape(data.Address2),
                        XmlEscape(data.State),
                        XmlEscape(data.City),
                        XmlEscape(data.ZipCode),
                        XmlEscape(data.Phone),
                        XmlEscape(data.Country),

                        XmlEscape(data.Serial_no),
                        XmlEscape(data.ProductId),
                        XmlEscape(data.Price),
                        XmlEscape(data.Currency),
                        "1", //EC 1:WEP 
                        XmlEscape(data.RequestDate),
                        XmlEscape(data.CusId),
                        XmlEscape(data.MemberCountry),
                        XmlEscape(data.MemberCountryLang3),
                        XmlEscape(data.AuthCode),
                        XmlEscape(data.OrderNo),
                        XmlEscape(data.PromoteCode),
                        XmlEscape(data.DiscountedPrice),
                        nsGeneral);
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }
        /// <summary>
        /// Joins the two parts with a single space, so "A" and "B" give "A B". A null part adds
        /// nothing, which leaves a leading or trailing space.
        /// </summary>
        string GetAppendName(string firstName, string lastName)
        {

            StringBuilder sb = new StringBuilder();
            sb.Append(firstName).Append(" ").Append(lastName);

            return sb.ToString();


        }

        /// <summary>
        /// Three endpoints, chosen the same way as the body template: US/Canada first, then a
        /// whitespace-only promo code treated the same as none.
        /// </summary>
        public override string GetApiUrl()
        {
            if (isUsCanada)
            {
                return RegionCode.CurrentRegion.MMApiURL + "/asuspurchasepaymentna.asmx";
            }
            else 
            {
                if (String.IsNullOrWhiteSpace(promoteCode)) {
                    return RegionCode.CurrentRegion.MMApiURL + "/asuspurchasepayment.asmx";

                }
                return RegionCode.CurrentRegion.MMApiURL + "/asuspurchasepaymentpromo.asmx";
            }
        }

        /// <summary>
        /// Null until Start succeeds; afterwards it holds the HTML-decoded Detail_Msg.
        /// </summary>
        public override object GetData()
        {
            return purchase;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, nameof(Start));
            try
            {
                element = await PostHttpResponseMessage(GetApiUrl(), contentType, body, false);
                MetroEventSource.Log.FunctionInner(className, $"{nameof(element)}={element?.ToString()}", nameof(Start));
                var joData = ParseResponseXml(element);
                // An ERR_MSG key takes priority over Status_Code, and its text is used as both
                // arguments of the exception.
                if (joData.ContainsKey("ERR_MSG"))
                {
                    string errorCode = joData.GetNamedString("ERR_MSG");
                    MetroEventSource.Log.FunctionException(className, $"throw an {nameof(IncorrectResponseStatusException)}", errorCode,  nameof(Start));
                    throw new IncorrectResponseStatusException(errorCode, errorCode);
                }

                // Status_Code has no default here, so a reply without it throws and is handled by
                // the catch block below.
                if (joData.GetNamedString("Status_Code").Equals("P"))
                {
                    // On success Detail_Msg is HTML-decoded before it is stored, so entities such
                    // as &amp; become plain characters.
                    purchase = System.Net.WebUtility.HtmlDecode(joData.GetNamedString("Detail_Msg", ""));
                }
                else 
                {
                    MetroEventSource.Log.FunctionException(className, $"throw an {nameof(IncorrectResponseStatusException)}", "", nameof(Start));
                    // Any other status throws, passing Detail_Msg (or an empty string when it is
                    // absent) as the first argument.
                    throw new IncorrectResponseStatusException(joData.GetNamedString("Detail_Msg", ""), "");
                }
            }
            catch (Exception e)
            {
                // The status exceptions thrown above are caught here as well, so they are logged
                // again to the file log and the event source before being rethrown; the Out log
                // runs only on success.
                FileLogger3.WriteApiExceptionLog(e, nameof(PostBriveriaPurchasePaymentToMM), "Start");
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, nameof(Start));
                throw e;

            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, nameof(Start));
        }

        /// <summary>
        /// Takes the first matching descendant in the chosen namespace; with no match, First throws
        /// InvalidOperationException. Value joins all text inside the element, and that text must
        /// form one JSON object.
        /// </summary>
        JsonObject ParseResponseXml(XElement element)
        {
            XNamespace ns = isUsCanada? nsNA : nsGeneral;
            // US/Canada, or no promo code, looks for PostBriveriaPurchasePaymentToMMResponse; a
            // general request with a promo code looks for
            // PostBriveriaPurchasePaymentToMMwPromoCodeResponse.
            string jsonContent = element.Descendants(ns + ( isUsCanada || String.IsNullOrWhiteSpace(promoteCode) ? "PostBriveriaPurchasePaymentToMMResponse" : "PostBriveriaPurchasePaymentToMMwPromoCodeResponse")).First().Value;
            MetroEventSource.Log.FunctionInner(className, "JsonContent=" + jsonContent, nameof(ParseResponseXml));
            return JsonObject.Parse(jsonContent);
        }
    }
}
