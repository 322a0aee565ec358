/*
 * Sends the current login ticket to the member service under this class's api id and reports
 * failure only by throwing. The constructor captures the ticket. Start reuses the user-data
 * template and endpoint that GetUserDataByTicket uses, differs only in the api id, and checks the
 * callResult code. GetData returns null, so there is no result beyond success or an exception. The
 * ticket held by LoginData is not changed here.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class EraseTicket : BaseApi
    {
        //value
        private const string apiID = "sso0000005";
        private const string ClassName = "EraseTicket";

        private JsonObject mJson = new JsonObject();

        /// <summary>
        /// constructor
        /// </summary>
        public EraseTicket()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            // Captured at construction. If no ticket is stored, an empty string is sent, because
            // LoginData.Ticket does not return null.
            mJson.Add("Ticket", JsonValue.CreateStringValue(LoginData.GetInstance().Ticket));

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                // This is the same template key as GetUserDataByTicket; the api id placeholder is
                // what selects the operation.
                string content = string.Format(URLGetter.GetURL("URL_GetUserDataByTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
                // Only the ResultCode inside the first callResult element is checked, and "0" is
                // success.
                string status = result.Descendants(ns + "callResult").First().Element(ns + "ResultCode").Value;
                if (status != "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, result.Descendants(ns + "callResult").First().Element(ns + "ResultDesc").Value);
                }


            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "EraseTicket :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                // Every failure is logged to both sinks and then rethrown.
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            return null;
        }

    }
}
