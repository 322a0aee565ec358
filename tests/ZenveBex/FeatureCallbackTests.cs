/*
 * Calls the CST client callbacks directly and checks the lines FeatureCallback writes to the CVF
 * log, reading only the text added during each call.
 */
using System;
using System.IO;
using Intel.Cst.Client;
using Xunit;
using ZenveBex;

namespace ZenveBexTests
{
    // The Intel CST service is not here: the callbacks are called as its client calls them.
    public class FeatureCallbackTests
    {
        private static string LogAfter(Action action)
        {
            // The log's size before the action marks where the new text starts; a missing file
            // counts as size 0.
            long start = File.Exists(Program.CVFLogPath) ? new FileInfo(Program.CVFLogPath).Length : 0;
            action();
            // FileShare.ReadWrite lets the test open the file while the logger may still have it
            // open for writing.
            using var stream = new FileStream(Program.CVFLogPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            stream.Seek(start, SeekOrigin.Begin);
            return new StreamReader(stream).ReadToEnd();
        }

        [Fact]
        public void ServiceEvents_AreWrittenToTheCVFLog()
        {
            var callback = new FeatureCallback();

            string log = LogAfter(() =>
            {
                callback.OnEvent(FeatureType.LOCK, EventType.MONITOR_CHANGE, true);
                callback.OnSuccess(FeatureType.APPLICATION, ResponseType.Enable);
            });

            Assert.Contains("OnEvent - Event [MONITOR_CHANGE] for feature [LOCK] received from service. Event payload [True]", log);
            Assert.Contains("OnSuccess with response [Enable], feature [APPLICATION] from service", log);
        }

        [Fact]
        public void ServiceError_IsLoggedWithItsFeature()
        {
            var callback = new FeatureCallback();
            // A fresh Guid in the description ties the matched line to this run and not to older
            // log text.
            string description = "sensor lost " + Guid.NewGuid();

            string log = LogAfter(() => callback.OnError(FeatureType.WAKE, new Error(ErrorType.IPFNotAvailable, description)));

            Assert.Contains("OnError - feature [WAKE] received error [" + description + "] from service, ErrorType= IPFNotAvailable", log);
        }

        [Fact]
        public void PayloadOfAnotherType_IsLoggedNotThrown()
        {
            var callback = new FeatureCallback();

            // The double payload makes handling fail inside OnEvent. The callback logs the failure
            // and does not pass it on, so the test finishes without an exception.
            string log = LogAfter(() => callback.OnEvent(FeatureType.ONLOOKERDETECTION, EventType.PROXIMITY, 0.5d));

            Assert.Contains("Exception on handling OnEvent [", log);
        }
    }
}
