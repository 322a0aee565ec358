/*
 * Looks up a login name at the member service and keeps the returned data as a string. The
 * constructor stores the account in a JSON object. Start posts it as a SOAP request to the SSO
 * login endpoint and reads the ResultCode together with the ResultDesc. GetData returns an empty
 * string both before Start and when the service reports no record; otherwise it returns the
 * ReturnData text.
 */
using CydaVia.Params.CountryParams;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class CkBriveriaAccount : BaseApi
    {
        //value
        private const string apiID = "w000000009";
        private const string ClassName = "CkBriveriaAccount";

        private JsonObject mJson = new JsonObject();
        /// <summary>
        /// An empty value means either that the service reported no record or that Start has not
        /// yet completed.
        /// </summary>
        private string ReturnData = string.Empty;
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="account"> useraccount </param>
        public CkBriveriaAccount(string account)
        {
            // SetNamedValue replaces any existing "login" entry, so the object always holds
            // exactly this one account.
            mJson.SetNamedValue("login", JsonValue.CreateStringValue(account));
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL"); ;
        }

        public override object GetData()
        {
            return ReturnData;
        }

        public async override Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {

                string content = string.Format(URLGetter.GetURL("URL_CkBriveriaAccountApiBody"), GetMsgAppId(), GetMsgAppKey(), apiID, XmlEscape(mJson.Stringify()));

                XElement result = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", content);

                XNamespace ns = "http://www.briveria.com/";
                string status = result.Descendants(ns + "ResultCode").First().Value;

                //check API return value (發生錯誤)
                if (status.Equals("0"))
                {
                    // Under code "0", a ResultDesc of exactly "No record" (case-sensitive) means
                    // the account does not exist. Any other description is treated as an error.
                    string desc = result.Descendants(ns + "ResultDesc").First().Value;
                    if (string.IsNullOrWhiteSpace(desc) || !desc.Equals("No record"))
                    {
                        MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                        throw new IncorrectResponseStatusException(result.Descendants(ns + "ResultCode").First().Value, result.Descendants(ns + "ResultDesc").First().Value);
                    }
                    else
                    {
                        // A missing account is a normal result, not an exception.
                        ReturnData = string.Empty;
                    }
                }
                else
                {
                    // Any code other than "0" counts as success here, and the text of the first
                    // ReturnData element is kept unchanged. If that element is missing, First
                    // throws and the catch rethrows.
                    ReturnData = result.Descendants(ns + "ReturnData").First().Value;
                }


            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CkBriveriaAccount :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, ex.Message, ex.StackTrace, "Start");
                // Rethrown after logging, so a failed lookup reaches the caller as an exception,
                // while a missing account does not.
                throw ex;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
