/*
 * Retrieves the member profile for a ticket and flattens it into a dictionary that maps field
 * names to text. Start posts the ticket with the user-data template and checks the ResultCode. It
 * then parses the ReturnData text as an XML document and copies each child of its Member element.
 * GetData returns the dictionary itself, which stays empty until Start succeeds.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class GetUserDataByTicket : BaseApi
    {
        //value
        private const string apiID = "sso0000004";
        private const string ClassName = "GetUserDataByTicket";

        private JsonObject mJson = new JsonObject();
        /// <summary>
        /// Never cleared. A second Start on the same instance throws from Add at the first repeated
        /// field name, and the catch rethrows it.
        /// </summary>
        private Dictionary<string, string> ssoUserData = new Dictionary<string, string>();


        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="ticket"> ticket </param>
        public GetUserDataByTicket(string ticket)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            mJson.Add("Ticket", JsonValue.CreateStringValue(ticket));


            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                string content = string.Format(URLGetter.GetURL("URL_GetUserDataByTicketBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
                string status = result.Descendants(ns + "ResultCode").First().Value;
                if (status != "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(result.Descendants(ns + "ResultCode").First().Value, result.Descendants(ns + "ResultDesc").First().Value);
                }

                // ReturnData carries XML as escaped text, so it is parsed again into its own
                // element tree. Malformed text makes XElement.Parse throw an XmlException.
                XElement ReturnData = XElement.Parse(result.Descendants(ns + "ReturnData").First().Value);

                // Member and its children are looked up without a namespace. If Member is absent,
                // Element returns null and the loop throws. For example,
                // <Member><city>x</city></Member> yields the entry city = x.
                foreach (XElement el in ReturnData.Element("Member").Elements())
                {
                    // Keys are local names only, so two children with the same local name make Add
                    // throw an ArgumentException.
                    ssoUserData.Add(el.Name.LocalName, el.Value);
                }
            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetUserDataByTicket :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");   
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
            return ssoUserData;
        }

        

    }
}
