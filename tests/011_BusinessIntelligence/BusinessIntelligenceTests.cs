using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BusinessIntelligence.Collection;
using BusinessIntelligence.ProtoBuf;
using JalleMex.Collection.ControlConfig;
using JalleMex.Collection.Recorder;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json;
using Xunit;

namespace BusinessIntelligenceTests
{
    // One class, so the tests that share the library's singletons (UserConfiguration, ConfigUtils)
    // run one after another.
    public class BITrackingManagerTests
    {
        // "40" is the checksum of "TEST" (sum of the ASCII codes, low byte, in hex).
        private const string TrackId = "40TEST";

        public BITrackingManagerTests()
        {
            // The language code is taken from the culture name, which is empty under the
            // invariant culture of a bare Linux process.
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
        }

        // BITrackingManager's only constructor takes a WPF Application, a type that does not load
        // on Linux. The manager is built as that constructor builds it without an app object: its
        // field initialiser and the RecoderIOStaff constructor.
        private static BITrackingManager NewManager()
        {
            var manager = (BITrackingManager)RuntimeHelpers.GetUninitializedObject(typeof(BITrackingManager));
            typeof(BITrackingManager).GetField("MaxSafetyCounts", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, 2000);
            typeof(RecoderIOStaff).GetConstructor(Type.EmptyTypes).Invoke(manager, null);
            return manager;
        }

        // The file RecorderStrategyV2 writes to.
        private static string StorePath(RecoderIOStaff staff)
        {
            return staff.Location + "\\TaldeNo.bidb";
        }

        // A manager whose caller service is new enough for the SQLite store, with an empty store.
        private static async Task<BITrackingManager> NewSqliteManager()
        {
            var manager = NewManager();
            SqliteConnection.ClearAllPools();
            if (File.Exists(StorePath(manager)))
            {
                File.Delete(StorePath(manager));
            }
            Assert.True(await manager.Init(TrackId, true, "uuid-0001", "SN0001", "3.2.0.0", "en"));
            return manager;
        }

        private static List<(long Subject, string Category, long Action, long Page, long AppId, string Label, long Count)> ReadStore(RecoderIOStaff staff)
        {
            var rows = new List<(long, string, long, long, long, string, long)>();
            using (var connection = new SqliteConnection("Data Source=" + StorePath(staff)))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT Subject, Category, Action, Page, AppId, Label, Count FROM BIData";
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        rows.Add((reader.GetInt64(0), reader.GetString(1), reader.GetInt64(2), reader.GetInt64(3),
                                  reader.GetInt64(4), reader.GetString(5), reader.GetInt64(6)));
                    }
                }
            }
            SqliteConnection.ClearAllPools();
            return rows;
        }

        [Fact]
        public async Task RecordedEventIsReadBackFromTheStore()
        {
            var manager = await NewSqliteManager();

            var result = await manager.BISendEventExt(BI_SUBJECTS.TALDENO_OPTIMIZATION, "Store_Test", BI_BEHAVIOR.Click,
                                                      BI_PAGES.TALDENO_HARDWARE_MAIN, "3", "label-1");

            Assert.Equal(BIErrorCode.Success, result);
            var row = Assert.Single(ReadStore(manager));
            Assert.Equal((106L, "Store_Test", 3L, 700L, 3L, "label-1", 1L), row);
        }

        [Fact]
        public async Task RepeatedEventIsCountedInOneRow()
        {
            var manager = await NewSqliteManager();

            await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "Repeat", BI_BEHAVIOR.View, BI_PAGES.TALDENO_MAIN, "3", "x", 2);
            await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "Repeat", BI_BEHAVIOR.View, BI_PAGES.TALDENO_MAIN, "3", "x", 3);
            await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "Other", BI_BEHAVIOR.View, BI_PAGES.TALDENO_MAIN, "3", "x");

            var rows = ReadStore(manager);
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r.Category == "Repeat" && r.Count == 5);
            Assert.Contains(rows, r => r.Category == "Other" && r.Count == 1);
        }

        [Fact]
        public async Task StoreThatCannotBeOpenedReportsFileIoError()
        {
            var manager = await NewSqliteManager();
            // A folder where the database file should be.
            Directory.CreateDirectory(StorePath(manager));
            try
            {
                var result = await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "Blocked", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, "3", "");

                Assert.Equal(BIErrorCode.FileIoError, result);
            }
            finally
            {
                Directory.Delete(StorePath(manager));
            }
        }

        [Fact]
        public async Task TrackIdWithWrongChecksumDisablesRecording()
        {
            var manager = NewManager();

            Assert.False(await manager.Init("41TEST", true, "uuid-0001", "SN0001", "3.2.0.0", "en"));
            var result = await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "Rejected", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, "3", "");

            Assert.Equal(BIErrorCode.Uninit, result);
        }

        [Fact]
        public async Task ServiceVersionChoosesFileOrSqliteRecorder()
        {
            var older = NewManager();
            await older.Init(TrackId, false, "uuid-0001", "SN0001", "1.1.4.0", "en");
            var newer = NewManager();
            await newer.Init(TrackId, false, "uuid-0001", "SN0001", "1.1.5.0", "en");

            Assert.IsType<RecorderStrategyV1>(older.RecorderStrategy);
            Assert.IsType<RecorderStrategyV2>(newer.RecorderStrategy);
        }

        [Fact]
        public async Task EventsAreNotStoredWithoutTheRpcService()
        {
            var manager = NewManager();
            Assert.True(await manager.Init(TrackId, false, "uuid-0001", "SN0001", "3.2.0.0", "en"));

            var result = await manager.BISendEventExt(BI_SUBJECTS.TALDENO_MAIN, "NoService", BI_BEHAVIOR.Click, BI_PAGES.TALDENO_MAIN, "3", "");

            Assert.Equal(BIErrorCode.FileIoError, result);
        }

        [Fact]
        public void ServerControlCodeBlacklistsTrackIdsModelsAndSubjects()
        {
            try
            {
                ConfigUtils.ResetConfig();
                // The JSON body the BI server answers an upload with.
                var reply = JsonConvert.DeserializeObject<ControlCodeDto>(
                    "{\"ConfigVersion\":7,\"UploadPeriod\":1,\"IsBlockedUUID\":false," +
                    "\"Blacklisted\":{\"Subjects\":[106],\"TrackIds\":[\"TEST\"],\"Models\":[\"UX425EA\"]}}");

                ConfigUtils.UpdateConfig(reply);

                Assert.False(ConfigUtils.CheckForceUploadTime());
                Assert.False(ConfigUtils.ValidateBIByConfig("TEST", "X13"));
                Assert.False(ConfigUtils.ValidateBIByConfig("OTHER", "UX425EA"));
                Assert.True(ConfigUtils.ValidateBIByConfig("OTHER", "X13"));
                Assert.False(ConfigUtils.FilterBlacklist((int)BI_SUBJECTS.TALDENO_OPTIMIZATION));
                Assert.True(ConfigUtils.FilterBlacklist((int)BI_SUBJECTS.TALDENO_MAIN));
            }
            finally
            {
                ConfigUtils.ResetConfig();
            }
        }

        [Fact]
        public void ReplyWithoutVersionKeepsTheConfigAndBlockedUuidBlocksAll()
        {
            try
            {
                ConfigUtils.ResetConfig();
                ConfigUtils.UpdateConfig(new ControlCodeDto { ConfigVersion = 3, IsBlockedUUID = true });

                ConfigUtils.UpdateConfig(new ControlCodeDto());

                Assert.Equal(3, ConfigUtils.ControlConfig.ConfigVersion);
                Assert.False(ConfigUtils.ValidateBIByConfig("ANY", "ANY"));
            }
            finally
            {
                ConfigUtils.ResetConfig();
            }
        }
    }

    public class BIProtobufTests
    {
        [Fact]
        public void ReportBatchSurvivesProtobufAndItsEncryptedEnvelope()
        {
            var time = new DateTime(2024, 3, 7, 14, 5, 9, 123, DateTimeKind.Utc);
            var report = new BITrackingClientReportData(1)
            {
                Track_ID = "TEST",
                Track_ProtocolVer = "4.0",
                Track_Serial_Count = 1,
                Client_utcDateTime = time,
                Client_RandomUUID = "uuid-0001",
                Client_DeviceModel = "UX425EA",
                Client_CallerAppName = "TaldeNo",
                SerialNumber = "SN0001",
                BITrackingEventGroups = new List<BITrackingEventConfigSet>
                {
                    new BITrackingEventConfigSet
                    {
                        UI_Language = "en",
                        UAP_Version = "1.0.0.0",
                        Service_Version = "3.2.0.0",
                        CallerOSVersion = "10.0.19041.0",
                        Client_Events = new List<BITrackingEventDataSet>
                        {
                            new BITrackingEventDataSet { EventSubject = 104, EventCategory = "A", EventAction = 3, EventPage = 501, EventAppID = 3, EventCount = 2, EventClientTime = time },
                            new BITrackingEventDataSet { EventSubject = 106, EventCategory = "B", EventAction = 11, EventPage = 700, EventAppID = 3, EventCount = 1, EventClientTime = time },
                        }
                    }
                }
            };
            var envelope = new BITrackingClientEncryptedData(1)
            {
                Track_ID = report.Track_ID,
                Track_ProtocolVer = report.Track_ProtocolVer,
                Package = Convert.ToBase64String(ProtobufSerializer.PBSerialize(report))
            };

            var wire = ProtobufSerializer.PBSerialize(envelope);
            var envelopeBack = ProtobufSerializer.PBDeserialize<BITrackingClientEncryptedData>(wire);
            var back = ProtobufSerializer.PBDeserialize<BITrackingClientReportData>(Convert.FromBase64String(envelopeBack.Package));

            Assert.Equal(1, envelopeBack.myFormatVer);
            Assert.Equal(2, back.myFormatVer);
            Assert.Equal("TEST", back.Track_ID);
            Assert.Equal(time, back.Client_utcDateTime.ToUniversalTime());
            var group = Assert.Single(back.BITrackingEventGroups);
            Assert.Equal(report.BITrackingEventGroups[0], group);
            Assert.Equal(new[] { "A", "B" }, group.Client_Events.ConvertAll(e => e.EventCategory));
            Assert.Equal(new[] { 2, 1 }, group.Client_Events.ConvertAll(e => e.EventCount));
            Assert.Equal(new[] { 501, 700 }, group.Client_Events.ConvertAll(e => e.EventPage));
        }
    }
}
