using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using LiveUpdate.LiveUpdatePage_v2.Managers;
using LorneTor;
using Xunit;

namespace Tests.LiveUpdate
{
    // Everything that goes through LiveUpdateManager (its fields are WPF types: plugin commands,
    // language parsing (FlowDirection), DriverToolManager's constructor and BIOS filter, the
    // BIOS/driver merge) or WinRT (the AES download history) cannot load without the Windows
    // runtime and is not run here; these tests cover the parts of the driver list, version
    // comparison and the logger that can.
    public class LiveUpdateTests
    {
        [Fact]
        public void BiosFilesSortNewestFirst()
        {
            var files = new List<FileObjectData>
            {
                new FileObjectData { Version = "305" },
                new FileObjectData { Version = "310" },
                new FileObjectData { Version = "308" }
            };
            files.Sort(new BIOSFileObjectDataComparer());
            Assert.Equal(new[] { "310", "308", "305" }, files.Select(f => f.Version));
        }

        [Fact]
        public void DriverVersionsCompareByNumericParts()
        {
            // The manager's constructor (mini-PC check) reaches LiveUpdateManager, so it is taken
            // without it; CompareVersion uses none of its state.
            var manager = (DriverToolManager)RuntimeHelpers.GetUninitializedObject(typeof(DriverToolManager));
            Assert.Equal(1, manager.CompareVersion("V1.10", "1.9"));
            Assert.Equal(-1, manager.CompareVersion("1.2", "v1.2.1"));
            Assert.Equal(0, manager.CompareVersion("1.0", "1"));
            Assert.Equal(0, manager.CompareVersion("1.2a", "1.0"));
        }

        [Fact]
        public void SupportApiDriverListIsRead()
        {
            string reply = "{\"Result\":{\"Count\":2,\"Obj\":[{\"Name\":\"BIOS\",\"Count\":1,\"Files\":[{\"Title\":\"BIOS 310\",\"Version\":\"310\"}]}," +
                           "{\"Name\":\"Audio\",\"Count\":1,\"Files\":[{\"Title\":\"Audio driver\",\"Version\":\"6.0.9\"}]}]},\"Status\":\"SUCCESS\",\"Message\":\"\"}";
            DriverDownloadListV2 list = JsonSerializer.DeserializeJSon<DriverDownloadListV2>(reply);
            Assert.Equal("SUCCESS", list.Status);
            Assert.Equal(2, list.Result.Obj.Count);
            Assert.Equal("Audio", list.Result.Obj[1].Name);
            Assert.Equal("6.0.9", list.Result.Obj[1].Files[0].Version);
        }

        [Fact]
        public void SupportApiCpuNameReplyKeepsItsFaqLink()
        {
            string reply = "{\"Result\":{\"Obj\":[{\"Name\":\"Intel Core i7-1165G7\"}],\"FaqLink\":\"https://support.example/faq/cpu\"},\"Status\":\"SUCCESS\",\"Message\":\"\"}";
            var result = JsonSerializer.DeserializeJSon<CpuNameV2>(reply).Result;
            Assert.Equal("https://support.example/faq/cpu", result.FaqLink);
            Assert.Equal("Intel Core i7-1165G7", result.Obj[0].Name);
        }

        [Fact]
        public void UnreadableSupportApiReplyGivesNull()
        {
            Assert.Null(JsonSerializer.DeserializeJSon<DriverDownloadListV2>("<html>busy</html>"));
            Assert.Null(JsonSerializer.DeserializeJSon<DriverDownloadListV2>(null));
        }

        [Fact]
        public void LastCheckTimeIsReadAsUnixSeconds()
        {
            DateTime expected = new DateTime(1970, 1, 2, 0, 0, 0, DateTimeKind.Utc).ToLocalTime();
            Assert.Equal(expected, Converters.GetData(86400));
        }

        [Fact]
        public void QueuedLogLinesReachTheDailyFile()
        {
            // The log folder is normally under the package's LocalFolder (WinRT); point it at a
            // temporary folder instead.
            string folder = Path.Combine(Path.GetTempPath(), "lu_log_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            var util = new Utility();
            typeof(Utility).GetField("LogFolderFullPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, folder);
            try
            {
                util.EnqueueJobs("first line", "SoftwareUpdate").Wait();
                util.EnqueueJobs("second line", "SoftwareUpdate").Wait();
                string file = Path.Combine(folder, "SoftwareUpdate_" + DateTime.UtcNow.ToString("yyyyMMdd") + ".log");
                for (int i = 0; i < 50 && !File.Exists(file); i++)
                {
                    Thread.Sleep(100);
                }
                Thread.Sleep(200);
                Assert.Equal(new[] { "first line", "second line" }, File.ReadAllLines(file));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
