/*
 * Drives ZenleRenAPI through a PluginHost whose Loopback serves the region app feed, records
 * install requests and value writes, and can be made to fail an install. Status reports enter
 * through the plugin's SetPluginData as UTF-8 JSON with an app ID and a numeric status. The tests
 * check which reports reach the download flags, the EventStatus subscribers and the cancel message
 * sent to AppDeals. ZenleRenAPI is called statically, so each test creates a fresh host before
 * acting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RalraLor.ZenleRen;
using GiftBox.Common;
using Xunit;

namespace Tests.CalveVio
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests never touch
    /// ZenleRenAPI's shared state at the same time.
    /// </summary>
    [Collection("RalraLor")]
    public class ZenleRenServiceTests
    {
        /// <summary>
        /// The default ID 17522 is the one the feed test lists as ZenleRen, so reports built
        /// without an ID concern that app.
        /// </summary>
        private static byte[] Status(AppStatus status, string appId = "17522") =>
            Encoding.UTF8.GetBytes(new JObject(new JProperty("AppID", appId), new JProperty("Status", (int)status)).ToString());

        private static JObject Command(string command, params JProperty[] extra) =>
            new JObject(new JProperty("Command", command), extra);

        [Fact]
        public async Task FeedCheckLooksForTheZenleRenAppInTheRegionFeed()
        {
            var host = new PluginHost();
            // The region switch arrives in a Parameters array and must reach the plugin before the
            // feed check, which is then shown to ask for that region.
            host.Plugin.ReceivePluginDataCallback(0, Command("SwitchWebApiRegion",
                new JProperty("Parameters", new JArray(new JObject(new JProperty("WebApiRegion", "CN"))))));

            // The app is in the second feed, so the search does not stop at the first feed.
            host.Loopback.Feed = "{\"AppFeeds\":[{\"Name\":\"tools\",\"AppList\":[{\"AppID\":\"100\"}]}," +
                                 "{\"Name\":\"security\",\"AppList\":[{\"AppID\":\"205\"},{\"AppID\":\"17522\",\"DisplayName\":\"ZenleRen\"}]}]}";
            Assert.True(await ZenleRenAPI.CheckZenleRenIdExist());
            Assert.Equal("CN", host.Loopback.LastRegion);

            host.Loopback.Feed = "{\"AppFeeds\":[{\"Name\":\"tools\",\"AppList\":[{\"AppID\":\"100\"}]}]}";
            Assert.False(await ZenleRenAPI.CheckZenleRenIdExist());
        }

        [Fact]
        public async Task RegisterSendsTheFormToTheServiceAndStoresTheFinishedStatus()
        {
            var host = new PluginHost();
            var form = new Dictionary<string, object> { ["FirstName"] = "Ada", ["LastName"] = "Lovelace", ["EMail"] = "ada@example.com" };

            Assert.True(await ZenleRenAPI.RegisterAsync(form));
            Assert.True(await ZenleRenAPI.SetIsFinishedStatusAsync(ZenleRenAPI.PageStatus.Completed));

            var sent = JObject.Parse(Encoding.UTF8.GetString(host.Loopback.LastInstall));
            Assert.Equal(2, (int)sent["Name"]); // HelloApp.ZenleRen
            // The form's EMail key is sent as Email, while the name fields keep their keys.
            Assert.Equal(("Ada", "Lovelace", "ada@example.com"), ((string)sent["FirstName"], (string)sent["LastName"], (string)sent["Email"]));
            // Single fails if the register and status calls made any other write, so exactly one
            // value is stored.
            var write = host.Loopback.Writes.Single();
            Assert.EndsWith(@"\CalveVio\isFinishedZenleRen", write.Path);
            Assert.Equal((1, 4), ((int)write.Value, write.Kind)); // Completed as a DWORD
        }

        [Fact]
        public async Task RegisterFailsWhenTheServiceRefusesTheInstall()
        {
            var host = new PluginHost();
            // InstallFailure makes the loopback throw on install; RegisterAsync answers false
            // instead of passing the exception on.
            host.Loopback.InstallFailure = new InvalidOperationException("install refused");
            var form = new Dictionary<string, object> { ["FirstName"] = "Ada", ["LastName"] = "Lovelace", ["EMail"] = "ada@example.com" };

            Assert.False(await ZenleRenAPI.RegisterAsync(form));
        }

        [Fact]
        public void CancellingATrackedDownloadAsksAppDealsToCancel()
        {
            var host = new PluginHost();
            host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Downloading));
            Assert.True(ZenleRenAPI.IsZenleRenDownloading());

            ZenleRenAPI.CancelInstallZenleRenApp();

            var cancel = host.WaitFor("MainWindow:Home:AppDeals", "UpdateAppItemStatus");
            // The cancel names the tracked app ID with the status Cancel, and the download flag is
            // cleared afterwards.
            Assert.Equal(("17522", "Cancel"), ((string)cancel["AppItem"], (string)cancel["Status"]));
            Assert.False(ZenleRenAPI.IsZenleRenDownloading());

            // A cancel before the first status report, with nothing tracked, is still sent.
            var early = new PluginHost();
            ZenleRenAPI.CancelInstallZenleRenApp();
            Assert.Equal("Cancel", (string)early.WaitFor("MainWindow:Home:AppDeals", "UpdateAppItemStatus")["Status"]);
        }

        [Fact]
        public void OnlyTheZenleRenAppsReportsReachTheWizard()
        {
            var host = new PluginHost();
            host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Downloading));
            // A report for app 100 is ignored, so its Installed status does not end ZenleRen's
            // download.
            host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Installed, "100"));
            Assert.True(ZenleRenAPI.IsZenleRenDownloading());

            host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Installed));
            // Likewise, app 100's Downloading report does not mark the download as running again
            // after ZenleRen's install.
            host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Downloading, "100"));
            Assert.False(ZenleRenAPI.IsZenleRenDownloading());
        }

        [Fact]
        public void StatusReportsDriveThePagesAndEndTheDownload()
        {
            var host = new PluginHost();
            var seen = new List<AppStatus>();
            ZenleRenAPI.EventHandlerAppStatus handler = s => seen.Add(s);
            // EventStatus is static, so the handler is removed in finally to keep it from
            // collecting reports from later tests.
            ZenleRenAPI.EventStatus += handler;
            try
            {
                // A Downloaded report marks the app as installing and reaches subscribers as
                // Installing, the first entry of seen.
                host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Downloaded));
                Assert.True(ZenleRenAPI.IsZenleRenInstalling());
                host.Plugin.SetPluginData(0, Command("StatusEventUpdate"), Status(AppStatus.Installed));
                Assert.False(ZenleRenAPI.IsZenleRenDownloading());

                // AppDeals answers FALSE when it cannot start the download.
                host.Plugin.GetPluginData(0, Command("UpdateAppItemStatus", new JProperty("Status", "FALSE")));

                Assert.Equal(new[] { AppStatus.Installing, AppStatus.Installed, AppStatus.InstallFailed }, seen);
            }
            finally
            {
                ZenleRenAPI.EventStatus -= handler;
            }
        }
    }
}
