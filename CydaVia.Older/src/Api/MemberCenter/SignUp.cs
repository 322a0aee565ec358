/*
 * Registers a member by posting caller-supplied JSON in a SOAP body and returns the server's
 * ReturnData text as the customer id. The result test runs the opposite way to SSOLogin:
 * ResultCode 0 is the failure case and any other code is read as success.
 */
using CydaVia.Params;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter
{
    public class SignUp : BaseApi
    {
        private const string apiID = "w000000012";
        private JsonObject mJson;
        /// <summary>
        /// Customer id taken from ReturnData. It stays null unless Start completes without
        /// throwing.
        /// </summary>
        private string cus_id;
        private const string ClassName = "SignUp";
        

        public SignUp(JsonObject json)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");

            mJson = json;

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                String MsgString2 = string.Format(URLGetter.GetURL("URL_SignUpAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", MsgString2);
                XNamespace cs = "http://www.briveria.com/";
                // The first ResultCode anywhere in the response decides the result. A missing
                // element makes First throw, which the catch logs and rethrows.
                string status = dataXml.Descendants(cs + "ResultCode").First().Value;
                if (status.Equals("0"))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(status, dataXml.Descendants(cs + "ResultDesc").First().Value);
                }
                else
                {              
                    // Any non-zero code, including unexpected ones, is taken as success, and the
                    // raw text of the first ReturnData becomes the id.
                    cus_id = dataXml.Descendants(cs + "ReturnData").First().Value;
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "SignUp :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }

        public override string GetApiUrl()
        {
            // The region's AccountURL is a format string whose placeholder receives MSG_isDev. The
            // sign-up path looked up by key is appended to it.
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SignUpURL");
        }

        public override object GetData()
        {
            return cus_id;           
        }
    }

}
