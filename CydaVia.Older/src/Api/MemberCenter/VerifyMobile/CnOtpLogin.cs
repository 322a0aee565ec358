/*
 * Logs in with a one-time code by posting mobile, country abbreviation, check code, validate code
 * and SMS type in the verify-code SOAP body. Start rejects ResultCode 0 with an
 * IncorrectResponseStatusException. Otherwise it parses ReturnData as a JSON array and keeps its
 * first object for GetData.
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
    public class CnOtpLogin : BaseApi
    {
        private const string apiID = "w000000040";
        private JsonObject ReturnData;
        private const string ClassName = "CnOtpLogin";
        /// <summary>
        /// Same value, 5, as GetValidateCode.SMSTYPE_OTP, the type VerifyMobile uses when
        /// requesting a code.
        /// </summary>
        private const int SMSType = 5;

        private JsonObject mJson = new JsonObject();

        /// <summary>
        /// SMSType is sent as a JSON number, while the other four fields are strings.
        /// </summary>
        public CnOtpLogin(string Mobile, string Countryabbr, string CheckCode, string ValidateCode)
        {
            mJson.Add("Mobile", JsonValue.CreateStringValue(Mobile));
            mJson.Add("Countryabbr", JsonValue.CreateStringValue(Countryabbr));
            mJson.Add("CheckCode", JsonValue.CreateStringValue(CheckCode));
            mJson.Add("ValidateCode", JsonValue.CreateStringValue(ValidateCode));
            mJson.Add("SMSType", JsonValue.CreateNumberValue(SMSType));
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
                string sbody = String.Format(URLGetter.GetURL("URL_VerifyMobileCodeApiBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                // Posted through PostHttpResponseMessage with its flag set to true, unlike the
                // login calls. The reply still comes back as an XElement.
                XElement vdataXml = await PostHttpResponseMessage(GetApiUrl(), "application/soap+xml", sbody,true);

                XNamespace cs = "http://www.briveria.com/";

                string status = vdataXml.Descendants(cs + "ResultCode").First().Value;

                // The constant is compared first. Status comes from First().Value and so is never
                // null; a missing ResultCode throws earlier, inside First.
                if ("0".Equals(status))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(vdataXml.Descendants(cs + "ResultCode").First().Value, vdataXml.Descendants(cs + "ResultDesc").First().Value);
                }
                string rdataString = vdataXml.Descendants(cs + "ReturnData").First().Value;

                // Any non-zero code reaches here. ReturnData must be JSON array text, and only its
                // first object is kept.
                ReturnData = JsonArray.Parse(rdataString).GetObjectAt(0);
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "CnOtpLogin :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, "Start");
        }
    }
}
