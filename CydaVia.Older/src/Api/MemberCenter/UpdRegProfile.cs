/*
 * Two SOAP calls that update member records, using the same api identifier, endpoint and body
 * template as the login request. One changes the password, the other sends caller-supplied profile
 * JSON. UpdateMemberPasswordApi rebuilds the member's record from LoginData, overrides passwd and
 * adds the current ticket. UpdRegProfile sends the given object as is, converting a Newtonsoft
 * JObject first. In both, ResultCode 0 throws an IncorrectResponseStatusException, any other code
 * counts as success, and GetData returns null.
 */
using CydaVia.Params;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Windows.Data.Json;
using System.Xml.Linq;
using Windows.Foundation;
using Win32Utils;

namespace CydaVia.Api.MemberCenter
{
    public class UpdateMemberPasswordApi : BaseApi
    {
        /// <summary>
        /// Payload built once in the constructor from LoginData, so it reflects the login state at
        /// construction time.
        /// </summary>
        private JsonObject mJson;
        private const string apiID = "w000000018";
        private const string ClassName = "UpdateMemberPasswordApi";

        public UpdateMemberPasswordApi(string NewPassword)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            mJson = FindMemberData();
            // SetNamedValue replaces any passwd already copied from LoginData rather than adding a
            // second key.
            mJson.SetNamedValue("passwd", JsonValue.CreateStringValue(NewPassword));
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        /// <summary>
        /// Copies every LoginData dictionary entry except it_level and entries whose value is null,
        /// empty or the literal text error, then sets Ticket. Example: name A, phone empty,
        /// it_level 3 gives only name A plus Ticket.
        /// </summary>
        private JsonObject FindMemberData()
        {
            JsonObject newJson = new JsonObject();
            foreach (KeyValuePair<string,string> pair in LoginData.GetInstance().GetDictionary())
            {
                if (!string.IsNullOrEmpty(pair.Value) && pair.Value != "error" && pair.Key!= "it_level")
                {
                    newJson.SetNamedValue(pair.Key, JsonValue.CreateStringValue(pair.Value));
                }
            }
            // Set after the loop, so the Ticket property overrides any Ticket entry copied from
            // the dictionary.
            newJson.SetNamedValue("Ticket", JsonValue.CreateStringValue(LoginData.GetInstance().Ticket));
            return newJson;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                string sbody = String.Format(URLGetter.GetURL("URL_SSOLoginAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", sbody);
                XNamespace cs = "http://www.briveria.com/";

                // Only code 0 is a failure here. The first ResultCode anywhere in the response is
                // used, and a missing one makes First throw into the catch.
                if (dataXml.Descendants(cs + "ResultCode").First().Value == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(dataXml.Descendants(cs + "ResultCode").First().Value, dataXml.Descendants(cs + "ResultDesc").First().Value);
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "UpdateMemberPasswordApi :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL");
        }

        public override object GetData()
        {
            // Nothing is returned. Success is signalled only by Start finishing without an
            // exception.
            return null;
        }
    }

    public class UpdRegProfile : BaseApi
    {
        private JsonObject mJson;
        private const string apiID = "w000000018";
        private const string ClassName = "UpdRegProfile";

        public UpdRegProfile(JsonObject obj)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            mJson = obj;
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        /// <summary>
        /// Overload for Newtonsoft JObject input. JsonUtils.FromNtObject converts it to the
        /// Windows.Data.Json form that Stringify is called on.
        /// </summary>
        public UpdRegProfile(JObject obj)
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, ".ctor");
            mJson = JsonUtils.FromNtObject(obj);
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.Out, ".ctor");
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(ClassName, InAndOut.In, "Start");
            try
            {
                string sbody = String.Format(URLGetter.GetURL("URL_SSOLoginAPIBody"), GetMsgAppId(), GetMsgAppKey(), apiID, BaseApi.XmlEscape(mJson.Stringify()));

                XElement dataXml = await PostSoapResponseMessage(GetApiUrl(), "application/soap+xml", sbody);
                XNamespace cs = "http://www.briveria.com/";

                // Same rule as the password update: 0 throws and every other code is success.
                if (dataXml.Descendants(cs + "ResultCode").First().Value == "0")
                {
                    MetroEventSource.Log.FunctionException(ClassName, "throw an IncorrectResponseStatusException", "", "Start");
                    throw new IncorrectResponseStatusException(dataXml.Descendants(cs + "ResultCode").First().Value, dataXml.Descendants(cs + "ResultDesc").First().Value);
                }
            }
            catch (Exception e)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "UpdRegProfile :" + e.Message + ", " + e.StackTrace);
                MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "Start");
                throw e;
            }
        }

        public override string GetApiUrl()
        {
            return string.Format(CountryParams.RegionCode.CurrentRegion.AccountURL, MSGSetting.MSG_isDev) + URLGetter.GetURL("URL_SSOLoginURL");
        }

        public override object GetData()
        {
            return null;
        }
    }
}
