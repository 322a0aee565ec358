/*
 * Looks up product information for one serial number. Start first validates the serial. It then
 * builds a txHeader carrying a client token fetched through ClientTokenQuery, and a txBody naming
 * which sections to return, and posts them with a timeout argument of 45. A txStatus of "0"
 * becomes IncorrectResponseStatusException with txMessage. A body missing otherList or
 * productService becomes NoDataException. Otherwise those two objects, plus extWarrantiesList when
 * present, are copied into ReturnData, which GetData returns. ReturnData stays empty until a Start
 * call succeeds.
 */
using CydaVia.Api.RepairProgress;
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Windows.Data.Json;

namespace CydaVia.Api.WarrantyExtend
{
    public class gsmProductInfoBySys : BaseApi
    {
        private const string ClassName = "gsmProductInfoBySys";
        JsonObject VoList = new JsonObject();
        private string Sn = "";
        private string LangCode = "";
        private string Option = "PRODUCT_SERVICE";
        private static List<string> AllOptions =new List<string>() { "GSM_ITEM" , "PRODUCT_SERVICE" , "EXT_WARRANTIES" , "CSC_WARRANTY" , "2ND_SO" , "1ST_SO" , "ADDITIONAL SPEC" , "KP_LIST" , "EXCHANGE_HISTORY" , "REPAIR_HISTORY" , "WIN8_INFO" , "WIN8_LOG" , "WTP_INFO" , "OTHER_INFO" };
        private string productServiceTag = "productService";
        private string extWarrantiesTag = "extWarrantiesList";
        private string otherListTag = "otherList";
        /// <summary>
        /// Filled only by Start after a successful reply.
        /// </summary>
        private JsonObject ReturnData = new JsonObject();
        public gsmProductInfoBySys(string sn, string langCode = "")
        {
            Sn = sn;
            LangCode = langCode;
        }
        public override string GetApiUrl()
        {
            string url = CountryParams.RegionCode.CurrentRegion.RmaURL + URLGetter.GetURL("URL_gsmProductInfo");
            return url;
        }
        public override object GetData()
        {
            return ReturnData;
        }
        /// <summary>
        /// The serial must have 10, 12 or 15 characters, all uppercase letters or digits.
        /// "ABC1234567" passes, while "abc1234567" or an 11-character value fails.
        /// </summary>
        private static bool IsValidSn(string sn)
        {
            if (false == string.IsNullOrWhiteSpace(sn))
            {
                if (10 == sn.Length || 12 == sn.Length || 15 == sn.Length)
                {
                    return Regex.IsMatch(sn, "^[A-Z0-9]+$");
                }
            }
            return false;

        }
        public override async Task Start()
        {
            try
            {
                // The same exception is thrown for any length or character failure, not only for
                // an empty serial.
                if (false == IsValidSn(Sn))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a IncorrectResponseStatusException", "PPID/SN format error", "Start");
                    throw new IncorrectResponseStatusException("0", "SN is empty");
                }

                FileLogger3.WriteApiLog("Begin gsmP", ClassName);
                // GetTxBody is also called again inside GetBody, so two separate but equal bodies
                // are built. Only the header work fetches a token.
                FileLogger3.WriteApiDebugLog("Will Send: " + GetTxBody().Stringify(), "Start");

                string url = GetApiUrl();
                // GetBody awaits a fresh token query, so every Start call fetches its own token.
                string body = await GetBody();
                JsonObject JsonResult = await PostHttpResponseJsonObj(url, "application/json", body, 45);
                // GetNamedObject throws if either section is missing, and the catch below logs and
                // rethrows that exception.
                JsonObject txHeader = JsonResult.GetNamedObject("txHeader");
                JsonObject txBody = JsonResult.GetNamedObject("txBody");
                String responseTxt = (txHeader.GetNamedString("txStatus"));
                FileLogger3.WriteApiLog("gsmP " + responseTxt, ClassName);
                // Only the status "0" is treated as a failure. Any other status goes on to the
                // body checks.
                if ("0".Equals(responseTxt))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a IncorrectResponseStatusException", "0", "Start");
                    throw new IncorrectResponseStatusException(responseTxt, txHeader.GetNamedString("txMessage"));
                }
                if (false == txBody.ContainsKey(otherListTag) ||  false == txBody.ContainsKey(productServiceTag))
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw a NoDataException", "0", "Start");
                    throw new NoDataException();
                }
                ReturnData.Add(otherListTag, txBody.GetNamedObject(otherListTag));
                ReturnData.Add(productServiceTag, txBody.GetNamedObject(productServiceTag));
                // extWarrantiesList is optional, so callers must check that key before reading it
                // from GetData.
                if (txBody.ContainsKey(extWarrantiesTag))
                {
                    ReturnData.Add(extWarrantiesTag, txBody.GetNamedObject(extWarrantiesTag));
                }

            }
            catch (Exception exc)
            {
                FileLogger3.WriteApiExceptionLog(exc, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, exc.Message, exc.StackTrace, "Start");
                throw exc;
            }
        }
        private async Task<JsonObject> GetTxHeader()
        {
            string tokenid = await ApiUtility.GetResults<string>(new ClientTokenQuery());
            JsonObject Header = new JsonObject();
            Header.Add("clientId", JsonValue.CreateStringValue("<SYS_CLIENT_ID>"));
            Header.Add("tokenId", JsonValue.CreateStringValue(tokenid));
            // The same token is sent as both tokenId and sessionId.
            Header.Add("sessionId", JsonValue.CreateStringValue(tokenid));
            Header.Add("funcId", JsonValue.CreateStringValue("WS-GsmInfoQuery-00002"));
            Header.Add("requestTime", JsonValue.CreateStringValue(""));

            return Header;

        }
        private JsonObject GetTxBody()
        {
            JsonObject body = new JsonObject();
            body.Add("serverId", JsonValue.CreateStringValue( ""));
            body.Add("productSn", JsonValue.CreateStringValue( Sn));
            body.Add("optionList", CreateOptionList());
            // A null or whitespace language code falls back to the current region's S4LangCode.
            if (string.IsNullOrWhiteSpace(LangCode))
            {
                body.Add("langCode", JsonValue.CreateStringValue(CountryParams.RegionCode.CurrentRegion.S4LangCode));
            }
            else
            {
                body.Add("langCode", JsonValue.CreateStringValue(LangCode));
            }
            return body;
        }
        /// <summary>
        /// Builds the optionList value as an object whose "option" key holds an array. The three
        /// wanted sections come first, marked "Y", followed by the eleven others marked "N", for 14
        /// entries in all. To request another section, move its name from NoOptions to YesOptions.
        /// </summary>
        private JsonObject CreateOptionList()
        {
            List<string> YesOptions = new List<string>();
            YesOptions.Add("PRODUCT_SERVICE");
            YesOptions.Add("EXT_WARRANTIES");
            YesOptions.Add("OTHER_INFO");

            List<string> NoOptions = new List<string>() { "GSM_ITEM", "CSC_WARRANTY", "2ND_SO", "1ST_SO", "ADDITIONAL SPEC", "KP_LIST", "EXCHANGE_HISTORY", "REPAIR_HISTORY", "WIN8_INFO", "WIN8_LOG", "WTP_INFO" };

            JsonArray OptionList = new JsonArray();
            foreach (string option in YesOptions)
            {
                JsonObject newOption = new JsonObject();
                newOption.Add("optionName", JsonValue.CreateStringValue(option));
                newOption.Add("optionValue", JsonValue.CreateStringValue("Y"));
                OptionList.Add(newOption);
            }
            foreach (string option in NoOptions)
            {
                JsonObject newOption = new JsonObject();
                newOption.Add("optionName", JsonValue.CreateStringValue(option));
                newOption.Add("optionValue", JsonValue.CreateStringValue("N"));
                OptionList.Add(newOption);
            }
            JsonObject option2 = new JsonObject();
            option2.Add("option", OptionList);
            return option2;
        }
        private async Task<string> GetBody()
        {
            JsonObject Jobj = new JsonObject();
            Jobj.Add("txHeader", await GetTxHeader());
            Jobj.Add("txBody", GetTxBody());
            return Jobj.Stringify();
        }
    }
}
