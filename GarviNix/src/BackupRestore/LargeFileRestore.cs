/*
 * Rebuilds a large file from numbered split chunks restored into a temporary folder. A producer
 * calls PushSplitFileForMerging for each chunk. That method maps the chunk into the temp path and
 * files it in a sorted queue, keyed by the number after the last underscore. One pool-thread
 * worker, started by StartMerging, takes chunks strictly in the order 0, 1, 2 and appends each to
 * the destination, either by a stream copy or through the Hyper-V disk helper. A bounded admission
 * queue, filled by IsSplitFileRestorePossibleOrWait and drained by RemoveSplitFile after merges,
 * limits how many chunks are in flight. Results go out through the two events, and StopMerging or
 * any raised failure empties the queues.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using GarviNix.Utility.CustomCollections;
using Hyperv;
using GarviNix.Utility;
namespace GarviNix.BackupRestore
{
    public class FileMerger
    {
        public event EventHandler<FileMergingSuccededEventArgs> FileMergingSuccededEvent;
        public event EventHandler<FileMergingFailedEventArgs> FileMergingFailedEvent;
        /// <summary>
        /// Copy unit for both merge paths: 393216 bytes is 384 KiB read and written per step.
        /// </summary>
        private const int readChunkSize = 393216;
        /// <summary>
        /// Static, so each constructor call replaces the one trace writer shared by every
        /// FileMerger instance.
        /// </summary>
        private static Util _utilObj = null;
        //queue per FileMerger to merge
        private object mergeLock = new object();
        /// <summary>
        /// Chunks waiting to be merged, keyed by chunk number; as a SortedDictionary its first
        /// entry is the lowest number, which the merger compares with _nextMergeNumber. It is also
        /// the monitor object for Wait/Pulse between producer and merger.
        /// </summary>
        private SortedDictionary<int, string> _mergeQueue = new SortedDictionary<int, string>();
        /// <summary>
        /// Bounded to maxEngines entries: Add blocks while it is full until RemoveSplitFile takes
        /// one, throttling how far the caller restores ahead of the merger.
        /// </summary>
        private BlockingCollection<int> _restoreManagerQueue;
        /// <summary>
        /// Number of the next chunk that must be appended; it starts at 0, so if no chunk is
        /// numbered 0 the merger keeps waiting.
        /// </summary>
        private int _nextMergeNumber;
        /// <summary>
        /// Every 1000 copy steps the stream merge checks the abort flags and sleeps 20 ms; both
        /// values are also handed to the Hyper-V merge helper.
        /// </summary>
        private const int _coolDownCPUTimeSlices = 20;
        private const int _abortCheckFreq = 1000;
        private string destinationFolderPath;
        /// <summary>
        /// Set by StopMerging and read by the merger loop and the copy loop; it is passed by ref to
        /// the Hyper-V merge, so that call sees changes made while it runs.
        /// </summary>
        private bool _abortMerging;
        private string _originalFileName;
        static object lockObj = new object();
        public string _filePath { get; set; }
        private string _sourcePath = "";
        private EVSGlobals objGlobal;
        /// <summary>
        /// Expected chunk count; the merger loop runs until _totalCompletedChunksCount reaches it,
        /// and the success event needs the two to be equal.
        /// </summary>
        public int _totalChunksCount;
        public int _totalCompletedChunksCount;
        /// <summary>
        /// Only a running token for the admission queue; its value is never read back.
        /// </summary>
        private int _splitFileIndex;
        /// <summary>
        /// With 60 attempts and 2000 ms between them, a locked destination is retried for about 118
        /// seconds (59 waits) before the last error is rethrown.
        /// </summary>
        private const int OpenRetryCount = 60;
        private const int OpenRetryDelayMs = 2000;
        /// <summary>
        /// Compared against the low 16 bits of an IOException HResult, whereas the two disk-full
        /// constants below are compared against the whole HResult.
        /// </summary>
        private const int ErrorSharingViolation = 32;
        private const int ErrorLockViolation = 33;
        private const int ErrorDiskFull = unchecked((int)0x80070070);
        private const int ErrorHandleDiskFull = unchecked((int)0x80070027);
        #region constructor
        public FileMerger()
        {
            try
            {
                string lPath = Util.GetLocalPath();
                _utilObj = new Util(lPath, lPath);
                _nextMergeNumber = 0;
                _abortMerging = false;
                destinationFolderPath = String.Empty;
                _splitFileIndex = 0;
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger]: Exception: " + ex.Message);
            }
        }
        #endregion
        #region "Public Methods"

        /// <summary>
        /// Must run before chunks are pushed, since PushSplitFileForMerging reads objGlobal and
        /// _sourcePath stored here.
        /// </summary>
        public void StartMerging(string filePath, string originalFileName, int totalChunksCount, string sourcePath, EVSGlobals objglobal, int maxEngines = 1)
        {
            try
            {
                _originalFileName = originalFileName;
                _totalChunksCount = totalChunksCount;
                _sourcePath = sourcePath;
                objGlobal = objglobal;
                _filePath = filePath;
                // With maxEngines of 0 or less, no admission queue is created here.
                if (maxEngines > 0)
                {
                    _restoreManagerQueue = new BlockingCollection<int>(maxEngines);
                }
                // StartMerging returns at once; the merger runs on a pool thread until every chunk
                // is done, an abort, or the first failure.
                ThreadPool.QueueUserWorkItem(RunMergingOperation);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : Error in StartMerging() :" + ex);
            }
        }
        public void IsSplitFileRestorePossibleOrWait()
        {
            try
            {
                _splitFileIndex++;
                // Add blocks while maxEngines tokens are already queued, so a caller that invokes
                // this before restoring each chunk waits here until a merge frees a slot.
                _restoreManagerQueue.Add(_splitFileIndex);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : Error in IsSplitFileRestorePossibleOrWait() :" + ex.ToString());
            }
        }
        public void RemoveSplitFile()
        {
            try
            {
                // The Count check keeps Take from blocking when no token is queued; any error is
                // swallowed.
                if (_restoreManagerQueue.Count > 0)
                {
                    _restoreManagerQueue.Take();
                }
            }
            catch (Exception ex)
            {
            }
        }
        public void PushSplitFileForMerging(string filename)
        {
            // Taking the same lock the merger holds for its check-then-Wait means a Pulse can't
            // fall between the two and be lost.
            lock (_mergeQueue)
            {
                try
                {
                    string destFilePath = String.Empty;
                    string restoreLocation = objGlobal.LargeFileRestoreTempPath;
                    // Names under _sourcePath have that prefix stripped, and the whole
                    // temp-relative path goes through Util.ConvertToWinPath; other names are
                    // converted alone and appended to the temp path.
                    if (!String.IsNullOrEmpty(_sourcePath) && filename.StartsWith(_sourcePath))
                    {
                        destFilePath = Util.ConvertToWinPath(restoreLocation + "\\" + filename.Substring(_sourcePath.Length));
                    }
                    else
                    {
                        destFilePath = restoreLocation + "\\" + Util.ConvertToWinPath(filename);
                    }
                    _utilObj.WriteLargeFileTrace("[FileMerger] Someone called PushSplitFile() to insert the Splitfile Path :" + destFilePath);
                    if (!string.IsNullOrEmpty(destFilePath))
                    {
                        // The chunk number is the last underscore-separated token of the file
                        // name, so "disk.vhdx_12" gives 12; if that token doesn't parse, TryParse
                        // leaves index at 0.
                        string[] splitNumberOfFile = Path.GetFileName(destFilePath).Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (splitNumberOfFile.Length > 0)
                        {
                            //Last section of split filename will be SplitChunkNumber
                            int index;
                            Int32.TryParse(splitNumberOfFile[splitNumberOfFile.Length - 1], out index);
                            // A chunk number already queued is ignored and sends no Pulse.
                            if (!_mergeQueue.ContainsKey(index))
                            {
                                _mergeQueue.Add(index, destFilePath);
                                _utilObj.WriteLargeFileTrace("[FileMerger] Got SplitNumber :" + index.ToString() + " from FilePath :" + destFilePath);
                                _utilObj.WriteLargeFileTrace("[FileMerger] I'm waking up the Consumer Threads to look into new items of MergeQueue");
                                // Wakes the merger if it is waiting; it re-checks the lowest key
                                // once this lock is released.
                                Monitor.Pulse(_mergeQueue);
                            }

                        }
                    }
                }
                catch (Exception ex)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] Failed during PushSplitFile() : " + ex);
                    // RaiseFileMergingFailedEvent runs Cleanup, which takes this same lock again;
                    // Monitor locks are re-entrant, so this thread doesn't block itself.
                    RaiseFileMergingFailedEvent("Failed during file writing");
                }
            }
        }

        public void RunMergingOperation(object state)
        {
            try
            {
                // Declared outside the loop's try so the catch can still see which chunk was taken
                // when the failure hit.
                var completedFileInfo = new KeyValuePair<int, string>();
                // Leaves normally once every chunk is counted or StopMerging sets the flag;
                // failures leave through break.
                while (_totalCompletedChunksCount < _totalChunksCount && !_abortMerging)
                {
                    try
                    {
                        bool isEntryAvailable = false;
                        lock (_mergeQueue)
                        {
                            // Neither Wait has a timeout, so the loop only moves on after a Pulse
                            // from PushSplitFileForMerging or Cleanup; Wait releases the lock
                            // while sleeping.
                            if (_mergeQueue.Count == 0)
                            {
                                _utilObj.WriteLargeFileTrace("[FileMerger] : I could not find any items in MergeQueue , let me sleep inside[Empty Block] untill producer signals me Bye...");
                                Monitor.Wait(_mergeQueue);
                                _utilObj.WriteLargeFileTrace("[FileMerger] : Producer Signalled me to wakeup inside[Empty Block], let me check new items");
                            }
                            else if (_mergeQueue.Count > 0)
                            {
                                if (_abortMerging)
                                {
                                    break;
                                }
                                // Lowest chunk still queued. Example: chunks pushed as 2 then 0
                                // leave {0, 2}; 0 is taken and _nextMergeNumber becomes 1, then 2
                                // sits until chunk 1 arrives and is taken after it.
                                var firstItem = _mergeQueue.FirstOrDefault();
                                if (!String.IsNullOrEmpty(firstItem.Value))
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger] : I need splitfile number :" + _nextMergeNumber.ToString() + " to start merging, Checking its availability");
                                    _utilObj.WriteLargeFileTrace("[FileMerger] : I got the Least avaialble SplitFile Number from MergeQueue = " + firstItem.Key);
                                    if (firstItem.Key == _nextMergeNumber)
                                    {
                                        _utilObj.WriteLargeFileTrace("[FileMerger] : I Got the required SplitFile Number :" + _nextMergeNumber.ToString());
                                        completedFileInfo = firstItem;
                                        isEntryAvailable = true;
                                        Interlocked.Increment(ref _nextMergeNumber);
                                        _utilObj.WriteLargeFileTrace("[FileMerger] : Incrementing the NextRequired splitfile number :" + _nextMergeNumber.ToString());
                                        _mergeQueue.Remove(completedFileInfo.Key);
                                        _utilObj.WriteLargeFileTrace("[FileMerger] : Removed Old splitfile number from MergeQueue");

                                    }
                                    else
                                    {
                                        _utilObj.WriteLargeFileTrace("[FileMerger] : i could not find the required splitfile number :" + _nextMergeNumber.ToString() + " , hence decided to sleep untill next splifile is pushed!");
                                        // After waking, this pass ends with isEntryAvailable
                                        // false, so the loop logs and checks again.
                                        Monitor.Wait(_mergeQueue);
                                        _utilObj.WriteLargeFileTrace("[FileMerger] : Producer signalled me to wakeup, let me check atleast now required splitfile number :" + _nextMergeNumber.ToString() + " is available or not");
                                    }
                                }
                            }
                        }
                        // File work runs outside the queue lock, so the producer can keep pushing
                        // chunks while one is merged.
                        if (isEntryAvailable && !_abortMerging)
                        {
                            string sourceFilePath = completedFileInfo.Value;
                            // Computed from the first chunk and reused, so later chunks go to the
                            // same folder.
                            if (string.IsNullOrEmpty(destinationFolderPath))
                            {
                                destinationFolderPath = GetDestinationFolderPath(sourceFilePath);
                            }
                            // On success GetDestinationFolderPath ends with a backslash, so plain
                            // concatenation yields the full target path.
                            var destinationFilePath = destinationFolderPath + this._originalFileName;
                            _utilObj.WriteLargeFileTrace("[FileMerger] : I got mergefile to start merging.");
                            _utilObj.WriteLargeFileTrace("[FileMerger] : Calling MergeFile() with SourceFile :" + sourceFilePath + " & DestinationFile :" + destinationFilePath);
                            //Check & create DestFolder in advance, otherwise MergeFiles() will fail
                            var destinationFolderPath1 = Path.GetDirectoryName(destinationFilePath);
                            if (!Directory.Exists(destinationFolderPath1))
                            {
                                _utilObj.WriteLargeFileTrace("DirectoryPath :" + destinationFolderPath1 + " does not exist hence creating");
                                Directory.CreateDirectory(destinationFolderPath1);
                            }
                            // A single chunk is either written through the Hyper-V helper or
                            // simply moved into place; no empty disk is created first in this
                            // case.
                            if (_totalChunksCount == 1)
                            {
                                // Hyper-V route when the chunk comes from the Hyper-V backup
                                // folder and the target extension doesn't contain "ini", or when
                                // it contains "vhd" (case-sensitive here).
                                if ((sourceFilePath.Contains(Constants.HYPV_BKP_FOLDER) && !Path.GetExtension(destinationFilePath).Contains("ini")) || Path.GetExtension(destinationFilePath).Contains("vhd"))
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger]: Entered MergeSplitFileIntoMasterFileHyperV");
                                    bool success = MergeSplitFileIntoMasterFileHyperV(sourceFilePath, destinationFilePath, _totalCompletedChunksCount, ref _abortMerging);
                                    if (success)
                                        RemoveSplitFile();
                                    else
                                        break;
                                }
                                else
                                {
                                    // File.Move throws if the target exists, so any old copy is
                                    // deleted first.
                                    if (File.Exists(destinationFilePath))
                                    {
                                        File.Delete(destinationFilePath);
                                    }
                                    _utilObj.WriteLargeFileTrace("[FileMerger] :Rename the restore chunk to original filename, since totalChunksCount is 1.");
                                    System.Threading.Thread.Sleep(3000);
                                    File.Move(sourceFilePath, destinationFilePath);
                                }
                                // Counting the single chunk makes the loop end and lets the
                                // success check below pass.
                                Interlocked.Increment(ref _totalCompletedChunksCount);
                            }
                            else
                            {
                                // Same choice as for one chunk, but the exclusion is for "img" and
                                // the vhd test ignores case.
                                if ((sourceFilePath.Contains(Constants.HYPV_BKP_FOLDER) && !Path.GetExtension(destinationFilePath).Contains("img")) || Path.GetExtension(destinationFilePath).ToLowerInvariant().Contains("vhd"))
                                {
                                    // Chunk 0 first creates the target disk sized to
                                    // LargeFileRestoreFileSize, and every later chunk is merged
                                    // into it; if creation fails the restore stops here.
                                    if (_totalCompletedChunksCount == 0)
                                    {
                                        if (vmbackup.CreateEmptyHyperVDiskByFileExtension(destinationFilePath, objGlobal.LargeFileRestoreFileSize))
                                        {
                                            _utilObj.WriteLargeFileTrace("[FileMerger]: Largefile Restore initiated by Creating Empty file in Destination, FilePath :" + destinationFilePath);
                                        }
                                        else
                                        {
                                            _utilObj.WriteLargeFileTrace("[FileMerger]: Largefile Restore failed in Creating Empty file in Destination, FilePath :" + destinationFilePath);
                                            RaiseFileMergingFailedEvent("Failed during file writing");
                                            break;
                                        }
                                    }
                                    _utilObj.WriteLargeFileTrace("[FileMerger]: Entered MergeSplitFileIntoMasterFileHyperV");
                                    bool success = MergeSplitFileIntoMasterFileHyperV(sourceFilePath, destinationFilePath, _totalCompletedChunksCount, ref _abortMerging);
                                    if (success)
                                        RemoveSplitFile();
                                    else
                                        break;
                                }
                                else
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger]: Entered MergeSplitFileIntoMasterFile");
                                    bool success = MergeSplitFileIntoMasterFile(sourceFilePath, destinationFilePath, _totalCompletedChunksCount);
                                    // A slot is freed only after a successful merge; a false
                                    // result ends the loop with the failure event already raised,
                                    // except when the stream copy was aborted.
                                    if (success)
                                        RemoveSplitFile();
                                    else
                                        break;
                                }
                                // Counted only after a successful merge, so this count also tells
                                // the merge methods whether the target must already exist.
                                Interlocked.Increment(ref _totalCompletedChunksCount);
                                _utilObj.WriteLargeFileTrace("[FileMerger] : Total Merging Completed ChunksCount:" + _totalCompletedChunksCount.ToString());
                            }
                        }
                        else
                        {
                            _utilObj.WriteLargeFileTrace("[FileMerger] : I got nothing to merge.");
                        }
                    }
                    catch (Exception ex)
                    {
                        // Single-chunk failure removes the temp chunk. Multi-chunk failures leave
                        // files in place. In both cases the loop ends.
                        if (_totalChunksCount == 1)
                        {
                            if (File.Exists(completedFileInfo.Value))
                            {
                                if (Util.DeleteFileEx(completedFileInfo.Value) == false)
                                {
                                    _utilObj.WriteLargeFileTrace(completedFileInfo.Value + "::Deleting  restored file in restore location failed during merging");
                                }
                                else
                                {
                                    _utilObj.WriteLargeFileTrace(completedFileInfo.Value + ":: existing restored file in restore location has deleted"); ;
                                }
                            }
                        }

                        _utilObj.WriteLargeFileTrace("[FileMerger] Failed during RunMergingOperation() : " + ex);
                        RaiseFileMergingFailedEvent("Failed during file writing");
                        break;
                    }
                }
                // Success is reported only when every chunk was merged; abort or break leaves the
                // counts unequal and raises no success event.
                if (_totalCompletedChunksCount == _totalChunksCount)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : All Chunks got merged successfully! hence im quitting from RunMergingOperation as of now :)");
                    RaiseFileMergingSuccededEvent();
                }
                else
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : I Quit the Merge Processing due to some issues ,  Reasons : IsMergingAborted : " + _abortMerging.ToString());
                }
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] Failed during StartMerging() : " + ex);
                RaiseFileMergingFailedEvent("Failed during file writing");
            }
        }

        #endregion

        #region "Private Methods"

        /// <summary>
        /// Maps the chunk's folder, taken relative to the temp restore root, onto the original
        /// file's folder. Example: temp root D:\tmp, chunk D:\tmp\a\b\f_0 and original
        /// E:\orig\disk.vhdx give E:\orig + "\" + "\a\b" + "\", that is E:\orig\\a\b\. A chunk
        /// sitting directly in the temp root gives E:\orig\. Any exception yields an empty string.
        /// </summary>
        private string GetDestinationFolderPath(string sourceFilePath)
        {
            string destinationFolderPath = string.Empty;
            try
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : sourceFilePath=" + sourceFilePath);

                var destDirectoryHeirarchy = Path.GetDirectoryName(sourceFilePath);
                _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);

                _utilObj.WriteLargeFileTrace("[FileMerger] : objGlobal.LargeFileRestoreOriginalPath=" + objGlobal.LargeFileRestoreOriginalPath);
                destinationFolderPath = Path.GetDirectoryName(objGlobal.LargeFileRestoreOriginalPath);
                // GetDirectoryName returns null for a root such as C:\, so the original path
                // itself is used.
                if (String.IsNullOrEmpty(destinationFolderPath))
                {
                    destinationFolderPath = objGlobal.LargeFileRestoreOriginalPath;
                }
                _utilObj.WriteLargeFileTrace("[FileMerger] : destinationFolderPath=" + destinationFolderPath);

                destDirectoryHeirarchy = Path.GetFullPath(destDirectoryHeirarchy);
                _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);

                var destDirectoryTemp = Path.GetFullPath(objGlobal.LargeFileRestoreTempPath);
                _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryTemp=" + destDirectoryTemp);

                // Trailing backslashes are trimmed from both paths so the equality test and the
                // Substring offset line up.
                if (!string.IsNullOrEmpty(destDirectoryTemp))
                {
                    destDirectoryTemp = destDirectoryTemp.TrimEnd("\\".ToCharArray());
                }
                if (!string.IsNullOrEmpty(destDirectoryHeirarchy))
                {
                    destDirectoryHeirarchy = destDirectoryHeirarchy.TrimEnd("\\".ToCharArray());
                }
                _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryTemp=" + destDirectoryTemp);
                _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);
                if (!string.Equals(destDirectoryHeirarchy, destDirectoryTemp, StringComparison.InvariantCultureIgnoreCase))
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);
                    _utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy.Substring(destDirectoryTemp.Length)=" + destDirectoryTemp.Length.ToString());
                    // Substring assumes the chunk folder lies under the temp root; the remainder
                    // begins with a backslash.
                    destinationFolderPath = destinationFolderPath + "\\" + destDirectoryHeirarchy.Substring(destDirectoryTemp.Length) + "\\"; //original restore folder + path
                }
                else
                {
                    destinationFolderPath += "\\"; //original restore folder + path
                }
            }
            catch (Exception ex)
            {
                destinationFolderPath = string.Empty;
            }

            return destinationFolderPath;
        }
        /// <summary>
        /// Appends one chunk by stream copy under mergeLock, which serializes merges within this
        /// instance. Returns true on success; returns false on abort with no event raised, or on
        /// error after raising the failure event.
        /// </summary>
        private bool MergeSplitFileIntoMasterFile(string sourceFilePath, string destinationFilePath, int completedChunksCount)
        {
            try
            {
                lock (mergeLock)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Started for SourceFile :" + sourceFilePath + ", destinationFilePath :" + destinationFilePath);

                    // Later chunks must find the partly merged file; FileNotFoundException is an
                    // IOException, so it reaches the IOException handler and is reported with its
                    // message.
                    if (_totalCompletedChunksCount > 0 && !File.Exists(destinationFilePath))
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : Could not find the already merged File :" + sourceFilePath + ", hence raising FileNotFoundException");
                        throw new FileNotFoundException("Filepath : " + destinationFilePath + " not found");
                    }

                    // For chunk 0 a leftover target is deleted so the append doesn't build on old
                    // content.
                    if (_totalCompletedChunksCount == 0 && File.Exists(destinationFilePath))
                    {
                        File.Delete(destinationFilePath);
                    }

                    int bytesRead;

                    // Use buffer to read chunk and write to the destination file.
                    byte[] buffer = new byte[readChunkSize];
                    int loopCount = 0;
                    bool isAborted = false;

                    using (Stream destFile = OpenDestinationForAppend(destinationFilePath))
                    using (var destinationWriter = new BinaryWriter(destFile))
                    using (Stream sourceFile = File.Open(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    using (var sourceReader = new BinaryReader(sourceFile))
                    {
                        buffer = new byte[readChunkSize];
                        // Each pass copies up to 384 KiB; BinaryReader.Read returns 0 at end of
                        // file.
                        while ((bytesRead = sourceReader.Read(buffer, 0, readChunkSize)) > 0)
                        {
                            // Fires when loopCount reaches 1000, about every 375 MiB copied (1000
                            // × 384 KiB), after which the counter restarts.
                            if (loopCount > 0 && loopCount % _abortCheckFreq == 0)
                            {
                                if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL || _abortMerging)
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger] : Stopping MergeProcess as Operation Aborted for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath);

                                    isAborted = true;
                                    break;
                                }
                                // A short sleep after each check yields CPU during long copies.
                                Thread.Sleep(_coolDownCPUTimeSlices);
                                loopCount = 0;
                            }
                            destinationWriter.Write(buffer, 0, bytesRead);
                            loopCount++;
                        }
                    }

                    _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Completed Successfully for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath);

                    //after successful merging, remove the merged chunk
                    if (Util.DeleteFileEx(sourceFilePath) == true)
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + "deleted");
                    }
                    else
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + " delete attempt failed");
                    }

                    if (isAborted)
                        return false;
                    else
                    {
                        return true;
                    }
                }
            }
            catch (IOException ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : IOError in MergeFile() , Aborting the Largefile Restore due to IO Error." + ex);
                // Disk-full errors set isAbortRequired on the failure event; other IO errors pass
                // their own message.
                if (IsDiskFull(ex))
                {
                    RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                }
                else
                {
                    RaiseFileMergingFailedEvent(ex.Message);
                }
                return false;
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed! for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath + "\\nError in MergeFile() : " + ex);
                RaiseFileMergingFailedEvent("Failed during file writing");
                return false;
            }
        }
        /// <summary>
        /// Opens the target in Append mode, which creates it if missing and places writes at its
        /// end. Only sharing and lock violations are retried, with 2 s between tries. Any other
        /// IOException, the 60th failure, or a set abort or cancel flag rethrows to the caller's
        /// IOException handler.
        /// </summary>
        private Stream OpenDestinationForAppend(string destinationFilePath)
        {
            int attempt = 1;

            while (true)
            {
                try
                {
                    return new FileStream(destinationFilePath, FileMode.Append);
                }
                catch (IOException ex)
                {
                    // Win32 error codes occupy the low 16 bits of the HResult.
                    int errorCode = ex.HResult & 0xFFFF;
                    bool isLockedByAnotherProcess = errorCode == ErrorSharingViolation || errorCode == ErrorLockViolation;

                    if (!isLockedByAnotherProcess || attempt >= OpenRetryCount || objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL || _abortMerging)
                    {
                        throw;
                    }

                    _utilObj.WriteLargeFileTrace("[FileMerger] : Destination file in use, retrying open. Attempt " + attempt.ToString() + "/" + OpenRetryCount.ToString() + ", destinationFilePath :" + destinationFilePath + ", Error : " + ex.Message);
                    Thread.Sleep(OpenRetryDelayMs);
                }

                attempt++;
            }
        }

        /// <summary>
        /// Matches either disk-full HResult exactly, or else falls back to the message text.
        /// </summary>
        private static bool IsDiskFull(IOException ex)
        {
            return ex.HResult == ErrorDiskFull || ex.HResult == ErrorHandleDiskFull ||
                IsDiskFullMessage(ex.Message);
        }

        private static bool IsDiskFullMessage(string message)
        {
            // Case-insensitive search for the phrase; a null or empty message is never treated as
            // disk full.
            return !string.IsNullOrEmpty(message) &&
                message.IndexOf("not enough space", StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Merges one chunk through vmbackup.MergeSplitFileIntoMasterHyperv under mergeLock.
        /// isAborted is a ref to _abortMerging, so a StopMerging during the call is visible to the
        /// helper. Unlike the stream copy, the chunk is deleted only when the helper succeeds, and
        /// every false result raises a failure event.
        /// </summary>
        private bool MergeSplitFileIntoMasterFileHyperV(string sourceFilePath, string destinationFilePath, int completedChunksCount, ref bool isAborted)
        {
            try
            {
                lock (mergeLock)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Started for SourceFile :" + sourceFilePath + ", destinationFilePath :" + destinationFilePath);
                    if (_totalCompletedChunksCount > 0 && !File.Exists(destinationFilePath))
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : Could not find the already merged File :" + sourceFilePath + ", hence raising FileNotFoundException");
                        throw new FileNotFoundException("Filepath : " + destinationFilePath + " not found");
                    }
                    string mergeError = string.Empty;
                    if (vmbackup.MergeSplitFileIntoMasterHyperv(sourceFilePath, destinationFilePath, readChunkSize, _abortCheckFreq, _coolDownCPUTimeSlices, ref isAborted, ref mergeError))
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Completed Successfully for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath);
                        //after successful merging, remove the merged chunk
                        if (Util.DeleteFileEx(sourceFilePath) == true)
                        {
                            _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + "deleted");
                        }
                        else
                        {
                            _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + " delete attempt failed");
                        }
                    }
                    else
                    {
                        // The helper reports errors only as text, so disk-full is detected by the
                        // phrase search.
                        if (IsDiskFullMessage(mergeError))
                        {
                            _utilObj.WriteLargeFileTrace("[FileMerger] : Not enough space in the destination while merging SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath + ", Error : " + mergeError);
                            RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                        }
                        else
                        {
                            _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath + "Error : " + mergeError);
                            RaiseFileMergingFailedEvent("Failed during file writing");
                        }
                        return false;
                    }
                }
                return true;
            }
            catch (IOException ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : IOError in MergeFile() , Aborting the Largefile Restore due to IO Error." + ex);
                if (IsDiskFull(ex))
                {
                    RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                }
                else
                {
                    RaiseFileMergingFailedEvent(ex.Message);
                }
                return false;
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed! for SourceFile :" + sourceFilePath + ", destinationFile :" + destinationFilePath + "\\nError in MergeFile() : " + ex);
                RaiseFileMergingFailedEvent("Failed during file writing");
                return false;
            }
        }
        private void RaiseFileMergingSuccededEvent()
        {
            // Handlers run on the merger's pool thread.
            if (FileMergingSuccededEvent != null)
                FileMergingSuccededEvent(this, new FileMergingSuccededEventArgs(_filePath));
        }
        /// <summary>
        /// Cleanup runs before handlers are called, so they see the queues already emptied.
        /// </summary>
        private void RaiseFileMergingFailedEvent(string failureReason, bool isAbortRequired = false)
        {
            Cleanup();
            if (FileMergingFailedEvent != null)
                FileMergingFailedEvent(this, new FileMergingFailedEventArgs(_filePath, failureReason, isAbortRequired));
        }
        /// <summary>
        /// Sets the flag before Cleanup so the merger, woken by Cleanup's Pulse, finds it set and
        /// leaves its loop.
        /// </summary>
        public void StopMerging()
        {
            _abortMerging = true;
            Cleanup();
        }

        /// <summary>
        /// Clears pending chunks and the admission queue, then Pulses so a merger blocked in Wait
        /// re-checks its loop condition.
        /// </summary>
        private void Cleanup()
        {
            try
            {
                lock (_mergeQueue)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : called Cleanup hence Cleaningup the complete file largefile restore process for File : " + _filePath);
                    _mergeQueue.Clear();
                    BlockingCollectionExtended.Clear(_restoreManagerQueue);
                    Monitor.Pulse(_mergeQueue);
                }
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : Error in Cleanup() :" + ex);
            }
        }
        #endregion

    }

    /// <summary>
    /// Carries the file path given to StartMerging.
    /// </summary>
    public class FileMergingSuccededEventArgs : EventArgs
    {
        public string FilePath
        {
            get;
            set;
        }

        public FileMergingSuccededEventArgs(string filepath)
        {
            FilePath = filepath;

        }
    }

    /// <summary>
    /// FileMerger sets IsAbortRequired only for disk-full failures.
    /// </summary>
    public class FileMergingFailedEventArgs : EventArgs
    {
        public string FailureReason
        {
            get;
            set;
        }

        public string FilePath
        {
            get;
            set;
        }

        public bool IsAbortRequired
        {
            get;
            set;
        }

        public FileMergingFailedEventArgs(string filepath, string failureReason, bool isAbortRequired)
        {
            FilePath = filepath;
            FailureReason = failureReason;
            IsAbortRequired = isAbortRequired;
        }
    }
}
