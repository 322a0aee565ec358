/*
 * Exchanges a login ticket and a target URL for a new URL from the member service. The constructor
 * only stores the ticket and the original URL. Start builds the request JSON through GetParams,
 * posts it with the user-data template to the user-data endpoint, and on code "0" keeps the
 * returned text. GetData prefers that text and falls back to the original URL, both before Start
 * and after a failed call.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class GetSSOLoginURL : BaseApi
    {
        private const string apiID = "sso0000006";
        private string Ticket;
        private string OldUrl;
        private string NewUrl;
        private const string ClassName = "GetSSOLoginURL";
        /// <summary>
        /// constructor
        /// </summary>
        public GetSSOLoginURL(string ticket, string oldUrl)
        {
            this.Ticket = ticket;
            this.OldUrl = oldUrl;
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            // NewUrl stays null when the service returns none, so GetData always yields a usable
            // address.
            if (!string.IsNullOrEmpty(NewUrl))
                return NewUrl;
            else
                return OldUrl;
        }

        /// <summary>
        /// Built fresh on each call from the stored fields, so repeated Start calls send the same
        /// values.
        /// </summary>
        private JsonObject GetParams()
        {
            JsonObject mJson = new JsonObject();
            mJson.Add("Ticket", JsonValue.CreateStringValue(Ticket));
            mJson.Add("ReturnUrl", JsonValue.CreateStringValue(OldUrl));
            return mJson;
        }

        public async override Task Start()
        {
            try
            {
                XNamespace ns = "http://www.briveria.com/";

                
                string content = string.Format(URLGetter.GetURL("URL_GetUserDataByTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(GetParams().Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                // ResultCode is taken from anywhere in the response, not from inside a callResult
                // element as in EraseTicket.
                string status = result.Descendants(ns + "ResultCode").First().Value;
                // "0" is success here; other codes (e.g. "12", ticket expired) are thrown so the
                // caller can refresh the ticket.
                if (status == "0")
                {
                    // Stored as given. An empty ReturnData text leaves GetData returning OldUrl.
                    NewUrl = result.Descendants(ns + "ReturnData").First().Value;
                }
                else
                {
                    // Because of FirstOrDefault with the null fallback, a response without
                    // ResultDesc still produces the status exception, with an empty description.
                    throw new IncorrectResponseStatusException(status, result.Descendants(ns + "ResultDesc").FirstOrDefault()?.Value ?? string.Empty);
                }

            }
            catch (Exception ex)
            {
                // Start writes no entry or exit events, but failures are still logged to both
                // sinks and rethrown.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetSSOLoginURL :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }
    }
}
