/*
 * Asks the member service whether the stored login ticket is still valid and records the answer as
 * a three-state TicketStatus. The constructor copies the ticket from the LoginData singleton and
 * can add the IsAppendCusIDInDesc flag. Start posts the SOAP request and sets the status from the
 * callResult code. GetData returns that status boxed as object. Callers must await Start before
 * reading GetData; otherwise they see the initial Undicided.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class CheckTicket : BaseApi
    {
        //enum
        public enum TicketStatus
        {
            Valid = 0,
            Invalid = 1,
            Undicided = 2,
        }

        //value
        private const string apiID = "sso0000003";
        private const string ClassName = "CheckTicket";

        private JsonObject mJson = new JsonObject();
        /// <summary>
        /// Starts as Undicided, so a read before Start, or after a network or parse failure,
        /// differs from a real answer from the service.
        /// </summary>
        private TicketStatus isValid = TicketStatus.Undicided;

        /// <summary>
        /// constructor
        /// </summary>
        public CheckTicket(bool needCus=false)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            // LoginData.Ticket returns an empty string instead of null, so a string is always
            // sent, even when no one is signed in.
            mJson.Add("Ticket", JsonValue.CreateStringValue(LoginData.GetInstance().Ticket));
            if (needCus)
            {
                // The flag is sent as the string "true", not as a JSON boolean.
                mJson.Add("IsAppendCusIDInDesc", JsonValue.CreateStringValue("true"));
            }
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL,MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            return isValid;
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {

                string content = string.Format(URLGetter.GetURL("URL_CheckTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
               

                // The code comes from the ResultCode child of the first callResult element; "0"
                // means the ticket is valid.
                string status = result.Descendants(ns + "callResult").First().Element(ns + "ResultCode").Value;

                if (status != "0")
                {
                    // Set before the throw, so the status is already Invalid when the catch block
                    // runs.
                    isValid = TicketStatus.Invalid;
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, result.Descendants(ns + "callResult").First().Element(ns + "ResultDesc").Value);
                }

                isValid = TicketStatus.Valid;
            }
            catch (Exception ex)
            {
                // Exceptions are logged here and not rethrown, so a caller learns the result only
                // through GetData.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CheckTicket :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                // A rejected ticket keeps Invalid; every other failure ends as Undicided.
                if (!(ex is IncorrectResponseStatusException))
                {
                    isValid = TicketStatus.Undicided;
                }
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
