/*
 * Stores tracking events in a local SQLite file instead of sending them, merging repeats and
 * capping the table size. BISendEvent builds the event row. WriteEventItemSqliteAsync then runs on
 * a thread-pool task: it opens the database under the IOStaff location, creates the table if
 * needed and trims old rows. It then either adds the new count to a matching row from the last ten
 * minutes or inserts a new row. Queries go through Dapper, which fills each @ parameter from the
 * property of the same name.
 */
using JalleMex.Collection.ControlConfig;
using BusinessIntelligence.Collection;
using Dapper;
using System;
using Microsoft.Data.Sqlite;
using System.Linq;
using System.Threading.Tasks;

namespace JalleMex.Collection.Recorder
{
    public class RecorderStrategyV2 : AbstractRecorderStrategy
    {
        private const string _dbPath = ".\\Test.db";
        private const string _cnPrefix = "data source=";
        private const string _projectName = "TaldeNo";
        /// <summary>
        /// File suffix; the database path is the IOStaff location, a backslash, the project name
        /// and this suffix.
        /// </summary>
        readonly string BIDB = ".bidb";
        private string _fileName = string.Empty;
        /// <summary>
        /// Row cap: once the table holds more than 5000 rows, the oldest ones are removed down to
        /// 4500.
        /// </summary>
        private const int _maxSafetyCounts = 5000;
        /// <summary>
        /// Finds earlier rows of the same event kind: all six descriptive columns must match, while
        /// device, time and count are not compared.
        /// </summary>
        private const string _selectSameBIDataScript = @"SELECT * FROM BIData WHERE 
Subject = @Subject 
AND Category = @Category 
AND AppId = @AppId 
AND Action = @Action 
AND Page = @Page 
AND Label = @Label";
        /// <summary>
        /// Positional insert, so the parameter order must match the column order of the CREATE
        /// TABLE script below.
        /// </summary>
        private const string _insertBIDataScript = @"INSERT INTO BIData VALUES (
@GUID,
@ClientTime,
@SN,
@DeviceUUID,
@Model,
@ProductType,
@CallerAppName,
@ManufacturingDate,
@Lang,
@CallerAppVer,
@CallerOSVer,
@CallerServiceVer,
@Subject,
@Category,
@AppId,
@Action,
@Page,
@Label,
@Count,
@Reserved,
@Hash)";
        /// <summary>
        /// GUID is the primary key, so inserting an event whose GUID already exists fails and is
        /// reported as FileIoError.
        /// </summary>
        private const string _createBIDataScript = @"
CREATE TABLE IF NOT EXISTS BIData (
    GUID VARCHAR(70),
    ClientTime DATETIME,
    SN VARCHAR(65),
    DeviceUUID VARCHAR(70),
    Model VARCHAR(64),
    ProductType INTEGER,
    CallerAppName VARCHAR(40),
    ManufacturingDate DATETIME,
    Lang VARCHAR(20),
    CallerAppVer VARCHAR(30),
    CallerOSVer VARCHAR(30),
    CallerServiceVer VARCHAR(30),
    Subject INTEGER,
    Category VARCHAR(256),
    AppId INTEGER,
    Action INTEGER,
    Page INTEGER,
    Label VARCHAR(256),
    Count INTEGER,
    Reserved VARCHAR(256),
    Hash VARCHAR(800),
    CONSTRAINT BIData_PK PRIMARY KEY (GUID)
)";
        private const string _selectBIDataCountScript = @"SELECT COUNT(GUID) FROM BIData";
        private const string _deleteBIDataByTimeWithLimitScript = @"DELETE FROM BIData WHERE GUID IN 
(SELECT GUID FROM BIData ORDER BY ClientTime LIMIT @Count
)";

        public RecorderStrategyV2(RecoderIOStaff ioStaff) : base(ioStaff)
        {
        }

        /// <summary>
        /// A count of 0 is stored as 1, so every call records at least one occurrence.
        /// </summary>
        public override async Task<BIErrorCode> BISendEvent(BI_SUBJECTS subject, string category, BI_BEHAVIOR action, BI_PAGES page, string appId, string label, uint count = 1)
        {
            if (count == 0)
            {
                count = 1;
            }

            var data = BIEventDataBuilder.EventBuilder(UserConfiguration.Context, subject, category, action, page, appId, label, count);
            return await WriteEventItemSqliteAsync(data);
        }

        /// <summary>
        /// Queues nothing; it only reports Success when IOStaff has been configured and Uninit
        /// otherwise.
        /// </summary>
        public override async Task<BIErrorCode> EnqueueJobs(string @params, string fileName)
        {
            return IOStaff.IsConfig ? BIErrorCode.Success : BIErrorCode.Uninit;
        }

        public override async Task InitTimer()
        {
        }


        private void CreateDBTable()
        {
        }

        /// <summary>
        /// Runs the synchronous SQLite work on the thread pool with a new connection for each
        /// event; any failure is reported as FileIoError rather than thrown.
        /// </summary>
        private async Task<BIErrorCode> WriteEventItemSqliteAsync(BIEventData data)
        {
            return await Task.Run(() =>
            {
                BIErrorCode retCode = BIErrorCode.Success;
                _fileName = this.IOStaff.Location + "\\" + _projectName + this.BIDB;
                try
                {
                    using (SqliteConnection connection = new SqliteConnection(_cnPrefix + _fileName))
                    {
                        // A null event returns Success without opening the database.
                        if (data == null) { return retCode; }
                        connection.Open();
                        connection.Execute(_createBIDataScript);
                        // Trimming runs before the write, so after an insert the table can hold
                        // 5001 rows until the next call trims it.
                        this.DeleteEventDataOverAmount(connection);
                        // Sorted newest first in memory, so the first element is the most recent
                        // matching row.
                        var sameDatas = connection.Query<BIEventData>(_selectSameBIDataScript,
                            new
                            {
                                Subject = data.Subject,
                                Category = data.Category,
                                AppId = data.AppId,
                                Action = data.Action,
                                Page = data.Page,
                                Label = data.Label
                            }).OrderByDescending(b => b.ClientTime).ToList();
                        if (sameDatas.Count() > 0)
                        {
                            var latestOne = sameDatas[0];
                            // Merge window: if the newest match is less than 10 minutes older than
                            // this event, its Count grows by this event's count and no row is
                            // added, e.g. stored 3 plus new 2 becomes 5. The signed difference
                            // means a stored row newer than this event also merges.
                            if (data.ClientTime - latestOne.ClientTime < TimeSpan.FromMinutes(10))
                            {
                                connection.Execute(@"UPDATE BIData SET Count = @Count WHERE GUID = @GUID",
                                    new
                                    {
                                        Count = latestOne.Count + data.Count,
                                        GUID = latestOne.GUID
                                    });
                                return retCode;
                            }
                        }
                        connection.Execute(_insertBIDataScript, data);
                    }
                }
                catch (Exception)
                {
                    // Open, create, query, update and insert failures all end here as FileIoError.
                    retCode = BIErrorCode.FileIoError;
                }
                return retCode;
            });
        }

        /// <summary>
        /// For example, 5200 rows give 5200 − 5000 + 500 = 700 deletions, leaving 4500. The guard
        /// stops any delete count outside 1 to the total, and failures are swallowed so a failed
        /// trim does not block the write.
        /// </summary>
        private void DeleteEventDataOverAmount(SqliteConnection connection)
        {
            try
            {
                var totalBICount = connection.Query<int>(_selectBIDataCountScript).First();
                if (totalBICount > _maxSafetyCounts)
                {
                    int deleteCount = totalBICount - _maxSafetyCounts + 500;
                    if (deleteCount <= 0 || deleteCount > totalBICount)
                    {
                        return;
                    }
                    connection.Execute(_deleteBIDataByTimeWithLimitScript,
                        new
                        {
                            Count = deleteCount
                        });
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
