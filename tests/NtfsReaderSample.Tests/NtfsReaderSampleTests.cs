using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DiscUtils;
using DiscUtils.Core.WindowsSecurity.AccessControl;
using DiscUtils.Ntfs;
using GarviNix.BackupRestore;
using Xunit;

namespace NtfsReaderSample.Tests
{
    /// <summary>
    /// Each job runs NtfsReaderSample.exe as the backup starts it: drive E is an NTFS image made
    /// here, drive F a folder; globalpath.txt names their snapshots (the same image and folder).
    /// </summary>
    public class NtfsReaderSampleTests : IDisposable
    {
        private const string DocAcl = "D:(A;;FA;;;BA)(A;;FR;;;WD)";
        private readonly string root = Path.Combine(Path.GetTempPath(), "ntfsreader-" + Guid.NewGuid().ToString("N"));
        private readonly string image, fat, basePath, embData, dbPath, zipPath;

        public NtfsReaderSampleTests()
        {
            image = Path.Combine(root, "e.img");
            fat = Path.Combine(root, "fat");
            basePath = Path.Combine(root, "base");
            embData = Path.Combine(root, "emb") + "/";
            dbPath = Path.Combine(root, "db", "IDMetadata_db.dat");
            zipPath = Path.Combine(root, "db", "IDMetadata.dat");
            Directory.CreateDirectory(Path.Combine(fat, "sub"));
            Directory.CreateDirectory(basePath);
            Directory.CreateDirectory(Path.Combine(embData, "E"));
            File.WriteAllText(Path.Combine(fat, "sub", "x.txt"), "x");
            File.WriteAllText(Path.Combine(fat, "y.txt"), "y");
            MakeImage();
            File.WriteAllLines(Path.Combine(basePath, "globalpath.txt"), new[] { image + "\\#E", fat + "\\#F" });

            // The last full backup's database, as the archive holds it.
            SystemBackupACL main = SystemBackupACL.GetInstance(dbPath, string.Empty);
            main.AddAcl_directory(image + "\\", "E:\\", 0);
            main.AddAcl_forfile(image + "\\readme.txt", "E:\\readme.txt", 0);
            main.DisposeItems();
            new EntireMachineBackupProcessManager().DotNetZipFile(zipPath, dbPath);
            File.Delete(dbPath);
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        private void MakeImage()
        {
            using (FileStream stream = File.Create(image))
            {
                long size = 16 * 1024 * 1024;
                stream.SetLength(size);
                using (NtfsFileSystem ntfs = NtfsFileSystem.Format(stream, "E", Geometry.FromCapacity(size), 0, size / 512))
                {
                    ntfs.CreateDirectory("docs");
                    foreach (string file in new[] { "docs\\a.txt", "docs\\b.txt", "readme.txt" })
                        using (Stream s = ntfs.OpenFile(file, FileMode.Create, FileAccess.ReadWrite))
                            s.WriteByte(1);
                    ntfs.SetSecurity("docs\\b.txt", new RawSecurityDescriptor("O:BAG:BA" + DocAcl));
                }
            }
        }

        /// <summary>Renames the $BITMAP attribute of the file table's own record, as a damaged volume.</summary>
        private void BreakBitmap()
        {
            using (FileStream stream = new FileStream(image, FileMode.Open, FileAccess.ReadWrite))
            {
                BinaryReader reader = new BinaryReader(stream);
                stream.Position = 0x0B;
                long clusterSize = reader.ReadUInt16() * (long)stream.ReadByte();
                stream.Position = 0x30;
                long record = reader.ReadInt64() * clusterSize;
                stream.Position = record + 0x14;
                long attribute = record + reader.ReadUInt16();
                while (true)
                {
                    stream.Position = attribute;
                    uint type = reader.ReadUInt32();
                    Assert.NotEqual(0xFFFFFFFFu, type);
                    if (type == 0xB0)
                    {
                        stream.Position = attribute;
                        new BinaryWriter(stream).Write(0xB8u);
                        return;
                    }
                    attribute += reader.ReadUInt32();
                }
            }
        }

        private int Run(params string[] args)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NtfsReaderSample.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            string line = string.Join(" ", args.Select(a => "\"" + a + "\""));
            ProcessStartInfo info = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + line) { UseShellExecute = false };
            info.EnvironmentVariables["WINDOWS_DRIVE_E"] = image;
            info.EnvironmentVariables["WINDOWS_DRIVE_F"] = fat;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(info))
            {
                Assert.True(p.WaitForExit(120000));
                return p.ExitCode;
            }
        }

        private void RunOp(string op, string statusFile, string expected = "SUCCESS")
        {
            Assert.Equal(0, Run(dbPath, basePath, embData, op));
            Assert.Equal(expected, File.ReadAllText(Path.Combine(embData, statusFile)));
        }

        /// <summary>Rows of a query on an entry of the archive, or on a database file.</summary>
        private List<string> Rows(string sql, string entry = null, string file = null)
        {
            if (entry != null)
            {
                string folder = Path.Combine(root, "check");
                new EntireMachineBackupProcessManager().UnzipMainDB(entry, zipPath, folder);
                file = Path.Combine(folder, entry);
            }
            List<string> rows = new List<string>();
            using (SQLiteConnection connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                using (SQLiteCommand command = new SQLiteCommand(sql, connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetValue(i).ToString())));
            }
            SQLiteConnection.ClearAllPools();
            return rows;
        }

        [Fact]
        public void Update_ReadsTheNtfsFileTableAndWalksTheFolderIntoTheArchive()
        {
            RunOp("UPDATE", "ntfsReaderSync.txt");

            Assert.Equal(new[] { "E:\\", "E:\\docs", "E:\\docs\\a.txt", "E:\\docs\\b.txt", "E:\\readme.txt" },
                Rows("SELECT PATH FROM NTFS_BITMAP WHERE PATH NOT LIKE 'E:\\System Volume Information%' ORDER BY PATH", "IDMetadata_db.dat_NTFS"));
            Assert.Equal(new[] { "F:\\|1|1", "F:\\sub|1|1", "F:\\sub\\x.txt|0|1", "F:\\y.txt|0|1" },
                Rows("SELECT PATH, IS_DIR, MODIFIED FROM ACL_INFO ORDER BY PATH", "IDMetadata_db.dat_FAT"));
            Assert.Equal(new[] { "E:\\", "E:\\readme.txt" }, Rows("SELECT PATH FROM ACL_INFO ORDER BY PATH", "IDMetadata_db.dat"));
            Assert.False(File.Exists(dbPath + "_FAT"));
            Assert.False(File.Exists(dbPath + "_NTFS"));
        }

        [Fact]
        public void BitmapError_IsReportedAndUpdateNtfsTakesTheFilesFromTheMainDatabase()
        {
            RunOp("PROCESSBITMAPERROR", "ntfsReaderProcessError.txt");
            BreakBitmap();
            RunOp("PROCESSBITMAPERROR", "ntfsReaderProcessError.txt", "FAILURE");
            Assert.Contains("drive:E.", File.ReadAllText(Path.Combine(embData, "ntfsReaderProcessError.txt_error.txt")));

            RunOp("UPDATENTFS", "ntfsReaderSync.txt");

            Assert.Equal(new[] { "E:\\", "E:\\readme.txt" }, Rows("SELECT PATH FROM NTFS_BITMAP ORDER BY PATH", file: dbPath + "_NTFS"));
            Assert.Equal(4, Rows("SELECT PATH FROM ACL_INFO", "IDMetadata_db.dat_FAT").Count);
            Assert.True(File.Exists(dbPath));
        }

        [Fact]
        public void UpdateAcl_StoresTheRulesOfTheChangedFiles()
        {
            File.WriteAllLines(Path.Combine(embData, "E", "E_file1.txt"), new[] { "E:\\docs\\b.txt" });

            RunOp("UPDATEACL", "ntfsReaderSyncComplete.txt");

            Assert.Equal(new[] { "E:\\|1|1", "E:\\docs\\b.txt|0|1", "E:\\readme.txt|0|0" },
                Rows("SELECT PATH, IS_DIR, MODIFIED FROM ACL_INFO ORDER BY PATH", "IDMetadata_db.dat"));
            Assert.Equal(DocAcl, Rows("SELECT ACL FROM ACL_INFO WHERE PATH = 'E:\\docs\\b.txt'", "IDMetadata_db.dat").Single());
            Assert.False(File.Exists(dbPath));

            // After a bitmap error: the main database stays extracted and the listed files join the bitmap list.
            RunOp("UPDATENTFS", "ntfsReaderSync.txt");
            RunOp("UPDATEACLNTFS", "ntfsReaderSyncComplete.txt");

            Assert.Equal(new[] { "E:\\", "E:\\docs\\b.txt", "E:\\readme.txt" },
                Rows("SELECT PATH FROM NTFS_BITMAP ORDER BY PATH", "IDMetadata_db.dat_NTFS"));
            Assert.Equal(3, Rows("SELECT PATH FROM ACL_INFO", "IDMetadata_db.dat").Count);
            Assert.False(File.Exists(dbPath + "_NTFS"));
        }

        [Fact]
        public void UpdateAcl_ReportsFailureWhenTheArchiveHasNoMainDatabase()
        {
            File.Delete(zipPath);
            File.WriteAllText(dbPath + "_FAT", "");
            new EntireMachineBackupProcessManager().DotNetZipFile(zipPath, dbPath + "_FAT");
            File.Delete(dbPath + "_FAT");

            RunOp("UPDATEACL", "ntfsReaderSyncComplete.txt", "FAILURE");
        }

        [Fact]
        public void FewerThanFourArguments_ReturnsWithoutWork()
        {
            Assert.Equal(0, Run(dbPath, basePath, embData));

            Assert.Empty(Directory.GetFiles(embData));
        }
    }
}
