using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using AppDeals;
using BI.Event.Defines;
using GiftBox.Backend.ProtoBufSerializer;
using GiftBox.Common;
using LorneTor.ZalreRio;
using LorneTor.ZalreRio.Manager;
using LorneTor.ZalreRio.ProxyImpl;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppDealsTests
{
    // Stands in for the host's RpcInstance object (011 ServiceRpcImpl), which AppDeals calls by
    // reflection, by method name and argument order; it records install requests.
    public class RecordingRpc
    {
        public readonly List<string> Calls = new List<string>();

        /// <summary>
        /// Name and parameter order must match what AppDeals calls by reflection. Otherwise the
        /// install never reaches this recorder.
        /// </summary>
        public Task InstallAppWithoutDownloadV2Async_Json(string region, string appItem, Action<double> downloadProgressReport, Action<double> serviceProgressReport)
        {
            Calls.Add("Install:" + region);
            return Task.CompletedTask;
        }
    }

    // The plugin and the queue are process-wide singletons, so these tests share one class and
    // use their own app ids.
    public class AppDealsTests
    {
        /// <summary>
        /// Each call makes a new plugin but overwrites the shared RpcInstanceObj, so the most
        /// recent Host wins. sent collects every JSON command the plugin sends to the host. The
        /// reply callback is ignored.
        /// </summary>
        private static (AppDealsPlugin plugin, List<JObject> sent, RecordingRpc rpc) Host()
        {
            var plugin = new AppDealsPlugin();
            var sent = new List<JObject>();
            plugin.EventRequestPluginData += (id, path, json, reply) => sent.Add(json);
            var rpc = new RecordingRpc();
            ZalreRioAdapter.Context.RpcInstanceObj = rpc;
            return (plugin, sent, rpc);
        }

        private static int[] BiActions(List<JObject> sent)
        {
            // Only SendBIEvent commands are counted, by the Action of their first parameter. Other
            // commands sent to the host are skipped.
            return sent.Where(j => (string)j["Command"] == "SendBIEvent").Select(j => (int)j["Parameters"][0]["Action"]).ToArray();
        }

        [Fact]
        public void DownloadedItemIsInstalledThenLeavesTheQueueWithInstallSuccessBI()
        {
            var (plugin, sent, rpc) = Host();
            var item = new AppItem { AppID = "q-1", DisplayName = "Demo", AppType = Application_Type.DESKTOP_APP };
            item.Status = AppStatus.Pending;

            // The call is not awaited and the queue is checked at once, so adding the item must
            // complete synchronously.
            DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(item);
            Assert.True(DownloadQueueManager.Context.GetQueue().ContainsKey("q-1"));
            Assert.Equal("Demo", DownloadQueueManager.Context.GetQueue()["q-1"].GetItemDisplayName());

            // Downloaded: BI Download, then the install through the host's RPC object, in the plugin's region.
            item.Status = AppStatus.Downloaded;
            Assert.Equal(new[] { "Install:" + plugin.webApiRegion }, rpc.Calls);
            Assert.Equal(new[] { (int)BI_BEHAVIOR.Download }, BiActions(sent));
            Assert.True(DownloadQueueManager.Context.GetQueue().ContainsKey("q-1"));

            item.Status = AppStatus.Installing;
            Assert.True(DownloadQueueManager.Context.GetQueue().ContainsKey("q-1"));

            item.Status = AppStatus.Installed;
            Assert.False(DownloadQueueManager.Context.GetQueue().ContainsKey("q-1"));
            Assert.Equal(new[] { (int)BI_BEHAVIOR.Download, (int)BI_BEHAVIOR.InstallSuccess }, BiActions(sent));
            // Installing and Installed must not start a second install.
            Assert.Single(rpc.Calls);
        }

        [Fact]
        public void FailedDownloadLeavesTheQueueWithoutInstall()
        {
            var (plugin, sent, rpc) = Host();
            var item = new AppItem { AppID = "q-2", DisplayName = "Demo", AppType = Application_Type.DESKTOP_APP };
            // An item that is already downloading is queued as well.
            item.Status = AppStatus.Downloading;
            DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(item);
            Assert.True(DownloadQueueManager.Context.GetQueue().ContainsKey("q-2"));

            item.Status = AppStatus.DownloadFailed;
            Assert.False(DownloadQueueManager.Context.GetQueue().ContainsKey("q-2"));
            // This Host has a fresh recorder, so any install call would have to come from this
            // item.
            Assert.Empty(rpc.Calls);
        }

        [Fact]
        public void DealsAndInstalledAppsAreNotQueued()
        {
            var deal = new AppItem { AppID = "q-3", AppType = Application_Type.APPLICATION_TYPE_ASDEALS };
            deal.Status = AppStatus.Pending;
            var installed = new AppItem { AppID = "q-4", AppType = Application_Type.DESKTOP_APP };
            installed.Status = AppStatus.Installed;

            DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(deal);
            DownloadQueueManager.Context.UpdateDownloadQueueManagerAsync(installed);

            Assert.False(DownloadQueueManager.Context.GetQueue().ContainsKey("q-3"));
            Assert.False(DownloadQueueManager.Context.GetQueue().ContainsKey("q-4"));
        }

        [Fact]
        public void SendBIReachesTheHostAsSendBIEvent()
        {
            var (plugin, sent, rpc) = Host();
            plugin.SendBI(BI_SUBJECTS.TALDENO_APPSTORE, "Demo", BI_PAGES.TALDENO_APPSTORE_SEARCH, BI_BEHAVIOR.View, "7");

            JObject bi = Assert.Single(sent);
            Assert.Equal("SendBIEvent", (string)bi["Command"]);
            JToken p = bi["Parameters"][0];
            Assert.Equal((int)BI_SUBJECTS.TALDENO_APPSTORE, (int)p["Subject"]);
            Assert.Equal((int)BI_PAGES.TALDENO_APPSTORE_SEARCH, (int)p["Page"]);
            Assert.Equal(1, (int)p["Count"]);
        }

        /// <summary>
        /// App "10" is in AppItemList, but the row lists "10" and "99". "99" has no item, so the
        /// kept row should hold one entry, not two.
        /// </summary>
        private static string FeedJson()
        {
            var app = new AppItem { AppID = "10", DisplayName = "Editor", AppType = Application_Type.STORE_APP };
            app.MuiDataTable["en"] = new AppItemMuiData { Summary = "Edits" };
            var feed = new ProductFeedItem();
            feed.AppItemList["10"] = app;
            var row = new AppFeedItem { Name = "Tools" };
            row.AppList.Add(new AppItem { AppID = "10" });
            row.AppList.Add(new AppItem { AppID = "99" });
            feed.AppFeeds.Add(row);
            return JsonSerializer.ToJSON(feed);
        }

        [Fact]
        public void ProductFeedJsonIsKeptWithSharedItemsAndStatusUpdates()
        {
            var keeper = new KeeperImpl();
            // "en-US" selects the "en" MUI entry, which supplies Summary "Edits".
            keeper.SetProductFeed(FeedJson(), "en-US");

            AppItem app = keeper.ProductFeed.AppItemList["10"];
            // The row holds the same instance as AppItemList, so one status update is seen through
            // both.
            Assert.Same(app, Assert.Single(keeper.ProductFeed.AppFeeds[0].AppList));
            // narrator_name comes from DisplayName.
            Assert.Equal("Editor", app.narrator_name);
            Assert.Equal("Edits", app.CurrentMuiData.Summary);

            // The update carries only AppID and Status. It is matched by AppID and applied to the
            // existing instance.
            var update = new AppItem { AppID = "10" };
            update.Status = AppStatus.Installed;
            keeper.SetAppItemStatus(Encoding.UTF8.GetBytes(JsonSerializer.ToJSON(update)));
            Assert.Equal(AppStatus.Installed, app.Status);
            Assert.Same(app, keeper.FindAppItemInList("10"));
            // "99" is null because the unmatched row entry was dropped.
            Assert.Null(keeper.FindAppItemInList(new AppItem { AppID = "99" }));
        }

        [Fact]
        public void RowTitleFollowsTheStoreLanguageThenItsPrefixThenEnglish()
        {
            // The store page gives each row of the feed its language before the row shows its title.
            var row = new AppFeedItem { Name = "Tools" };
            row.AppFeedMetadata["zh"] = new AppFeedMetadata { Title = "Gongju" };
            row.AppFeedMetadata["en"] = new AppFeedMetadata { Title = "Tools" };

            // "zh-TW" has no entry of its own, so its "zh" prefix is used. "fr-FR" has neither
            // "fr-FR" nor "fr", so the title falls back to "en".
            row.SetLanguage("zh-TW");
            Assert.Equal("Gongju", row.CurrentAppFeedMetadata.Title);
            row.SetLanguage("fr-FR");
            Assert.Equal("Tools", row.CurrentAppFeedMetadata.Title);
        }
    }
}
