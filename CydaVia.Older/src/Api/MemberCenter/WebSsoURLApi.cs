/*
 * Exchanges the current login ticket and a target URL for a server-issued URL, which GetData
 * returns. It shares endpoint and body template keys with RefreshLogin. It sends a different api
 * identifier and a payload of Ticket plus ReturnUrl. ResultCode 0 is success, and any other code
 * throws an IncorrectResponseStatusException.
 */
using CydaVia.Params;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;
using Windows.Foundation;

namespace CydaVia.Api.MemberCenter
{
    public class WebSsoURLApi : BaseApi
    {
        private const string apiID = "sso0000006";
        private const string ClassName = "WebSsoURLApi";
        private string NewURL;
        private string OldUrl;

        public WebSsoURLApi(string url)
        {
            OldUrl = url;
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            return NewURL;
        }

        public override async Task Start()
        {
            try
            {
                // Parameters are built when Start runs, so the ticket sent is whatever LoginData
                // holds then, including one stored by RefreshLogin.
                String MsgString2 = string.Format(URLGetter.GetURL("URL_GetUserDataByTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(GetJobjParams().Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", MsgString2);

                XNamespace cs = "http://www.briveria.com/";

                string status = dataXml.Descendants(cs + "ResultCode").First().Value;

                if (!status.Equals("0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, dataXml.Descendants(cs + "ResultDesc").First().Value);
                }

                // Text of the first ReturnData element, stored unparsed. NewURL stays null if
                // Start throws.
                NewURL = dataXml.Descendants(cs + "ReturnData").First().Value;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "WebSsoURLApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        /// <summary>
        /// The caller's URL is sent as ReturnUrl alongside the ticket.
        /// </summary>
        private JsonObject GetJobjParams()
        {
            JsonObject joParams = new JsonObject();
            joParams.Add("Ticket", JsonValue.CreateStringValue(LoginData.GetInstance().Ticket));
            joParams.Add("ReturnUrl", JsonValue.CreateStringValue(OldUrl));
            return joParams;
        }
    }
}
