/*
 * Checks BulletinReceiver's item filter, its initialisation rules, the read-id list and version
 * comparison. xUnit builds the class once per test, so each test gets its own temporary folder and
 * a receiver set up as product "TaldeNo", app version 2.1.0, model ux425ea, region TW and edition
 * Core. Dispose then uninitialises the receiver and deletes the folder. Item builds a bulletin
 * that passes every rule, and each test changes one field of it. Filter loads the items into
 * AllItems and runs the private FilterBulletinItems, returning the items it keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using DraleRel;
using DraleRel.Data;
using DraleRel.Utils;
using Xunit;

namespace DraleRelTests
{
    // The feed parser needs WinRT (Windows.Data.Json), so the items are built here field by field
    // (their JSON constructors are skipped) and handed to the receiver's own filter.
    public class BulletinReceiverTests : IDisposable
    {
        /// <summary>
        /// Placed in fields that the filter then treats as setting no restriction; Item relies on
        /// this to pass every rule.
        /// </summary>
        private const string DontCare = "Don't care";
        /// <summary>
        /// GUID format "N" gives 32 hex digits with no hyphens, so each test gets a unique folder
        /// name.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "DraleRelTests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The receiver comes from GetInstance rather than a constructor, so Dispose has to reset
        /// it for the next test.
        /// </summary>
        private readonly BulletinReceiver _receiver = BulletinReceiver.GetInstance();

        public BulletinReceiverTests()
        {
            // The folder must exist before the log and cache paths are pointed into it.
            Directory.CreateDirectory(_dir);
            // Log and cache go to the test folder (the library joins paths with '\').
            BulletinReceiver.SetLogPath(Path.Combine(_dir, "log"));
            // This sets the product, app version and model that Item and the variants below are
            // matched against.
            _receiver.Initial("TaldeNo", "2.1.0", new[] { "ux425ea" }, Path.Combine(_dir, "cache"), false);
            // TW is the region that the "excluded" variant lists.
            _receiver.SetRegion("TW", false);
            // Edition is static device data; "Core" makes the "Professional" variant fail.
            DeviceData.Edition = "Core";
        }

        public void Dispose()
        {
            // UnInitial comes first, then the folder is deleted recursively with its log and
            // cache.
            _receiver.UnInitial();
            Directory.Delete(_dir, true);
        }

        private static T Blank<T>()
        {
            // Skips the constructors that parse JSON; every field starts null, so Item must fill
            // each list and object the filter reads.
            return (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        }

        // An item that passes every rule for the receiver set up above.
        private static BulletinItem Item(int id)
        {
            var region = Blank<RegionInfo>();
            region.RegionFilterType = DontCare;
            region.Regions = new List<string>();
            var platform = Blank<SupportPlatform>();
            platform.Platform = "Windows";
            platform.IsSmode = DontCare;
            platform.SupportMinVersion = "2.1.0";
            platform.SupportEdition = new List<string> { DontCare };
            var objects = Blank<ObjectInfoClass>();
            objects.ObjectType = DontCare;
            objects.Objects = new List<string>();
            var hwids = Blank<SupportHWIDs>();
            hwids.HWIDs = new List<HWIDType>();
            var registrys = Blank<SupportRegistrys>();
            registrys.Registrys = new List<CRegistrys>();
            var info = Blank<SupportInfo>();
            info.ProductName = "TaldeNo";
            // Login is not required, which the "login" variant flips.
            info.IsLogin = "False";
            info.AnnSupportPlatforms = new List<SupportPlatform> { platform };
            info.AnnObjectInfos = objects;
            info.AnnSupportHWIDs = hwids;
            info.AnnSupportRegistrys = registrys;
            // AnnBaseId is how survivors are identified in the assertions.
            return new BulletinItem { AnnBaseId = id, IsRelease = true, AnnRegionInfo = region, AnnSupportInfo = info };
        }

        private List<BulletinItem> Filter(params BulletinItem[] items)
        {
            // AllItems is set by reflection, the same way the receiver's fetch path would fill it.
            typeof(BulletinReceiver).GetProperty("AllItems").SetValue(_receiver, items.ToList());
            var valid = new List<BulletinItem>();
            var filter = typeof(BulletinReceiver).GetMethod("FilterBulletinItems", BindingFlags.NonPublic | BindingFlags.Instance);
            ((Task)filter.Invoke(_receiver, new object[] { valid })).GetAwaiter().GetResult();
            // FilterBulletinItems fills the list it is given; the items it drops get a
            // FilterReason instead.
            return valid;
        }

        [Fact]
        public void Filter_keeps_matching_items_and_names_the_rule_that_drops_each_other()
        {
            var ok = Item(1);
            var unreleased = Item(2);
            unreleased.IsRelease = false;
            var otherProduct = Item(3);
            otherProduct.AnnSupportInfo.ProductName = "GlideX";
            var notIncluded = Item(4);
            notIncluded.AnnRegionInfo.RegionFilterType = "Include";
            notIncluded.AnnRegionInfo.Regions.Add("JP");
            var excluded = Item(5);
            excluded.AnnRegionInfo.RegionFilterType = "Exclude";
            excluded.AnnRegionInfo.Regions.Add("TW");
            var android = Item(6);
            android.AnnSupportInfo.AnnSupportPlatforms[0].Platform = "Android";
            var sModeOnly = Item(7);
            sModeOnly.AnnSupportInfo.AnnSupportPlatforms[0].IsSmode = "True";
            var newerApp = Item(8);
            // Versions compare part by part: 2.10.0 is above 2.1.0 at the second part (10 > 1), so
            // the app is too old.
            newerApp.AnnSupportInfo.AnnSupportPlatforms[0].SupportMinVersion = "2.10.0";
            var otherEdition = Item(9);
            otherEdition.AnnSupportInfo.AnnSupportPlatforms[0].SupportEdition[0] = "Professional";
            var otherModel = Item(10);
            otherModel.AnnSupportInfo.AnnObjectInfos.ObjectType = "Model";
            otherModel.AnnSupportInfo.AnnObjectInfos.ObjectFilterType = "Include";
            // An include list that lacks the configured model drops the item.
            otherModel.AnnSupportInfo.AnnObjectInfos.Objects.Add("NO-SUCH-MODEL");
            var dock = Item(11);
            var connect = Blank<SupportConnectObjects>();
            connect.ConnectObjectFilterType = "Include";
            // The item asks for connected object "dock-x", which the receiver was never given.
            connect.ConnectObjects = new List<string> { "dock-x" };
            dock.AnnSupportInfo.AnnSupportConnectObjects = connect;
            var registry = Item(12);
            // One registry entry with the DontCare path is enough for the item to be dropped.
            registry.AnnSupportInfo.AnnSupportRegistrys.RegistryCount = 1;
            registry.AnnSupportInfo.AnnSupportRegistrys.Registrys.Add(new CRegistrys { RegistryPath = DontCare });
            var login = Item(13);
            login.AnnSupportInfo.IsLogin = "True";
            var anyHwid = Item(14);
            anyHwid.AnnSupportInfo.AnnSupportHWIDs.HWIDCount = 1;
            var hwid = Blank<HWIDType>();
            hwid.HWID = DontCare;
            // An HWID entry holding DontCare does not exclude the item; id 14 survives below.
            anyHwid.AnnSupportInfo.AnnSupportHWIDs.HWIDs.Add(hwid);

            var valid = Filter(ok, unreleased, otherProduct, notIncluded, excluded, android, sModeOnly, newerApp,
                otherEdition, otherModel, dock, registry, login, anyHwid);

            // Only ids 1 and 14 remain, in input order.
            Assert.Equal(new[] { 1, 14 }, valid.Select(i => i.AnnBaseId));
            Assert.Null(ok.FilterReason);
            // Each variant differs from Item in a single rule, so each reason string names exactly
            // that rule.
            Assert.Equal("IsRelease", unreleased.FilterReason);
            Assert.Equal("ProductName Check", otherProduct.FilterReason);
            Assert.Equal("region include", notIncluded.FilterReason);
            Assert.Equal("region exclude", excluded.FilterReason);
            Assert.Equal("SupportPlatform", android.FilterReason);
            Assert.Equal("IsSmode", sModeOnly.FilterReason);
            Assert.Equal("SupportMinVersion", newerApp.FilterReason);
            Assert.Equal("SupportEdition", otherEdition.FilterReason);
            Assert.Equal("Objects include", otherModel.FilterReason);
            Assert.Equal("ConnectObject include", dock.FilterReason);
            Assert.Equal("for Check Register", registry.FilterReason);
            Assert.Equal("for check isLogin", login.FilterReason);
        }

        [Fact]
        public void Model_exclude_uses_the_model_given_to_Initial_until_SetFilter_removes_it()
        {
            // The single-model overload of Initial.
            _receiver.Initial("TaldeNo", "2.1.0", "ux425ea", Path.Combine(_dir, "cache"), false);
            // The model is "ux425ea" and the exclude entry is "Ux425EA"; the item is still
            // dropped, so the model match ignores case.
            var item = Item(20);
            item.AnnSupportInfo.AnnObjectInfos.ObjectType = "Model";
            item.AnnSupportInfo.AnnObjectInfos.ObjectFilterType = "Exclude";
            item.AnnSupportInfo.AnnObjectInfos.Objects.Add("Ux425EA");

            Assert.Empty(Filter(item));
            Assert.Equal("Objects excluded", item.FilterReason);

            // "UX425ea" also matches regardless of case; once the model is removed, the exclude
            // list no longer applies.
            _receiver.SetFilter("UX425ea", FilterOperation.RemoveModel);
            Assert.Single(Filter(item));
        }

        [Fact]
        public void Platform_listed_first_as_All_skips_the_windows_checks()
        {
            var item = Item(30);
            // An uninitialised platform with only Platform set to "All".
            var all = Blank<SupportPlatform>();
            all.Platform = "All";
            // The second platform demands S mode, which alone would drop the item, as the
            // sModeOnly variant shows.
            item.AnnSupportInfo.AnnSupportPlatforms[0].IsSmode = "True";
            item.AnnSupportInfo.AnnSupportPlatforms.Insert(0, all);

            // The item is kept, so a leading "All" entry ends the platform checks before the
            // S-mode rule.
            Assert.Single(Filter(item));
        }

        [Fact]
        public async Task Fetch_needs_a_known_project_and_a_region()
        {
            // A project name the receiver does not accept is rejected by Initial itself.
            Assert.Throws<ProjectNameException>(() =>
                _receiver.Initial("Other", "1.0", new string[0], Path.Combine(_dir, "cache"), false));
            // After the rejected Initial, GetBulletinItems reports the receiver as not
            // initialised.
            await Assert.ThrowsAsync<NotInitializedException>(() => _receiver.GetBulletinItems("en-US", false));

            // UnInitial also forgets the region.
            _receiver.UnInitial();
            // "ProArt" is accepted, but without a new SetRegion the fetch still throws.
            _receiver.Initial("ProArt", "1.0", new string[0], Path.Combine(_dir, "cache"), false);
            await Assert.ThrowsAsync<NotInitializedException>(() => _receiver.GetBulletinItems("en-US", false));
        }

        [Fact]
        public void Read_ids_are_appended_once()
        {
            // Both calls add to the same stored list; "2" appears in both.
            _receiver.SetItemsRead(new List<string> { "1", "2" });
            _receiver.SetItemsRead(new List<string> { "2", "3" });

            // ReadManager reads the list back with "2" kept once, in first-seen order.
            Assert.Equal(new[] { "1", "2", "3" }, ReadManager.GetReadItems());
        }

        [Theory]
        [InlineData("10.2.1", "10.1.9", true)]   // newer at the second part
        [InlineData("10.1.9", "10.2.0", false)]  // older at the second part
        [InlineData("1.0.0", "1.0.0", true)]     // equal
        [InlineData("10.1", "10.1.0", false)]    // part counts differ
        [InlineData("1.a", "1.0", false)]        // not a number
        [InlineData("1.0", "", true)]            // no minimum
        public void Version_compare(string current, string min, bool expected)
        {
            // Static helper on the nested PlatformInfoOld type.
            Assert.Equal(expected, BulletinItem.PlatformInfoOld.IsEqualOrNewer(current, min));
        }
    }
}
