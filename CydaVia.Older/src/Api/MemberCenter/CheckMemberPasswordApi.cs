/*
 * Checks a password for the signed-in account against the member service. The constructor puts the
 * current account from the LoginData singleton and the given password into a JSON object. Start
 * wraps that JSON in a SOAP body, posts it to the URL from GetApiUrl and inspects the ResultCode.
 * The outcome shows only in whether Start throws, because GetData returns null.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class CheckMemberPasswordApi : BaseApi
    {
        //value
        private const string apiID = "w000000008";
        private const string ClassName = "CheckMemberPasswordApi";

        /// <summary>
        /// Filled once in the constructor, so a later change to LoginData.Account is not seen by
        /// Start.
        /// </summary>
        private JsonObject mJson = new JsonObject();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="OldPassword"> password </param>
        public CheckMemberPasswordApi(string OldPassword)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            mJson.SetNamedValue("login", JsonValue.CreateStringValue(LoginData.GetInstance().Account));
            mJson.SetNamedValue("passwd", JsonValue.CreateStringValue(OldPassword));

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {

                // The template placeholders are filled in order with the app id, the app key, this
                // api id and the XML-escaped JSON text.
                string content = string.Format(URLGetter.GetURL("URL_SSOLoginAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
                string status = result.Descendants(ns + "ResultCode").First().Value;
                // A ResultCode of "0" is raised as IncorrectResponseStatusException here; any
                // other code, such as "1", lets Start return normally.
                if (status == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(result.Descendants(ns + "ResultCode").First().Value, result.Descendants(ns + "ResultDesc").First().Value);
                }


            }
            catch (Exception ex)
            {
                // Every failure is written to the file log and the event source and then rethrown,
                // including the status exception above and a response with no ResultCode element,
                // where First throws.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CheckMemberPasswordApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        public override string GetApiUrl()
        {
            // The region's AccountURL is a format string that takes the dev flag; the SSO login
            // path is appended to it, the same endpoint that CkBriveriaAccount and OpenIdLogin
            // use.
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL"); ;
        }

        public override object GetData()
        {
            return null;
        }

    }
}
