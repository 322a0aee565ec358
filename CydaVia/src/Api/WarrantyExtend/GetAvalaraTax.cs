/*
 * Asks a SOAP service for the tax on one purchase and returns the reply as a JsonObject. The
 * constructor fills an XML body template from URLGetter with the payment details, the current date
 * and a daily authentication code. Start posts the body to the current region's service and parses
 * the text of the result element as JSON. It keeps the result only when Status_Code is "P", adding
 * the caller's OrderNo to it; anything else is logged and rethrown.
 */
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;
using Windows.Storage;

namespace CydaVia.Api.WarrantyExtend
{
    public class GetAvalaraTax : BaseApi
    {
        private const string className = "GetAvalaraTax";
        private const string contentType = "application/soap+xml; charset=utf-8";
        private string body;
        private XElement element;
        private JsonObject data;
        private bool isDebug;
        //此API有加密
        private const string ApiSecret = "YOUR_API_SECRET";
        Dictionary<string, string> headprams = new Dictionary<string, string>();
        private string OrderNo = "";
        /// <summary>
        /// Used twice: passed into the body template and used to find the result element, so the
        /// two uses must agree.
        /// </summary>
        private string nsNA = "https://www.purchasepaymentna.example/";
        private string authenticationCodePrefix = string.Empty;
        /// <summary>
        /// The authentication code is the secret prefix followed by the date as ddMMyyyy, while the
        /// body's date field is dd/MM/yyyy. Both are formatted with en-US so separators do not
        /// follow the device locale, and the date is fixed when the object is built.
        /// </summary>
        public GetAvalaraTax(PaymentData item)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            var apiSecret = ApiUtility.GetApiSecret(className, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            var date = DateTime.Now;
            var s_date = date.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
            MetroEventSource.Log.FunctionInner(className, "date = " + s_date, ".ctor");

            // Thirteen values fill the template's numbered slots in this order, so the template
            // and this list must change together. Caller fields go through XmlEscape, and Address1
            // and Address2 are joined with no separator.
            body = string.Format(URLGetter.GetURL("URL_GetAvalaraTaxBody"), XmlEscape(item.DiscountedPrice), XmlEscape(item.Currency), XmlEscape(item.ProductId), XmlEscape(item.ProductDesc), XmlEscape(item.PurchaseCountry), XmlEscape(item.State), XmlEscape(item.City), XmlEscape(item.Address1 + item.Address2), XmlEscape(item.ZipCode), s_date, authenticationCodePrefix + date.ToString("ddMMyyyy", new CultureInfo("en-US")), XmlEscape(item.OrderNo), nsNA);
            OrderNo = item.OrderNo;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }

        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.MMApiURL + "/asuspurchasepaymentna.asmx";
        }

        public override object GetData()
        {
            return data;
        }
        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
            try
            {
                element = await PostHttpResponseMessage(GetApiUrl(), contentType, body, false);
                JsonObject result = ParseResponseXml(element);
                // "P" is the only success status. If Status_Code is absent, this lookup throws and
                // the catch block below handles it.
                if (result.GetNamedString("Status_Code").Equals("P"))
                {
                    data = result;
                    if (!string.IsNullOrWhiteSpace(OrderNo))
                    {
                        data.Add("OrderNo", JsonValue.CreateStringValue(OrderNo));
                    }
                }
                else
                {
                    MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", "", "Start");
                    // The "" defaults stop a missing field from replacing the status error with a
                    // lookup exception.
                    throw new IncorrectResponseStatusException(result.GetNamedString("Status_Code", ""), result.GetNamedString("Detail_Msg", ""));
                }
            }
            catch (Exception ex)
            {
                FileLogger3.WriteApiExceptionLog(ex, className, "Start");
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Start");
        }
        private JsonObject ParseResponseXml(XElement element)
        {
            XNamespace ns = nsNA;
            // First throws InvalidOperationException when no result element exists in this
            // namespace. The element's text is JSON, not XML.
            var resultElement = element.Descendants(ns + "GetAvalaraTaxResult").First();
            string content = resultElement.Value;
            MetroEventSource.Log.FunctionInner(className, "JsonContent=" + content, "ParseResponseXml");
            return JsonObject.Parse(content);
        }
    }
}
