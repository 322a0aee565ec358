/*
 * Asks the server to send a validation code by SMS for a mobile number and returns the server's
 * JSON object reply through GetData. The public SMSTYPE constants are the values a caller passes
 * as SMSType. VerifyMobile passes SMSTYPE_OTP and reads the ValidateCode field from the reply.
 * ResultCode 0 raises an IncorrectResponseStatusException, and any other code parses ReturnData as
 * a single JSON object.
 */
using CydaVia.Params;
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Data.Json;

namespace CydaVia.Api.MemberCenter.VerifyMobile
{
    public class GetValidateCode : BaseApi
    {
        /// <summary>
        /// Values sent as the numeric SMSType field. CnOtpLogin hardcodes the OTP value 5
        /// separately.
        /// </summary>
        public const int SMSTYPE_REGISTER = 1;
        public const int SMSTYPE_FORGET_PASSWORD = 2;
        public const int SMSTYPE_CHANGE_MOBILE = 3;
        public const int SMSTYPE_EMAIL_SETTING_MOBILE = 4;
        public const int SMSTYPE_OTP=5;
        private const string apiID = "w000000023";
        private JsonObject ReturnData;
        private const string ClassName = "GetValidateCode";

        private string Account = string.Empty;

        private JsonObject mJson = new JsonObject();

        /// <summary>
        /// SMSType is not checked against the constants, so any integer is sent as given.
        /// </summary>
        public GetValidateCode(string Mobile, string Countryabbr, int SMSType,string CheckCode)
        {
            mJson.Add("Mobile", JsonValue.CreateStringValue(Mobile));
            mJson.Add("Countryabbr", JsonValue.CreateStringValue(Countryabbr));
            mJson.Add("SMSType", JsonValue.CreateNumberValue(SMSType));
            mJson.Add("CheckCode", JsonValue.CreateStringValue(CheckCode));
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
                string sbody = String.Format(URLGetter.GetURL("URL_GetValidateCodeApiBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                // Posted through PostHttpResponseMessage with the flag true, like the other
                // verify-mobile calls in this folder.
                XElement vdataXml = await PostHttpResponseMessage(GetApiUrl(), "application/soap+xml", sbody,true);

                XNamespace cs = "http://www.briveria.com/";

                string status = vdataXml.Descendants(cs + "ResultCode").First().Value;

                if ("0".Equals(status))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(vdataXml.Descendants(cs + "ResultCode").First().Value, vdataXml.Descendants(cs + "ResultDesc").First().Value);
                }
                string rdataString = vdataXml.Descendants(cs + "ReturnData").First().Value;

                // Unlike CnOtpLogin, ReturnData here is parsed as one JSON object rather than an
                // array. Text that is not an object throws into the catch.
                ReturnData = JsonObject.Parse(rdataString);
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetValidateCode :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                // Rethrown after both logs, so a caller such as VerifyMobile receives the original
                // exception type.
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
