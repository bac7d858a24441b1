/*
 * Throttles and tracks the arrival of chunk files for one large-file restore. StartSplitGetter
 * stores the settings and runs SplitGetter on a thread pool thread, which keeps polling how many
 * files sit under the dump path. Producers call IsSplitFileRestorePossibleOrWait, which adds a
 * ticket to a queue bounded at the engine count and blocks while it is full. SplitGetter takes
 * tickets out only when the on-disk file count is below that limit. PushSplitFileForRestore moves
 * each finished chunk into a SplitDump folder and records its name; when the recorded count equals
 * the expected total, the shared status entry is marked successful and complete, which also ends
 * the polling loop. Errors set OPER_ABORT and mark the status entry as failed at merging.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using GarviNix.Utility;
using System.Collections.Concurrent;
using GarviNix.Utility.CustomCollections;
using System.IO;

namespace GarviNix.BackupRestore
{
    internal class VmwareRestoreSplitGetter
    {
        /// <summary>
        /// Shared restore state supplied by StartSplitGetter and null until then; the abort and
        /// cancel flags and the per-file status entries are read and written through it.
        /// </summary>
        private EVSGlobals objGlobal;

        /// <summary>
        /// Expected number of chunks; isAllSplitsRestored compares it to splitList.Count, so with a
        /// total of 0 the restore counts as finished before any chunk arrives.
        /// </summary>
        private long _totalChunksCount { set; get; }
        /// <summary>
        /// Serves both as the bounded queue capacity and as the on-disk file count at which
        /// SplitGetter stops releasing tickets.
        /// </summary>
        private int _maxEngines { get; set; }
        private string _filePath { set; get; }
        private string _InifilePath { set; get; }
        private string _dumpPath { set; get; }
        private object SplitGetterLock = new object();
        private const int MaxConsecutiveSplitGetterFailures = 30;
        /// <summary>
        /// Name of a subfolder that CountFilesInDumpPath skips, along with everything beneath it,
        /// using an ordinal case-insensitive match.
        /// </summary>
        private const string EvsWorkingFolderName = "bec82410315344ed8ec678dbfb8d4784";
        /// <summary>
        /// Folders already reported as unreadable, so a folder that keeps failing is logged once
        /// rather than on every one-second poll.
        /// </summary>
        private readonly HashSet<string> _loggedSkippedFolders = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Names passed to PushSplitFileForRestore, guarded by SplitGetterLock; its count is the
        /// progress measure for the whole restore.
        /// </summary>
        private List<string> splitList;

        /// <summary>
        /// Static, so each new instance replaces the tracer used by all instances.
        /// </summary>
        static Util _utilObj;
        /// <summary>
        /// Number of tickets issued by IsSplitFileRestorePossibleOrWait; SplitGetter compares it
        /// with splitList.Count.
        /// </summary>
        private int _splitFileIndex;
        private bool _abortSplitGetter;
        private bool _IsIniFileRestore;


        /// <summary>
        /// Bounded ticket queue: Add blocks producers once it holds _maxEngines items, and only the
        /// Take calls in SplitGetter free a slot.
        /// </summary>
        private BlockingCollection<int> _restoreManagerQueue;

        /// <summary>
        /// Only sets up the tracer and empty progress state; the restore settings arrive later
        /// through StartSplitGetter.
        /// </summary>
        public VmwareRestoreSplitGetter()
        {
            try
            {
                string APPDATA_PATH = Util.GetLocalPath();
                _utilObj = new Util(APPDATA_PATH, APPDATA_PATH);
                _abortSplitGetter = false;
                _dumpPath = string.Empty;
                _splitFileIndex = 0;
                splitList = new List<string>();
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter]: Exception: " + ex.Message);
                objGlobal.OPER_ABORT = true;
                objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
                objGlobal.LargeFileOperationStatus[_filePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, ex.Message);
            }
        }

        /// <summary>
        /// This is to start the merge engine.
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="totalChunksCount"></param>
        /// <param name="DumpPath"></param>
        /// <param name="objglobal"></param>
        /// <param name="IsIniFileRestore"></param>
        /// <param name="maxEngines"></param>
        public void StartSplitGetter(string filePath, int totalChunksCount, string DumpPath, EVSGlobals objglobal, int maxEngines = 1, bool IsIniFileRestore = false)
        {
            try
            {
                // The settings are stored before the queue and the background loop start, because
                // SplitGetter reads them as soon as it runs.
                _totalChunksCount = totalChunksCount;
                _dumpPath = DumpPath;
                objGlobal = objglobal;
                _filePath = filePath;
                _maxEngines = maxEngines;
                _IsIniFileRestore = IsIniFileRestore;
                // With maxEngines of 0 or less, no queue is created.
                if (maxEngines > 0)
                {
                    _restoreManagerQueue = new BlockingCollection<int>(maxEngines);
                }
                // Runs the polling loop on a thread pool thread so this call returns at once; the
                // state argument passed in is null and is not used.
                ThreadPool.QueueUserWorkItem(new WaitCallback(SplitGetter));
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] : Error in StartMerging() :" + ex);
                objGlobal.OPER_ABORT = true;
                objGlobal.LargeFileOperationStatus[_filePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, ex.Message);
                objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
            }
        }

        /// <summary>
        /// This is the function accepting the restore started, it will not allow the restore more than the max engines
        /// as well taking care about the number of restore completed.
        /// </summary>
        /// <param name="state"></param>
        public void SplitGetter(object state)
        {
            try
            {
                // Reset after every iteration that completes, so only an unbroken run of errors
                // can end the loop.
                int consecutiveFailures = 0;
                do
                {

                    try
                    {
                        // The on-disk file count is the throttle: while it is at or above
                        // _maxEngines, no tickets are released.
                        int filesCount = CountFilesInDumpPath();
                        if (filesCount >= _maxEngines)
                        {
                            // Polls once a second until the count drops below the limit, or until
                            // the restore is aborted, cancelled or complete.
                            do
                            {
                                Thread.Sleep(1000);
                                filesCount = CountFilesInDumpPath();

                            } while ((filesCount >= _maxEngines) && (objGlobal.OPER_ABORT == false && objGlobal.OPER_CANCEL == false) && !this.isAllSplitsRestored());

                            // Full queue: one slot is released per free engine. Example: with
                            // _maxEngines 4 and 1 file left, this makes 3 Take calls; if the wait
                            // ended on abort with 4 files still present, the result is 0 and
                            // nothing is taken.
                            if (_restoreManagerQueue.Count >= _maxEngines)
                            {
                                int splisCount = _maxEngines - filesCount;
                                for (int items = 0; items < splisCount; items++)
                                {
                                    _restoreManagerQueue.Take();
                                }
                            }
                            else
                            {
                                // Queue not full: a single ticket is released if one is waiting.
                                if (_restoreManagerQueue.Count > 0)
                                {
                                    _restoreManagerQueue.Take();
                                }
                            }
                        }
                        else
                        {
                            // The count was already under the limit; only a full queue is drained,
                            // so producers blocked in Add can continue.
                            if (_restoreManagerQueue.Count >= _maxEngines)
                            {
                                // Proceeds once the recorded splits are no more than one behind
                                // the issued tickets, for example index 5 with 4 names recorded.
                                if (splitList.Count >= _splitFileIndex - 1)
                                {
                                    filesCount = CountFilesInDumpPath();
                                    if (filesCount < _maxEngines)
                                    {
                                        // Example: with a limit of 3 and 1 file on disk, this
                                        // makes 2 Take calls.
                                        int unwantedSplit = _maxEngines - filesCount;
                                        for (int items = 0; items < unwantedSplit; items++)
                                        {
                                            _restoreManagerQueue.Take();
                                        }
                                    }

                                }

                            }
                        }
                        consecutiveFailures = 0;
                    }
                    catch (Exception iterationException)
                    {
                        // Count consecutive failures; once the limit is reached the restore
                        // is aborted instead of retrying forever.
                        consecutiveFailures++;
                        // With a limit of 30 and one-second pauses, a persistent error ends the
                        // restore after at least about 30 seconds.
                        _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] Error in SplitGetter() iteration "
                            + consecutiveFailures + "/" + MaxConsecutiveSplitGetterFailures
                            + ", File: " + _filePath + ", DumpPath: " + _dumpPath + " : " + iterationException);
                        if (consecutiveFailures >= MaxConsecutiveSplitGetterFailures)
                        {
                            // Propagate to the outer catch -> FailSplitGetter.
                            throw;
                        }
                        // Transient error: wait briefly and retry.
                        Thread.Sleep(1000);
                    }

                } while ((!this.isAllSplitsRestored()) && (objGlobal.OPER_ABORT == false && objGlobal.OPER_CANCEL == false));
                _restoreManagerQueue.Clear();
            }
            catch (Exception ex)
            {
                // The split getter failed; mark the restore as failed and aborted.
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] Failed during SplitGetter() : " + ex);
                this.FailSplitGetter(ex);
            }

        }

        /// <summary>
        /// Counts files under _dumpPath with an explicit stack instead of recursion, descending
        /// into every subfolder except the working folder; folders that cannot be read or have
        /// vanished add nothing to the count and are logged once.
        /// </summary>
        private int CountFilesInDumpPath()
        {
            int filesCount = 0;
            Stack<string> directories = new Stack<string>();
            directories.Push(_dumpPath);

            while (directories.Count > 0)
            {
                string currentDirectory = directories.Pop();

                try
                {
                    // Directory.GetFiles lists only this folder's own files; subfolders are pushed
                    // onto the stack and counted on later passes.
                    filesCount += Directory.GetFiles(currentDirectory).Length;

                    foreach (string subDirectory in Directory.GetDirectories(currentDirectory))
                    {
                        // Matches on the last path segment only, so the working folder is skipped
                        // at any depth.
                        if (!string.Equals(Path.GetFileName(subDirectory), EvsWorkingFolderName, StringComparison.OrdinalIgnoreCase))
                        {
                            directories.Push(subDirectory);
                        }
                    }
                }
                catch (Exception ex) when (ex is UnauthorizedAccessException || ex is DirectoryNotFoundException || ex is IOException)
                {
                    LogSkippedFolderOnce(currentDirectory, ex);
                }
            }

            return filesCount;
        }

        private void LogSkippedFolderOnce(string folder, Exception ex)
        {
            // HashSet.Add returns false for a folder already seen, which suppresses the repeated
            // trace.
            if (_loggedSkippedFolders.Add(folder))
            {
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] Skipping folder while counting restore files: " + folder + " : " + ex.GetType().Name + " : " + ex.Message);
            }
        }

        /// <summary>
        /// Marks a dead SplitGetter as failed so dependent restore operations/restart
        /// logic can abort instead of waiting forever.
        /// </summary>
        private void FailSplitGetter(Exception ex)
        {
            try
            {
                // OPER_ABORT is set first so the polling loop and other readers stop even if the
                // status update below throws; the ContainsKey check avoids a lookup failure when
                // no status entry exists for the file.
                objGlobal.OPER_ABORT = true;
                if (objGlobal.LargeFileOperationStatus.ContainsKey(_filePath))
                {
                    objGlobal.LargeFileOperationStatus[_filePath].SetFailureInfo(
                        LargeFileRestoreFailureSpot.FailedAtFileMerging, ex.Message);
                    objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                    objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
                }
                if (_restoreManagerQueue != null)
                {
                    _restoreManagerQueue.Clear();
                }
            }
            catch (Exception ex2)
            {
                // A second failure is only traced; if it escaped, it would be an unhandled
                // exception on a thread pool thread.
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] Error while marking SplitGetter failure : " + ex2);
            }
        }

        /// <summary>
        /// Checks for any split files in the queue and if available triggers the merge engines to be started. 
        /// </summary>
        public void IsSplitFileRestorePossibleOrWait()
        {
            try
            {
                // Issues the next ticket; Add blocks while the queue already holds _maxEngines
                // tickets, until SplitGetter takes one.
                _splitFileIndex++;
                _restoreManagerQueue.Add(_splitFileIndex);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] : Error in IsSplitFileRestorePossibleOrWait() :" + ex.ToString());
                objGlobal.OPER_ABORT = true;
                objGlobal.LargeFileOperationStatus[_filePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, ex.Message);
                objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
            }
        }

        public void ClearQueue()
        {
            _restoreManagerQueue.Clear();
        }

        /// <summary>
        /// This is to push the chunk to the queue by the download thread while downloading the chunk
        /// </summary>
        /// <param name="filename"></param>
        public void PushSplitFileForRestore(string filename)
        {
            try
            {
                // Plain concatenation, so _dumpPath and filename must supply the path separator
                // between them.
                string OriginalFileName = _dumpPath + filename;
                string loc = Path.Combine(Path.GetDirectoryName(OriginalFileName), @"SplitDump\");
                string FileName = Path.GetFileName(OriginalFileName);
                Util.CreateDirStructure(loc);
                if (_IsIniFileRestore)
                {
                    // In INI mode only a name containing backup.ini is moved, renamed to
                    // backup.ini and remembered; every other name is left in place but still
                    // recorded below.
                    if (filename.ToLower().Contains("backup.ini"))
                    {
                        string nowfilename = Path.Combine(loc, @"backup.ini");
                        File.Move(OriginalFileName, nowfilename);
                        _InifilePath = nowfilename;
                    }
                }
                else
                {
                    string newFilepath = Path.Combine(loc, FileName);
                    // Waits a second before checking; a chunk that is already gone is treated as
                    // processed and returns before being recorded, so it does not count toward the
                    // total.
                    System.Threading.Thread.Sleep(1000);
                    if(File.Exists(OriginalFileName))
                    {
                        File.Move(OriginalFileName, newFilepath);
                    }
                    else
                    {
                        _utilObj.Write_Trace("Split " + filename + "  already processed");
                        return;
                    }
                }

                lock (SplitGetterLock)
                {
                    // A repeated name sets OPER_ABORT; it is still added to the list afterwards.
                    if (this.splitList.Contains(filename))
                    {
                        _utilObj.Write_Trace("Split " + filename + "  already processed, abrorting the opeartion.please check");
                        objGlobal.OPER_ABORT = true;
                    }
                    this.splitList.Add(filename);
                    // The test is an equality check inside the lock, and the count rises by one
                    // per push, so the status entry is marked successful by the push that brings
                    // the count to the total.
                    if (_totalChunksCount == this.splitList.Count)
                    {
                        objGlobal.LargeFileOperationStatus[_filePath].SetSuccess();
                        objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                        objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
                    }
                }
                _utilObj.Write_Trace("Successfully moved split file : " + OriginalFileName);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[VmwareRestoreSplitGetter] : Error in RemoveSplitFile() :" + ex.ToString());
                objGlobal.OPER_ABORT = true;
                objGlobal.LargeFileOperationStatus[_filePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, ex.Message);
                objGlobal.LargeFileOperationStatus[_filePath].IsMergingCompleted = true;
                objGlobal.LargeFileOperationStatus[_filePath].IsRestoreCompleted = true;
            }

        }

        /// <summary>
        /// To check if file merge is finished
        /// </summary>
        /// <returns>True if the merge finished, else false</returns>
        public bool isAllSplitsRestored()
        {
            // Reads the count under the same lock that PushSplitFileForRestore holds while adding.
            lock (SplitGetterLock)
            {
                if (_totalChunksCount == splitList.Count)
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Path of the moved backup.ini in INI mode; null until that file has been pushed.
        /// </summary>
        public string getIniFilePAth()
        {
            return _InifilePath;
        }
    }
}
