/*
 * Checks CydaVia helpers one at a time. Region codes resolve to region objects with a global
 * fallback, BaseApi builds encoded query URLs, URLGetter reads a key table, and ApiUtility waits
 * for an asynchronous call's data. Smaller utilities code text, strip HTML, read country JSON,
 * copy a slice of a collection and flag live-chat service. The BaseApi subclasses here only reach
 * protected or asynchronous behaviour.
 */
using System.Collections.Generic;
using CydaVia;
using CydaVia.Api;
using CydaVia.Api.MemberCenter;
using CydaVia.Params.CountryParams;
using CydaVia.Params.LiveChatParams;
using CydaVia.Utils;
using CydaVia.Utils.BasicParameter;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests.Part004
{
    public class CydaViaRegionTests
    {
        [Fact]
        public void GetRegionFromCode_RuUa_GivesUkraineRussianRegion()
        {
            Region region = RegionCode.GetRegionFromCode(RegionCode.RU_UA);

            // The returned object's own type is checked, and its language code keeps a lowercase
            // language and an uppercase region.
            Assert.IsType<RU_UA>(region);
            Assert.Equal("ru-UA", region.Bcp47LangCode);
        }

        [Fact]
        public void GetRegionFromCode_UnknownCode_FallsBackToGlobal()
        {
            Assert.IsType<EN_GLOBAL>(RegionCode.GetRegionFromCode("xx-XX"));
            // Both an unknown code and null resolve to the global English region instead of
            // throwing.
            Assert.IsType<EN_GLOBAL>(RegionCode.GetRegionFromCode(null));
        }

        [Fact]
        public void GetRegionCodeForWw_SimplifiedChinese_GoesToTraditionalChinese()
        {
            Assert.Equal(RegionCode.TW, RegionCode.GetRegionCodeForWw(RegionCode.CN));
        }

        [Fact]
        public void ForgetPW_GetLangCode_MapsBangladeshAndNorthAfricaCodes()
        {
            // The BD and AR_NAA regions' LangFour values are mapped to the codes shown, while
            // de-de comes back unchanged.
            Assert.Equal("en-us", ForgetPW.GetLangCode(RegionCode.GetRegionFromCode(RegionCode.BD).LangFour));
            Assert.Equal("sa-ar", ForgetPW.GetLangCode(RegionCode.GetRegionFromCode(RegionCode.AR_NAA).LangFour));
            Assert.Equal("de-de", ForgetPW.GetLangCode("de-de"));
        }
    }

    public class CydaViaUrlTests
    {
        /// <summary>Exposes BaseApi's URL builder to the test.</summary>
        private class UrlApi : BaseApi
        {
            public override System.Threading.Tasks.Task Start() { return System.Threading.Tasks.Task.CompletedTask; }
            public override string GetApiUrl() { return string.Empty; }
            public override object GetData() { return null; }
            /// <summary>
            /// Build only forwards to the protected GetNewURLWithParams; the other overrides are
            /// empty because these tests never start a call.
            /// </summary>
            public string Build(Dictionary<string, string> map, string path) { return GetNewURLWithParams(map, path); }
        }

        [Fact]
        public void GetNewURLWithParams_EncodesValuesAndJoinsPairs()
        {
            var map = new Dictionary<string, string> { { "sn", "AB 12" }, { "lang", "zh&tw" } };

            // Each value is form-encoded, so the space becomes + and & becomes %26. Pairs are
            // joined with &, and the path is prefixed as given, including its ?.
            Assert.Equal("https://host/api?sn=AB+12&lang=zh%26tw", new UrlApi().Build(map, "https://host/api?"));
        }

        [Fact]
        public void GetNewURLWithParams_EmptyMapAndPath_Throws()
        {
            // ThrowsAny also accepts subclasses of ArgumentException, so the exact exception type
            // is left open.
            Assert.ThrowsAny<System.ArgumentException>(() => new UrlApi().Build(new Dictionary<string, string>(), ""));
        }

        [Fact]
        public void URLGetter_ReadsTheUrlTable()
        {
            // A declared key is found in the embedded table; an undeclared one is not.
            Assert.NotNull(URLGetter.GetURL("URL_GlobalAccountApiURL"));
            Assert.Null(URLGetter.GetURL("URL_NotInTheTable"));
        }
    }

    public class CydaViaApiUtilityTests
    {
        /// <summary>Sets its data only after an awaited delay, as a network call does.</summary>
        private class DelayedApi : BaseApi
        {
            private object data;
            public override async System.Threading.Tasks.Task Start() { await System.Threading.Tasks.Task.Delay(50); data = "done"; }
            public override string GetApiUrl() { return string.Empty; }
            public override object GetData() { return data; }
        }

        [Fact]
        public void GetResultsBackground_ReturnsTheDataOfTheFinishedCall()
        {
            // DelayedApi sets its data only after a 50 ms delay, so getting "done" shows
            // GetResultsBackground waited for Start to complete rather than reading GetData at
            // once.
            Assert.Equal("done", ApiUtility.GetResultsBackground<string>(new DelayedApi()));
        }
    }

    public class CydaViaHelperTests
    {
        [Fact]
        public void DataCoderUtils_RoundTrip_ReturnsOriginalText()
        {
            string key = "0f8fad5b-d9cb-469f-a165-70867728950e";
            // The text mixes Chinese characters with &, so the round trip covers non-ASCII and
            // reserved characters; the same key goes to both calls.
            string coded = DataCoderUtils.Coder("profile: 台北 & co", key);

            Assert.NotEqual("profile: 台北 & co", coded);
            Assert.Equal("profile: 台北 & co", DataCoderUtils.Decoder(coded, key));
        }

        [Fact]
        public void HtmlStringConvert_ParagraphsBecomeLinesAndTagsGo()
        {
            // Paragraph tags in either case become line breaks with none at the end, inner tags
            // such as <b> are dropped, and &amp; is decoded to &.
            Assert.Equal("Hello World\nx & y", HtmlConvert.HtmlStringConvert("<p>Hello <b>World</b></p><P>x &amp; y</P>"));
        }

        [Fact]
        public void CountryCodeItem_FromJObject_TrimsLocalNameAndLeavesMissingNull()
        {
            // country_local holds a leading quote and a trailing carriage return and newline,
            // which FromJObject trims; mobile_code is absent and stays null.
            var jo = JObject.Parse("{\"countryabbr\":\"TW\",\"country_local\":\"\\\"台灣\\r\\n\",\"checkEDM\":true,\"double_opt_in\":false}");

            CountryCodeItem item = CountryCodeItem.FromJObject(jo);

            Assert.Equal("TW", item.countryabbr);
            Assert.Equal("台灣", item.country_local);
            Assert.True(item.checkEDM);
            Assert.Null(item.mobile_code);
        }

        [Fact]
        public void CustomObservableCollection_AddRangeWindow_AddsTheSlice()
        {
            var target = new TaldeNo.Utils.CustomObservableCollection<int>();
            // With the arguments 1 and 3, the second to fourth items of the source are appended.
            target.AddRange(new System.Collections.ObjectModel.ObservableCollection<int> { 1, 2, 3, 4, 5 }, 1, 3);

            Assert.Equal(new[] { 2, 3, 4 }, target);
        }

        [Fact]
        public void LiveChatLocationInfo_WithTenant_HasService()
        {
            // WithService is true for the APAC server and false for NoService.
            Assert.True(new LiveChatLocationInfo("ja", LiveChatRegion.APACRegion, LiveChatServer.APACServer, "JP", "ja-jp").WithService);
            Assert.False(new LiveChatLocationInfo("en", LiveChatRegion.GlobalRegion, LiveChatServer.NoService, "", "").WithService);
        }
    }
}
