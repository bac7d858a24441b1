using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using GarviNix.Deduplication.Indexing;
using GarviNix.LDB;
using GarviNix.MFTEnumeration;
using GarviNix.TCP;
using GarviNix.Utility;
using SqliteWrapper;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The local database as the service drives it: file records go in through
    /// MainDatabaseOperations and the ManageDBWrapper queue of the profile, and are read back
    /// with EVSLDBOPerations. Each test works on its own user's database.
    /// </summary>
    public class LocalDatabaseTests : IDisposable
    {
        private readonly string _user = "ldb" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private readonly string _profile = "prof" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private string BackupSet { get { return "Default BackupSet_" + _profile; } }
        private string UserFolder { get { return Util.GetLocalPath() + "IBCOMMON\\" + _user; } }

        public void Dispose()
        {
            try { Directory.Delete(UserFolder.Replace('\\', Path.DirectorySeparatorChar), true); } catch (IOException) { }
        }

        private void Insert(params string[] paths)
        {
            InsertInto(BackupSet, 100, paths);
        }

        private void InsertInto(string backupSet, long size, params string[] paths)
        {
            List<RecordDetails> files = new List<RecordDetails>();
            foreach (string path in paths)
                files.Add(new RecordDetails { FilePath = path, Size = size, LastDateModified = "2024/03/05 14:07:09", SyncDate = "NA", Checksum = "sum-" + Path.GetFileName(path), MPCName = "PC1" });
            MainDatabaseOperations.Instance.Insert(new FileFoundEventArgs
            {
                UserName = _user, ProfileName = _profile, BackupSetName = backupSet, BackupSetId = DedupUtility.GetBkpSetID(backupSet),
                SetID = Guid.NewGuid().ToString(), ListFiles = files, MPCName = "PC1", IsFirstSet = true, IsFinalSet = true
            });
        }

        /// <summary>
        /// Returns once every request queued so far for the profile has been written: the
        /// profile's requests run in order, and this one signals when done.
        /// </summary>
        private void WaitForQueue()
        {
            ServerOperationsManager.Instance.UpdateBackupStatus(BackupSet, _user, _profile, new List<IndexHelper.IndexFileData>(), "1");
        }

        private EVSLDBOPerations OpenDatabase()
        {
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, _profile);
            Assert.True(db.DB_InitializeDB(Util.GetLocalPath(), _user, DedupUtility.DBOpType.MAINDB));
            return db;
        }

        private long CountFiles(string backupSet)
        {
            EVSLDBOPerations db = OpenDatabase();
            try
            {
                long count, size;
                Assert.True(db.GetBackupSetSummary(backupSet, out count, out size));
                return count;
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        private string Search(string folder, string pattern)
        {
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            EVSLDBOPerations db = EVSLDBOPerations.GetLDBObject(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, _profile);
            Assert.Equal(1, db.DB_GetDatabaseOperations(Util.GetLocalPath(), _user, folder, "terminate.txt", "temp", output, pattern, "search", "", new GlobalType.SearchMethods(), ""));
            string result = File.Exists(output) ? File.ReadAllText(output) : string.Empty;
            File.Delete(output);
            return result;
        }

        [Fact]
        public void StoredFileRecordIsFoundWithItsChecksumAndSize()
        {
            Insert(@"C:\data\report.txt", @"C:\data\sub\photo.jpg");
            WaitForQueue();

            EVSLDBOPerations db = OpenDatabase();
            try
            {
                Assert.Equal("sum-report.txt", db.GetChecksumFromFilePath("C:/data/report.txt"));
                Assert.Equal("sum-photo.jpg", db.GetChecksumFromFilePath("C:/data/sub/photo.jpg"));
                Assert.Equal(string.Empty, db.GetChecksumFromFilePath("C:/data/other.txt"));
                long count, size;
                Assert.True(db.GetBackupSetSummary(BackupSet, out count, out size));
                Assert.Equal(2, count);
                Assert.Equal(200, size);
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        [Fact]
        public void InsertingTheSameFileAgainUpdatesTheRecord()
        {
            Insert(@"C:\data\report.txt");
            Insert(@"C:\data\report.txt");
            WaitForQueue();

            Assert.Equal(1, CountFiles(BackupSet));
        }

        [Fact]
        public void UpdatingAFileOfOneBackupSetLeavesTheOtherSetsRecordOfIt()
        {
            Insert(@"C:\data\report.txt");
            InsertInto("Other set", 100, @"C:\data\report.txt");
            InsertInto(BackupSet, 250, @"C:\data\report.txt");
            WaitForQueue();

            EVSLDBOPerations db = OpenDatabase();
            try
            {
                long count, size;
                Assert.True(db.GetBackupSetSummary(BackupSet, out count, out size));
                Assert.Equal(1, count);
                Assert.Equal(250, size);
                Assert.True(db.GetBackupSetSummary("Other set", out count, out size));
                Assert.Equal(1, count);
                Assert.Equal(100, size);
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        [Fact]
        public void SearchMatchesWildcardsWithoutCaseAndStaysInTheFolder()
        {
            Insert(@"C:\data\Report.txt", @"C:\data\notes.doc", @"C:\other\report2.txt", @"C:\data\R&D.txt");
            WaitForQueue();

            string found = Search("/C:/data/", "rep*");
            Assert.Contains("fname=\"C:/data/Report.txt\"", found);
            Assert.DoesNotContain("notes.doc", found);
            Assert.DoesNotContain("report2.txt", found);

            Assert.Contains("fname=\"C:/data/Report.txt\"", Search("/C:/data/", "REPORT.TXT"));
            Assert.Contains("fname=\"C:/other/report2.txt\"", Search("/", "*.txt"));
            Assert.Equal(string.Empty, Search("/C:/data/", "*.jpg"));
            Assert.Contains("fname=\"C:/data/R&amp;D.txt\"", Search("/C:/data/", "r&d.txt"));
        }

        [Fact]
        public void DeletingAFileOrAFolderRemovesItsRecords()
        {
            Insert(@"C:\data\report.txt", @"C:\data\keep.txt", @"C:\photos\a.jpg", @"C:\photos\2020\b.jpg");
            WaitForQueue();

            AutoResetEvent deleted = new AutoResetEvent(false);
            MainDatabaseOperations.Instance.Delete(new DeleteDatabaseRequestArgs
            {
                DeletionInfo = new DeletionData { UserName = _user, ProfileName = _profile, BackupSetName = BackupSet },
                FolderPathList = new List<string> { "/C:/data/report.txt", "/C:/photos/" },
                DeleteCompleteSignal = deleted
            });
            Assert.True(deleted.WaitOne(TimeSpan.FromSeconds(60)));

            EVSLDBOPerations db = OpenDatabase();
            try
            {
                Assert.Equal(string.Empty, db.GetChecksumFromFilePath("C:/data/report.txt"));
                Assert.Equal("sum-keep.txt", db.GetChecksumFromFilePath("C:/data/keep.txt"));
                Assert.Equal(string.Empty, db.GetChecksumFromFilePath("C:/photos/2020/b.jpg"));
            }
            finally
            {
                db.DB_UnInitializeDB();
            }
        }

        [Fact]
        public void RenamingABackupSetMovesItsRecords()
        {
            Insert(@"C:\data\report.txt", @"C:\data\keep.txt");
            WaitForQueue();

            ServerOperationsManager.Instance.RenameDBEntries(new DBRename(_user, _profile, BackupSet, "Renamed set"));
            WaitForQueue();

            Assert.Equal(0, CountFiles(BackupSet));
            Assert.Equal(2, CountFiles("Renamed set"));
        }

        [Fact]
        public void EnumeratingABackupSetStoresItsFilesAndTotals()
        {
            string root = Path.Combine(Path.GetTempPath(), "enum" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(root, "sub"));
            File.WriteAllText(Path.Combine(root, "a.txt"), "abc");
            File.WriteAllText(Path.Combine(root, "sub", "b.txt"), "abcde");
            try
            {
                new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory).WriteBackupSetContent(BackupSet, _user, new[] { root });
                Assert.NotNull(ServerOperationsManager.Instance);
                FileEnumHandler.Instance.EnqueueRequest(new FileEnumRequest(BackupSet, _user, _profile, false, BackupSetChangeType.ADDORREMOVE, new List<string>()));

                DateTime until = DateTime.Now.AddSeconds(60);
                while ((CountFiles(BackupSet) < 2 || EnumerationStatistics.Instance.GetTotalStatistics(_user, BackupSet).Count != "2") && DateTime.Now < until)
                    Thread.Sleep(200);
                Assert.Equal(2, CountFiles(BackupSet));
                Statistics total = EnumerationStatistics.Instance.GetTotalStatistics(_user, BackupSet);
                Assert.Equal("2", total.Count);
                Assert.Equal("8", total.Size);
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void StatementParametersFollowTheWrappersBindingRules()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ibds");
            DBInterface db = new DBInterface();
            try
            {
                // Opening runs the native SQLite library that ships for this platform.
                Assert.True(db.OpenDataBase(file).IsSuccess);
                Assert.True(db.ExecuteDML("CREATE TABLE t (a char(10), b integer, c char(10))").IsSuccess);

                // An unbound parameter is NULL, a bind past the last one is ignored, and a '?'
                // inside a quoted literal is no parameter.
                DBCommand insert = (DBCommand)db.GetDBStatement("INSERT INTO t VALUES(?, ?, '?')", false);
                insert.BindParameter(1, "x", typeof(string));
                insert.BindParameter(3, "ignored", typeof(string));
                DBResult inserted = db.ExecuteNonQuery(insert);
                insert.Finalize();
                Assert.True(inserted.IsSuccess);
                Assert.Equal(1, (int)inserted.Data);

                DataTable rows = (DataTable)db.ExecuteQuery("SELECT a, b, c FROM t").Data;
                Assert.Equal("x", rows.Rows[0][0]);
                Assert.Equal(DBNull.Value, rows.Rows[0][1]);
                Assert.Equal("?", rows.Rows[0][2]);

                // SQL errors come back as a failed result rather than an exception.
                DBResult commit = db.ExecuteDML("COMMIT transaction;");
                Assert.False(commit.IsSuccess);
                Assert.False(string.IsNullOrEmpty(commit.Message));
            }
            finally
            {
                db.CloseDatabase();
                File.Delete(file);
            }
        }
    }
}
