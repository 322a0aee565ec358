/*
 * Looks up extended-warranty products for a device through one of three SOAP endpoints and returns
 * the JSON carried in the reply. The US/Canada flag and whether a promotion code was given
 * together decide the body template, the endpoint path, the namespace and the result element name.
 * These choices must stay in step. Start posts the body, parses the result element's text as JSON
 * and accepts it only when STATUS_MSG is "OK". An ERR_MSG, any other status, or neither key raises
 * IncorrectResponseStatusException.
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
    public class GetBriveriaProductsFromMM : BaseApi
    {
        private const string className = "GetBriveriaProductsFromMM";
        private const string contentType = "application/soap+xml; charset=utf-8";
        /// <summary>
        /// When true, this flag outranks the promotion code in every choice the class makes.
        /// </summary>
        private bool isUsCanada;
        private string body;
        private XElement element;
        private JsonObject data;
        private bool isDebug;
        //此API有加密
        private const string ApiSecret = "YOUR_API_SECRET";
        Dictionary<string, string> headprams = new Dictionary<string, string>();
        private string promoteCode = string.Empty;
        private string authenticationCodePrefix = string.Empty;
        /// <summary>
        /// Namespace of the two non-US/Canada services; nsNA is for the US/Canada one. Each
        /// namespace is passed into its template and used to find the result element.
        /// </summary>
        private string nsGeneral = "http://tempuri.org/";
        private string nsNA = "https://www.productretrivalna.example/";
        /// <summary>
        /// The authentication code is the secret prefix plus the date as ddMMyyyy, and the body's
        /// date field is dd/MM/yyyy, both in en-US format. The date is taken once here, when the
        /// body is built.
        /// </summary>
        public GetBriveriaProductsFromMM(string Product_line, string model, string warranty, string shipoutCountry, string promoteCode, bool UsCanada, string category_type)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            var date = DateTime.Now;
            var s_date = date.ToString("dd/MM/yyyy", new CultureInfo("en-US"));
            this.promoteCode = promoteCode;
            isUsCanada = UsCanada;
            MetroEventSource.Log.FunctionInner(className, "Product_line = " + Product_line, ".ctor");
            MetroEventSource.Log.FunctionInner(className, "warranty = " + warranty, ".ctor");
            MetroEventSource.Log.FunctionInner(className, "model = " + model, ".ctor");
            MetroEventSource.Log.FunctionInner(className, "purchaseCountry = " + shipoutCountry, ".ctor");
            MetroEventSource.Log.FunctionInner(className, "date = " + date.ToString("dd/MM/yyyy", new CultureInfo("en-US")), ".ctor");
            MetroEventSource.Log.FunctionInner(className, "promoteCode = " + promoteCode, ".ctor");
            var apiSecret = ApiUtility.GetApiSecret(className, ApiSecret);
            authenticationCodePrefix = apiSecret.Value;
            if (isUsCanada)
            {
                // The US/Canada template always receives the promotion code, even when empty, in
                // the seventh slot ahead of category_type.
                body = string.Format(URLGetter.GetURL("URL_GetBriveriaProductsFromMMNABody"), authenticationCodePrefix + date.ToString("ddMMyyyy", new CultureInfo("en-US")), Product_line, warranty, model, shipoutCountry, date.ToString("dd/MM/yyyy", new CultureInfo("en-US")), this.promoteCode, category_type, nsNA);
            }
            else
            {
                // Without a code, the general template gets one argument fewer and category_type
                // moves up to the seventh slot. A whitespace-only code counts as none.
                if (string.IsNullOrWhiteSpace(this.promoteCode))
                    body = string.Format(URLGetter.GetURL("URL_GetBriveriaProductsFromMMBody"), authenticationCodePrefix + date.ToString("ddMMyyyy", new CultureInfo("en-US")), Product_line, warranty, model, shipoutCountry, date.ToString("dd/MM/yyyy", new CultureInfo("en-US")), category_type, nsGeneral);
                else
                    body = string.Format(URLGetter.GetURL("URL_GetBriveriaProductsFromMMwPromoCodeBody"), authenticationCodePrefix + date.ToString("ddMMyyyy", new CultureInfo("en-US")), Product_line, warranty, model, shipoutCountry, date.ToString("dd/MM/yyyy", new CultureInfo("en-US")), this.promoteCode, category_type, nsGeneral);
            }

            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }

        /// <summary>
        /// Mirrors the constructor: US/Canada is checked first, then a blank versus given promotion
        /// code. For example, UsCanada false with code "X" posts to the promo service.
        /// </summary>
        public override string GetApiUrl()
        {
            if (isUsCanada)
                return CountryParams.RegionCode.CurrentRegion.MMApiURL + "/asusproductretrivalna.asmx";

            if (string.IsNullOrWhiteSpace(promoteCode))
                return CountryParams.RegionCode.CurrentRegion.MMApiURL + "/asusproductretrival.asmx";
            return CountryParams.RegionCode.CurrentRegion.MMApiURL + "/asusproductretrivalpromo.asmx";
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
                // STATUS_MSG is checked first, so it wins when both keys are present. Any
                // STATUS_MSG other than "OK", and any ERR_MSG, becomes the error's code and
                // message unchanged.
                if (result.ContainsKey("STATUS_MSG"))
                {
                    string status = result.GetNamedString("STATUS_MSG");
                    if (status.Equals("OK"))
                    {
                        data = result;
                    }
                    else
                    {
                        MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", status, "Start");
                        throw new IncorrectResponseStatusException(status, status);
                    }
                }
                else if (result.ContainsKey("ERR_MSG"))
                {
                    string error = result.GetNamedString("ERR_MSG");
                    MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", error, "Start");
                    throw new IncorrectResponseStatusException(error, error);
                }
                else
                {
                    MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", "UNKNOWN", "Start");
                    // A reply with neither key gets a fixed UNKNOWN ERROR status.
                    throw new IncorrectResponseStatusException("UNKNOWN ERROR", "UNKNOWN ERROR");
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
            XNamespace ns = isUsCanada ? nsNA : nsGeneral;
            // The promo result name applies only when the region is not US/Canada and a code was
            // given; the US/Canada reply uses the plain name even with a code. First throws if the
            // element is absent.
            var resultElement = element.Descendants(ns + (isUsCanada || string.IsNullOrWhiteSpace(promoteCode) ? "GetBriveriaProductsFromMMResult" : "GetBriveriaProductsFromMMwPromoCodeResult")).First();
            string content = resultElement.Value;
            MetroEventSource.Log.FunctionInner(className, "JsonContent=" + content, "ParseResponseXml");
            return JsonObject.Parse(content);
        }
    }
}
