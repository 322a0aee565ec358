/*
 * Tests the business-intelligence pieces by reaching past the constructors that need WinRT: the
 * SQLite store is driven through its private write method, and private rules are called by
 * reflection. Objects whose constructors read UserConfiguration are made with
 * RuntimeHelpers.GetUninitializedObject and given only the private fields the tested path reads.
 * The other classes check a protobuf round trip of a report batch inside its envelope, the JSON
 * form of a recorded event, the dispatch list's handling of a failed task, and the parsing of a
 * driver-list reply. ConfigUtils keeps static state, so its tests reset it both before and after.
 */
using System;
using System.Collections.Generic;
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
    // BITrackingManager, RecoderIOStaff and the recorders' BISendEvent all read the shared
    // UserConfiguration, which reads the Windows build through WinRT when it is first built: that
    // throws on Linux, so Init and the send calls are traced, not tested (among them: no store
    // without the RPC service). The rules they join are tested: the TrackID checksum, the service
    // version rule, and the SQLite store of RecorderStrategyV2 that BISendEvent writes through.
    // One class, so the tests that share ConfigUtils run one after another.
    public class BITrackingManagerTests : IDisposable
    {
        // RecoderIOStaff's constructor reads UserConfiguration, so the store's IO staff is the
        // object without it, given the folder the constructor would have set.
        private readonly string _location = Path.Combine(Path.GetTempPath(), "bi-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own store and its own
        /// temporary folder.
        /// </summary>
        private readonly RecorderStrategyV2 _store;

        public BITrackingManagerTests()
        {
            // GetUninitializedObject runs no constructor, so every field of the staff stays at its
            // default except the one set next.
            var staff = (RecoderIOStaff)RuntimeHelpers.GetUninitializedObject(typeof(RecoderIOStaff));
            // The field is found by its exact private name; if it were renamed, GetField would
            // return null and SetValue would throw a NullReferenceException.
            typeof(RecoderIOStaff).GetField("_location", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(staff, _location);
            _store = new RecorderStrategyV2(staff);
        }

        /// <summary>
        /// Runs after every test in this class.
        /// </summary>
        public void Dispose()
        {
            // Pooled SQLite connections can keep the database file open, so the pools are cleared
            // before the delete.
            SqliteConnection.ClearAllPools();
            File.Delete(StorePath);
        }

        // The file RecorderStrategyV2 writes to.
        private string StorePath => _location + "\\TaldeNo.bidb";

        // The write that RecorderStrategyV2.BISendEvent hands its built event to.
        private Task<BIErrorCode> Write(string category, uint count, string label = "x")
        {
            // The enum casts give the numbers the read-back test expects: 106 for the subject, 3
            // for the action and 700 for the page; the count arrives as uint and is stored as int.
            var data = new BIEventData
            {
                GUID = Guid.NewGuid().ToString("D"),
                ClientTime = DateTime.UtcNow,
                Subject = (int)BI_SUBJECTS.TALDENO_OPTIMIZATION,
                Category = category,
                AppId = 3,
                Action = (int)BI_BEHAVIOR.Click,
                Page = (int)BI_PAGES.TALDENO_HARDWARE_MAIN,
                Label = label,
                Count = (int)count,
            };
            // Looked up by name as a non-public instance method, so a rename shows up here as a
            // null method.
            var write = typeof(RecorderStrategyV2).GetMethod("WriteEventItemSqliteAsync", BindingFlags.NonPublic | BindingFlags.Instance);
            // A synchronous throw inside the method arrives wrapped in a
            // TargetInvocationException, while an asynchronous failure comes back through the
            // returned task.
            return (Task<BIErrorCode>)write.Invoke(_store, new object[] { data });
        }

        private List<(long Subject, string Category, long Action, long Page, long AppId, string Label, long Count)> ReadStore()
        {
            // Integer columns are read as Int64, so the tuple uses long and the expected values
            // carry the L suffix.
            var rows = new List<(long, string, long, long, long, string, long)>();
            // Opens its own connection to the file, separate from the store's, so only what was
            // written to disk is seen.
            using (var connection = new SqliteConnection("Data Source=" + StorePath))
            {
                connection.Open();
                var command = connection.CreateCommand();
                // There is no ORDER BY, so the tests check rows with Single and Contains rather
                // than by position.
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
            return rows;
        }

        [Fact]
        public async Task RecordedEventIsReadBackFromTheStore()
        {
            // The write must report Success before the file is read back.
            Assert.Equal(BIErrorCode.Success, await Write("Store_Test", 1, "label-1"));

            var row = Assert.Single(ReadStore());
            // The tuple is compared field by field: subject 106, category, action 3, page 700, app
            // id 3, label and count.
            Assert.Equal((106L, "Store_Test", 3L, 700L, 3L, "label-1", 1L), row);
        }

        [Fact]
        public async Task RepeatedEventIsCountedInOneRow()
        {
            // Both "Repeat" writes use the default label "x" and differ only in GUID, client time
            // and count.
            await Write("Repeat", 2);
            await Write("Repeat", 3);
            await Write("Other", 1);

            // The two "Repeat" writes merge into one row whose count is 2 + 3 = 5, while "Other"
            // keeps its own row, giving two rows in all.
            var rows = ReadStore();
            Assert.Equal(2, rows.Count);
            Assert.Contains(rows, r => r.Category == "Repeat" && r.Count == 5);
            Assert.Contains(rows, r => r.Category == "Other" && r.Count == 1);
        }

        [Fact]
        public async Task StoreThatCannotBeOpenedReportsFileIoError()
        {
            // A folder where the database file should be.
            Directory.CreateDirectory(StorePath);
            // The blocked open is reported as a FileIoError result rather than thrown.
            try
            {
                Assert.Equal(BIErrorCode.FileIoError, await Write("Blocked", 1));
            }
            finally
            {
                // The folder is removed here because File.Delete in Dispose cannot delete a
                // directory.
                Directory.Delete(StorePath);
            }
        }

        [Fact]
        public void TrackIdIsUnwrappedOnlyWhenItsChecksumMatches()
        {
            // "40" is the checksum of "TEST" (sum of the ASCII codes, low byte, in hex).
            Assert.True(new SimpleCheckSum().ValidateCheckSumString("40TEST", out string trackId));
            // With a matching checksum, the text after the two hex digits is returned as the track
            // id.
            Assert.Equal("TEST", trackId);
            Assert.False(new SimpleCheckSum().ValidateCheckSumString("41TEST", out trackId));
            // On a mismatch the out value is "Unknown", not the unchecked payload.
            Assert.Equal("Unknown", trackId);
        }

        [Fact]
        public void ServiceVersionChoosesFileOrSqliteRecorder()
        {
            // Init keeps the SQLite recorder (V2) when this is true and sets the file recorder (V1)
            // otherwise. It reads no field, so the manager is the object without its constructor.
            var manager = RuntimeHelpers.GetUninitializedObject(typeof(BITrackingManager));
            var rule = typeof(BITrackingManager).GetMethod("CheckSQLiteVersionService", BindingFlags.NonPublic | BindingFlags.Instance);
            // Wraps the private rule so each version string can be checked in one line.
            Func<string, bool> usesSqlite = version => (bool)rule.Invoke(manager, new object[] { version });

            // The cases differ only in the third component: 4 gives false and 5 gives true, for
            // major versions 1 and 3 alike.
            Assert.False(usesSqlite("1.1.4.0"));
            Assert.True(usesSqlite("1.1.5.0"));
            Assert.False(usesSqlite("3.1.4.0"));
            Assert.True(usesSqlite("3.1.5.0"));
        }

        [Fact]
        public void ServerControlCodeBlacklistsTrackIdsModelsAndSubjects()
        {
            try
            {
                // Starts from the default config, whatever earlier tests left behind.
                ConfigUtils.ResetConfig();
                // The JSON body the BI server answers an upload with.
                var reply = JsonConvert.DeserializeObject<ControlCodeDto>(
                    "{\"ConfigVersion\":7,\"UploadPeriod\":1,\"IsBlockedUUID\":false," +
                    "\"Blacklisted\":{\"Subjects\":[106],\"TrackIds\":[\"TEST\"],\"Models\":[\"UX425EA\"]}}");

                ConfigUtils.UpdateConfig(reply);

                // Right after this update, with UploadPeriod 1, no forced upload is reported as
                // due.
                Assert.False(ConfigUtils.CheckForceUploadTime());
                // ValidateBIByConfig takes a track id and a model and fails when either one is
                // blacklisted; only a pair with neither passes.
                Assert.False(ConfigUtils.ValidateBIByConfig("TEST", "X13"));
                Assert.False(ConfigUtils.ValidateBIByConfig("OTHER", "UX425EA"));
                Assert.True(ConfigUtils.ValidateBIByConfig("OTHER", "X13"));
                // TALDENO_OPTIMIZATION is subject 106, which the reply blacklists, so it is
                // filtered out while TALDENO_MAIN passes.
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
                // The first update sets version 3 and blocks this device's UUID.
                ConfigUtils.UpdateConfig(new ControlCodeDto { ConfigVersion = 3, IsBlockedUUID = true });

                // A reply with no values set is applied on top of it.
                ConfigUtils.UpdateConfig(new ControlCodeDto());

                // The version from the first update is still in place after the empty reply.
                Assert.Equal(3, ConfigUtils.ControlConfig.ConfigVersion);
                // The blocked UUID still fails every track id and model, even ones on no
                // blacklist.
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
            // A UTC time with milliseconds, so the round trip has to keep sub-second precision.
            var time = new DateTime(2024, 3, 7, 14, 5, 9, 123, DateTimeKind.Utc);
            // Built with format version 1, yet the asserts expect the report to read back as 2
            // while the envelope keeps 1.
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
            // Package holds the serialized report as Base64 text, so the bytes pass through two
            // protobuf layers.
            var envelope = new BITrackingClientEncryptedData(1)
            {
                Track_ID = report.Track_ID,
                Track_ProtocolVer = report.Track_ProtocolVer,
                Package = Convert.ToBase64String(ProtobufSerializer.PBSerialize(report))
            };

            var wire = ProtobufSerializer.PBSerialize(envelope);
            var envelopeBack = ProtobufSerializer.PBDeserialize<BITrackingClientEncryptedData>(wire);
            // Unwraps in reverse order: the envelope first, then the report decoded from its
            // Base64 Package.
            var back = ProtobufSerializer.PBDeserialize<BITrackingClientReportData>(Convert.FromBase64String(envelopeBack.Package));

            Assert.Equal(1, envelopeBack.myFormatVer);
            Assert.Equal(2, back.myFormatVer);
            Assert.Equal("TEST", back.Track_ID);
            // The instant is compared in UTC, so the check does not depend on the DateTime kind
            // set by deserialization.
            Assert.Equal(time, back.Client_utcDateTime.ToUniversalTime());
            var group = Assert.Single(back.BITrackingEventGroups);
            // The group is compared with the original using the group type's own equality.
            Assert.Equal(report.BITrackingEventGroups[0], group);
            // The events come back in the order they were sent.
            Assert.Equal(new[] { "A", "B" }, group.Client_Events.ConvertAll(e => e.EventCategory));
            Assert.Equal(new[] { 2, 1 }, group.Client_Events.ConvertAll(e => e.EventCount));
            Assert.Equal(new[] { 501, 700 }, group.Client_Events.ConvertAll(e => e.EventPage));
        }
    }

    public class BIEventRecordTests
    {
        [Fact]
        public void EventWithQuotesAndBackslashesIsRecordedAsValidJson()
        {
            // The category holds double quotes and the label holds backslashes, both of which must
            // be escaped in JSON.
            using (var data = new EventDataContract(106, "Say \"Hi\"", 3, 700, "3", @"C:\Temp\a.txt", 1))
            {
                // Parse throws on malformed JSON, so parsing alone shows the escaping worked.
                var record = Newtonsoft.Json.Linq.JObject.Parse(data.Serializer());

                Assert.Equal("Say \"Hi\"", (string)record["EventCategory"]);
                Assert.Equal(@"C:\Temp\a.txt", (string)record["EventLabel"]);
                Assert.Equal(1, (int)record["EventCount"]);
            }
        }
    }

    public class BIRecorderDispatchTests
    {
        // A strategy that only hands a task to the shared dispatch run, as RecorderStrategyV1.EnqueueJobs does.
        private sealed class Dispatcher : AbstractRecorderStrategy
        {
            public Dispatcher(RecoderIOStaff ioStaff) : base(ioStaff) { }
            /// <summary>
            /// Exposes the protected dispatch run so the test can hand it a task directly.
            /// </summary>
            public Task<BIErrorCode> Run(Task<BIErrorCode> task) => RunDispatchingTask(task);
            /// <summary>
            /// Neither send path is used in this test, so both throw if they are ever reached.
            /// </summary>
            public override Task<BIErrorCode> BISendEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1) => throw new NotSupportedException();
            public override Task<BIErrorCode> EnqueueJobs(string @params, string fileName) => throw new NotSupportedException();
            public override Task InitTimer() => Task.CompletedTask;
        }

        [Fact]
        public async Task DispatchedTaskThatThrowsIsNotReportedAsSuccess()
        {
            // RecoderIOStaff's constructor reads UserConfiguration (WinRT), so the staff is the
            // object without it, given the dispatch list the constructor would have made.
            var staff = (RecoderIOStaff)RuntimeHelpers.GetUninitializedObject(typeof(RecoderIOStaff));
            // RunDispatchingTask adds the task to this list and removes it again, so the list must
            // exist before the run starts.
            typeof(RecoderIOStaff).GetField("_dispatchingTasks", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(staff, new List<Task>());
            var dispatcher = new Dispatcher(staff);

            // The task is already faulted, so the failure surfaces as soon as the dispatch run
            // awaits it.
            var result = await dispatcher.Run(Task.FromException<BIErrorCode>(new IOException("disk full")));

            // The failure becomes an error result instead of an exception or a false Success.
            Assert.NotEqual(BIErrorCode.Success, result);
            // Even a failed task is taken off the dispatch list.
            Assert.Empty(staff.DispatchingTasks);
        }
    }

    public class GiftBoxDriverListTests
    {
        [Fact]
        public void CpuNameReplyKeepsItsFaqLink()
        {
            // The link sits under Result next to the Obj array, not inside an Obj entry.
            string reply = "{\"Result\":{\"Obj\":[{\"Name\":\"Intel Core i7-1165G7\"}],\"FaqLink\":\"https://support.example/faq/cpu\"},\"Status\":\"SUCCESS\",\"Message\":\"\"}";
            // Parsed with the project's own JSON helper, and only its Result is kept.
            var result = GiftBox.Common.JsonSerializer.DeserializeJSon<GiftBox.Common.DriverDownloadList.CpuNameV2>(reply).Result;
            Assert.Equal("https://support.example/faq/cpu", result.FaqLink);
            Assert.Equal("Intel Core i7-1165G7", result.Obj[0].Name);
        }
    }
}
