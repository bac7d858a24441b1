using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GarviNix.BackupRestore;
using GarviNix.LDB;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// A large file is cut into chunks for the engines at backup (FileSplittingManager) and put
    /// back together from the chunks at restore (FileMerger).
    /// </summary>
    public class LargeFileTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "lf" + Guid.NewGuid().ToString("N"));

        public LargeFileTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            try { Directory.Delete(_folder, true); } catch (IOException) { }
            try { Directory.Delete((Util.GetLocalPath() + "IBCOMMON\\LargeFileSplit\\disk.vmdat").Replace('\\', Path.DirectorySeparatorChar), true); } catch (IOException) { }
        }

        [Fact]
        public void SplitThenMergeGivesBackTheSameBytes()
        {
            const int chunkSize = 64 * 1024;
            byte[] content = new byte[chunkSize * 2 + 1234];
            new Random(7).NextBytes(content);
            string master = Path.Combine(_folder, "disk.vmdat");
            File.WriteAllBytes(master, content);

            EVSGlobals objGlobal = new EVSGlobals();
            objGlobal.LargeFileOperationStatus[master] = new LargeFileOperationStatusInfo();
            FileSplittingManager.Instance.StartSplitting(master, 3, 3, chunkSize, objGlobal);
            DateTime deadline = DateTime.Now.AddSeconds(30);
            while (!objGlobal.LargeFileOperationStatus[master].IsSplittingCompleted && DateTime.Now < deadline)
                Thread.Sleep(50);
            List<string> chunks = FileSplittingManager.Instance.GetSplitFiles(master);
            Assert.Equal(3, chunks.Count);
            Assert.Equal(chunkSize, new FileInfo(chunks[0]).Length);

            string restoreFolder = Path.Combine(_folder, "restored");
            objGlobal.LargeFileRestoreTempPath = Path.GetDirectoryName(chunks[0]);
            objGlobal.LargeFileRestoreOriginalPath = Path.Combine(restoreFolder, "disk.vmdat");
            FileMerger merger = new FileMerger();
            ManualResetEvent merged = new ManualResetEvent(false);
            merger.FileMergingSuccededEvent += (sender, e) => merged.Set();
            merger.StartMerging(objGlobal.LargeFileRestoreOriginalPath, "disk.vmdat", chunks.Count, string.Empty, objGlobal, 3);
            // Chunks may come back from the engines in any order.
            foreach (string chunk in chunks.AsEnumerable().Reverse())
                merger.PushSplitFileForMerging(Path.GetFileName(chunk));

            Assert.True(merged.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal(content, File.ReadAllBytes(Path.Combine(restoreFolder, "disk.vmdat")));
        }

        [Fact]
        public void AMergeReplacesAFileOfTheSameNameAtTheRestoreLocation()
        {
            string chunkFolder = Path.Combine(_folder, "chunks");
            Directory.CreateDirectory(chunkFolder);
            File.WriteAllText(Path.Combine(chunkFolder, FileSplitter.GetSplitFileName("report.dat", 0)), "new ");
            File.WriteAllText(Path.Combine(chunkFolder, FileSplitter.GetSplitFileName("report.dat", 1)), "data");
            string restored = Path.Combine(_folder, "restored", "report.dat");
            Directory.CreateDirectory(Path.GetDirectoryName(restored));
            File.WriteAllText(restored, "old content");

            EVSGlobals objGlobal = new EVSGlobals();
            objGlobal.LargeFileRestoreTempPath = chunkFolder;
            objGlobal.LargeFileRestoreOriginalPath = restored;
            FileMerger merger = new FileMerger();
            ManualResetEvent merged = new ManualResetEvent(false);
            merger.FileMergingSuccededEvent += (sender, e) => merged.Set();
            merger.StartMerging(restored, "report.dat", 2, string.Empty, objGlobal, 2);
            merger.PushSplitFileForMerging(FileSplitter.GetSplitFileName("report.dat", 0));
            merger.PushSplitFileForMerging(FileSplitter.GetSplitFileName("report.dat", 1));

            Assert.True(merged.WaitOne(TimeSpan.FromSeconds(30)));
            Assert.Equal("new data", File.ReadAllText(restored));

            // Merged by LargeFileMergeSplitFiles into a folder that is not there, the merge fails.
            MethodInfo mergeFiles = typeof(FileMerger).Assembly.GetType("GarviNix.Utility.LargeFileBackup.LargeFileMergeSplitFiles").GetMethod("MergeFiles");
            TargetInvocationException failed = Assert.Throws<TargetInvocationException>(() => mergeFiles.Invoke(Activator.CreateInstance(mergeFiles.DeclaringType),
                new object[] { chunkFolder, "report.dat", Path.Combine(_folder, "missing", "report.dat"), 2 }));
            Assert.IsType<DirectoryNotFoundException>(failed.InnerException);
        }
    }

    /// <summary>
    /// The engine writes one XML item per file to its output log; Backup.BackupOutputParser turns
    /// them into the job's counts, session log and database records.
    /// </summary>
    public class BackupOutputParserTests : IDisposable
    {
        private readonly string _profile = "bop" + Guid.NewGuid().ToString("N").Substring(0, 10);

        public void Dispose()
        {
            try { Directory.Delete((Util.GetLocalPath() + "IBCOMMON\\" + _profile).Replace('\\', Path.DirectorySeparatorChar), true); } catch (IOException) { }
        }

        private object[] Parse(Backup backup, string output, GlobalType.ENGINE engine)
        {
            Util objUtil = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, _profile);
            object[] args = { output, objUtil, engine, 0L, 0L, true, engine.sBksetName };
            MethodInfo parser = typeof(Backup).GetMethod("BackupOutputParser", BindingFlags.NonPublic | BindingFlags.Instance);
            Assert.True((bool)parser.Invoke(backup, args));
            return args;
        }

        private Backup NewJob(out EVSGlobals objGlobal)
        {
            Backup backup = new Backup();
            objGlobal = new EVSGlobals();
            objGlobal.TotalFileCnt = 2;
            typeof(Backup).GetField("objGlobal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(backup, objGlobal);
            return backup;
        }

        private GlobalType.ENGINE NewEngine(string sessionFile)
        {
            GlobalType.ENGINE engine = new GlobalType.ENGINE();
            engine.sUsername = "user1";
            engine.sProfileUser = _profile;
            engine.opType = "restore";
            engine.OpName = "restore";
            engine.sBksetName = "Restore";
            engine.sSessionFile = sessionFile;
            engine.sDestPath = "/";
            engine.HSH_SUC_ERR = new HashSet<string>();
            engine.HSH_SYNC_UNIQUE = new HashSet<string>();
            return engine;
        }

        [Fact]
        public void AFinishedFileIsCountedAndLoggedOnce()
        {
            EVSGlobals objGlobal;
            Backup backup = NewJob(out objGlobal);
            string line = "<item fname=\"/docs/report.txt\" size=\"2048\" per=\"100%\" rate_trf=\"2kB/s\" trf_type=\"FULL\" tot_sz=\"2048\" tottrf_sz=\"2048\" file_ver=\"1\"/>";
            string sessionFile = "LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt";

            // A progress entry before the end, then the finished entry reported twice.
            Parse(backup, line.Replace("100%", "40%") + "\n" + line + "\n" + line + "\n", NewEngine(sessionFile));

            Assert.Equal(1, objGlobal.TotalFileCnt_Succ);
            string log = File.ReadAllText((Util.GetLocalPath() + "IBCOMMON\\" + _profile + "\\Session\\restore\\" + sessionFile).Replace('\\', Path.DirectorySeparatorChar));
            Assert.Contains("report.txt", log);
        }

        [Fact]
        public void AFileInSyncIsCountedAsSyncNotAsBackedUp()
        {
            EVSGlobals objGlobal;
            Backup backup = NewJob(out objGlobal);
            string line = "<item fname=\"/docs/same.txt\" size=\"10\" per=\"100%\" rate_trf=\"0kB/s\" trf_type=\"FILE IN SYNC\" tot_sz=\"10\" tottrf_sz=\"10\" file_ver=\"1\"/>\n";

            Parse(backup, line, NewEngine("LOGFILE_" + Guid.NewGuid().ToString("N") + ".txt"));

            Assert.Equal(1, objGlobal.TotalFileCnt_Sync);
            Assert.Equal(0, objGlobal.TotalFileCnt_Succ);
        }
    }

    /// <summary>
    /// After a restore, an AI assistant's configuration may still point at the profile of the
    /// machine it was backed up from; PostRestoreExecute re-roots those paths onto this profile.
    /// </summary>
    public class AiAssistantPathTests : IDisposable
    {
        private const string ProfileListKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList";
        private readonly string _sid = "S-1-5-21-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string _profileRoot;

        public AiAssistantPathTests()
        {
            // The profile of the backup user is found through the machine's profile list.
            _profileRoot = Path.Combine(Path.GetTempPath(), "ai" + Guid.NewGuid().ToString("N"), Util.CurrentUser(Util.GetLocalPath()));
            Directory.CreateDirectory(_profileRoot);
            using (RegistryKey key = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(ProfileListKey + "\\" + _sid))
                key.SetValue("ProfileImagePath", _profileRoot);
        }

        public void Dispose()
        {
            Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(ProfileListKey + "\\" + _sid, false);
            try { Directory.Delete(Path.GetDirectoryName(_profileRoot), true); } catch (IOException) { }
        }

        [Fact]
        public void PostRestoreRewritesPathsOfTheOldMachine()
        {
            string claudeRoaming = Path.Combine(_profileRoot, "AppData", "Local", "Packages", "Claude_pzs8sxrjxfjjc", "LocalCache", "Roaming", "Claude");
            string sessions = Path.Combine(claudeRoaming, "local-agent-mode-sessions", "s1");
            Directory.CreateDirectory(sessions);
            File.WriteAllText(Path.Combine(claudeRoaming, "claude_desktop_config.json"),
                new JObject { ["coworkUserFilesPath"] = @"C:\Users\olduser\Documents\Claude\Projects" }.ToString());
            File.WriteAllText(Path.Combine(sessions, "scheduled-tasks.json"), new JObject
            {
                ["scheduledTasks"] = new JArray
                {
                    new JObject { ["id"] = "restored", ["filePath"] = @"C:\Users\olduser\Claude\tasks\daily.md" },
                    new JObject { ["id"] = "lost", ["filePath"] = @"C:\Users\olduser\Claude\tasks\gone.md" },
                    new JObject { ["id"] = "documents", ["filePath"] = @"C:\Users\olduser\Documents\Claude\notes\a.md" }
                }
            }.ToString());
            // Only the first and the third tasks' files came back with the restore.
            Directory.CreateDirectory(Path.Combine(_profileRoot, "Claude", "tasks"));
            File.WriteAllText(Path.Combine(_profileRoot, "Claude", "tasks", "daily.md"), "task");
            Directory.CreateDirectory(Path.Combine(_profileRoot, "Documents", "Claude", "notes"));
            File.WriteAllText(Path.Combine(_profileRoot, "Documents", "Claude", "notes", "a.md"), "note");

            AiAssistantProviderBootstrapper.RegisterAll();
            AiAssistantPathScanner.PostRestoreExecute(ClaudePathProvider.ProviderName);

            JObject config = JObject.Parse(File.ReadAllText(Path.Combine(claudeRoaming, "claude_desktop_config.json")));
            Assert.Equal(_profileRoot + @"\Claude\Projects", (string)config["coworkUserFilesPath"]);
            JArray tasks = (JArray)JObject.Parse(File.ReadAllText(Path.Combine(sessions, "scheduled-tasks.json")))["scheduledTasks"];
            Assert.Equal(_profileRoot + @"\Claude\tasks\daily.md", (string)tasks[0]["filePath"]);
            Assert.Equal(@"C:\Users\olduser\Claude\tasks\gone.md", (string)tasks[1]["filePath"]);
            Assert.Equal(_profileRoot + @"\Documents\Claude\notes\a.md", (string)tasks[2]["filePath"]);
        }
    }
}
