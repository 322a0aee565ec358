/*
 * Sends one request to an app service in the same package and returns the response only when every
 * check passes. It opens a connection and builds a ValueSet from the command. The reply is then
 * checked in three steps: the transport status, a non-null message, and a "Status" entry equal to
 * "OK". A failed step or a thrown exception is logged and becomes null, so callers test for null
 * instead of catching exceptions.
 */
using System;
using System.Threading.Tasks;
using Windows.ApplicationModel;
using Windows.ApplicationModel.AppService;
using Windows.Foundation.Collections;

namespace CydaVia
{
    public class AppServiceManager
    {
        private const string ClassName = "CydaVia:AppServiceManager";

        /// <summary>
        /// Send Request to RememberMe AppService
        /// </summary>
        /// <param name="command">SaveInfo, GetInfo, ClearInfo</param>
        /// <param name="cusid">CUSID</param>
        /// <param name="toekn">token</param>
        /// <returns>
        /// SaveInfo Message status="SUCCESS"
        /// GetInfo Message user{CUSID="", token=""}
        /// ClearInfo Message status="SUCCESS"
        /// </returns>
        public static async Task<AppServiceResponse> SendRequestToRememberMeAppService(string command, string cusid, string toekn)
        {
            // The using block disposes the connection on every exit path, including the early null
            // returns.
            using (AppServiceConnection ASConnection = new AppServiceConnection())
            {
                try
                {
                    // Uses the running app's own package family, so the named service must be
                    // declared in this package.
                    ASConnection.PackageFamilyName = Package.Current.Id.FamilyName;
                    ASConnection.AppServiceName = "LorneTorService.RememberMeService";

                    await ASConnection.OpenAsync();

                    var message = new ValueSet();
                    // An unrecognised command matches no case, and the empty ValueSet is sent
                    // anyway.
                    switch (command)
                    {
                        // Only SaveInfo carries the CUSID and token; GetInfo and ClearInfo send
                        // just the command name.
                        case "SaveInfo":
                            message.Add("Command", command);
                            message.Add("CUSID", cusid);
                            message.Add("Token", toekn);
                            break;
                        case "GetInfo":
                            message.Add("Command", command);
                            break;
                        case "ClearInfo":
                            message.Add("Command", command);
                            break;
                    }
                    var response = await ASConnection.SendMessageAsync(message);

                    if (response.Status != AppServiceResponseStatus.Success)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "AppServiceResponseStatus not success", "SendRequestToRememberMeAppService");
                        return null;
                    }

                    if (response.Message == null)
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "response.Message is null", "SendRequestToRememberMeAppService");
                        return null;
                    }

                    // The cast assumes a "Status" entry exists and holds a string. A missing key
                    // throws, and the catch below turns that into a null result.
                    if ((string)response.Message["Status"] != "OK")
                    {
                        MetroEventSource.Log.FunctionInner(ClassName, "response.Message Status is " + (string)response.Message["Status"], "SendRequestToRememberMeAppService");
                        return null;
                    }

                    return response;
                }
                catch (Exception e)
                {
                    MetroEventSource.Log.FunctionException(ClassName, e.Message, e.StackTrace, "SendRequestToRememberMeAppService");
                }
                return null;
            }
        }
    }
}
