/*
 * Performs a SOAP login with caller-supplied JSON and exposes the first object of the returned
 * JSON array through GetData. Start escapes the JSON and wraps it in the login body template, then
 * posts it. Only ResultCode 1 counts as success. Every other code becomes an
 * IncorrectResponseStatusException, which, like any parse failure, is written to the file log and
 * rethrown.
 */
using CydaVia.Params;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Xml.Linq;
using Windows.Foundation;

namespace CydaVia.Api.MemberCenter
{
    public class SSOLogin : BaseApi
    {
        private const string apiID = "w000000011";
        private JsonObject ReturnData;
        private const string ClassName = "SSOLogin";

        private JsonObject mJson = new JsonObject();

        public SSOLogin(JsonObject json)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            // The caller's object is held by reference, so changes made to it before Start are
            // included in the request.
            mJson = json;

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                string sbody = String.Format(URLGetter.GetURL("URL_SSOLoginAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", sbody);
                XNamespace cs = "http://www.briveria.com/";

                // Descendants searches the whole response, so the first ResultCode anywhere in the
                // document decides the outcome.
                if (dataXml.Descendants(cs + "ResultCode").First().Value == "1")
                {
                    string returndatastring = dataXml.Descendants(cs + "ReturnData").First().Value;

                    // ReturnData must be JSON array text. Only its element at index 0 is kept, and
                    // invalid JSON throws into the catch.
                    ReturnData = JsonArray.Parse(returndatastring).GetObjectAt(0);
                }
                else
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(dataXml.Descendants(cs + "ResultCode").First().Value, dataXml.Descendants(cs + "ResultDesc").First().Value);
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "SSOLogin :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL");
        }

        public override object GetData()
        {
            // Null until Start succeeds.
            return ReturnData;
        }
    }
}
