/*
 * Fetches the list of countries from the member service as a JSON array. The constructor sets a
 * single Para value of "country". Start builds the SOAP body from the ticket-check template, posts
 * it to the user-data endpoint and requires a callResult code of "1". It then parses the
 * ReturnData text as a JSON object and takes its CountryList array. GetData returns that array, or
 * an empty array if Start has not succeeded.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class GetRegionListFromBriveria : BaseApi
    {

        //value
        private string apiID = "secure0003";
        private const string ClassName = "CheckTicket";

        private JsonObject mJson = new JsonObject();
        /// <summary>
        /// Initialised empty so that GetData does not return null. On success it is replaced as a
        /// whole, not appended to.
        /// </summary>
        private JsonArray regionList = new JsonArray();


        /// <summary>
        /// constructor
        /// </summary>
        public GetRegionListFromBriveria()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            mJson.Add("Para", JsonValue.CreateStringValue("country"));
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            return regionList;
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {


                // The ticket-check body template is reused with this api id, so only the api id
                // and the Para JSON set this request apart.
                string content = string.Format(URLGetter.GetURL("URL_CheckTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";


                string status = result.Descendants(ns + "callResult").First().Element(ns + "ResultCode").Value;

                // Success here is code "1", unlike the ticket and user-data calls. "0" and every
                // other code throw.
                if (status != "1")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, result.Descendants(ns + "callResult").First().Element(ns + "ResultDesc").Value);
                }

                JsonObject CountryList = new JsonObject();
                // ReturnData holds JSON text such as {"CountryList":[...]}. Text that does not
                // parse as a JSON object ends the request with a generic exception.
                if (!JsonObject.TryParse(result.Descendants(ns + "ReturnData").First().Value, out CountryList))
                {
                    throw new Exception("Parse Country List Exception");
                }
                // A parsed object without the CountryList key is also a failure, not an empty
                // list.
                if (CountryList.ContainsKey("CountryList"))
                {
                    regionList = CountryList.GetNamedArray("CountryList");
                }
                else
                {
                    throw new Exception("Country List not found");
                }


            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CheckTicket :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                // All three kinds of failure are logged and rethrown, and regionList keeps its
                // previous value.
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
