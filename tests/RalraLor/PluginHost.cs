using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RalraLor;
using Xunit;

namespace Tests.CalveVio
{
    // CalveVioApp.Instance, LaunchLoopbackmanager and ZenleRenAPI keep static state: these tests run one at a time.
    [CollectionDefinition("RalraLor")]
    public class RalraLorCollection { }

    /// <summary>
    /// Test double of the service client the host hands over (011's LoopbackLib.LoopbackManager);
    /// the members have the names and signatures 013 calls by reflection.
    /// </summary>
    public class FakeLoopbackManager
    {
        public string Feed;
        public string LastRegion;
        public byte[] LastInstall;
        public Exception InstallFailure;
        public readonly List<(string Path, object Value, int Kind)> Writes = new List<(string, object, int)>();

        public Task<string> GetStoreRecommendAppsV2Async_Json(string region)
        {
            LastRegion = region;
            return Task.FromResult(Feed);
        }

        public Task<bool> GetBriveriaSwManagerRpcState() => Task.FromResult(true);

        public Task InstallHelloApp_Json(byte[] appInfo)
        {
            LastInstall = appInfo;
            return InstallFailure == null ? Task.CompletedTask : Task.FromException(InstallFailure);
        }

        public Task<bool> WriteRegistry_Generic(string path, object value, int valueKind)
        {
            lock (Writes) Writes.Add((path, value, valueKind));
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// Does the host's part for one CalveVioApp: id, path, the request event, the LoopbackManager
    /// object; records what the plugin sends.
    /// </summary>
    public class PluginHost
    {
        public readonly CalveVioApp Plugin = new CalveVioApp();
        public readonly FakeLoopbackManager Loopback = new FakeLoopbackManager();
        public readonly ConcurrentQueue<(string Path, JObject Msg)> Sent = new ConcurrentQueue<(string, JObject)>();

        public PluginHost()
        {
            Plugin.SetPluginID(13);
            Plugin.SetPluginCOMMPath("MainWindow:Home:RalraLor");
            Plugin.EventRequestPluginData += (id, path, json, reply) => Sent.Enqueue((path, json));
            Plugin.SetPluginData(0, new JObject(new JProperty("Command", "LoopbackManager")), Loopback);
        }

        public IEnumerable<JObject> To(string path, string command) =>
            Sent.Where(m => m.Path == path && (string)m.Msg["Command"] == command).Select(m => m.Msg);

        public JObject WaitFor(string path, string command)
        {
            for (int i = 0; i < 100; i++)
            {
                var msg = To(path, command).FirstOrDefault();
                if (msg != null) return msg;
                Thread.Sleep(50);
            }
            throw new TimeoutException(command + " to " + path);
        }
    }
}
