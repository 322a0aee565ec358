/*
 * Gets this app's push-notification channel from the WinRT channel manager and returns its Uri
 * through GetData. GetApiUrl is empty because no HTTP call of its own is made. When the object is
 * built with save, Start also writes the Uri and the channel's expiry to local settings,
 * overwriting any values stored by an earlier call.
 */
using System;
using System.Threading.Tasks;
using Windows.Networking.PushNotifications;
using Windows.Storage;

namespace CydaVia.Api.PushNotification
{
    /// <summary>
    /// Gets the push (WNS) channel id of this app. With save, the id and its expiry are stored under
    /// "PushDeviceId" / "PushDeviceIdExpiredTimeTick", so a later call can see whether it changed.
    /// </summary>
    public class GetPushNotificationIdApi : BaseApi
    {
        private const string className = "GetPushNotificationIdApi";
        private readonly bool Save;
        private string DeviceId = string.Empty;

        public GetPushNotificationIdApi(bool save)
        {
            Save = save;
        }

        public override string GetApiUrl()
        {
            return string.Empty;
        }

        public override object GetData()
        {
            return DeviceId;
        }

        public override async Task Start()
        {
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.In, "Start");
            try
            {
                PushNotificationChannel channel = await PushNotificationChannelManager.CreatePushNotificationChannelForApplicationAsync();
                // The channel Uri serves as the device id. It stays empty if creating the channel
                // throws.
                DeviceId = channel.Uri;
                if (Save)
                {
                    ApplicationData.Current.LocalSettings.Values["PushDeviceId"] = DeviceId;
                    // The expiry is stored as the UTC ticks of the DateTimeOffset, a long that can
                    // be compared with DateTime.UtcNow.Ticks.
                    ApplicationData.Current.LocalSettings.Values["PushDeviceIdExpiredTimeTick"] = channel.ExpirationTime.UtcTicks;
                }
            }
            catch (Exception e)
            {
                MetroEventSource.Log.FunctionException(className, e.Message, e.StackTrace, "Start");
                throw e;
            }
            MetroEventSource.Log.FunctionInAndOut(className, InAndOut.Out, "Start");
        }
    }
}
