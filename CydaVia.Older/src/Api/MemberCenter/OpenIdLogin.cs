/*
 * Sends a caller-built JSON login request to the SSO login endpoint and keeps the first object of
 * the JSON array the service returns. The constructor adopts the given JsonObject as the request
 * body. Start posts it, branches on the ResultCode and maps failures to two exception types.
 * GetData returns the stored object, which stays null until Start succeeds.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class OpenIdLogin : BaseApi
    {
        //value
        private const string apiID = "w000000019";
        private const string ClassName = "OpenIdLogin";

        private JsonObject mJson = new JsonObject();
        private JsonObject ReturnData;

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="json"> login parameters </param>
        public OpenIdLogin(JsonObject json)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            // Replaces the empty default object. The caller's instance is used directly, so any
            // change made to it before Start is sent.
            this.mJson = json;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                string content = string.Format(URLGetter.GetURL("URL_SSOLoginAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
                string status = result.Descendants(ns + "ResultCode").First().Value;
                switch (status)
                {
                    case "1":
                        // login success
                        JsonArray ja = JsonArray.Parse(result.Descendants(ns + "ReturnData").First().Value);
                        // ReturnData is JSON array text and only element 0 is kept. An empty array
                        // makes GetObjectAt throw.
                        ReturnData = ja.GetObjectAt(0);

                        break;
                    // Code "2" raises OpenIdIsNotExistException, a separate type from the generic
                    // status exception thrown for every other code except "1".
                    case "2":
                        throw new OpenIdIsNotExistException(result.Descendants(ns + "ResultDesc").First().Value);

                    default:
                        // login fail
                        MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                        throw new IncorrectResponseStatusException(status, result.Descendants(ns + "ResultDesc").First().Value);
                }



            }
            catch (Exception w)
            {
                // Failures go only to the event source, not to the file log, before they are
                // rethrown.
                MetroEventSource.Log.FunctionException(ClassName, w.Message, w.StackTrace, "Start");
                throw w;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL"); ;
        }

        public override object GetData()
        {
            return ReturnData;
        }
    }
}
