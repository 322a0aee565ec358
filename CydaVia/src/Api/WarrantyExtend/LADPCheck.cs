/*
 * Checks one serial number against a remote service. The constructor builds the whole request
 * once: a transaction header with an account and password taken from ApiUtility, and a one-element
 * data array holding the serial and the request type "USADP". Start posts that request and picks
 * the first body entry whose SerialNO equals the serial. It then maps the entry's ResultCode: 35
 * stores the entry for GetData, 31 or 32 throws NoDataException, 33, 34 or 88 throws
 * IncorrectResponseStatusException, and any other code throws a plain Exception. If no entry
 * matches, or the match has no ResultCode, Start returns normally and GetData still returns an
 * empty object.
 */
using CydaVia.Params;
using CydaVia.Utils;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;
using Windows.Storage;

namespace CydaVia.Api.WarrantyExtend
{
    public class LADPCheck : BaseApi
    {
        private const string ClassName = "LADPCheck";
        private const bool isDebug = false;
        #region Secret
        private const string ApiSecret = "<LADP_API_SECRET>";
        #endregion
        #region Fields
        /// <summary>
        /// This is the request payload. It is built once in the constructor and reused unchanged by
        /// every Start call.
        /// </summary>
        JsonObject jObject = new JsonObject();
        /// <summary>
        /// data starts as an empty object and is replaced only on result code 35, so callers can
        /// tell success by checking whether it has keys.
        /// </summary>
        JsonObject data = new JsonObject();
        string m_SerialNo = string.Empty;
        string Account = string.Empty;
        string Password = string.Empty;
        #endregion
        #region Construtor
        public LADPCheck(string serialNo) : base()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            m_SerialNo = serialNo;

            JsonArray jArray = new JsonArray();

            JsonObject LADPCheckData = new JsonObject();
            LADPCheckData.Add("SerialNO", JsonValue.CreateStringValue(m_SerialNo));
            LADPCheckData.Add("RequestType", JsonValue.CreateStringValue("USADP"));
            jArray.Add(LADPCheckData);

            // GetHeaderObj also fills the Account and Password fields as a side effect, so both
            // are set once the constructor finishes.
            jObject.Add("transactionHeader", GetHeaderObj());
            jObject.Add("data", jArray);

            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }
        #endregion

        #region override method
        public override string GetApiUrl()
        {
            return CountryParams.RegionCode.CurrentRegion.MiddleGroundApiURL + "/wep/json/doLADPCheck";
        }

        public override object GetData()
        {
            return data;
        }
        #endregion
        #region Private Methods
        private JsonObject GetHeaderObj()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "GetHeaderObj");

            // The pair's Key is used as the account and its Value as the password.
            KeyValuePair<string, string> apiSecret = ApiUtility.GetApiSecret(ClassName, ApiSecret);
            Account = apiSecret.Key;
            Password = apiSecret.Value;

            JsonObject jObj = new JsonObject();
            jObj.Add("account", JsonValue.CreateStringValue(Account));
            jObj.Add("password", JsonValue.CreateStringValue(Password));
            jObj.Add("clientCode", JsonValue.CreateStringValue("MM"));
            jObj.Add("clientId", JsonValue.CreateStringValue("<CLIENT_ID>"));
            jObj.Add("siteId", JsonValue.CreateStringValue("WEP01"));
            jObj.Add("isoCountry", JsonValue.CreateStringValue("TW"));
            jObj.Add("testMode", JsonValue.CreateStringValue("N"));

            MetroEventSource.Log.FunctionReturn(ClassName, 0, "GetHeaderObj");
            return jObj;
        }
        #endregion

        #region override Methods
        public override async Task Start()
        {
            try
            {
                var jsonResponseObj = await PostHttpResponseJsonObj(GetApiUrl(), "application/json", jObject.Stringify(), 15);
                // JObj starts empty, so if no body entry matches, the ResultCode check below fails
                // and no exception is raised.
                JsonObject JObj = new JsonObject();

                // GetNamedBoolean throws if "success" is missing or is not a boolean. That
                // exception is caught below, logged and rethrown.
                if (jsonResponseObj.GetNamedBoolean("success"))
                {
                    // A missing "body" becomes an empty array, so the loop does not run and the
                    // call ends without data.
                    var bodyArray = jsonResponseObj.GetNamedArray("body", new JsonArray());
                    // Entries that are not objects or that lack SerialNO are skipped. The
                    // comparison is ordinal and case-sensitive, and the first match ends the
                    // search.
                    for (int i = 0; i < bodyArray.Count; i++)
                    {
                        if (bodyArray[i].ValueType == JsonValueType.Object)
                        {
                            var obj = bodyArray[i].GetObject();
                            if (obj.ContainsKey("SerialNO"))
                            {
                                if (m_SerialNo.Equals(obj.GetNamedString("SerialNO")))
                                {
                                    JObj = obj;
                                    break;
                                }
                            }
                        }
                    }
                    if (JObj.ContainsKey("ResultCode"))
                    {
                        var resultCode = JObj.GetNamedString("ResultCode");
                        switch (resultCode)
                        {
                            // Codes 31 and 32 mean the product cannot be bought. They surface as
                            // NoDataException, carrying ResultDesc as the message.
                            case "31":
                            case "32":
                                MetroEventSource.Log.FunctionException(ClassName, "Can not buy WEP", "", "Start");
                                throw new NoDataException(JObj.GetNamedString("ResultDesc"));

                            case "88":
                            case "33":
                            case "34":
                                MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                                throw new IncorrectResponseStatusException(resultCode, JObj.GetNamedString("ResultDesc"));

                            // Code 35 is the only success result. Its whole entry becomes the
                            // value returned by GetData.
                            case "35":
                                data = JObj;
                                break;

                            // Codes not listed above are treated as errors. "Unknown error" is
                            // used when the entry has no ResultDesc.
                            default:
                                string msg = JObj.ContainsKey("ResultDesc") ? JObj.GetNamedString("ResultDesc") : "Unknown error";
                                throw new Exception(msg);
                        }

                    }
                }
                else
                {
                    throw new IncorrectResponseStatusException("-1", "LADPCheck Error: success is false");
                }

            }
            catch (Exception exc)
            {
                // Every exception thrown above passes through here, including the deliberate
                // result-code ones, and is logged before being rethrown.
                CydaVia.Utils.FileLogger3.WriteApiExceptionLog(exc, ClassName, "Start");
                MetroEventSource.Log.FunctionException(ClassName, exc.Message, exc.StackTrace, "Start");
                throw exc;
            }

        }

        #endregion

    }
}
