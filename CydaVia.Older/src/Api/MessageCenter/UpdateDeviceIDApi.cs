/*
 * Tells the message-center server to replace one push device id with another. The constructor
 * stores both ids, and Start posts them with the app id and key as a form-encoded body and checks
 * the response code. Unlike the tracking calls, failures are rethrown, so callers must handle
 * DeviceIdNotFoundException, IncorrectResponseStatusException and any other exception from the
 * post.
 */
using CydaVia.Api.MemberCenter;
using CydaVia.Api.PushNotification;
using CydaVia.Params;
using System;
using System.Collections.Generic;
using Windows.Data.Json;

namespace CydaVia.Api.MessageCenter
{
    public class UpdateDeviceIDApi : BaseApi
    {
        //vars
        private const string className = "UpdateDeviceIDApi";
        private string OldDeviceId;
        private string NewDeviceId;

        public UpdateDeviceIDApi(string oldId, string newId)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, ".ctor");
            OldDeviceId = oldId;
            NewDeviceId = newId;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, ".ctor");
        }

        public override async System.Threading.Tasks.Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
            try
            {
                // Passes 30 as the last argument, where the register and tracking calls pass 10.
                JsonObject jObject = await this.PostHttpResponseJsonObj(GetApiUrl(), "application/x-www-form-urlencoded", GetParamsString(), 30);
                string code = jObject.GetNamedString("code");
                MetroEventSource.Log.FunctionInner(className, "jObject=" + jObject.ToString(), "Start");
                // "0000" returns normally. "0002" raises DeviceIdNotFoundException and any other
                // code raises IncorrectResponseStatusException, each with the server's text.
                switch (code)
                {
                    case "0000":
                        break;
                    case "0002":
                        {
                            MetroEventSource.Log.FunctionInner(className, jObject.GetNamedString("code") + ": " + jObject.GetNamedString("text"), "Start");
                            throw new DeviceIdNotFoundException(code, jObject.GetNamedString("text"));
                        }
                    default:
                        {
                            MetroEventSource.Log.FunctionInner(className, jObject.GetNamedString("code") + ": " + jObject.GetNamedString("text"), "Start");
                            MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", "", "Start");
                            throw new IncorrectResponseStatusException(code, jObject.GetNamedString("text"));
                        }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and rethrown, so the response exceptions above also
                // reach the caller.
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Start");
                throw ex;
            }
        }

        public override string GetApiUrl()
        {
            // Unlike the other message-center URLs, this one comes from its own key and takes the
            // dev flag and the version as format arguments 0 and 1.
            return string.Format(URLGetter.GetURL("URL_MC_UpdateDeviceIDApi"), MSGSetting.MSG_isDev, MSGSetting.MSG_Version);
        }

        public override object GetData()
        {
            return null;
        }

        private string GetParamsString()
        {
            var paramsDictionary = new Dictionary<string, string>();
            paramsDictionary.Add("device", "03");
            // The old id is sent as device_id and the new id as new_device_id, and neither is
            // checked for null or blank.
            paramsDictionary.Add("device_id", OldDeviceId);
            paramsDictionary.Add("new_device_id", NewDeviceId);
            paramsDictionary.Add("AppID", GetMsgAppId());
            paramsDictionary.Add("AppKey", GetMsgAppKey());

            string paramStr = this.GetNewURLWithParams(paramsDictionary, "");
            return paramStr;
        }
    }
}
