/*
 * Keeps a lazily created single instance that asks the API layer for the registration state of a
 * serial number and stores a product name and serial number in a SnData container of local app
 * settings. WaitForWin32 polls every 100 ms until a one-shot 2-second timer cancels the shared
 * token source, then returns deviceSn if set, or else the SnData value under the given key.
 * Nothing here recreates the token source, so once it has been cancelled, later waits return on
 * their first check.
 */
using System;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.ProductRegistration;
using System.Threading;
using Windows.Storage;
using System.Threading.Tasks;

namespace LorneTor.TaldeNoModuleUtils
{
    class SerialNumberUtils
    {
        ApplicationDataContainer localsettings = ApplicationData.Current.LocalSettings;
        public CancellationTokenSource cancellationToken = new CancellationTokenSource();
        private static SerialNumberUtils serialNumberUtils;
        /// <summary>
        /// When non-empty at the moment the wait ends, this takes precedence over the stored SnData
        /// value.
        /// </summary>
        public string deviceSn;
        Timer timer;
        private const string className = "SerialNumberUtils";
        /// <summary>
        /// The first call creates the instance and later calls return that same object.
        /// </summary>
        public static SerialNumberUtils GetInstance()
        {
            if (serialNumberUtils == null)
            {
                serialNumberUtils = new SerialNumberUtils();
            }
            return serialNumberUtils;
        }

        public async Task<DeviceRegistrationState> GetSnRegState(string sn)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetSnRegState");
            try
            {
                // A null or empty serial skips the API call and falls through to Others, the same
                // result as a failed call.
                if (!string.IsNullOrEmpty(sn))
                {
                    MetroEventSource.Log.FunctionReturn(className, 0, "GetSnRegState");
                    return await ApiUtility.GetResults<DeviceRegistrationState>(new GetRegisterInformationApi(sn));
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "GetSnRegState");
                MetroEventSource.Log.FunctionReturn(className, 1, "GetSnRegState");
            }


            return DeviceRegistrationState.Others;
        }

        private async Task<string> GetSnDataFromWin32(string key)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetSnDataFromWin32");
            MetroEventSource.Log.FunctionReturn(className, 1, "GetSnDataFromWin32");
            return "";
        }

        private void timerCallback(Object state)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In , "timerCallback");
            cancellationToken.Cancel();
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "timerCallback");
        }

        private async Task<string> WaitForWin32(string key)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "WaitForWin32");
            try
            {
                // Due in 2000 ms with period -1, so the callback fires once; it is the only code
                // here that cancels the token, which is what ends the polling loop below.
                timer = new Timer(timerCallback, null, 2000, -1);
                while (true)
                {
                    if (cancellationToken.Token.IsCancellationRequested)
                    {
                        MetroEventSource.Log.FunctionInner(className, "IsCancellationRequested", "WaitForWin32");
                        if (string.IsNullOrEmpty(deviceSn))
                        {
                            // A SnData container without the given key makes this line throw, and
                            // the catch below turns that into an empty result.
                            if ((localsettings.Containers.ContainsKey("SnData")) && (!string.IsNullOrEmpty(localsettings.Containers["SnData"].Values[key].ToString())))
                            {
                                MetroEventSource.Log.FunctionInner(className, "get sn data success", "WaitForWin32");
                                MetroEventSource.Log.FunctionInner(className, "SnData = " + localsettings.Containers["SnData"].Values[key].ToString(), "WaitForWin32");
                                MetroEventSource.Log.FunctionReturn(className, 0, "WaitForWin32");
                                return localsettings.Containers["SnData"].Values[key].ToString();
                            }
                            else
                            {
                                return string.Empty;
                            }
                        }
                        else
                        {
                            return deviceSn;
                        }
                    }
                    else
                    {
                        // With a 100 ms interval, the 2-second timer allows roughly 20 checks
                        // before the result is read.
                        await Task.Delay(100);
                    }
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "WaitForWin32");
            }
            MetroEventSource.Log.FunctionReturn(className, 1, "WaitForWin32");
            return "";
        }

        /// <summary>
        /// Creates the SnData container on first use, then overwrites ProductName and SerialNumber;
        /// WaitForWin32 reads the same container by the caller's key, so passing "SerialNumber"
        /// there returns the serial saved here.
        /// </summary>
        public void SaveSnData(string productName, string sn)
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "SaveSnData");
            if(!localsettings.Containers.ContainsKey("SnData"))
            {
                localsettings.CreateContainer("SnData", ApplicationDataCreateDisposition.Always);
            }

            localsettings.Containers["SnData"].Values["ProductName"] = productName;
            localsettings.Containers["SnData"].Values["SerialNumber"] = sn;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "SaveSnData");
        }


    }
}
