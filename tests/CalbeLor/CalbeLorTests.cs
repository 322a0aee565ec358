/*
 * Checks HWSettingPlugin and its helpers without building the page. A BI event becomes a host
 * request, the presence-sensor query fails without its service, lock and wake settings land in
 * static fields as whole seconds, the sensor callback tolerates an unexpected payload, and culture
 * strings fall back to English. Tests that read static fields set those fields first, so a value
 * left by an earlier test does not decide the outcome.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Linq;
using System.Threading.Tasks;
using BusinessIntelligence.Collection;
using CalbeLor;
using CalbeLor.Common;
using ContextSensingClient;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CalbeLorTests
{
    // HWSettingPlugin's constructor creates WPF images and GetPluginData, SetPluginData and
    // ReceivePluginDataCallback reach the page (a WPF UserControl), so on Linux those are traced,
    // not run: the plugin object is made without its constructor for the parts that need no WPF.
    // One class: the tests share the plugin's static state.
    public class HWSettingPluginTests
    {
        private static HWSettingPlugin NewPlugin()
        {
            // Skipping the constructor leaves every instance field at its default, so only members
            // that use static state or their arguments can be exercised on this object.
            var plugin = (HWSettingPlugin)RuntimeHelpers.GetUninitializedObject(typeof(HWSettingPlugin));
            GC.SuppressFinalize(plugin); // its finalizer needs WPF, which Linux lacks
            return plugin;
        }

        [Fact]
        public void SendBIEvent_AsksTheHostWithTheEventAsNumbers()
        {
            var plugin = NewPlugin();
            string path = null;
            JObject request = null;
            // The handler only records its arguments and never calls reply, so the assertions
            // below rely on the event being raised before sendBIEvent returns.
            plugin.EventRequestPluginData += (sender, receiverPath, json, reply) => { path = receiverPath; request = json; };

            plugin.sendBIEvent(BI_SUBJECTS.TALDENO_OPTIMIZATION, "TALDENO_HARDWARE_HIBERNATE_ON", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_HARDWARE_MAIN);

            Assert.Equal("MainWindow", path);
            Assert.Equal("SendBIEvent", (string)request["Command"]);
            // Single throws unless Parameters holds exactly one item, so this also checks that one
            // event is sent per call.
            var item = (JObject)request["Parameters"].Single();
            Assert.Equal((int)BI_SUBJECTS.TALDENO_OPTIMIZATION, (int)item["Subject"]);
            Assert.Equal("TALDENO_HARDWARE_HIBERNATE_ON", (string)item["Category"]);
            // Page and Action arrive as the numbers of the enum values passed in, not as their
            // names.
            Assert.Equal(700, (int)item["Page"]);
            Assert.Equal(3, (int)item["Action"]);
            Assert.Equal(1, (int)item["Count"]);
        }

        [Fact]
        public async Task PresenceSensor_WithoutTheIntelService_IsNotSupported()
        {
            var plugin = NewPlugin();
            HWSettingPlugin._commClient = null;
            HWSettingPlugin.g_bIntelPSensorByProg = false;
            HWSettingPlugin.g_bIntelSupport = true;

            bool success = await plugin.RefreshFeaturesViaGetOptions();

            // The failed query also clears the support flag that was set to true above.
            Assert.False(success);
            Assert.False(HWSettingPlugin.g_bIntelSupport);
            // The client is created even though the query fails.
            Assert.NotNull(HWSettingPlugin._commClient);
        }

        [Fact]
        public void PresenceSensorSettings_AreKeptInWholeSeconds()
        {
            var plugin = NewPlugin();

            // Milliseconds are cut to whole seconds: 2500 becomes 2, and 999 becomes 0 rather than
            // being rounded up to 1.
            plugin.UpdateControlSettings(new LockFeatures { WALEnabled = true, PreDimInterval = 2500, LockAfterDimInterval = 999 });
            plugin.UpdateControlSettings(new WakeFeatures { WOAEnabled = true });

            Assert.True(HWSettingPlugin.g_bIntelWALEnable);
            Assert.Equal(2, HWSettingPlugin.g_nIntelWALDimTime);
            Assert.Equal(0, HWSettingPlugin.g_nIntelWALLockTime);
            Assert.True(HWSettingPlugin.g_bIntelWOAEnable);
        }

        [Fact]
        public void SensorCallback_WithAPayloadOfAnotherType_DoesNotThrowIntoTheService()
        {
            var callback = new FeatureCallback();

            // The payload is a double where another type is expected; Record.Exception returns
            // null only when the call throws nothing.
            Assert.Null(Record.Exception(() => callback.OnEvent(ContextSensingClient.FeatureType.LOCK, EventType.PROXIMITY, 1.5d)));
        }

        [Fact]
        public void Strings_AreReadInTheCultureSet_WithEnglishForOthers()
        {
            CultureResources.ChangeCulture(new CultureInfo("fr-FR"));

            Assert.Equal("fr-FR", CultureResources.CurrentCulture);
            // The French culture gets the English text for this key.
            Assert.Equal("Off", CultureResources.GetString("_convert", "SwitchOff"));
            Assert.Equal("Set to On", string.Format(CultureResources.GetString("_convert", "toast_GeneralMsg"), "On"));
            // An unknown key or resource name gives null rather than an exception.
            Assert.Null(CultureResources.GetString("_convert", "no_such_key"));
            Assert.Null(CultureResources.GetString("no_such_resource", "SwitchOff"));
        }
    }
}
