/*
 * Confirms that a validation code matches the mobile number and check code it was issued for,
 * posting the four fields in the verify-code SOAP body. ResultCode 0 raises an
 * IncorrectResponseStatusException. Any other code sets ReturnData to true, so a completed Start
 * never yields false.
 */
using CydaVia.Params;
using System.Xml.Linq;
using Windows.Data.Json;
using System.Linq;
using System.Threading.Tasks;
using System;

namespace CydaVia.Api.MemberCenter.VerifyMobile
{
    public class VerifyMobileCode : BaseApi
    {
        private const string apiID = "w000000024";
        /// <summary>
        /// Only ever set to true; a rejected code surfaces as an exception rather than as false.
        /// </summary>
        private bool ReturnData;
        private const string ClassName = "VerifyMobileCode ";

        private JsonObject mJson = new JsonObject();


        /// <summary>
        /// VerifyMobile passes the CheckCode it sent to GetValidateCode and the ValidateCode taken
        /// from that reply.
        /// </summary>
        public VerifyMobileCode(string Mobile, string Countryabbr, string CheckCode, string ValidateCode)
        {
            mJson.Add("Mobile", JsonValue.CreateStringValue(Mobile));
            mJson.Add("Countryabbr", JsonValue.CreateStringValue(Countryabbr));
            mJson.Add("CheckCode", JsonValue.CreateStringValue(CheckCode));
            mJson.Add("ValidateCode", JsonValue.CreateStringValue(ValidateCode));
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL");
        }

        public override object GetData()
        {
            return ReturnData;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");

            try
            {
                // The JSON text is XML-escaped because it is placed inside the SOAP envelope built
                // from the template.
                string vsbody = String.Format(URLGetter.GetURL("URL_VerifyMobileCodeApiBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement vdataXml = await PostHttpResponseMessage(GetApiUrl(), "application/soap+xml", vsbody, true);

                XNamespace cs = "http://www.briveria.com/";

                string status = vdataXml.Descendants(cs + "ResultCode").First().Value;

                if ("0".Equals(status))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(vdataXml.Descendants(cs + "ResultCode").First().Value, vdataXml.Descendants(cs + "ResultDesc").First().Value);
                }

                // Reached for every non-zero code, including unexpected ones.
                ReturnData = true;
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "VerifyMobileCode  :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
