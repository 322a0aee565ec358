/*
 * Refreshes the login ticket held in LoginData through a SOAP call, storing the resulting ticket
 * both in LoginData and in this object for GetData. The constructor copies the current Ticket and
 * CusID into the request JSON, so LoginData must hold them before it runs. Start posts that JSON
 * and reads the first callResult element. Depending on ResultCode it keeps a new ticket, keeps the
 * old one, or clears LoginData and throws.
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
    public class RefreshLogin : BaseApi
    {
        private const string apiID = "sso0000029";
        private const string ClassName = "RefreshLogin";
        private string ReturnTicket;
        /// <summary>
        /// Request payload filled once in the constructor, so a ticket changed in LoginData
        /// afterwards is not the one sent.
        /// </summary>
        private JsonObject mJson = new JsonObject();

        public RefreshLogin()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            mJson.Add("Ticket", JsonValue.CreateStringValue(LoginData.GetInstance().Ticket));
            mJson.Add("CusID", JsonValue.CreateStringValue(LoginData.GetInstance().CusID));
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                // The body template is filled with app id, app key, the api identifier and the
                // XML-escaped JSON, because the JSON text sits inside a SOAP XML envelope.
                String MsgString2 = string.Format(URLGetter.GetURL("URL_GetUserDataByTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", MsgString2);

                XNamespace cs = "http://www.briveria.com/";
                // Only the first callResult element is read. If it or its ResultCode child is
                // missing, the lookup fails and the catch below logs and rethrows.
                string status = dataXml.Descendants(cs + "callResult").First().Element(cs + "ResultCode").Value;
                if (status.Equals("0"))
                {
                    ReturnTicket = dataXml.Descendants(cs + "callResult").First().Element(cs + "ReturnData").Value;
                    LoginData.GetInstance().Ticket = ReturnTicket;
                }
                else if (status.Equals("14"))
                {
                    // Code 14 keeps the ticket that was sent, read back from the request JSON
                    // rather than from LoginData.
                    ReturnTicket = mJson.GetNamedString("Ticket");
                    LoginData.GetInstance().Ticket = ReturnTicket;
                }               
                else
                {
                    // Any other code wipes LoginData before throwing, so callers see a logged-out
                    // state along with the exception.
                    LoginData.GetInstance().ClearData();
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, dataXml.Descendants(cs + "callResult").First().Element(cs + "ResultDesc").Value);
                }

            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "RefreshLogin :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()        
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_GetUserDataByTicket");
        }

        public override object GetData()
        {
            return ReturnTicket;
        }
    }
}
