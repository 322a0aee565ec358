/*
 * Runs CustomerSupportPlugin's private logic outside its host. Each test builds the plugin with
 * PluginUnderTest, which sets only the ID and comm path, and then reaches its non-public members
 * by name through reflection. The tests cover comm-path and protocol-path parsing, the child
 * module list rebuilt from the device status, serial-number checks, and the JSON the plugin raises
 * through EventRequestPluginData. They also check the FAQ API query string and the text helpers.
 * Each test creates its own plugin, so no plugin state carries from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CustomerSupport;
using CustomerSupport.Utils;
using Newtonsoft.Json.Linq;
using VelraLio;
using Xunit;

namespace Tests.Part008.Plugin
{
    /// <summary>
    /// The plugin as the host holds it, built without its constructor: the constructor reads the
    /// language from WinRT LocalSettings, which has no runtime on Linux.
    /// </summary>
    internal static class PluginUnderTest
    {
        /// <summary>
        /// GetUninitializedObject leaves every field at its default, so only the ID (5 unless
        /// given) and the comm path are set. Any member whose work depends on a field the
        /// constructor would fill sees null or zero.
        /// </summary>
        public static CustomerSupportPlugin Create(int id = 5, string commPath = "MainWindow:CustomerSupport")
        {
            var plugin = (CustomerSupportPlugin)RuntimeHelpers.GetUninitializedObject(typeof(CustomerSupportPlugin));
            plugin.SetPluginID(id);
            plugin.SetPluginCOMMPath(commPath);
            return plugin;
        }

        /// <summary>
        /// Looks the method up by name on CustomerSupportPlugin, public or not and static or
        /// instance, so callers pass null as the target for static methods.
        /// </summary>
        public static object Call(object target, string method, params object[] args)
        {
            var flags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            MethodInfo m = typeof(CustomerSupportPlugin).GetMethod(method, flags);
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unwraps reflection's wrapper so that Assert and xUnit see the exception the
                // invoked method itself threw.
                throw e.InnerException;
            }
        }

        /// <summary>
        /// GetField returns null for an unknown name, so a misspelt field fails here with a
        /// NullReferenceException rather than a clear message.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            return (T)typeof(CustomerSupportPlugin).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }
    }

    public class PathParsingTests
    {
        [Fact]
        public void CommPath_SplitsPluginPagesAndQuery()
        {
            // Expects the text before the slash as the base, the page name between the slash and
            // '?', and each query pair as its own object in Params, in query order: model at index
            // 0, page at index 1.
            dynamic parsed = PluginUnderTest.Call(PluginUnderTest.Create(), "ParseCommPath", "MainWindow:CustomerSupport/FAQ2Page?model=X550&page=2");

            Assert.Equal("MainWindow:CustomerSupport", (string)parsed.BasePath);
            Assert.Equal("FAQ2Page", (string)parsed.RelativePath);
            Assert.Equal("X550", (string)parsed.Params[0]["model"]);
            Assert.Equal("2", (string)parsed.Params[1]["page"]);
        }

        [Fact]
        public void CommPath_FlagWithoutValue_KeepsTheOtherParams()
        {
            // "refresh" has no '=', and model still lands at index 0, so a valueless flag adds no
            // entry to Params.
            dynamic parsed = PluginUnderTest.Call(PluginUnderTest.Create(), "ParseCommPath", "MainWindow:CustomerSupport/FAQ2Page?refresh&model=X550");

            Assert.Equal("FAQ2Page", (string)parsed.RelativePath);
            Assert.Equal("X550", (string)parsed.Params[0]["model"]);
        }

        [Fact]
        public void CommPath_WithoutSlash_IsAllBasePath()
        {
            // Params is cast to JArray, so even with no query it is an empty array rather than
            // null.
            dynamic parsed = PluginUnderTest.Call(PluginUnderTest.Create(), "ParseCommPath", "MainWindow:CustomerSupport");

            Assert.Equal("MainWindow:CustomerSupport", (string)parsed.BasePath);
            Assert.Equal("", (string)parsed.RelativePath);
            Assert.Empty((JArray)parsed.Params);
        }

        [Fact]
        public void ProtocolPath_KeepsSchemeAndHostAsBase()
        {
            // The '//' after the scheme is not taken as the split point; the host stays in
            // BasePath and only the part after the next slash becomes RelativePath.
            dynamic parsed = PluginUnderTest.Call(PluginUnderTest.Create(), "ParseProtocalPath", "briveria-support://CustomerSupport/OnlineChat?from=toast");

            Assert.Equal("briveria-support://CustomerSupport", (string)parsed.BasePath);
            Assert.Equal("OnlineChat", (string)parsed.RelativePath);
            Assert.Equal("toast", (string)parsed.Params[0]["from"]);
        }
    }

    public class ChildPluginPathTests
    {
        /// <summary>
        /// What a "BriveriaDeviceStatus" push does (SetPluginData touches WPF, so its two steps are
        /// called here): the device string becomes the status, then the child map is rebuilt.
        /// </summary>
        private static List<string> PathsFor(string device, bool sMode = false)
        {
            // A fresh plugin per call, so earlier calls leave no device status behind.
            var plugin = PluginUnderTest.Create();
            // The converter is private and returns the enum boxed, hence the cast.
            plugin.configDeviceStatus = (TaldeNoDeviceStatus)PluginUnderTest.Call(plugin, "ConvertString2TaldeNoDeviceStatus", device);
            if (sMode)
            {
                // Mode status is a non-public field, so it is written directly; S mode outranks
                // the device status, as the SMode test shows.
                typeof(CustomerSupportPlugin).GetField("configDeviceModeStatus", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(plugin, TaldeNoDeviceStatus.SMode);
            }
            // The child map is built from both status fields, so it must be rebuilt after they are
            // set and before GetChildPluginPath is read.
            PluginUnderTest.Call(plugin, "_InitChildPluginPath");
            JObject reply = plugin.GetChildPluginPath();
            Assert.Equal("GetChildPluginPath", (string)reply["Command"]);
            // Keeps the reply's order because the expected arrays are compared element by element.
            return reply["Parameters"].Select(p => (string)p["PluginPath"]).ToList();
        }

        [Fact]
        public void FullDevice_GetsAllThreeChildren()
        {
            // A full device gets the three modules in this exact order: diagnosis, update, switch.
            Assert.Equal(new[]
            {
                "..\\ModuleDll\\SystemDiagnosis\\BriveriaSystemDiagnosis.dll",
                "..\\ModuleDll\\LiveUpdate\\BriveriaLiveUpdate.dll",
                "..\\ModuleDll\\Switch\\BriveriaSwitch.dll"
            }, PathsFor("BRIVERIA2018"));
        }

        [Fact]
        public void NoServiceDevice_GetsOnlyLiveUpdate()
        {
            Assert.Equal(new[] { "..\\ModuleDll\\LiveUpdate\\BriveriaLiveUpdate.dll" }, PathsFor("NoService"));
        }

        [Fact]
        public void SMode_GetsOnlySwitch()
        {
            // The same device string as FullDevice, yet S mode leaves only Switch.
            Assert.Equal(new[] { "..\\ModuleDll\\Switch\\BriveriaSwitch.dll" }, PathsFor("BRIVERIA2018", sMode: true));
        }

        [Fact]
        public void OtherMakersDevice_GetsNoChild()
        {
            // A device string naming another maker gives an empty Parameters list, not a missing
            // one.
            Assert.Empty(PathsFor("NonBRIVERIA"));
        }
    }

    public class SerialNumberTests
    {
        [Theory]
        [InlineData("AB12CD34EF", true)]
        [InlineData("AB12CD34EF56GH7", true)]
        [InlineData("AB12CD34E", false)]
        [InlineData("AB12-D34EF", false)]
        [InlineData("", false)]
        public void BasicCheckSN_Wants10Or12Or15LettersAndDigits(string sn, bool ok)
        {
            // BasicCheckSN is static, so the target is null. A 10- or 15-character alphanumeric
            // string passes; 9 characters, a hyphen, or an empty string fail.
            Assert.Equal(ok, (bool)PluginUnderTest.Call(null, "BasicCheckSN", sn));
        }
    }

    public class HostMessageTests
    {
        [Fact]
        public void BIEvent_GoesToMainWindowAsNumbers()
        {
            // ID 9 so that the sent ID can be told apart from Create's default of 5.
            var plugin = PluginUnderTest.Create(id: 9);
            (int id, string path, JObject json) sent = default;
            // The handler keeps only the most recent event's arguments.
            plugin.EventRequestPluginData += (id, path, json, reply) => sent = (id, path, json);

            // The "3" and "" arguments are passed but nothing below checks them.
            plugin.BISendEvent(BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, "Customer_FAQ_BTN",
                BI.Event.Defines.BI_BEHAVIOR.Click, BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, "3", "", 1u);

            Assert.Equal(9, sent.id);
            // The event goes to "MainWindow", not to the plugin's own comm path.
            Assert.Equal("MainWindow", sent.path);
            Assert.Equal("SendBIEvent", (string)sent.json["Command"]);
            JToken e = sent.json["Parameters"][0];
            Assert.Equal((int)BI.Event.Defines.BI_SUBJECTS.TALDENO_CUSTOMER_SUPPORT, (int)e["Subject"]);
            Assert.Equal("Customer_FAQ_BTN", (string)e["Category"]);
            Assert.Equal((int)BI.Event.Defines.BI_PAGES.TaldeNo_CUSTOMER_SUPPORT_MAIN, (int)e["Page"]);
            Assert.Equal((int)BI.Event.Defines.BI_BEHAVIOR.Click, (int)e["Action"]);
            // The unsigned 1u arrives as a JSON number that reads back as the int 1.
            Assert.Equal(1, (int)e["Count"]);
        }

        [Fact]
        public void RootRequest_GoesToItsReceiverWithItsReplyHandler()
        {
            var plugin = PluginUnderTest.Create(id: 9);
            (int id, string path, EventHandlerReceivePluginData reply) sent = default;
            plugin.EventRequestPluginData += (id, path, json, reply) => sent = (id, path, reply);
            EventHandlerReceivePluginData handler = (id, json) => { };

            // The ID, path and reply handler are passed through unchanged; the tuple equality
            // compares the handler delegate too.
            plugin.EventRequestPluginDataInvoke(9, "MainWindow:CustomerSupport:LiveUpdate", new JObject { { "Command", "GetPluginImage" } }, handler);

            Assert.Equal((9, "MainWindow:CustomerSupport:LiveUpdate", handler), sent);
        }
    }

    public class FaqApiTests
    {
        /// <summary>
        /// Joins the public URL with the private body, so the assertion sees the full GET query.
        /// </summary>
        private static string Query(CustomerSupport.Faq.Api.GetPDFaqApi api)
        {
            MethodInfo body = typeof(CustomerSupport.Faq.Api.GetPDFaqApi).GetMethod("GetBody", BindingFlags.NonPublic | BindingFlags.Instance);
            return api.GetApiUrl() + (string)body.Invoke(api, null);
        }

        [Fact]
        public void ProductFaqQuery_CarriesModelPageKeywordAndSort()
        {
            // Read from the current region at run time, so the expected string follows whichever
            // region is active.
            string website = CydaVia.Params.CountryParams.RegionCode.CurrentRegion.FAQWebsiteLang;
            // Arguments are model, page size 10, page number 2, keyword and sort. The URL puts
            // pagenumber=2 before pageSize=10, and the space in "wi fi" is encoded as '+'.
            string url = Query(new CustomerSupport.Faq.Api.GetPDFaqApi("X550", 10, 2, "wi fi", "popular"));

            Assert.Equal(CydaVia.Params.CountryParams.RegionCode.CurrentRegion.SupportURL + "api/product.asmx/GetPDFaq?"
                + "website=" + website + "&model=X550&pagenumber=2&pageSize=10&keyword=wi+fi&sort=popular", url);
        }

        [Fact]
        public void ProductFaqQuery_UnknownSortFallsBackToLatest()
        {
            // An empty keyword still writes "keyword=", and the unknown sort "oldest" becomes
            // "latest".
            Assert.EndsWith("&keyword=&sort=latest", Query(new CustomerSupport.Faq.Api.GetPDFaqApi("X550", 20, 1, "", "oldest")));
        }
    }

    public class TextTests
    {
        [Fact]
        public void StringGetter_FindsDesignerAndDialogKeys()
        {
            // Designer keys resolve to the generated resource property. Dialog keys come back
            // non-empty, and an unknown key gives null rather than an empty string.
            Assert.Equal(CustomerSupport.Resources.Strings.Strings.RepairService, StringGetter.GetString("RepairService"));
            Assert.False(string.IsNullOrEmpty(StringGetter.GetString("SettingDialogButtonYes")));
            Assert.Null(StringGetter.GetString("NoSuchKey"));
        }

        [Fact]
        public void HtmlConvert_TurnsBreaksIntoNewlines()
        {
            // Tags are removed, "&amp;" is decoded to "&", and the three text runs are joined by
            // single newlines with none at the end.
            Assert.Equal("Line one\nLine &\ntwo", HtmlConvert.HtmlStringConvert("<p>Line one</p><b>Line &amp;</b><br>two</p>"));
        }
    }
}
