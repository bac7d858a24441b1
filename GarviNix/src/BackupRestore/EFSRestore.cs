/*
 * Restores EFS files in batches by running an external restore utility over each batch and
 * recording per-file results. Callers pass files one at a time to DumpEfsfilesevenly, which
 * spreads them over four in-memory containers and queues a container as a batch once it holds 100
 * MB or 100 files. The constructor starts a dispatcher thread (StartExtraction) that waits on
 * lockObj, dequeues batches and runs ExtractFiles on pool tasks, limited by the availableThreads
 * slot counter. Each ExtractFiles run writes a source list and a command file into its own
 * numbered folder, runs the utility, and sorts the files into success, sync or failure from its
 * JSON output. After StopEFSRestore, the dispatcher drains the leftover queue and the partly
 * filled containers, while free-space checks and the shared abort/cancel flags in EVSGlobals can
 * halt work at each stage.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using GarviNix.EFS;
using GarviNix.Utility;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Windows.Forms;
using static GarviNix.Utility.GlobalType;
using GarviNix.Localization;
using System.Threading;
using System.Linq;
using System.Threading.Tasks;

namespace GarviNix.BackupRestore
{
    class EFSRestore
    {

        /// <summary>
        /// Root of the per-batch working folders (APPDATA_PATH\EFSTEMP_RESTORE\Logs\). Each
        /// ExtractFiles call creates a numbered subfolder here that holds its source list,
        /// Command.txt and outputlog.json.
        /// </summary>
        readonly string EFS_TEMP_PATH;
        /// <summary>
        /// Folder APPDATA_PATH\EFSTEMP_RESTORE\WIMFILES\. Each file's FilePath is appended to it to
        /// locate that file's container file, it is handed to the utility as its temp path, and
        /// CleanOutputFiles wipes it.
        /// </summary>
        readonly string EFS_TEMP;
        const string EFS_TEMP_FOLDER = "EFSTEMP_RESTORE";
        /// <summary>
        /// WIM_SOURCE_LIST and DUMP_FILE hold the same name. GenerateDumpFile writes the file named
        /// by DUMP_FILE, and GenerateCommand points the --source option at WIM_SOURCE_LIST, so the
        /// two must stay equal.
        /// </summary>
        const string WIM_SOURCE_LIST = "source";
        const string DUMP_FILE = "source";
        const string LOGS = @"Logs\";
        protected const int MAX_PATH_LEN = 2048;
        /// <summary>
        /// Extra bytes added to the summed file sizes in CheckSpaceAvailability before they are
        /// compared with a drive's free space.
        /// </summary>
        private const long buffer = 5124;
        protected const string WIMLIB_EXE = "id_enc_restore.exe";
        protected const string WIM_HYPHEN = "--";
        private const string WIM_DES_DIR = "dest-dir";
        private const string WIM_TEMP_DIR = "temppath";
        protected const string WIM_LOGPATH = "logpath";
        protected const string NO_ACLS = "no-acls";
        protected const string NO_ATTRIBS = "no-attributes";
        protected const string COMMAND_FILE = "Command.txt";
        protected const string OUT = "o";
        /// <summary>
        /// DumpEfsfilesevenly queues a container when either limit is hit: its summed FileSize
        /// reaches this many bytes, or its item count reaches maxEFSfilesperContainer.
        /// </summary>
        private const long ContainerMaxSize = 100L * 1024 * 1024; // 100 MB
        /// <summary>
        /// Upper bound on concurrent ExtractFiles runs. availableThreads starts at this value, and
        /// the finally block of StartExtraction waits until the counter climbs back to it.
        /// </summary>
        private const int maxThreads = 4;
        private const int maxEFSfilesperContainer = 100;
        /// <summary>
        /// IsStopped checks this token while the utility runs; cancelling it kills the process.
        /// </summary>
        public CancellationToken Token;
        string Username;
        Util Objutil;
        EVSGlobals Objglobal;
        long Temp_Fol = 0;
        private bool Org_res_loc;
        /// <summary>
        /// Read from the user profile in the constructor. When it equals "1", ExtractFiles keeps
        /// each batch's working folder instead of deleting it.
        /// </summary>
        private string keeptrace = "";

        /// <summary>
        /// Batches waiting for a worker. EFSenqueue fills it; StartExtraction and
        /// ProcessRemainingEFSQueueFiles drain it.
        /// </summary>
        public ConcurrentQueue<List<EFSFileDetails>> EFSQueue;
        public Thread ExtractionThread;
        /// <summary>
        /// Monitor for the producer/consumer handshake. EFSenqueue, StopEFSRestore and the finally
        /// block of ExtractFiles pulse it, and StartExtraction is the only code that waits on it.
        /// </summary>
        private readonly object lockObj = new object();
        public CancellationToken cts;  // Global cancellation token
        /// <summary>
        /// Count of free worker slots. It is decremented before a task starts and incremented in
        /// the finally block of ExtractFiles, so each started batch returns its slot whether it
        /// succeeds, fails or throws.
        /// </summary>
        int availableThreads;
        /// <summary>
        /// These are concurrent bags because several ExtractFiles tasks add to them at the same
        /// time.
        /// </summary>
        public ConcurrentBag<EFSFileDetails> Successfiles;
        public ConcurrentBag<EFSFileDetails> Failedfiles;
        private ConcurrentDictionary<int, bool> threadStatus = new ConcurrentDictionary<int, bool>();
        /// <summary>
        /// Set by each DumpEfsfilesevenly call. It is read later for session-log paths, the backup
        /// type and the free-space rules. A batch queued straight through EFSenqueue relies on an
        /// earlier DumpEfsfilesevenly call having set it.
        /// </summary>
        private GlobalType.ENGINE objEngine;
        public bool Isefsrestore;
        /// <summary>
        /// Set under lockObj by StopEFSRestore. Once it is true, StartExtraction leaves its
        /// dispatch loop.
        /// </summary>
        private bool IsStopRequested;
        /// <summary>
        /// Incremented atomically once per ExtractFiles run, so concurrent batches get distinct
        /// numbered working folders.
        /// </summary>
        private int globalExtractCount;

        /// <summary>
        /// Wipes and recreates both working roots, reads keeptrace and starts the dispatcher thread
        /// before returning. The caller keeps ownership of objUtil and objglobal, whose
        /// abort/cancel flags and counters this class reads and updates.
        /// </summary>
        public EFSRestore(Util objUtil, bool org_res_loc, ref EVSGlobals objglobal)
        {                     
            IsStopRequested = false;
            this.Org_res_loc = org_res_loc;            
            this.EFS_TEMP = Path.Combine(objUtil.APPDATA_PATH, EFS_TEMP_FOLDER, @"WIMFILES\");
            // Deleting before recreating makes the temp root start empty for this instance.
            Util.Delete(true, this.EFS_TEMP);
            Util.CreateDirStructure(this.EFS_TEMP);
            EFSQueue = new ConcurrentQueue<List<EFSFileDetails>>();
            Successfiles = new ConcurrentBag<EFSFileDetails>();
            Failedfiles = new ConcurrentBag<EFSFileDetails>();
            this.Objutil = objUtil;
            EFS_TEMP_PATH = Path.Combine(objUtil.APPDATA_PATH, EFS_TEMP_FOLDER, LOGS);
            Util.Delete(true, EFS_TEMP_PATH);
            Util.CreateDirStructure(this.EFS_TEMP_PATH);
            this.Username = objglobal.UserName;
            this.Objglobal = objglobal;
            this.Temp_Fol = 0;
            this.Isefsrestore = true;
            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + objUtil.IBCOMMON + $@"\",  objUtil.IBWINIDRIVEINI,  objUtil.ELMERAIDRIVE, "keeptrace", ref keeptrace);
            // The dispatcher runs StartExtraction until a stop, abort or cancel, then drains what
            // is left on the same thread.
            ExtractionThread = new Thread(() => { StartExtraction(); });
            IDLogger.WriteEFSTrace(String.Format("EFSRestore Initialized"));
            ExtractionThread.Start();
            for (int i = 0; i < maxThreads; i++)
            {
                this.threadStatus[i] = false;
            }
            availableThreads = maxThreads;
        }

        /// <summary>
        /// Runs one batch from start to finish: space check, a fresh numbered folder, source list,
        /// command file, utility run, then output parsing. Any step that returns false ends the
        /// method early, and the batch's files are then neither counted as success nor as failure.
        /// Callers must take a slot from availableThreads first, because the finally block always
        /// gives one back.
        /// </summary>
        internal bool ExtractFiles(List<EFSFileDetails> filepaths)
        {
            try
            {
           
                // A null or empty list skips all work and returns true, but the finally block
                // below still increments availableThreads.
                if (filepaths?.Count > 0)
                {
                    // When space is short, CheckSpaceAvailability has WriteAbortLog set
                    // OPER_ABORT. That stops the dispatcher and makes later batches fail this same
                    // check.
                    if (!CheckSpaceAvailability(filepaths))
                    {
                        return false;
                    }
                    {
                        // Example: the third batch started, on any thread, works in
                        // EFS_TEMP_PATH\3\.
                        int dirCount = Interlocked.Increment(ref this.globalExtractCount);
                        IDLogger.WriteEFSTrace(String.Format("Starting ExtractFiles::Folder:{0} :: file count:{1}", dirCount,filepaths.Count));

                        // Deleting first makes sure the numbered folder starts empty before the
                        // source list and command file are written.
                        Util.Delete(true, $@"{EFS_TEMP_PATH}{dirCount}\");
                        Util.CreateDirStructure($@"{EFS_TEMP_PATH}{dirCount}\");

                        if (!GenerateDumpFile(filepaths, dirCount))
                        {
                            return false;
                        }

                        if (!GenerateCommand(filepaths, dirCount))
                        {
                            return false;
                        }

                        if (!ExecuteCommand(dirCount))
                        {
                            return false;
                        }

                        if (!ParseEFSRestoreOutput(filepaths, dirCount))
                        {
                            return false;
                        }

                        // With keeptrace "1", the folder with its source list, command file and
                        // JSON output is kept for inspection. Early false returns above also leave
                        // the folder in place.
                        if (keeptrace != "1")
                        {
                            Util.Delete(true, $@"{EFS_TEMP_PATH}{dirCount}\");
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error occurred in ExtractFiles ::Error : {0}.", ex));
                return false;
            }
            finally
            {
                // Critical section enter
                // Increment the available thread count thread safe
                Interlocked.Increment(ref this.availableThreads);
                lock (lockObj)
                {
                    Monitor.Pulse(lockObj);
                }
            }          
        }

        /// <summary>
        /// Four parallel lists: index i in container_Sizes and in container_Items describe the same
        /// in-memory container. DumpEfsfilesevenly fills them and ProcessremainingEFSFiles flushes
        /// what is left.
        /// </summary>
        List<long> container_Sizes = new List<long> { 0, 0, 0, 0 };//4 containers we have at max
        List<List<EFSFileDetails>> container_Items = new List<List<EFSFileDetails>> { new List<EFSFileDetails>(), new List<EFSFileDetails>(), new List<EFSFileDetails>(), new List<EFSFileDetails>() };
        /// <summary>
        /// When not empty, IsStopped passes this value to Objutil.VerifyForCancel, which can set
        /// OPER_CANCEL.
        /// </summary>
        public string CLUclosefile = "";
        /// <summary>
        /// Adds the file to the container with the smallest running size (ties go to the lowest
        /// index), then queues and resets any container that has hit a limit. Example: sizes {50
        /// MB, 20 MB, 20 MB, 70 MB} and a 5 MB file means index 1 grows to 25 MB. A single file of
        /// 100 MB or more flushes its container at once. A container of small files flushes when
        /// its 100th item lands.
        /// </summary>
        public void DumpEfsfilesevenly(EFSFileDetails efsfile, GlobalType.ENGINE objEngine)
        {
            try
            {
                this.objEngine = objEngine;
                // Find the index of the container with the least size
                int leastloadedindx = 0;
                long leastLoadedSize = 0;
                leastloadedindx = 0;
                if (container_Sizes.Count >= 1)
                {
                    leastLoadedSize = container_Sizes[0];
                    for (int i = 1; i < container_Sizes.Count; i++)
                    {
                        if (container_Sizes[i] < leastLoadedSize)
                        {
                            leastLoadedSize = container_Sizes[i];
                            leastloadedindx = i;
                        }
                    }
                    container_Sizes[leastloadedindx] = container_Sizes[leastloadedindx] + efsfile.FileSize;
                    container_Items[leastloadedindx].Add(efsfile);

                    // All four containers are scanned, but only the one just grown can newly cross
                    // a limit. The others were either reset or found below both limits on earlier
                    // calls.
                    for (int i = 0; i < container_Sizes.Count; i++)
                    {
                        // A flushed container is cleared, so the count test fires exactly when a
                        // container reaches 100 items.
                        if (container_Sizes[i] >= (ContainerMaxSize) || (container_Items[i].Count > 0 && (container_Items[i].Count %  maxEFSfilesperContainer) == 0))
                        {
                            // A copy is queued because the container's own list is cleared right
                            // after and reused.
                            EFSenqueue(new List<EFSFileDetails>(container_Items[i]));


                            container_Items[i].Clear();
                            container_Sizes[i] = 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in DumpEfsfilesevenly()" + ex?.ToString());
            }
        }

        /// <summary>
        /// Reads the utility's outputlog.json into three path sets by status. It then matches each
        /// batch item by rebuilding the path the source list used (EFS_TEMP + FilePath), normalised
        /// like the JSON side. Matching is exact and case-sensitive. An item with no matching
        /// entry, including when the JSON lists nothing, is handled as a failure. A missing output
        /// file returns false and reports none of the items.
        /// </summary>
        public bool ParseEFSRestoreOutput(List<EFSFileDetails> items, int tempfolder)
        {
            try
            {
                string outputFile = EFS_TEMP_PATH + tempfolder.ToString() + @"\outputlog.json";

                if (!File.Exists(outputFile))
                {
                    IDLogger.WriteEFSTrace("[EFS Trace] Output file not found: " + outputFile);
                    return false;
                }

                // Read JSON from the output file
                string jsonContent = File.ReadAllText(outputFile);
                // Deserialize the JSON content into a list of EFSFileOutput objects
                var output = JsonConvert.DeserializeObject<List<EFSFileOutput>>(jsonContent);

                // A path that appears under several statuses is settled by the order of the checks
                // below: success, then incremental, then sync.
                var successSet = new HashSet<string>();
                var incSet = new HashSet<string>();
                var syncSet = new HashSet<string>();

                if (output != null)
                {
                    foreach (var item in output)
                    {
                        string path = Util.ConvertToUnixPath(item.source_file).TrimStart('/');
                        // Status is compared case-insensitively, so "Success" and "SUCCESS" both
                        // count as success. Unknown statuses are only logged, and their files fall
                        // through to failure below.
                        switch (item.status.ToLowerInvariant())
                        {
                            case "success":
                                successSet.Add(path);
                                break;
                            case "sync":
                                syncSet.Add(path);
                                break;
                            case "incremental":
                                incSet.Add(path);
                                break;
                            default:
                                IDLogger.WriteEFSTrace($"[EFS Trace] Unrecognized status '{item.status}' for file '{item.source_file}'");
                                break;
                        }
                    }
                }

                foreach (var item in items)
                {
                    // Built the same way GenerateDumpFile builds each source-list line ('/' turned
                    // into '\'), then converted and trimmed exactly like the JSON paths above so
                    // the keys line up.
                    string path = Util.ConvertToUnixPath((EFS_TEMP + item.FilePath).Replace("/", "\\")).TrimStart('/');

                    if (successSet.Contains(path))
                    {
                        HandleSuccessRestore(item, "Full");
                    }
                    else if (incSet.Contains(path))
                    {
                        HandleSuccessRestore(item, "Incremental");
                    }
                    else if (syncSet.Contains(path))
                    {
                        // Sync: count only
                        Interlocked.Increment(ref this.Objglobal.TotalFileCnt_Sync);
                        DeleteWimFile(item.FilePath);
                    }
                    else
                    {

                        HandleFailureRestore(item);
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in ParseEFSRestoreOutput::Thread-ID:{0}: Error: {1}", Thread.CurrentThread.ManagedThreadId, ex));
                return false;
            }
        }

        /// <summary>
        /// Records the file as restored and writes one session line in the form label[path without
        /// "_IBVER"][size label + formatted size]. The type counts as full when it contains "full"
        /// in any case; any other value is logged with the incremental label.
        /// </summary>
        private void HandleSuccessRestore(EFSFileDetails item, string type)
        {
            try
            {
                // For each success file we need file name, file size.
                Successfiles.Add(item);

                // Below Logic is used to write the success file in session file and also reports.
                StringBuilder Resultbuilder = new StringBuilder(MAX_PATH_LEN * 2);
                if (type.ToLowerInvariant().Contains("full"))
                {
                    Resultbuilder.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_FULLRESTORE"));
                }
                else
                {
                    Resultbuilder.Append(LocalizationResourceManager.GetLocalizedMessage("MSG_INCRMTLRESTORE"));
                }

                Resultbuilder.Append("[");
                // File paths end with the "_IBVER" keyword so remove it
                Resultbuilder.Append(Util.RemoveSepcificString(item.FilePath.ToString(), "_IBVER"));
                Resultbuilder.Append("]");
                Resultbuilder.Append("[" + LocalizationResourceManager.GetLocalizedMessage("MSG_SCANNING_SIZE"));
                Resultbuilder.Append(Util.FormatSize(item.FileSize));
                Resultbuilder.Append("]");
                  
                // The session log path is built from objEngine, so objEngine must already be set
                // by DumpEfsfilesevenly. Trailing CR/LF is trimmed from the line first.
                Objutil.Write_Log($"\\{objEngine.sProfileUser}\\Session\\{objEngine.opType}\\{objEngine.sSessionFile}", Resultbuilder.ToString().Trim(new char[] { '\r', '\n' }), 1);

                Interlocked.Increment(ref Objglobal.TotalFileCnt_Succ);

                // Delete the wim file as the file has been extracted
                DeleteWimFile(item.FilePath);
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in HandleSuccessRestore: Error: {0}", ex));
            }
        }

        /// <summary>
        /// Records a failed file: adds it to Failedfiles, deletes its container file, writes one of
        /// two localised error lines, raises the error count and removes the file at its
        /// destination.
        /// </summary>
        private void HandleFailureRestore(EFSFileDetails item)
        {
            try
            {
                Failedfiles.Add(item);

                DeleteWimFile(item.FilePath);
                //Report Failed files 
                string dest = item.DestPath;
                string driveRoot = string.Empty;

                bool isDriveA = false;

                // Destinations starting with \\ skip the drive test and keep isDriveA false, so
                // they get the LOG_EFS_MAP_RST_ERROR message. So do local paths on any drive that
                // is not Fixed. Paths on a fixed drive get LOG_EFS_RST_ERROR.
                if (!dest.StartsWith(@"\\"))
                {
                    // Only try to extract drive info for local paths
                    if (dest.Length >= 3 &&
                        char.IsLetter(dest[0]) &&
                        dest[1] == ':' &&
                        (dest[2] == '\\' || dest[2] == '/'))
                    {
                        // Example: DestPath "D:\Data\" gives driveRoot "D:\".
                        driveRoot = dest.Substring(0, 3); // "C:\" or "D:/"
                    }
                    DriveInfo driveInfo = new DriveInfo(driveRoot);
                    isDriveA = driveInfo == null || driveInfo.DriveType == DriveType.Fixed;

                }
                if (!isDriveA)
                {
                    Objutil.Write_Log($"\\{objEngine.sProfileUser}\\Session\\{objEngine.opType}\\{objEngine.sSessionFile}", $@"[{item.FilePath}][{LocalizationResourceManager.GetLocalizedMessage("LOG_EFS_MAP_RST_ERROR")}]", 2);

                }
                else
                {
                    Objutil.Write_Log($"\\{objEngine.sProfileUser}\\Session\\{objEngine.opType}\\{objEngine.sSessionFile}", $@"[{item.FilePath}][{LocalizationResourceManager.GetLocalizedMessage("LOG_EFS_RST_ERROR")}]", 2);
                }

                Interlocked.Increment(ref Objglobal.TotalFileCnt_Err);

                // Remove file which we create in previous backup
                Util.Delete(false, Util.ConvertToWinPath(item.DestPath + item.FilePath));
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in HandleFailureRestore: Error: {0}", ex));
            }
        }

        /// <summary>
        /// Starts the utility with the batch's Command.txt path as its only quoted argument and
        /// polls every 100 ms until the process exits. A stop seen before the loop returns false. A
        /// stop seen inside the loop kills the process and breaks, and the method still returns
        /// true. A non-zero exit code is only logged; ParseEFSRestoreOutput decides each file's
        /// result from the JSON.
        /// </summary>
        private bool ExecuteCommand(int tempfolder)
        {
            bool ret = true;
            int count = 0;
            
            try
            {
                string wimlib = Objutil.EXEPATH + @"\" + WIMLIB_EXE;
                string pathToFileWrite = $@"{EFS_TEMP_PATH}{tempfolder}\Command.txt";        
                StringBuilder std_output_err_log = new StringBuilder();
                StringBuilder std_output = new StringBuilder();
                ProcessStartInfo startInfo = new ProcessStartInfo()
                {
                    FileName = Application.StartupPath + @"\" + WIMLIB_EXE,
                    Arguments = $"\"{pathToFileWrite}\"",
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                    CreateNoWindow = true
                };

                using (Process extractProcess = new Process())
                {
                    extractProcess.StartInfo = startInfo;
                    // Asynchronous reads keep the redirected stdout and stderr pipes drained.
                    // Without them, a utility that writes a lot could block on a full pipe and
                    // never exit.
                    extractProcess.OutputDataReceived += (s, e) => { if (e.Data != null) std_output.AppendLine(e.Data); };
                    extractProcess.ErrorDataReceived += (s, e) => { if (e.Data != null) std_output_err_log.AppendLine(e.Data); };
                    extractProcess.Start();
                    extractProcess.BeginOutputReadLine();
                    extractProcess.BeginErrorReadLine();

                    // Returning false here makes ExtractFiles skip output parsing for this batch.
                    if (IsStopped())
                    {
                        IDLogger.WriteEFSTrace($"[CPP] Operation is either cancelled or aborted hence killing EFS utility.");
                        if (!extractProcess.HasExited)
                        {
                            extractProcess.Kill();
                        }
                        return false;
                    }

                    while (!extractProcess.HasExited)
                    {
                        // count starts at 0, so the first pass checks at once. After that, stop
                        // conditions are checked every 50 polls of 100 ms, about every 5 seconds.
                        if ((count++ % 50) == 0)
                        {
                            if (IsStopped())
                            {
                                IDLogger.WriteEFSTrace($"[CPP] Operation is either cancelled or aborted hence killing EFS utility.");
                                extractProcess.Kill();
                                break;
                            }
                        }
                        Thread.Sleep(100);
                    }
                    IDLogger.WriteEFSTrace(string.Format("Process exited with code: {0}", extractProcess.ExitCode));
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in ExecuteCommand::Thread-ID:{0} Error : {1}", Thread.CurrentThread.ManagedThreadId, ex));
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Writes Command.txt with one "--name=value" option per line, for example
        /// "--source=&lt;EFS_TEMP_PATH&gt;3\source". For a restore to the original location it sets
        /// the temp path, an empty dest-dir and the output file. Otherwise dest-dir is the first
        /// file's DestPath, so the whole batch is restored under that one folder. filepaths must
        /// not be empty; ExtractFiles makes sure of that.
        /// </summary>
        private bool GenerateCommand(List<EFSFileDetails> filepaths, int tempfolder)
        {
            StringBuilder contents = new StringBuilder(MAX_PATH_LEN * 2);
            string sourcelist = $@"{EFS_TEMP_PATH}{tempfolder}\{WIM_SOURCE_LIST}";
            string outputfile = EFS_TEMP_PATH + tempfolder.ToString() + @"\outputlog.json";



            try
            {
                // The first file's destination folder is created in both modes, even when dest-dir
                // is left empty.
                Util.CreateDirStructure(filepaths[0].DestPath);
                string pathToFileWrite = $@"{EFS_TEMP_PATH}{tempfolder}\{COMMAND_FILE}";            
                contents.AppendLine($@"{WIM_HYPHEN}{WIM_SOURCE_LIST}={sourcelist}");
                if (Org_res_loc)
                {
                    //we need not specify the destination in case of original restore
                    if (objEngine.bIsLocalBackup)
                    {
                        // For local backups the utility's temp path is the DeviceId subfolder of
                        // EFS_TEMP rather than EFS_TEMP itself.
                        contents.AppendLine($@"{WIM_HYPHEN}{WIM_TEMP_DIR}={EFS_TEMP}{Objglobal.DeviceId}\");
                    }
                    else
                    {
                        contents.AppendLine($@"{WIM_HYPHEN}{WIM_TEMP_DIR}={EFS_TEMP}");
                    }
                    contents.AppendLine($@"{WIM_HYPHEN}{WIM_DES_DIR}=");
                    contents.AppendLine($@"{WIM_HYPHEN}{OUT}={EFS_TEMP_PATH}{tempfolder}\outputlog.json");
                }
                else
                {
                    contents.AppendLine($@"{WIM_HYPHEN}{WIM_DES_DIR}={filepaths[0].DestPath}");
                    contents.AppendLine($@"{WIM_HYPHEN}{OUT}={EFS_TEMP_PATH}{tempfolder}\outputlog.json");
                    contents.AppendLine($@"{WIM_HYPHEN}{WIM_TEMP_DIR}={EFS_TEMP}");
                }              

                string datatowrite = contents.ToString();               
                Objutil.WriteintoUTF8file($@"{EFS_TEMP_PATH}{tempfolder}\", COMMAND_FILE, datatowrite, true);
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the source list, one "path?unixSeconds?size" line per file. Example: a file last
        /// written at 1970-01-01 00:01:40 UTC with size 2048 gives
        /// "&lt;EFS_TEMP&gt;...\a.txt?100?2048". The method returns false if the writer reports
        /// failure or an exception escapes the loop.
        /// </summary>
        private bool GenerateDumpFile(List<EFSFileDetails> filepaths, int tempfolder)
        {
            try
            {
                StringBuilder datatowrite = new StringBuilder();
                foreach (var item in filepaths)
                {
                    var fileWithRev = EFS_TEMP + item.FilePath;

                    fileWithRev = fileWithRev.Replace("/", "\\");
                    DateTime lmd;
                    long unixTime = 0L;

                    try
                    {
                        string path = fileWithRev;
                        // Paths of 260 characters or more (the classic MAX_PATH) get the \\?\
                        // prefix and are read through Util.GetLastWriteTimeWin32. The prefix is
                        // used only for this lookup; the line written below keeps the unprefixed
                        // path.
                        if (path.Length >= 260 && !path.StartsWith(@"\\?\"))
                        {
                            path = @"\\?\" + path;
                        }

                        lmd = path.StartsWith(@"\\?\")
                            ? Util.GetLastWriteTimeWin32(path)
                            : File.GetLastWriteTime(Util.ConvertToWinPath(fileWithRev));

                        DateTime utcTime = lmd.ToUniversalTime();
                        DateTime epochstart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        // Floor drops the fractional second; for example, 99.7 seconds after the
                        // epoch becomes 99.
                        unixTime = (long)Math.Floor((utcTime - epochstart).TotalSeconds);
                    }
                    catch (Exception ex)
                    {
                        IDLogger.WriteEFSTrace("Error in GenerateDumpFile - during lmd conversion: " + ex.Message);
                        // A failed lookup still writes the file's line, with 0 as its time.
                        unixTime = 0L; // fallback if conversion/file missing
                    }

                    datatowrite.AppendLine(fileWithRev + "?" + unixTime.ToString() + "?" + item.FileSize.ToString());
                }

                if (Objutil.WriteintoUTF8file($@"{EFS_TEMP_PATH}{tempfolder}\", DUMP_FILE, datatowrite.ToString(), true))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in GenerateDumpFile::Thread-ID:{0}. Error : {1}", Thread.CurrentThread.ManagedThreadId, ex));
                return false;
            }

            return false;
        }

        /// <summary>
        /// Maps a FilePath to its container file under EFS_TEMP, turning '/' into '\'. Errors are
        /// only logged, so a missing file does not stop result handling.
        /// </summary>
        public void DeleteWimFile(string fname)
        {
            try
            {
                string wimfullpath = EFS_TEMP + fname.Replace("/", "\\");
                Util.DeleteFileEx(wimfullpath);
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex));
            }
        }
        /// <summary>
        /// Wipes EFS_TEMP and clears Isefsrestore. The Logs folder is left alone, so kept traces
        /// survive.
        /// </summary>
        internal void CleanOutputFiles()
        {
            try
            {
                Util.Delete(true, EFS_TEMP);
                this.Isefsrestore = false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        /// <summary>
        /// Dispatcher loop. It runs while batches remain or no stop was requested, and only while
        /// neither abort nor cancel is set. Under lockObj it waits once if the queue is empty or no
        /// slot is free, then takes a batch when a slot exists. A wake with nothing to take is only
        /// logged. After the loop or an exception, the finally block waits for every slot to
        /// return, then flushes leftovers unless the operation was aborted or cancelled.
        /// </summary>
        public void StartExtraction()
        {
            try
            {
                List<Task> extractionTasks = new List<Task>();
                while ((EFSQueue.Count > 0 || IsStopRequested==false ) && Objglobal.OPER_ABORT==false && Objglobal.OPER_CANCEL==false )
                {
                    List<EFSFileDetails> fileBatch = null;
                    lock (lockObj)
                    {
                        // Monitor.Wait releases lockObj, so EFSenqueue, StopEFSRestore or a
                        // finishing ExtractFiles can pulse it. The wait sits under an if, not a
                        // loop, so after any wake the checks below run and control returns to the
                        // outer while.
                        if (this.EFSQueue.Count==0 || availableThreads == 0)
                        {
                            // Wait if no items in queue or no available threads
                            Monitor.Wait(lockObj);
                        }
                        // Check if thread is available
                        if (availableThreads > 0)
                        {
                            // Dequeue a new batch of files to process
                            this.EFSQueue.TryDequeue(out fileBatch);
                            if (fileBatch != null)
                            {
                                // Decrement the available thread count if a batch is processed
                                if (availableThreads > 0)
                                {
                                    // The slot is taken before Task.Run, so no more than
                                    // maxThreads batches run at once. The task is not kept or
                                    // awaited; its results reach callers only through
                                    // Successfiles, Failedfiles and the global counters.
                                    Interlocked.Decrement(ref availableThreads);
                                    // Process the files asynchronously
                                    Task.Run(() => ExtractFiles(fileBatch));
                                }
                            }
                            else
                            {
                                IDLogger.WriteEFSTrace(String.Format("EFSQueue.TryDequeue failed[No Items from Queue]::EFSQueue.Count={0}::availableThreads:{1}", EFSQueue.Count, availableThreads));
                            }
                        }

                        // If stop requested or operation aborted/cancelled, break
                        if (IsStopRequested || Objglobal.OPER_ABORT || Objglobal.OPER_CANCEL)
                        {
                            // Leaving on a stop request, even with batches still queued, hands
                            // those batches to ProcessRemainingEFSQueueFiles in the finally block.
                            break;
                        }
                    }                    
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in EFS StartExtraction thread:" + ex?.ToString());
            }
            finally
            {
                // Polls every 500 ms until all dispatched tasks have returned their slots, so the
                // drain below never runs alongside them.
                while (availableThreads < maxThreads)
                {
                    IDLogger.WriteEFSTrace(string.Format("Waiting in EFS StartExtraction Thread before ProcessRemainingEFSQueueFiles::availableThreads:{0}", availableThreads));
                    Thread.Sleep(500);
                }
                // Process remaining files in the queue
                if (Objglobal.OPER_ABORT == false && Objglobal.OPER_CANCEL == false)
                {
                    // Queued batches are run first, then the partly filled containers that were
                    // never queued.
                    ProcessRemainingEFSQueueFiles();
                    ProcessremainingEFSFiles();
                }
            }
        }

        /// <summary>
        /// Enqueues and pulses under lockObj, so a dispatcher blocked in Monitor.Wait wakes and
        /// picks the batch up.
        /// </summary>
        public void EFSenqueue( List<EFSFileDetails> EFScontainer)
        {
            try
            {
                lock (lockObj)
                {
                    EFSQueue.Enqueue(EFScontainer);
                    Monitor.Pulse(lockObj);
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in EFSenqueue():" + ex?.ToString());
            }
        }

        /// <summary>
        /// Checks the token first. If a close file is set, it then asks VerifyForCancel, which may
        /// set OPER_CANCEL through the ref, and finally rereads the abort and cancel flags. An
        /// exception counts as not stopped.
        /// </summary>
        private bool IsStopped()
        {
            try
            {
                if (Token.IsCancellationRequested)
                {
                    IDLogger.WriteEFSTrace("[EFS Trace] - EFS restore Stopped 1");
                    return true;
                }
                if (string.IsNullOrEmpty(CLUclosefile) == false)
                {
                    Objutil.VerifyForCancel(null, CLUclosefile, "3", ref Objglobal.OPER_CANCEL);
                }

                //reread global flag to break EFS thread when abort or cancel triggered
                if ((Objglobal.OPER_ABORT || Objglobal.OPER_CANCEL))
                {
                    IDLogger.WriteEFSTrace("[EFS Trace] - EFS restore Stopped 2");
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in IsStopped : " + ex?.ToString());
                return false;
            }
        }

        /// <summary>
        /// Setting the flag and pulsing under the same lock wakes a dispatcher blocked in
        /// Monitor.Wait, so it sees the request at once.
        /// </summary>
        public void StopEFSRestore()
        {
            try
            {
                lock (lockObj)
                {
                    IsStopRequested = true;
                    Monitor.Pulse(lockObj);
                    IDLogger.WriteEFSTrace($"StopEFSRestore()::Set the IsStopRequested flag to true and signalled the EFSQueue");
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in StopEFSRestore():" + ex?.ToString());
            }
        }

        private readonly object lockAbortObj = new object();
        /// <summary>
        /// Drains the queue in rounds. Each round takes up to availableThreads batches, drops empty
        /// ones, checks free space for their combined files, runs them in parallel and waits for
        /// all of them. If the space check fails, it returns and leaves the remaining batches
        /// queued.
        /// </summary>
        public void ProcessRemainingEFSQueueFiles()
        {
            try
            {
                IDLogger.WriteEFSTrace(string.Format("Processing remaining EFSQueue files. EFSQueue.Count={0}", EFSQueue.Count));

                // Process any remaining files in EFSQueue after StopEFSRestore.
                while(EFSQueue.Count>0)
                {
                    // Example: with 4 free slots and 6 queued batches, the first round runs 4 and
                    // the second runs 2.
                    int threadsToStart = availableThreads;
                    List<Task> asyncTasks = new List<Task>();
                    List<List<EFSFileDetails>> batches = new List<List<EFSFileDetails>>();
                    
                    // Pre-fetch batches
                    for (int i = 0; i < threadsToStart; i++)
                    {
                        List<EFSFileDetails> dequeuedFiles = null;
                        if (!EFSQueue.TryDequeue(out dequeuedFiles))
                            break;
                        if (dequeuedFiles != null && dequeuedFiles.Count > 0)
                            batches.Add(dequeuedFiles);
                    }
                    if (batches.Count > 0)
                    {
                        // Check space for all batches
                        List<EFSFileDetails> allFiles = new List<EFSFileDetails>();
                        foreach (var batch in batches)
                            allFiles.AddRange(batch);

                        // One check covers the whole round, so three batches bound for the same
                        // drive are summed together. ExtractFiles repeats the check for each
                        // batch.
                        if (!this.CheckSpaceAvailability(allFiles))
                        {
                            IDLogger.WriteEFSTrace(string.Format("Not enough space available for {0} batches ({1} total files). Skipping extraction.", batches.Count, allFiles.Count));
                            return;
                        }

                        foreach (var batch in batches)
                        {
                            // Each batch takes a slot here and ExtractFiles gives it back, so
                            // availableThreads is restored once WaitAll returns.
                            Interlocked.Decrement(ref this.availableThreads);
                            Task task = Task.Run(() => ExtractFiles(batch));
                            asyncTasks.Add(task);
                        }
                    }
                    /* Wait till current thread completes */
                    if (asyncTasks.Count > 0)
                    {
                        Task.WaitAll(asyncTasks.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in ProcessRemainingEFSQueueFiles :" + ex?.ToString());
            }
            finally
            {
                IDLogger.WriteEFSTrace(string.Format("Exiting ProcessRemainingEFSQueueFiles EFSQueue Count = {0}", EFSQueue.Count));
            }
        }

        /// <summary>
        /// Flushes the partly filled containers. One space check covers all of them. Then each
        /// container's items are cut into contiguous slices, one per free slot, run in parallel and
        /// waited for before the next container starts. A container is cleared only after its tasks
        /// finish.
        /// </summary>
        public void ProcessremainingEFSFiles()
        {
            try
            {
                IDLogger.WriteEFSTrace("Starting ProcessremainingEFSFiles");
                
                // First check total space for all remaining files
                List<EFSFileDetails> allRemainingFiles = new List<EFSFileDetails>();
                for (int i = 0; i < container_Items.Count; i++)
                {
                    if (container_Items[i].Count > 0)
                    {
                        allRemainingFiles.AddRange(container_Items[i]);
                    }
                }

                if (allRemainingFiles.Count > 0 && !CheckSpaceAvailability(allRemainingFiles))
                {
                    IDLogger.WriteEFSTrace("Not enough space available for remaining files. Skipping extraction.");
                    return;
                }

                for (int i = 0; i < container_Sizes.Count; i++)
                {
                    if (container_Items[i].Count > 0)
                    {
                        List<EFSFileDetails> filestocopy = new List<EFSFileDetails>(container_Items[i]);
                        
                        // Calculate files per thread for balanced distribution
                        int filesPerThread = (int)Math.Ceiling((double)filestocopy.Count / availableThreads);
                        
                        IDLogger.WriteEFSTrace(String.Format("Distributing {0} files across {1} threads ({2} files/thread)", 
                            filestocopy.Count, availableThreads, filesPerThread));

                        // Create tasks for each thread
                        var tasks = new List<Task>();
                        // currIndx copies availableThreads before the loop body decrements it, so
                        // the number of slices stays fixed during the loop.
                        for (int threadIndex = 0, currIndx = availableThreads; threadIndex < currIndx; threadIndex++)
                        {
                            int currentThreadIndex = threadIndex; // Capture the current thread index

                            threadStatus[currentThreadIndex] = true;

                            // Get files for this thread based on calculated distribution
                            var threadFiles = filestocopy
                                .Skip(threadIndex * filesPerThread)
                                .Take(filesPerThread)
                                .ToList();

                            if (threadFiles.Count > 0)
                            {
                                Interlocked.Decrement(ref availableThreads);
                                // threadFiles is declared inside the loop, so each task captures
                                // its own slice.
                                Task task = Task.Run(() => ExtractFiles(threadFiles));
                                tasks.Add(task);
                            }
                        }

                        // Wait for all threads to complete
                        Task.WaitAll(tasks.ToArray());

                        container_Items[i].Clear();
                        container_Sizes[i] = 0;                        
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in ProcessremainingEFSFiles :{0}", ex));
            }
            finally
            {
                IDLogger.WriteEFSTrace("Exiting ProcessremainingEFSFiles");
            }
        }
        /// <summary>
        /// Works in two modes. For a restore to the original location, files with a non-empty
        /// FilePath are grouped by a drive key taken from FilePath, and each group's size sum plus
        /// buffer is compared with that drive's free space. Otherwise the first file's DestPath
        /// drive must hold the whole list. The method returns false when aborted or cancelled, when
        /// space is short (after WriteAbortLog), or on any exception.
        /// </summary>
        private bool CheckSpaceAvailability(List<EFSFileDetails> filepaths)
        {
            try
            {
                if (this.objEngine.org_loc_restore)
                {
                    if  (Objglobal.OPER_ABORT || Objglobal.OPER_CANCEL)
                    {
                            return false;
                    }
                    foreach (var file in filepaths.Where(file => (!string.IsNullOrEmpty(file.FilePath)))
                                                    .GroupBy(file =>
                                                    {
                                                        // For local backups whose set name contains the
                                                        // literal below, the key is the second '/'-separated
                                                        // segment: "/C:/Users/a" splits to "", "C:",
                                                        // "Users", "a", giving "C:". Otherwise the key is
                                                        // the text before the first '/': "C:/Users/a" gives
                                                        // "C:".
                                                        if (objEngine.bIsLocalBackup && objEngine.sBksetName.ToLowerInvariant().Contains("expressbackup"))
                                                        {
                                                            string[] arr = file.FilePath.Split('/');
                                                            return arr.Length > 1 ? arr[1] : string.Empty;
                                                        }
                                                        else
                                                        {
                                                            var index = file.FilePath.IndexOf('/');
                                                            return index > 0 ? file.FilePath.Substring(0, index) : file.FilePath;
                                                        }
                                                    }))
                    {
                        DriveInfo driveInfo = new DriveInfo(file.Key);

                        // The comparison uses >=, so a sum that exactly equals free space also
                        // fails. Example: 10,000 bytes plus a buffer of 5,124 is 15,124, which
                        // fails against 15,124 free bytes.
                        if ((file.Sum(detail => detail.FileSize) + buffer) >= driveInfo.AvailableFreeSpace)
                        {
                            WriteAbortLog(file.FirstOrDefault());
                            return false;
                        }
                    }
                }
                else
                {
                    // Check if space is available for the required file paths else return failure
                    if (Objglobal.OPER_ABORT || Objglobal.OPER_CANCEL)
                    {
                        return false;

                    }
                    EFSFileDetails file = filepaths.FirstOrDefault();
                    // Example: DestPath "E:\Restore\" has ":\" at index 1, so the drive is "E:\".
                    // Only this first file's drive is tested for the whole list.
                    DriveInfo driveInfo = new DriveInfo(file.DestPath.Substring(0, file.DestPath.IndexOf(@":\") + 2));

                    if (((filepaths?.Sum(detail => detail.FileSize) ?? 0L) + buffer) >= driveInfo.AvailableFreeSpace)
                    {
                        WriteAbortLog(file);
                        return false;
                    }
                }                
                
                return true;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace(string.Format("Error in CheckSpaceAvailability: {0}", ex));
                return false;
            }
        }

        /// <summary>
        /// The first caller to find low space, under lockAbortObj, logs the file, writes the abort
        /// reason and sets OPER_ABORT. Callers after it see the flag and do nothing. The flag also
        /// ends the dispatcher loop and makes IsStopped kill running utilities.
        /// </summary>
        private void WriteAbortLog(EFSFileDetails file)
        {
            lock (lockAbortObj)
            {
                if (!Objglobal.OPER_ABORT && ! Objglobal.OPER_CANCEL)
                {
                    IDLogger.WriteEFSTrace("Not enough free space on device for file: " + file.FilePath + ". Aborting operation.");
                    Objutil.Write_Log($"\\{objEngine.sProfileUser}\\Session\\{objEngine.opType}\\{objEngine.sSessionFile}", "[" + file.FilePath + "]" + LocalizationResourceManager.GetLocalizedMessage("MSG_LOG_NO_FREE_SPACE_ON_DEV"), 2);
                    Objutil.WriteAbortReason(objEngine.opType, "100");
                    Objglobal.OPER_ABORT = true;
                }
            }
        }
    }
}
