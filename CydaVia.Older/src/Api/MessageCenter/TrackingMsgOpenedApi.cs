/*
 * Reports to the message-center tracking endpoint that a message was opened. The constructor
 * stores the message id, and Start posts a form-encoded body holding the push device id from local
 * settings, the event name, the message id and the app id and key. Start never throws to its
 * caller: a code other than "0000" and any exception are only logged.
 */
using CydaVia.Params;
using System;
using System.Collections.Generic;
using Windows.Data.Json;
using Windows.Storage;

namespace CydaVia.Api.MessageCenter
{
    /// <summary>
    ///     Client call tracking event to server.
    /// </summary>
    public class TrackingMsgOpenedApi : BaseApi
    {
        //consts
        private const string ApiEvent = "opened";
        private const string className = "TrackingMsgOpenedApi";
        //variables
        private string msgId;

        public TrackingMsgOpenedApi(string msgId)
        {
            this.msgId = msgId;
        }

        public override string GetApiUrl()
        {
            // This class uses the same tracking URL as TrackingMsgReceivedApi, and only the event
            // parameter tells the two reports apart.
            return string.Format(URLGetter.GetURL(MSGSetting.isDev ? "URL_MC_MessageCenter_Base_Dev" : "URL_MC_MessageCenter_Base"), MSGSetting.MSG_Version) + "/tracking";
        }

        public override object GetData()
        {
            return null;
        }

        public override async System.Threading.Tasks.Task Start()
        {
            try
            {
                // The parameter string is built synchronously inside this call, so a failure there
                // also lands in the catch below.
                JsonObject jObject = await this.PostHttpResponseJsonObj(this.GetApiUrl(), "application/x-www-form-urlencoded", GetParamsString(), 10);
                string code = jObject.GetNamedString("code");
                MetroEventSource.Log.FunctionInner(className, "jObject=" + jObject.ToString(), "Start");

                // Any code other than "0000" ends the call after logging, with no retry and no
                // exception raised.
                if (!code.Equals("0000"))
                {
                    MetroEventSource.Log.FunctionInner(className, jObject.GetNamedString("code") + ": " + jObject.GetNamedString("text"), "Start");
                    await FileLogger.WriteLogAsync(FileLogger.Module_Api, "GetMessageCountApi : throw an IncorrectResponseStatusException");
                    MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", "", "Start");
                    return;
                }
                MetroEventSource.Log.FunctionInner(className, "Success", "Start");
            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "MessageCenterApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Start");
            }
        }

        private string GetParamsString()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetParamsString");
            Dictionary<string, string> param = new Dictionary<string, string>();
            // Null when PushDeviceId was never stored or holds another type, and it is still added
            // to the parameters.
            var pushDeviceId = ApplicationData.Current.LocalSettings.Values["PushDeviceId"] as String;
            //MC parameters
            param.Add("device", "03");//type
            param.Add("device_type", "");//model
            param.Add("device_id", pushDeviceId);
            // ApiEvent is "opened", and it is the only parameter that differs from the received
            // report.
            param.Add("event", ApiEvent);
            param.Add("message_id", this.msgId);
            param.Add("AppID", GetMsgAppId());
            param.Add("AppKey", GetMsgAppKey());

            string paramStr = this.GetNewURLWithParams(param, "");
            MetroEventSource.Log.FunctionReturn(className, 0, "GetParamsString");
            return paramStr;
        }
    }
}
