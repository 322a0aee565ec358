/*
 * Registers this device and the logged-in member with the message-center server. Start checks for
 * internet access, builds a form-encoded body through GetParamsString and posts it to the register
 * URL. GetParamsString asks for the current push id, compares it with the id stored under
 * PushDeviceId, and calls GetDeviceField for a JSON string of device details. GetDeviceField reads
 * cached details from local settings, fills blank ones from the device utilities and writes all
 * six back, so later registrations reuse them. The notification choice comes from a constructor
 * and is sent only when known.
 */
using CydaVia.Api.HardwareInfo;
using CydaVia.Api.MemberCenter;
using CydaVia.Api.PushNotification;
using CydaVia.Params;
using System;
using Windows.Data.Json;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.System;

namespace CydaVia.Api.MessageCenter
{
    public class RegisterAccountApi : BaseApi
    {
        private const string className = "RegisterAccountApi";
        /// <summary>
        /// Holds "1", "0" or null, and null means the notification parameter is left out of the
        /// request.
        /// </summary>
        private string receiveNotifySwitch;
        private const string Notify_ON = "1";
        private const string Notify_OFF = "0";
        /// <summary>
        /// These six fields are filled by GetCachedDeviceInfo and GetDeviceField and written out by
        /// RecordDeviceInfo under local-settings keys of the same names.
        /// </summary>
        private string AppVersion;
        private string DeviceArch;
        private string DeviceManufacturer;
        private string DeviceModel;
        private string DeviceCategory;
        private string WindowsVersion;
        //variables
        ApplicationDataContainer localsettings = ApplicationData.Current.LocalSettings;

        /// <summary>
        /// Takes the notification choice from the stored GDPRPPResult flag, and with no such key
        /// the choice is unknown and not sent. The stored value must be a bool, or the cast throws.
        /// </summary>
        public RegisterAccountApi()
        {
            if (ApplicationData.Current.LocalSettings.Values.ContainsKey("GDPRPPResult"))
            {
                if ((bool)ApplicationData.Current.LocalSettings.Values["GDPRPPResult"])
                {
                    this.receiveNotifySwitch = Notify_ON;
                }
                else
                {
                    this.receiveNotifySwitch = Notify_OFF;
                }
            }
            else
            {
                this.receiveNotifySwitch = null;
            }
        }

        /// <summary>
        /// 調用此建構子使用者的選項會被註冊到Server上
        /// </summary>
        /// <param name="receiveNotify"></param>
        public RegisterAccountApi(bool receiveNotify)
        {
            // This constructor always sends an explicit choice: true gives "1" and false gives
            // "0".
            this.receiveNotifySwitch = receiveNotify ? Notify_ON : Notify_OFF;
        }

        /// <returns>Api URL</returns>
        public override string GetApiUrl()
        {
            // The dev flag picks which base URL key to use, its format placeholder takes the
            // message version, and "/register" is appended.
            return string.Format(URLGetter.GetURL(MSGSetting.isDev ? "URL_MC_MessageCenter_Base_Dev" : "URL_MC_MessageCenter_Base"), MSGSetting.MSG_Version) + "/register";
        }

        public override object GetData()
        {
            return null;
        }

        public override async System.Threading.Tasks.Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
            try
            {
                ConnectionProfile InternetConnectionProfile = NetworkInformation.GetInternetConnectionProfile();
                // A missing profile or any level below full internet access stops the call before
                // anything is sent. The plain Exception goes to the catch below, which logs it and
                // rethrows.
                if (InternetConnectionProfile == null || InternetConnectionProfile.GetNetworkConnectivityLevel() != NetworkConnectivityLevel.InternetAccess)
                {
                    MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
                    throw new Exception();
                }
                string apiUrl = this.GetApiUrl();
                // The body is built here because building it awaits the push id and the device
                // details.
                string paramsStr = await this.GetParamsString();
                JsonObject jObject = await this.PostHttpResponseJsonObj(apiUrl, "application/x-www-form-urlencoded", paramsStr, 10);
                string code = jObject.GetNamedString("code");
                MetroEventSource.Log.FunctionInner(className, "jObject=" + jObject.ToString(), "Start");
                // "0000" is the only code that returns normally. "0002" raises
                // DeviceIdNotFoundException and every other code raises
                // IncorrectResponseStatusException, both carrying the server's text.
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
                            await FileLogger.WriteLogAsync(FileLogger.Module_Api, "RegisterAccountApi : throw an IncorrectResponseStatusException");
                            MetroEventSource.Log.FunctionInner(className, jObject.GetNamedString("code") + ": " + jObject.GetNamedString("text"), "Start");
                            MetroEventSource.Log.FunctionException(className, "throw an IncorrectResponseStatusException", "", "Start");
                            throw new IncorrectResponseStatusException(code, jObject.GetNamedString("text"));
                        }
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the response exceptions above, is logged to file and to
                // the event source and then rethrown to the caller.
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "RegisterAccountApi :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "Start");
                throw ex;

            }

        }

        private async System.Threading.Tasks.Task<string> GetParamsString()
        {
            System.Collections.Generic.Dictionary<string, string> dictionary = new System.Collections.Generic.Dictionary<string, string>();
            // The as cast yields null when the key is absent or holds another type, and then no
            // original_device_id is sent.
            string oldDeviceId = ApplicationData.Current.LocalSettings.Values["PushDeviceId"] as string;
            string newDeviceId = await ApiUtility.GetResults<string>(new GetPushNotificationIdApi(true));
            dictionary.Add("device", "03");
            dictionary.Add("device_type", "");
            dictionary.Add("device_id", newDeviceId);
            // The previous id is sent only when one was stored and it differs from the new one. A
            // stored "A" with a new "B" adds original_device_id=A, while equal ids add nothing.
            if (!string.IsNullOrWhiteSpace(oldDeviceId) && !oldDeviceId.Equals(newDeviceId))
            {
                dictionary.Add("original_device_id", oldDeviceId);
            }
            dictionary.Add("APP_Name", "TaldeNo");
            dictionary.Add("cusid", LoginData.GetInstance().CusID);
            dictionary.Add("Ticket", LoginData.GetInstance().Ticket);
            dictionary.Add("lang", CountryParams.RegionCode.CurrentRegion.BRIVERIAMessage);
            dictionary.Add("AppID", GetMsgAppId());
            dictionary.Add("AppKey", GetMsgAppKey());
            // The same old and new ids are passed on so the fields JSON can carry
            // original_device_id as well.
            string deviceField = await this.GetDeviceField(oldDeviceId, newDeviceId);
            dictionary.Add("fields", deviceField);
            if (!string.IsNullOrEmpty(this.receiveNotifySwitch))
            {
                dictionary.Add("notification", this.receiveNotifySwitch);
            }
            // The returned string is posted as the form-encoded body in Start.
            return this.GetNewURLWithParams(dictionary, "");
        }

        /// <summary>
        /// Writes the six current device values to local settings, replacing what was cached.
        /// GetDeviceField calls it after filling any blanks.
        /// </summary>
        public void RecordDeviceInfo()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "RecordDeviceInfo");
            localsettings.Values["AppVersion"] = AppVersion;
            localsettings.Values["DeviceArch"] = DeviceArch;
            localsettings.Values["DeviceManufacturer"] = DeviceManufacturer;
            localsettings.Values["DeviceModel"] = DeviceModel;
            localsettings.Values["DeviceCategory"] = DeviceCategory;
            localsettings.Values["WindowsVersion"] = WindowsVersion;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "RecordDeviceInfo");
        }

        /// <summary>
        /// Loads the six cached values. A missing key or a non-string value leaves the field null,
        /// which GetDeviceField treats as blank and fetches again.
        /// </summary>
        private void GetCachedDeviceInfo()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "GetCachedDeviceInfo");
            //get cached info
            AppVersion = localsettings.Values["AppVersion"] as string;
            DeviceArch = localsettings.Values["DeviceArch"] as string;
            DeviceManufacturer = localsettings.Values["DeviceManufacturer"] as string;
            DeviceModel = localsettings.Values["DeviceModel"] as string;
            DeviceCategory = localsettings.Values["DeviceCategory"] as string;
            WindowsVersion = localsettings.Values["WindowsVersion"] as string;
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "GetCachedDeviceInfo");
        }

        /// <summary>
        /// Returns the device details as a JSON string for the fields parameter. Any exception is
        /// logged and swallowed, so the caller gets whatever members were added before the failure,
        /// down to "{}" if none were.
        /// </summary>
        public async System.Threading.Tasks.Task<string> GetDeviceField(string OldDeviceId, string NewDeviceId)
        {
            JsonObject jsonObject = new JsonObject();
            try
            {
                GetCachedDeviceInfo();
                // Each value is fetched only when the cache left it blank, so a stored value wins
                // over the live one. A cached AppVersion, for example, is reused even after the
                // app version changes.
                if (string.IsNullOrWhiteSpace(AppVersion))
                {
                    AppVersion = SystemInfoUtil.GetAppVersion();
                }
                if (string.IsNullOrWhiteSpace(DeviceArch))
                {
                    var type = typeof(ProcessorArchitecture);
                    var architecture = await DeviceInfoUtil.GetProcessorArchitectureAsync();
                    // Stores the enum member name of the reported architecture rather than its
                    // number.
                    DeviceArch = Enum.GetName(type, architecture);
                }
                if (string.IsNullOrWhiteSpace(DeviceManufacturer))
                {
                    DeviceManufacturer = await DeviceInfoUtil.GetDeviceManufacturerAsync();

                }
                if (string.IsNullOrWhiteSpace(DeviceModel))
                {
                    DeviceModel = DeviceInfoUtil.GetDeviceModelAsync();
                }
                if (string.IsNullOrWhiteSpace(DeviceCategory))
                {
                    DeviceCategory = await DeviceInfoUtil.GetDeviceCategoryAsync();
                }
                if (string.IsNullOrWhiteSpace(WindowsVersion))
                {
                    WindowsVersion = await DeviceInfoUtil.GetWindowsVersionAsync();
                }
                // This runs before the JSON is built, so the cache is written even if a later step
                // throws.
                RecordDeviceInfo();

                MetroEventSource.Log.FunctionInner(className, "appVersion = " + AppVersion, "GetDeviceField");
                MetroEventSource.Log.FunctionInner(className, "deviceArch = " + DeviceArch, "GetDeviceField");
                MetroEventSource.Log.FunctionInner(className, "deviceManufacturer = " + DeviceManufacturer, "GetDeviceField");
                MetroEventSource.Log.FunctionInner(className, "deviceModel = " + DeviceModel, "GetDeviceField");
                MetroEventSource.Log.FunctionInner(className, "deviceCategory = " + DeviceCategory, "GetDeviceField");
                MetroEventSource.Log.FunctionInner(className, "windowsVersion = " + WindowsVersion, "GetDeviceField");
                jsonObject.Add("APPversion", JsonValue.CreateStringValue(AppVersion));
                jsonObject.Add("ARCHITECTURE", JsonValue.CreateStringValue(DeviceArch));
                jsonObject.Add("MANUFACTURER", JsonValue.CreateStringValue(DeviceManufacturer));
                jsonObject.Add("MODEL", JsonValue.CreateStringValue(DeviceModel));
                jsonObject.Add("CATEGORY", JsonValue.CreateStringValue(DeviceCategory));
                jsonObject.Add("WindowsVersion", JsonValue.CreateStringValue(WindowsVersion));
                // Follows the same rule as GetParamsString: the old id is included only when one
                // was stored and it differs from the new one.
                if (!string.IsNullOrWhiteSpace(OldDeviceId) && !OldDeviceId.Equals(NewDeviceId))
                {
                    jsonObject.Add("original_device_id", JsonValue.CreateStringValue(OldDeviceId));
                }

                // Serial always appears in the JSON. It holds the stored serial only when the key
                // exists and the GDPRPP21Years flag is true, and otherwise an empty string, which
                // is also used when the stored serial is blank.
                if (ApplicationData.Current.LocalSettings.Values.ContainsKey("SerialNumber") && CheckIfPPAgreeAnd21Years())
                {
                    var strSerialNumber = ApplicationData.Current.LocalSettings.Values["SerialNumber"] as string;
                    jsonObject.Add("Serial", JsonValue.CreateStringValue(!string.IsNullOrWhiteSpace(strSerialNumber) ? strSerialNumber : ""));
                }
                else
                {
                    jsonObject.Add("Serial", JsonValue.CreateStringValue(""));
                }
            }
            catch (Exception ex)
            {
                await FileLogger.WriteLogAsync(FileLogger.Module_Api, "RegisterAccountApi  :" + ex.Message + ", " + ex.StackTrace);
                MetroEventSource.Log.FunctionException(className, ex.Message, ex.StackTrace, "GetDeviceField");

            }
            return jsonObject.Stringify();
        }

        /// <summary>
        /// Returns true only when GDPRPP21Years exists and holds true. A non-bool stored value
        /// makes the cast throw, and GetDeviceField's catch absorbs that.
        /// </summary>
        private bool CheckIfPPAgreeAnd21Years()
        {
            return ApplicationData.Current.LocalSettings.Values.ContainsKey("GDPRPP21Years") &&
                   (bool)ApplicationData.Current.LocalSettings.Values["GDPRPP21Years"];
        }
    }
}
